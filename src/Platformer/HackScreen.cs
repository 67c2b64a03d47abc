/*
 * Plays a one-shot hacking animation over a level tile. ShowScreen disables that tile's security
 * mechanism, restarts the animation and stores the tile coordinates. Update disables the tile's
 * trap once near the end and hides the screen on the last frame. Draw puts the animation above the
 * tile, or skips it when outside the camera view.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace Platformer
{
    class HackScreen
    {
        Animation animationScreen;
        AnimationPlayer sprite;

        Vector2 origin;
        bool _showScreen = false;

        public bool IsShowing { get { return _showScreen; } }

        Level level;
        public Level Level
        {
            get { return level; }
        }

        int levelx;
        int levely;
        /// <summary>
        /// Makes DisableTrap run only once per ShowScreen call; ShowScreen clears it again.
        /// </summary>
        bool trapDisabled = false;

        public HackScreen(Level level)
        {
            this.level = level;
            _showScreen = false;
            LoadContent();
        }

        public void LoadContent()
        {
            // Non-looping at 0.06 s per frame, so playback holds on its last frame, which Update
            // treats as the signal to hide.
            animationScreen = new Animation(Level.Content.Load<Texture2D>("Sprites/HackScreen"), 0.06f, false);

            origin = new Vector2(animationScreen.FrameWidth / 2f, animationScreen.FrameHeight / 2f);

            sprite.PlayAnimation(animationScreen);
        }

        public void ShowScreen(int x, int y)
        {
            level.DisableSecurityMechanism(x, y);
            sprite.ResetAnimation();
            _showScreen = true;
            trapDisabled = false;
            levelx = x;
            levely = y;
        }

        public void Update(GameTime gameTime)
        {
            if (_showScreen)
            {
                if (sprite.FrameIndex == animationScreen.FrameCount - 1)
                {
                    _showScreen = false;
                }
                // With 20 frames, the trap is disabled when FrameIndex first exceeds 14, before
                // the screen hides at frame 19.
                if (sprite.FrameIndex > animationScreen.FrameCount - 6 && trapDisabled == false)
                {
                    Level.DisableTrap(levelx, levely);

                    trapDisabled = true;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!_showScreen)
                return;

            // The visible window reaches one tile left of and above the camera, clamped at zero;
            // right and bottom add only the viewport size.
            float left = level.cameraPositionXAxis - Tile.Width;
            float top = level.cameraPositionYAxis - Tile.Height;

            if (left < 0)
            {
                left = 0;
            }

            if (top < 0)
            {
                top = 0;
            }

            float right = level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width;
            float bottom = level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height;

            Vector2 position = Level.GetBounds(levelx, levely).GetBottomCenter();
            // Raises the anchor from the tile's bottom centre by one frame height.
            position.Y -= animationScreen.FrameHeight;

            if (position.X >= left && position.X <= right && position.Y >= top && position.Y <= bottom)
            {
                sprite.Draw(gameTime, spriteBatch, position, SpriteEffects.None);
            }
        }
    }
}
