/*
 * Sets up the 1280x720 platformer with a screen manager and a gamer services component, and queues
 * the autosave splash as the first screen. When the controlling player's profile signs out, it
 * clears the stats held in the static PlayerStatHolder, removes the save device component and
 * shows a message box; accepting it starts menu music and loads the press-start screen. Each
 * frame, Update counts down controller vibration. In trial mode, while stats are loaded, it offers
 * a purchase box every 400 seconds that opens the marketplace if the profile may buy content. Draw
 * overlays an animated save icon while the save device is busy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Platformer
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class PlatformerGame : Microsoft.Xna.Framework.Game
    {
        private ScreenManager screenManager;
        GraphicsDeviceManager graphics;
        /// <summary>
        /// Static, so other code can reach the component through the type; it is assigned only in
        /// the constructor.
        /// </summary>
        static public GamerServicesComponent GamerServices { get; private set; }

        // The icon that is displayed while the game if saving.
        Animation saveIconAnimation;
        AnimationPlayer saveIconPlayer;
        private Vector2 saveIconPosition;

        /// <summary>
        /// Seconds of trial play since the last purchase prompt; it only grows while
        /// PlayerStatistics is set and Guide.IsTrialMode is true.
        /// </summary>
        private float totalTimePlayed = 0.0f;
        public PlatformerGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            GamerServices = new GamerServicesComponent(this);
            Components.Add(GamerServices);

            // The first screen, queued before any content is loaded, with no controlling player.
            screenManager.AddScreen(new AutosaveSplashScreen(), null);
            
            Accelerometer.Initialize();

            // SignedOut is a static event, so the handler filters down to the controlling player
            // itself.
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamerSignedOut);
        }
        private void SignedInGamerSignedOut(object sender, SignedOutEventArgs e)
        {

            // Sign-outs are ignored until a controlling player is chosen, and when the event
            // carries no gamer.
            if (PlayerStatHolder.ControllingPlayerHolder.HasValue && e.Gamer != null)
            {
                if (e.Gamer.PlayerIndex == PlayerStatHolder.ControllingPlayerHolder.Value)
                {
                    PlayerStatHolder.ProfileSignedIn = null;
                    PlayerStatHolder.PlayerStatistics = null;
                    if (PlayerStatHolder.SaveDevice != null)
                    {
                        // The cast requires SaveDevice to be an EasyStorage.PlayerSaveDevice;
                        // removing it from Components stops it being updated after its profile has
                        // gone.
                        var component = (EasyStorage.PlayerSaveDevice)PlayerStatHolder.SaveDevice;
                        if (screenManager.Game.Components.Contains(component))
                        {
                            screenManager.Game.Components.Remove(component);
                        }
                    }
                    var message = new MessageBoxScreen("Signed Out", "You have signed out of your profile, can't continue.", "Ok", string.Empty, true);
                    message.Accepted += ConfirmSignOutMessageBoxAccepted;
                    screenManager.AddScreen(message, PlayerStatHolder.ControllingPlayerHolder);
                }
            }
        }

        void ConfirmSignOutMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            SoundHelper.PlayMusic(screenManager.Game.Content.Load<Song>("Sounds/Music/Menu Music"), SongTypeEnum.MainMenu);
            // Menu music starts before the loading screen swaps in PressStartScreen.
            LoadingScreen.Load(screenManager, false, null, new PressStartScreen()); 
        }

        void ConfirmPurchaseGarryScreenAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The marketplace is only offered while a profile's stats are loaded.
            if (PlayerStatHolder.PlayerStatistics != null)
            {
                var signedInGamerCollection = Gamer.SignedInGamers;
                // Privileges are checked on the profile at the index that accepted the box.
                SignedInGamer gamer = signedInGamerCollection[e.PlayerIndex];
                if (!gamer.Privileges.AllowPurchaseContent)
                {
                    screenManager.AddScreen(new MessageBoxScreen("Purchase Not Allowed",
                                        "Your profile does not have purchase privilages.", "Ok", string.Empty, false),
                                        e.PlayerIndex);
                    return;
                }
                Guide.ShowMarketplace(e.PlayerIndex);
            }
        }

       
        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            Fonts.LoadContent(Content);

            // Frame time of 0.05 seconds, looping.
            saveIconAnimation = new Animation(Content.Load<Texture2D>("Icons/SaveIcon"), 0.05f, true);
            saveIconPlayer = new AnimationPlayer();            
            saveIconPlayer.PlayAnimation(saveIconAnimation);
            
            Rectangle titleSafeArea = screenManager.GraphicsDevice.Viewport.TitleSafeArea;
            // With a title-safe area at (64, 36) that is 648 high and a 32-pixel frame, the icon
            // sits at (96, 664): one frame width in from the left and 20 pixels above the bottom.
            saveIconPosition = new Vector2(titleSafeArea.Left + saveIconAnimation.FrameWidth, titleSafeArea.Top + titleSafeArea.Height - 20);
            
            base.LoadContent();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            Fonts.UnloadContent();
            base.UnloadContent();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            if (PlayerStatHolder.VibrationActive)
            {

                float time = (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Clamped at zero, so a long frame cannot push the time negative; for example, 0.1
                // left minus 0.016 elapsed gives 0.084.
                PlayerStatHolder.VibrationTime = MathHelper.Max(0.0f, PlayerStatHolder.VibrationTime - time);
                if (PlayerStatHolder.VibrationTime <= 0.0f)
                {
                    PlayerStatHolder.VibrationActive = false;
                    // Reads ControllingPlayerHolder.Value, so a controlling player must be set
                    // whenever vibration is active.
                    GamePad.SetVibration(PlayerStatHolder.ControllingPlayerHolder.Value, 0.0f, 0.0f);
                }
            }

            if (PlayerStatHolder.PlayerStatistics != null && Guide.IsTrialMode)
            {
                totalTimePlayed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // The timer resets before the box is shown, so the prompt comes back after every
                // further 400 seconds of trial play.
                if (totalTimePlayed > 400.0f)
                {
                    totalTimePlayed = 0.0f;
                    MessageBoxScreen message = new MessageBoxScreen();
                    // Accepting leads to the privilege check and the marketplace in
                    // ConfirmPurchaseGarryScreenAccepted.
                    message.Accepted += ConfirmPurchaseGarryScreenAccepted;
                    screenManager.AddScreen(message, PlayerStatHolder.ControllingPlayerHolder);
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            // Components, including all screens, draw first so the save icon ends up on top.
            base.Draw(gameTime);

            // Draw the save icon if saving.
            if (PlayerStatHolder.SaveDevice != null && PlayerStatHolder.SaveDevice.IsBusy)
            {

                
                try
                {
                    // Reuses the screen manager's sprite batch; Begin and End sit inside the try
                    // so any exception during drawing is swallowed.
                    SpriteBatch spriteBatch = screenManager.SpriteBatch;
                    spriteBatch.Begin();
                    saveIconPlayer.Draw(gameTime, spriteBatch, saveIconPosition, SpriteEffects.None);
                    spriteBatch.End();
                }
                catch (Exception)// saved too fast Gamer.SignedInGamers crashes hard if not up yet
                {
                }
            }
        }
    }
}
