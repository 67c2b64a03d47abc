/*
 * Checks the main menu's jobs through GameDriver key presses and PlayerStatHolder's static
 * settings. Main menu entries are reached by counting Down presses from Play Game. The options
 * screen is checked for slider and tick-box changes, the end stops of the sliders and the wrap of
 * its selection, and the file it saves. Other tests cover the database against hand-written unlock
 * files, the purchase and exit entries with and without the trial, the 400-second trial prompt,
 * and signing out. Private screen fields are read by reflection to see which texture is shown.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Platformer;
using Xunit;

namespace GrandTheftFroot.Tests
{
    /// <summary>
    /// The jobs of the main menu: options, database, purchase and exit in the trial, the purchase box,
    /// sign-out. Main menu entries: Play Game, Database, Options, Purchase (trial only), Exit.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Reads a private field of any type through reflection. It throws if the field is missing
        /// or its value is not a T.
        /// </summary>
        static T Field<T>(object screen, string name)
        {
            return (T)screen.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        }

        [Fact]
        public void OptionsSlidersAndTickBoxChangeTheSettingsAndBackSavesThem()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                // Two Downs from Play Game reach Options, the third entry.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.UntilActive<OptionsMenuScreen>();

                // Sound starts at 10, so one Left gives 9. On the music row two Lefts take 8 to 6.
                // The last row is the vibration tick box, and Enter turns it off.
                game.Press(Keys.Left);
                game.Press(Keys.Down);
                game.Press(Keys.Left);
                game.Press(Keys.Left);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.Equal(9, PlayerStatHolder.SoundVolume);
                Assert.Equal(6, PlayerStatHolder.MusicVolume);
                // The media player volume is the music setting over ten, 6 giving 0.6, compared to
                // three decimal places.
                Assert.Equal(0.6f, MediaPlayer.Volume, 3);
                Assert.False(PlayerStatHolder.VibrationTurnedOn);

                game.Press(Keys.Escape);
                game.Until(() => game.Screen<OptionsMenuScreen>() == null);
                // Leaving the options starts a save. The file is read only once the save device is
                // no longer busy, or it could be absent or partly written.
                game.Until(() => !PlayerStatHolder.SaveDevice.IsBusy);
                string[] saved = File.ReadAllLines(Path.Combine(game.SaveFolder, "GrandTheftFroot", "Options"));
                // The Options file has one value per line: sound, music, then vibration.
                Assert.Equal(new[] { "9", "6", "False" }, saved);
            }
        }

        [Fact]
        public void SlidersStopAtTheirEndsAndTheSelectionWrapsAround()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.UntilActive<OptionsMenuScreen>();

                // Sound is already at its top of 10, so Right leaves it there.
                game.Press(Keys.Right);
                Assert.Equal(10, PlayerStatHolder.SoundVolume);

                // Up from the first entry reaches Back, the last one.
                game.Press(Keys.Up);
                game.Press(Keys.Enter);
                game.Until(() => game.Screen<OptionsMenuScreen>() == null);
                Assert.Equal(10, PlayerStatHolder.SoundVolume);
            }
        }

        [Fact]
        public void DatabaseShowsOnlyTheSavedUnlocks()
        {
            // The save folder is filled before the game starts, so the database opens with these
            // unlocks already loaded: one enemy entry and two secret entries.
            string saveFolder = Directory.CreateTempSubdirectory("gtf-save").FullName;
            Directory.CreateDirectory(Path.Combine(saveFolder, "GrandTheftFroot"));
            File.WriteAllLines(Path.Combine(saveFolder, "GrandTheftFroot", "EnemyUnlocks"), new[] { "2" });
            File.WriteAllLines(Path.Combine(saveFolder, "GrandTheftFroot", "SecretUnlocks"), new[] { "3", "7" });

            using (GameDriver game = new GameDriver(saveFolder))
            {
                game.StartToMainMenu();
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.UntilActive<PlayerDatabaseScreen>();
                PlayerDatabaseScreen database = game.Screen<PlayerDatabaseScreen>();

                // Creature 2 is unlocked, creature 3 is not: its file stays closed.
                game.Press(Keys.Right);
                // Texture2D.Name holds the asset name the texture was loaded under, so the test
                // can tell which creature file is shown.
                Assert.Equal("Overlays/CreatureFiles/CreatureFile2", Field<Texture2D>(database, "creatureScreenTexture").Name);
                // Creature 3 is not in the unlock file, so a second Right still shows creature 2.
                game.Press(Keys.Right);
                Assert.Equal("Overlays/CreatureFiles/CreatureFile2", Field<Texture2D>(database, "creatureScreenTexture").Name);

                // Two secret files are unlocked: the selection stops at the second.
                game.Press(Keys.PageDown);
                Assert.Equal("Overlays/SecretFiles/SecretFileDatabase2", Field<Texture2D>(database, "dataScreenTexture").Name);
                game.Press(Keys.Down);
                Assert.Equal("Overlays/SecretFiles/SecretFileDatabase2", Field<Texture2D>(database, "dataScreenTexture").Name);
                game.Press(Keys.Up);
                Assert.Equal("Overlays/SecretFiles/SecretFileDatabase1", Field<Texture2D>(database, "dataScreenTexture").Name);

                game.Press(Keys.Escape);
                game.Until(() => game.Screen<PlayerDatabaseScreen>() == null);
            }
        }

        [Fact]
        public void TrialPurchaseLeavesTheGameATrialAndExitAsksToBuyOrExit()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                // In the trial, three Downs reach Purchase, the fourth entry.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.Seconds(1);
                // A second later the game is still a trial and the main menu is on top again, so
                // the purchase made no change.
                Assert.True(Guide.IsTrialMode);
                Assert.IsType<MainMenuScreen>(game.Screens.Last());

                // One more Down reaches Exit. In the trial it opens an ExitMessageScreen rather
                // than leaving.
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.Until(() => game.Screen<ExitMessageScreen>() != null);
            }
        }

        [Fact]
        public void WithoutTheTrialPurchaseIsNotListedAndExitLeavesAtOnce()
        {
            using (GameDriver game = new GameDriver())
            {
                // With the trial off Purchase is not listed, so the same three Downs land on Exit.
                Guide.IsTrialMode = false;
                game.StartToMainMenu();
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.Seconds(1);
                // No ExitMessageScreen appears, and the game asks to exit at once.
                Assert.Null(game.Screen<ExitMessageScreen>());
                Assert.True(game.ExitRequested);
            }
        }

        [Fact]
        public void TheTrialAsksToBuyAfterFourHundredSecondsOfPlay()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                // After 380 seconds the main menu is still on top. Thirty more cross 400 seconds,
                // and a message box asking to buy is pushed over it.
                game.Seconds(380, 0.5);
                Assert.IsType<MainMenuScreen>(game.Screens.Last());
                game.Seconds(30, 0.5);
                MessageBoxScreen purchase = Assert.IsType<MessageBoxScreen>(game.Screens.Last());

                // Escape turns the offer down: the box goes and the game stays a trial.
                game.Press(Keys.Escape);
                game.Until(() => game.Screen<MessageBoxScreen>() == null);
                Assert.True(Guide.IsTrialMode);
            }
        }

        [Fact]
        public void SigningOutShowsSignedOutAndReturnsToPressStart()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                // The stats are already gone as soon as SignOut returns. The signed-out message
                // box follows on a later update, and accepting it returns to the press-start
                // screen.
                PlayerStatHolder.ProfileSignedIn.SignOut();
                Assert.Null(PlayerStatHolder.PlayerStatistics);
                game.UntilActive<MessageBoxScreen>();

                game.Press(Keys.Enter);
                game.Until(() => game.Screen<PressStartScreen>() != null);
            }
        }
    }
}
