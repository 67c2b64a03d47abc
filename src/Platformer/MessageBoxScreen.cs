/*
 * Shows a popup box with a title, a wrapped message and button captions, and turns controller
 * input into Accepted or Cancelled events before closing itself. The constructors choose one of
 * three variants through two flags: a standard box, a game-styled box, or a purchase box built by
 * the parameterless constructor. LoadContent picks the background by variant and derives every
 * draw position from the viewport and texture sizes, so it must run before Draw. HandleInput
 * raises the matching event and then calls ExitScreen, so handlers run while the box is still on
 * screen.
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
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Replaced in LoadContent by its line-wrapped form, which is what gets measured and drawn.
        /// </summary>
        string _message;
        string _title;
        string _yesbutton;
        string _nobutton;
        /// <summary>
        /// When true, uses the game background, skips the drop shadow and draws captions in
        /// WhiteSmoke with the game font.
        /// </summary>
        bool _gameBox = false;
        /// <summary>
        /// Set only by the parameterless constructor; it outranks _gameBox when the background is
        /// chosen.
        /// </summary>
        bool _talterioBox = false;

        Texture2D backgroundTexture;
        Vector2 backgroundPosition;
        Texture2D loadingBlackTexture;
        Rectangle loadingBlackTextureDestination;
        Texture2D backTexture;
        Vector2 backPosition;
        Texture2D selectTexture;
        Vector2 selectPosition;
        Vector2 titlePosition;
        Vector2 messagePosition;
        #endregion

        #region Events

        /// <summary>
        /// Raised on menu select, except in the purchase variant, where only the X button raises
        /// it.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor automatically includes the standard "Yes" and "No"
        /// button texts.
        /// </summary>
        public MessageBoxScreen(string strTitle, string strMessage) :
            this(strTitle, strMessage, "Yes", "No", false)
        {
        }

        /// <summary>
        /// Passing an empty strNo hides the back button and turns off cancelling, leaving select as
        /// the only way out.
        /// </summary>
        public MessageBoxScreen(string strTitle, string strMessage, string strYes, string strNo, bool bGamebox)
        {
            _title = strTitle;

            _message = strMessage;

            _yesbutton = strYes;
            _nobutton = strNo;

            _gameBox = bGamebox;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Builds the purchase variant: Draw shows only its background, select is ignored, and
        /// cancel still works because _nobutton is non-empty.
        /// </summary>
        public MessageBoxScreen()
        {
            _title = String.Empty;

            _message = String.Empty;

            _yesbutton = String.Empty;
            _nobutton = "Exit";

            _gameBox = false;
            _talterioBox = true;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            
            string strMessageBoxPath = "Menus/Backgrounds/";
            if (_talterioBox)
                strMessageBoxPath += "TalterioPurchase";
            else if (_gameBox)
                strMessageBoxPath += "GameMessageBox";
            else
                strMessageBoxPath += "MessageBox";

            // All later positions depend on this texture's size, so it must load first.
            backgroundTexture = content.Load<Texture2D>(strMessageBoxPath);

            backTexture = content.Load<Texture2D>("Menus/Buttons/BButton");
            selectTexture = content.Load<Texture2D>("Menus/Buttons/AButton");

            loadingBlackTexture = content.Load<Texture2D>("Menus/Backgrounds/FadeScreen");

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Centres the box; the halving is integer division, e.g. a 1280-wide viewport and
            // 800-wide texture give X = 240.
            backgroundPosition = new Vector2((viewport.Width - backgroundTexture.Width) / 2,
                             (viewport.Height - backgroundTexture.Height) / 2);

            loadingBlackTextureDestination = new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height);

            // Back sits near the bottom-left corner and select near the bottom-right, 100 pixels
            // above the bottom edge.
            backPosition = backgroundPosition + new Vector2(50, backgroundTexture.Height - 100);
            selectPosition = backgroundPosition + new Vector2(backgroundTexture.Width - 100, backgroundTexture.Height - 100);

            // Measured with ScreenManager.Font, the same font Draw uses for the title, so the
            // centring matches.
            titlePosition.X = backgroundPosition.X + (backgroundTexture.Width - ScreenManager.Font.MeasureString(_title).X) / 2;
            titlePosition.Y = backgroundPosition.Y + 47;

            // Wrapping has to happen before the measurement below, or the centring would use the
            // unwrapped width.
            _message = Fonts.BreakTextIntoLines(_message, 36, 10);

            messagePosition.X = backgroundPosition.X + (int)((backgroundTexture.Width - Fonts.GearInfoFont.MeasureString(_message).X) / 2);
            // Doubles the top margin, e.g. a 720-high viewport and 400-high texture give 160 * 2 -
            // 20 = 300.
            messagePosition.Y = backgroundPosition.Y * 2 - 20;
        }
        
        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Checked first, so a cancel in the same frame is never seen.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) && !_talterioBox) // User Selects OK button
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                // Called after the event so handlers can still use ControllingPlayer and the
                // screen manager.
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex) && !String.IsNullOrEmpty(_nobutton)) // User Selects Cancel button
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (_talterioBox && input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex)) // User presses the X button
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }


        #endregion

        #region Draw

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // Darkens the whole viewport behind the box.
            spriteBatch.Draw(loadingBlackTexture, loadingBlackTextureDestination, Color.White);

            // Offset by 35 pixels in translucent black to form a drop shadow.
            if (!_gameBox)
                spriteBatch.Draw(backgroundTexture, backgroundPosition + new Vector2(35, 35), new Color(0, 0, 0, 140));

            spriteBatch.Draw(backgroundTexture, backgroundPosition, Color.White);

            // The purchase variant shows only its background, with no captions or text.
            if (!_talterioBox)
            {
                spriteBatch.Draw(selectTexture, selectPosition, Color.White);

                if (!String.IsNullOrEmpty(_nobutton))
                {
                    spriteBatch.Draw(backTexture, backPosition, Color.White);
                    Fonts.DrawShadowedString(spriteBatch, _gameBox ? Fonts.GameMessageBoxButtonsFont : Fonts.ButtonNamesFont, _nobutton, new Vector2(backPosition.X + backTexture.Width + 5, backPosition.Y + 5), _gameBox ? Color.WhiteSmoke : Color.Yellow, 2);
                }

                // Right-aligns the caption so it ends 2 pixels left of the select icon.
                float fYesButtonLength = _gameBox ? Fonts.GameMessageBoxButtonsFont.MeasureString(_yesbutton).X : Fonts.ButtonNamesFont.MeasureString(_yesbutton).X;

                Fonts.DrawShadowedString(spriteBatch, _gameBox ? Fonts.GameMessageBoxButtonsFont : Fonts.ButtonNamesFont, _yesbutton, new Vector2(selectPosition.X - fYesButtonLength - 2, selectPosition.Y + 5), _gameBox ? Color.WhiteSmoke : Color.Yellow, 2);

                // Draw the message box text.
                Fonts.DrawShadowedString(spriteBatch, ScreenManager.Font, _title, titlePosition, Color.Gold, 2);
                Fonts.DrawShadowedString(spriteBatch, Fonts.GearInfoFont, _message, messagePosition, Color.White, 2);
            }

            spriteBatch.End();
        }


        #endregion
    }
}
