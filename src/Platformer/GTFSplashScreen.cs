#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Platformer
{
    /// <summary>
    /// The Grand Theft Froot title splash, shown after the presents splash.
    /// It waits a few seconds or until skipped, then starts the menu music
    /// and moves on to the press start screen.
    /// </summary>
    class GTFSplashScreen : GameScreen
    {
        #region Fields

        const float MaxWaitTime = 3.0f;

        Texture2D splashTexture;
        Vector2 splashPosition;

        float waitTime = MaxWaitTime;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public GTFSplashScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Loads the title splash and centres it on the screen.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            splashTexture = content.Load<Texture2D>("Overlays/SplashScreens/GTFSplash");

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            splashPosition = new Vector2((viewport.Width - splashTexture.Width) / 2,
                                         (viewport.Height - splashTexture.Height) / 2);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Lets the player skip the splash.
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
        /// Counts down the time the splash is shown for.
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
        /// Draws the title splash, faded by the transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            spriteBatch.Draw(splashTexture, splashPosition, Color.White * TransitionAlpha);
            spriteBatch.End();
        }

        #endregion

        #region Private

        /// <summary>
        /// Starts the menu music and moves on to the press start screen.
        /// </summary>
        void ExitSplashScreen()
        {
            // LoadingScreen.Load already tells this screen to exit.
            if (IsExiting)
                return;

            SoundHelper.PlayMusic(ScreenManager.Game.Content.Load<Song>("Sounds/Music/Menu Music"), SongTypeEnum.MainMenu);
            LoadingScreen.Load(ScreenManager, false, null, new PressStartScreen());
        }

        #endregion
    }
}
