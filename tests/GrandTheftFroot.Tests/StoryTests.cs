using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Platformer;
using Xunit;

namespace GrandTheftFroot.Tests
{
    /// <summary>
    /// The story: Play Game, Story, the trial notice and the intro movie lead into Training Grounds.
    /// </summary>
    public class StoryTests
    {
        /// <summary>
        /// From the main menu: Play Game, Story.
        /// </summary>
        internal static void StartStory(GameDriver game)
        {
            game.Press(Keys.Enter);
            game.Until(() => game.Screen<PlayGameMenuScreen>() != null && game.Screen<PlayGameMenuScreen>().IsActive);
            game.Press(Keys.Enter);
        }

        [Fact]
        public void StoryStartsWithTheTrialNoticeAndTheIntroMovieAndLaterGoesToTheMap()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                StartStory(game);
                game.Until(() => game.Screen<MessageBoxScreen>() != null && game.Screen<MessageBoxScreen>().IsActive);
                game.Press(Keys.Enter);
                game.Until(() => game.Screen<IntroMovieScreen>() != null && game.Screen<IntroMovieScreen>().IsActive);
                game.Press(Keys.Enter);
                game.Until(() => game.Screen<GameplayScreen>() != null && game.Screen<GameplayScreen>().IsActive, 60);
                Assert.Equal(1, game.Screen<GameplayScreen>().LevelNumber);
                Assert.Equal(1, game.Screen<GameplayScreen>().PlayerWorld);

                PlayerStatHolder.PlayerStatistics.PlayerWorld = 2;
                game.Press(Keys.Escape);
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.Until(() => game.Screen<MessageBoxScreen>() != null && game.Screen<MessageBoxScreen>().IsActive);
                game.Press(Keys.Enter);
                game.Until(() => game.Screen<PlayerMapScreen>() != null && game.Screen<PlayerMapScreen>().IsActive);
                game.Press(Keys.Escape);
                game.Until(() => game.Screen<MainMenuScreen>() != null && game.Screen<MainMenuScreen>().IsActive);

                game.Press(Keys.Enter);
                game.Until(() => game.Screen<PlayGameMenuScreen>() != null && game.Screen<PlayGameMenuScreen>().IsActive);
                game.Press(Keys.Enter);
                game.Until(() => game.Screen<PlayerMapScreen>() != null);
            }
        }

        [Fact]
        public void ALevelPlayedToItsExitLeadsToTheNextAndSavesTheProgress()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                StartStory(game);
                game.Until(() => game.Screen<MessageBoxScreen>() != null && game.Screen<MessageBoxScreen>().IsActive);
                game.Press(Keys.Enter);
                game.Until(() => game.Screen<IntroMovieScreen>() != null && game.Screen<IntroMovieScreen>().IsActive);
                game.Press(Keys.Enter);
                game.Until(() => game.Screen<GameplayScreen>() != null && game.Screen<GameplayScreen>().IsActive, 60);

                game.Walk(9);
                game.Jump(1, 12);
                game.Walk(14);
                game.Jump(1, 16);
                game.Walk(17);
                game.Jump(1, 20);
                game.Walk(25);
                game.Jump(0, 25);
                game.Walk(29);
                Assert.True(game.Level.ReachedExit);
                Assert.Equal(3, game.Level.FruitCollected);

                game.Until(() => game.Screen<GameplayScreen>() != null && game.Screen<GameplayScreen>().LevelNumber == 2
                    && game.Screen<GameplayScreen>().IsActive, 60);
                Assert.Equal(2, PlayerStatHolder.PlayerStatistics.PlayerWorld);

                // The level saves the progress once it has run for a moment.
                game.Seconds(3);
                game.Until(() => !PlayerStatHolder.SaveDevice.IsBusy);
                Assert.Equal("2", File.ReadAllLines(Path.Combine(game.SaveFolder, "GrandTheftFroot", "PlayerStats"))[14]);
            }
        }
    }
}
