using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// The fonts shared by the screens of the game, and helpers to lay out and draw text.
    /// </summary>
    static class Fonts
    {
        #region Fonts

        /// <summary>
        /// Names beside the controller buttons.
        /// </summary>
        public static SpriteFont ButtonNamesFont;

        /// <summary>
        /// Entries of the statistics menus.
        /// </summary>
        public static SpriteFont StatMenuFont;

        /// <summary>
        /// Details drawn on the status screens.
        /// </summary>
        public static SpriteFont HudDetailFont;

        /// <summary>
        /// Small captions, such as the scrolling texts over the level.
        /// </summary>
        public static SpriteFont CaptionFont;

        /// <summary>
        /// Button names of the in-game message boxes.
        /// </summary>
        public static SpriteFont GameMessageBoxButtonsFont;

        /// <summary>
        /// Message text of the message boxes.
        /// </summary>
        public static SpriteFont GearInfoFont;

        #endregion

        #region Initialization

        /// <summary>
        /// Loads all of the fonts.
        /// </summary>
        public static void LoadContent(ContentManager contentManager)
        {
            ButtonNamesFont = contentManager.Load<SpriteFont>("Fonts/ButtonNames");
            StatMenuFont = contentManager.Load<SpriteFont>("Fonts/StatMenu");
            HudDetailFont = contentManager.Load<SpriteFont>("Fonts/HudDetail");
            CaptionFont = contentManager.Load<SpriteFont>("Fonts/Caption");
            GameMessageBoxButtonsFont = contentManager.Load<SpriteFont>("Fonts/GameMessageBoxButtons");
            GearInfoFont = contentManager.Load<SpriteFont>("Fonts/GearInfo");
        }

        /// <summary>
        /// Releases the fonts. The content manager that loaded them disposes of them.
        /// </summary>
        public static void UnloadContent()
        {
            ButtonNamesFont = null;
            StatMenuFont = null;
            HudDetailFont = null;
            CaptionFont = null;
            GameMessageBoxButtonsFont = null;
            GearInfoFont = null;
        }

        #endregion

        #region Text Helpers

        /// <summary>
        /// Breaks the text into lines of at most maximumCharactersPerLine characters,
        /// at the spaces between words. Line breaks already in the text are kept.
        /// Only the first maximumLines lines are returned.
        /// </summary>
        public static string BreakTextIntoLines(string text, int maximumCharactersPerLine, int maximumLines)
        {
            List<string> lines = new List<string>();

            // Text with "\r\n" breaks keeps each '\r' on the last word of its paragraph, where it
            // counts toward the line length.
            foreach (string paragraph in text.Split('\n'))
            {
                StringBuilder line = new StringBuilder();

                // Two spaces in a row give an empty word, which still adds one space to the line.
                foreach (string word in paragraph.Split(' '))
                {
                    // Start a new line when the word does not fit on this one
                    if (line.Length > 0 && line.Length + 1 + word.Length > maximumCharactersPerLine)
                    {
                        lines.Add(line.ToString());
                        line.Length = 0;
                    }

                    if (line.Length > 0)
                        line.Append(' ');
                    line.Append(word);
                }

                // An empty paragraph keeps its blank line
                lines.Add(line.ToString());
            }

            // A maximumLines of zero returns an empty string, and a negative value makes
            // RemoveRange throw. Lines past the limit are dropped with no marker.
            if (lines.Count > maximumLines)
                lines.RemoveRange(maximumLines, lines.Count - maximumLines);

            return String.Join("\n", lines.ToArray());
        }

        /// <summary>
        /// Draws the text with a black shadow behind it, shadowOffset pixels down and right.
        /// </summary>
        public static void DrawShadowedString(SpriteBatch spriteBatch, SpriteFont font, string text,
            Vector2 position, Color color, int shadowOffset)
        {
            // Scale 1 draws the font at its loaded size.
            DrawShadowedString(spriteBatch, font, text, position, color, shadowOffset, 1.0f);
        }

        /// <summary>
        /// Draws the scaled text with a black shadow behind it, shadowOffset pixels down and right.
        /// </summary>
        public static void DrawShadowedString(SpriteBatch spriteBatch, SpriteFont font, string text,
            Vector2 position, Color color, int shadowOffset, float scale)
        {
            // The shadow fades with the text
            Color shadowColor = Color.Black * (color.A / 255.0f);
            // With a text alpha of 128, the shadow colour above is black at about half opacity.
            // The offset is applied on both axes and is not scaled with the text.
            Vector2 shadowPosition = position + new Vector2(shadowOffset, shadowOffset);

            // The shadow is drawn first, so the text drawn next in the same batch lands on top of
            // it.
            spriteBatch.DrawString(font, text, shadowPosition, shadowColor, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(font, text, position, color, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
        }

        #endregion
    }
}
