using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace Platformer
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        MenuEntry playGameMenuEntry;
        MenuEntry databaseMenuEntry;
        MenuEntry optionsMenuEntry;
        MenuEntry exitMenuEntry;
        MenuEntry editorMenuEntry;
        MenuEntry purchaseMenuEntry;

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("Main Menu")
        {
            // Create our menu entries.
            playGameMenuEntry = new MenuEntry("Play Game");
            databaseMenuEntry = new MenuEntry("Database");
            optionsMenuEntry = new MenuEntry("Options");
            // The second argument marks this entry as trial-mode-only through TrialModeOnly; the
            // menu that reads the flag decides what to do with it.
            purchaseMenuEntry = new MenuEntry("Purchase", true);
            exitMenuEntry = new MenuEntry("Exit");
            editorMenuEntry = new MenuEntry("Level Editor");

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            databaseMenuEntry.Selected += DatabaseMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            editorMenuEntry.Selected += EditorMenuEntrySelected;
            purchaseMenuEntry.Selected += PurchaseMenuEntrySelected;
            exitMenuEntry.Selected += ExitMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            // The order of the Add calls sets the on-screen order and the selection order, so
            // Level Editor comes last even though it is created earlier.
            MenuEntries.Add(databaseMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(purchaseMenuEntry);
            MenuEntries.Add(exitMenuEntry);
            MenuEntries.Add(editorMenuEntry);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MainMenuScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            // Background:
            MenuTitleTexture = content.Load<Texture2D>("Menus/Buttons/Title Main Menu");

            // Loaded through the shared ContentManager, so every later MainMenuScreen gets a
            // reference to this same sound.
            SoundMenuThud = content.Load<SoundEffect>("Sounds/Generic/Menu Thud");

            playGameMenuEntry.TextureNormal = content.Load<Texture2D>("Menus/Buttons/PlayGame");
            playGameMenuEntry.TextureSelected = content.Load<Texture2D>("Menus/Buttons/PlayGameSelected");
            databaseMenuEntry.TextureNormal = content.Load<Texture2D>("Menus/Buttons/Database");
            databaseMenuEntry.TextureSelected = content.Load<Texture2D>("Menus/Buttons/DatabaseSelected");
            optionsMenuEntry.TextureNormal = content.Load<Texture2D>("Menus/Buttons/Options");
            optionsMenuEntry.TextureSelected = content.Load<Texture2D>("Menus/Buttons/OptionsSelected");
            purchaseMenuEntry.TextureNormal = content.Load<Texture2D>("Menus/Buttons/Purchase");
            purchaseMenuEntry.TextureSelected = content.Load<Texture2D>("Menus/Buttons/PurchaseSelected");
            exitMenuEntry.TextureNormal = content.Load<Texture2D>("Menus/Buttons/Exit");
            exitMenuEntry.TextureSelected = content.Load<Texture2D>("Menus/Buttons/ExitSelected");

            // Music is started from LoadContent, so it starts again whenever this screen loads its
            // content.
            SoundHelper.PlayMusic(content.Load<Song>("Sounds/Music/Menu Music"), SongTypeEnum.MainMenu);
        }


        #region Handle Input


        //Player selects Play Game option
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new PlayGameMenuScreen(), e.PlayerIndex);
        }


        private void ConfirmTrialMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Passing false sets LoadingScreen's flag differently from the Level Editor path,
            // which passes true.
            LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new IntroMovieScreen());
        }


        //Player selects Level Editor option
        void EditorMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(1, 1000, false, true, false));
        }


        //Player selects Options menu option
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        //Player selects Database menu option
        void DatabaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new PlayerDatabaseScreen(), e.PlayerIndex);
        }


        //Player cancels input (Pressing Back button menu)
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            
        }


        //Player selects Purchase Menu option
        void PurchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            SignedInGamerCollection gamers = SignedInGamer.SignedInGamers;
            // This lookup assumes a profile is signed in on the controller that made the
            // selection.
            SignedInGamer gamer = gamers[e.PlayerIndex];

            // Purchase privileges are checked before the marketplace is opened; otherwise a
            // message box explains the refusal instead.
            if (!gamer.Privileges.AllowPurchaseContent)
            {
                // Display message box to let user know that Purchase is not allowed.
                ScreenManager.AddScreen(new MessageBoxScreen("Purchase Not Allowed", "Your profile does not have purchase privilages.", "Ok", "", false), e.PlayerIndex);
            }
            else
            {
                // Show marketplace.
                Guide.ShowMarketplace(e.PlayerIndex);
            }
        }

        void ExitMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // In trial mode, Exit goes through ExitMessageScreen instead of closing the game at
            // once.
            if (Guide.IsTrialMode) //game is in trial mode
                ScreenManager.AddScreen(new ExitMessageScreen(), e.PlayerIndex);
            else //game is not in trial mode
                ScreenManager.Game.Exit();
        }
        #endregion
    }
}
