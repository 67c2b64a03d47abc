/*
 * A collectible whose point value and tint come from its tier. Once collected, it floats upward
 * and fades out, then flags itself for removal. Collect sets the collected flag, starts a
 * one-second show timer, plays the pickup sound and switches to a faster spin. Update moves the
 * coin up while that timer runs and raises ShouldRemove when it expires. Draw scales the tint by
 * the remaining time. WasCollected and ShouldRemove expose these two stages to the owner.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Platformer
{
    class Coin
    {
        /// <summary>
        /// The values run 1 to 4; any other value cast to this enum is worth 0 and draws white.
        /// </summary>
        public enum CoinType : int
        {
            Bronze = 1,
            Silver = 2,
            Gold = 3,
            Platinum = 4
        }
        Animation animationCoin;
        Animation animationFastCoin;
        AnimationPlayer sprite;
        Vector2 origin;
        SoundEffect collectedSound;
        Vector2 basePosition;
        bool _wasCollected;
        bool _shouldRemove = false;
        Level level;
        /// <summary>
        /// Seconds left in the float after collection; it is zero before Collect, so Update does
        /// nothing until then.
        /// </summary>
        float ShowTime;
        private float MaxShowTime = 1.0f;
        private float FloatSpeed = 128.0f;

        CoinType _coinType;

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
            get
            {
                // The radius is a third of a tile width around Position, which rises after
                // collection, so the circle follows the floating coin.
                return new Circle(Position, Tile.Width / 3.0f);
            }
        }
        public int CoinValue
        {
            get
            {
                switch (_coinType)
                {
                    case CoinType.Bronze:
                        return 2;
                    case CoinType.Silver:
                        return 5;
                    case CoinType.Gold:
                        return 10;
                    case CoinType.Platinum:
                        return 25;
                }
                return 0;
            }
        }
        public Color GetColor 
        {
            get
            {
                switch (_coinType)
                {
                    case CoinType.Bronze:
                        return Color.OrangeRed;
                    case CoinType.Silver:
                        return Color.LightGreen;
                    case CoinType.Gold:
                        return Color.Gold;
                    case CoinType.Platinum:
                        return Color.Cyan;
                }
                return Color.White;
            }
        }

        public Coin(Level level, Vector2 position, CoinType coinType)
        {
            this.level = level;
            this.basePosition = position;
            _wasCollected = false;
            _shouldRemove = false;
            _coinType = coinType;
            LoadContent();
        }
        public void LoadContent()
        {
            animationCoin = new Animation(Level.Content.Load<Texture2D>("Sprites/Coins/CoinSpinning"), 0.04f, true);
            // Both animations share one texture and differ only in frame time (0.04 against 0.015
            // seconds), so a collected coin spins about 2.7 times faster.
            animationFastCoin = new Animation(Level.Content.Load<Texture2D>("Sprites/Coins/CoinSpinning"), 0.015f, true);
            origin = new Vector2(animationCoin.FrameWidth / 2.0f, animationCoin.FrameHeight / 2.0f);
            sprite.PlayAnimation(animationCoin);
            collectedSound = Level.Content.Load<SoundEffect>("Sounds/GemCollected");
        }

        public void Collect()
        {
            _wasCollected = true;
            // Collect does not check WasCollected, so a second call restarts the timer and the
            // sound.
            ShowTime = MaxShowTime;
            SoundHelper.PlaySound(collectedSound, 0.2f);
            sprite.PlayAnimation(animationFastCoin);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (ShowTime > 0.0f)
            {
                // Clamped at zero; the step that reaches zero sets ShouldRemove and still applies
                // one last upward move.
                ShowTime = Math.Max(0.0f,
                                    ShowTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (ShowTime <= 0.0f)
                {
                    _shouldRemove = true;
                }

                // Negative Y moves up the screen; at 128 pixels per second the coin rises about
                // 128 pixels over the one-second show time.
                Vector2 floatingMotion = new Vector2(0, -1.0f * FloatSpeed * elapsed);
                basePosition += floatingMotion;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // One tile of slack to the left and above, clamped at zero, and none to the right or
            // below.
            float visibleAreaStartXAxis = Level.cameraPositionXAxis - Tile.Width;
            float visibleAreaStartYAxis = Level.cameraPositionYAxis - Tile.Height;

            if (visibleAreaStartXAxis < 0.0f)
                visibleAreaStartXAxis = 0.0f;
            if (visibleAreaStartYAxis < 0.0f)
                visibleAreaStartYAxis = 0.0f;

            float visibleAreaEndXAxis = Level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width;
            float visibleAreaEndYAxis = Level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height;

            Vector2 pos = Position;

            if (pos.X >= visibleAreaStartXAxis && pos.X <= visibleAreaEndXAxis &&
                pos.Y >= visibleAreaStartYAxis && pos.Y <= visibleAreaEndYAxis)
            {
                // Multiplying a Color by a float scales every channel, alpha included; with a
                // quarter of the show time left, a gold coin draws at a quarter of its colour and
                // opacity.
                Color newColor = GetColor * (ShowTime / MaxShowTime);

                // A collected coin uses the fading colour and an uncollected one the full tier
                // colour; once ShouldRemove is set, nothing is drawn.
                if (!_shouldRemove && _wasCollected)
                {
                    sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, newColor);
                }
                else if (!_shouldRemove)
                {
                    sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, GetColor);
                }
            }
        }
    }
}
