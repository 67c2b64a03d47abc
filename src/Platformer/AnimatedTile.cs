using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// A tile the Level draws outside its tile grids: edge overlays and the bodies of
    /// acid, lava, goo, gas and thorns. The tile is drawn at its cell like a grid tile.
    /// Liquid surfaces also get a pulsing glow rising from them and, now and then,
    /// one of their animations (bubbles, flames) played on top.
    /// </summary>
    class AnimatedTile
    {
        #region Fields

        private const string AnimationFolder = "Tiles/Animation/";
        private const float FrameTime = 0.08f;
        private const float MinWaitTime = 0.5f;
        private const float MaxWaitTime = 3.0f;
        private const float GlowPulseSpeed = 2.0f;
        private const float GlowMinAlpha = 0.3f;
        private const float GlowMaxAlpha = 0.7f;

        /// <summary>
        /// One generator shared by all tiles, so tiles created in the same instant do not each get
        /// the same time-based sequence.
        /// </summary>
        private static readonly Random random = new Random();

        Level level;

        /// <summary>
        /// Top left corner of the cell.
        /// </summary>
        Vector2 position;

        Tile tile;

        Animation[] animations;
        /// <summary>
        /// Never constructed but called directly, so it is a value type. It must stay a field:
        /// calling it through a copy would advance the copy.
        /// </summary>
        AnimationPlayer sprite;
        Color color;
        bool _animationPlaying;
        float waitTime;
        float animationOffset;

        TileGlowInfo glowInfo;
        float glowTime;

        #endregion

        #region Properties

        public Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// Top left corner of the cell the tile is drawn in.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// A tile drawn at a cell, without animations or glow.
        /// </summary>
        public AnimatedTile(Level level, Tile tile, Vector2 position)
            : this(level, null, Color.White, null, tile, position)
        {
        }

        /// <summary>
        /// A tile drawn at a cell, with animations played on it now and then (tinted with
        /// color) and a glow when glowInfo is given.
        /// </summary>
        /// <param name="animations">Names of the animations in Tiles/Animation.</param>
        public AnimatedTile(Level level, string[] animations, Color color, TileGlowInfo glowInfo, Tile tile, Vector2 position)
        {
            this.level = level;
            this.tile = tile;
            this.position = position;
            this.color = color;
            this.glowInfo = glowInfo;

            if (animations != null && animations.Length > 0)
            {
                this.animations = new Animation[animations.Length];
                for (int i = 0; i < animations.Length; i++)
                {
                    Texture2D texture = Level.Content.Load<Texture2D>(AnimationFolder + animations[i]);
                    this.animations[i] = new Animation(texture, FrameTime, false);
                }

                // Only tiles with animations wait. Otherwise waitTime stays 0 and is never read.
                waitTime = NextWaitTime();
            }

            // Neighbouring glows should not pulse together
            glowTime = (float)random.NextDouble() * MathHelper.TwoPi / GlowPulseSpeed;
        }

        private static float NextWaitTime()
        {
            // A pause between plays of 0.5 up to 3.0 seconds.
            return MinWaitTime + (float)random.NextDouble() * (MaxWaitTime - MinWaitTime);
        }

        #endregion

        #region Update and Draw

        public void Update(GameTime gameTime)
        {
            if (animations == null && glowInfo == null)
                return;

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (glowInfo != null)
            {
                // Wrapping at one pulse period (about 3.14 s) keeps glowTime small, so float
                // precision does not wear down over a long level.
                glowTime = (glowTime + elapsed) % (MathHelper.TwoPi / GlowPulseSpeed);
            }

            // Wait, then start one of the animations
            if (animations != null && !_animationPlaying)
            {
                waitTime = Math.Max(0.0f, waitTime - elapsed);
                if (waitTime <= 0.0f)
                {
                    sprite.PlayAnimation(animations[random.Next(animations.Length)]);
                    // Every play starts from the first frame.
                    sprite.ResetAnimation();

                    // A horizontal shift in [-Tile.Width/4, +Tile.Width/4). With a 40 px tile that
                    // is up to 10 px to either side of the centre.
                    animationOffset = (float)(random.NextDouble() - 0.5) * Tile.Width / 2.0f;
                    _animationPlaying = true;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Only draw what the camera sees; the glow and the animations reach above the cell
            Viewport viewport = spriteBatch.GraphicsDevice.Viewport;

            // The margins are two tiles on the right and below and one on the left and above, so
            // the glow and animations reaching past the cell still show at the edge.
            if (position.X + Tile.Width * 2 < level.cameraPositionXAxis ||
                position.X - Tile.Width > level.cameraPositionXAxis + viewport.Width ||
                position.Y + Tile.Height * 2 < level.cameraPositionYAxis ||
                position.Y - Tile.Height > level.cameraPositionYAxis + viewport.Height)
            {
                return;
            }

            // The glow rises from the cell into the one above; the tile covers its base
            if (glowInfo != null && glowInfo.glowingTexture != null)
            {
                // Sine mapped from [-1, 1] to [0, 1], then to an alpha between 0.3 and 0.7.
                float pulse = (float)(Math.Sin(glowTime * GlowPulseSpeed) + 1.0) / 2.0f;
                float alpha = MathHelper.Lerp(GlowMinAlpha, GlowMaxAlpha, pulse);

                // Starts one tile above the cell and is two tiles tall. The tile drawn after it
                // covers the lower half.
                Rectangle glowRectangle = new Rectangle((int)position.X, (int)position.Y - Tile.Height,
                    Tile.Width, Tile.Height * 2);
                spriteBatch.Draw(glowInfo.glowingTexture, glowRectangle, glowInfo.glowColor * alpha);
            }

            if (tile.Texture != null)
                spriteBatch.Draw(tile.Texture, position, tile.TileColor);

            if (_animationPlaying)
            {
                // Bottom centre of the cell plus the random shift, as the point the sprite is
                // drawn from.
                Vector2 animationPosition = new Vector2(position.X + Tile.Width / 2.0f + animationOffset,
                    position.Y + Tile.Height);

                sprite.Draw(gameTime, spriteBatch, animationPosition, SpriteEffects.None, color);

                // The end of a play is found here in Draw, not in Update. While the tile is off
                // screen, a playing animation is never finished, so the next wait does not start.
                if (sprite.FrameIndex >= sprite.Animation.FrameCount - 1)
                {
                    _animationPlaying = false;
                    waitTime = NextWaitTime();
                }
            }
        }

        #endregion
    }
}
