/*
 * Runs whole levels through GameDriver. Each level is built from short rows of tile characters
 * with LevelText, then the game is stepped a set number of updates while keys are held or
 * released. The tests check the loader's errors, the exit that opens only after the fruit is
 * taken, an enemy's death and removal, and the escape level's timer. PlayerStatHolder is static,
 * so each test puts a fresh PlayerStats there before it loads a level. Update counts are written
 * as seconds times 30.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Platformer;
using Xunit;

namespace GrandTheftFroot.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// A level file: the main tiles, then blank background and foreground sections of the same size.
        /// </summary>
        internal static string LevelText(params string[] rows)
        {
            string background = "", foreground = "";
            foreach (string row in rows)
            {
                background += new string('.', row.Length) + "\n";
                foreground += new string('!', row.Length) + "\n";
            }
            return string.Join("\n", rows) + "\n[background]\n" + background + "[foreground]\n" + foreground;
        }

        [Fact]
        public void LevelFilesAreCheckedWhenTheyLoad()
        {
            using (GameDriver game = new GameDriver())
            {
                // PlayerStatHolder is shared by every test, so a fresh PlayerStats is put in
                // before any level loads.
                PlayerStatHolder.PlayerStatistics = new PlayerStats();

                // The third row has two characters where the others have three. The exception type
                // is not pinned, so ThrowsAny is used and only the message is checked.
                Assert.Contains("length of line", Assert.ThrowsAny<Exception>(() => game.LoadLevel(LevelText("/!\"", "???", "??"))).Message);
                Assert.Contains("Unsupported tile type character", Assert.Throws<NotSupportedException>(() => game.LoadLevel(LevelText("/Ж\"", "???"))).Message);
                // Going by these messages, '/' is the starting point and '"' is the exit: "!!\""
                // has no '/', "//\"" has two, "/!!" has no '"', and "/\"\"" has two.
                Assert.Equal("A level must have a starting point.", Assert.Throws<NotSupportedException>(() => game.LoadLevel(LevelText("!!\"", "???"))).Message);
                Assert.Equal("A level may only have one starting point.", Assert.Throws<NotSupportedException>(() => game.LoadLevel(LevelText("//\"", "???"))).Message);
                Assert.Equal("A level must have an exit or a boss.", Assert.Throws<NotSupportedException>(() => game.LoadLevel(LevelText("/!!", "???"))).Message);
                Assert.Equal("A level may only have one exit.", Assert.Throws<NotSupportedException>(() => game.LoadLevel(LevelText("/\"\"", "???"))).Message);

                // Width counts the characters of a row and height counts the main rows only, so
                // the background and foreground sections add nothing: 3 by 2 here.
                Level level = game.LoadLevel(LevelText("/!\"", "???"));
                Assert.Equal(3, level.Width);
                Assert.Equal(2, level.Height);
            }
        }

        [Fact]
        public void TheExitOpensOnlyWhenEveryFruitIsCollected()
        {
            using (GameDriver game = new GameDriver())
            {
                PlayerStatHolder.PlayerStatistics = new PlayerStats();
                // The '#' on the top row is the fruit, '/' and '"' sit at the two ends of the
                // third row, and the bottom row of '?' is the floor the player walks along.
                Level level = game.LoadLevel(LevelText(
                    "!!!#!!",
                    "!!!!!!",
                    "/!!!!\"",
                    "??????"));

                // Along the floor the fruit stays out of reach, and the exit stays shut.
                game.Hold(Keys.Right);
                // Holding Right for 90 updates carries the player to the exit column, yet
                // ReachedExit stays false because no fruit has been taken.
                game.PlayLevel(level, 90);
                Assert.Equal(0, level.FruitCollected);
                Assert.False(level.ReachedExit);

                // Back under the fruit, jump for it, and the exit lets the player out.
                game.Release(Keys.Right);
                game.Hold(Keys.Left);
                // The walk left is stepped one update at a time, so it stops as soon as X is no
                // more than 140, the spot the jump below starts from.
                while (level.Player.Position.X > 140)
                    game.PlayLevel(level, 1);
                game.Release(Keys.Left);
                // Ten idle updates let the player come to rest before the jump, and the 40 after
                // it give time to land.
                game.PlayLevel(level, 10);
                game.Hold(Keys.Space);
                game.PlayLevel(level, 20);
                game.Release(Keys.Space);
                game.PlayLevel(level, 40);
                Assert.Equal(1, level.FruitCollected);

                game.Hold(Keys.Right);
                game.PlayLevel(level, 90);
                Assert.True(level.ReachedExit);
            }
        }
    
        [Fact]
        public void AnEnemyShotDeadDiesFlashesAndIsRemoved()
        {
            using (GameDriver game = new GameDriver())
            {
                PlayerStatHolder.PlayerStatistics = new PlayerStats();
                PlayerStatHolder.PlayerStatistics.BlasterType = PlayerStats.BlasterTypeEnum.Basic;
                PlayerStatHolder.ControllingPlayerHolder = PlayerIndex.One;
                Level level = game.LoadLevel(LevelText("/!!!!!'!\"", "?????????"));
                // The enemy list is private, so it is read by reflection. The cast needs the field
                // to be a List<Enemy>. The test keeps this same list object, so it later sees the
                // enemy removed from it.
                List<Enemy> enemies = (List<Enemy>)typeof(Level).GetField("enemies", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(level);
                Enemy enemy = enemies.Single();

                // Each pass taps RightControl for two updates and lets go for four, so every pass
                // is a new press. The limit of 100 passes means a shot that never kills ends in a
                // failed assertion rather than a loop without end.
                for (int i = 0; i < 100 && enemy.IsAlive; i++)
                {
                    game.Hold(Keys.RightControl);
                    game.PlayLevel(level, 2);
                    game.Release(Keys.RightControl);
                    game.PlayLevel(level, 4);
                }
                Assert.False(enemy.IsAlive);

                // Two seconds dying and two flashing, and it is gone.
                game.PlayLevel(level, 3 * 30);
                // After three seconds the enemy is still in the list, inside its four seconds of
                // dying and flashing.
                Assert.Contains(enemy, enemies);
                // Five seconds after death it has been taken out of the list.
                game.PlayLevel(level, 2 * 30);
                Assert.Empty(enemies);
            }
        }

        [Fact]
        public void TheEscapeLevelKillsThePlayerWhenItsTimerRunsOut()
        {
            using (GameDriver game = new GameDriver())
            {
                PlayerStatHolder.PlayerStatistics = new PlayerStats();
                // The second argument is the level number. Level 45 is the escape level: the
                // player is still alive after 13 seconds and dead once a 14th has passed.
                Level escape = game.LoadLevel(LevelText("/!!\"", "????"), 45);
                game.PlayLevel(escape, 13 * 30);
                Assert.True(escape.Player.IsAlive);
                game.PlayLevel(escape, 30);
                Assert.False(escape.Player.IsAlive);

                // A level 50 player has three seconds less; other levels have no timer.
                PlayerStatHolder.PlayerStatistics.PlayerLevel = 50;
                escape = game.LoadLevel(LevelText("/!!\"", "????"), 45);
                game.PlayLevel(escape, 11 * 30);
                Assert.False(escape.Player.IsAlive);

                // Level 44 runs 15 seconds, past both timers, and the player lives.
                Level other = game.LoadLevel(LevelText("/!!\"", "????"), 44);
                game.PlayLevel(other, 15 * 30);
                Assert.True(other.Player.IsAlive);
            }
        }
    }
}
