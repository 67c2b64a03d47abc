/*
 * Draws one background image stretched over the title-safe area, behind the other menu screens,
 * and fades it in and out with its own half-second transitions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Platformer
{
    /// <summary>
    /// The background screen sits behind all the other menu screens.
    /// It draws a background image that remains fixed in place regardless
    /// of whatever transitions the screens on top of it may be doing.
    /// </summary>
    internal class BackgroundScreen : GameScreen
    {
        /// <summary>
        /// A private content manager, so unloading this screen releases only the assets it loaded
        /// itself.
        /// </summary>
        private ContentManager content;
        private Texture2D backgroundTexture;

        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // Created once and kept, so a repeated load reuses it.
            if (this.content == null)
            {
                this.content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            this.backgroundTexture = content.Load<Texture2D>("Menus/Backgrounds/background");
        }

        public override void UnloadContent()
        {
            this.content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen, so the base update treats this screen as
            // uncovered even while menus sit on top of it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Rectangle fullscreen = new Rectangle(viewport.TitleSafeArea.X, viewport.TitleSafeArea.Y,
                                            viewport.TitleSafeArea.Width, viewport.TitleSafeArea.Height);

            spriteBatch.Begin();

            // Each colour channel is TransitionAlpha while alpha stays full, so the image fades to
            // and from black rather than turning see-through; at 0.5 it is drawn at half
            // brightness.
            spriteBatch.Draw(backgroundTexture, fullscreen, new Color(TransitionAlpha,TransitionAlpha,TransitionAlpha));

            spriteBatch.End();
        }
    }
}
