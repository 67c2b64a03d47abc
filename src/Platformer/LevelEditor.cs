using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;

namespace Platformer
{
    /// <summary>
    /// Edits the three tile grids of a Level through a cursor kept in pixel coordinates. Each cell
    /// index is the cursor position divided by the tile size.
    /// </summary>
    class LevelEditor
    {
        /// <summary>
        /// Grid bounds in cells. The cursor is clamped to them, and the full-grid scans in
        /// RemovePlayersandExits and GetLevelDimensions cover exactly this area, so the level
        /// arrays must be at least this large.
        /// </summary>
        public const int MaximumWidth = 400;
        public const int MaximumHeight = 200;

        //A bunch of textures for loading stuff
        Texture2D editorRectangle;

        //A reference to the level we're editing
        Level level;

        //Tiles we have selected to build with. We will start
        //off as dirt.
        TileType selectedTile;

        //Selected background tile
        BackTileType selectedBackTile;

        //Selected foreground tile
        ForegroundTileType selectedForeTile;

        //Arrays for the display names of each tile
        string[] tileNames;
        string[] backTileNames;
        string[] foreTileNames;

        //The position of our current cursor
        Vector2 position;

        //Has anything on our level changed since saving?
        bool levelDirty;

        public Level Level
        {
            get { return level; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Sets up the level editor
        /// </summary>
        public LevelEditor(Level level)
        {
            //Set our level variable
            this.level = level;

            //Initialize our position
            position = new Vector2(0, 0);

            //Initialize our selected tiles
            selectedTile = TileType.Dirt;
            selectedBackTile = BackTileType.BackDirt;
            selectedForeTile = ForegroundTileType.Grate;

            //Fill the name lists used to cycle through the tiles
            tileNames = Enum.GetNames(typeof(TileType));
            backTileNames = Enum.GetNames(typeof(BackTileType));
            foreTileNames = Enum.GetNames(typeof(ForegroundTileType));

            //Load content for our level editor
            LoadContent();
        }

        public void LoadContent()
        {
            //Load the position rectangle
            editorRectangle = Level.Content.Load<Texture2D>("Sprites/LevelEditor/Rectangle");
        }

        //Don't allow multiple player or exit tiles
        public void RemovePlayersandExits(TileType typeToRemove)
        {
            //Loop through the entire level, and if there's a tile matching the inputted type, then remove it
            for (int x = 0; x < LevelEditor.MaximumWidth; ++x)
                for (int y = 0; y < LevelEditor.MaximumHeight; ++y)
                {
                    // Scans every cell, so each placement of a player start or exit costs 400 ×
                    // 200 = 80,000 comparisons.
                    if (level.normalLevel[x, y] == (ushort)typeToRemove)
                    {
                        // '!' is the empty marker: CheckUnderCursor treats it as no tile, and
                        // SaveLevel writes it unchanged.
                        level.normalLevel[x, y] = '!';
                    }
                }
        }

        /// <summary>
        /// Handles input for the level editor
        /// </summary>
        public void HandleInput(InputState input)
        {
            //Move the cursor
            if (input == null)
                throw new ArgumentNullException("input");

            // Held keys are read straight from the keyboard state. The arrows, Space, both Ctrl
            // keys, Left Alt and End act on every frame they are down, while W/A/S/D, Delete, F1,
            // F2 and the selection keys act once per press through IsNewKeyPress.
            KeyboardState keyboardState = Keyboard.GetState();
            PlayerIndex playerIndex;

            //If W or UpArrow, cursor up
            if (input.IsNewKeyPress(Keys.W, null, out playerIndex) || keyboardState.IsKeyDown(Keys.Up))
            {
                // The cursor moves in whole tiles, so X and Y stay multiples of the tile size and
                // the floor division below gives exact cell indices.
                if (position.Y > 0)
                    position.Y -= Tile.Height;
            }

            //If S or DownArrow, cursor down
            if (input.IsNewKeyPress(Keys.S, null, out playerIndex) || keyboardState.IsKeyDown(Keys.Down))
            {
                // Allows at most row MaximumHeight - 1. With a 32-pixel tile the lowest cursor Y
                // would be 199 × 32 = 6368.
                if (position.Y < (MaximumHeight - 1) * Tile.Height)
                    position.Y += Tile.Height;
            }

            //If A or LeftArrow, cursor left
            if (input.IsNewKeyPress(Keys.A, null, out playerIndex) || keyboardState.IsKeyDown(Keys.Left))
            {
                if (position.X > 0)
                    position.X -= Tile.Width;
            }

            //If D or RightArrow, cursor right
            if (input.IsNewKeyPress(Keys.D, null, out playerIndex) || keyboardState.IsKeyDown(Keys.Right))
            {
                // Same clamp for columns: the last reachable cell is column MaximumWidth - 1.
                if (position.X < (MaximumWidth - 1) * Tile.Width)
                    position.X += Tile.Width;
            }

            //Get Current Tile Position
            int levelX = (int)Math.Floor(position.X / Tile.Width);
            int levelY = (int)Math.Floor(position.Y / Tile.Height);
            
            //If Space Bar is pressed, add selected (current) tile at current cursor position
            if (keyboardState.IsKeyDown (Keys.Space))
            {
                //First we check to see if the tile we are selecting is a player. Only one player is allowed
                //at a time (otherwise what spawn position would the marker assign??)
                if (selectedTile == TileType.Player1Start || selectedTile == TileType.Exit)
                    RemovePlayersandExits(selectedTile);

                //Add the current selected tile
                level.AddTile(selectedTile, levelX, levelY);

                //Mark the player spawn in the level so it shows up 
                //in the editor
                if (selectedTile == TileType.Player1Start)
                    level.normalLevel[levelX, levelY] = '/';

                //Finally we say that the level we are editing has more data in or has been modified
                //when saving this should be false again
                levelDirty = true;
            }

            //If L-Ctrl is pressed, add selected back tile at current cursor position
            if (keyboardState.IsKeyDown(Keys.LeftControl))
            {
                // Left Ctrl adds and Right Ctrl deletes through the same AddBackTile call. Only
                // the last flag differs, and the selected back tile is passed in both cases.
                level.AddBackTile(selectedBackTile, levelX, levelY, false);
                levelDirty = true;
            }

            //If R-Ctrl is pressed, delete the selected background tile
            if (keyboardState.IsKeyDown(Keys.RightControl))
            {
                level.AddBackTile(selectedBackTile, levelX, levelY, true);
                levelDirty = true;
            }

            //If Alt is pressed, add selected foreground tile at current cursor position
            if (keyboardState.IsKeyDown(Keys.LeftAlt))
            {
                level.AddForeTile(selectedForeTile, levelX, levelY, false);
                levelDirty = true;
            }

            //If the Delete Key is pressed, delete the tile the cursor is currently at
            if (input.IsNewKeyPress(Keys.Delete, null, out playerIndex))
            {
                // Delete acts once per press, while End repeats every frame it is held. Both clear
                // the cell through RemoveTile.
                level.RemoveTile(levelX, levelY);
                levelDirty = true;
            }

            //Same as above but this is for a laptop
            if(keyboardState.IsKeyDown(Keys.End))
            {
                level.RemoveTile(levelX, levelY);
                levelDirty = true;
            }

            //The next two sections give us the ability to save our files.

            //If F1 is pressed, save level to the normal file
            if (input.IsNewKeyPress(Keys.F1, null, out playerIndex))
                SaveLevel(false);

            //If F2 is pressed, save the level to the 1000.bin backup file
            if (input.IsNewKeyPress(Keys.F2, null, out playerIndex))
                SaveLevel(true);

            //These next three handle selecting tiles in the editor.
            //There should be a single, better way of doing this, but i a m  l a z y 

            //When the ] key is pressed we will flip through the next few tiles 
            //in the list sof available tiles
            if (input.IsNewKeyPress(Keys.OemCloseBrackets, null, out playerIndex))
            {
                // The selection keys cycle through the enum names: ] and [ for normal tiles, P and
                // O for background tiles, and = forward only for foreground tiles.
                string currentTile = selectedTile.ToString();
                int i = 0;
                while (currentTile != tileNames[i])
                    i++;
                i++;

                // Stepping past the last name wraps to the first. With five names, index 4 becomes
                // 5 and is reset to 0.
                if (i == tileNames.Length)
                    i = 0;

                selectedTile = (TileType) Enum.Parse(typeof(TileType), tileNames[i]);
            }

            if (input.IsNewKeyPress(Keys.P, null, out playerIndex))
            {
                string currentBackTile = selectedBackTile.ToString();
                int i = 0;
                while (currentBackTile != backTileNames[i])
                    i++;
                i++;

                if (i == backTileNames.Length)
                    i = 0;

                selectedBackTile = (BackTileType)Enum.Parse(typeof(BackTileType), backTileNames[i]);
                                
            }

            if (input.IsNewKeyPress(Keys.OemPlus, null, out playerIndex))
            {
                string currentForeTile = selectedForeTile.ToString();
                int i = 0;
                while (currentForeTile != foreTileNames[i])
                    i++;
                i++;

                if (i == foreTileNames.Length)
                    i = 0;

                selectedForeTile = (ForegroundTileType)Enum.Parse(typeof(ForegroundTileType), foreTileNames[i]);
                
            }


            //Same as above except it pushes the list backward
            if (input.IsNewKeyPress(Keys.OemOpenBrackets, null, out playerIndex))
            {
                string currentTile = selectedTile.ToString();
                // Searches from the end; stepping before index 0 wraps to the last name.
                int i = tileNames.Length - 1;
                while (currentTile != tileNames[i])
                    i--;
                i--;
                if (i < 0)
                    i = tileNames.Length - 1;

                selectedTile = (TileType) Enum.Parse(typeof(TileType), tileNames[i]);
            }

            if (input.IsNewKeyPress(Keys.O, null, out playerIndex))
            {
                string currentBackTile = selectedBackTile.ToString();
                int i = backTileNames.Length - 1;
                while (currentBackTile != backTileNames[i])
                    i--;
                i--;
                if (i < 0)
                    i = backTileNames.Length - 1;

                selectedBackTile = (BackTileType)Enum.Parse(typeof(BackTileType),backTileNames[i]);
            }

        }

        //Checks for tiles at the current cursor position and displays them, semi-helpful. 
        private bool CheckUnderCursor(int levelX, int levelY)
        {
            // Only 0 (never set) and '!' count as empty. Any other character, including the '/'
            // spawn marker, counts as an occupied cell.
            bool retVal = true;
            if ((level.normalLevel[levelX, levelY] == 0) ||
                (level.normalLevel[levelX, levelY] == '!'))
                retVal = false;
            return retVal;
        }

        //Gets the level dimensions every time the level is saved. 
        private Vector2 GetLevelDimensions()
        {
            // The saved size is the highest occupied column and row plus one, measured from cell
            // (0, 0), so leading empty rows and columns are kept. A single tile at (5, 2) gives 6
            // × 3, and an empty level still gives 1 × 1.
            int LevelWidth = 0, LevelHeight = 0;
            for (int x = 0; x < MaximumWidth; x++)
            {
                for (int y = 0; y < MaximumHeight; y++)
                {
                    if (CheckUnderCursor(x, y))
                    {
                        if (x > LevelWidth)
                            LevelWidth = x;
                        if (y > LevelHeight)
                            LevelHeight = y;
                    }
                }
            }

            return new Vector2(LevelWidth + 1, LevelHeight + 1);
        }

        //Basically just writes the level to a file with a new name... with some semi-workaround checks
        private void SaveLevel(bool bBackup)
        {
            levelDirty = false;
            // Dimensions come from the normal layer alone, so background and foreground tiles
            // outside that box are not written.
            Vector2 LevelDimensions = GetLevelDimensions();
            // Both targets are fixed absolute paths; F1 and F2 only choose between them.
            string fileName = "C:\\Users\\RalmeRia\\Documents\\Game Levels\\LevelHolder.bin";
            if (bBackup)//Hard Coded backup save file
                fileName = "C:\\Users\\RalmeRia\\Documents\\Visual Studio 2010\\Projects\\Platformer_4_0\\Platformer\\Content\\Levels\\1000.bin";
            // FileMode.Create replaces any existing file of the same name.
            FileStream writeFile = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            using (StreamWriter writer = new StreamWriter(writeFile))
            {
                //1 Write Original Level
                for (int y = 0; y < LevelDimensions.Y; y++)
                {
                    // File layout: the normal rows, a "[background]" line, the background rows, a
                    // "[foreground]" line, then the foreground rows. Each block is Y rows of X
                    // characters.
                    string LevelRow = string.Empty;
                    for (int x = 0; x < LevelDimensions.X; x++)
                    {
                        char c = level.normalLevel[x, y];
                        if (c == 0) //Empty tiles are written as '!'
                            c = '!';

                        LevelRow += c;
                    }
                    //Write out this row
                    writer.WriteLine(LevelRow);
                }
                
                //Write out the background layout
                writer.WriteLine("[background]");
                for (int y = 0; y < LevelDimensions.Y; y++)
                {
                    string BackLevelRow = string.Empty;
                    for (int x = 0; x < LevelDimensions.X; x++)
                    {
                        char c = level.backgroundLevel[x, y];
                        // Empty background cells are written as '.', not '!' as in the other two
                        // layers.
                        if (c == 0)
                            c = '.';

                        BackLevelRow += c;
                    }
                    //Write out this row
                    writer.WriteLine(BackLevelRow);
                }

                //Write the foreground layout
                writer.WriteLine("[foreground]");
                for (int y = 0; y < LevelDimensions.Y; y++)
                {
                    string ForeLevelRow = string.Empty;
                    for (int x = 0; x < LevelDimensions.X; x++)
                    {
                        char c = level.foregroundLevel[x, y];
                        //Empty and special marker tiles are written as '!'
                        if (c == 0 || c == '$' || c == '%' || c == '#')
                            c = '!';

                        ForeLevelRow += c;
                    }
                    //Write out this row
                    writer.WriteLine(ForeLevelRow);
                }
            }

            // Disposing the StreamWriter already closed this stream, so closing it again has no
            // effect.
            writeFile.Close();
        }

        /// <summary>
        /// Draws the editor
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draw assumes the caller has already begun spriteBatch, unlike DrawHud, which begins
            // and ends its own batch.
            Color color = Color.Black;

            //Get the current tile X and Y
            int currentTileX = (int)Math.Floor(position.X / Tile.Width);
            int currentTileY = (int)Math.Floor(position.Y / Tile.Height);

            //If the tile that the cursor is in has a tile in it
            //then set the color to white. Otherwise, make it black
            if (CheckUnderCursor(currentTileX, currentTileY))
                color = Color.White;

            //Draw our current place marker
            spriteBatch.Draw(editorRectangle, position, color);
        }

        //Performed after the level editor draw. This ONLY deals with the heads-up-display for the level editor
        public void DrawHud(SpriteBatch batch)
        {
            // Begin throws if a batch is already open, so DrawHud must be called after the main
            // sprite batch has ended.
            batch.Begin();

            Vector2 HudOrigin = new Vector2(50, 20);
            
            //Get the current tile X and Y
            int currentTileX = (int)Math.Floor(position.X / Tile.Width);
            int currentTileY = (int)Math.Floor(position.Y / Tile.Height);

            // Coordinates are shown 1-based: cell (0, 0) appears as "1, 1".
            string hudText = String.Format("Position(X,Y): {0}, {1}\n" +
                "Normal tile selected: {2}\n" +
                "Background tile selected: {3}\n" +
                "Foreground tile selected: {4}\n" +
                "Total coins: {5}",
                currentTileX + 1, currentTileY + 1,
                selectedTile.ToString(), selectedBackTile.ToString(), selectedForeTile.ToString(), level.TotalCoinValue);
            if (levelDirty) hudText += "\n\nLevel modified but not saved.";

            Fonts.DrawShadowedString(batch, Fonts.CaptionFont, hudText, HudOrigin, Color.Yellow, 1);

            // The raw characters are cast straight to the enums. Any character that is not the
            // value of a defined member prints as a number.
            TileType currentTile = (TileType)level.normalLevel[currentTileX, currentTileY];
            BackTileType currentBackTile = (BackTileType)level.backgroundLevel[currentTileX, currentTileY];
            ForegroundTileType currentForeTile = (ForegroundTileType)level.foregroundLevel[currentTileX, currentTileY];

            string cursorText = String.Format("Cursor information\n" +
                "Normal tile: {0}\n" +
                "Background tile: {1}\n" +
                "Foreground tile: {2}",
                currentTile.ToString(), currentBackTile.ToString(), currentForeTile.ToString());
            
            // The cursor block sits 450 pixels to the right of the main HUD text.
            Fonts.DrawShadowedString(batch, Fonts.CaptionFont, cursorText, HudOrigin + new Vector2(450,  0), Color.Yellow, 1);

            batch.End();
        }
    }
}
