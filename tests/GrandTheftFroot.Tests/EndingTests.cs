/*
 * Starts the escape level straight after a won processor fight, with all ten or only nine secret
 * files unlocked, and follows the screens that end the game. With all ten, walking to the exit
 * passes through the final secret screen and moves the world to 46. With nine, the ending movie
 * and its splash still follow while the world stays at 45.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Platformer;
using Xunit;

namespace GrandTheftFroot.Tests
{
    /// <summary>
    /// The escape level after the froot processor, and the ending that follows it, in the full game.
    /// </summary>
    public class EndingTests
    {
        /// <summary>
        /// Starts the escape level as the froot processor's level does when it is won.
        /// </summary>
        static void StartEscape(GameDriver game, int secretFiles)
        {
            Guide.IsTrialMode = false;
            game.StartToMainMenu();
            PlayerStatHolder.PlayerStatistics.PlayerWorld = 45;
            // Take keeps the first secretFiles ids of the ten listed: 10 unlocks all of them, and
            // 9 leaves out 53.
            PlayerStatHolder.PlayerStatistics.SecretUnlocks.AddRange(new[] { 3, 10, 13, 17, 22, 27, 32, 38, 42, 53 }.Take(secretFiles));
            // The same screen BossTests waits for after the processor: level 45 in world 5.
            LoadingScreen.Load(game.ScreenManager, true, PlayerIndex.One, new GameplayScreen(5, 45, false, false, false));
            game.UntilActive<GameplayScreen>(60);
        }

        [Fact]
        public void EscapingLeadsThroughTheMovieTheFinalSecretAndTheRatingBackToTheMainMenu()
        {
            using (GameDriver game = new GameDriver())
            {
                StartEscape(game, 10);
                game.Press(Keys.Enter);
                game.Walk(17);
                Assert.True(game.Level.ReachedExit);

                game.UntilActive<EndingMovieScreen>(60);
                Assert.Equal(46, PlayerStatHolder.PlayerStatistics.PlayerWorld);
                game.Press(Keys.Enter);
                game.UntilActive<FinalSecretScreen>(60);
                game.Press(Keys.Enter);
                game.UntilActive<EndingSplashScreen>(60);
                game.Press(Keys.Enter);
                game.UntilActive<RateGameScreen>(60);
                game.Press(Keys.Enter);
                game.UntilActive<MainMenuScreen>(60);
            }
        }

        [Fact]
        public void DyingInTheCollapseStillEndsTheGameAndWithoutAllSecretsSkipsTheFinalSecret()
        {
            using (GameDriver game = new GameDriver())
            {
                StartEscape(game, 9);
                game.Seconds(12);
                Assert.True(game.Level.Player.IsAlive);
                // No key is pressed during the twelve seconds, yet the ending movie must be active
                // within five more seconds.
                game.UntilActive<EndingMovieScreen>(5);

                // The movie ends by itself.
                game.UntilActive<EndingSplashScreen>(60);
                // The world stays at 45 here, unlike the 46 reached when walking to the exit.
                Assert.Equal(45, PlayerStatHolder.PlayerStatistics.PlayerWorld);
            }
        }
    }
}
