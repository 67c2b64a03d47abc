using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        /// <summary>
        /// Only Checkbox and Slider change behaviour; SetCheckBox and SetSlider switch to them, and
        /// nothing switches back to Normal.
        /// </summary>
        public enum MenuEntryType { Normal = 1, Checkbox = 2, Slider = 3 };
        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        string text;

        bool _checkedStatus;

        /// <summary>
        /// OnDecreaseEntry and OnIncreaseEntry keep this within 0 to 10, but SetSlider stores its
        /// value without clamping.
        /// </summary>
        int _sliderValue;

        //
        // Makes the some options to be only avaliable in trial mode
        //
        bool _trialMode;
        /// <summary>
        /// Only the (string, bool) constructor sets this; the other constructors leave it false.
        /// </summary>
        public bool TrialModeOnly
        { get { return _trialMode; } }

        public MenuEntryType menuType = MenuEntryType.Normal;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        /// <summary>
        /// The textures for entries.
        /// </summary>
        Texture2D textureNormal;
        Texture2D textureSelected;


        /// <summary>
        /// The textures for Checkbox & Slider Entry
        /// </summary>
        Texture2D textureCheckbox;
        Texture2D textureCheckboxTicked;
        Texture2D textureBorder;
        Texture2D textureBorderOn;
        Texture2D arrowLeftTexture;
        Texture2D arrowRightTexture;

        public Texture2D TextureNormal
        {
            get { return textureNormal; }
            set { textureNormal = value; }
        }

        public Texture2D TextureSelected
        {
            get { return textureSelected; }
            set { textureSelected = value; }
        }

        public Texture2D TextureCheckbox { get { return textureCheckbox; } }
        public Texture2D TextureBorder { get { return textureBorder; } }
        public bool CheckedStatus { get { return _checkedStatus; } }
        public int SliderValue { get { return _sliderValue; } }

        public void SetCheckBox(Texture2D normal, Texture2D selected, bool defaultCheck)
        {
            textureCheckbox = normal;
            textureCheckboxTicked = selected;
            menuType = MenuEntryType.Checkbox;
            _checkedStatus = defaultCheck;
        }

        public void SetSlider(Texture2D normal, Texture2D filled, Texture2D left, Texture2D right, int value)
        {
            textureBorder = normal;
            textureBorderOn = filled;
            arrowLeftTexture = left;
            arrowRightTexture = right;
            menuType = MenuEntryType.Slider;
            _sliderValue = value;
        }


        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        /// <remarks>
        /// The entries transition out of the selection effect when they are deselected.
        /// </remarks>
        float selectionFade;

        /// <summary>
        /// The position at which the entry is drawn. This is set by the MenuScreen
        /// each frame in Update.
        /// </summary>
        Vector2 position;
        Vector2 checkboxPosition;
        Vector2 sliderPosition;
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        public Vector2 CheckboxPosition
        {
            get { return checkboxPosition; }
            set { checkboxPosition = value; }
        }
        public Vector2 SliderPosition
        {
            get { return sliderPosition; }
            set { sliderPosition = value; }
        }

        #endregion

        #region Events


        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Event raised when the slider value changes.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> SliderChange;


        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // The checkbox toggles before Selected is raised, so handlers read the new
            // CheckedStatus.
            if (menuType == MenuEntryType.Checkbox)
            {
                _checkedStatus = !_checkedStatus;
            }

            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }


        protected internal virtual void OnDecreaseEntry(PlayerIndex playerIndex)
        {
            if (menuType == MenuEntryType.Slider)
            {
                // At 0 the value stays at 0, but SliderChange is still raised.
                _sliderValue = Math.Max(0, _sliderValue - 1);
                if (SliderChange != null)
                    SliderChange(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        protected internal virtual void OnIncreaseEntry(PlayerIndex playerIndex)
        {
            if (menuType == MenuEntryType.Slider)
            {
                // The upper bound of 10 matches the ten segments drawn in Draw. At 10,
                // SliderChange is still raised.
                _sliderValue = Math.Min(10, _sliderValue + 1);
                if (SliderChange != null)
                    SliderChange(this, new PlayerIndexEventArgs(playerIndex));
            }
        }
        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>

        public MenuEntry(string text)
        {
            this.text = text;
        }

        public MenuEntry(string text, bool trialMode)
        {
            this.text = text;
            _trialMode = trialMode;
        }

        /// <summary>
        /// This constructor leaves text null.
        /// </summary>
        public MenuEntry(Texture2D normal, Texture2D selected)
        {
            textureNormal = normal;
            textureSelected = selected;
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // selectionFade stays within 0 to 1. At 4 units per second a full fade takes 0.25 s,
            // which is about 0.067 per frame at 60 fps.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }


        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // Draw the selected entry in white, otherwise yellow.

            Color color = isSelected ? Color.White : Color.Yellow;
            double time = gameTime.TotalGameTime.TotalSeconds;

            // Sin plus 1 keeps pulsate between 0 and 2, with a period of about 1.05 s (2π/6).
            float pulsate = (float)Math.Sin(time * 6) + 1;

            // When fully selected, scale swings between 1 and 1.3. When faded out, it stays at 1.
            float scale = 1 + pulsate * 0.15f * selectionFade;

            // Multiplying by TransitionAlpha fades the entry along with the screen's transition.
            color *= screen.TransitionAlpha;

            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            // A vertical origin of half the line spacing centres the text vertically on position.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            Vector2 scaleOffset;

            if (textureNormal == null)
            {
                // Shifting back by half the growth keeps the scaled text centred. For example, a
                // width of 200 at scale 1.3 gives an X offset of 30.
                scaleOffset = font.MeasureString(text) * (scale - 1) / 2;
                spriteBatch.DrawString(font, text, position - scaleOffset, color, 0, origin, scale, SpriteEffects.None, 0);
            }
            else
            {
                // Once TextureNormal is set, TextureSelected must also be set, because the
                // selected entry draws it.
                Texture2D texture = (isSelected) ? textureSelected : textureNormal;
                // The origin is zero, so the offset alone keeps the scaled texture centred on its
                // unscaled footprint.
                scaleOffset = new Vector2((texture.Width * (scale - 1) / 2), texture.Height * (scale - 1) / 2);

                // Textures are drawn untinted and only take the transition fade, unlike the
                // white/yellow text colour.
                Color textureColor = Color.White * screen.TransitionAlpha;
                spriteBatch.Draw(texture, position - scaleOffset, null, textureColor, 0,
                    new Vector2(0, 0), scale, SpriteEffects.None, 0);

                if (menuType == MenuEntryType.Checkbox)
                {
                    // The checkbox is drawn unscaled at CheckboxPosition and does not pulse with
                    // the label.
                    spriteBatch.Draw(_checkedStatus ? textureCheckboxTicked : textureCheckbox, checkboxPosition, textureColor);
                }
                else if (menuType == MenuEntryType.Slider)
                {
                    // The first _sliderValue segments are filled. For example, a value of 4 draws
                    // 4 filled segments and 6 empty ones.
                    for (int i = 0; i < 10; i++)
                    {
                        Vector2 sliderPos = sliderPosition;
                        // Segments are spaced by textureBorder's width, so textureBorderOn is
                        // expected to have the same width.
                        sliderPos.X += (textureBorder.Width * i);
                        if (i < _sliderValue)
                            spriteBatch.Draw(textureBorderOn, sliderPos, textureColor);
                        else
                            spriteBatch.Draw(textureBorder, sliderPos, textureColor);
                    }

                    if (isSelected)
                    {
                        Vector2 ArrowLeftPos = sliderPosition;
                        Vector2 ArrowRightPos = sliderPosition;

                        // The left arrow sits 1.5 of its own widths before the slider. For
                        // example, a 20 px arrow is placed 30 px left.
                        ArrowLeftPos.X -= (arrowLeftTexture.Width + (arrowLeftTexture.Width / 2));
                        // The right arrow starts half the left arrow's width past the end of the
                        // ten segments.
                        ArrowRightPos.X += (((textureBorder.Width) * 10) + (arrowLeftTexture.Width / 2));

                        spriteBatch.Draw(arrowLeftTexture, ArrowLeftPos, textureColor);
                        spriteBatch.Draw(arrowRightTexture, ArrowRightPos, textureColor);
                    }
                }
            }
        }


        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            int height = screen.ScreenManager.Font.LineSpacing;

            if (textureNormal != null)
            {
                // With a texture, the texture height replaces the font line spacing.
                height = textureNormal.Height;
                if (menuType == MenuEntryType.Checkbox)
                {
                    // Room is added for a checkbox below the label: 1.5 times its height, for
                    // example 32 px gives 48.
                    height += (textureCheckbox.Height + (textureCheckbox.Height / 2));
                }
                if (menuType == MenuEntryType.Slider)
                {
                    // The slider row adds 1.5 times a segment's height in the same way.
                    height += (textureBorder.Height + (textureBorder.Height / 2));
                }
            }
            return height;
        }

        /// <summary>
        /// Queries how wide the entry is, used for centering on the screen.
        /// </summary>
        public virtual int GetWidth(MenuScreen screen)
        {
            // The width is measured from Text first and then replaced by the texture width when a
            // texture exists. Checkbox and slider widths are never counted.
            int width = (int)screen.ScreenManager.Font.MeasureString(Text).X;
            if (textureNormal != null)
            {
                width = textureNormal.Width;
            }
            return width;
        }
        #endregion
    }
}
