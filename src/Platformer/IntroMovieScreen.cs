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
    /// Plays the story's opening movie once at the start of a new story game,
    /// then starts the first level of the Training Grounds.
    /// </summary>
    class IntroMovieScreen : GameScreen
    {
        #region Fields

        Video video;
        VideoPlayer player;
        Texture2D videoTexture;

        float WaitTime = 0f;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public IntroMovieScreen()
        {
            // Both fades take 1.5 s. The fade in is applied to the video through TransitionAlpha
            // in Draw.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(1.5);
        }

        /// <summary>
        /// Load the movie and start playing it once.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            // The menu music stops for the movie, as it does at the end of a level.
            try
            {
                // Any exception from stopping the music is swallowed, so the movie still loads and
                // plays.
                MediaPlayer.Stop();
            }
            catch (Exception)
            {
            }
            // Recorded as no song, so the shared helper's state matches the stopped player.
            SoundHelper.SongPlayingEnum = SongTypeEnum.None;

            video = content.Load<Video>("Videos/IntroMovie");
            player = new VideoPlayer();
            player.IsLooped = false;
            player.Play(video);
            // This is a fallback exit. Even if the player never reports Stopped, the intro ends
            // once the video's duration has elapsed.
            WaitTime = (float)video.Duration.TotalSeconds;
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, skipping the movie when the player selects.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex Index;

            if (input.IsMenuSelect(ControllingPlayer, out Index))
            {
                ExitIntro();
            }
        }

        /// <summary>
        /// Stops the movie and starts level 1 of world 1 (Training Grounds),
        /// the way the level select screen starts its first box.
        /// </summary>
        public void ExitIntro()
        {
            // LoadingScreen.Load already tells this screen to exit.
            if (IsExiting)
                return;

            // The player may already be stopped or disposed when the movie ends by itself.
            if (player != null && !player.IsDisposed)
            {
                player.Stop();
            }
            // Once the player is null, Update and Draw stop querying it. videoTexture keeps the
            // last frame, so Draw can still show it while the screen fades out.
            player = null;

            // The fourth argument is true only while world 1 is not yet in WorldsLoaded.
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer,
                !PlayerStatHolder.PlayerStatistics.WorldsLoaded.Contains(1), new GameplayScreen(1, 1, false, false, false));
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update always receives coveredByOtherScreen as false, whatever the screen
            // manager passes, so being covered does not change this screen's state.
            base.Update(gameTime, otherScreenHasFocus, false);

            if (IsActive)
            {
                // The countdown is clamped at 0, so it can never go negative between frames.
                WaitTime = Math.Max(0, WaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                // The movie plays once: move on when it has run its length or stopped.
                if (WaitTime <= 0 || (player != null && !player.IsDisposed && player.State == MediaState.Stopped))
                {
                    ExitIntro();
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // The video is stretched into the title safe area, not the whole viewport.
            Rectangle fullscreen = viewport.TitleSafeArea;

            spriteBatch.Begin();

            // A new frame is fetched only while the player runs. After it stops, the last texture
            // is redrawn.
            if (player != null && !player.IsDisposed && player.State != MediaState.Stopped)
            {
                // Video player is still running, so continue to collect textures
                videoTexture = player.GetTexture();
            }

            // If not null then it had a valid texture
            if (videoTexture != null)
            {
                // All three channels are tinted with TransitionAlpha, so the picture darkens
                // toward black as the screen fades in or out.
                spriteBatch.Draw(videoTexture, fullscreen, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
            }

            spriteBatch.End();
        }

        #endregion
    }
}
