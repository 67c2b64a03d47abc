namespace Platformer.Absolutes
{
    /// <summary>
    /// Fixed sizes of the level grid, in pixels.
    /// </summary>
    static class PositionValues
    {
        /// <summary>
        /// Width of a level tile (the same as Tile.Width).
        /// </summary>
        public const int TileWidth = Tile.Width;

        /// <summary>
        /// Height of a level tile (the same as Tile.Height).
        /// </summary>
        public const int TileHeight = Tile.Height;
    }
}
