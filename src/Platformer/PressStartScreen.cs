/*
 * Shows a title screen that loops a demo video behind an animated press-start title, with a pair
 * of eyes that randomly rise from the top or bottom of the title-safe area, blink, look around and
 * sink again. Pressing select records the controlling player and requires a signed-in, non-guest
 * profile, opening the sign-in guide otherwise. PromptMe then disposes the video, blanks the
 * screen and asks EasyStorage for a save device. Once a device is chosen and no statistics exist
 * yet, StartGame is set, and the next Update hands off to a loading screen for the background and
 * main menu. A sign-in that arrives later through the SignedIn event only sets GameStarting, and
 * Draw then calls PromptMe.
 */
#region Using Statements
using System;
using EasyStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Platformer
{
    /// <summary>
    /// The press start screen is the first thing displayed when the game starts up.
    /// </summary>
    class PressStartScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Set once the SignedIn handler is attached, so repeated presses don't attach it again.
        /// </summary>
        private bool signedInSet = false;

        /// <summary>
        /// Ramps toward 1 while covered and back toward 0 otherwise, in steps of 1/32 per update,
        /// so a full fade takes 32 updates.
        /// </summary>
        private float pauseAlpha;
		Video video;
		VideoPlayer player;
		/// <summary>
		/// Holds the last fetched video frame, so Draw can keep showing it when the player is
		/// stopped or gone.
		/// </summary>
		Texture2D videoTexture;


        AnimationPlayer sprite;
        Animation blinkingEyes;
        Animation lookingEyes;
        Animation risingEyes;
        Animation loweringEyes;
        AnimationPlayer charSprite;
        /// <summary>
        /// Anchor points for the eyes, computed once in LoadContent. headPosition is one of them
        /// shifted sideways by the random offset.
        /// </summary>
        Vector2 bottomMid;
        Vector2 topMid;
        Vector2 headPosition;

        /// <summary>
        /// While true the eyes are not drawn. Draw sets it back to true once the lowering animation
        /// reaches its last frame.
        /// </summary>
        bool headHiding = true;

		/// <summary>
		/// Marks that the lowering animation is playing, so Draw knows when to hide the eyes.
		/// </summary>
		bool hideStarting = false;
        bool headOnTop = false;

        /// <summary>
        /// Countdown to the next random eye action. It is refilled with MaxWaitTime, so a roll
        /// happens every 2 seconds while the screen is active.
        /// </summary>
        float waitTime = 0f;
        float MaxWaitTime = 2.0f;

        Random faceRandom;

		/// <summary>
		/// Set by the sign-in event and consumed by Draw, which then runs the storage prompt.
		/// </summary>
		bool GameStarting = false;
		/// <summary>
		/// Set by PromptMe. After that, Draw renders nothing from this screen.
		/// </summary>
		bool ScreenCantDraw = false;

        /// <summary>
        /// Set by the save-device handlers and consumed by Update, which starts the loading screen.
        /// </summary>
        bool StartGame = false;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor sets the transition times.
        /// </summary>
        public PressStartScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            faceRandom = new Random();
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Passing null accepts the select button from any controller, and playerIndex reports
            // which one pressed it.
            if (input.IsMenuSelect(null, out playerIndex))
            {
                StartGameSelected(playerIndex);
            }
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            // Clears any earlier controlling player until someone presses select on this screen.
            PlayerStatHolder.ControllingPlayerHolder = null;


            video = content.Load<Video>("Videos/DemoGameplay");

			GameStarting = false;
            Animation pressStartAnimation = new Animation(content.Load<Texture2D>("Menus/Titles/PressStart"), 0.05f, true);
            blinkingEyes = new Animation(content.Load<Texture2D>("Overlays/SplashScreens/EyesBlink"), 0.07f, false);
            lookingEyes = new Animation(content.Load<Texture2D>("Overlays/SplashScreens/EyesLook"), 0.07f, false);
            risingEyes = new Animation(content.Load<Texture2D>("Overlays/SplashScreens/EyesRise"), 0.05f, false);
            loweringEyes = new Animation(content.Load<Texture2D>("Overlays/SplashScreens/EyesDown"), 0.05f, false);

            sprite.PlayAnimation(pressStartAnimation);
            charSprite.PlayAnimation(risingEyes);
            player = new VideoPlayer();
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle titleSafeArea = viewport.TitleSafeArea;
            // Horizontally centred, one title-frame height below the top of the safe area. Draw
            // recomputes the same point each frame.
            Vector2 mid = new Vector2(viewport.Width / 2f, titleSafeArea.Top + sprite.Animation.FrameHeight);
            bottomMid = new Vector2(mid.X, titleSafeArea.Bottom);
            // Sits one eye-frame height below the safe-area top. bottomMid sits on the safe-area
            // bottom edge.
            topMid = new Vector2(mid.X, titleSafeArea.Top + blinkingEyes.FrameHeight);

            // Looping, plus the restart in Update, keeps the demo running in the background.
            player.IsLooped = true;
            if (video != null)
            {
                player.Play(video);
            }

            StartGame = false;
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the press start screen, keeps the demo video running and
        /// animates the peeking eyes.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
            bool coveredByOtherScreen)
        {
            // Always update so that the menu shows up properly with the transition screens
            base.Update(gameTime, otherScreenHasFocus, false);

            if (coveredByOtherScreen)
            {
                // The value is clamped to the range 0 to 1.
                this.pauseAlpha = Math.Min(this.pauseAlpha + 1f / 32, 1);
            }
            else
            {
                this.pauseAlpha = Math.Max(this.pauseAlpha - 1f / 32, 0);
            }

            if (StartGame)
            {
                // The return below skips the eye animation and the fade for this update once the
                // hand-off is queued.
                LoadingScreen.Load(ScreenManager, false, this.ControllingPlayer, 
                         new BackgroundScreen(), new MainMenuScreen());
                return;
            }
            
            if (IsActive)
            {
                // Restarts the video if it has stopped. The disposal check matters because
                // PromptMe disposes the player and sets it to null.
                if (video != null && player != null && !player.IsDisposed && player.State == MediaState.Stopped)
                {
                    player.Play(video);
                }

                // Clamped at zero, so a long frame cannot leave a negative remainder.
                waitTime = Math.Max(0f,waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (waitTime <= 0.0f)
                {
                    waitTime = MaxWaitTime;

                    // Rolls 0 to 99. When the eyes are visible: 0 to 30 lowers them (31%), 31 to
                    // 70 blinks (40%), 71 to 90 looks (20%), and 91 to 99 does nothing.
                    int randomSelection = faceRandom.Next(100);

                    if (!headHiding)
                    {
                        if (randomSelection <= 30)
                        {
                            hideStarting = true;
                            charSprite.PlayAnimation(loweringEyes);
                        }
                        else if (randomSelection <= 70)
                        {
                            charSprite.PlayAnimation(blinkingEyes);
                        }
                        else if (randomSelection <= 90)
                        {
                            charSprite.PlayAnimation(lookingEyes);
                        }
                    }                   

                    // Only runs when the eyes were already hidden. Lowering leaves headHiding
                    // false until Draw sees the last frame, so the eyes never rise on the same
                    // roll. Rolls of 51 to 99 give a 49% chance to rise.
                    if (headHiding && randomSelection > 50)
                    {
                        headHiding = false;
                        charSprite.PlayAnimation(risingEyes);

                        // The offset runs from -150 to 149 pixels around the centre line.
                        int headOffsetX = faceRandom.Next(300) - 150;
                        randomSelection = faceRandom.Next(100);

                        // A fresh roll picks the edge: 51 to 99 chooses the top, otherwise the
                        // bottom.
                        if (randomSelection > 50)
                        {
                            headOnTop = true;
                            headPosition = topMid;
                        }
                        else
                        {
                            headOnTop = false;
                            headPosition = bottomMid;
                        }

                        headPosition.X += headOffsetX;                       
                    }

                }
            }

            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // Combines the transition with the pause fade. With TransitionAlpha at 1 and
                // pauseAlpha at 1, this gives Lerp(0, 1, 0.5) = 0.5, so the back buffer is half
                // black.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);
             
                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }

        /// <summary>
        /// Event handler for when start is pressed.
        /// </summary>
        void StartGameSelected(PlayerIndex playerIndex)
        {
            if (!signedInSet)
            {
                this.signedInSet = true;
                SignedInGamer.SignedIn += SignedInGamerSignedIn;
            }

            SignedInGamerCollection gamers = Gamer.SignedInGamers;
            SignedInGamer gamer = null;
            // If the indexer throws, the exception is swallowed, gamer stays null, and the sign-in
            // guide is shown instead.
            try
            {
                gamer = gamers[playerIndex];
            }
            catch (Exception)
            {
            }

            this.ControllingPlayer = playerIndex;
            // Stored both on the screen and in PlayerStatHolder, so later screens and the sign-in
            // handler can see who pressed start.
            PlayerStatHolder.ControllingPlayerHolder = this.ControllingPlayer;
            
			if (gamer == null)
			{
				// Opens the guide with one sign-in pane and without requiring an online profile. A
				// successful sign-in comes back through SignedInGamerSignedIn.
				Guide.ShowSignIn(1, false);
			}
            else
            {
                if (gamer.IsGuest)
                {
                    this.ScreenManager.AddScreen(new MessageBoxScreen(
                        "Guest Profile",
                        "You are signed into a guest profile. You need to " +
                        "sign into an actual profile to continue.", "Ok", string.Empty, false), playerIndex);

                    // After the guest warning, the guide is reopened so a real profile can be
                    // chosen.
                    Guide.ShowSignIn(1, false);
                }
                else
                {
                    PlayerStatHolder.ProfileSignedIn = gamer;
                    PromptMe(playerIndex);
                }
            }
        }


        void SignedInGamerSignedIn(object sender, SignedInEventArgs e)
        {
            // Reacts only after a player has pressed select and while no profile is recorded yet.
            // Any other sign-in is ignored.
            if (this.ControllingPlayer != null && PlayerStatHolder.ProfileSignedIn == null &&
                e.Gamer != null)
            {
                if (!e.Gamer.IsGuest)
                {
                    PlayerStatHolder.ProfileSignedIn = e.Gamer;
					// Only sets a flag here. Draw calls PromptMe on its next run.
					GameStarting = true;
                }
                else
                {
                    this.ScreenManager.AddScreen(new MessageBoxScreen(
                        "Guest Profile",
                        "You are signed into a guest profile. You need to " +
                        "sign into an actual profile to continue.", "Ok", string.Empty, false), ControllingPlayer);
                }
            }
        }

        void PromptMe(PlayerIndex controllingPlayer)
        {
            // Stops and releases the video. Setting player to null makes both Update and Draw skip
            // it from now on.
            if (player != null && !player.IsDisposed)
            {
                player.Stop();
                player.Dispose();
                player = null;
            }

			ScreenCantDraw = true;

			// Once storage prompting begins, further sign-ins no longer affect this screen.
			SignedInGamer.SignedIn -= SignedInGamerSignedIn;

            EasyStorageSettings.SetSupportedLanguages(Language.English);
            PlayerSaveDevice saveDevice = new PlayerSaveDevice(controllingPlayer);
            ScreenManager.Game.Components.Add(saveDevice);

            // Answering Prompt makes EasyStorage ask for a device again, whether the device was
            // disconnected or the selector was cancelled.
            saveDevice.DeviceDisconnected += delegate(object s, SaveDeviceEventArgs e)
            {
                e.Response = SaveDeviceEventResponse.Prompt;
            };

            saveDevice.DeviceSelectorCanceled += delegate(object s, SaveDeviceEventArgs e)
            {
                e.Response = SaveDeviceEventResponse.Prompt;
            };
            saveDevice.PromptForDevice();

            // The sender is the selected device and is stored for the rest of the game. The setup
            // below runs only while no statistics exist, so a later reselection doesn't restart
            // the menu flow.
            saveDevice.DeviceSelected += delegate(object s, EventArgs e)
            {
                if (s != null)
                {
                    PlayerStatHolder.SaveDevice = (SaveDevice)s;
                }
                else
                {
                    PlayerStatHolder.SaveDevice = null;
                }

                if (PlayerStatHolder.PlayerStatistics == null)
                {
                    PlayerStatHolder.PlayerStatistics = new PlayerStats();
                    // Initialize User Stats or Import from file 
                    PlayerStatHolder.LoadOptions();
                    try
                    {
                        // Volume is the stored music setting divided by 10, so a stored 7 gives
                        // 0.7. Any exception from setting it is ignored.
                        MediaPlayer.Volume = PlayerStatHolder.MusicVolume / 10.0f;
                    }
                    catch { }
                    StartGame = true;
                    this.ControllingPlayer = controllingPlayer;
                }
            };


            // Handles the reselect prompt. Choosing the selector stores the sender as the device.
            saveDevice.DeviceReselectPromptClosed += delegate(object s, SaveDevicePromptEventArgs e)
            {
                // yes to show the selector, no to use the current device
                if (e.ShowDeviceSelector)
                {
                    PlayerStatHolder.SaveDevice = (SaveDevice)s;
                }
                else
                {
                    if (PlayerStatHolder.SaveDevice != null)
                    {
                        // Otherwise the previous device is cast to PlayerSaveDevice and taken out
                        // of the game components before the reference is cleared.
                        PlayerSaveDevice oldSaveDevice = (PlayerSaveDevice) PlayerStatHolder.SaveDevice;

                        if (ScreenManager.Game.Components.Contains(oldSaveDevice))
                        {
                            ScreenManager.Game.Components.Remove(oldSaveDevice);
                        }
                    }

                    PlayerStatHolder.SaveDevice = null;
                }

                // As with DeviceSelected, only the first pass creates statistics and triggers the
                // start.
                if (PlayerStatHolder.PlayerStatistics == null)
                {
                    PlayerStatHolder.PlayerStatistics = new PlayerStats();
                    StartGame = true;
                }
            };
        }

        /// <summary>
        /// Draws the press start screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
			Rectangle titleSafeArea = viewport.TitleSafeArea;
            Vector2 mid = new Vector2(viewport.Width / 2f, titleSafeArea.Top + sprite.Animation.FrameHeight);

			if (GameStarting)
			{
				// Handles the deferred sign-in from SignedInGamerSignedIn. Nothing is drawn on
				// this frame.
				PromptMe(this.ControllingPlayer.Value);
				GameStarting = false;
				return;
			}

			if (! ScreenCantDraw)
			{

				spriteBatch.Begin();
				// A frame is fetched only while the video plays or is paused. Otherwise the last
				// frame is kept.
				if (player != null && !player.IsDisposed && player.State != MediaState.Stopped)
				{
					videoTexture = player.GetTexture();
				}

				if (videoTexture != null && !videoTexture.IsDisposed)
				{
                    // The video is stretched over the title-safe rectangle. Its grey tint follows
                    // TransitionAlpha, so it fades together with the screen.
                    spriteBatch.Draw(videoTexture, viewport.TitleSafeArea, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
				}

                if (!sprite.Animation.Texture.IsDisposed)
                {
                    sprite.Draw(gameTime, spriteBatch, mid, SpriteEffects.None, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
                }

                if (!headHiding)
                {
                    SpriteEffects effect = SpriteEffects.None;
                    if (headOnTop)
                    {
                        // Flipped vertically when the eyes come from the top edge.
                        effect = SpriteEffects.FlipVertically;
                    }
                    if (!charSprite.Animation.Texture.IsDisposed)
                    {
                        charSprite.Draw(gameTime, spriteBatch, headPosition, effect, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
                    }

                    // Only the lowering animation sets hideStarting. Once its final frame is
                    // reached, the eyes stop being drawn until the next rise.
                    if (hideStarting && charSprite.FrameIndex >= charSprite.Animation.FrameCount - 1)
                    {
                        headHiding = true;
                        hideStarting = false;
                    }
                }

				spriteBatch.End();
			}
        }

        #endregion
    }
}
