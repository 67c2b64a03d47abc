using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Platformer
{
    /// <summary>
    /// The trial's exit box, shown when Exit is chosen on the main menu in trial mode.
    /// It is the purchase box (X buys the game, B/Escape exits the game).
    /// </summary>
    class ExitMessageScreen : MessageBoxScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor uses the purchase box and hooks its two choices.
        /// </summary>
        public ExitMessageScreen()
            : base()
        {
            // Backing out of this box quits the whole game instead of just closing the box. Only
            // accepting leads on to the marketplace.
            Accepted += PurchaseAccepted;
            Cancelled += ExitCancelled;
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Shows the marketplace if the profile may buy content.
        /// </summary>
        void PurchaseAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Privileges are read for the profile on the controller that accepted, not for any
            // other signed-in player.
            SignedInGamer gamer = Gamer.SignedInGamers[e.PlayerIndex];

            if (!gamer.Privileges.AllowPurchaseContent)
            {
                // Display message box to let user know that Purchase is not allowed.
                ScreenManager.AddScreen(new MessageBoxScreen("Purchase Not Allowed", "Your profile does not have purchase privilages.", "Ok", "", false), e.PlayerIndex);
            }
            else
            {
                Guide.ShowMarketplace(e.PlayerIndex);
            }
        }

        /// <summary>
        /// Exits the game.
        /// </summary>
        void ExitCancelled(object sender, PlayerIndexEventArgs e)
        {
            // This ends the game, so no screen underneath the box is shown again.
            ScreenManager.Game.Exit();
        }

        #endregion
    }
}
