#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion


namespace Platformer
{
    /// <summary>
    /// The ending splash screen is displayed when the game is finished.
    /// It waits for the user to press a key or for a timeout, then moves to the rate game screen.
    /// </summary>
    internal class EndingSplashScreen : GameScreen
    {
        #region Constants
        /// <summary>
        /// Seconds before the screen moves on without input.
        /// </summary>
        private const float MaxTransitionTime = 10.0f;
        #endregion

        #region Fields

        Texture2D continueTexture;
        Vector2 continuePosition;

        float pauseAlpha;

        float WaitTime;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public EndingSplashScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            WaitTime = MaxTransitionTime;
        }

        /// <summary>
        /// Responds to user input, exiting the screen when they press a key.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Null accepts input from any player.
            if (input.IsMenuSelect(null, out playerIndex) ||
                input.IsMenuCancel(null, out playerIndex))
            {
                ExitSplashScreen();
            }
        }

        /// <summary>
        /// Loads graphics content.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            continueTexture = content.Load<Texture2D>("Menus/Backgrounds/FinalScreen");
            continuePosition = new Vector2(0, 0);
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates the screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false instead of coveredByOtherScreen keeps the base class from
            // transitioning this screen off when a pause screen covers it; the pauseAlpha dimming
            // below handles that case instead.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
            {
                // Steps of 1/32 take 32 updates to go from clear to fully dimmed.
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            }
            else
            {
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);
            }

            // The timeout only counts down while the screen is active, so paused time is not
            // spent. Once WaitTime is clamped to zero this block is skipped, so the timeout exits
            // only once.
            if (IsActive && WaitTime > 0)
            {
                WaitTime = Math.Max(0, WaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (WaitTime <= 0)
                {
                    ExitSplashScreen();
                }
            }

            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // Pause dimming adds at most half-black on top of the transition fade: fully on
                // (TransitionAlpha 1) and fully paused gives Lerp(0, 1, 0.5) = 0.5.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);
                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the splash screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Equal channels scale the texture's colour and alpha together, fading it with the
            // transition.
            Color backgroundColor = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha);

            spriteBatch.Begin();
            
            spriteBatch.Draw(continueTexture, continuePosition, backgroundColor);

            spriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion

        #region Private

        /// <summary>
        /// Switches to the rate game screen after displaying the splash screen
        /// </summary>
        private void ExitSplashScreen()
        {
            LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameScreen[] { new RateGameScreen() });
        }

        #endregion
    }
}
