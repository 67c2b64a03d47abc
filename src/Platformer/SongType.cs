/*
 * Names music tracks; None is 0, then MainMenu is 1 through World4Music at 7.
 */
using Microsoft.Xna.Framework.Audio;

namespace Platformer
{
	public enum SongTypeEnum
    {
        None = 0,
        MainMenu,
        MapScreen,
        TrainingMusic,
        World1Music,
        World2Music,
        World3Music,
        World4Music
    }
}
