/*
 * Two spike strengths: Light is 1 and Heavy is 2.
 */
namespace Platformer
{
    enum SpikeTypeEnum
    {
        Light = 1, Heavy = 2,
    }

}
