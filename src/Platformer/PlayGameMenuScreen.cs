using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace Platformer
{
    /// <summary>
    /// The play game menu screen lets the player choose between story and challenge mode.
    /// </summary>
    class PlayGameMenuScreen : MenuScreen
    {
        MenuEntry storyMenuEntry;
        MenuEntry challengeMenuEntry;
        MenuEntry backMenuEntry;

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public PlayGameMenuScreen()
            : base("Play Game")
        {
            // Create our menu entries.
            storyMenuEntry = new MenuEntry("Story");
            challengeMenuEntry = new MenuEntry("Challenge");
            backMenuEntry = new MenuEntry("Back");

            // Hook up menu event handlers.
            storyMenuEntry.Selected += StoryMenuEntrySelected;
            challengeMenuEntry.Selected += ChallengeMenuEntrySelected;
            // Back uses the base cancel handler, so it acts the same as the cancel button.
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(storyMenuEntry);
            MenuEntries.Add(challengeMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent PlayGameMenuScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            // Background:
            MenuTitleTexture = content.Load<Texture2D>("Menus/Buttons/Title Main Menu");

            SoundMenuThud = content.Load<SoundEffect>("Sounds/Generic/Menu Thud");

            storyMenuEntry.TextureNormal = content.Load<Texture2D>("Menus/Buttons/Story");
            storyMenuEntry.TextureSelected = content.Load<Texture2D>("Menus/Buttons/StorySelected");
            challengeMenuEntry.TextureNormal = content.Load<Texture2D>("Menus/Buttons/Challenge");
            challengeMenuEntry.TextureSelected = content.Load<Texture2D>("Menus/Buttons/ChallengeSelected");
            backMenuEntry.TextureNormal = content.Load<Texture2D>("Menus/Buttons/Back");
            backMenuEntry.TextureSelected = content.Load<Texture2D>("Menus/Buttons/BackSelected");

            SoundHelper.PlayMusic(content.Load<Song>("Sounds/Music/Menu Music"), SongTypeEnum.MainMenu);
        }


        #region Handle Input


        //Player selects Story option
        void StoryMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // PlayerStatistics must already be loaded here. Players past world 1 go straight to
            // the map and skip the intro movie.
            if (PlayerStatHolder.PlayerStatistics.PlayerWorld > 1)
            {
                LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new PlayerMapScreen());
            }
            else
            {
                // On a first playthrough, trial players see the trial note before the intro.
                // Full-game players go to the intro at once.
                if (Guide.IsTrialMode) // game is in trial mode
                {
                    MessageBoxScreen confirmTrialMessageBox = new MessageBoxScreen("Trial Mode", "Please note, you can keep replaying to get as far as the end of the Mountain Pass.\n" +
                                                                    "\n" +
                                                                    "To see BOSS FIGHTS and how challenging the\n" +
                                                                    "later levels are try the challenge mode!", "Ok", "", true);
                    confirmTrialMessageBox.Accepted += ConfirmTrialMessageBoxAccepted;
                    ScreenManager.AddScreen(confirmTrialMessageBox, ControllingPlayer);
                }
                else // game is not in trial mode
                {
                    LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new IntroMovieScreen());
                }
            }
        }

        /// <summary>
        /// The challenge info box is shown in both trial and full mode. Only accepting it starts
        /// challenge mode, so backing out leaves the menu as it was.
        /// </summary>
        void ChallengeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            string strChallengeTrialMessage = "The challenge mode uses a set level character.\n" +
                   "\n" +
                   "Get through the obstacles as fast as possible!";

            MessageBoxScreen confirmTrialMessageBox = new MessageBoxScreen("Challenge Mode", strChallengeTrialMessage, "Ok", "", true);
            confirmTrialMessageBox.Accepted += ConfirmChallengeTrialMessageBoxAccepted;
            ScreenManager.AddScreen(confirmTrialMessageBox, ControllingPlayer);
        }
        #endregion


        /// <summary>
        /// After the trial note, the same intro path is taken as in the full game.
        /// </summary>
        private void ConfirmTrialMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new IntroMovieScreen());
        }

        private void ConfirmChallengeTrialMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Challenge stats are applied before the screen loads, so the challenge level is built
            // with the fixed character and not the story character.
            PlayerStatHolder.PlayerStatistics.SetChallengeStats(); // set the challenges stats
            LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new PlayerChallengeScreen());
        }
    }
}
