/*
 * Four particle effect kinds numbered 1 to 4; zero has no name.
 */
namespace Platformer
{
    enum SparkleTypeEnum
    {
        Sparkle = 1, 
        Smoke = 2,
        FadingGlow = 3,
        LightSmoke = 4,
    }

}
