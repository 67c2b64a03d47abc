/*
 * Names background tile kinds with explicit values: 33 to 35, then 46, then an unbroken run from
 * 65 to 95. Values 36 to 45 and 47 to 64 have no member.
 */
namespace Platformer
{
	enum BackTileType
    {
        // 33
        BackPipeBlueLeft = 33, BackPipeBlueMiddle = 34, BackPipeBlueRight = 35,
        //36-37

        // 38-39
        //40-45

        BlankSpace = 46,

        /// <summary>
        /// Each member is numbered by hand, so renaming or reordering keeps its value, and a new
        /// member needs a number not yet taken.
        /// </summary>
        BackDirt = 65, BackDirtSlopeLeft = 66, BackDirtSlopeRight = 67, BackDirtSlopeTopLeft = 68,
        BackDirtSlopeTopRight = 69,

        BackBrick = 70, BackStructure = 71, BackStructureSlopeLeft = 72, BackStructureSlopeRight = 73,
        BackStructureSlopeDown = 74, BackStructureSlopeUp = 75, BackPipeRedLeft = 76,
        BackPipeRedMiddle = 77, BackPipeRedRight = 78, BackMetalBeam = 79, BackPipeGreenLeft = 80,
        BackPipeGreenMiddle = 81,	ComputerScreen = 82, BackRock = 83, BackRockSlopeLeft = 84,
        BackRockSlopeRight = 85, BackRockSlopeDown = 86, BackRockSlopeUp = 87, BackBrickFlashingLight = 88,
        BackBrickRedLight = 89, BackBrickDangerSign = 90, BackBrickSpinningFan = 91, ComputerSignalScreen = 92,
        ComputerLevelScreen = 93, ComputerSlugScreen = 94, ComputerFrootScreen = 95
    }

}
