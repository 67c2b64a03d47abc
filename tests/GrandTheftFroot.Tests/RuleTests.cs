/*
 * Checks rules that need no running game. The tests cover the menu keys read from an InputState,
 * the test of a circle against a rectangle, word wrapping in Fonts, and the experience and
 * level-up arithmetic of PlayerStats. Each test builds its own inputs and asserts on return values
 * and properties with worked numbers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Platformer;
using Xunit;

namespace GrandTheftFroot.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Every player slot gets a current keyboard state with these keys down. The last states
        /// are left alone, so each key counts as newly pressed.
        /// </summary>
        static InputState Pressed(params Keys[] keys)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
                input.CurrentKeyboardStates[i] = new KeyboardState(keys);
            return input;
        }

        [Fact]
        public void InputStateMapsKeysToMenuActionsOnlyWhenNewlyPressed()
        {
            PlayerIndex player;
            // A null player accepts input from any player. Asking for player Two reports Two back
            // through the out parameter.
            Assert.True(Pressed(Keys.Enter).IsMenuSelect(null, out player));
            Assert.True(Pressed(Keys.Space).IsMenuSelect(PlayerIndex.Two, out player));
            Assert.Equal(PlayerIndex.Two, player);
            Assert.True(Pressed(Keys.Escape).IsMenuCancel(null, out player));
            // Escape both cancels a menu and pauses the game, while Enter does not pause.
            Assert.True(Pressed(Keys.Escape).IsPauseGame(null));
            Assert.False(Pressed(Keys.Enter).IsPauseGame(null));
            Assert.True(Pressed(Keys.Left).IsMenuLeft(null));
            Assert.True(Pressed(Keys.Right).IsMenuRight(null));
            Assert.False(Pressed(Keys.Right).IsMenuDown(null));

            // A key held since the last update is no new press.
            InputState held = Pressed(Keys.Enter);
            // Only player One's last state is set to Enter, so the check has to be made for player
            // One to see the held key.
            held.LastKeyboardStates[0] = new KeyboardState(Keys.Enter);
            Assert.False(held.IsMenuSelect(PlayerIndex.One, out player));
        }

        [Fact]
        public void APickUpsCircleMeetsARectangleThatHoldsItsCentreOrLiesWithinItsRadius()
        {
            Rectangle player = new Rectangle(0, 0, 40, 60);
            // The rectangle spans 0 to 40 across. A centre at (20, 30) lies inside it. At (50, 30)
            // the nearest edge point is (40, 30), 10 away and within the radius of 13. At (60, 30)
            // it is 20 away, so the two do not meet.
            Assert.True(new Circle(new Vector2(20, 30), 13).Intersects(player));
            Assert.True(new Circle(new Vector2(50, 30), 13).Intersects(player));
            Assert.False(new Circle(new Vector2(60, 30), 13).Intersects(player));
        }

        [Fact]
        public void BreakTextIntoLinesWrapsWordsKeepsBreaksAndLimitsLines()
        {
            // The second and third arguments are the line width in characters and the most lines
            // kept. "Please note, you can keep replaying" is 35 characters and adding " to" would
            // make 38, so the line breaks there.
            Assert.Equal("Please note, you can keep replaying\nto get as far",
                Fonts.BreakTextIntoLines("Please note, you can keep replaying to get as far", 36, 10));
            // A blank line between two breaks survives the wrap.
            Assert.Equal("one\n\ntwo", Fonts.BreakTextIntoLines("one\n\ntwo", 36, 10));
            // At width 5 each pair of words fills a line, and the limit of two lines drops "ee".
            Assert.Equal("aa bb\ncc dd", Fonts.BreakTextIntoLines("aa bb cc dd ee", 5, 2));
        }
    
        [Fact]
        public void ExperienceLevelsThePlayerUpWithPointsToSpendUpToLevelFifty()
        {
            // SaveDevice is static and may hold a device from another test, so it is cleared
            // first.
            PlayerStatHolder.SaveDevice = null;
            PlayerStats stats = new PlayerStats();

            // From a new PlayerStats, 700 does not level up but 800 does, leaving 50. The first
            // level needs 750, and the next needs 1300.
            Assert.False(stats.AddExperience(700));
            Assert.True(stats.AddExperience(100));
            Assert.Equal(2, stats.PlayerLevel);
            Assert.Equal(50, stats.Experience);
            Assert.Equal(1300, stats.ExperienceNeeded);
            Assert.True(stats.HasPoints());

            // A big gain levels up once, leaving the experience just short of the next level.
            Assert.True(stats.AddExperience(5000));
            Assert.Equal(3, stats.PlayerLevel);
            Assert.Equal(1849, stats.Experience);
            Assert.Equal(4, stats.PointsToAllocate);

            stats.PlayerLevel = 49;
            Assert.True(stats.AddExperience(stats.ExperienceNeeded));
            Assert.True(stats.IsMaxLevel);
            // Going from 49 to 50 leaves the points at 4, and past the top level no experience
            // levels up.
            Assert.Equal(4, stats.PointsToAllocate);
            Assert.False(stats.AddExperience(1000));

            // Challenge stats fix the level at 35, and even 100000 experience does not raise it.
            stats.SetChallengeStats();
            Assert.False(stats.AddExperience(100000));
            Assert.Equal(35, stats.PlayerLevel);
        }
    }
}
