#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
#endregion
namespace Platformer
{
    class ScrollingText
    {
        #region Variables

        public Vector2 Position
        {
            get { return position; }
        }
        Vector2 position;

        private float MaxShowTime = 1.0f;
        /// <summary>
        /// Whether this text needs to be removed. STATE FUNC
        /// </summary>
        public bool ShouldRemove
        {
            get { return _removeText; }
        }
        bool _removeText;
        /// <summary>
        /// Color of the text to draw. STATE FUNC
        /// </summary>
        public Color TextColor
        {
            get { return _textColor; }
        }
        Color _textColor;

        /// <summary>
        /// Speed that this text travels at
        /// </summary>
        float ScrollSpeed;
        /// <summary>
        /// Time to display the text
        /// </summary>
        float ShowTime;

        /// <summary>
        /// Displayed string
        /// </summary>
        string _text;

        #endregion

        #region Initialization

        /// <summary>
        /// Create a scrolling text object
        /// </summary>
        /// <param name="strText">Text to read</param>
        /// <param name="position">Position in screen space</param>
        /// <param name="speed">How fast it travels</param>
        /// <param name="time">How long it will be displayed</param>
        /// <param name="textColor">The color of the text being read</param>
        public ScrollingText(string strText, Vector2 position, float speed, float time, Color textColor)
        {
            // Centers the text on the given point by shifting it up and left by half its measured
            // size. For example, text measuring 40x20 at (100,100) gets a top-left of (80,90).
            // Draw uses the same font, so the sizes match.
            this.position = position - Fonts.CaptionFont.MeasureString(strText) / 2;
            _text = strText;
            ScrollSpeed = speed;
            MaxShowTime = time;
            ShowTime = time;

            _textColor = textColor;
        }

        #endregion


        #region Update and Draw
        /// <summary>
        /// Handles updating the text object
        /// </summary>
        /// <param name="gameTime">Current game time during updating</param>
        public void Update(GameTime gameTime)
        {
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            //Time
            if(ShowTime > 0.0f)
            {
                // Clamped at zero so the fade fraction in Draw never goes negative before the byte
                // cast.
                ShowTime = Math.Max(0.0f, ShowTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (ShowTime <= 0.0f)
                    _removeText = true;
            }

            //Apply the new position
            Vector2 diff = new Vector2(0, -1.0f * ScrollSpeed * seconds);
            position += diff;
        }


        /// <summary>
        /// Makes sure that the text object gets drawn
        /// </summary>
        /// <param name="gameTime">Current game time during updating</param>
        /// <param name="spriteBatch">Batch object for sprites</param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Color drawTextColor = _textColor;
            // Scales all four channels by the fraction of time left, so the text fades toward
            // transparent. For example, with 0.5 of 1.0 seconds left, 255 becomes 127.
            drawTextColor.R = (byte)(drawTextColor.R * (ShowTime / MaxShowTime));
            drawTextColor.G = (byte)(drawTextColor.G * (ShowTime / MaxShowTime));
            drawTextColor.B = (byte)(drawTextColor.B * (ShowTime / MaxShowTime));
            drawTextColor.A = (byte)(drawTextColor.A * (ShowTime / MaxShowTime));

            // Once flagged for removal it stops drawing, even if the owner hasn't removed it yet.
            if (!_removeText)
                spriteBatch.DrawString(Fonts.CaptionFont, _text, position, drawTextColor);
        }

        #endregion
    }
}
