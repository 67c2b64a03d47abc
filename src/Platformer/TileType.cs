/*
 * Names the map tile kinds, counting up implicitly from BlankSpace at 33, so each value is the
 * member's place in the list plus 33: Exit is 34 and the last member, ShieldComputer, is 196. The
 * comments and region only group names, so adding, removing or reordering a member shifts every
 * value after it.
 */
namespace Platformer
{
    enum TileType
    {
        #region Tiles
        // Blank Space
        BlankSpace = 33,
        // Level State
        Exit, Fruit, CoinBronze, HackBoard, FloatingPlatform,
        // Enemies
        EnemyA, EnemyB, EnemyC, EnemyD, 
        // Ladders
        Ladder, LadderTop,
        // Laser Door
        LaserDoor, LaserDoorControl,
        // Player
        Player1Start,
        // Grass Tiles
        Dirt, DirtSlopeLeft, DirtSlopeRight,
        /// <summary>
        /// MovingPlatformRight and MovingPlatformLeft follow the dirt slopes, at 53 and 54.
        /// </summary>
        DirtSlopeUp, DirtSlopeDown, MovingPlatformRight, MovingPlatformLeft,
        // Lava Tiles
        LavaTop, LavaUnder, AcidTop, AcidUnder,
        // Structure Tiles
        Grass, GrassLeft, GrassRight, Brick, Structure, StructureSlopeLeft, StructureSlopeRight,
        StructureSlopeDown, StructureSlopeUp, 
        // Pipelines
        PipeRedLeft, PipeRedMiddle, PipeRedMiddleHole, PipeRedRight,
        PipeGreenLeft, PipeGreenMiddle, PipeGreenMiddleHole, PipeGreenRight,
        MetalBeam, BarrelBlue, BarrelGreen, PipeLineTopGreen, PipeLineMidGreen, PipeLineBottomGreen,
        PipeLineTopRed, PipeLineMidRed, PipeLineBottomRed, PipeLineLeftGreen, PipeLineHorMidGreen,
        PipeLineRightGreen, PipeLineLeftRed, PipeLineHorMidRed, PipeLineRightRed,
        BarrelRed, BarrelTripleBlue, BarrelTripleGreen, BarrelTripleRed,
        /// <summary>
        /// AcidOnTopTile sits among the barrels at 99, and BarrelRightGreen and BarrelGreenFloating
        /// follow at 100 and 101.
        /// </summary>
        BarrelClusterBlue, BarrelClusterGreen, BarrelClusterRed, BarrelLeftGreen, AcidOnTopTile,
        BarrelRightGreen, BarrelGreenFloating,
        // Rocks
        Rock, RockSlopeLeft, RockSlopeRight, RockSlopeUp, RockSlopeDown,
        RockSupportTop, RockSupportMiddle, RockSupportBottom,
        // Gas
        GasCloud, GasCloudLeft, GasCloudRight, GasBottle, Thorns,
        // Rock platform
        RockPlatformLeft, RockPlatformMiddle, RockPlatformSupport, RockPlatformRight,
        // Coins
        CoinSilver, CoinGold, CoinPlatinum, BatteryPack,
        // Force field bridge
        ForceFieldBridgeLeft, ForceFieldBridgeRight, ForceFieldBridgeControl,
        // Doors
        SteelDoor, SecurityDoorControl, SecurityControl, DecorationPlant, RustedDoor, HeavyDoor, SpikeDoor,
        ForceFieldDoor, ForceFieldDoorActive, 
        // Medical Computer
        ShopComputerHealth, ShopComputerInjector,
        ShopComputerHealthFiller, ShopComputerInjectorFiller,
        // Tree
        DecorationTreeSingleA, DecorationTreeSingleB, DecorationTreeDoubleA, DecorationTreeTripleA, DecorationTreeTripleB,
        // Cannons
        CannonLightLeft, CannonLightRight,
        /// <summary>
        /// Cannons come in Left/Right pairs, Left even and Right the next odd value, from
        /// CannonLightLeft at 144 to CannonHighestDamageRight at 159.
        /// </summary>
        CannonMediumLeft, CannonMediumRight,
        CannonStrongLeft, CannonStrongRight,
        CannonHeavyLeft, CannonHeavyRight,
        CannonWeakestLeft, CannonWeakestRight,
        CannonStrongestLeft, CannonStrongestRight,
        CannonHigherDamageLeft, CannonHigherDamageRight,
        CannonHighestDamageLeft, CannonHighestDamageRight,
        // Secret File
        SecretFile,
        // Bosses
        BossGiantSlug,
        // New Tiles
        PipeBlueLeft, PipeBlueMiddle, PipeBlueMiddleHole, PipeBlueRight,
        // Enemies
        EnemyE, EnemyF, EnemyG, EnemyH, EnemyI, EnemyJ, EnemyK, EnemyL, EnemyM,

        // Spikes, ZappersHorizontal, and ZappersVertical.
        ZapperLightHorizontal, ZapperLightVertical,
        /// <summary>
        /// Zappers alternate Horizontal and Vertical from 175 to 180, then SpikesLight is 181 and
        /// SpikesHeavy 182.
        /// </summary>
        ZapperMediumHorizontal, ZapperMediumVertical,
        ZapperHeavyHorizontal, ZapperHeavyVertical,

        SpikesLight, SpikesHeavy,

        /// <summary>
        /// MovingPlatformDown is 183, StructurePlatform 184 and MovingStructureDown 185.
        /// </summary>
        MovingPlatformDown,
        StructurePlatform,
        /// <summary>
        /// The goo and shop members take 186 to 191, then BossGiantMech is 192, EnemyBarrel 193,
        /// BossGiantBlob 194, BossFactory 195 and ShieldComputer 196.
        /// </summary>
        MovingStructureDown,
        //Toxic Goo
        ToxicGoo, ToxicGooBottom,

        //Shops
        ShopComputerArmor, ShopComputerBlaster, ShopComputerArmorFiller, ShopComputerBlasterFiller,

        //Bosses
        BossGiantMech, EnemyBarrel, BossGiantBlob, BossFactory, ShieldComputer,
        #endregion
    }
}
