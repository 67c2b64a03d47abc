using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Platformer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GrandTheftFroot.Tests
{
    /// <summary>
    /// Runs PlatformerGame as Program.Main does, frame by frame on a fixed clock, with key presses
    /// fed to MonoGame's keyboard. Each driver is a fresh start of the game with its own save folder.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        /// <summary>
        /// The game is updated every frame and drawn every fourth, the draw covering the time of four frames.
        /// </summary>
        const int DrawEvery = 4;

        /// <summary>
        /// Calls Update and Draw directly, so the test decides when each frame happens and how long
        /// it lasts.
        /// </summary>
        class DrivenGame : PlatformerGame
        {
            int frame;
            TimeSpan undrawnTime;

            public void Step(GameTime gameTime)
            {
                // Keeps framework services such as sound updated each frame, as the normal game
                // loop would.
                FrameworkDispatcher.Update();
                Update(gameTime);
                undrawnTime += gameTime.ElapsedGameTime;
                // The frame count starts at one, so frames 4, 8, 12 and so on draw. If BeginDraw
                // refuses, the time carries over to the next draw.
                if (++frame % DrawEvery == 0 && BeginDraw())
                {
                    // The draw's elapsed time is the sum since the last draw: four frames of 1/30
                    // s give about 0.133 s.
                    Draw(new GameTime(gameTime.TotalGameTime, undrawnTime));
                    EndDraw();
                    undrawnTime = TimeSpan.Zero;
                }
            }
        }

        /// <summary>
        /// The keys MonoGame's keyboard reports as down; the game's window fills it in.
        /// </summary>
        static List<Keys> PressedKeys
        {
            get
            {
                // MonoGame keeps the pressed keys in a private static list. Adding and removing
                // keys here is how the tests press them.
                return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            }
        }

        /// <summary>
        /// 30 frames make one second of game time; the tests count frames on that basis.
        /// </summary>
        static readonly TimeSpan FrameTime = TimeSpan.FromSeconds(1.0 / 30);

        readonly DrivenGame game;
        TimeSpan totalTime;

        public string SaveFolder { get; private set; }

        /// <summary>
        /// Starts the game; the save folder of an earlier driver can be reused to test a restart.
        /// </summary>
        public GameDriver(string saveFolder = null)
        {
            // A new temporary folder per driver keeps one test's saves out of the next.
            SaveFolder = saveFolder ?? Directory.CreateTempSubdirectory("gtf-save").FullName;
            // The game's saves go under XDG_DATA_HOME, so setting it here puts them in SaveFolder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);

            // Static state outlives a disposed game within one process, so it is reset before the
            // next game is built.
            ResetProcessState();

            game = new DrivenGame();
            // Clears keys left from an earlier driver, which would otherwise read as held.
            PressedKeys.Clear();
            // The first frame runs initialization and puts up the first screens.
            game.RunOneFrame();
        }

        /// <summary>
        /// A new process starts with nobody signed in, nothing loaded and no game listening for sign-outs.
        /// </summary>
        public static void ResetProcessState()
        {
            PlayerStatHolder.PlayerStatistics = null;
            PlayerStatHolder.ProfileSignedIn = null;
            PlayerStatHolder.SaveDevice = null;
            PlayerStatHolder.SoundVolume = 10;
            PlayerStatHolder.MusicVolume = 8;
            PlayerStatHolder.VibrationTurnedOn = true;
            SoundHelper.SongPlayingEnum = SongTypeEnum.None;
            // Handlers and gamers left on these statics would still point at an earlier, disposed
            // game.
            Gamer.SignedInGamers.gamers.Clear();
            Guide.IsTrialMode = true;
            // Cleared so the accelerometer initializes again with the new game.
            typeof(Accelerometer).GetField("isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            typeof(SignedInGamer).GetField("SignedIn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(SignedInGamer).GetField("SignedOut", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.OpenALSoundController")
                .GetMethod("EnsureInitialized", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
        }

        public ScreenManager ScreenManager
        {
            get { return game.Components.OfType<ScreenManager>().Single(); }
        }

        /// <summary>
        /// True once the game has been told to exit.
        /// </summary>
        public bool ExitRequested
        {
            get { return (bool)typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game); }
        }

        public GameScreen[] Screens
        {
            get { return ScreenManager.GetScreens(); }
        }

        public T Screen<T>() where T : GameScreen
        {
            // The topmost screen of the type, or null if none is open.
            return Screens.OfType<T>().LastOrDefault();
        }

        public void Frames(int count)
        {
            Frames(count, FrameTime);
        }

        void Frames(int count, TimeSpan frameTime)
        {
            for (int i = 0; i < count; i++)
            {
                totalTime += frameTime;
                game.Step(new GameTime(totalTime, frameTime));
            }
        }

        /// <summary>
        /// Runs the game for the given time; long waits may use longer frames.
        /// </summary>
        public void Seconds(double seconds, double frameSeconds = 1.0 / 30)
        {
            // Rounded up so at least the given time passes: 1.2 s at 0.5 s frames runs 3 frames.
            Frames((int)Math.Ceiling(seconds / frameSeconds), TimeSpan.FromSeconds(frameSeconds));
        }

        /// <summary>
        /// Presses and releases a key, holding it for the given frames.
        /// </summary>
        public void Press(Keys key, int holdFrames = 2)
        {
            PressedKeys.Add(key);
            // Held for holdFrames frames, then released for two, so a following press of the same
            // key starts from released.
            Frames(holdFrames);
            PressedKeys.Remove(key);
            Frames(2);
        }

        public void Hold(Keys key)
        {
            PressedKeys.Add(key);
        }

        public void Release(Keys key)
        {
            PressedKeys.Remove(key);
        }

        /// <summary>
        /// Runs frames until the condition holds, failing after the given game time.
        /// </summary>
        public void Until(Func<bool> condition, double maxSeconds = 30)
        {
            for (int i = 0; !condition(); i++)
            {
                // The limit counts game time, not wall time. The message lists the open screens to
                // show where the game stopped.
                Assert.True(i * FrameTime.TotalSeconds < maxSeconds, "timed out; screens: " +
                    string.Join(", ", Screens.Select(s => s.GetType().Name)));
                Frames(1);
            }
        }

        /// <summary>
        /// Runs frames until a screen of the given type is active, failing after the given game time.
        /// </summary>
        public void UntilActive<T>(double maxSeconds = 30) where T : GameScreen
        {
            // Being open is not enough; the screen must also be active.
            Until(() => Screen<T>() != null && Screen<T>().IsActive, maxSeconds);
        }

        /// <summary>
        /// From launch through the splash screens, press start and sign-in to the main menu.
        /// </summary>
        public void StartToMainMenu()
        {
            // Each splash screen can be skipped.
            Until(() =>
            {
                // Only the top screen takes input, so only it is checked.
                GameScreen top = Screens.Last();
                if (top.IsActive && (top is AutosaveSplashScreen || top is PresentsSplashScreen || top is GTFSplashScreen))
                    Press(Keys.Enter);
                return top is PressStartScreen && top.IsActive;
            });
            Press(Keys.Enter);
            // ScreenState.Active rather than IsActive, so the menu has also finished its
            // transition.
            Until(() => Screen<MainMenuScreen>() != null && Screen<MainMenuScreen>().ScreenState == ScreenState.Active);
        }

        /// <summary>
        /// Loads a level from its text, as GameplayScreen loads a level file.
        /// </summary>
        internal Level LoadLevel(string text, int levelIndex = 1)
        {
            return new Level(game.Content, new MemoryStream(Encoding.UTF8.GetBytes(text)), levelIndex, false, false);
        }

        /// <summary>
        /// Plays a level on its own for the given frames, the player reading the keyboard as in GameplayScreen.
        /// </summary>
        internal void PlayLevel(Level level, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                totalTime += FrameTime;
                // One frame at a time: input is read first, then the level updates.
                level.Player.HandleInput(GamePad.GetState(PlayerIndex.One));
                level.Update(new GameTime(totalTime, FrameTime));
            }
        }

        /// <summary>
        /// The level of the gameplay screen being played.
        /// </summary>
        internal Level Level
        {
            get
            {
                // The level is a private field of the topmost gameplay screen.
                return (Level)typeof(GameplayScreen).GetField("level", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(Screen<GameplayScreen>());
            }
        }

        float PlayerX
        {
            get { return Level.Player.Position.X; }
        }

        /// <summary>
        /// Runs to the middle of a column of the level, as a player watching the screen would.
        /// </summary>
        public void Walk(int column)
        {
            // The target is the middle of the column: column * width plus half a width.
            float target = column * Tile.Width + Tile.Width / 2;
            // Stops within 3 pixels of the target and on the ground, or as soon as the exit is
            // reached. 600 frames is 20 seconds of game time.
            for (int i = 0; (Math.Abs(PlayerX - target) > 3 || !Level.Player.IsOnGround) && !Level.ReachedExit; i++)
            {
                Assert.True(i < 600, "stuck at " + Level.Player.Position);
                Keys toward = PlayerX < target ? Keys.Right : Keys.Left;
                // Keys are set afresh each frame. Within 3 pixels no key is held, so the player
                // can stop and land.
                PressedKeys.Clear();
                if (Math.Abs(PlayerX - target) > 3)
                    PressedKeys.Add(toward);
                Frames(1);
            }
            PressedKeys.Clear();
            Frames(3);
        }

        /// <summary>
        /// Jumps towards a column (direction +1 right, -1 left, 0 straight up) and lands there.
        /// </summary>
        public void Jump(int direction, int column)
        {
            Keys toward = direction > 0 ? Keys.Right : Keys.Left;
            float target = column * Tile.Width + Tile.Width / 2;
            if (direction != 0)
                PressedKeys.Add(toward);
            PressedKeys.Add(Keys.Space);
            // At least two frames run, so the jump leaves the ground before landing is checked.
            for (int frame = 0; frame < 2 || !Level.Player.IsOnGround; frame++)
            {
                Assert.True(frame < 150, "no landing at " + Level.Player.Position);
                if (frame == 10)
                    PressedKeys.Remove(Keys.Space);
                // With direction +1 or -1, this holds from 6 pixels short of the target onwards.
                // With 0 it always holds, so no direction key stays down.
                if (direction * (PlayerX - target) >= -6)
                    PressedKeys.Remove(toward);
                Frames(1);
            }
            PressedKeys.Clear();
            // Walk corrects any overshoot or undershoot of the landing.
            Walk(column);
        }

        /// <summary>
        /// Fires weak shots until the condition holds, the player staying alive.
        /// </summary>
        public void ShootUntil(Func<bool> condition, double maxSeconds)
        {
            Until(() =>
            {
                // Each pass runs a four-frame press plus one frame from Until, while the limit
                // counts each pass as a single frame. A death fails at once instead of timing out.
                Press(Keys.RightControl);
                Assert.True(Level.Player.IsAlive);
                return condition();
            }, maxSeconds);
        }

        public void Dispose()
        {
            // Cleared so keys held by this test do not carry over to the next driver.
            PressedKeys.Clear();
            game.Dispose();
        }
    }
}
