using System;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Platformer;
using Xunit;

namespace GrandTheftFroot.Tests
{
    /// <summary>
    /// The level editor, started from the main menu's last entry.
    /// </summary>
    public class EditorTests
    {
        [Fact]
        public void TheEditorPlacesTilesInTheThreeLayersAndSavesThemWithF1()
        {
            // The editor writes to its author's Windows path, which is a plain file name elsewhere.
            string saved = Path.Combine(Environment.CurrentDirectory, "C:\\Users\\RalmeRia\\Documents\\Game Levels\\LevelHolder.bin");
            // Deleted first so the file read below can only be the one F1 writes.
            File.Delete(saved);
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                // Up from the first main menu entry reaches the last one, the editor.
                game.Press(Keys.Up);
                game.Press(Keys.Enter);
                game.UntilActive<GameplayScreen>(60);
                Assert.True(game.Screen<GameplayScreen>().LevelEditorMode);
                Assert.Equal(1000, game.Screen<GameplayScreen>().LevelNumber);

                // Two cells right, one down; the tile after dirt is the dirt slope.
                game.Press(Keys.D);
                game.Press(Keys.D);
                game.Press(Keys.S);
                game.Press(Keys.OemCloseBrackets);
                // Space, Control and Alt place the chosen tile in the main, background and
                // foreground layers. Each is held for one frame only.
                game.Press(Keys.Space, 1);
                game.Press(Keys.LeftControl, 1);
                game.Press(Keys.LeftAlt, 1);
                game.Press(Keys.F1);

                string[] lines = File.ReadAllLines(saved);
                int background = Array.IndexOf(lines, "[background]");
                int foreground = Array.IndexOf(lines, "[foreground]");
                // The cursor starts at row 0, column 0, so the tile is at row 1, column 2. In the
                // other sections that row is two lines after the section header.
                Assert.Equal((char)TileType.DirtSlopeLeft, lines[1][2]);
                Assert.Equal((char)BackTileType.BackDirt, lines[background + 2][2]);
                Assert.Equal((char)ForegroundTileType.Grate, lines[foreground + 2][2]);
                // The background has as many rows as the main tiles. With its header at line h,
                // the foreground header is at 2h + 1.
                Assert.Equal(background, foreground - background - 1);

                // The pause menu leaves the editor.
                game.Press(Keys.Escape);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.UntilActive<MessageBoxScreen>();
                game.Press(Keys.Enter);
                game.UntilActive<PlayerMapScreen>(60);
            }
            // Removed again so a later run does not start from this level.
            File.Delete(saved);
        }
    }
}
