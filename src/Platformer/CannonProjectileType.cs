/*
 * Lists eight cannon projectile kinds numbered 1 to 8; the default 0 has no name.
 */
namespace Platformer
{
	enum CannonProjectileType
    {
        FlameCool = 1,
        FlameHot = 2, 
        AcidWeak = 3, 
        AcidHot = 4, 
        FreezeWeak = 5, 
        FreezeStrong = 6, 
        PlasmaCool = 7, 
        PlasmaHot = 8,
    }
}
