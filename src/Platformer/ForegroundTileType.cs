/*
 * Names foreground tile kinds numbered by hand from 33 through 48 with no gaps, so each value is
 * set no matter where the name sits.
 */
namespace Platformer
{
	enum ForegroundTileType
    {
        // 33
        BlankSpace = 33, Grate = 34, RockPlatformTop = 35, RockPlatformLeftTop = 36,
        RockPlatformRightTop = 37, DecorationTreeSingleA = 38, DecorationTreeSingleB = 39,
        CoveringLeft = 40, CoveringDown = 41, PipeMiddle = 42,  PipeBottom= 43, HackCardDrop=44,
        ParticleCannon = 45, CoveringRight = 46, CoveringRightClear = 47, CoveringLeftClear = 48
    }

}
