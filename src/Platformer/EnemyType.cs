namespace Platformer
{
    /// <summary>
    /// Creature database ids, as stored in PlayerStats.EnemyUnlocks.
    /// Regular enemies use 0 to 13, the giant slug 14 and the drone mech 15.
    /// </summary>
    enum EnemyType : byte
    {
        /// <summary>
        /// The giant blob (database slot 16, "BossC").
        /// </summary>
        Boss4 = 16
    }
}
