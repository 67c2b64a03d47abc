using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// A looping animation in the background of the level, such as a computer screen,
    /// a flashing light or a spinning fan. When it has more than one animation it
    /// changes to the next one every few seconds (a screen changing what it shows).
    /// </summary>
    class BackgroundAnimatedTile
    {
        #region Fields

        private const string AnimationFolder = "Tiles/Animation/";
        private const float DefaultFrameTime = 0.1f;
        private const float MinSwitchTime = 2.0f;
        private const float MaxSwitchTime = 6.0f;

        /// <summary>
        /// Shared so background tiles created together do not pick the same switch times.
        /// </summary>
        private static readonly Random random = new Random();

        Level level;

        /// <summary>
        /// Bottom centre of the cell.
        /// </summary>
        Vector2 position;

        Animation[] animations;
        /// <summary>
        /// A value type used in place. Keep it a field so PlayAnimation changes this instance.
        /// </summary>
        AnimationPlayer sprite;
        Color color;
        int currentAnimation;
        float switchTime;

        #endregion

        #region Properties

        public Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// Bottom centre of the animation.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        public int Width
        {
            // The first animation sets the size used for culling. The others are expected to match
            // it.
            get { return animations[0].FrameWidth; }
        }

        public int Height
        {
            get { return animations[0].FrameHeight; }
        }

        #endregion

        #region Initialization

        public BackgroundAnimatedTile(Level level, string[] animations, Color color, Vector2 position)
            : this(level, animations, color, position, DefaultFrameTime)
        {
        }

        /// <param name="animations">Names of the animations in Tiles/Animation, played in turn.</param>
        /// <param name="frameTime">Time each frame is shown.</param>
        public BackgroundAnimatedTile(Level level, string[] animations, Color color, Vector2 position, float frameTime)
        {
            // Width, Height and the first PlayAnimation all index animations[0], so an empty array
            // has to be rejected here.
            if (animations == null || animations.Length == 0)
                throw new ArgumentException("A background animated tile needs at least one animation.", "animations");

            this.level = level;
            this.color = color;
            this.position = position;

            this.animations = new Animation[animations.Length];
            for (int i = 0; i < animations.Length; i++)
            {
                Texture2D texture = Level.Content.Load<Texture2D>(AnimationFolder + animations[i]);
                // Looping, so an animation keeps cycling until the next switch.
                this.animations[i] = new Animation(texture, frameTime, true);
            }

            currentAnimation = 0;
            // Set up before the first Update, so Draw has an animation even for a tile that never
            // switches.
            sprite.PlayAnimation(this.animations[currentAnimation]);
            switchTime = NextSwitchTime();
        }

        private static float NextSwitchTime()
        {
            // The time until the next switch, from 2 up to 6 seconds.
            return MinSwitchTime + (float)random.NextDouble() * (MaxSwitchTime - MinSwitchTime);
        }

        #endregion

        #region Update and Draw

        public void Update(GameTime gameTime)
        {
            // A single animation never switches, so its timer is not kept.
            if (animations.Length < 2)
                return;

            switchTime = Math.Max(0.0f, switchTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
            if (switchTime <= 0.0f)
            {
                // Cycles in order and wraps. With 3 animations the order is 0, 1, 2, 0 and so on.
                currentAnimation = (currentAnimation + 1) % animations.Length;
                sprite.PlayAnimation(animations[currentAnimation]);
                switchTime = NextSwitchTime();
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Viewport viewport = spriteBatch.GraphicsDevice.Viewport;

            // Position is the bottom centre, so the sprite spans half a width each way and a full
            // height upward.
            float halfWidth = Width / 2.0f;

            // Only draw what the camera sees
            if (position.X + halfWidth < level.cameraPositionXAxis ||
                position.X - halfWidth > level.cameraPositionXAxis + viewport.Width ||
                position.Y < level.cameraPositionYAxis ||
                position.Y - Height > level.cameraPositionYAxis + viewport.Height)
            {
                return;
            }

            sprite.Draw(gameTime, spriteBatch, position, SpriteEffects.None, color);
        }

        #endregion
    }
}
