/*
 * Drives one challenge run from start to finish through the menus. It enters Challenge from Play
 * Game, confirms the message box, picks the third challenge and shoots the level-52 boss until the
 * exit. It then checks the file the save device writes and the times the challenge screen shows.
 * Leaving with Escape must bring back the story player, so a distinctive world is saved beforehand
 * and checked at the end.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Platformer;
using Xunit;

namespace GrandTheftFroot.Tests
{
    /// <summary>
    /// Challenge mode: Play Game, Challenge, a challenge run on the set character, its times saved and shown.
    /// </summary>
    public class ChallengeTests
    {
        [Fact]
        public void AChallengeRunIsTimedSavedAndShownAndTheMenuGetsTheStoryPlayerBack()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                PlayerStatHolder.PlayerStatistics.PlayerWorld = 9;
                // The world is saved, not only set, so that the story stats on disk hold world 9,
                // the value checked after leaving challenge mode.
                PlayerStatHolder.PlayerStatistics.SaveStats();
                game.Press(Keys.Enter);
                game.UntilActive<PlayGameMenuScreen>();
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.UntilActive<MessageBoxScreen>();
                game.Press(Keys.Enter);
                game.UntilActive<PlayerChallengeScreen>(60);
                Assert.True(PlayerStatHolder.PlayerStatistics.ChallengeModeActive);

                // "Bossed Around": the giant slug, fought with the set character's blaster.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.UntilActive<GameplayScreen>(60);
                Assert.Equal(52, game.Screen<GameplayScreen>().LevelNumber);
                game.Walk(3);
                game.Press(Keys.Right, 1);
                game.ShootUntil(() => game.Level.ReachedExit, 120);
                double taken = PlayerStatHolder.PlayerStatistics.TotalTimeTaken;

                game.UntilActive<PlayerChallengeScreen>(60);
                // SaveAsync writes on a background task, and File.ReadAllLines does not wait for
                // pending saves as the device's own Load does. The test therefore waits for IsBusy
                // to clear before reading the file.
                game.Until(() => !PlayerStatHolder.SaveDevice.IsBusy);
                string[] saved = File.ReadAllLines(Path.Combine(game.SaveFolder, "GrandTheftFroot", "ChallengeMode3"));
                // Assert.Equal rounds both values to three decimal places before comparing them.
                Assert.Equal(taken, double.Parse(saved[0], CultureInfo.InvariantCulture), 3);
                Assert.Equal("0", saved[1]);
                Assert.Equal(saved[0], saved[2]);

                // The screen shows the saved times once the third challenge is chosen again.
                PlayerChallengeScreen challenges = game.Screen<PlayerChallengeScreen>();
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                TimeSpan time = TimeSpan.FromSeconds(taken);
                // For a time of 75.4 s, Minutes 1 and Seconds 15 give "01:15'". Only the start of
                // each shown field is checked.
                string shown = string.Format("{0:D2}:{1:D2}'", time.Minutes, time.Seconds);
                Assert.StartsWith(shown, (string)typeof(PlayerChallengeScreen).GetField("BestTimeTaken", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(challenges));
                Assert.StartsWith(shown, (string)typeof(PlayerChallengeScreen).GetField("TotalTimeTaken", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(challenges));

                // Back to the main menu with the story player's saved stats, untouched by the challenge.
                game.Press(Keys.Escape);
                game.UntilActive<MainMenuScreen>(60);
                Assert.False(PlayerStatHolder.PlayerStatistics.ChallengeModeActive);
                Assert.Equal(9, PlayerStatHolder.PlayerStatistics.PlayerWorld);
            }
        }
    }
}
