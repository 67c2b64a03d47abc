using System;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Platformer
{
    class SoundHelper
    {
        private const float MaxSoundDistance = 1500f;
        private const float MaxSeperationDistance = 400f;

        public static SongTypeEnum SongPlayingEnum;

        public static void PlaySound(SoundEffect soundEffect, float fPitch)
        {
            // SoundEffect.Play accepts a volume from 0 to 1, so SoundVolume is divided by 10 and
            // needs to stay within 0–10; for example, 7 gives 0.7.
            float fVolume = (float)PlayerStatHolder.SoundVolume / 10;
            soundEffect.Play(fVolume, fPitch, 0.0f);
        }

        public static void PlaySound(SoundEffect soundEffect, float fVolume, float fPitch)
        {
            // The caller's volume is scaled by the player setting, so 0.5 at setting 10 plays at
            // 0.5 and at setting 4 plays at 0.2.
            fVolume = fVolume * ((float)PlayerStatHolder.SoundVolume / 10);
            soundEffect.Play(fVolume, fPitch, 0.0f);
        }

        public static void PlaySound(SoundEffect soundEffect, Vector2 playerPosition, Vector2 soundPosition,
                                     float fPitch = 0.0f)
        {
            // Sounds 1500 or more units away are not played at all.
            float distance = Vector2.Distance(playerPosition, soundPosition);
            if (distance < MaxSoundDistance)
            {
                // The pan sign is positive only when the sound lies to the player's right.
                float lrSign = -1.0f; // We are on the Left

                if (playerPosition.X < soundPosition.X)
                {
                    lrSign = 1.0f;
                }

                float lr = 0;
                float horizontalDistance = Math.Abs(playerPosition.X - soundPosition.X);
                // The pan grows linearly with horizontal separation and is full beyond 400 units;
                // for example, 200 units gives 0.5 and 600 gives 1.
                if (horizontalDistance > MaxSeperationDistance)
                {
                    lr = 1.0f;
                }
                else
                {
                    lr = horizontalDistance / MaxSeperationDistance;
                }

                lr *= lrSign;


                // Volume falls linearly with straight-line distance; 750 units away gives 0.5
                // before the player setting is applied.
                float fVolume = 1 - distance / MaxSoundDistance;


                fVolume = fVolume * ((float)PlayerStatHolder.SoundVolume / 10);
                soundEffect.Play(fVolume, fPitch, lr);
            }
        }


        public static void PlayMusic(Song songToPlay, SongTypeEnum songType)
        {
            // Asking for the song type already playing does nothing, so the track is not
            // restarted.
            if (SongPlayingEnum == songType) return;
            try
            {
                MediaPlayer.Stop();
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Play(songToPlay);
                // This is only recorded after Play returns, so a failed attempt lets a later call
                // try again.
                SongPlayingEnum = songType;
            }
            catch
            {

            }
        }
    }

    #region Collectables
    class HackBoard
    {
        float MaxShowTime = 1f;

        float FloatSpeed = 128f;
        Texture2D texture;
        SoundEffect collectedSound;

        Sparkles sparkleEffect;

        /// <summary>
        /// This is the position of the card. Once the card is collected,
        /// it floats upwards from here.
        /// </summary>
        Vector2 basePosition;

        bool _wasCollected;

        public bool WasCollected
        {
            get { return _wasCollected; }
        }

        /// <summary>
        /// True if it has been 1 second since this card was collected. The Level
        /// class will remove the card from the game world when this is the case.
        /// </summary>
        bool _shouldRemove;

        public bool ShouldRemove
        {
            get { return _shouldRemove; }
        }

        float ShowTime;

        float ShowStatusTime;

        Level level;

        /// <summary>
        /// The level this card belongs to.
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
            get
            {
                // The pickup radius is a third of a tile width.
                return new Circle(Position, Tile.Width / 3.0f);
            }
        }

        public HackBoard(Level level, Vector2 position)
        {
            this.level = level;
            this.basePosition = position;

            this._wasCollected = false;
            this._shouldRemove = false;

            LoadContent();
        }

        /// <summary>
        /// Loads the card texture and sound.
        /// </summary>
        public void LoadContent()
        {
            texture = Level.Content.Load<Texture2D>("Tiles/Objects/HackCard");
            collectedSound = Level.Content.Load<SoundEffect>("Sounds/SecretPickup");

            Vector2 drawPosition = this.Position;
            // This offsets the top-left corner by half the texture so the card is centred on its
            // position. The sparkles take this corner once at load time and do not follow the card
            // as it floats.
            drawPosition.Y -= texture.Height / 2;
            drawPosition.X -= texture.Width / 2;
            sparkleEffect = new Sparkles(level, drawPosition, texture.Width, texture.Height, SparkleTypeEnum.Sparkle);

        }


        /// <summary>
        /// Called when the player collects the card, we here update our wasCollected flag,
        /// to start fading the card out, and we also play a sound effect.
        /// </summary>
        public void Collect()
        {
            _wasCollected = true;
            ShowTime = MaxShowTime;
            // The "+1 Card" text appears halfway through the fade, 0.5 s after collection.
            ShowStatusTime = MaxShowTime / 2;
            SoundHelper.PlaySound(collectedSound,0f);
        }

        /// <summary>
        /// If the card has been collected, we make it float up and vanish. Once the
        /// animation has completed playing fully, we set the shouldRemove flag, which
        /// informs the level class that it ought to remove us.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // Floating upwards motion is a constant, which we multiply by the elapsed time to
            // give smooth animation.
            float gameTimeElapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            
            if (ShowStatusTime > 0)
            {
                // Clamping at 0 stops the timer once it is spent, so the status text is created
                // only once.
                ShowStatusTime = Math.Max(0, ShowStatusTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                if (ShowStatusTime <= 0)
                {
                    Level.CreateStatusText(Level.Player.Position, "+1 Card");
                }
            }

            if (_wasCollected && ShowTime > 0)
            {
                ShowTime = Math.Max(0, ShowTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (ShowTime <= 0)
                {
                    _shouldRemove = true;
                }

                // At 128 units per second, the card rises about 128 units over its one-second
                // fade.
                Vector2 floatComponent = new Vector2(0, -1f * FloatSpeed * gameTimeElapsed);
                basePosition += floatComponent;
            }
            else if (!_wasCollected)
            {
                sparkleEffect.Update(gameTime);
            }
        }


        /// <summary>
        /// Draws the card.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
          
            #region Create a rectangle surrounding the camera...

            // The visible area starts one tile before the camera, clamped at 0. The test uses the
            // card's top-left corner, so a card partly off the left or top edge is still drawn.
            float startX = level.cameraPositionXAxis - Tile.Width;
            float startY = level.cameraPositionYAxis - Tile.Height;

            if (startX < 0)
            {
                startX = 0;
            }

            if (startY < 0)
            {
                startY = 0;
            }

            float endX = level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width;
            float endY = level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height;

            #endregion

            Vector2 drawPosition = this.Position;
            drawPosition.Y -= texture.Height / 2;
            drawPosition.X -= texture.Width / 2;

            if (drawPosition.X >= startX && drawPosition.X <= endX)
            {
                if (drawPosition.Y >= startY && drawPosition.Y <= endY)
                {
                    if (this._shouldRemove == false && _wasCollected)
                    {
                        Color drawColour = new Color();
                        // All four channels scale together, so the card fades out evenly; a
                        // ShowTime of 0.25 gives 63.
                        drawColour.R = (byte)(255 * (ShowTime / MaxShowTime));
                        drawColour.G = (byte)(255 * (ShowTime / MaxShowTime));
                        drawColour.B = (byte)(255 * (ShowTime / MaxShowTime));
                        drawColour.A = (byte)(255 * (ShowTime / MaxShowTime));

                        spriteBatch.Draw(texture, drawPosition, drawColour);
                    }
                    else if (this._shouldRemove == false)
                    {
                        spriteBatch.Draw(texture, drawPosition, Color.White);
                        sparkleEffect.Draw(gameTime, spriteBatch);
                    }
                }
            }
        }
    }
    #endregion
}
