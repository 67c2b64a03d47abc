#region Using Statements
using System;
using System.Threading;
using System.Diagnostics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace Platformer
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself. Normally one screen will transition off at the same time as
    /// the next screen is transitioning on, but for larger transitions that can
    /// take a longer time to load their data, we want the menu system to be entirely
    /// gone before we start loading the game. This is done as follows:
    /// 
    /// - Tell all the existing screens to transition off.
    /// - Activate a loading screen, which will transition on at the same time.
    /// - The loading screen watches the state of the previous screens.
    /// - When it sees they have finished transitioning off, it activates the real
    ///   next screen, which may take a long time to load its data. The loading
    ///   screen will be the only thing displayed while this load is taking place.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        #region Fields

        const string loadingMessage = "Loading...";

        /// <summary>
        /// Only slow loads set up the tips, the running drones, the graphics device and the
        /// background thread. A fast load draws nothing and leaves as soon as the other screens are
        /// gone.
        /// </summary>
        bool loadingIsSlow;
        bool otherScreensAreGone;

        /// <summary>
        /// Null entries are skipped when the screens are activated.
        /// </summary>
        GameScreen[] screensToLoad;

        Vector2 textSize;
        Vector2 textMainPosition;
        Vector2 textTipPosition;


        #endregion

        #region Drone Anims
        Vector2 barrelPosition;
        Vector2 monsterPosition;
        /// <summary>
        /// Pixels per second. (int)runDirection supplies the sign, and the wrap checks in Draw
        /// expect Right to convert to a positive value and Left to a negative one.
        /// </summary>
        const float MoveSpeedBase = 528f;
        AnimationPlayer barrelSprite;
        AnimationPlayer monsterSprite;
        /// <summary>
        /// Minimum seconds a slow loading screen stays up once the old screens are gone: 4.5, or
        /// 4.5 - 2.5 = 2.0 when firstTime is set.
        /// </summary>
        float waitTime = 4.5f;

        FaceDirection runDirection = FaceDirection.Right;
        #endregion

        #region Tips
        /// <summary>
        /// Number of the text tip
        /// </summary>
        int tipTextNumber;
        /// <summary>
        /// The delay time to display the next message
        /// </summary>
        float messageDelayTime = 9.5f;
        /// <summary>
        /// Delay Time to show loading message
        /// </summary>
        const float MaxMessageDelayTime = 9.5f;
        /// <summary>
        /// List of all the tips possibly to give
        /// </summary>
        String[] tipList = { /*1*/ "If you're stuck try going back and levelling up more.", 
                               /*2*/ "Worker drones are a cheap source of labour. No union!", 
                               /*3*/ "Level up your agility or you'll get stuck later!",
                               /*4*/ "If you fall into lava/goo/spikes, jump, JUMP and JUMP SOME MORE!", 
                               /*5*/ "Be patient. Trying to rush through gets you killed quicker.",
                               /*6*/ "Make sure you have enough healthpacks when starting a new level.", 
                               /*7*/ "Some levels have secret areas. Don't blow your hack cards!", 
                               /*8*/ "Get the regeneration unit early to save money on healthpacks!",
                               /*9*/ "Levelling up your energy pays off when you fight a boss.", 
                               /*10*/ "Make sure you collect all the secret files! They give experience!", 
                               /*11*/ "If you fall into lava/goo/spikes, jump, JUMP and JUMP SOME MORE!",
                               /*12*/ "AWRC is NOT an equal opportunity employer! Some workers die faster.", 
                               /*13*/ "If you're attacked, don't panic. Shoot, shoot, shoot.",
                               /*14*/ "In case of exposure to toxic sludge consult a mortician.",
                               /*15*/ "Eating Froot causes severe diarrhea... Followed by death.",
                               /*16*/ "Green slugs taste like chicken! Brown slugs... nevermind.",
                               /*17*/ "DO NOT FEED THE GIANT SLUG! It's fat enough already.", 
                               /*18*/ "If your blaster stops working... Panic?", 
                               /*19*/ "If you fall into lava/goo/spikes, jump, JUMP and JUMP SOME MORE!",
                               /*20*/ "Thirty testers were given a brown slug to eat. One asked for more.", 
                               /*21*/ "Quill, please insert a witty yet helpful message here. Thanks.", 
                               /*22*/ "If you level up, you get all your health back.", 
                               /*23*/ "Dying sucks but at least you get to keep your experience!",
                               /*24*/ "Do not disturb the worker drones. They get VERY ANGRY!", 
                               /*25*/ "If you fall into lava/goo/spikes, jump, JUMP and JUMP SOME MORE!",
                               /*26*/ "Eating slugs makes you sluggish. Eatings drones makes you fat.",
                               /*27*/ "Study results are in. Green slugs make bad pets.", 
                               /*28*/ "More agility makes you run faster!", 
                               /*29*/ "Don't just put points in your health, balance out your character.",
                               /*30*/ "Long term exposure to Froot may cause baldness.", 
                               /*31*/ "If you're reading this call for help. I'm in the processing plant!",
                               /*32*/ "Keep jumping on platforms that fall to slow them down." };

        /// <summary>
        /// The number of tips
        /// </summary>
        const int MaxTips = 32;
        #endregion

        #region Threading

        /// <summary>
        /// Must be assigned before the background thread starts, because GetGameTime on that thread
        /// adds elapsed real time to its TotalGameTime.
        /// </summary>
        GameTime loadStartTime;

        /// <summary>
        /// Controls whether it is ok to start loading the content yet
        /// </summary>
        bool loadingStarted = false;

        // Thread that will fill in the content in the background
        Thread backgroundThread;

        // Used to tell thread when to exit early
        EventWaitHandle backgroundThreadExit;

        // Used to know the device that will be rendering content to
        GraphicsDevice graphicsDevice;


        #endregion

        #region Initialization


        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad, bool firstTime)
        {
            // firstTime shortens the minimum display time by 2.5 seconds.
            if (firstTime)
            {
                waitTime -= 2.5f;
            }
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);

            if (loadingIsSlow)
            {
                // graphicsDevice stays null for fast loads, which makes DrawLoadAnimation return
                // without drawing.
                this.graphicsDevice = screenManager.GraphicsDevice;
                barrelSprite.PlayAnimation(screenManager.DroneBarrelAnimation);
                monsterSprite.PlayAnimation(screenManager.MonsterChasingAnimation);
                // Prepare the background thread
                backgroundThread = new Thread(BackgroundWorkerThread);
                // Starts unsignalled. Update signals it once the new screens are added, which ends
                // the worker's loop.
                backgroundThreadExit = new ManualResetEvent(false);

                // The index is used directly on tipList, so MaxTips must not exceed the list's 32
                // entries. The jump tip appears four times in the list, so it comes up four times
                // as often as any other.
                tipTextNumber = screenManager.screenRandom.Next(MaxTips);

                Viewport viewport = this.graphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

                

                // Centred and then raised 80 pixels. On a 1280 × 720 viewport, a 200 × 40 message
                // lands at (540, 260).
                textSize = screenManager.MessageFont.MeasureString(loadingMessage);
                textMainPosition = (viewportSize - textSize) / 2;
                textMainPosition.Y -= 80;

                barrelPosition = viewportSize / 2;
                barrelPosition.Y += 60;
                // The barrel starts just off the left edge, 60 pixels below centre, with the
                // monster trailing 160 pixels behind it.
                barrelPosition.X = -60;
                monsterPosition = barrelPosition;
                monsterPosition.X -= 160.0f;

                // textSize is reused here and from now on holds the tip's size; the main message
                // position is already fixed.
                textSize = screenManager.TipFont.MeasureString(tipList[tipTextNumber]);

                textTipPosition = (viewportSize - textSize) / 2;
                // The tip is centred and lowered 120 pixels, below the drones.
                textTipPosition.Y += 120;

                

            }
        }


        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            // Ordinary loads use the full minimum display time.
            Load(screenManager, loadingIsSlow, controllingPlayer, false, screensToLoad);
        }

        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer, bool firstTime,
                                params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
            {
                // Every existing screen is told to exit before the loading screen is added, so the
                // loading screen ends up as the only screen.
                screen.ExitScreen();
            }

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow, screensToLoad, firstTime);
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }


