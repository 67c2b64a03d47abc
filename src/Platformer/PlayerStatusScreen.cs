/*
 * Shows a stat screen where the player spends level-up points on four stats: health, damage,
 * energy and agility. The constructor copies the stored point values from PlayerStatHolder into
 * pending Temp counters. HandleInput moves a selection between the four rows, and AllocatePoints
 * spends or refunds points within fixed bounds. Draw renders the bars from the pending counters.
 * Pending values reach PlayerStatHolder only through ExitStatusScreen, which reads PlayerStatus
 * and can then save; accepting the cancel prompt exits without that write-back. LoadContent must
 * run before Draw, because it loads every texture and computes all positions and texts once.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Platformer
{
    /// <summary>
    /// Shows the player's statistics and lets the player
    /// allocate level up points.
    /// </summary>
    class PlayerStatusScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// Created on first LoadContent and emptied in UnloadContent; every texture this screen
        /// draws is loaded through it.
        /// </summary>
        ContentManager content;

        #region Background And Navigation Buttons

        Texture2D backTexture;
        Vector2 backPosition;
        Texture2D selectTexture;
        Vector2 selectPosition;
        Texture2D resetTexture;
        Vector2 resetPosition;

        Texture2D backgroundTexture;
        Rectangle backgroundPosition;
        
        #endregion

        #region PlayerStats
        /// <summary>
        /// Holds the statistics taken from PlayerStatHolder at construction. Its point values act
        /// as the lower bounds in AllocatePoints, and its level, XP, coins, fruit and health packs
        /// feed the texts built in LoadContent.
        /// </summary>
        PlayerStats playerStats;

        /// <summary>
        /// The Temp fields hold pending, uncommitted point values. Draw and AllocatePoints work
        /// only on these until PlayerStatus copies them into playerStats.
        /// </summary>
        int TempHealth;
        int TempWeapon;
        int TempAgility;
        int TempMana;
        /// <summary>
        /// Unspent points. It drops by one for each point added to a stat and rises by one for each
        /// point removed.
        /// </summary>
        int TempPoints;

        /// <summary>
        /// The border texture also sizes the layout: its width and height set the row positions and
        /// spacing in LoadContent.
        /// </summary>
        Texture2D pointHolderTexture;
        Texture2D pointHolderSelectedTexture;
        Vector2 pointHolderPosition;

        Vector2 healthPosition;
        Vector2 damagePosition;
        Vector2 energyPosition;
        Vector2 agilityPosition;

        Texture2D emptyBlockTexture;
        Texture2D filledBlockTexture;
        Texture2D selectedBlockTexture;

        Texture2D statoutlineTexture;
        Texture2D statsplitTexture;
        Rectangle statsplitPosition;
        Rectangle statoutlinePosition;

        Vector2 playerNamePosition;
        Vector2 levelTextPosition;
        Vector2 xpTextPosition;

        Texture2D goldTexture;
        Vector2 goldTexturePosition;
        Vector2 goldTextPosition;

        Texture2D fruitTexture;
        Vector2 fruitTexturePosition;
        Vector2 fruitTextPosition;

        Texture2D healthTexture;
        Vector2 healthTexturePosition;
        Vector2 healthTextPosition;

        string playerNameText;
        string levelText;
        string goldText;
        string fruitText;
        string xpText;
        string healthPackText;

        /// <summary>
        /// Selected stat row: 1 health, 2 damage, 3 energy, 4 agility. -1 means allocation is
        /// disabled, which hides the help text and the points-left counter and ignores the arrow
        /// keys.
        /// </summary>
        int PositionSelected;

        /// <summary>
        /// Indexed by PositionSelected - 1, so the order must match the row numbering. Index 2
        /// (energy) describes the row that edits TempMana.
        /// </summary>
        string[] helpTextInformation = { "Health\nIncreases the amount of health available.\nMore health means more damage can be taken.",
                                         "Damage\nIncreases the total damage done per shot.\nGreater damage means killing enemies faster.",
                                         "Energy\nIncreases the recharge rate and total energy.\nMore energy allows more shots to be fired.",
                                         "Agility\nIncreases the speed and jump height.\nGreater jump height allows more areas to be reached."};

        /// <summary>
        /// When true, ExitStatusScreen calls SaveStats after writing the pending values back.
        /// </summary>
        bool AutoSave;

        public PlayerStats PlayerStatus
        {
            // Reading this property has a side effect: each read first writes all pending Temp
            // values into playerStats, then returns it.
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

        #endregion

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public PlayerStatusScreen(bool bAutoSave)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5f);
            TransitionOffTime = TimeSpan.FromSeconds(0.5f);
            // Captures the holder's current statistics object; the pending copies below are taken
            // from it.
            playerStats = PlayerStatHolder.PlayerStatistics;

            // Pending values start equal to the stored ones, so the lower bounds in AllocatePoints
            // are the values the player opened the screen with.
            TempHealth = playerStats.HealthPoints;
            TempWeapon = playerStats.WeaponPoints;
            TempAgility = playerStats.JumpPoints;
            TempMana = playerStats.ManaPoints;
            TempPoints = playerStats.PointsToAllocate;

            // Selection, and with it point allocation, is enabled only when points are available
            // at open. With zero points the screen is view-only until a reset turns it on.
            if (playerStats.PointsToAllocate > 0)
            {
                PositionSelected = 1;
            }
            else
            {
                PositionSelected = -1;
            }

            AutoSave = bAutoSave;
        }

        
        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Continue: if points remain, a confirmation box is pushed, and its Accepted handler
            // commits through ExitStatusScreen. Otherwise the screen commits and exits at once.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
               
                if (TempPoints > 0)
                {
                    // are you sure!!?

                    MessageBoxScreen confirmStatQuitMessageBox = new MessageBoxScreen("Confirmation",
                                                                                      "You still have points left to allocate. Are you sure you wish to exit?");
                    confirmStatQuitMessageBox.Accepted += ConfirmMessageBoxSavePoints;

                    ScreenManager.AddScreen(confirmStatQuitMessageBox, ControllingPlayer);
                }
                else
                {
                    ExitStatusScreen();
                }           
                
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Back: with allocation enabled, the accepted warning calls ExitScreen directly,
                // discarding pending changes. Without allocation nothing can have changed, so
                // ExitStatusScreen's write-back of the unchanged values is harmless.
                if (PositionSelected != -1)
                {
                    MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Warning",
                                                                                  "Are you sure you wish to exit without allocating any points?");

                    confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

                    ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
                }
                else
                {
                    ExitStatusScreen();
                }
            }
            else if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex) || input.IsNewKeyPress(Keys.X, ControllingPlayer, out playerIndex))
            {
                // are you sure!!?

                if (PlayerStatHolder.PlayerStatistics != null && PlayerStatHolder.PlayerStatistics.PlayerLevel > 1)
                {
                    // Offered only above level 1, where (level - 1) * 2 gives a positive number of
                    // points to refund.
                    MessageBoxScreen confirmResetMessageBox = new MessageBoxScreen("Warning",
                                                                                   "Are you sure you wish to reset all your level up points?");

                    confirmResetMessageBox.Accepted += ConfirmResetMessageBoxAccepted;

                    ScreenManager.AddScreen(confirmResetMessageBox, ControllingPlayer);
                }
            }

            // Change point to alocate..
            if (PositionSelected != -1)
            {
                // The else-if chain handles one action per frame: up/down changes the row,
                // left/right removes or adds a point on the current row.
                if (input.IsMenuDown(ControllingPlayer))
                {
                    PositionSelected++;
                }
                else if (input.IsMenuUp(ControllingPlayer))
                {
                    PositionSelected--;
                }
                else if (input.IsMenuLeft(ControllingPlayer))
                {
                    AllocatePoints(-1);
                }
                else if (input.IsMenuRight(ControllingPlayer))
                {
                    AllocatePoints(1);
                }

                // Wraps the selection so that moving down from agility (5) returns to health (1)
                // and moving up from health (0) goes to agility (4).
                if (PositionSelected > 4)
                {
                    PositionSelected = 1;
                }
                if (PositionSelected < 1)
                {
                    PositionSelected = 4;
                }
            }
        }

        /// <summary>
        /// Adds or removes a point to the points to allocation
        /// </summary>
        public void AllocatePoints(int nPoints)
        {
            // With no points left, an add becomes a no-op. Removals are still processed so points
            // can be taken back.
            if (TempPoints == 0 && nPoints > 0)
            {
                nPoints = 0;
            }

            // Add points...
            if (PositionSelected == 1)
            {
                TempHealth += nPoints;
            }
            else if (PositionSelected == 2)
            {
                TempWeapon += nPoints;
            }
            else if (PositionSelected == 3)
            {
                TempMana += nPoints;
            }
            else if (PositionSelected == 4)
            {
                TempAgility += nPoints;
            }

            // Check all boundries
            if (TempHealth < playerStats.HealthPoints)
            {
                TempHealth = playerStats.HealthPoints;
                nPoints = 0; // can't decrease so don't take points away...
            }
            else if (TempHealth > 24)
            {
                TempHealth = 24;
                nPoints = 0;
            }

            if (TempWeapon < playerStats.WeaponPoints)
            {
                TempWeapon = playerStats.WeaponPoints;
                nPoints = 0; // can't decrease so don't take points away...
            }
            else if (TempWeapon > 24)
            {
                TempWeapon = 24;
                nPoints = 0;
            }

            if (TempMana < playerStats.ManaPoints)
            {
                TempMana = playerStats.ManaPoints;
                nPoints = 0; // can't decrease so don't take points away...
            }
            else if (TempMana > 24)
            {
                TempMana = 24;
                nPoints = 0;
            }

            if (TempAgility < playerStats.JumpPoints)
            {
                TempAgility = playerStats.JumpPoints;
                nPoints = 0; // can't decrease so don't take points away...
            }
            else if (TempAgility > 24)
            {
                TempAgility = 24;
                nPoints = 0;
            }



            // For a legal change the balance moves opposite to the stat. Example: +1 health turns
            // 3 points left into 2; -1 refunds it back to 3.
            TempPoints -= nPoints;
        }

        void ExitStatusScreen()
        {
            // Reading PlayerStatus writes the pending values into playerStats before it is
            // assigned back to the holder.
            PlayerStatHolder.PlayerStatistics = PlayerStatus;

            if (AutoSave)
            {
                // Saving happens after the assignment, so the saved object already carries the
                // committed values.
                PlayerStatHolder.PlayerStatistics.SaveStats();
            }

            ExitScreen();
        }

        void ConfirmMessageBoxSavePoints(object sender, PlayerIndexEventArgs e)
        {
            ExitStatusScreen();   
        }

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
         
            // Skips ExitStatusScreen, so the pending Temp values are dropped and the holder keeps
            // its previous points.
            ExitScreen();
        }

        void ConfirmResetMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            if (PlayerStatHolder.PlayerStatistics != null)
            {
                // Zeroes both the holder's stored points and the pending values. It then refunds
                // (level - 1) * 2 points, for example 8 at level 5. Setting the selection to 1
                // enables allocation even if the screen opened with none.
                PlayerStatHolder.PlayerStatistics.JumpPoints = 0;
                PlayerStatHolder.PlayerStatistics.HealthPoints = 0;
                PlayerStatHolder.PlayerStatistics.WeaponPoints = 0;
                PlayerStatHolder.PlayerStatistics.ManaPoints = 0;

                TempHealth = 0;
                TempWeapon = 0;
                TempAgility = 0;
                TempMana = 0;

                PlayerStatHolder.PlayerStatistics.PointsToAllocate = TempPoints = (PlayerStatHolder.PlayerStatistics.PlayerLevel - 1) * 2;

                PositionSelected = 1;
            }
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Linear batch
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Color for fading in the screen...
            Color transitionColor = new Color();
            // Fades every channel with the screen transition. Example: TransitionAlpha 0.5 gives
            // 127 per channel, because the byte cast truncates 127.5.
            transitionColor.R = (byte)(255 * TransitionAlpha);
            transitionColor.G = (byte)(255 * TransitionAlpha);
            transitionColor.B = (byte)(255 * TransitionAlpha);
            transitionColor.A = (byte)(255 * TransitionAlpha);

            spriteBatch.Begin();

            spriteBatch.Draw(backgroundTexture, backgroundPosition, transitionColor);
            spriteBatch.Draw(backTexture, backPosition, transitionColor);
            spriteBatch.Draw(selectTexture, selectPosition, transitionColor);
            spriteBatch.Draw(resetTexture, resetPosition, transitionColor);

            // Back and Reset labels sit 5 px right of their button icons. Continue is
            // right-aligned to end 2 px left of its icon, using the measured string width.
            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Back", new Vector2(backPosition.X + backTexture.Width + 5, backPosition.Y + 5), transitionColor, 2);
            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Continue", new Vector2(selectPosition.X - Fonts.ButtonNamesFont.MeasureString("Continue").X - 2, selectPosition.Y + 5), transitionColor, 2);
            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Reset Points", new Vector2(resetPosition.X + resetTexture.Width + 5, resetPosition.Y + 5), transitionColor, 2);

            #region StatInfo

            spriteBatch.Draw(statoutlineTexture, statoutlinePosition, transitionColor);

            #region Player Info
            Color playerNameColor = Color.Goldenrod;
            // Scales each Goldenrod channel by the transition alpha so the name fades in with the
            // rest of the screen.
            playerNameColor.R = (byte)(playerNameColor.R * TransitionAlpha);
            playerNameColor.G = (byte)(playerNameColor.G * TransitionAlpha);
            playerNameColor.B = (byte)(playerNameColor.B * TransitionAlpha);
            playerNameColor.A = (byte)(playerNameColor.A * TransitionAlpha);

            spriteBatch.DrawString(Fonts.HudDetailFont, playerNameText, playerNamePosition, playerNameColor);
            spriteBatch.DrawString(Fonts.HudDetailFont, levelText, levelTextPosition, transitionColor);
            spriteBatch.DrawString(Fonts.HudDetailFont, xpText, xpTextPosition, transitionColor);

            spriteBatch.Draw(goldTexture, goldTexturePosition, transitionColor);
            spriteBatch.DrawString(Fonts.HudDetailFont, goldText, goldTextPosition, transitionColor);

            spriteBatch.Draw(fruitTexture, fruitTexturePosition, transitionColor);
            spriteBatch.DrawString(Fonts.HudDetailFont, fruitText, fruitTextPosition, transitionColor);

            spriteBatch.Draw(healthTexture, healthTexturePosition, transitionColor);
            spriteBatch.DrawString(Fonts.HudDetailFont, healthPackText, healthTextPosition, transitionColor);

            spriteBatch.Draw(statsplitTexture, statsplitPosition, transitionColor);


            #endregion

            #region Draw Tool Tips

            // Hightlighted's
            spriteBatch.Draw(PositionSelected == 1 ? pointHolderSelectedTexture : pointHolderTexture, healthPosition, transitionColor);
            // Only the selected row gets the highlighted border; with -1, all four use the plain
            // border.
            spriteBatch.Draw(PositionSelected == 2 ? pointHolderSelectedTexture : pointHolderTexture, damagePosition, transitionColor);
            spriteBatch.Draw(PositionSelected == 3 ? pointHolderSelectedTexture : pointHolderTexture, energyPosition, transitionColor);
            spriteBatch.Draw(PositionSelected == 4 ? pointHolderSelectedTexture : pointHolderTexture, agilityPosition, transitionColor);

            // Titles
            spriteBatch.DrawString(Fonts.StatMenuFont, "Health", healthPosition + new Vector2(100, 10), transitionColor);
            spriteBatch.DrawString(Fonts.StatMenuFont, "Damage", damagePosition + new Vector2(100, 10), transitionColor);
            spriteBatch.DrawString(Fonts.StatMenuFont, "Energy", energyPosition + new Vector2(100, 10), transitionColor);
            spriteBatch.DrawString(Fonts.StatMenuFont, "Agility", agilityPosition + new Vector2(100, 10), transitionColor);

            // Information
            if (PositionSelected != -1)
            {
                Color helpTextColor = new Color();
                // Light grey text with full alpha once the transition completes.
                helpTextColor.R = (byte)(215 * TransitionAlpha);
                helpTextColor.G = (byte)(215 * TransitionAlpha);
                helpTextColor.B = (byte)(215 * TransitionAlpha);
                helpTextColor.A = (byte)(255 * TransitionAlpha);

                // Safe to index here because the -1 case is excluded and HandleInput wraps the
                // selection into 1..4.
                string textToDraw = helpTextInformation[PositionSelected - 1];

                float textHeight = Fonts.HudDetailFont.MeasureString(textToDraw).Y;

                // The measured height places the text's bottom edge 2 px above the health row, 225
                // px to the right of that row's left edge.
                spriteBatch.DrawString(Fonts.HudDetailFont, textToDraw, healthPosition + new Vector2(225, -(textHeight + 2)),
                                                                        helpTextColor);
            }

            #endregion

            #region Draw Bars
            // Graphical bar - nitty gritty!

            DrawBars(spriteBatch, TempHealth, 1, healthPosition);
            // Each call passes its row number, so DrawBars uses the selected-block texture only on
            // the selected row.
            DrawBars(spriteBatch, TempWeapon, 2, damagePosition);
            DrawBars(spriteBatch, TempMana, 3, energyPosition);
            DrawBars(spriteBatch, TempAgility, 4, agilityPosition);
            #endregion

            #region Draw Points Left

            if (PositionSelected != -1)
            {
                // A filled block followed by " x N" shows the unspent points. The text is offset
                // by the block's width and half its height.
                spriteBatch.Draw(filledBlockTexture, pointHolderPosition, transitionColor);
                string pointsLeftToAllocate = string.Format(" x {0}", TempPoints);
                spriteBatch.DrawString(Fonts.StatMenuFont, pointsLeftToAllocate, pointHolderPosition + new Vector2(filledBlockTexture.Width, filledBlockTexture.Height / 2), transitionColor);
            }

            #endregion


            #endregion

            spriteBatch.End();

            base.Draw(gameTime);
        }
        /// <summary>
        /// Sets up the drawing
        /// </summary>
        private void DrawBars(SpriteBatch batch, int pointsToDraw, int positionNeeded, Vector2 position)
        {
            // Draws 24 blocks, matching the cap of 24 in AllocatePoints. The first 24 are filled
            // (or selected) up to pointsToDraw, and the rest are empty.
            Color drawColour = new Color();
            drawColour.R = (byte)(255 * TransitionAlpha);
            drawColour.G = (byte)(255 * TransitionAlpha);
            drawColour.B = (byte)(255 * TransitionAlpha);
            drawColour.A = (byte)(255 * TransitionAlpha);

            // Bars start 196 px right and 7 px down from the row. Each block is advanced by the
            // empty-block width before drawing, so the first block sits one block width past that
            // start.
            position += new Vector2(196, 7);

            for (int i = 0; i < 24; i++)
            {
                position += new Vector2(emptyBlockTexture.Width, 0);

                // Example: pointsToDraw 3 on the selected row draws blocks 0 to 2 with the
                // selected texture and blocks 3 to 23 empty.
                if (i < pointsToDraw && PositionSelected == positionNeeded)
                {
                    batch.Draw(selectedBlockTexture, position, drawColour);
                }
                else if (i < pointsToDraw)
                {
                    batch.Draw(filledBlockTexture, position, drawColour);
                }
                else if (i >= pointsToDraw)
                {
                    batch.Draw(emptyBlockTexture, position, drawColour);
                }
            }

        }
        #endregion



        #region Load and Unload

        /// <summary>
        /// Loads graphics content for this screen into its own ContentManager.
        /// </summary>
        public override void LoadContent()
        {
            // Only creates the manager if none exists, so a repeated LoadContent reuses it.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            #region Load Backgrounds...
            backgroundTexture = content.Load<Texture2D>("Menus/Backgrounds/StatsMenu");
            #endregion

            #region Load Textures...
            backTexture = content.Load<Texture2D>(@"Menus/Buttons/BButton");
            selectTexture = content.Load<Texture2D>(@"Menus/Buttons/AButton");
            resetTexture = content.Load<Texture2D>(@"Menus/Buttons/XButton");

            pointHolderTexture = content.Load<Texture2D>(@"Menus/Parts/Border");
            pointHolderSelectedTexture = content.Load<Texture2D>(@"Menus/Parts/Border_Selected");
            emptyBlockTexture = content.Load<Texture2D>(@"Menus/Parts/Menu_EmptyBlock");

            // At max level the filled blocks use a different texture. This also changes the icon
            // next to the points-left counter, which is drawn with filledBlockTexture.
            if (PlayerStatHolder.PlayerStatistics != null && PlayerStatHolder.PlayerStatistics.IsMaxLevel)
            {
                filledBlockTexture = content.Load<Texture2D>(@"Menus/Parts/Menu_MaxedBlock");
            }
            else
            {
                filledBlockTexture = content.Load<Texture2D>(@"Menus/Parts/Menu_FilledBlock");
            }

            selectedBlockTexture = content.Load<Texture2D>(@"Menus/Parts/Menu_SelectedBlock");
            statoutlineTexture = content.Load<Texture2D>(@"Menus/Parts/StatOutline");
            statsplitTexture = content.Load<Texture2D>(@"Menus/Parts/Stat_Split");

            goldTexture = content.Load<Texture2D>("Sprites/Coins/Coin");
            fruitTexture = content.Load<Texture2D>("Sprites/Fruit");
            healthTexture = content.Load<Texture2D>("Sprites/Healthpack");
            #endregion

            #region Determine Positions...

            // Sort Backgrounds first...
            Viewport myViewport = ScreenManager.GraphicsDevice.Viewport;

            // All layout is relative to the viewport's title-safe area, so screens with different
            // safe margins shift every element together.
            Vector2 topLeft = new Vector2(myViewport.TitleSafeArea.X, myViewport.TitleSafeArea.Y);
            backgroundPosition = new Rectangle(myViewport.TitleSafeArea.X, myViewport.TitleSafeArea.Y, myViewport.TitleSafeArea.Width, myViewport.TitleSafeArea.Height);
            backPosition = topLeft + new Vector2(150, myViewport.TitleSafeArea.Height - 50);
            selectPosition = topLeft + new Vector2(myViewport.TitleSafeArea.Width - 200, myViewport.TitleSafeArea.Height - 50);

            // The four rows are right-aligned 20 px from the safe-area edge. Each row sits one
            // border height plus 10 px below the previous one, and the first starts one border
            // height plus 25 px from the top.
            healthPosition = topLeft + new Vector2(myViewport.TitleSafeArea.Width - pointHolderTexture.Width - 20, pointHolderTexture.Height + 25);
            damagePosition = healthPosition + new Vector2(0, pointHolderTexture.Height + 10);
            energyPosition = damagePosition + new Vector2(0, pointHolderTexture.Height + 10);
            agilityPosition = energyPosition + new Vector2(0, pointHolderTexture.Height + 10);


            // The 196 px X offset matches the bar start in DrawBars. The Y is placed one row-step
            // below the agility row.
            pointHolderPosition = topLeft + new Vector2(myViewport.TitleSafeArea.Width - pointHolderTexture.Width + 196, 0);
            pointHolderPosition.Y = agilityPosition.Y + pointHolderTexture.Height + 10;

            // The outline box spans from 20 px inside the left edge to the rows' X position,
            // vertically from the health row down to 20 px above the agility row's offset from the
            // top.
            statoutlinePosition = new Rectangle(((int)topLeft.X + 20), (int)healthPosition.Y,
                                                ((int)healthPosition.X - (int)topLeft.X) - 20, ((int)agilityPosition.Y - (int)topLeft.Y) - 20);

            // The name comes from the signed-in profile's gamertag. It is centred in the outline
            // as outline.X + width/2 - textWidth/2.
            playerNameText = string.Format("{0}", PlayerStatHolder.ProfileSignedIn.Gamertag);
            Vector2 playerNameSize = Fonts.HudDetailFont.MeasureString(playerNameText);
            playerNamePosition = new Vector2(statoutlinePosition.X + (statoutlinePosition.Width / 2) - (playerNameSize.X / 2), statoutlinePosition.Y + playerNameSize.Y + 10);

            // A 5 px divider, half the outline's width and starting a quarter of the way in,
            // placed two text heights below the name.
            statsplitPosition = new Rectangle(statoutlinePosition.X + statoutlinePosition.Width / 4, (int)(playerNamePosition.Y + (playerNameSize.Y * 2)), (statoutlinePosition.Width / 2), 5);

            levelText = string.Format("Level {0}", playerStats.PlayerLevel);
            Vector2 levelSize = Fonts.HudDetailFont.MeasureString(levelText);
            // Level and XP texts are centred the same way. Each sits one text height plus 5 px
            // below the item above it.
            levelTextPosition = new Vector2(statoutlinePosition.X + (statoutlinePosition.Width / 2) - (levelSize.X / 2), statsplitPosition.Y + levelSize.Y + 5);

            // These texts are built once here, so later changes such as a reset do not update them
            // while the screen is open.
            xpText = string.Format("XP {0} / {1}", playerStats.TotalExperienceGained, playerStats.TotalExperienceNeeded);
            Vector2 xpSize = Fonts.HudDetailFont.MeasureString(xpText);
            xpTextPosition = new Vector2(statoutlinePosition.X + (statoutlinePosition.Width / 2) - (xpSize.X / 2), levelTextPosition.Y + xpSize.Y + 5);

            goldText = string.Format(" x {0}", playerStats.Coins);
            Vector2 goldTextSize = Fonts.HudDetailFont.MeasureString(goldText);
            // Centres the icon-plus-text pair by subtracting half the text width and half the icon
            // width. The -2.5 shifts the pair left by half of the 5 px gap between icon and text.
            float goldTextureX = (statoutlinePosition.X + (statoutlinePosition.Width / 2) - (goldTextSize.X / 2) - (goldTexture.Width / 2));
            goldTexturePosition = new Vector2(goldTextureX - 2.5f, xpTextPosition.Y + goldTextSize.Y + 5);
            goldTextPosition = goldTexturePosition + new Vector2(goldTexture.Width + 5, goldTexture.Height / 2 - 5);

            fruitText = string.Format(" x {0}", playerStats.Fruits);
            Vector2 fruitTextSize = Fonts.HudDetailFont.MeasureString(fruitText);
            float fruitTextureX = (statoutlinePosition.X + (statoutlinePosition.Width / 2) - (fruitTextSize.X / 2) - (fruitTexture.Width / 2));
            // Each item stacks below the previous text line by one text height plus 5 px, using
            // the same centring as the coin row.
            fruitTexturePosition = new Vector2(fruitTextureX - 2.5f, goldTextPosition.Y + fruitTextSize.Y + 5);
            fruitTextPosition = fruitTexturePosition + new Vector2(fruitTexture.Width + 5, fruitTexture.Height / 2 - 5);

            healthPackText = string.Format(" x {0}", playerStats.HealthPacks);
            Vector2 healthPackTextSize = Fonts.HudDetailFont.MeasureString(healthPackText);
            float healthPackTextureX = (statoutlinePosition.X + (statoutlinePosition.Width / 2) - (healthPackTextSize.X / 2) - (healthTexture.Width / 2));
            healthTexturePosition = new Vector2(healthPackTextureX - 2.5f, fruitTextPosition.Y + healthPackTextSize.Y + 5);
            // The health-pack text is lifted 10 px from the icon's mid-height instead of the 5 px
            // used for the coin and fruit rows.
            healthTextPosition = healthTexturePosition + new Vector2(healthTexture.Width + 5, healthTexture.Height / 2 - 10);

            // The Reset button sits 140 px left of the safe-area centre, on the same baseline as
            // Back and Continue.
            resetPosition = topLeft + new Vector2((myViewport.TitleSafeArea.Width / 2) - 140, myViewport.TitleSafeArea.Height - 50);


            #endregion
        }




        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            // Releases every texture loaded through this screen's manager.
            content.Unload();
        }

        #endregion

    }
}
