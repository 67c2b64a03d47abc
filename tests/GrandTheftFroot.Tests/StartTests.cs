/*
 * Start-up tests drive the game through a GameDriver. One follows launch through the splash
 * screens in order to the main menu, then checks the signed-in profile and the save device. The
 * other hides a font the game needs and runs the game's real entry point. A background thread
 * waits for the crash to be recorded and then closes the crash window.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Platformer;
using Xunit;

namespace GrandTheftFroot.Tests
{
    public class StartTests
    {
        [Fact]
        public void LaunchLeadsThroughTheSplashScreensAndSignInToTheMainMenu()
        {
            using (GameDriver game = new GameDriver())
            {
                // At launch the autosave splash is the only screen on the stack.
                Assert.IsType<AutosaveSplashScreen>(game.Screens.Single());
                game.Until(() => game.Screen<PresentsSplashScreen>() != null);
                game.Until(() => game.Screen<GTFSplashScreen>() != null);
                game.StartToMainMenu();

                Assert.NotNull(game.Screen<BackgroundScreen>());
                Assert.NotNull(PlayerStatHolder.ProfileSignedIn);
                Assert.True(PlayerStatHolder.SaveDevice.IsReady);
                Assert.Equal(1, PlayerStatHolder.PlayerStatistics.PlayerWorld);
            }
        }
    
        /// <summary>
        /// Only the leading type field is set; Size pads the struct to the 56 bytes SDL expects for
        /// an event.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 56)]
        struct SdlEvent
        {
            public uint Type;
        }

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_PushEvent(ref SdlEvent sdlEvent);

        [Fact]
        public void AnExceptionInTheGameBringsUpTheCrashScreen()
        {
            // A font the game loads at start-up is missing, so PlatformerGame throws.
            string font = Path.Combine(AppContext.BaseDirectory, "Content", "Fonts", "ButtonNames.xnb");
            File.Move(font, font + ".hidden");
            // Cleared first so the closer thread waits for this run's exception, not an earlier
            // one.
            CrashDebugGame.exception = null;
            GameDriver.ResetProcessState();

            // Close the crash screen's window once it is up.
            Thread closer = new Thread(() =>
            {
                while (CrashDebugGame.exception == null)
                    Thread.Sleep(100);
                // Gives the crash screen time to open its window before it is asked to quit.
                Thread.Sleep(2000);
                SdlEvent quit = new SdlEvent { Type = 0x100 };
                SDL_PushEvent(ref quit);
            });
            closer.Start();

            try
            {
                // Runs Main with no arguments and blocks until the crash window closes.
                typeof(PlatformerGame).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                // Restores the font even if the entry point throws, so later tests can load it.
                File.Move(font + ".hidden", font);
            }

            ContentLoadException crash = Assert.IsType<ContentLoadException>(CrashDebugGame.exception);
            Assert.Contains("Fonts/ButtonNames", crash.Message);
        }
    }
}
