/*
 * Plays through the world map and its side screens for a player part way through Mountain Pass.
 * The cursor positions are read from the screens' private fields. GameDriver sends single key
 * presses and waits until a given screen is on top or has gone. One test walks from the map to the
 * status screen, the database, the level select, a replayed level, the pause menu and back out to
 * the main menu. The other spends and resets level-up points on the status screen, checking the
 * results on the stats object in PlayerStatHolder.
 */
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Platformer;
using Xunit;

namespace GrandTheftFroot.Tests
{
    /// <summary>
    /// The world map, the level select and the status screen of a player part way through Mountain Pass.
    /// </summary>
    public class MapTests
    {
        /// <summary>
        /// Reads a private int field through reflection. If no such field exists, GetField returns
        /// null and the GetValue call throws. A field that is not an int makes the cast throw.
        /// </summary>
        static int Field(object screen, string name)
        {
            return (int)screen.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        }

        [Fact]
        public void TheMapLeadsToTheUnlockedLevelsStatusAndDatabaseAndStopsTheTrialAtMountainPass()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                StoryTests.OpenMap(game, 8);
                PlayerMapScreen map = game.Screen<PlayerMapScreen>();
                // Index 3 is the furthest world reached, and Right does not move past it. That is
                // where the trial stops.
                Assert.Equal(3, Field(map, "worldPosition"));
                game.Press(Keys.Right);
                Assert.Equal(3, Field(map, "worldPosition"));
                game.Press(Keys.Left);
                Assert.Equal(2, Field(map, "worldPosition"));
                game.Press(Keys.Right);

                // S opens the status screen and X the database. Each is closed with Escape and
                // waited out before the next key, so that key reaches the map again.
                game.Press(Keys.S);
                game.UntilActive<PlayerStatusScreen>();
                game.Press(Keys.Escape);
                game.Until(() => game.Screen<PlayerStatusScreen>() == null);
                game.Press(Keys.X);
                game.UntilActive<PlayerDatabaseScreen>();
                game.Press(Keys.Escape);
                game.Until(() => game.Screen<PlayerDatabaseScreen>() == null);

                // Mountain Pass: levels 5 to 7 are played, 8 is next, the rest are locked.
                game.Press(Keys.Enter);
                game.UntilActive<PlayerLevelSelectScreen>();
                PlayerLevelSelectScreen levels = game.Screen<PlayerLevelSelectScreen>();
                // The level select starts on level 8, the next unplayed level, at index 3 of the
                // world. Index 3 runs from level 5, so Left moves to index 2, which is level 7.
                Assert.Equal(3, Field(levels, "levelPosition"));
                game.Press(Keys.Right);
                Assert.Equal(3, Field(levels, "levelPosition"));
                game.Press(Keys.Left);
                Assert.Equal(2, Field(levels, "levelPosition"));

                game.Press(Keys.Enter);
                game.UntilActive<GameplayScreen>(60);
                GameplayScreen played = game.Screen<GameplayScreen>();
                Assert.Equal(7, played.LevelNumber);
                // Level 7 has already been played, so it starts in world replay.
                Assert.True(played.ReplayingWorld);

                // The pause menu stops the level; Resume goes on with it.
                game.Press(Keys.Escape);
                game.UntilActive<PauseMenuScreen>();
                // While the pause menu is on top the gameplay screen is inactive. Enter on the
                // first entry resumes it.
                Assert.False(played.IsActive);
                game.Press(Keys.Enter);
                game.Until(() => game.Screen<PauseMenuScreen>() == null && played.IsActive);

                // Leaving the level through the pause menu goes back to the map, and cancel to the main menu.
                game.Press(Keys.Escape);
                // The second pause entry asks for confirmation in a message box. Enter accepts it
                // and leads to the map, and Escape there goes on to the main menu.
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.UntilActive<MessageBoxScreen>();
                game.Press(Keys.Enter);
                game.UntilActive<PlayerMapScreen>();
                game.Press(Keys.Escape);
                game.UntilActive<MainMenuScreen>();
            }
        }

        [Fact]
        public void TheStatusScreenSpendsLevelUpPointsAndResetsThem()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                PlayerStats stats = PlayerStatHolder.PlayerStatistics;
                // Adding exactly the experience needed gives one level-up, and with it two points
                // to spend.
                stats.AddExperience(stats.ExperienceNeeded);
                StoryTests.OpenMap(game, 8);

                game.Press(Keys.S);
                game.UntilActive<PlayerStatusScreen>();
                // Right puts a point into health and Down moves to the weapon row. The first Right
                // there spends the last point, so the second Right changes nothing and
                // WeaponPoints ends at 1.
                game.Press(Keys.Right);
                game.Press(Keys.Down);
                game.Press(Keys.Right);
                game.Press(Keys.Right);
                game.Press(Keys.Enter);
                game.Until(() => game.Screen<PlayerStatusScreen>() == null);
                // The stats are read again from the holder, so the checks look at whatever object
                // the status screen left there.
                stats = PlayerStatHolder.PlayerStatistics;
                Assert.Equal(1, stats.HealthPoints);
                Assert.Equal(1, stats.WeaponPoints);
                Assert.False(stats.HasPoints());

                // X resets the points after a warning.
                game.Press(Keys.S);
                game.UntilActive<PlayerStatusScreen>();
                // X opens a warning box and Enter accepts it. Health goes back to 0 and both spent
                // points return to PointsToAllocate.
                game.Press(Keys.X);
                game.UntilActive<MessageBoxScreen>();
                game.Press(Keys.Enter);
                game.Until(() => game.Screen<MessageBoxScreen>() == null);
                Assert.Equal(0, PlayerStatHolder.PlayerStatistics.HealthPoints);
                Assert.Equal(2, PlayerStatHolder.PlayerStatistics.PointsToAllocate);
            }
        }
    }
}
