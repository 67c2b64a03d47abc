/*
 * Shows the player's unlocked content in two sections: a grid of 16 animated creatures, four per
 * row, and two columns of 10 secret files. The shoulder buttons, PageUp or PageDown switch between
 * the sections. LoadContent computes the layout from the viewport, loads the textures and idle
 * animations, and reads the unlock state from PlayerStatHolder. HandleInput sends navigation to
 * the handler of the visible section, which moves the selection and loads the detail overlay for a
 * newly chosen unlocked entry. Draw renders the shared header and then the visible section, faded
 * by TransitionAlpha.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Platformer
{
    /// <summary>
    /// This screen shows the player's database: the unlocked creatures
    /// and the unlocked secret files.
    /// </summary>
    internal class PlayerDatabaseScreen : GameScreen
    {
        private Texture2D backTexture;
        private Vector2 backPosition;

        private Texture2D previousTexture;
        private Texture2D nextTexture;
        private Vector2 previousPosition;
        private Vector2 nextPosition;

        // Resources for the overall screen
        private Texture2D borderTexture;
        private Texture2D borderLockedTexture;
        private Texture2D borderSelectedTexture;

        private Texture2D borderCreatureLocked;
        private Texture2D borderCreatureTexture;
        private Texture2D borderCreatureSelectedTexture;

        // Resources for file screen
        private Texture2D databaseCreaturesTexture;
        private Texture2D databaseFilesTexture;
        private Vector2 databaseNamePosition;

        /// <summary>
        /// Top-left corners of the ten file borders, indexed 1 to 10 to match PositionSelected;
        /// index 0 is unused.
        /// </summary>
        private Vector2[] borderPosition = new Vector2[11];
        /// <summary>
        /// Labels for the file borders, zero-based, so border i shows buttonText[i - 1].
        /// </summary>
        private string[] buttonText = new string[] { "Staff Request", "Creature Study", 
            "ASSET-61", "Study Results", "Communication", "A7-O5 Overview", "Clone Sales", 
            "Training Program", "Incident Report", "Training Changes"};

        private Texture2D backgroundTexture;

        private Rectangle backgroundPosition;

        /// <summary>
        /// Current file entry, 1-based; the input and draw code keep it no higher than
        /// PositionLocked.
        /// </summary>
        private int PositionSelected = 1;
        private Texture2D dataScreenTexture;
        private Texture2D dataScreenLockedTexture;

        // Resources for viewing creatures
        private Texture2D creatureScreenTexture;
        private Texture2D creatureScreenLockedTexture;

        private Vector2 dataScreenPosition;

        /// <summary>
        /// Current creature slot, 1 to 16, laid out four per row.
        /// </summary>
        int CreatureSelected = 1;
        private Vector2[] enemyPosition = new Vector2[17];

        /// <summary>
        /// Numbers of the unlocked creatures, taken from the player statistics; null when no
        /// statistics exist, which the code treats as nothing unlocked.
        /// </summary>
        private List<Byte> CreatureUnlocks = null;
        private Rectangle statoutlinePosition;

        /// <summary>
        /// Holds the number of unlocked secret files; entries 1 through this value count as
        /// unlocked, and 0 means none.
        /// </summary>
        private int PositionLocked;

        private bool ShowingCreatures = true;

        /// <summary>
        /// Set to the game's shared content manager in LoadContent, not a private one.
        /// </summary>
        private ContentManager content;

        /// <summary>
        /// Slots 1 to 16 are filled by LoadEnemy; index 0 is unused, as in enemyPosition.
        /// </summary>
        private AnimationPlayer[] enemySprites = new AnimationPlayer[17];

        public PlayerDatabaseScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Responds to user input, switching sections or leaving the database.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Cancel and section switching are checked only when menu select was not pressed on
            // this call.
            if (!input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                {
                    ExitScreen();
                }
                else if (input.IsNewButtonPress(Buttons.LeftShoulder, ControllingPlayer, out playerIndex) ||
                    input.IsNewKeyPress(Keys.PageUp, ControllingPlayer, out playerIndex) ||
                    input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out playerIndex) ||
                    input.IsNewKeyPress(Keys.PageDown, ControllingPlayer, out playerIndex))
                {
                    // Any of the four shoulder or page keys flips the section, so each direction
                    // simply toggles between the two.
                    this.ShowingCreatures = !this.ShowingCreatures;
                }
            }

            // Navigation runs on every call, including the one that toggled the section or asked
            // to exit, and goes to the section that is now chosen.
            if (this.ShowingCreatures)
            {
                HandleCreatureInput(input);
            }
            else
            {
                HandleFileInput(input);
            }
        }

        /// <summary>
        /// Responds to user input while looking into the creature screen
        /// </summary>
        /// <param name="input"></param>
        private void HandleCreatureInput(InputState input)
        {
            bool change = false;
            // Check for inputs and perform required actions on the button selected.
            if (input.IsMenuDown(ControllingPlayer))
            {
                change = true;
                // Up and down move a whole row of four; left and right step by one and run into
                // the neighbouring row, so left from 5 lands on 4.
                CreatureSelected += 4;
            }
            else if (input.IsMenuUp(ControllingPlayer))
            {
                change = true;
                CreatureSelected -= 4;
            }
            else if (input.IsMenuLeft(ControllingPlayer))
            {
                --CreatureSelected;
                change = true;
            }
            else if (input.IsMenuRight(ControllingPlayer))
            {
                change = true;
                ++CreatureSelected;
            }

            // Leaving the grid resets rather than wrapping by remainder: 14 moved down gives 18
            // and becomes 1, and 3 moved up gives -1 and becomes 16.
            if (CreatureSelected > 16)
            {
                CreatureSelected = 1;
            }
            if (CreatureSelected < 1)
            {
                CreatureSelected = 16;
            }


            // Only unlocked creatures get their overlay loaded, e.g. slot 7 loads CreatureFile7;
            // for a locked one the old texture stays, but DrawCreatures shows the not-found
            // overlay instead.
            if (change && CreatureUnlocks != null && CreatureUnlocks.Contains((byte)CreatureSelected))
            {
                ContentManager manager = ScreenManager.Game.Content;
                string file = string.Format("Overlays/CreatureFiles/CreatureFile{0}", CreatureSelected);

                creatureScreenTexture = manager.Load<Texture2D>(file);
            }
        }

        /// <summary>
        /// Responds to user input while looking into the file screen
        /// </summary>
        /// <param name="input"></param>
        private void HandleFileInput(InputState input)
        {
            bool change = false;
            if (input.IsMenuDown(ControllingPlayer))
            {
                change = true;
                // Up and down step through the list in order, so down from 5 moves to 6 at the top
                // of the second column.
                PositionSelected += 1;
            }
            else if (input.IsMenuUp(ControllingPlayer))
            {
                change = true;
                PositionSelected -= 1;
            }
            else if (input.IsMenuLeft(ControllingPlayer))
            {
                change = true;
                int oldPos = PositionSelected;

                // Left and right jump five entries to the same row of the other column, and the
                // move is undone if it would leave the list: with 7 unlocked, right from 3 gives 8
                // and returns to 3.
                PositionSelected -= 5;

                if (PositionSelected < 1)
                {
                    PositionSelected = oldPos;
                }
            }
            else if (input.IsMenuRight(ControllingPlayer))
            {
                change = true;

                int oldPos = PositionSelected;

                PositionSelected += 5;

                if (PositionSelected > (PositionLocked))
                {
                    PositionSelected = oldPos;
                }
            }

            // The upper clamp runs first, so with PositionLocked at 0 the selection becomes 0 and
            // then 1; with 7 unlocked, down from 7 gives 8 and is clamped back to 7.
            if (PositionSelected > PositionLocked)
            {
                PositionSelected = PositionLocked;
            }
            if (PositionSelected < 1)
            {
                PositionSelected = 1;
            }

            // Nothing is loaded when no file is unlocked; DrawFiles then shows the no-access
            // overlay, so dataScreenTexture is drawn only once it has been loaded.
            if (change && PositionLocked > 0)
            {
                ContentManager manager = ScreenManager.Game.Content;
                string file = string.Format("Overlays/SecretFiles/SecretFileDatabase{0}", PositionSelected);

                dataScreenTexture = manager.Load<Texture2D>(file);
            }
        }

        /// <summary>
        /// Loads a new enemy sprite in the array of given position
        /// </summary>
        /// <param name="enemyType"></param>
        /// <param name="index"></param>
        private void LoadEnemy(string enemyType, int index)
        {
            // Builds the idle sprite path from the type, e.g. BossA gives
            // Sprites/MonsterBossA/Idle, and starts that animation in the given slot.
            string spriteFolder = "Sprites/Monster" + enemyType + "/";

            Animation animation = new Animation(this.content.Load<Texture2D>(spriteFolder + "Idle"), 0.1f, true);

            enemySprites[index].PlayAnimation(animation);
        }

        public override void LoadContent()
        {
            if (this.content == null)
            {
                // Uses the game's content manager, so these assets are shared with the rest of the
                // game.
                this.content = ScreenManager.Game.Content;
            }

            // Load the background of the menu
            this.backgroundTexture = content.Load<Texture2D>("Menus/Backgrounds/StatsMenu");

            // Load the back button and the shoulder buttons

            this.backTexture = content.Load<Texture2D>("Menus/Buttons/BButton");
            this.previousTexture = content.Load<Texture2D>("Menus/Buttons/LeftShoulder");
            this.nextTexture = content.Load<Texture2D>("Menus/Buttons/RightShoulder");

            // Load the overall screen's textures
            this.borderTexture = content.Load<Texture2D>("Menus/Parts/Border_Database");
            this.borderLockedTexture = content.Load<Texture2D>("Menus/Parts/Border_Database_Locked");
            this.borderSelectedTexture = content.Load<Texture2D>("Menus/Parts/Border_Database_Selected");

            this.databaseCreaturesTexture = content.Load<Texture2D>("Menus/Parts/Border_Database_Creatures");
            this.databaseFilesTexture = content.Load<Texture2D>("Menus/Parts/Border_Database_Files");

            // Load the data overlays' textures
            this.dataScreenLockedTexture = content.Load<Texture2D>("Overlays/SecretFiles/SecretFileDBNoAccess");
            this.creatureScreenLockedTexture = content.Load<Texture2D>("Overlays/CreatureFiles/CreatureFileNotFound");

            // Load the database's textures
            this.borderCreatureTexture = content.Load<Texture2D>("Menus/Parts/Border_Creature_Database");
            this.borderCreatureSelectedTexture = content.Load<Texture2D>("Menus/Parts/Border_Creature_Database_Selected");
            this.borderCreatureLocked = content.Load<Texture2D>("Menus/Parts/Border_Creature_Locked");

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            
            // Set position to database name
            Vector2 position = new Vector2(viewport.TitleSafeArea.X, viewport.TitleSafeArea.Y);
            this.databaseNamePosition = position;
            // Centres the header across the viewport using integer arithmetic; a 1280-wide
            // viewport at X 0 with a 400-wide header gives 640 - 200 = 440.
            this.databaseNamePosition.X = (viewport.X + viewport.Width) / 2 - databaseCreaturesTexture.Width / 2;
            this.databaseNamePosition.Y += 20;

            this.previousPosition = this.databaseNamePosition;
            this.previousPosition.Y += 10;
            // The previous and next buttons sit 10 pixels below the header top, flush against its
            // left and right edges; both edges come from the creatures header width.
            this.previousPosition.X -= this.previousTexture.Width;

            this.nextPosition = this.databaseNamePosition;
            this.nextPosition.Y += 10;
            this.nextPosition.X += this.databaseCreaturesTexture.Width;

            // Set position to borders
            Vector2 startPosition = new Vector2(viewport.Width / 2 - 500, position.Y);

            // Borders and grid are offsets from a point 500 pixels left of the viewport centre,
            // e.g. X 140 on a 1280-wide viewport; the first file column starts 120 below the
            // safe-area top and steps down 70 per entry, and the second sits 230 to the right.
            this.borderPosition[1] = startPosition + new Vector2(20, 120);

            this.borderPosition[2] = this.borderPosition[1] + new Vector2(0, 70);
            this.borderPosition[3] = this.borderPosition[2] + new Vector2(0, 70);
            this.borderPosition[4] = this.borderPosition[3] + new Vector2(0, 70);
            this.borderPosition[5] = this.borderPosition[4] + new Vector2(0, 70);

            this.borderPosition[6] = this.borderPosition[1] + new Vector2(230, 0);

            this.borderPosition[7] = this.borderPosition[6] + new Vector2(0, 70);
            this.borderPosition[8] = this.borderPosition[7] + new Vector2(0, 70);
            this.borderPosition[9] = this.borderPosition[8] + new Vector2(0, 70);
            this.borderPosition[10] = this.borderPosition[9] + new Vector2(0, 70);

            Vector2 enemyHorAdd = new Vector2(100, 0);
            Vector2 enemyVerAdd = new Vector2(0, 100);

            // Creatures sit in rows of four, 100 pixels apart both ways; each row's first slot (1,
            // 5, 9, 13) is placed below the previous row's first slot, and the rest step right
            // from it.
            this.enemyPosition[1] = startPosition + new Vector2(60, 120);

            this.enemyPosition[2] = enemyPosition[1] + enemyHorAdd;
            this.enemyPosition[3] = enemyPosition[2] + enemyHorAdd;
            this.enemyPosition[4] = enemyPosition[3] + enemyHorAdd;
            this.enemyPosition[5] = enemyPosition[1] + enemyVerAdd;

            this.enemyPosition[6] = enemyPosition[5] + enemyHorAdd;
            this.enemyPosition[7] = enemyPosition[6] + enemyHorAdd;
            this.enemyPosition[8] = enemyPosition[7] + enemyHorAdd;
            this.enemyPosition[9] = enemyPosition[5] + enemyVerAdd;

            this.enemyPosition[10] = enemyPosition[9] + enemyHorAdd;
            this.enemyPosition[11] = enemyPosition[10] + enemyHorAdd;
            this.enemyPosition[12] = enemyPosition[11] + enemyHorAdd;
            this.enemyPosition[13] = enemyPosition[9] + enemyVerAdd;

            this.enemyPosition[14] = enemyPosition[13] + enemyHorAdd;
            this.enemyPosition[15] = enemyPosition[14] + enemyHorAdd;
            this.enemyPosition[16] = enemyPosition[15] + enemyHorAdd;

            // Load enemy sprites
            this.LoadEnemy("A", 1);
            // Slots 1 to 13 take lettered monsters and 14 to 16 the bosses; the slot number is the
            // number DrawCreatures looks up in CreatureUnlocks.
            this.LoadEnemy("B", 2);
            this.LoadEnemy("C", 3);
            this.LoadEnemy("D", 4);

            this.LoadEnemy("E", 5);
            this.LoadEnemy("F", 6);
            this.LoadEnemy("G", 7);
            this.LoadEnemy("H", 8);

            this.LoadEnemy("I", 9);
            this.LoadEnemy("J", 10);
            this.LoadEnemy("K", 11);
            this.LoadEnemy("L", 12);

            this.LoadEnemy("M", 13);
            this.LoadEnemy("BossA", 14);
            this.LoadEnemy("BossB", 15);
            this.LoadEnemy("BossC", 16);

            // Set position to data overlays
            this.dataScreenPosition = position + new Vector2(0, 100);

            // The detail overlay sits 230 pixels right of the second file column and 100 below the
            // safe-area top, and is shared by both sections; on a 1280-wide viewport its X is 140
            // + 20 + 230 + 230 = 620.
            this.dataScreenPosition.X = this.borderPosition[6].X + 230;

            // Set position to background
            this.backgroundPosition = new Rectangle(viewport.TitleSafeArea.X, viewport.TitleSafeArea.Y,
                viewport.TitleSafeArea.Width, viewport.TitleSafeArea.Height);

            // Set the position to back button
            this.backPosition = position + new Vector2(150, viewport.TitleSafeArea.Height - 60);

            // Set position to stat outline
            this.statoutlinePosition = new Rectangle((int)position.X, (int)backPosition.Y - 100,
                viewport.TitleSafeArea.Width, 80);


            // Check what levels are currently unlocked
            if (PlayerStatHolder.PlayerStatistics != null)
            {
                // Without player statistics, PositionLocked keeps its current value, 0 on a new
                // screen, and CreatureUnlocks is not set.
                this.PositionLocked = PlayerStatHolder.PlayerStatistics.SecretUnlocks.Count;

                CreatureUnlocks = PlayerStatHolder.PlayerStatistics.EnemyUnlocks;

            }

            // The files section opens on the last unlocked entry, or on 0 when none is unlocked.
            PositionSelected = this.PositionLocked;
            if (PositionLocked > 0)
            {
                string pathToTexture = string.Format("Overlays/SecretFiles/SecretFileDatabase{0}", PositionSelected);

                this.dataScreenTexture = this.content.Load<Texture2D>(pathToTexture);
            }

            // The creature overlay starts on creature 1 whether or not it is unlocked;
            // DrawCreatures decides whether it is shown.
            this.creatureScreenTexture = content.Load<Texture2D>("Overlays/CreatureFiles/CreatureFile1");
            CreatureSelected = 1;
        }


        /// <summary>
        /// Lets the game screen draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // All four channels scale with TransitionAlpha, e.g. 0.5 gives 127 each after the byte
            // cast truncates 127.5, so every element fades together during transitions.
            Color clTransition = new Color();
            clTransition.R = (Byte)((255) * TransitionAlpha);
            clTransition.G = (Byte)((255) * TransitionAlpha);
            clTransition.B = (Byte)((255) * TransitionAlpha);
            clTransition.A = (Byte)((255) * TransitionAlpha);

            spriteBatch.Begin();

            // Draw the background

            spriteBatch.Draw(backgroundTexture, backgroundPosition, clTransition);

            // Draw the header
            spriteBatch.Draw(this.backTexture, this.backPosition, clTransition);

            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Exit Database", this.backPosition +
                new Vector2(this.backTexture.Width + 5, 5), clTransition, 2);

            spriteBatch.Draw(this.nextTexture, this.nextPosition, clTransition);
            spriteBatch.Draw(this.previousTexture, this.previousPosition, clTransition);

            // Only the visible section's header and content are drawn; the back and shoulder
            // buttons appear in both.
            if (this.ShowingCreatures)
            {
                spriteBatch.Draw(this.databaseCreaturesTexture, this.databaseNamePosition, clTransition);


                DrawCreatures(spriteBatch, gameTime, clTransition);
            }
            else
            {
                spriteBatch.Draw(this.databaseFilesTexture, this.databaseNamePosition, clTransition);

                DrawFiles(spriteBatch, clTransition);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws the Files section of the Database
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="clTransition"></param>
        public void DrawFiles(SpriteBatch spriteBatch, Color clTransition)
        {
            // Clamps again before drawing; with nothing unlocked this sets the selection to 0, so
            // no border is highlighted.
            if (PositionSelected > PositionLocked)
            {
                PositionSelected = PositionLocked;
            }

            // Generate borders
            for (int i = 1; i < 11; ++i)
            {
                // Decide the type of border that will be drawn
                if (PositionSelected == i)
                {
                    spriteBatch.Draw(this.borderSelectedTexture, this.borderPosition[i], clTransition);
                }
                else
                {
                    // Unselected borders beyond the unlocked count use the locked image, and only
                    // unlocked entries get a label.
                    if (i <= PositionLocked)
                    {
                        spriteBatch.Draw(this.borderTexture, this.borderPosition[i], clTransition);
                    }
                    else
                    {
                        spriteBatch.Draw(this.borderLockedTexture, this.borderPosition[i], clTransition);
                    }
                }

                if (i <= PositionLocked)
                {
                    spriteBatch.DrawString(Fonts.StatMenuFont, buttonText[i - 1], borderPosition[i] +
                        new Vector2(30, 25), clTransition);
                }
            }

            // Draw the overlay for the file screen
            if (PositionLocked == 0)
            {
                spriteBatch.Draw(dataScreenLockedTexture, this.dataScreenPosition, clTransition);
            }
            else
            {
                spriteBatch.Draw(dataScreenTexture, this.dataScreenPosition, clTransition);
            }
        }

        /// <summary>
        /// Draws each creature slot with its border and animated sprite, puts the locked image over
        /// any slot not in CreatureUnlocks, then draws the detail overlay for the selection.
        /// </summary>
        public void DrawCreatures(SpriteBatch spriteBatch, GameTime gameTime, Color clTransition)
        {
            // Draw the enemy borders
            for (byte i = 1; i < 17; ++i)
            {
                // Decide the type of border that will be drawn
                if (CreatureSelected == i)
                {
                    spriteBatch.Draw(this.borderCreatureSelectedTexture, this.enemyPosition[i], clTransition);
                }
                else
                {
                    spriteBatch.Draw(this.borderCreatureTexture, this.enemyPosition[i], clTransition);
                }

                // Draw the enemy sprites
                Vector2 enemyDrawPos = this.enemyPosition[i] + new Vector2(40, 72);

                // The sprite is drawn 40 right and 72 down from the border corner, mirrored, for
                // locked creatures too, so the locked image is drawn on top of it.
                enemySprites[i].Draw(gameTime, spriteBatch, enemyDrawPos, SpriteEffects.FlipHorizontally, clTransition);

                // The loop counter is a byte, so Contains matches the byte list directly; a null
                // list counts as nothing unlocked.
                if (CreatureUnlocks == null || !CreatureUnlocks.Contains(i))
                {
                    spriteBatch.Draw(borderCreatureLocked, this.enemyPosition[i], clTransition);
                }
            }

            // The overlay follows the unlock state rather than what was last loaded, so a locked
            // selection shows the not-found image.
            if (CreatureUnlocks == null || !CreatureUnlocks.Contains((byte)CreatureSelected))
            {
                spriteBatch.Draw(this.creatureScreenLockedTexture, this.dataScreenPosition, clTransition);
            }
            else
            {
                spriteBatch.Draw(this.creatureScreenTexture, this.dataScreenPosition, clTransition);
            }
        }
    }
}
