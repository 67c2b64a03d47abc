using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Platformer
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public PauseMenuScreen()
            : base("Paused")
        {
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;

            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        /// <summary>
        /// Loads the menu sound; the entries and the title are drawn as text.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            SoundMenuThud = content.Load<SoundEffect>("Sounds/Generic/Menu Thud");
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Only Accepted is handled; cancelling just closes the box and leaves the pause menu
            // open.
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Quit Game", "Are you sure you want to quit this level?");

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This leaves the level the way the
        /// end of a level does: back to the challenge screen in challenge
        /// mode, otherwise back to the map.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            if (PlayerStatHolder.PlayerStatistics.ChallengeModeActive)
            {
                // Challenge stats are recorded before the challenge screen is loaded.
                PlayerStatHolder.PlayerStatistics.SetChallengeStats();
                LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new PlayerChallengeScreen());
            }
            else
            {
                LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new PlayerMapScreen());
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Darkens the paused game underneath, then draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The fade is drawn first so the menu appears on top of it. It reaches two-thirds
            // black once the transition completes.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            base.Draw(gameTime);
        }

        #endregion
    }
}
