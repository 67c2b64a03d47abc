#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Platformer
{
    /// <summary>
    /// The autosave notice is the first screen the game shows. It tells the
    /// player that the game saves automatically and not to turn the console
    /// off while the save icon is showing, then moves on to the presents splash.
    /// </summary>
    class AutosaveSplashScreen : GameScreen
    {
        #region Fields

        const float MaxWaitTime = 4.0f;

        Texture2D autosaveTexture;
        Vector2 autosavePosition;

        Animation saveIconAnimation;
        AnimationPlayer saveIconPlayer;
        Vector2 saveIconPosition;

        float waitTime = MaxWaitTime;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public AutosaveSplashScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Loads the notice and the save icon, and centres them on the screen.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            autosaveTexture = content.Load<Texture2D>("Overlays/SplashScreens/Autosave");
            saveIconAnimation = new Animation(content.Load<Texture2D>("Icons/SaveIcon"), 0.05f, true);
            saveIconPlayer.PlayAnimation(saveIconAnimation);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            autosavePosition = new Vector2((viewport.Width - autosaveTexture.Width) / 2,
                                           (viewport.Height - autosaveTexture.Height) / 2);

            // The icon is drawn from its bottom centre, just below the notice.
            saveIconPosition = new Vector2(viewport.Width / 2f,
                                           autosavePosition.Y + autosaveTexture.Height + 20 + saveIconAnimation.FrameHeight);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Lets the player skip the notice.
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

        #endregion

        #region Update and Draw

        /// <summary>
        /// Counts down the time the notice is shown for.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);

            if (IsActive && waitTime > 0.0f)
            {
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (waitTime <= 0.0f)
                {
                    ExitSplashScreen();
                }
            }
        }

        /// <summary>
        /// Draws the notice and the spinning save icon, faded by the transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Color fade = Color.White * TransitionAlpha;

            spriteBatch.Begin();

            spriteBatch.Draw(autosaveTexture, autosavePosition, fade);
            saveIconPlayer.Draw(gameTime, spriteBatch, saveIconPosition, SpriteEffects.None, fade);

            spriteBatch.End();
        }

        #endregion

        #region Private

        /// <summary>
        /// Moves on to the presents splash screen.
        /// </summary>
        void ExitSplashScreen()
        {
            // LoadingScreen.Load already tells this screen to exit.
            if (IsExiting)
                return;

            LoadingScreen.Load(ScreenManager, false, null, new PresentsSplashScreen());
        }

        #endregion
    }
}
