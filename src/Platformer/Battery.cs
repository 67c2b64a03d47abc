using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// A battery pack lying in the level. The Level gives the player a blaster when it
    /// is collected without one; the battery itself floats up and fades away.
    /// </summary>
    class Battery
    {
        #region Fields

        private const float MaxShowTime = 1.0f;
        /// <summary>
        /// Floats up at 128 px/s for MaxShowTime (1 s), so it rises about 128 px before vanishing.
        /// </summary>
        private const float FloatSpeed = 128.0f;

        private Texture2D texture;
        private SoundEffect collectedSound;
        private Sparkles sparkleEffect;

        /// <summary>
        /// This is the position of the battery. Once the battery is collected,
        /// it floats upwards from here.
        /// </summary>
        private Vector2 basePosition;

        private bool _wasCollected;
        private bool _shouldRemove;
        /// <summary>
        /// Seconds left of the fade after collection, counting down from MaxShowTime to 0.
        /// </summary>
        private float ShowTime;

        private Level level;
        private string textureName;

        #endregion

        #region Properties

        public bool WasCollected
        {
            get { return _wasCollected; }
        }

        /// <summary>
        /// True once the battery has faded away after being collected. The Level
        /// class removes the battery from the game world when this is the case.
        /// </summary>
        public bool ShouldRemove
        {
            get { return _shouldRemove; }
        }

        /// <summary>
        /// The level this battery belongs to.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }

        public Vector2 Position
        {
            get { return basePosition; }
        }

        public Circle BoundingCircle
        {
            // The radius is a third of a tile width. With a 40 px tile that is about 13.3 px
            // around the centre.
            get { return new Circle(Position, Tile.Width / 3.0f); }
        }

        #endregion

        #region Initialization

        public Battery(Level level, Vector2 position)
            : this(level, position, "Sprites/BatteryPack")
        {
        }

        /// <summary>
        /// A pick-up of the battery's kind drawn with another texture.
        /// </summary>
        protected Battery(Level level, Vector2 position, string textureName)
        {
            this.level = level;
            this.basePosition = position;
            this.textureName = textureName;

            _wasCollected = false;
            _shouldRemove = false;

            // Content is loaded at construction. Calling LoadContent again reloads it and replaces
            // the sparkles.
            LoadContent();
        }

        /// <summary>
        /// Loads the texture and sound.
        /// </summary>
        public void LoadContent()
        {
            texture = Level.Content.Load<Texture2D>(textureName);
            collectedSound = Level.Content.Load<SoundEffect>("Sounds/SecretPickup");

            Vector2 drawPosition = this.Position;
            // Position is the centre of the battery. The texture and sparkles are drawn from the
            // top-left corner, half a texture back. Integer division drops the half pixel on odd
            // sizes.
            drawPosition.Y -= texture.Height / 2;
            drawPosition.X -= texture.Width / 2;
            sparkleEffect = new Sparkles(level, drawPosition, texture.Width, texture.Height, SparkleTypeEnum.Sparkle);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Called when the player collects the battery: starts fading it out and plays a sound.
        /// </summary>
        public void Collect()
        {
            _wasCollected = true;
            // Collecting again restarts the fade from full opacity.
            ShowTime = MaxShowTime;
            // Plays without position, so it is heard the same wherever the battery is.
            SoundHelper.PlaySound(collectedSound, 0f);
        }

        /// <summary>
        /// Once collected, the battery floats up and vanishes, then asks to be removed.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Once the fade has ended nothing changes any more. Sparkles stop on collection.
            if (_wasCollected && ShowTime > 0)
            {
                ShowTime = Math.Max(0.0f, ShowTime - elapsed);
                if (ShowTime <= 0)
                {
                    _shouldRemove = true;
                }

                // Moves the position itself, so Position and BoundingCircle rise with it.
                basePosition += new Vector2(0, -1.0f * FloatSpeed * elapsed);
            }
            else if (!_wasCollected)
            {
                sparkleEffect.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws the battery when it is on screen.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The visible area is widened by one tile to the left and above. It is clamped at 0,
            // since the level starts there.
            float startX = level.cameraPositionXAxis - Tile.Width;
            float startY = level.cameraPositionYAxis - Tile.Height;

            if (startX < 0)
                startX = 0;
            if (startY < 0)
                startY = 0;

            float endX = level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width;
            float endY = level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height;

            Vector2 drawPosition = this.Position;
            drawPosition.Y -= texture.Height / 2;
            drawPosition.X -= texture.Width / 2;

            if (drawPosition.X >= startX && drawPosition.X <= endX &&
                drawPosition.Y >= startY && drawPosition.Y <= endY)
            {
                if (!_shouldRemove && _wasCollected)
                {
                    // Alpha falls with the time left. With 0.25 s left it is drawn at 25% opacity.
                    spriteBatch.Draw(texture, drawPosition, Color.White * (ShowTime / MaxShowTime));
                }
                else if (!_shouldRemove)
                {
                    spriteBatch.Draw(texture, drawPosition, Color.White);
                    // Sparkles show only while the battery is waiting to be collected.
                    sparkleEffect.Draw(gameTime, spriteBatch);
                }
            }
        }

        #endregion
    }
}
