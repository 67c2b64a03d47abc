/*
 * Shows the details of a caught exception on screen, as a standalone game at 1280x720. The static
 * exception field is read on every Draw for its message and stack trace, so it must be set before
 * the first frame is drawn. LoadContent stops any music that is playing. Update pumps gamer
 * services by hand, since this game adds no GamerServicesComponent, and exits when Back is pressed
 * on the first controller.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Platformer
{
    public class CrashDebugGame : Microsoft.Xna.Framework.Game
    {
        #region Fields

        SpriteBatch spriteBatch;
        SpriteFont font;

        /// <summary>
        /// Read for Message and StackTrace on every Draw, so it must hold an exception before the
        /// first frame is drawn.
        /// </summary>
        public static Exception exception;

        /// <summary>
        /// A separate manager rooted at "Content" and built from this game's services; the font is
        /// loaded through it.
        /// </summary>
        ContentManager content;

        #endregion

        #region Initialization


        public CrashDebugGame()
        {
            // Only a local is kept; the preferred 1280x720 size is applied when the game creates
            // its graphics device.
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            content = new ContentManager(Services, "Content");
        }

        protected override void Initialize()
        {
            base.Initialize();

            // The dispatcher is set up at most once; if it is already initialized, only the window
            // handle is updated.
            if (!GamerServicesDispatcher.IsInitialized)
            {
                GamerServicesDispatcher.Initialize(Services);
            }

            GamerServicesDispatcher.WindowHandle = Window.Handle;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>("Fonts/CrashFont");

            try
            {
                // Stops any leftover music so the error screen is silent; an exception here is
                // swallowed.
                MediaPlayer.Stop();
            }
            catch (Exception)
            {
                //no song on media player, just continue
            }
        }

        #endregion

        #region Update and Draw


        protected override void Update(GameTime gameTime)
        {
            // Called by hand each frame because no gamer services component runs in this game.
            GamerServicesDispatcher.Update();

            // Check for Back to exit this game
            GamePadState currentState = GamePad.GetState(PlayerIndex.One);
            if (currentState.Buttons.Back == ButtonState.Pressed)
                Exit();

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // Text is left-aligned to the title-safe edge at fixed heights 60, 80 and 100, each 20
            // pixels apart; the stack trace starts at 140, which leaves a blank row after the
            // message.
            int startX = GraphicsDevice.Viewport.TitleSafeArea.X;

            spriteBatch.Begin();
            spriteBatch.DrawString(font, "**** Slugs detected inside the XBOX!! We apologize and will clean the slugs out next time. ****", new Vector2(startX, 60), Color.White);
            
            spriteBatch.DrawString(font, "Press Back on controller #1 to exit.", new Vector2(startX, 80), Color.White);
            spriteBatch.DrawString(font, string.Format("Exception: {0}", exception.Message), new Vector2(startX, 100), Color.White);
            
            spriteBatch.DrawString(font, string.Format("Stack Trace:\n{0}", exception.StackTrace), new Vector2(startX, 140), Color.White);

            spriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion
    }
}
