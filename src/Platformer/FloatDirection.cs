/*
 * Vertical direction as a sign: Up is -1 and Down is 1, since screen y grows downward.
 */
namespace Platformer
{
    public enum FloatDirection
    {
        None = 0,
        Up = -1,
        Down = 1,
    }
}
