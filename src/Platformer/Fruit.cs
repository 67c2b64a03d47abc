/*
 * Models a collectable fruit that sparkles in place until Collect is called. Collect plays a
 * sound, and the fruit then floats upward while fading out over one second before flagging itself
 * for removal. Callers poll WasCollected and ShouldRemove after Update to drive pickup and
 * cleanup. Draw skips the fruit whenever its sprite corner lies outside the camera view.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;


namespace Platformer
{
    class Fruit
    {
        private Texture2D texture;
        private SoundEffect collectedSound;
        private Sparkles sparkleEffect;

        private Vector2 basePosition;
        private bool _wasCollected;
        private bool _shouldRemove;
        private Level level;
        /// <summary>
        /// Seconds left in the post-collection fade. It is zero until Collect runs, so the
        /// float-and-fade branch in Update stays idle before then.
        /// </summary>
        private float ShowTime;
        private float MaxShowTime = 1.0f;
        private float FloatSpeed = 128.0f;

        public bool WasCollected
        {
            get { return _wasCollected; }
        }

        public bool ShouldRemove
        {
            get { return _shouldRemove; }
        }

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
            get { return new Circle(Position, Tile.Width / 3.0f); }
        }


        public Fruit(Level level, Vector2 position)
        {
            this.level = level;
            basePosition = position;
            _wasCollected = false;
            _shouldRemove = false;

            LoadContent();
        }

        public void LoadContent()
        {
            texture = Level.Content.Load<Texture2D>("Sprites/Fruit");
            collectedSound = Level.Content.Load<SoundEffect>("Sounds/FrootCollect");


            // The sparkle area uses the same half-texture offset as Draw (integer halves), so it
            // covers the rectangle the sprite is actually drawn in rather than starting at its
            // centre.
            Vector2 tempPosition = this.Position;
            tempPosition.Y -= texture.Height / 2;
            tempPosition.X -= texture.Width / 2;

            this.sparkleEffect = new Sparkles(level, tempPosition, texture.Width, texture.Height, SparkleTypeEnum.Sparkle);
        }



        public void Collect()
        {
            _wasCollected = true;
            // Each call restarts the fade from full and replays the sound.
            ShowTime = this.MaxShowTime;
            SoundHelper.PlaySound(collectedSound, 0f);
        }


        public void Update(GameTime gameTime)
        {
            // the Time in seconds elapsed since the previous Update.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (ShowTime > 0.0)
            {
                // The clamp keeps the fade factor in Draw from going negative. With 0.016 s
                // frames, about 63 updates reach zero while the fruit rises about 128 pixels in
                // total. It still moves on the frame that sets ShouldRemove.
                ShowTime = Math.Max(0.0f, ShowTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (ShowTime <= 0.0)
                    _shouldRemove = true;

                Vector2 velocity = new Vector2(0.0f, -1 * FloatSpeed * elapsed);
                basePosition += velocity;
            }

            if (!_wasCollected)
            {
                sparkleEffect.Update(gameTime);
            }
        }


        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Top and left bounds are pulled back one tile and clamped at zero. Bottom and right
            // get no margin, so a fruit whose corner is just past those edges is not drawn.
            float topSideOfScreen = level.cameraPositionYAxis - Tile.Height;
            float leftSideOfScreen = level.cameraPositionXAxis - Tile.Width;

            if (leftSideOfScreen < 0)
                leftSideOfScreen = 0;

            if (topSideOfScreen < 0)
                topSideOfScreen = 0;

            float bottomSideOfScreen = level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height;
            float rightSideOfScreen = level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width;

            Vector2 tempPosition = this.Position;
            tempPosition.Y -= texture.Height / 2;
            tempPosition.X -= texture.Width / 2;

            if (tempPosition.X >= leftSideOfScreen && tempPosition.X <= rightSideOfScreen && tempPosition.Y >= topSideOfScreen && tempPosition.Y <= bottomSideOfScreen)
            {
                Color drawColor = new Color();
                // The fade factor runs from 1 down to 0 and scales every channel, alpha included.
                // For example, at ShowTime 0.5 each channel is (byte)127.5, which is 127.
                drawColor.R = (byte)(255 * (ShowTime / MaxShowTime));
                drawColor.G = (byte)(255 * (ShowTime / MaxShowTime));
                drawColor.B = (byte)(255 * (ShowTime / MaxShowTime));
                drawColor.A = (byte)(255 * (ShowTime / MaxShowTime));


                // A collected fruit draws faded and without sparkles. An uncollected fruit draws
                // opaque with its sparkles. Once ShouldRemove is set, nothing is drawn.
                if (!_shouldRemove && _wasCollected)
                {
                    spriteBatch.Draw(texture, tempPosition, drawColor);
                }
                else if (!_shouldRemove)
                {    
                    spriteBatch.Draw(texture, tempPosition, Color.White);
                    sparkleEffect.Draw(gameTime, spriteBatch);
                }
            }
        }
    }
}
