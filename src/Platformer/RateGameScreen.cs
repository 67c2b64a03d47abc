#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
#endregion


namespace Platformer
{
    /// <summary>
    /// Thanks the player for playing and asks them to rate the game.
    /// It waits for the user to press a key or for a timeout, then moves to the main menu.
    /// </summary>
    public class RateGameScreen : GameScreen
    {
        #region Constants
        /// <summary>
        /// Seconds before the screen leaves for the main menu by itself.
        /// </summary>
        private const float MaxTransitionTime = 10.0f;
        #endregion

        #region Fields
        Vector2 rateGamePosition;

        float pauseAlpha;

        float WaitTime;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public RateGameScreen()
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
            // This text must match the string drawn in Draw, or the centring is off.
            Vector2 textSize = ScreenManager.MessageFont.MeasureString("Thank you for playing Grand Theft Froot!!\nPlease help a Slug out and rate the game!");

            // Position of interest
            float x = ScreenManager.GraphicsDevice.Viewport.Width / 2;
            float y = ScreenManager.GraphicsDevice.Viewport.Height / 2;
            rateGamePosition = new Vector2(x, y) - textSize / 2;
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates the screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for "covered" so the screen does not transition off when covered. The
            // real flag still drives pauseAlpha below.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
            {
                // Steps of 1/32 mean a full fade in or out takes 32 updates.
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            }
            else
            {
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);
            }

            // The countdown runs only while the screen is active. Clamping to 0 stops this branch
            // after it has fired once.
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
                // With pauseAlpha 0 this is 1 - TransitionAlpha. With pauseAlpha 1 it is halfway
                // between that and 1.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);
                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the rate game message.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // All four channels equal TransitionAlpha, so the text fades in and out with the
            // transition.
            Color backgroundColor = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha);

            spriteBatch.Begin();
            
            spriteBatch.DrawString(ScreenManager.MessageFont, "Thank you for playing Grand Theft Froot!!\nPlease help a Slug out and rate the game!", rateGamePosition, backgroundColor);

            spriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion

        #region Private

        /// <summary>
        /// Switches to the Main Menu screen
        /// </summary>
        private void ExitSplashScreen()
        {
            // The background and main menu screens are handed the same controlling player.
            LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameScreen[] { new BackgroundScreen(), new MainMenuScreen() });
        }

        #endregion
    }
}