#endregion

        #region Update and Draw


        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                    bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            
            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone && !loadingStarted)
            {
                // Latched once. The countdown below only runs after the old screens are gone, so
                // until then waitTime stays positive and nothing is activated.
                loadingStarted = true;
            }
            if (loadingStarted && waitTime > 0.0f)
            {
                // Clamped at zero so the check below sees exactly 0.
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (!loadingIsSlow)
                {
                    // Fast loads skip the wait on the first frame after the old screens are gone.
                    waitTime = 0.0f;
                }
            }
            if (waitTime <= 0.0f)
            {
                if (backgroundThread != null)
                {
                    // Set before Start so the worker never reads an unset start time.
                    loadStartTime = gameTime;
                    // Start up the background thread.
                    backgroundThread.Start();
                }

                // Remove the loading screen.
                ScreenManager.RemoveScreen(this);

                // Activate the other screens.
                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                    {
                        // Activating the screens runs on this thread while the worker keeps
                        // redrawing the loading animation, so Draw is entered from both threads.
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                if (backgroundThread != null)
                {
                    // Tell thread to exit when it next gets a chance.
                    // Wait for the background thread to exit.
                    backgroundThreadExit.Set();
                    // Join blocks until the worker notices the signal after its current wait or
                    // frame, so no drawing happens on it after this point.
                    backgroundThread.Join();
                }

                // Tell the game object to ignore the time spent loading.
                ScreenManager.Game.ResetElapsedTime();
            }
        }


        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must
            // have actually drawn a frame without them before we perform the load.
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }
            

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (loadingIsSlow)
            {
                // During loading this counts down using the time from GetGameTime on the worker
                // thread.
                messageDelayTime = Math.Max(0.0f, messageDelayTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                // Every 9.5 seconds a new tip is picked at random; it may repeat the current one.
                if (messageDelayTime <= 0.0f)
                {
                    // Get a new number for the text tip.
                    tipTextNumber = ScreenManager.screenRandom.Next(MaxTips);

                    // Reset Delay time
                    messageDelayTime = MaxMessageDelayTime;

                    textSize = ScreenManager.TipFont.MeasureString(tipList[tipTextNumber]);

                    Viewport viewport = graphicsDevice.Viewport;
                    Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

                    

                    textTipPosition = (viewportSize - textSize) / 2;
                    textTipPosition.Y += 120;
                }

                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.MessageFont;
                SpriteFont tipFont = ScreenManager.TipFont;
                // Both colours fade with TransitionAlpha as the screen transitions.
                Color messageColour = Color.LightBlue * TransitionAlpha;
                Color tipColour = Color.LightGreen * TransitionAlpha;

                spriteBatch.Begin();

                // Draw the text.
                spriteBatch.DrawString(font, loadingMessage, textMainPosition, messageColour);
                spriteBatch.DrawString(tipFont, tipList[tipTextNumber], textTipPosition, tipColour);

                SpriteEffects flip = SpriteEffects.None;

                if (runDirection == FaceDirection.Right)
                {
                    flip = SpriteEffects.FlipHorizontally;
                }

                barrelSprite.Draw(gameTime, spriteBatch, barrelPosition, flip, Color.White * TransitionAlpha);
                monsterSprite.Draw(gameTime, spriteBatch, monsterPosition, flip, Color.White * TransitionAlpha);

                // These are fixed pixel values, not derived from the viewport. Heading right, once
                // the monster passes X 1380 they turn: the barrel is placed at 1360 and the
                // monster at 1520, so it still trails. Heading left, once the barrel passes -60
                // they turn back, with the monster at -220.
                if (monsterPosition.X > 1380.0f && runDirection == FaceDirection.Right)
                {
                    runDirection = FaceDirection.Left;
                    barrelPosition.X = 1360.0f;
                    monsterPosition.X = barrelPosition.X + 160.0f;
                }
                else if (barrelPosition.X < -60.0f && runDirection == FaceDirection.Left)
                {
                    runDirection = FaceDirection.Right;
                    barrelPosition.X = -60.0f;
                    monsterPosition.X = barrelPosition.X - 160.0f;
                }

                // animate the drones.
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                // At 528 pixels per second and about 16.7 ms per frame, both sprites move roughly
                // 8.8 pixels per frame in the running direction.
                Vector2 Movement = new Vector2((int)runDirection * MoveSpeedBase * elapsed, 0);

                barrelPosition += Movement;
                monsterPosition += Movement;
                
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Method to do the background loading while the loading screen draws.
        /// </summary>
        private void BackgroundWorkerThread()
        {
            // Baseline for the first frame's elapsed time.
            long lastTime = System.Diagnostics.Stopwatch.GetTimestamp();
            // WaitOne(10) returns false after a 10 ms timeout, so a frame is drawn about every 10
            // ms until the exit event is set.
            while (!backgroundThreadExit.WaitOne(10))
            {
                GameTime gameTime = GetGameTime(ref lastTime);

                DrawLoadAnimation(gameTime); 
            }
        }

        private GameTime GetGameTime(ref long lastTime)
        {
            long now = System.Diagnostics.Stopwatch.GetTimestamp();
            long ticks = now - lastTime;
            lastTime = now;

            // Converts Stopwatch ticks to TimeSpan ticks (10,000,000 per second). With a 3,000,000
            // Hz stopwatch, 30,000 ticks become 100,000 TimeSpan ticks, or 10 ms. Multiplying
            // before dividing keeps precision.
            TimeSpan ElapsedRealTime = TimeSpan.FromTicks(ticks * TimeSpan.TicksPerSecond / System.Diagnostics.Stopwatch.Frequency);

            return new GameTime(loadStartTime.TotalGameTime + ElapsedRealTime, ElapsedRealTime);
        }

        /// <summary>
        /// Does the work and drawing of the loading screen.
        /// </summary>
        /// <param name="gameTime">GameTime, so we can figure out how long to update/draw for.</param>
        private void DrawLoadAnimation(GameTime gameTime)
        {
            // If we don't have a device to draw on, don't try.
            if ((graphicsDevice == null) || (graphicsDevice.IsDisposed))
            {
                // Once graphicsDevice is null, every later frame returns here.
                return;
            }

            // A failure sets graphicsDevice to null, so drawing stops for the rest of the load
            // instead of retrying each frame.
            try
            {
                // Clear the Render Target.  Make sure to use the correct black...
                graphicsDevice.Clear(Color.Black);

                // Draw the load animation.
                Draw(gameTime);

                // Present the Render Target to the screen.
                graphicsDevice.Present();
            }
            catch
            {
                // If we had problems drawing, ignore.  We're in a separate thread,
                // the graphics device may have switched states without the Loading Manager
                // respinding.  Rather than catch all possible changes, we just catch
                // the draw failures and bail out.
                graphicsDevice = null;
            }
        }

       #endregion
    }
}
