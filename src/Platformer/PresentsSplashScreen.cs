/*
 * Shows a centred overlay through a post-processing shader for three seconds, then hands over to
 * GTFSplashScreen; Select or Cancel skips ahead at once. Update advances the shader timer and the
 * countdown. Draw passes the timer to the effect and covers the screen with a fading black layer
 * during transitions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    class PresentsSplashScreen : GameScreen
    {

		private const float MaxTransitionTime = 3f;

		Texture2D flashScreenTexture;
		Vector2 splashPosition;
		Texture2D blackBackTexture;
		float pauseAlpha;

		float WaitTime = MaxTransitionTime;
        Effect effectPost;
        float m_Timer;


        public PresentsSplashScreen()
        {

			TransitionOnTime = TimeSpan.FromSeconds(1.5);
			TransitionOffTime = TimeSpan.FromSeconds(.5);
        }
      

        public override void HandleInput(InputState input)
        {
            //Give a bit of instant skip for <3

            PlayerIndex playerIndex;
           
			if (   input.IsMenuSelect(null, out playerIndex)
				|| input.IsMenuCancel(null, out playerIndex))
				
			{
                ExitSplashScreen();
            }
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            blackBackTexture = content.Load<Texture2D>("Backgrounds/Background");
            flashScreenTexture = content.Load<Texture2D>("Overlays/Presents");

            effectPost = content.Load<Effect>("PostProcess");


            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportCenter = new Vector2(viewport.Width / 2, viewport.Height / 2);


            splashPosition = viewportCenter - new Vector2((flashScreenTexture.Width / 2), (flashScreenTexture.Height / 2));


        }

		public override void Update(GameTime gameTime, bool otherScreenHasFocus,
													   bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, false);

			// Gradually fade in or out depending on whether we are covered by the pause screen.
			if (coveredByOtherScreen)
				pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
			else
				pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            // The timer rises by 2 per second of elapsed time and only feeds the shader's fTimer
            // parameter.
            m_Timer += gameTime.ElapsedGameTime.Milliseconds / 500.0f;

            if (IsActive)
			{
				// The countdown runs only while this screen is active, and the WaitTime > 0 guard
				// makes the timeout call ExitSplashScreen just once.
				if (WaitTime > 0.0f)
				{
					WaitTime = Math.Max(0.0f, WaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
					if (WaitTime <= 0.0f)
					{
						ExitSplashScreen();
					}
				}
			}

			// If the game is transitioning or there is a pause then fade it.
			if (TransitionPosition > 0 || pauseAlpha > 0)
			{
				// With no transition running, a full pause gives Lerp(0, 1, 0.5) = 0.5, which dims
				// the screen halfway.
				float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

				ScreenManager.FadeBackBufferToBlack(alpha);
			}

		}

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Color fadeColor = new Color(1 - TransitionAlpha, 1 - TransitionAlpha, 1 - TransitionAlpha, 1- TransitionAlpha);

            // Immediate mode draws each sprite straight away, so the effect pass applied just
            // before it shades the overlay.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            effectPost.Parameters["fTimer"].SetValue(m_Timer);
            effectPost.CurrentTechnique.Passes[0].Apply();

            spriteBatch.Draw(flashScreenTexture, splashPosition, Color.White);
           
             spriteBatch.End();

            // While a transition runs, a black layer with opacity 1 - TransitionAlpha covers the
            // overlay, fading it in or out.
            if (TransitionAlpha != 1.0f)
			{
				spriteBatch.Begin();
				spriteBatch.Draw(blackBackTexture, new Vector2(0, 0), fadeColor);
				spriteBatch.End();
			}

            base.Draw(gameTime);
        }

		void ExitSplashScreen()
		{
            // Queues the next splash screen through the loading screen, then removes this one.
            LoadingScreen.Load(ScreenManager, false, null, new GTFSplashScreen());

			ExitScreen();

        }

    }
}
