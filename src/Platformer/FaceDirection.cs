/*
 * Horizontal facing as a sign; cast to int, it serves as a -1, 0 or 1 multiplier.
 */
namespace Platformer
{
    public enum FaceDirection
    {
        None = 0,
        Left = -1,
        Right = 1,
    }
}
