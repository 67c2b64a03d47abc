/*
 * Numbers four boss kinds from 1 to 4, so the default 0 matches none.
 */
namespace Platformer
{
    enum BossEnums
    {
        Slug = 1,
        Mech = 2,
        Blob = 3,
        Factory = 4
    }
}
