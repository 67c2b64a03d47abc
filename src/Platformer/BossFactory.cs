/*
 * Maps a BossEnums value to a new boss, built from the given level and position, and returns it as
 * IBoss. Four enum values have a matching constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Platformer
{
    class BossFactory
    {
        public static IBoss CreateBoss(BossEnums bossType, Level level, Vector2 pos)
        {
            IBoss boss = null;

            if (bossType == BossEnums.Slug)
            {
                boss = new GiantSlug(level, pos);
            }
            else if (bossType == BossEnums.Mech)
            {
                boss = new DroneMech(level, pos);
            }
            else if (bossType == BossEnums.Blob)
            {
                boss = new GiantBlob(level, pos);
            }
            else if (bossType == BossEnums.Factory)
            {
                boss = new FrootProcessor(level, pos);
            }

            // Any value other than the four handled ones leaves boss null, so the caller gets null
            // back instead of an exception.
            return boss;
            
        }
    }
}
