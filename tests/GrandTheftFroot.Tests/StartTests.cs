using System.Linq;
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
    }
}
