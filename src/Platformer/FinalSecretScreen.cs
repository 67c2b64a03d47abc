using System;
using System.Linq;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace Platformer
{
    /// <summary>
    /// Shows one full overlay image until Select or Cancel from any player leads on to
    /// EndingSplashScreen. There is no timed exit here: WaitTime is never counted down.
    /// </summary>
    class FinalSecretScreen : GameScreen
    {
        private const float MaxTransitionTime = 10f;

        Texture2D continueTexture;
        Vector2 continuePosition;

        float pauseAlpha;

        float WaitTime = MaxTransitionTime;



        public FinalSecretScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
        }


        public override void HandleInput(InputState input)
        {
            //Give a bit of instant skip for <3

            PlayerIndex playerIndex;

            // A null player index accepts input from every controller and the keyboard, so anyone
            // can skip.
            if (input.IsMenuSelect(null, out playerIndex)
                || input.IsMenuCancel(null, out playerIndex))

            {
                ExitSplashScreen();
            }
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            //SecretFiles/SecretFile11
            continueTexture = content.Load<Texture2D>("Overlays/SecretFiles/SecretFile11");

            //This isn't going to be entirely perfect, hard coded values are affected by the aspect ratio as we are using a fixed screen size here.

            float halfBackGroundTexture = continueTexture.Width / 2;

            float xPosition;
            float yPosition;

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Both halves use integer division, so odd widths round down. For example, a 1280-wide
            // viewport with an 801-wide texture gives 640 - 400 = 240.
            xPosition = viewport.Width / 2 - halfBackGroundTexture;
            yPosition = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y;

            continuePosition = new Vector2(xPosition, yPosition);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // The base is always told the screen is not covered. Being covered only drives
            // pauseAlpha here.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            // If the game is transitioning or there is a pause then fade it.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // With the screen fully on (TransitionAlpha 1) and pauseAlpha at 1, Lerp(0, 1,
                // 0.5) darkens to 0.5. pauseAlpha moves 1/32 per update, so a full fade takes 32
                // updates.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }

        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Every channel scales with TransitionAlpha, so the overlay fades in from transparent
            // black.
            Color clTransition = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha);

            spriteBatch.Begin();

            spriteBatch.Draw(continueTexture, continuePosition, clTransition);

            spriteBatch.End();
            base.Draw(gameTime);
        }

        void ExitSplashScreen()
        {
            LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new EndingSplashScreen());
        }
    }
}
