/*
 * Models a hazard that hangs in place until it is told to fall. It then drops under gravity until
 * the tile beneath it is solid or a platform, fades out over one second and flags itself for
 * removal. OnSpikesFalling starts the fall, Update moves it and checks the tile below, and Draw
 * culls it against the camera and applies the fade. BoundingRectangle covers one tile from the
 * current position, while TriggerRectangle is a column one tile wide and 200 pixels tall below the
 * top-left corner.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Platformer
{
    class Spikes
    {
        private bool _shouldRemove;
        
        /// <summary>
        /// Gets whether the spikes should be removed from the level
        /// </summary>
        public bool ShouldRemove { get { return _shouldRemove; } }
        
        private bool _hasLanded;
        
        /// <summary>
        /// Gets whether the spikes have landed yet
        /// </summary>
        public bool HasLanded { get { return _hasLanded; } }
        
 /// <summary>
        /// Gets the current level of the spikes.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }

        Level level;

        // Physics state
        const float GravityAcceleration = 6500.0f;
        /// <summary>
        /// Caps the fall speed. With an acceleration of 6500, the cap is reached after about 0.09
        /// seconds of falling.
        /// </summary>
        const float MaxFallSpeed = 600.0f;
        bool isFalling;
        Vector2 velocity;

        Vector2 basePosition;


        //animations
        Texture2D texture;

        /// <summary>
        /// Seconds of fade left after landing; it is zero while the spike hangs or falls. It drives
        /// both removal and the draw alpha.
        /// </summary>
        float ShowTime;
        float MaxShowTime = 1.0f;

        private SpikeTypeEnum _spikeType;
        public SpikeTypeEnum SpikeType
        {
            get { return _spikeType; }
        }

        /// <summary>
        /// Constructs a new spikes.
        /// </summary>


        public Spikes(Level level, Vector2 position, SpikeTypeEnum spikeType)
        {
            this.level = level;
            this.basePosition = position;
            _shouldRemove = false;
            _hasLanded = false;
            _spikeType = spikeType;
            LoadContent();


        }

        #region Bounding area

        public Rectangle BoundingRectangle
        {
            get
            {
                return new Rectangle((int)Position.X,
                                    (int)Position.Y,
                                    Tile.Width,
                                    Tile.Height);
            }
        }

        #endregion

        public Vector2 Position
        {
            get { return basePosition; }
        }

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public Rectangle TriggerRectangle 
        {
            get
            {
                int left = (int)basePosition.X;
                int width = Tile.Width;
                int top = (int)basePosition.Y;
                // The trigger area reaches 200 pixels down from the spike's top edge, regardless
                // of tile height.
                int height = 200;

                return new Rectangle(left, top, width, height);

            
            }
        }

        #region Animation

        /// <summary>
        /// Loads the sprite sheet and sounds for this Spikes.
        /// </summary>
        public void LoadContent()
        {

            // Load animated textures.

            texture = Level.Content.Load<Texture2D>("Tiles/Objects/Spikes");

        }

        #endregion


        #region Update

        /// <summary>
        /// Handles updating the spikes - player should not be able to effect it.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (isFalling)
            {
                velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);

                basePosition += velocity * elapsed;
            }

            // While the spike is fading, the collision check is skipped, and removal is flagged
            // when the count reaches zero.
            if (ShowTime > 0.0f)
            {
                ShowTime = Math.Max(0.0f, ShowTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                if (ShowTime <= 0.0f)
                {
                    _shouldRemove = true;
                }
                return;
            }

            // Get the position of the spikes in our map coordinates.

            int xMapCoord = (int)basePosition.X / Tile.Width;
            // Looks at the tile row below the one holding the spike's top edge. This check also
            // runs when the spike is not falling, so a spike placed right above a solid or
            // platform tile lands on its first update.
            int yMapCoord = ((int)basePosition.Y / Tile.Height) + 1;

            if (Level.GetCollision(xMapCoord, yMapCoord) == TileCollision.Impassable)
            {
                isFalling = false;
                _hasLanded = true;
                ShowTime = MaxShowTime;
                return;
            }

            if (Level.GetCollision(xMapCoord, yMapCoord) == TileCollision.Platform)
            {
                isFalling = false;
                _hasLanded = true;
                ShowTime = MaxShowTime;
                return;

            }
        }

        public void OnSpikesFalling() 
        {
            // Ignored once the spike has landed, so it can fall only once.
            if (HasLanded == false)
            {
                isFalling = true;
            }
        }

        #endregion

        #region Draw

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Check if the spikes is in the screen before drawing

            int horizAllowance = Tile.Width;
            int vertAllowance = Tile.Height;

            // The visible range is widened by one tile to the left and top so a spike partly off
            // screen is still drawn. The lower limits are then floored at 0.
            float minX = Level.cameraPositionXAxis - horizAllowance;
            float maxX = Level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width;
            float minY = Level.cameraPositionYAxis - vertAllowance;
            float maxY = Level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height;
            

            if (minX < 0.0f)
            {
                minX = 0.0f;
            }

            if (minY < 0.0f)
            {
                minY = 0.0f;
            }

            
            if (Position.X >= minX && Position.X <= maxX && Position.Y >= minY && Position.Y <= maxY)
            {
                Color lNewColour = new Color();
                // Colour and alpha scale together from 255 at landing down to 0 as ShowTime runs
                // out; with 0.5 seconds left, each channel is 127.
                lNewColour.R = (byte)(255.0f * (ShowTime / MaxShowTime));
                lNewColour.G = (byte)(255.0f * (ShowTime / MaxShowTime));
                lNewColour.B = (byte)(255.0f * (ShowTime / MaxShowTime));
                lNewColour.A = (byte)(255.0f * (ShowTime / MaxShowTime));

                if (!ShouldRemove && HasLanded)
                {
                    spriteBatch.Draw(texture, basePosition, lNewColour);
                    return;
                }

                // Hanging and falling spikes are drawn at full colour. Once ShouldRemove is set,
                // nothing is drawn.
                if (!ShouldRemove)
                {
                    spriteBatch.Draw(texture, basePosition, Color.White);
                }

            }

        }

        #endregion
    }
}
