using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, left and right to change a slider,
    /// or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        string menuTitle;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// The title drawn above the entries; the title text is drawn when it is not set.
        /// </summary>
        protected Texture2D MenuTitleTexture { get; set; }

        /// <summary>
        /// The sound played when the selection moves.
        /// </summary>
        protected SoundEffect SoundMenuThud { get; set; }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            // Half a second each way; UpdateMenuEntryLocations and Draw scale their slide offsets
            // by the square of this transition's position.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// An entry made for the trial only is listed while the game is a trial.
        /// </summary>
        bool IsListed(MenuEntry menuEntry)
        {
            // An entry flagged TrialModeOnly is hidden once the game is no longer a trial. Every
            // other entry is always listed. Selection, layout and drawing all use this same test,
            // so they agree on which entries exist.
            return !menuEntry.TrialModeOnly || Guide.IsTrialMode;
        }

        /// <summary>
        /// Moves the selection by one listed entry, wrapping around the ends.
        /// </summary>
        void MoveSelection(int direction)
        {
            // Keeps stepping until it lands on a listed entry, so hidden entries are skipped. This
            // needs at least one listed entry in the list.
            do
            {
                // Adding Count before the modulo keeps the index non-negative when moving up from
                // the first entry. For example, with 3 entries, (0 - 1 + 3) % 3 = 2 selects the
                // last one.
                selectedEntry = (selectedEntry + direction + menuEntries.Count) % menuEntries.Count;
            }
            while (!IsListed(menuEntries[selectedEntry]));

            if (SoundMenuThud != null)
                SoundHelper.PlaySound(SoundMenuThud, 0.0f);
        }

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp(ControllingPlayer))
                MoveSelection(-1);

            if (input.IsMenuDown(ControllingPlayer))
                MoveSelection(1);

            // When no single player controls the menu, slider changes are credited to player one.
            PlayerIndex playerIndex = ControllingPlayer ?? PlayerIndex.One;

            // Left and right change the value of a slider entry.
            if (input.IsMenuLeft(ControllingPlayer))
                menuEntries[selectedEntry].OnDecreaseEntry(playerIndex);

            if (input.IsMenuRight(ControllingPlayer))
                menuEntries[selectedEntry].OnIncreaseEntry(playerIndex);

            // The out argument overwrites playerIndex with whoever pressed the button. Because of
            // the else, select wins if select and cancel arrive in the same frame.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }

        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Allows the screen the chance to position the menu entries. By default
        /// all menu entries are lined up in a vertical list, centered on the screen.
        /// </summary>
        protected virtual void UpdateMenuEntryLocations()
        {
            // This runs from Draw every frame, so positions follow the current viewport and
            // transition state.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Start below the title.
            Vector2 position = new Vector2(0f, 100f + (MenuTitleTexture != null ? MenuTitleTexture.Height : 75f));

            // Hidden entries take no vertical space, so listed entries close up around them.
            foreach (MenuEntry menuEntry in menuEntries)
            {
                if (!IsListed(menuEntry))
                    continue;

                // Each entry is centered horizontally.
                float centre = viewport.Width / 2;
                // viewport.Width / 2 is integer division, so the centre is a whole pixel: a
                // 1280-wide viewport gives 640.
                position.X = centre - menuEntry.GetWidth(this) / 2;

                // Entries come in from the left and leave to the right. With TransitionPosition
                // 0.5 the offset is 0.25, so entries sit 64 px left while coming on or 128 px
                // right while going off.
                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256;
                else
                    position.X += transitionOffset * 512;

                // This is how far the entry is shifted from the centre by the transition. The tick
                // box or slider adds it so it slides together with its entry.
                float offset = position.X + menuEntry.GetWidth(this) / 2 - centre;

                if (menuEntry.TextureNormal == null)
                {
                    // Text entries are drawn around their vertical centre.
                    menuEntry.Position = position + new Vector2(0, menuEntry.GetHeight(this) / 2);
                }
                else
                {
                    menuEntry.Position = position;

                    // Tick boxes and sliders sit centered under the entry texture.
                    float below = position.Y + menuEntry.TextureNormal.Height;
                    // A checkbox or slider entry must have its TextureCheckbox or TextureBorder
                    // set, since their sizes are read here.
                    if (menuEntry.menuType == MenuEntry.MenuEntryType.Checkbox)
                    {
                        menuEntry.CheckboxPosition = new Vector2(centre + offset - menuEntry.TextureCheckbox.Width / 2,
                                                                 below + menuEntry.TextureCheckbox.Height / 4);
                    }
                    else if (menuEntry.menuType == MenuEntry.MenuEntryType.Slider)
                    {
                        // The slider's left edge is five border widths left of the entry's centre.
                        menuEntry.SliderPosition = new Vector2(centre + offset - menuEntry.TextureBorder.Width * 5,
                                                               below + menuEntry.TextureBorder.Height / 4);
                    }
                }

                // Move down for the next entry by the size of this entry.
                position.Y += menuEntry.GetHeight(this);
            }
        }

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Hidden entries are still updated, and no entry counts as selected while the
                // screen lacks focus.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Make sure our entries are in the right place before we draw them.
            UpdateMenuEntryLocations();

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();

            // Draw each listed menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                if (!IsListed(menuEntries[i]))
                    continue;

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Draw(this, isSelected, gameTime);
            }

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Draw the menu title centered on the screen.
            Vector2 titlePosition = new Vector2(viewport.Width / 2, 80);
            // The title rises by up to 100 px as the screen transitions on or off.
            titlePosition.Y -= transitionOffset * 100;

            if (MenuTitleTexture != null)
            {
                Vector2 titleOrigin = new Vector2(MenuTitleTexture.Width / 2, 0);
                // The texture's origin is its top centre, so it hangs from a point 40 px above
                // titlePosition.
                spriteBatch.Draw(MenuTitleTexture, titlePosition - new Vector2(0, 40), null, Color.White * TransitionAlpha,
                                 0, titleOrigin, 1f, SpriteEffects.None, 0);
            }
            else
            {
                // Text is centred on titlePosition around its middle. It is drawn at 1.25 times
                // the font size, and the measured size is scaled with it.
                Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
                Color titleColor = new Color(192, 192, 192) * TransitionAlpha;
                spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                       titleOrigin, 1.25f, SpriteEffects.None, 0);
            }

            spriteBatch.End();
        }

        #endregion
    }
}
