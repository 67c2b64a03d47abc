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
            // Enter on Play Game, then Enter on Story, the first entry.
            game.Press(Keys.Enter);
            game.UntilActive<PlayGameMenuScreen>();
            game.Press(Keys.Enter);
        }

        [Fact]
        public void StoryStartsWithTheTrialNoticeAndTheIntroMovieAndLaterGoesToTheMap()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                StartStory(game);
                // This is the trial notice.
                game.UntilActive<MessageBoxScreen>();
                game.Press(Keys.Enter);
                game.UntilActive<IntroMovieScreen>();
                // Enter skips the intro movie.
                game.Press(Keys.Enter);
                // Loading a level can take a while, hence the longer limit.
                game.UntilActive<GameplayScreen>(60);
                Assert.Equal(1, game.Screen<GameplayScreen>().LevelNumber);
                Assert.Equal(1, game.Screen<GameplayScreen>().PlayerWorld);

                // With the next level past 1, Story leads to the map instead of the notice and
                // movie.
                PlayerStatHolder.PlayerStatistics.PlayerWorld = 2;
                game.Press(Keys.Escape);
                // From the pause menu, the second entry leaves the level after a confirmation and
                // shows the map.
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                game.UntilActive<MessageBoxScreen>();
                game.Press(Keys.Enter);
                game.UntilActive<PlayerMapScreen>();
                game.Press(Keys.Escape);
                game.UntilActive<MainMenuScreen>();

                game.Press(Keys.Enter);
                game.UntilActive<PlayGameMenuScreen>();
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
                game.UntilActive<MessageBoxScreen>();
                game.Press(Keys.Enter);
                game.UntilActive<IntroMovieScreen>();
                game.Press(Keys.Enter);
                game.UntilActive<GameplayScreen>(60);

                // This route takes all three fruit on the way to the exit.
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

                // Reaching the exit replaces the screen, so the test waits for level 2's screen to
                // be active.
                game.Until(() => game.Screen<GameplayScreen>() != null && game.Screen<GameplayScreen>().LevelNumber == 2
                    && game.Screen<GameplayScreen>().IsActive, 60);
                Assert.Equal(2, PlayerStatHolder.PlayerStatistics.PlayerWorld);

                // The level saves the progress once it has run for a moment.
                game.Seconds(3);
                game.Until(() => !PlayerStatHolder.SaveDevice.IsBusy);
                // Index 14, the fifteenth line of the PlayerStats file, holds PlayerWorld.
                Assert.Equal("2", File.ReadAllLines(Path.Combine(game.SaveFolder, "GrandTheftFroot", "PlayerStats"))[14]);
            }
        }

        /// <summary>
        /// From the main menu of a player who has been to the shop and whose next level is the given one: the map.
        /// </summary>
        internal static void OpenMap(GameDriver game, int playerWorld)
        {
            PlayerStatHolder.PlayerStatistics.PlayerWorld = playerWorld;
            // A player who has been to the shop gets the level select from the map instead of the
            // shop.
            PlayerStatHolder.PlayerStatistics.HasVisitedShop = true;
            StartStory(game);
            game.UntilActive<PlayerMapScreen>();
        }

        /// <summary>
        /// From the main menu of a player whose next level is the given one: the map, the level select, the level.
        /// </summary>
        internal static void PlayNextLevel(GameDriver game, int playerWorld)
        {
            OpenMap(game, playerWorld);
            game.Press(Keys.Enter);
            game.UntilActive<PlayerLevelSelectScreen>();
            game.Press(Keys.Enter);
            game.UntilActive<GameplayScreen>(60);
            // The level select's first choice is the player's next level.
            Assert.Equal(playerWorld, game.Screen<GameplayScreen>().LevelNumber);
        }

        [Fact]
        public void TheLastTrainingLevelOpensItsDoorsWithHackCardsAndLeadsToTheMap()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                // Level 4 is the last training level. Its exit raises the next level to 5 and
                // shows the map.
                PlayNextLevel(game, 4);

                // A card for the laser door's control, then one for the steel door's.
                game.Walk(4);
                game.Walk(7);
                game.Walk(15);
                game.Walk(19);
                game.Walk(33);
                Assert.True(game.Level.ReachedExit);
                game.UntilActive<PlayerMapScreen>(60);
                Assert.Equal(5, PlayerStatHolder.PlayerStatistics.PlayerWorld);
            }
        }

        [Fact]
        public void APlayerWhoDiesRetriesTheLevelAndKeepsOnlyTheCoinsHeHad()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                PlayerStatHolder.PlayerStatistics.Coins = 40;
                PlayNextLevel(game, 6);
                GameplayScreen died = game.Screen<GameplayScreen>();

                // Level 6 opens onto a gold coin and then an acid pool.
                game.Hold(Keys.Right);
                game.Until(() => !game.Level.Player.IsAlive, 20);
                game.Release(Keys.Right);
                // A retry builds a new gameplay screen, so the test waits for one other than the
                // dead one.
                game.Until(() => game.Screen<GameplayScreen>() != died && game.Screen<GameplayScreen>() != null
                    && game.Screen<GameplayScreen>().IsActive, 60);

                Assert.Equal(6, game.Screen<GameplayScreen>().LevelNumber);
                Assert.True(game.Level.Player.IsAlive);
                Assert.Equal(6, PlayerStatHolder.PlayerStatistics.PlayerWorld);
                // 50 is the 40 held before plus the 10 from the gold coin taken before the acid.
                Assert.Equal(50, PlayerStatHolder.PlayerStatistics.Coins);
            }
        }

        [Fact]
        public void TheShopSellsHealthPacksForCoinsAndLeadsOnToTheMap()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();
                PlayerStats stats = PlayerStatHolder.PlayerStatistics;
                stats.PlayerWorld = 5;
                stats.Coins = 200;
                int packs = stats.HealthPacks;

                // A player who has not been to the shop finds the map on it.
                StartStory(game);
                game.UntilActive<PlayerMapScreen>();
                game.Press(Keys.Enter);
                game.UntilActive<GameplayScreen>(60);
                // Level 0 is the shop.
                Assert.Equal(0, game.Screen<GameplayScreen>().LevelNumber);
                game.Press(Keys.Enter);

                // The health computer sells a pack for 95 coins while the player can pay.
                game.Walk(5);
                // Packs cost 95: 200 → 105 → 10. The third Enter is refused because 10 is below
                // 95.
                game.Press(Keys.Enter);
                game.Press(Keys.Enter);
                game.Press(Keys.Enter);
                Assert.Equal(packs + 2, stats.HealthPacks);
                Assert.Equal(10, stats.Coins);
                Assert.Equal(10, game.Level.CoinsCollected);

                // The shop's exit marks it visited and shows the map without raising the next
                // level.
                game.Walk(21);
                game.UntilActive<PlayerMapScreen>(60);
                Assert.True(stats.HasVisitedShop);
                Assert.Equal(5, stats.PlayerWorld);
            }
        }

        [Fact]
        public void TheGiantSlugShotDeadEndsMountainPass()
        {
            using (GameDriver game = new GameDriver())
            {
                game.StartToMainMenu();

                // A player who has found the battery and spent his points on the blaster.
                PlayerStats stats = PlayerStatHolder.PlayerStatistics;
                // Blaster and points are set so the slug can be shot down.
                stats.BlasterType = PlayerStats.BlasterTypeEnum.Basic;
                stats.WeaponPoints = 10;
                stats.ManaPoints = 20;
                PlayNextLevel(game, 14);
                game.Walk(3);
                game.Press(Keys.Right, 1);
                game.ShootUntil(() => game.Level.ReachedExit, 300);

                // The slug's experience brings level-up points to spend first.
                game.UntilActive<PlayerStatusScreen>();
                game.Press(Keys.Escape);
                game.UntilActive<MessageBoxScreen>();
                game.Press(Keys.Enter);
                game.UntilActive<PlayerMapScreen>(60);
                // Mountain Pass is level 14, so the next level becomes 15.
                Assert.Equal(15, PlayerStatHolder.PlayerStatistics.PlayerWorld);
            }
        }
    }
}
