/*
 * Shows a list of five challenge levels, lets the player move a highlight through them with up and
 * down, and shows the stored statistics for the highlighted one. LoadContent lays out a two-column
 * grid of border positions and a stats panel, resets the selection to the first entry and loads
 * its statistics. HandleInput changes the selection through HandleLevelInput, which reloads the
 * statistics whenever up or down is pressed. Selecting starts a slow load of a gameplay screen for
 * that challenge, and cancelling clears the player's statistics and returns to the main menu. Draw
 * fades every element with the transition alpha.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Platformer
{
    /// <summary>
    /// The challenge screen lets the player pick a challenge level
    /// and shows the statistics of the selected challenge.
    /// </summary>
    class PlayerChallengeScreen : GameScreen
    {
        #region Fields

        Texture2D backTexture;
        Texture2D selectTexture;
        Vector2 backPosition;
        Vector2 selectPosition;
        Texture2D previousTexture;
        Texture2D nextTexture;
        Vector2 previousPosition;
        Vector2 nextPosition;
        Texture2D borderTexture;
        Texture2D borderLockedTexture;
        Texture2D borderSelectedTexture;
        /// <summary>
        /// Slots 1 to 10 are filled by LoadContent as two columns of five. Slot 0 is never set, and
        /// only slots 1 to 5 are drawn.
        /// </summary>
        Vector2[] borderPosition = new Vector2[11];
        Texture2D databaseCreaturesTexture;
        Texture2D databaseFilesTexture;
        Vector2 databaseNamePosition;

        Texture2D backgroundTexture;
        Rectangle backgroundPosition;
        Texture2D dataScreenTexture;
        Rectangle dataScreenPosition;

        Rectangle statoutlinePosition;

        Vector2[] enemyPosition = new Vector2[17]; //positions of all the critters
        AnimationPlayer[] enemySprites = new AnimationPlayer[17]; //sprites for all the critters

        /// <summary>
        /// One-based index of the highlighted challenge. HandleLevelInput and DrawChallenges keep
        /// it between 1 and PositionLocked.
        /// </summary>
        int PositionSelected = 1;

        /// <summary>
        /// Upper bound for PositionSelected. It stays zero until LoadContent sets it to 5.
        /// </summary>
        int PositionLocked;

        /// <summary>
        /// Labels for challenges 1 to 5, read as buttonText[i - 1].
        /// </summary>
        string[] buttonText = { "Sludge and Lava", "World Of Goo", "Bossed Around", "Froot Theft", "Just RUN" };

        /// <summary>
        /// LoadStatistics formats these as minutes:seconds'hundredths.
        /// </summary>
        String ActualTimeTaken = String.Empty;
        String TotalTimeTaken = String.Empty;
        String BestTimeTaken = String.Empty;
        /// <summary>
        /// Filled through the out parameter of LoadChallenge. It is shown in the penalty line and
        /// subtracted from the loaded time to get ActualTimeTaken.
        /// </summary>
        int HealthPacksLeft = 0;
        bool ChallengeComplete = false;
        ContentManager content;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs the challenge screen.
        /// </summary>
        public PlayerChallengeScreen() 
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, changing the selected challenge and starting
        /// it or returning to the main menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // HandleLevelInput still runs after this branch and after the cancel branch in the
            // same call.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (PositionSelected > 5)
                {
                    return;
                }

                // When the highlighted challenge has no stored result, the player's lowest time is
                // set to -1 before the run starts.
                if (!ChallengeComplete)
                {
                    PlayerStatHolder.PlayerStatistics.LowestTimeTaken = -1.0f;
                }

                // The level number passed on is 49 plus the selection, so challenge 1 gives 50 and
                // challenge 5 gives 54. The loading screen is marked slow so that its animation
                // and tips are shown.
                LoadingScreen.Load(ScreenManager, true, playerIndex, new GameplayScreen(5, 49 + PositionSelected, false, false, false));


            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {

                // Replacing the statistics object discards everything it held before going back to
                // the menus.
                PlayerStatHolder.PlayerStatistics = new PlayerStats();



                // Not marked slow, so the loading screen draws nothing and hands over as soon as
                // the old screens are gone.
                LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new BackgroundScreen(), new MainMenuScreen());
            }

            HandleLevelInput(input);

        }

        private void HandleLevelInput(InputState input)
        {
            // Set on any up or down press, even when clamping leaves the selection unchanged, so
            // the statistics reload on every press.
            Boolean Updated = false;
            if (input.IsMenuDown(ControllingPlayer))
            {
                Updated = true;

                PositionSelected++;
            }
            else if (input.IsMenuUp(ControllingPlayer))
            {
                Updated = true;
                PositionSelected--;
            }

            // The upper clamp runs before the lower one, so if PositionLocked were below 1 the
            // selection would still end at 1.
            if (PositionSelected > PositionLocked)
            {
                PositionSelected = PositionLocked;
            }

            if (PositionSelected < 1)
            {
                PositionSelected = 1;
            }

            if (Updated)
            {
                LoadStatistics();
            }
        }

        /// <summary>
        /// Fills ChallengeComplete, HealthPacksLeft and the three time strings for the highlighted
        /// challenge. LoadChallenge's return value decides completion, and the times are formatted
        /// whether or not it succeeds.
        /// </summary>
        private void LoadStatistics()
        {
            double time;
            double bestTime;

            if (PlayerStatHolder.PlayerStatistics.LoadChallenge(PositionSelected, out time, out HealthPacksLeft, out bestTime))
            {
                ChallengeComplete = true;
            }
            else
            {
                ChallengeComplete = false;
            }

            // The cast binds to time before the division, so this is whole minutes. For a time of
            // 125.5: minutes is 2, seconds is 5.5 and the fraction is 0.5, giving "02:05'50". The
            // third field is hundredths, not milliseconds.
            int minutes = (int)time / 60;
            double seconds = (time - (minutes * 60));
            double milliseconds = seconds - Math.Floor(seconds);
            TotalTimeTaken = String.Format("{0:D2}:{1:D2}'{2:D2}", minutes, (int)Math.Floor(seconds), (int)(milliseconds * 100));


            // Removes 35 seconds for each health pack left. The loaded time is shown as the total
            // and this smaller figure as the last attempt, so 125.5 with two packs gives 55.5,
            // shown as "00:55'50".
            time -= HealthPacksLeft * 35;
            minutes = (int)time / 60;
            seconds = (time - (minutes * 60));
            milliseconds = seconds - Math.Floor(seconds);
            ActualTimeTaken = String.Format("{0:D2}:{1:D2}'{2:D2}", minutes, (int)Math.Floor(seconds), (int)(milliseconds * 100));

            // The best time is formatted the same way, with no health pack adjustment.
            minutes = (int)bestTime / 60;
            seconds = (bestTime - (minutes * 60));
            milliseconds = seconds - Math.Floor(seconds);
            BestTimeTaken = String.Format("{0:D2}:{1:D2}'{2:D2}", minutes, (int)Math.Floor(seconds), (int)(milliseconds * 100));
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Shares the game's ContentManager rather than creating one of its own.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
            {
                content = ScreenManager.Game.Content;
            }

            backgroundTexture = content.Load<Texture2D>("Menus/Backgrounds/StatsMenu");

            backTexture = content.Load<Texture2D>("Menus/Buttons/BButton");
            selectTexture = content.Load<Texture2D>("Menus/Buttons/AButton");

            previousTexture = content.Load<Texture2D>("Menus/Buttons/LeftShoulder");
            nextTexture = content.Load<Texture2D>("Menus/Buttons/RightShoulder");
            borderTexture = content.Load<Texture2D>("Menus/Parts/Border_Database");
            borderLockedTexture = content.Load<Texture2D>("Menus/Parts/Border_Database_Locked");
            borderSelectedTexture = content.Load<Texture2D>("Menus/Parts/Border_Database_Selected");
            databaseCreaturesTexture = content.Load<Texture2D>("Menus/Parts/Border_Database_Creatures");
            databaseFilesTexture = content.Load<Texture2D>("Menus/Parts/Border_Database_Files");

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 screenOffset = new Vector2(viewport.TitleSafeArea.X, viewport.TitleSafeArea.Y);

            //name position

            databaseNamePosition = screenOffset;
            // Centres the name texture horizontally in the viewport. The previous and next
            // positions below sit 10 pixels lower, just past its left and right edges.
            databaseNamePosition.X = (viewport.X + viewport.Width) / 2 - databaseCreaturesTexture.Width / 2;
            databaseNamePosition.Y += 20;

            previousPosition = databaseNamePosition;
            previousPosition.Y += 10;
            previousPosition.X -= previousTexture.Width;

            nextPosition = databaseNamePosition;
            nextPosition.Y += 10;
            nextPosition.X += databaseCreaturesTexture.Width;


            // The grid origin sits 500 pixels left of the viewport centre, at the top of the
            // title-safe area.
            Vector2 borderUpperLeftPosition = new Vector2(viewport.Width / 2 - 500, screenOffset.Y);

            // Each column steps down 70 pixels per entry, and the second column starts 230 pixels
            // to the right of the first.
            borderPosition[1] = borderUpperLeftPosition + new Vector2(20, 120);
            borderPosition[2] = borderPosition[1] + new Vector2(0, 70);
            borderPosition[3] = borderPosition[2] + new Vector2(0, 70);
            borderPosition[4] = borderPosition[3] + new Vector2(0, 70);
            borderPosition[5] = borderPosition[4] + new Vector2(0, 70);
            borderPosition[6] = borderPosition[1] + new Vector2(230, 0);
            borderPosition[7] = borderPosition[6] + new Vector2(0, 70);
            borderPosition[8] = borderPosition[7] + new Vector2(0, 70);
            borderPosition[9] = borderPosition[8] + new Vector2(0, 70);
            borderPosition[10] = borderPosition[9] + new Vector2(0, 70);


            // The stats panel is 400 by 400 and starts 230 pixels right of the second column. Draw
            // centres its text on the panel's midpoint at X + 200.
            dataScreenPosition = new Rectangle((int)borderPosition[6].X + 230, (int)screenOffset.Y + 100, 400, 400);

            backgroundPosition = new Rectangle(viewport.TitleSafeArea.X, viewport.TitleSafeArea.Y, viewport.TitleSafeArea.Width, viewport.TitleSafeArea.Height);

            backPosition = screenOffset + new Vector2(150, viewport.TitleSafeArea.Height - 60);
            selectPosition = screenOffset + new Vector2(viewport.TitleSafeArea.Width - 200, viewport.TitleSafeArea.Height - 60);

            statoutlinePosition = new Rectangle((int)screenOffset.X, (int)backPosition.Y - 100, viewport.TitleSafeArea.Width, 80);



            // The selection and its bound are reset here, so every content load highlights the
            // first challenge. LoadStatistics must come after these assignments because it reads
            // PositionSelected.
            PositionSelected = 1;
            PositionLocked = 5;


            dataScreenTexture = content.Load<Texture2D>("Menus/Parts/StatOutline");

            LoadStatistics();
            SoundHelper.PlayMusic(content.Load<Song>("Sounds/Music/Map Music"), SongTypeEnum.MapScreen);
        }

        /// <summary>
        /// Draws the challenge screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // White scaled by TransitionAlpha on every channel, so textures and text fade in and
            // out with the screen transition.
            Color clTransition = new Color();

            clTransition.R = (byte)(255.0f * TransitionAlpha);
            clTransition.G = (byte)(255.0f * TransitionAlpha);
            clTransition.B = (byte)(255.0f * TransitionAlpha);
            clTransition.A = (byte)(255.0f * TransitionAlpha);

            spriteBatch.Begin();

            // draw the background
            spriteBatch.Draw(backgroundTexture, backgroundPosition, clTransition);

            spriteBatch.Draw(backTexture, backPosition, clTransition);

            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Exit", new Vector2(backPosition.X + backTexture.Width + 5.0f, backPosition.Y + 5.0f), clTransition, 2);


            spriteBatch.Draw(selectTexture, selectPosition, clTransition);

            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Begin", new Vector2(selectPosition.X - Fonts.ButtonNamesFont.MeasureString("Begin").X - 2.0f, selectPosition.Y + 5.0f), clTransition, 2);


            DrawChallenges(spriteBatch, clTransition);

            Vector2 position;

            // Text is centred on the panel's midpoint by subtracting half its measured width from
            // X + 200.
            position = new Vector2(dataScreenPosition.X - Fonts.HudDetailFont.MeasureString("Challenge Statistics").X / 2 + 200, dataScreenPosition.Y + 30);

            Fonts.DrawShadowedString(spriteBatch, Fonts.HudDetailFont, "Challenge Statistics", position, clTransition, 2);

            if (ChallengeComplete)
            {
                String line1 = "Last Attempt: " + ActualTimeTaken;
                String line2 = "+ HP Pack Penalty: " + HealthPacksLeft.ToString() + " x 35 secs";
                String line3 = "Total Time: " + TotalTimeTaken;
                String line4 = "Best Time: " + BestTimeTaken;

                Vector2 positionLine1;
                Vector2 positionLine2;
                Vector2 positionLine3;
                Vector2 positionLine4;

                positionLine1 = new Vector2(dataScreenPosition.X - Fonts.HudDetailFont.MeasureString(line1).X / 2 + 200, dataScreenPosition.Y + 100);
                positionLine2 = new Vector2(dataScreenPosition.X - Fonts.HudDetailFont.MeasureString(line2).X / 2 + 200, dataScreenPosition.Y + 130);
                positionLine3 = new Vector2(dataScreenPosition.X - Fonts.HudDetailFont.MeasureString(line3).X / 2 + 200, dataScreenPosition.Y + 160);
                // The best time sits after a larger gap below the other three lines.
                positionLine4 = new Vector2(dataScreenPosition.X - Fonts.HudDetailFont.MeasureString(line4).X / 2 + 200, dataScreenPosition.Y + 220);


                Fonts.DrawShadowedString(spriteBatch, Fonts.HudDetailFont, line1, positionLine1, clTransition, 2);
                Fonts.DrawShadowedString(spriteBatch, Fonts.HudDetailFont, line2, positionLine2, clTransition, 2);
                Fonts.DrawShadowedString(spriteBatch, Fonts.HudDetailFont, line3, positionLine3, clTransition, 2);
                Fonts.DrawShadowedString(spriteBatch, Fonts.HudDetailFont, line4, positionLine4, clTransition, 2);
            }
            else
            {
                Vector2 messagePosition = new Vector2(dataScreenPosition.X - Fonts.HudDetailFont.MeasureString("Challenge Not Yet Completed").X / 2 + 200, dataScreenPosition.Y + 100);
                // Pure red that fades with the transition, with green and blue held at zero.
                Color clNotCompleted = new Color();

                clNotCompleted.G = 0;
                clNotCompleted.B = 0;
                clNotCompleted.R = (byte)(255.0f * TransitionAlpha);
                clNotCompleted.A = (byte)(255.0f * TransitionAlpha);


                Fonts.DrawShadowedString(spriteBatch, Fonts.HudDetailFont, "Challenge Not Yet Completed", messagePosition, clNotCompleted, 2);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }


        /// <summary>
        /// Draws the five challenge borders, highlighting the selected one, together with their
        /// labels, then draws the stats panel frame. Draw calls this before writing the statistics
        /// so that the text lands on top of the panel. It repeats the upper clamp on
        /// PositionSelected before drawing.
        /// </summary>
        public void DrawChallenges(SpriteBatch spriteBatch, Color clTransition)
        {
            if (PositionSelected > PositionLocked)
            {
                PositionSelected = PositionLocked;
            }

            for (int i = 1; i < 6; i++)
            {
                if (PositionSelected == i)
                {
                    spriteBatch.Draw(borderSelectedTexture, borderPosition[i], clTransition);
                }
                else
                {
                    spriteBatch.Draw(borderTexture, borderPosition[i], clTransition);
                }

                // Each label is offset 20 pixels right and 25 down inside its border.
                spriteBatch.DrawString(Fonts.StatMenuFont, buttonText[i - 1], borderPosition[i] + new Vector2(20, 25), clTransition);
            }
            spriteBatch.Draw(dataScreenTexture, dataScreenPosition, clTransition);
        }
        #endregion
    }


}
