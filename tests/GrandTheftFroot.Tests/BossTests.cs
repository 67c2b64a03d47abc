using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Platformer;
using Xunit;

namespace GrandTheftFroot.Tests
{
    /// <summary>
    /// The bosses of Storage Facility, Volcano Pass and Processing Plant, each fought from its story level
    /// by a late-game player; the boss's death ends the level and the story goes on.
    /// </summary>
    public class BossTests
    {
        /// <summary>
        /// From the main menu, a level-40 player whose 78 points are spent, as the status screen leaves them,
        /// goes to the boss level.
        /// </summary>
        static void PlayBossLevel(GameDriver game, int level)
        {
            Guide.IsTrialMode = false;
            game.StartToMainMenu();
            PlayerStats stats = PlayerStatHolder.PlayerStatistics;
            stats.PlayerLevel = 40;
            // 750 + 39 × 550 = 22,200. The four stats below add up to 78 (18 + 22 + 22 + 16).
            stats.ExperienceNeeded = 750 + 39 * 550;
            stats.HealthPoints = 18;
            stats.WeaponPoints = 22;
            stats.ManaPoints = 22;
            stats.JumpPoints = 16;
            stats.BlasterType = PlayerStats.BlasterTypeEnum.Upgraded;
            stats.HasArmour = true;
            stats.HealthPacks = 6;
            StoryTests.PlayNextLevel(game, level);
        }

        /// <summary>
        /// Woken by the first shot from across the level, the drone mech (24) fires bursts of zapper balls, shields
        /// itself after five hits and runs at the player, jumping the dip; the giant blob (34) spits flame balls from
        /// afar. Each is shot dead and its death ends the level; a boss's experience is no level-up at level 40, so
        /// the map follows without the status screen.
        /// </summary>
        [Theory]
        [InlineData(24)]
        [InlineData(34)]
        public void TheDroneMechAndTheGiantBlobFightBackAndTheirDeathEndsTheirWorld(int level)
        {
            using (GameDriver game = new GameDriver())
            {
                PlayBossLevel(game, level);
                game.ShootUntil(() => game.Level.ReachedExit, 60);
                // Health below PlayerHealth shows the boss landed at least one hit.
                Assert.True(game.Level.Player.Health < PlayerStatHolder.PlayerStatistics.PlayerHealth);
                game.UntilActive<PlayerMapScreen>(30);
                Assert.Equal(level + 1, PlayerStatHolder.PlayerStatistics.PlayerWorld);
            }
        }

        /// <summary>
        /// A frame longer than the time left in the drone mech's fall still lands it on its ground.
        /// </summary>
        [Fact]
        public void TheDroneMechLandsFromAJumpWhoseLastFrameIsLong()
        {
            using (GameDriver game = new GameDriver())
            {
                PlayerStatHolder.PlayerStatistics = new PlayerStats();
                Level level = game.LoadLevel(LevelTests.LevelText("/!!\u00C0!!", "??????"));
                DroneMech mech = (DroneMech)level.BossInterface;
                // Private fields are read by name. Renaming _jumpingInProgress, _fallingDown or
                // JumpTime makes GetField return null, and the test then fails with a
                // NullReferenceException.
                Func<string, FieldInfo> field = name => typeof(DroneMech).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

                // The jump animation is over and the mech takes off.
                field("_jumpingInProgress").SetValue(mech, true);
                game.PlayLevel(level, 1);
                Assert.True(mech.Position.Y < mech.groundPosition);
                // Runs frames until the mech is falling with at most 0.06 s of JumpTime left, and
                // fails if that takes 60 frames.
                for (int i = 0; !(bool)field("_fallingDown").GetValue(mech) || (float)field("JumpTime").GetValue(mech) > 0.06f; i++)
                {
                    Assert.True(i < 60);
                    game.PlayLevel(level, 1);
                }

                // One 0.1-s update, longer than the time left in the fall, then five normal
                // frames. The mech has to end exactly on groundPosition with the jump flag
                // cleared.
                level.Update(new GameTime(TimeSpan.FromSeconds(100), TimeSpan.FromSeconds(0.1)));
                game.PlayLevel(level, 5);
                Assert.Equal(mech.groundPosition, mech.Position.Y);
                Assert.False((bool)field("_jumpingInProgress").GetValue(mech));
            }
        }

        [Fact]
        public void TheFrootProcessorWithItsShieldHackedDownSixTimesLeadsToTheEscape()
        {
            using (GameDriver game = new GameDriver())
            {
                PlayBossLevel(game, 44);

                // Walk stops within 3 px, which a player this fast overshoots back and forth.
                Action<int> runTo = column =>
                {
                    float x = column * Tile.Width + Tile.Width / 2;
                    int direction = game.Level.Player.Position.X < x ? 1 : -1;
                    Keys toward = direction > 0 ? Keys.Right : Keys.Left;

                    // Letting go of the key a slide's length before the middle of the column.
                    game.Hold(toward);
                    game.Until(() => direction * (x - game.Level.Player.Position.X) < 30, 10);
                    game.Release(toward);
                    // Ten frames let the slide settle before the next move.
                    game.Frames(10);
                };

                // The shield stops every shot until a shield computer is hacked.
                for (int i = 0; i < 12; i++)
                    game.Press(Keys.RightControl);
                // Twelve shots plus three seconds for them to land. GetHealth still at 1 shows
                // that none got through.
                game.Seconds(3);
                Assert.Equal(1f, game.Level.BossInterface.GetHealth());

                // Along the corridor the hack card at the entrance opens the first control; the player
                // then fights from the card drop in the middle, which gives a card each time the shield
                // comes back up, picked up on the way to the next control.
                runTo(18);
                // Controls are visited in this order, and each pass ends back at column 18.
                foreach (int control in new[] { 16, 11, 21, 26, 31 })
                {
                    // Five hits and the shield is back up: the shots stop hurting.
                    float health = -1;
                    // health starts at −1, so the first read never counts as unchanged. Fifteen
                    // equal reads in a row are taken as the shield being back up.
                    int unchanged = 0;
                    game.ShootUntil(() =>
                    {
                        unchanged = game.Level.BossInterface.GetHealth() == health ? unchanged + 1 : 0;
                        health = game.Level.BossInterface.GetHealth();
                        return unchanged == 15;
                    }, 30);
                    runTo(control);

                    // Back to the drop from the left, facing the processor.
                    runTo(15);
                    runTo(18);
                }

                // With all six computers down the shield stays down.
                game.ShootUntil(() => game.Level.ReachedExit, 90);
                game.Until(() => game.Screen<GameplayScreen>() != null && game.Screen<GameplayScreen>().LevelNumber == 45
                    && game.Screen<GameplayScreen>().IsActive, 30);
                Assert.Equal(5, game.Screen<GameplayScreen>().PlayerWorld);
                Assert.Equal(45, PlayerStatHolder.PlayerStatistics.PlayerWorld);
            }
        }
    }
}
