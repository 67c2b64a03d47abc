using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// A platform that sinks while the player stands on it and floats back up to where
    /// it started once the player leaves it. The longer the player stays on, the faster
    /// it falls, so jumping on it again and again slows it down.
    /// The lava version floats on lava, the other one is a piece of structure.
    /// </summary>
    class FloatingTile
    {
        #region Fields

        /// <summary>
        /// Speeds are in pixels per second, since they are scaled by elapsed seconds. After one
        /// second on the tile the fall speed is 25 + 90 = 115. It reaches the 150 cap after about
        /// 1.4 s.
        /// </summary>
        private const float StartFallSpeed = 25.0f;
        private const float FallAcceleration = 90.0f;
        private const float MaxFallSpeed = 150.0f;
        private const float RiseSpeed = 40.0f;

        Texture2D texture;

        Vector2 origin;

        Level level;

        Vector2 position;
        Vector2 startPosition;
        Vector2 velocity;

        bool lavaTile;
        float fallSpeed = StartFallSpeed;

        Rectangle localBounds;

        #endregion

        #region Properties

        public Level Level
        {
            get { return level; }
        }

        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// The distance the tile moved during the last update. The Level moves the
        /// player by the same amount while the player is on the tile.
        /// </summary>
        public Vector2 Velocity
        {
            // This is the move for one frame, not a speed per second.
            get { return velocity; }
        }

        public bool PlayerIsOn { get; set; }

        /// <summary>
        /// Gets a rectangle which bounds this tile in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // The origin is the texture centre, so a 64-wide texture at X = 100 has its left
                // edge at 68.
                int left = (int)Math.Round(Position.X - origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        #endregion

        #region Initialization

        public FloatingTile(Level level, bool lavaTile, Vector2 position)
        {
            this.level = level;
            this.lavaTile = lavaTile;
            this.position = position;
            this.startPosition = position;

            LoadContent();
        }

        public void LoadContent()
        {
            if (lavaTile)
                texture = Level.Content.Load<Texture2D>("Tiles/Platforms/Floating");
            else
                texture = Level.Content.Load<Texture2D>("Tiles/Structure/StructurePlatform");

            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);

            localBounds = new Rectangle(0, 0, texture.Width, texture.Height);
        }

        #endregion

        #region Update

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (PlayerIsOn)
            {
                // Sink, faster and faster while the player stays on
                fallSpeed = Math.Min(MaxFallSpeed, fallSpeed + FallAcceleration * elapsed);

                float move = GetAllowedFall(fallSpeed * elapsed);
                // When the tile can't sink any further, the speed stays at its start value. That
                // way, staying on a resting tile builds no speed.
                if (move <= 0.0f)
                    fallSpeed = StartFallSpeed;

                velocity = new Vector2(0.0f, move);
            }
            else
            {
                // Float back up to the starting point
                fallSpeed = StartFallSpeed;

                // Y grows downward, so a positive distance means the tile is below its start.
                // Limiting the rise to that distance stops the tile exactly at the start, never
                // above it.
                float distance = position.Y - startPosition.Y;
                if (distance > 0.0f)
                    velocity = new Vector2(0.0f, -Math.Min(RiseSpeed * elapsed, distance));
                else
                    velocity = Vector2.Zero;
            }

            position += velocity;
        }

        /// <summary>
        /// Shortens a fall so that the tile comes to rest on solid ground or on the
        /// bottom of the level.
        /// </summary>
        private float GetAllowedFall(float move)
        {
            Rectangle bounds = BoundingRectangle;
            // This is the unrounded bottom edge, so a landing can end exactly on a row boundary.
            float bottom = position.Y - origin.Y + localBounds.Y + localBounds.Height;

            // The lowest row the tile would reach
            int row = (int)Math.Floor((bottom + move - 1.0f) / Tile.Height);

            // Only the row under the new bottom edge is tested. Rows past the level's bottom act
            // as floor.
            if (row >= Level.Height || IsSolidRow(row, bounds))
            {
                float groundTop = row * Tile.Height;
                // The clamp never lifts a tile that already overlaps the ground. It also never
                // moves the tile further than asked.
                return MathHelper.Clamp(groundTop - bottom, 0.0f, move);
            }

            return move;
        }

        private bool IsSolidRow(int row, Rectangle bounds)
        {
            int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
            // Right is exclusive, so an edge that lines up with a tile boundary doesn't reach into
            // the next column.
            int rightTile = (int)Math.Floor((float)(bounds.Right - 1) / Tile.Width);

            for (int x = leftTile; x <= rightTile; ++x)
            {
                TileCollision collision = Level.GetCollision(x, row);
                // Platform tiles also stop the fall, not just impassable ones.
                if (collision == TileCollision.Impassable || collision == TileCollision.Platform)
                    return true;
            }

            return false;
        }

        #endregion

        #region Draw

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The tile is drawn only when its centre is within one texture size of the view. Both
            // lower limits are held at 0, the level's top-left corner.
            float minX = level.cameraPositionXAxis - texture.Width;
            float minY = level.cameraPositionYAxis - texture.Height;
            if (minX < 0)
            {
                minX = 0;
            }
            if (minY < 0)
            {
                minY = 0;
            }

            float maxX = level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width + texture.Width;
            float maxY = level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height + texture.Height;

            if (position.X >= minX && position.X <= maxX && position.Y >= minY && position.Y <= maxY)
            {
                spriteBatch.Draw(texture, Position, null, Color.White, 0, origin, 1, SpriteEffects.None, 0);
            }
        }

        #endregion
    }
}
