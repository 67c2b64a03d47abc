/*
 * Moves a tile back and forth horizontally: it travels at a fixed speed until the tile ahead is
 * impassable or a platform, stops for a second and then reverses. Overlapping another tile in the
 * level's movable list also stops it, starts the same wait and pushes it back one pixel. Velocity
 * holds the last frame's displacement rather than a per-second speed, and PlayerIsOn is only
 * stored here for other code to read. The constructor loads content, which Update needs for
 * localBounds.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Platformer
{
    class MovableTile
    {
        #region Fields

        /// <summary>
        /// Pause in seconds after meeting a wall or another tile; direction flips only when this
        /// ends.
        /// </summary>
        private const float MaxWaitTime = 1f;
        /// <summary>
        /// Pixels per second; at 60 updates a second the tile moves 2 pixels a frame.
        /// </summary>
        private const float MoveSpeed = 120.0f;

        Texture2D texture;
        Texture2D glowTexture;
        Texture2D topTexture;

        Vector2 origin;

        Level level;

        Vector2 position;
        Vector2 velocity;

        TileCollision collision;

        private FaceDirection direction = FaceDirection.Left;
        Rectangle localBounds;

        float waitTime;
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

        public Vector2 Velocity
        {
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
                // Position is the texture centre, so subtracting origin gives the top-left corner.
                int left = (int)Math.Round(Position.X - origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// direction sets the way the tile first travels.
        /// </summary>
        public MovableTile(Level level, Vector2 position, TileCollision collision, FaceDirection direction)
        {
            this.level = level;
            this.position = position;
            this.collision = collision;
            this.direction = direction;

            LoadContent();
        }

        public FaceDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        public TileCollision Collision
        {
            get { return collision; }
            set { collision = value; }
        }

        public void LoadContent()
        {
            texture = Level.Content.Load<Texture2D>("Tiles/Movable");

            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);

            glowTexture = Level.Content.Load<Texture2D>("Tiles/Glows/GlowUnder");

            topTexture = Level.Content.Load<Texture2D>("Tiles/MovableTop");

            localBounds = new Rectangle(0, 0, texture.Width,
               texture.Height);
        }
        #endregion

        #region Update
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Same leading-edge lookup as the boss: the tile containing the point half a width
            // ahead in the travel direction.
            float x = Position.X + localBounds.Width / 2 * (int)direction;
            int tileX = (int)Math.Floor(x / Tile.Width) - (int)direction;
            int tileY = (int)Math.Floor(Position.Y / Tile.Height);

            // Wait before turning around
            if (waitTime > 0)
            {
                //pause on way
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                // Reversal happens only when the wait ends, so during the pause the tile still
                // faces the way it was going.
                if (waitTime <= 0.0f)
                {
                    direction = (FaceDirection)(-(int)direction);
                }
            }
            else
            {
                // If we are there, check for walls to go back again
                if(Level.GetCollision(tileX + (int)direction, tileY) == TileCollision.Impassable || Level.GetCollision(tileX + (int)direction, tileY) == TileCollision.Platform)
                {
                    // Velocity is zeroed while stopped so any code reading it sees no movement.
                    velocity = new Vector2(0, 0);
                    waitTime = MaxWaitTime;
                }
                else
                {
                    // Calculate velocity.
                    velocity = new Vector2((int)direction * MoveSpeed * elapsed, 0.0f);
                    position = position + velocity;
                }
            }

            if (Level.movableTiles.Count > 0)
            {
                // Skips any tile whose rectangle equals its own, which includes this one; on
                // overlap it stops, waits and steps one pixel against its travel direction,
                // repeating each frame until clear.
                foreach (MovableTile other in level.movableTiles)
                {
                    if (BoundingRectangle != other.BoundingRectangle)
                    {
                        if (this.BoundingRectangle.Intersects(other.BoundingRectangle))
                        {
                            velocity = new Vector2(0, 0);
                            waitTime = MaxWaitTime;

                            if (this.direction == FaceDirection.Right)
                            {
                                this.position.X = this.position.X - 1;
                            }
                            else
                            {
                                this.position.X = this.position.X + 1;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Draw

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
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

            // Culled to the camera view widened by one texture on each side.
            if (position.X >= minX && position.X <= maxX && position.Y >= minY && position.Y <= maxY)
            {
                Color color = Color.White;

                // In editor mode the tint shows travel direction: green for left, red for right.
                if (Level.IsInEditorMode)
                {
                    if (direction == FaceDirection.Left)
                    {
                        color = Color.Green;
                    }
                    else
                    {
                        color = Color.Red;
                    }
                }

                spriteBatch.Draw(texture, Position, null, color, 0, origin, 1, SpriteEffects.None, 0);

                // The top piece is drawn one top-texture height higher, using the main texture's
                // centre as its origin.
                spriteBatch.Draw(topTexture, Position - new Vector2(0, topTexture.Height), null, Color.White, 0, origin, 1, SpriteEffects.None, 0);

                // The glow sits directly under the tile, as wide as the texture and as tall as the
                // glow image, tinted light blue.
                Rectangle glow = new Rectangle(this.BoundingRectangle.X, this.BoundingRectangle.Y + texture.Height, texture.Width, glowTexture.Height);
                spriteBatch.Draw(glowTexture, glow, Color.LightBlue);
            }
        }
        #endregion



    }
}
