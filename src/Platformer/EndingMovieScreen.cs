#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using EasyStorage;
#if WINDOWS_PHONE
using Microsoft.Phone.Tasks;
#elif IOS
using MonoTouch.UIKit;
#endif
using Microsoft.Xna.Framework.Media;

#endregion

namespace Platformer
{
    class EndingMovieScreen : GameScreen
    {
        #region Fields

        const float MaximumWaitTime = 39f; // 39 seconds

        Video video;
        VideoPlayer player;
        Texture2D videoTexture;

        float pauseAlpha;
        float WaitTime = 0f;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public EndingMovieScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(1.5);
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            video = content.Load<Video>("Videos/EndingMovie");
            player = new VideoPlayer();
            player.IsLooped = false;
            player.Play(video);
            WaitTime = MaximumWaitTime;
        }

        #endregion
        #region Handle Input

        /// <summary>
        /// Responds to user input, ending the movie when the player selects.
        /// </summary>
        public override void HandleInput(
            InputState input)
        {
            PlayerIndex Index;

            if (input.IsMenuSelect(ControllingPlayer, out Index))
            {
                ExitEnding();
            }
        }

        public void ExitEnding()
        {
            player.Stop();
            player = null;

            if (PlayerStatHolder.PlayerStatistics.SecretUnlocks.Count == 10)
            {
                LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new FinalSecretScreen());
            }
            else
            {              
               LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new EndingSplashScreen());
            }
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);

            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            if (IsActive)
            {
                //Check the video player stopped for any reason and then start it up again
                if (player != null)
                {

                    if (player.IsDisposed == false)
                    {
                        if (player.State == MediaState.Stopped)
                        {
                            player.Play(video);
                        }
                    }

                }
                WaitTime = Math.Max(0, WaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                if (WaitTime <= 0)
                {
                    ExitEnding();
                }
            }
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = viewport.TitleSafeArea;

            spriteBatch.Begin();

            if (player != null)
            {

                if (player.IsDisposed == false)
                {
                    if (player.State != MediaState.Stopped)
                    {
                        //Video player is still running, so continue to collect textures
                        videoTexture = player.GetTexture();
                    }
                }
            }

            //If not null then it had a valid texture
            if (videoTexture != null)
            {

                spriteBatch.Draw(videoTexture, fullscreen, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
            }
            spriteBatch.End();
        }
        #endregion
    }
}
