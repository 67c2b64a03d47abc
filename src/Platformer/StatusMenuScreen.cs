/*
 * Runs a stat-allocation menu over a PlayerStats object with four rows: health, weapon, mana and
 * jump. Edits go into temporary copies and reach the PlayerStats only when PlayerStatus is read.
 * HandleInput moves the selected row with up/down and spends or refunds points with left/right. It
 * acts once per press by remembering the last direction held. AllocatePoints keeps each row at or
 * above its stored value. Draw renders each row as a 26-block bar, plus the remaining points,
 * level and experience.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Platformer
{
    class StatusMenuScreen
    {
        /// <summary>
        /// Holds the committed values. The Temp fields are floored against it in AllocatePoints and
        /// written back into it by PlayerStatus.
        /// </summary>
        PlayerStats playerStats;
        Texture2D menuScreen;
        Texture2D emptyBlock;
        Texture2D filledBlock;
        Texture2D selectedBlock;
        Texture2D highlightBlock;

        SpriteFont statusFont;

        /// <summary>
        /// Selected row from 1 to 4, in the order health, weapon, mana, jump. The same numbering is
        /// used by AllocatePoints and Draw.
        /// </summary>
        int PositionSelected;
        /// <summary>
        /// Holds the last vertical or horizontal direction acted on: -1, 0 or 1. A move happens
        /// only when this value does not already point the same way, so holding a key moves just
        /// once.
        /// </summary>
        int LastYDirection;
        int LastXDirection;

        int TempHealth;
        int TempWeapon;
        int TempAgility;
        int TempMana;
        int TempPoints;

        public PlayerStats PlayerStatus
        {
            // Reading this property copies every Temp value into the shared PlayerStats and
            // returns that same object, so each read commits the current edits.
            get
            {
                playerStats.HealthPoints = TempHealth;
                playerStats.WeaponPoints = TempWeapon;
                playerStats.JumpPoints = TempAgility;
                playerStats.ManaPoints = TempMana;
                playerStats.PointsToAllocate = TempPoints;

                return playerStats;
            }
        }

        public StatusMenuScreen(PlayerStats stat, Texture2D menu, Texture2D empty, Texture2D filled, Texture2D highlight, Texture2D selected, SpriteFont font)
        {
            this.playerStats = stat;
            this.TempHealth = stat.HealthPoints;
            this.TempWeapon = stat.WeaponPoints;
            this.TempAgility = stat.JumpPoints;
            this.TempMana = stat.ManaPoints;
            this.TempPoints = stat.PointsToAllocate;

            this.menuScreen = menu;
            this.emptyBlock = empty;
            this.filledBlock = filled;
            this.selectedBlock = selected;
            this.highlightBlock = highlight;
            this.statusFont = font;

            PositionSelected = 1;
        }

        public void HandleInput(KeyboardState kbState, GamePadState padState)
        {
            // Each direction merges the arrow key, any nonzero left-stick tilt and the D-pad, so
            // even a slight stick deflection counts as a press.
            bool downPress = kbState.IsKeyDown(Keys.Down) || (padState.ThumbSticks.Left.Y < 0) || padState.IsButtonDown(Buttons.DPadDown);
            bool upPress = kbState.IsKeyDown(Keys.Up) || (padState.ThumbSticks.Left.Y > 0) || padState.IsButtonDown(Buttons.DPadUp);
            bool leftPress = kbState.IsKeyDown(Keys.Left) || (padState.ThumbSticks.Left.X < 0) || padState.IsButtonDown(Buttons.DPadLeft);
            bool rightPress = kbState.IsKeyDown(Keys.Right) || (padState.ThumbSticks.Left.X > 0) || padState.IsButtonDown(Buttons.DPadRight);

            // For example, holding Down for several frames increments PositionSelected only on the
            // first frame. LastYDirection becomes 1 and stays 1 until Down is released.
            if (downPress && this.LastYDirection <= 0)
            {
                this.PositionSelected++;
                LastYDirection = 1;
            }
            if (upPress && this.LastYDirection >= 0)
            {
                this.PositionSelected--;
                LastYDirection = -1;
            }

            // Left/right is gated on the committed PointsToAllocate rather than TempPoints. With
            // zero committed points, no row can change at all, not even to refund.
            if (playerStats.PointsToAllocate > 0)
            {
                if (leftPress && LastXDirection >= 0)
                {
                    this.LastXDirection = -1;
                    this.AllocatePoints(-1);
                }
                if (rightPress && LastXDirection <= 0)
                {
                    this.LastXDirection = 1;
                    this.AllocatePoints(1);
                }
            }


            // Wrapping runs after both moves: from row 4, Down gives 5, which resets to 1; from
            // row 1, Up gives 0, which resets to 4.
            if (this.PositionSelected > 4)
                this.PositionSelected = 1;

            if (this.PositionSelected < 1)
                this.PositionSelected = 4;


            // A stored direction returns to 0 only once its own key is released, which re-arms it
            // for the next press. Releasing the opposite key has no effect.
            if (LastYDirection <= 0 && !upPress)
                LastYDirection = 0;
            if (LastYDirection >= 0 && !downPress)
                LastYDirection = 0;
            if (LastXDirection <= 0 && !leftPress)
                LastXDirection = 0;
            if (LastXDirection >= 0 && !rightPress)
                LastXDirection = 0;
        }

        public void AllocatePoints(int nPoints)
        {
            // A spend is dropped when no points remain, but a negative request still passes so a
            // point can be refunded.
            if (this.TempPoints == 0 && nPoints > 0)
                nPoints = 0;

            if (this.PositionSelected == 1)
                this.TempHealth += nPoints;
            else if (this.PositionSelected == 2)
                this.TempWeapon += nPoints;
            else if (this.PositionSelected == 3)
                this.TempMana += nPoints;
            else if (this.PositionSelected == 4)
                this.TempAgility += nPoints;

            // Each Temp value is floored at its committed value, and hitting a floor zeroes
            // nPoints so no refund is credited. For example, with health stored and temp both 5, a
            // -1 request makes temp 4, which resets to 5, and TempPoints is unchanged. With temp
            // at 6, the same request leaves 5 and TempPoints rises by one.
            if (TempHealth < playerStats.HealthPoints)
            {
                TempHealth = playerStats.HealthPoints;
                nPoints = 0;
            }

            if (TempWeapon < playerStats.WeaponPoints)
            {
                TempWeapon = playerStats.WeaponPoints;
                nPoints = 0;
            }

            if (TempMana < playerStats.ManaPoints)
            {
                TempMana = playerStats.ManaPoints;
                nPoints = 0;
            }

            if (TempAgility < playerStats.JumpPoints)
            {
                TempAgility = playerStats.JumpPoints;
                nPoints = 0;
            }
            
            // When nPoints is negative, the subtraction adds the refunded point back to
            // TempPoints.
            TempPoints -= nPoints;
        }

        public void Draw(SpriteBatch batch)
        {
            batch.Begin();
            batch.Draw(this.menuScreen, new Vector2(0, 0), Color.White);

            //draw health points
            for (int i = 0; i < 26; i++)
            {
                // Blocks are 15 pixels apart starting at x 351. Only 26 are drawn, so any value
                // above 26 shows as a full bar.
                Vector2 tempPosition = new Vector2(351 + i * 15, 87);

                // A block below the value is drawn filled. The block equal to the value is drawn
                // as selected on the current row and filled on other rows. The rest are empty. For
                // example, TempHealth 3 on row 1 gives two filled, one selected and 23 empty
                // blocks, and a value of 0 draws all empty.
                if (i + 1 < this.TempHealth || (i + 1 == this.TempHealth && this.PositionSelected != 1))
                    batch.Draw(this.filledBlock, tempPosition, Color.White);
                else if (i + 1 == this.TempHealth && this.PositionSelected == 1)
                    batch.Draw(this.selectedBlock, tempPosition, Color.White);
                else
                    batch.Draw(this.emptyBlock, tempPosition, Color.White);
            }

            //draw weapon points
            for (int i = 0; i < 26; i++)
            {
                Vector2 tempPosition = new Vector2(351 + i * 15, 160);
                if (i + 1 < this.TempWeapon || (i + 1 == this.TempWeapon && this.PositionSelected != 2))
                    batch.Draw(this.filledBlock, tempPosition, Color.White);
                else if (i + 1 == this.TempWeapon && this.PositionSelected == 2)
                    batch.Draw(this.selectedBlock, tempPosition, Color.White);
                else
                    batch.Draw(this.emptyBlock, tempPosition, Color.White);
            }

            //draw mana points
            for (int i = 0; i < 26; i++)
            {
                Vector2 tempPosition = new Vector2(351 + i * 15, 234);
                if (i + 1 < this.TempMana || (i + 1 == this.TempMana && this.PositionSelected != 3))
                    batch.Draw(this.filledBlock, tempPosition, Color.White);
                else if (i + 1 == this.TempMana && this.PositionSelected == 3)
                    batch.Draw(this.selectedBlock, tempPosition, Color.White);
                else
                    batch.Draw(this.emptyBlock, tempPosition, Color.White);
            }

            //draw jump points
            for (int i = 0; i < 26; i++)
            {
                Vector2 tempPosition = new Vector2(351 + i * 15, 309);
                if (i + 1 < this.TempAgility || (i + 1 == this.TempAgility && this.PositionSelected != 4))
                    batch.Draw(this.filledBlock, tempPosition, Color.White);
                else if (i + 1 == this.TempAgility && this.PositionSelected == 4)
                    batch.Draw(this.selectedBlock, tempPosition, Color.White);
                else
                    batch.Draw(this.emptyBlock, tempPosition, Color.White);
            }

            // Draws the remaining TempPoints, then the committed level, then experience over
            // experience needed, each at a fixed screen position.
            Vector2 location = new Vector2(325,  385);
            string stat = string.Format("{0}", this.TempPoints);
            batch.DrawString(statusFont, stat, location, Color.White);
            location.X = 60;
            location.Y = 200;
            stat = string.Format("{0}", this.playerStats.PlayerLevel);
            batch.DrawString(statusFont, stat, location, Color.White);
            location.X = 60;
            location.Y = 255;
            stat = string.Format("{0} / {1}", this.playerStats.Experience, this.playerStats.ExperienceNeeded);
            batch.DrawString(statusFont, stat, location, Color.White);

            // The highlight marker sits at x 290, 9 pixels above the selected row's bar (78 versus
            // 87, 151 versus 160, and so on).
            location.X = 290;
            if (this.PositionSelected == 1)
                location.Y = 78;
            else if (this.PositionSelected == 2)
                location.Y = 151;
            else if (this.PositionSelected == 3)
                location.Y = 225;
            else if (this.PositionSelected == 4)
                location.Y = 300;

            batch.Draw(this.highlightBlock, location, Color.White);

            batch.End();
        }
    }
}
