using Microsoft.Xna.Framework;

namespace Platformer
{
    /// <summary>
    /// A secret file lying in the level, picked up like a battery pack. The Level adds it
    /// to the player's secret unlocks when it is collected; the file floats up and fades away.
    /// </summary>
    class SecretFile : Battery
    {
        /// <summary>
        /// All behaviour comes from Battery. Only the texture differs.
        /// </summary>
        public SecretFile(Level level, Vector2 position)
            : base(level, position, "Tiles/Objects/SecretFile")
        {
        }
    }
}
