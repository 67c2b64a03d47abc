/*
 * Shows one world's level map as a snaking path of numbered boxes. The player moves a pulsing
 * cursor over the unlocked boxes and starts the chosen level, goes back to the world map, or opens
 * the stats and database screens on top. The constructor turns the saved PlayerWorld progress into
 * a box index within this world. That index is both the starting cursor and the unlock frontier,
 * lockedPosition. HandleInput moves and clamps the cursor using per-box direction tables, and
 * LoadContent works out the layout from the viewport and texture sizes. Draw walks the same path
 * twice, in DrawConnectors for the joiners and then for the boxes and icons, so the two walks must
 * stay in step.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace Platformer
{
    class PlayerLevelSelectScreen : GameScreen
    {

        //Everything to do with the screen
        Texture2D backTexture;
        Vector2 backPosition;

        Texture2D selectTexture;
        Vector2 selectPosition;

        Texture2D statusTexture;
        Vector2 statusPosition;

        Texture2D databaseTexture;
        Vector2 databasePosition;

        Texture2D backgroundTexture;
        Rectangle backgroundPosition;

        Texture2D levelMapTexture;
        Rectangle levelMapPosition;

        /// <summary>
        /// Drop shadow rectangle for the map texture: offset down-right and enlarged by 5 pixels,
        /// then drawn darkened beneath the map.
        /// </summary>
        Rectangle levelMapPositionShadow;

        Texture2D levelBoxTexture;
        Texture2D bossBoxTexture;

        Texture2D levelBoxTextureBack;

        Texture2D greenTickTexture;
        Texture2D lockTexture;
        Texture2D unLockedTexture;

        Texture2D levelSelectionTexture;
        Texture2D levelConnectTexture;
        Texture2D levelConnectVertTexture;
        Texture2D mapCompassTexture;
        Vector2 mapCompassPosition;

        Texture2D worldNameTexture;
        Vector2 worldNamePosition;

        /// <summary>
        /// Top-left of the first box; Draw and DrawConnectors both step from here to place every
        /// other box and joiner.
        /// </summary>
        Vector2 startingBoxPosition;

        /// <summary>
        /// Direction tables use 1-based box numbers and list the boxes from which that direction
        /// leads to a neighbour on the path. On the top rows right and left step the index by +1
        /// and -1, but from box 6 on they reverse, because the middle row runs right to left.
        /// </summary>
        int[] rightMovement = new int[] { 1, 2, 3, 7, 8, 9, 11, 12, 13 };
        int[] leftMovement = new int[] { 2, 3, 4, 6, 7, 8, 12, 13, 14 };
        /// <summary>
        /// Up and down only list the boxes where the path turns at a row end: down goes 4 to 5, 5
        /// to 6 and 9 to 10, and up goes back the same way.
        /// </summary>
        int[] upMovement = new int[] { 5, 6, 10, 11 };
        int[] downMovement = new int[] { 4, 5, 9, 10 };

        /// <summary>
        /// World being shown, with 1 as the four-box world; it picks the title texture, the box
        /// count, whether a boss box is drawn and the global level number sent to gameplay.
        /// </summary>
        int worldNumber;

        //Positions
        int worldPosition;
        /// <summary>
        /// Zero-based index of the box under the cursor; HandleInput keeps it between 0 and both
        /// _totalLevels - 1 and lockedPosition.
        /// </summary>
        int levelPosition;
        /// <summary>
        /// Zero-based index of the furthest unlocked box: boxes below it are drawn as completed and
        /// boxes above it as locked, and the cursor can never pass it.
        /// </summary>
        int lockedPosition;

        /// <summary>
        /// Box count for this world; it stays 10 for the constructor's range check and is then
        /// lowered to 4 for world 1.
        /// </summary>
        int _totalLevels;

        /// <summary>
        /// Content manager owned by this screen, created on first LoadContent and emptied in
        /// UnloadContent, so these textures are released with the screen rather than with the
        /// game's shared manager.
        /// </summary>
        ContentManager content;
       

        public PlayerLevelSelectScreen(int nWorld)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);

            _totalLevels = 10;  //Change if more levels are made

            worldPosition = 0;  //What world set heading off with

            worldNumber = nWorld;  //What world reference to load

            if (nWorld > 1) 
            {
                // Level numbers are global across worlds: world 1 owns the first four and each
                // later world ten more, so world 2 starts after 4, world 3 after 14 and world 4
                // after 24.
                worldPosition = 4 + ((worldNumber - 2) * _totalLevels);  //The start level becomes different for different worlds
            }

            // Worked example: PlayerWorld 7 in world 2 gives 7 - 4 - 1 = 2, the third box.
            levelPosition = (PlayerStatHolder.PlayerStatistics.PlayerWorld - worldPosition) - 1;   //The level within the world
            // Both start equal, so the cursor opens on the newest unlocked level. lockedPosition
            // keeps the unclamped value, so a player who is past this world sees every box ticked.
            lockedPosition = levelPosition;     //until final updates, locked levels dictated by the current level

            //Mostly here for debugging, will crash if past world

            if (nWorld == 1 && levelPosition > 3)
            {
                // World 1 only has boxes 0 to 3. For example, PlayerWorld 6 gives 5, so the cursor
                // starts on box 0 while lockedPosition stays 5 and all four boxes show ticks.
                levelPosition = 0;
            }
            else if (levelPosition >= _totalLevels)
            {
                // Same reset for later worlds once progress runs past their ten boxes.
                levelPosition = 0;
            }

            //Final offset so that the 4 training ground levels can stay consistent with endings, they reference at 5

            if (worldNumber == 1) 
            {
                 // Lowered only after the range checks above, which compare against 3 in world 1
                 // and 10 elsewhere.
                 _totalLevels = 4;
            }

        }

       

        public override void HandleInput(InputState input)
        {
            //The first two allow you to head off and play the level
            //Head back to the map
            //Pull out Status
            //Or pull out Database

            PlayerIndex playerIndex = PlayerIndex.One;


            // Select starts the highlighted level. The four action branches exclude each other, so
            // one press triggers one action, but the cursor movement below still runs in the same
            // pass.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {

                // Turns the box index back into the global level number, the inverse of the
                // constructor's formula: world 2, box 2 gives 4 + 2 + 1 = 7.
                int offSetPosition = worldPosition + levelPosition + 1;

                // The fourth argument is true only when this world is not yet in WorldsLoaded. The
                // GameplayScreen flag is true when the chosen box is not the frontier, which,
                // given the clamps, means an already completed box.
                LoadingScreen.Load(ScreenManager, true, playerIndex,
                    !PlayerStatHolder.PlayerStatistics.WorldsLoaded.Contains(worldNumber), new GameplayScreen(worldNumber, offSetPosition, lockedPosition != levelPosition, false, false));
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {

                // Cancel replaces this screen with the world map, passing false where Select
                // passes true.
                LoadingScreen.Load(ScreenManager, false, playerIndex, 
                     new PlayerMapScreen());
            }
            else if ((input.IsNewButtonPress(Buttons.Y, null, out playerIndex)
                   || input.IsNewKeyPress(Keys.S, null, out playerIndex)) 
                )
            {
                // Status and database screens are pushed on top instead of replacing this one and
                // accept input from any player, so closing them returns here.
                ScreenManager.AddScreen(new PlayerStatusScreen(true), playerIndex);
            }
            else if ((input.IsNewButtonPress(Buttons.X, null, out playerIndex)
                    || input.IsNewKeyPress(Keys.X, null, out playerIndex))
                )
            {
                ScreenManager.AddScreen(new PlayerDatabaseScreen(), playerIndex);
            }

            //Move around on the map depending on level and controller input
            //Current function movement.getting(index) = shift by x amount
            //Made into a userlevelposition for easier readablity
            //Also make sure keyboard input doesn't move too far

            int userLevelPosition = levelPosition + 1;
            // Example: on box 9, right is allowed and 9 is not below 6, so the cursor steps back
            // to box 8, which sits to its right on the reversed row.
            if (input.IsMenuRight(ControllingPlayer) && rightMovement.Contains(userLevelPosition))
            {
                int value = userLevelPosition < 6 ? 1 : -1;
                levelPosition += value;
            }
            if(input.IsMenuLeft(ControllingPlayer) && leftMovement.Contains(userLevelPosition))
            {
                int value = userLevelPosition < 6 ? -1 : 1;
                levelPosition += value;

            }
            // Down and up always move by one along the path, because the path itself turns
            // downward at the row ends listed in those tables.
            if(input.IsMenuDown(ControllingPlayer) && downMovement.Contains(userLevelPosition))
            {
                levelPosition += 1;
            }
            if(input.IsMenuUp(ControllingPlayer) && upMovement.Contains(userLevelPosition))
            {
                levelPosition -= 1;
            }

            // Clamp order matters. The range clamp catches moves off the end, such as down from
            // box 4 in the four-box world, and the clamp to lockedPosition runs last so that no
            // move can land on a locked box.
            if (levelPosition < 0)
                levelPosition = 0;
            if (levelPosition > _totalLevels - 1)
                levelPosition = _totalLevels - 1;
            if (levelPosition > lockedPosition)
                levelPosition = lockedPosition;
           

        }

        /// <summary>
        /// Loads the textures and works out every fixed position from the viewport and texture
        /// sizes, so Draw only has to step between them.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>("Menus/Maps/LevelSelect_Background");
            levelMapTexture = content.Load<Texture2D>("Menus/Maps/LevelSelect_Map");

            backTexture = content.Load<Texture2D>("Menus/Buttons/BButton");
            selectTexture = content.Load<Texture2D>("Menus/Buttons/AButton");
            statusTexture = content.Load<Texture2D>("Menus/Buttons/YButton");
            databaseTexture = content.Load<Texture2D>("Menus/Buttons/XButton");

            levelBoxTexture = content.Load<Texture2D>("Menus/Parts/LevelBox");
            levelBoxTextureBack = content.Load<Texture2D>("Menus/Parts/LevelBoxDark");
            bossBoxTexture = content.Load<Texture2D>("Menus/Parts/LevelBoxBoss");

            greenTickTexture = content.Load<Texture2D>("Menus/Parts/GreenTick");
            lockTexture = content.Load<Texture2D>("Menus/Parts/Locked");
            unLockedTexture = content.Load<Texture2D>("Menus/Parts/Unlocked");

            levelSelectionTexture = content.Load<Texture2D>("Menus/Parts/LevelSelection");
            levelConnectTexture = content.Load<Texture2D>("Menus/Parts/LevelConnect");
            levelConnectVertTexture = content.Load<Texture2D>("Menus/Parts/LevelConnectVert");
            mapCompassTexture = content.Load<Texture2D>("Menus/Parts/MapCompass");

            // Any world number other than 1 to 4 falls through to the last title.
            string worldName = "Menus/Titles/";
            if (worldNumber == 1)
            {
                worldName += "Training Grounds";
            }
            else if (worldNumber == 2)
            {
                worldName += "Mountain Pass";
            }
            else if (worldNumber == 3)
            {
                worldName += "Storage Facility";
            }
            else if (worldNumber == 4)
            {
                worldName += "Volcano Pass";
            }
            else
                worldName += "Processing Plant";

            worldNameTexture = content.Load<Texture2D>(worldName);

			Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 screenOffset = new Vector2(viewport.TitleSafeArea.X, viewport.TitleSafeArea.Y);

            // The background fills the whole viewport, while the map and the buttons are laid out
            // inside the title safe area.
            backgroundPosition = new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height);
            levelMapPosition = new Rectangle(viewport.TitleSafeArea.X, viewport.TitleSafeArea.Y, viewport.TitleSafeArea.Width, viewport.TitleSafeArea.Height);
            levelMapPositionShadow = new Rectangle(viewport.TitleSafeArea.X + 5, viewport.TitleSafeArea.Y + 5, viewport.TitleSafeArea.Width + 5, viewport.TitleSafeArea.Height + 5);
            // The world title sits 100 pixels in from the map's right edge and two title heights
            // up from its bottom.
            worldNamePosition = new Vector2(levelMapPosition.Right - worldNameTexture.Width - 100
                , levelMapPosition.Bottom - worldNameTexture.Height * 2);

            // Button icons go at bottom-left for back, bottom-right for select, bottom-centre for
            // status and top-centre for database; Draw places their labels relative to these.
            backPosition = screenOffset + new Vector2(150, viewport.TitleSafeArea.Height - 50);
            selectPosition = screenOffset +
                new Vector2(viewport.TitleSafeArea.Width - 200, viewport.TitleSafeArea.Height - 50);
            statusPosition = screenOffset +
                new Vector2(viewport.TitleSafeArea.Width / 2, viewport.TitleSafeArea.Height - 50);
            databasePosition = screenOffset + 
                new Vector2(viewport.TitleSafeArea.Width / 2, 5);

            // Row count used for the vertical centring below; world 1 uses 0, so only the
            // connector term offsets its single row.
            int heightInBoxes = 7; 

            if (worldNumber == 1)
            {
                heightInBoxes = 0;
            }

            //Use a generic value for both boxes, should work if uniform size? Wish I could use arrays for this D8
            float boxWidth = (levelBoxTexture.Width * 4 + levelConnectTexture.Width * 3) / 2;
            // Half of the grid's size, four boxes and three joiners across, so the first box can
            // be placed that far left of the centre. For example, 64-pixel boxes and 32-pixel
            // joiners give (256 + 96) / 2 = 176.
            float boxHeight = (levelBoxTexture.Height * heightInBoxes + levelConnectVertTexture.Height * 4) / 2;

            //Set first box to centre easily later, including bit for shop
            startingBoxPosition = screenOffset + new Vector2((viewport.TitleSafeArea.Width / 2) - (boxWidth)
                ,(viewport.TitleSafeArea.Height / 2) - (boxHeight) + databaseTexture.Height);

            // The compass sits at the map's top-left corner.
            mapCompassPosition = new Vector2(levelMapPosition.Left
                ,levelMapPosition.Top);

            // Progress is saved every time this screen loads its content, as long as stats exist.
            if (PlayerStatHolder.PlayerStatistics != null)
            {
                PlayerStatHolder.PlayerStatistics.SaveStats();
            }

        }

        public override void UnloadContent()
        {
            // Releases every texture loaded through this screen's own manager.
            content.Unload();
        }



        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Color clTransition;
            clTransition = new Color();
            // Every channel, alpha included, scales with TransitionAlpha, so the whole screen
            // fades together; for example, TransitionAlpha 0.5 gives 127 on each channel.
            clTransition.R = (byte)(255f * TransitionAlpha);
            clTransition.G = (byte)(255f * TransitionAlpha);
            clTransition.B = (byte)(255f * TransitionAlpha);
            clTransition.A = (byte)(255f * TransitionAlpha);

            Color clShadow;
            clShadow = new Color();
            // The shadow tint is near-black, 25 of 255, with the same fading alpha.
            clShadow.R = (byte)(25f * TransitionAlpha);
            clShadow.G = (byte)(25f * TransitionAlpha);
            clShadow.B = (byte)(25f * TransitionAlpha);
            clShadow.A = (byte)(255f * TransitionAlpha);

            spriteBatch.Begin();

            spriteBatch.Draw(backgroundTexture, backgroundPosition
                , clTransition);
            spriteBatch.Draw(levelMapTexture, levelMapPositionShadow
                , clShadow);
            spriteBatch.Draw(levelMapTexture, levelMapPosition
                , clTransition);

            spriteBatch.Draw(backTexture, backPosition, 
                   clTransition);
            spriteBatch.Draw(selectTexture, selectPosition, 
                   clTransition);
            spriteBatch.Draw(statusTexture, statusPosition,
                   clTransition);
            spriteBatch.Draw(databaseTexture, databasePosition,
                   clTransition);

            // "Map" sits to the right of the back icon. The other labels are moved left of their
            // icons by a measured string width plus 2 pixels, and all labels are moved 5 pixels
            // down.
            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Map", backPosition + new Vector2(backTexture.Width + 5, 5), clTransition, 2);
            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Enter", selectPosition - new Vector2(Fonts.ButtonNamesFont.MeasureString("Select").X + 2, -5), clTransition, 2);
            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Stats", statusPosition - new Vector2(Fonts.ButtonNamesFont.MeasureString("Stats").X + 2, -5), clTransition, 2);
            Fonts.DrawShadowedString(spriteBatch, Fonts.ButtonNamesFont, "Database", databasePosition - new Vector2(Fonts.ButtonNamesFont.MeasureString("Database").X + 2, -5), clTransition, 2);

            //You can't multiple missing components multiple times, so outside loop required
            Vector2 boxPosition = startingBoxPosition;
            // Step sizes between neighbouring boxes: one box plus one joiner, across or down.
            int textureWidthAdd = levelBoxTexture.Width + levelConnectTexture.Width;
            int textureHeightAdd = levelBoxTexture.Height + levelConnectVertTexture.Height;

            //Loop for the map

            DrawConnectors(spriteBatch, boxPosition, textureWidthAdd, textureHeightAdd, clTransition);
            
            // Walks the path: boxes 0 to 3 go right, 4 and 5 drop down at the right end, 5 to 8 go
            // left, and 9 drops below 8. The stepping at the end of this loop must match
            // DrawConnectors.
            for (int levels = 0; levels < _totalLevels; levels++)
            {
                //Selected level effect
                double seconds = gameTime.TotalGameTime.TotalSeconds;
                // Sine plus one ranges from 0 to 2, so the selected box scales between 1 and 1.5
                // about once a second.
                float pulsate = (float)Math.Sin(seconds * 6) + 1;
                float scale = 1 + pulsate * 0.25f;

                // Half of the extra size is taken off the position so the enlarged box grows
                // evenly around its slot; for example, a 64-pixel box at scale 1.5 moves 16 pixels
                // up-left and covers 96 pixels.
                float width = levelBoxTexture.Width * (scale - 1f) / 2;
                float height = levelBoxTexture.Height * (scale - 1f) / 2;

                Vector2 biggerBoxPosition = boxPosition - new Vector2(width, height);

                // The last box is drawn as the boss box in every world except world 1.
                bool bossBox = (worldNumber > 1) && (levels == _totalLevels - 1);

                if (levels != levelPosition)
                {
                    // A dark copy 5 pixels down-right serves as the shadow and is drawn first so
                    // the box covers it.
                    spriteBatch.Draw(levelBoxTextureBack, boxPosition + new Vector2(5, 5), clTransition);

                    spriteBatch.Draw(bossBox ? bossBoxTexture : levelBoxTexture, boxPosition, clTransition);
                }
                else
                {
                    spriteBatch.Draw(levelBoxTextureBack, biggerBoxPosition + new Vector2(5, 5), null, clTransition, 0,
                        new Vector2(0, 0), scale, SpriteEffects.None, 0);

                    spriteBatch.Draw(bossBox ? bossBoxTexture : levelBoxTexture, biggerBoxPosition, null, clTransition, 0,
                        new Vector2(0, 0), scale, SpriteEffects.None, 0);
                }

                // The number is printed 1-based, the same numbering the direction tables use.
                string levelNumber = string.Format("{0}", levels + 1);

                if (levels != levelPosition)
                    Fonts.DrawShadowedString(spriteBatch, Fonts.StatMenuFont, levelNumber, boxPosition, clTransition, 2);
                else
                    Fonts.DrawShadowedString(spriteBatch, Fonts.StatMenuFont, levelNumber, biggerBoxPosition, clTransition, 2, scale);

                //Select what texture to use for player information
                //Completed
                if (levels < lockedPosition)
                {
                    // Status icon: a tick below lockedPosition for completed boxes, the unlocked
                    // icon at it, and a lock above it.
                    if (levels != levelPosition)
                    {
                        spriteBatch.Draw(greenTickTexture,
                        boxPosition + new Vector2(10, -greenTickTexture.Height / 2), clTransition);
                    }
                    else
                    {
                        // The selected tick keeps its bottom edge and horizontal centre where the
                        // unscaled tick has them, so it grows upward and outward: half the growth
                        // is taken off x and all of it off y.
                        float tickWidth = greenTickTexture.Width * (scale - 1.0f) / 2;
                        float tickHeight = greenTickTexture.Height * (scale - 1.0f);

                        Vector2 biggerTickPosition = boxPosition - new Vector2(tickWidth, tickHeight);


                        spriteBatch.Draw(greenTickTexture,
                        biggerTickPosition + new Vector2(10, -greenTickTexture.Height / 2), null, clTransition, 0,
                        new Vector2(0, 0), scale, SpriteEffects.None, 0);
                    }
                }
                //Locked
                else if (levels > lockedPosition)
                {
                    if(levels != levelPosition)
                    {
                        spriteBatch.Draw(lockTexture,
                       boxPosition + new Vector2(lockTexture.Width / 2, -lockTexture.Height / 2), clTransition);
                    }
                    else
                    {
                        // Same anchoring as the tick: the horizontal centre and bottom edge stay
                        // fixed while the lock is scaled.
                        float lockWidth = lockTexture.Width * (scale - 1.0f) / 2;
                        float lockHeight = lockTexture.Height * (scale - 1.0f);

                        Vector2 biggerLockPosition = boxPosition - new Vector2(lockWidth, lockHeight);


                        spriteBatch.Draw(lockTexture,
                        biggerLockPosition + new Vector2(lockTexture.Width / 2, -lockTexture.Height / 2), null, clTransition, 0,
                        new Vector2(0, 0), scale, SpriteEffects.None, 0);
                    }

                }
                else if(levels == lockedPosition)
                {
                    if (levels != levelPosition)
                    {
                        spriteBatch.Draw(unLockedTexture, 
                      boxPosition + new Vector2(unLockedTexture.Width / 2, -unLockedTexture.Height / 2), clTransition);
                    }
                    else
                    {
                        // Same anchoring again for the unlocked icon on the frontier box.
                        float offSet = unLockedTexture.Width * (scale - 1.0f) / 2;
                        float offSetY = unLockedTexture.Height * (scale - 1.0f);

                        Vector2 biggerOffSetPosition = boxPosition - new Vector2(offSet, offSetY);
                        spriteBatch.Draw(unLockedTexture,
                      biggerOffSetPosition + new Vector2(unLockedTexture.Width / 2, -unLockedTexture.Height / 2), null, clTransition, 0,
                        new Vector2(0, 0), scale, SpriteEffects.None, 0);
                    }
                }
              
                    

                //Move hover selection to offset box
                if(levels == levelPosition)
                {
                    // The selection frame is drawn unscaled at the box's normal slot, after the
                    // box and icons so it sits on top of them.
                    spriteBatch.Draw(levelSelectionTexture, boxPosition + new Vector2(-10, -5), clTransition);
                }

                //Literally hard coded because no other easy way
                //Make offSet better by just including class object in level storage
                //Number minus position and that is the level offSet (- 1 if Read not necessary)
                //Can't ref levels because it resets the function and therefore position to 'zero'
                //Honestly can do away with all the "Draw or Not" calcs once the index is set, but it works

                if (levels == 3 || levels == 4 || levels == 8 || levels == 9)
                {
                    // After boxes 3, 4, 8 and 9 the path steps down a row instead of across.
                    boxPosition += new Vector2(0, textureHeightAdd);

                    //Alter direction starting from 4
                    if (levels == 4 || levels == 9)
                    {
                        // After boxes 4 and 9 the horizontal step flips sign, so the next row runs
                        // the other way: box 5 sits under 4 at the right end, and boxes 6 to 8
                        // step left.
                        textureWidthAdd *= -1;
                    }
                }
                else
                {
                    // Otherwise move one box and joiner along the row in the current direction.
                    boxPosition += new Vector2(textureWidthAdd, 0);
                }
            }

            //Draw these after the map, as it draws over them
            spriteBatch.Draw(mapCompassTexture, mapCompassPosition, clTransition);
            spriteBatch.Draw(worldNameTexture, worldNamePosition, clTransition);

            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws one joiner per gap between consecutive boxes by repeating Draw's walk from the
        /// same start. Vector2 and int are passed by value, so stepping boxPosition and
        /// textureWidthAdd here leaves Draw's values unchanged. It runs before the boxes are drawn,
        /// so the boxes overlap the joiner ends.
        /// </summary>
        void DrawConnectors(SpriteBatch spriteBatch, Vector2 boxPosition, int textureWidthAdd, int textureHeightAdd, Color clTransition)
        {
            //Setup for connecting joiners

            for (int levels = 0; levels < _totalLevels - 1; levels++)
            {
                //Special case for the boss for non training world levels
                if(levels == 8)
                {
                    // Vertical joiner below box 8 down to the box under it; box 8 also gets a
                    // horizontal joiner from the else branch below.
                    spriteBatch.Draw(levelConnectVertTexture,
                                boxPosition + new Vector2((levelBoxTexture.Width / 2) - (levelConnectVertTexture.Width / 2), levelBoxTexture.Height), clTransition);
                }

                //Connectors have to be drawn first; or else overlayed images for selections and positions
                if (levels == 3 || levels == 4 || levels == 9)
                {
                    //Just keep the correct joins for the training world
                    if (worldNumber != 1)
                    {
                        //Need to offSet connector for vertical lines and transition direction
                        spriteBatch.Draw(levelConnectVertTexture,
                            boxPosition + new Vector2((levelBoxTexture.Width / 2) - (levelConnectVertTexture.Width / 2), levelBoxTexture.Height), clTransition);
                    }
                }
                else
                {
                    // Each horizontal joiner is drawn to the right of its box. On the reversed row
                    // the gap to the right of box 5 lies outside the grid, so it is skipped; boxes
                    // 6, 7 and 8 draw the gaps to their right, linking back to 5, 6 and 7.
                    if(levels != 5 && levels != 13)
                        spriteBatch.Draw(levelConnectTexture, boxPosition + new Vector2(levelBoxTexture.Width, levelBoxTexture.Height / 2), clTransition);
                }



                //Just reuse the same increments outside the loop instead of drawing them inside
                if (levels == 3 || levels == 4 || levels == 8 || levels == 9)
                {
                    // Same stepping as in Draw; changing one walk without the other puts the
                    // joiners out of line with the boxes.
                    boxPosition += new Vector2(0, textureHeightAdd);

                    //Alter direction starting from 4
                    if (levels == 4 || levels == 9)
                    {
                        textureWidthAdd *= -1;
                    }
                }
                else
                {
                    boxPosition += new Vector2(textureWidthAdd, 0);
                }

            }
        }
    }
}
