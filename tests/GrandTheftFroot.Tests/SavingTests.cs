/*
 * Checks what the save device keeps between runs. One test changes the options and stats in one
 * GameDriver, waits until the device is idle and starts a second GameDriver on the same folder to
 * read them back. SelectDevice picks a PlayerSaveDevice on a fresh temporary data folder and puts
 * it in PlayerStatHolder, which the other two tests then save through directly. Those tests cover
 * challenge mode, which keeps its times but not the story stats, and loading options when no
 * options file exists.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using EasyStorage;
using Platformer;
using Xunit;

namespace GrandTheftFroot.Tests
{
    public class SavingTests
    {
        [Fact]
        public void OptionsAndStatsSavedInOneRunAreReadBackAfterARestart()
        {
            string saveFolder;
            using (GameDriver game = new GameDriver())
            {
                // The folder is kept so the second game can start on the same saved files.
                saveFolder = game.SaveFolder;
                game.StartToMainMenu();
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.UntilActive<OptionsMenuScreen>();
                // Two Lefts take sound from 10 to 8, and Escape saves the options.
                game.Press(Keys.Left);
                game.Press(Keys.Left);
                game.Press(Keys.Escape);

                PlayerStats stats = PlayerStatHolder.PlayerStatistics;
                stats.Coins = 42;
                stats.PlayerWorld = 6;
                stats.SecretUnlocks.Add(3);
                stats.EnemyUnlocks.Add(14);
                stats.SaveStats();
                stats.SaveUnlocks();
                stats.SaveEnemyUnlocks();
                // All the saves run on the device. The first game is disposed only once it is
                // idle, so the second run finds every file written.
                game.Until(() => !PlayerStatHolder.SaveDevice.IsBusy);
            }

            using (GameDriver game = new GameDriver(saveFolder))
            {
                game.StartToMainMenu();
                Assert.Equal(8, PlayerStatHolder.SoundVolume);
                Assert.Equal(42, PlayerStatHolder.PlayerStatistics.Coins);
                Assert.Equal(6, PlayerStatHolder.PlayerStatistics.PlayerWorld);
                Assert.Equal(new[] { 3 }, PlayerStatHolder.PlayerStatistics.SecretUnlocks);
                // Secret unlocks are ints and enemy unlocks are bytes, so each is compared against
                // an array of its own element type.
                Assert.Equal(new byte[] { 14 }, PlayerStatHolder.PlayerStatistics.EnemyUnlocks);
            }
        }

        /// <summary>
        /// A save device selected the way PressStartScreen selects it, on a fresh folder.
        /// </summary>
        static SaveDevice SelectDevice()
        {
            // XDG_DATA_HOME is pointed at a new temporary folder so the device starts with no
            // saved files.
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("gtf-save").FullName);
            PlayerSaveDevice device = new PlayerSaveDevice(PlayerIndex.One);
            bool selected = false;
            device.PromptForDevice();
            // The handler is added after PromptForDevice but is still called, because the
            // selection only happens during the Update that follows.
            device.DeviceSelected += delegate { selected = true; };
            device.Update(new GameTime());
            Assert.True(selected);
            // PlayerStats saves and loads through the static holder, so the chosen device is put
            // there.
            PlayerStatHolder.SaveDevice = device;
            return device;
        }

        [Fact]
        public void ChallengeModeSavesItsTimesButNotTheStory()
        {
            SelectDevice();
            PlayerStats stats = new PlayerStats();
            stats.SetChallengeStats();
            stats.Coins = 99;
            // The stats are in challenge mode, so this save leaves no coins for a new PlayerStats
            // to read: it starts at 0.
            stats.SaveStats();

            stats.TotalTimeTaken = 50;
            // The second argument is the health-pack count. The later run, at 20 seconds with 0
            // packs, is what comes back as the last run, and 20 is also the best of 50 and 20.
            stats.SaveChallenge(2, 1);
            stats.TotalTimeTaken = 20;
            stats.SaveChallenge(2, 0);

            PlayerStats reloaded = new PlayerStats();
            Assert.Equal(0, reloaded.Coins);

            // Challenge mode is switched on before loading. Level 3 was never saved, so loading it
            // returns false.
            reloaded.ChallengeModeActive = true;
            double last, best;
            int healthPacks;
            Assert.True(reloaded.LoadChallenge(2, out last, out healthPacks, out best));
            Assert.Equal(20, last);
            Assert.Equal(0, healthPacks);
            Assert.Equal(20, best);
            Assert.False(reloaded.LoadChallenge(3, out last, out healthPacks, out best));
        }

        [Fact]
        public void OptionsStayAsTheyAreWithoutAnOptionsFile()
        {
            SelectDevice();
            // With no Options file yet, loading leaves the value set by hand.
            PlayerStatHolder.SoundVolume = 4;
            PlayerStatHolder.LoadOptions();
            Assert.Equal(4, PlayerStatHolder.SoundVolume);

            // Once the options are saved, loading puts back the saved 4 over the 7.
            PlayerStatHolder.SaveOptions();
            PlayerStatHolder.SoundVolume = 7;
            PlayerStatHolder.LoadOptions();
            Assert.Equal(4, PlayerStatHolder.SoundVolume);
        }
    }
}
