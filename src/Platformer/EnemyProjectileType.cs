/*
 * Names enemy projectile kinds with implicit values, so None is 0 and ZapperBall is 11.
 */
namespace Platformer
{
    enum EnemyProjectileType
    {
        None, 
        FlameDark, FlameBright, Spit, 
        RedLaserWeak, RedLaserStrong, 
        PurpleLaserWeak, PurpleLaserStrong, 
        GreenLaserWeak, GreenLaserStrong, 
        FlameBlueSpit, ZapperBall
    }
}
