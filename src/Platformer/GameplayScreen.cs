/*
 * Runs one playable level as a screen. LoadContent reads the level file into a Level, loads the
 * HUD art, sets up that level number's scripted speech bubbles and starts the world's music. While
 * the screen is active, Update advances the Level, counts down and chains the tutorial and player
 * messages stored on the Level, spawns flying shop items and slides the database banner. Once the
 * player dies or reaches the exit, ExitGame picks the next screen. HandleInput dismisses bubbles
 * and forwards input. Draw renders everything and also advances the bubbles' grow and shrink
 * timers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Platformer
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Screen-owned content manager, created once in LoadContent and emptied in UnloadContent.
        /// It holds the HUD art, message bubbles and music, while the Level itself is built from
        /// the game's shared Content in LoadPlayerLevel.
        /// </summary>
        ContentManager content;
        /// <summary>
        /// Pause fade amount in the range 0 to 1. Update moves it by 1/32 per call, so a full fade
        /// takes 32 updates, and Draw uses half of it when darkening the screen.
        /// </summary>
        float pauseAlpha;

        #region Constants

        /// <summary>
        /// Number of levels per world in ExitGame's levelsPlayed arithmetic, and the level number
        /// of the world-end intro. It is also used as a plain 10 for the ShopHealth pixel offset
        /// and for the HUD level-label alignment.
        /// </summary>
        private const int numberOfLevels = 10;

        #endregion

        #region InterfaceElements

        // Textures and Fonts used in the game hud
        private SpriteFont hudFont;
        private SpriteFont statusMenuFont;
        private Texture2D winOverlay;
        private Texture2D statusOverlay;
        private Texture2D statusItemsOverlay;
        private Texture2D statusUpgradesOverlay;
        private Texture2D bossHealthOverlay;
        private Texture2D playerHealthBar;
        private Texture2D playerHealthBarRed;
        private Texture2D playerXPBarEmpty;
        private Texture2D playerXPBar;
        private Texture2D playerXPBarMaxed;
        private Texture2D playerEnergyBarEmpty;
        private Texture2D playerEnergyBar;
        /// <summary>
        /// Loaded on demand from level.messageBubbleNeeded when a tutorial bubble opens. Draw reads
        /// it only while tutorialBubbleNeeded is true, and that flag is set in the same step as the
        /// load.
        /// </summary>
        private Texture2D speechBubbleTexture = null;
        /// <summary>
        /// Loaded from level.secretFileNeeded in Update. Draw reads it only while secretFileNeeded
        /// is true, which is set together with the load.
        /// </summary>
        private Texture2D secretFileTexture = null;
        private Texture2D databaseUpdatedTexture;
        /// <summary>
        /// Top-left corner of the "database updated" banner. LoadContent places it at X = -500,
        /// just off the left edge and vertically centred, and Update slides it across.
        /// </summary>
        private Vector2 databaseUpdatedPosition;

        // Textures for loots that appear in the Hud!
        public Texture2D coinTexture;
        public Texture2D fruitTexture;
        public Texture2D healthpotionTexture;
        public Texture2D hackCardTexture;

        /// <summary>
        /// Each upgrade has an empty and a filled icon, and DrawHud picks one of each pair from the
        /// player's saved upgrades.
        /// </summary>
        public Texture2D batteryPackEmptyTexture;
        public Texture2D batteryPackTexture;
        public Texture2D armourEmptyTexture;
        public Texture2D armourTexture;
        public Texture2D injectorEmptyTexture;
        public Texture2D injectorTexture;
        public Texture2D blasterEmptyTexture;
        public Texture2D blasterTexture;

        #endregion

        /// <summary>
        /// The level being played, created by LoadPlayerLevel. Update, Draw and HandleInput all
        /// dereference it without a check, so LoadContent must have run first. Its message fields
        /// also act as the queue that Update and HandleInput share.
        /// </summary>
        Level level;

        /// <summary>
        /// When true, Update skips death and exit handling, the player's own input is not
        /// processed, and Draw shows the level editor's HUD instead of the game HUD.
        /// </summary>
        public bool LevelEditorMode = false;

        /// <summary>
        /// Selects the music in LoadContent and the routing in ExitGame. World 0 skips the exit
        /// countdown and goes to the map screen when its level is cleared.
        /// </summary>
        public int PlayerWorld = 0;
        /// <summary>
        /// Picks both the level file and the intro script. ExitGame increments it after a
        /// successful exit and hands it to the next GameplayScreen.
        /// </summary>
        public int LevelNumber = 0;
        /// <summary>
        /// While set, the intro messages are skipped, PlayerWorld is not advanced, and finishing a
        /// level returns to PlayerLevelSelectScreen instead of loading the next level.
        /// </summary>
        public bool ReplayingWorld = false;
        /// <summary>
        /// Set when this screen was created to retry a failed attempt. Like ReplayingWorld, it
        /// stops LoadContent from queuing the intro messages again.
        /// </summary>
        private bool RedoingLevel = false; // duplicate of Level Load Revert

        /// <summary>
        /// Played each time a queued tutorial bubble opens.
        /// </summary>
        private SoundEffect soundNewMessage;

        private Vector2 playerPosition = new Vector2(100f, 100f);
        private Vector2 enemyPosition = new Vector2(100f, 100f);

        // Wait for some time to complete 3 seconds
        // wait another period to reload the level
        // if the player is still alive, otherwise
        // show the game over screen.
        private float DeadWaitTimer = 0f;
        /// <summary>
        /// Length of the countdown that ExitGame runs before leaving the screen. A DeadWaitTimer of
        /// 0 means the countdown has not started; world 0, level 45 and later, and gameFinished all
        /// skip it.
        /// </summary>
        private const float MaxDeadWaitTime = 3.0f;

        /// <summary>
        /// Set at the end of ExitGame's transition. While true, ExitGame zeroes the countdown, does
        /// not advance PlayerWorld and does not open the status screen.
        /// </summary>
        private bool gameFinished = false;

        /// <summary>
        /// Shared random generator for this screen.
        /// </summary>
        private Random random = new Random();

        /// <summary>
        /// True from the moment a queued message opens until Draw finishes its shrink animation.
        /// While it is true, Update does not count down or open the next queued tutorial message.
        /// </summary>
        private bool tutorialBubbleNeeded = false;
        /// <summary>
        /// Grow-in timer, set to MaxTutorialBubbleTime when the bubble opens and run down to 0 in
        /// Draw.
        /// </summary>
        private float tutorialBubbleOnTime = 0f;
        /// <summary>
        /// Shrink-out timer. It stays 0 until HandleInput dismisses the bubble, and Draw clears
        /// tutorialBubbleNeeded when it runs out.
        /// </summary>
        private float tutorialBubbleOffTime = 0f;
        /// <summary>
        /// Length in seconds of both the grow and the shrink phase of the tutorial bubble.
        /// </summary>
        private const float MaxTutorialBubbleTime = 1.0f;

        /// <summary>
        /// True while a secret file is shown. Update skips level.Update the whole time, so the
        /// level is frozen until the file has shrunk away.
        /// </summary>
        private bool secretFileNeeded = false;
        /// <summary>
        /// Grow-in timer for the secret file, run down in Draw.
        /// </summary>
        private float secretFileOnTime = 0f;
        /// <summary>
        /// Shrink-out timer for the secret file. It stays 0 until HandleInput dismisses the file.
        /// </summary>
        private float secretFileOffTime = 0f;
        /// <summary>
        /// Length in seconds of both animation phases of the secret file.
        /// </summary>
        private const float MaxSecretFileTime = 1f;

        /// <summary>
        /// Seconds of active play before Update saves the player statistics. The save happens once
        /// per Level, guarded by level._playerStatisticsSaved.
        /// </summary>
        private float SaveWaitTime = 2.0f;
        /// <summary>
        /// Hold countdown that starts once the banner reaches the centre. When it expires, the
        /// banner slides off to the right.
        /// </summary>
        private float databaseUpdatedTime = 0f;
        private float databaseUpdateMaxTime = 3f;
        /// <summary>
        /// Banner speed in pixels per second. At 60 updates per second that is about 23.3 pixels
        /// per update.
        /// </summary>
        private float databaseUpdatedSpeed = 1400f;
        /// <summary>
        /// X at which the banner stops, computed in LoadContent so the texture sits horizontally
        /// centred in the viewport.
        /// </summary>
        private float databaseUpdatedCenter = 0f;
        /// <summary>
        /// False while the banner slides in and holds. True once the hold has expired and the
        /// banner is leaving to the right.
        /// </summary>
        private bool databaseUpdatedMoveOff = false;

        private static readonly TimeSpan WarningTime = TimeSpan.FromSeconds(30);

        /// <summary>
        /// When false, DrawHud returns before beginning the sprite batch, so no HUD is drawn at
        /// all.
        /// </summary>
        private bool ShowOverlayScreen = true;

        /// <summary>
        /// Items flying from the player to the HUD after a purchase. UpdateSoldItems advances and
        /// prunes them, and DrawHud draws them first so the HUD panels sit on top.
        /// </summary>
        public List<SoldItem> soldItems = new List<SoldItem>();

        #endregion

        #region Initialization

        /// <summary>
        /// Construct the gameplay screen
        /// </summary>
        public GameplayScreen(int nWorld, int levelNumber, bool bReplay, bool bEditorMode, bool bRedoingLevel)
        {
            // Only records the parameters and the transition lengths: 1.5 s to fade in, 0.5 s to
            // fade out. All loading waits for LoadContent, which reads these values.
            this.TransitionOnTime = TimeSpan.FromSeconds(1.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
            this.LevelEditorMode = bEditorMode;
            this.PlayerWorld = nWorld;
            this.ReplayingWorld = bReplay;
            this.LevelNumber = levelNumber;
            this.RedoingLevel = bRedoingLevel;
        }


        /// <summary>
        /// Load graphics content for the game
        /// </summary>
        public override void LoadContent()
        {
            // Creates the manager only on the first call, so a repeated LoadContent reuses it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            hudFont = content.Load<SpriteFont>("Fonts/Hud");
            statusMenuFont = content.Load<SpriteFont>("Fonts/statusMenu");
            winOverlay = content.Load<Texture2D>("Overlays/you_win");
            statusOverlay = content.Load<Texture2D>("Overlays/Status_Screen");
            statusItemsOverlay = content.Load<Texture2D>("Overlays/Status_Screen_Items");
            statusUpgradesOverlay = content.Load<Texture2D>("Overlays/Status_Screen_Upgrades");
            databaseUpdatedTexture = content.Load<Texture2D>("Overlays/Database Updated");

            playerHealthBar = content.Load<Texture2D>("Overlays/PlayerHealth");
            playerHealthBarRed = content.Load<Texture2D>("Overlays/PlayerHealthRed");
            playerEnergyBar = content.Load<Texture2D>("Overlays/PlayerEnergy");
            playerEnergyBarEmpty = content.Load<Texture2D>("Overlays/PlayerEnergyEmpty");
            playerXPBarEmpty = content.Load<Texture2D>("Overlays/PlayerXPEmpty");
            playerXPBar = content.Load<Texture2D>("Overlays/PlayerXPBar");
            playerXPBarMaxed = content.Load<Texture2D>("Overlays/PlayerXPBarMaxed");

            coinTexture = content.Load<Texture2D>("Sprites/Coins/Coin");
            healthpotionTexture = content.Load<Texture2D>("Sprites/Healthpack");
            fruitTexture = content.Load<Texture2D>("Sprites/Fruit");
            hackCardTexture = content.Load<Texture2D>("Tiles/Objects/HackCard");

            batteryPackEmptyTexture = content.Load<Texture2D>("Sprites/BatteryPackEmpty");
            batteryPackTexture = content.Load<Texture2D>("Sprites/BatteryPack");
            armourEmptyTexture = content.Load<Texture2D>("Sprites/ArmourEmpty");
            armourTexture = content.Load<Texture2D>("Sprites/Armour");
            blasterEmptyTexture = content.Load<Texture2D>("Sprites/blasterEmpty");
            blasterTexture = content.Load<Texture2D>("Sprites/blaster");
            injectorTexture = content.Load<Texture2D>("Sprites/AutoInjector");
            injectorEmptyTexture = content.Load<Texture2D>("Sprites/AutoInjectorEmpty");


            // The level must exist before the boss check and the intro script below, because both
            // read it. The boss frame is loaded only when the level has a boss interface, which
            // matches the same test in DrawHud before DrawBossHPBar uses the texture.
            LoadPlayerLevel(this.LevelNumber);
            if(level.BossInterface != null)
            {
                bossHealthOverlay = content.Load<Texture2D>("Overlays/Boss_Health_Holder");
            }

            // Notification sound for each tutorial bubble that Update opens.
            soundNewMessage = content.Load<SoundEffect>("Sounds/Announcements/New Message");

            // Clears any bubble texture left from an earlier load, so Draw only shows one loaded
            // for this level's queue.
            speechBubbleTexture = null;
            // The intro script runs only on a first play, not on replays or retries. Each branch
            // fills up to two channels on the Level: a tutorial bubble (messageBubbleNeeded after
            // messageWaitTime) and a bubble over the player (playerBubbleMessage after
            // playerBubbleWaitTime). playerBubbleWaitForMessage holds the player line until a
            // tutorial bubble is dismissed.
            if(!(this.ReplayingWorld || this.RedoingLevel))
            {
                // ok so about what level we're going to be doing and playing
                level.messageWaitTime = 1.5f;
                // The 1.5 s default above remains for branches that set no wait of their own, such
                // as levels 2, 3 and 4 and the shop visit on level 0.
                if (LevelNumber == 1)
                {
                    // Level 1 has no wait flag, so the player line counts down at once. Update
                    // handles the player channel first, so the 4.5 s tutorial wait only starts
                    // once the player message is empty or waiting.
                    level.playerBubbleWaitTime = 2f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_First";
                    level.messageWaitTime = 4.5f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_First";
                }
                else if(LevelNumber == 2)
                {
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Second";
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Second";
                    // The player line is held until the tutorial bubble is dismissed, then appears
                    // 1 s later.
                    level.playerBubbleWaitForMessage = true;
                }
                else if(LevelNumber == 3)
                {
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Fourth";
                }
                else if(LevelNumber == 4)
                {
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Fifth";
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Third";
                    level.playerBubbleWaitForMessage = true;
                }
                else if(LevelNumber == 0 && !PlayerStatHolder.PlayerStatistics.HasVisitedShop)
                {
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Shop";
                }
                else if(LevelNumber == 5)
                {
                    level.messageWaitTime = 3f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level5";
                }
                else if(LevelNumber == 6)
                {
                    level.messageWaitTime = 5f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level6";
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level6";
                    level.playerBubbleWaitForMessage = true;
                }
                else if(LevelNumber == 7)
                {
                    level.messageWaitTime = 4f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level7";
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level7";
                    level.playerBubbleWaitForMessage = true;
                }
                else if(LevelNumber == 8)
                {
                    level.messageWaitTime = 6f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level8";
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level8";
                    level.playerBubbleWaitForMessage = true;
                }
                else if(LevelNumber == 9)
                {
                    level.messageWaitTime = 3f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level9";
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level9";
                    level.playerBubbleWaitForMessage = true;
                }
                else if(LevelNumber == numberOfLevels)
                {
                    level.messageWaitTime = 1f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level10";
                    level.playerBubbleWaitTime = 2f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level10";
                    level.playerBubbleWaitForMessage = true;
                }
                else if(LevelNumber == 11)
                {
                    level.messageWaitTime = 4f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level11";
                    level.playerBubbleWaitTime = 2f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level11";
                    level.playerBubbleWaitForMessage = true;
                }
                else if(LevelNumber == 12)
                {
                    level.messageWaitTime = 5f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level12";
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level12";
                }
                else if(LevelNumber == 13)
                {
                    level.messageWaitTime = 1f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level13";
                    level.playerBubbleWaitTime = 3f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level13";
                    level.playerBubbleWaitForMessage = true;
                }
                else if(LevelNumber == 14)
                {
                    // Level 14 gets only a player line. The default messageWaitTime stays set, but
                    // this code queues no tutorial bubble for it.
                    level.playerBubbleWaitTime = 2.5f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level14";
                }
                else if (LevelNumber == 15)
                {
                    level.messageWaitTime = 1f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level15";
                    level.playerBubbleWaitTime = 2.5f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level15";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 16)
                {
                    level.messageWaitTime = 4f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level16";
                    level.playerBubbleWaitTime = 2f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level16";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 17)
                {
                    level.playerBubbleWaitTime = 5f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level17";
                }
                else if (LevelNumber == 18)
                {
                    level.playerBubbleWaitTime = 2f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level18";
                }
                else if (LevelNumber == 19)
                {
                    level.messageWaitTime = 5f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level19";
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level19";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 21)
                {
                    level.messageWaitTime = 5f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level21";
                }
                else if (LevelNumber == 23)
                {
                    level.messageWaitTime = 3f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level23";
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level23";
                }
                else if (LevelNumber == 24)
                {
                    level.playerBubbleWaitTime = 1.5f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level24";
                }
                else if (LevelNumber == 25)
                {
                    level.messageWaitTime = 1f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level25";
                    level.playerBubbleWaitTime = 2f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level25";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 26)
                {
                    level.playerBubbleWaitTime = 2f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level26";
                }
                else if (LevelNumber == 27)
                {
                    level.messageWaitTime = 4f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level27";
                    level.playerBubbleWaitTime = 0.5f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level27";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 29)
                {
                    level.messageWaitTime = 2f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level29";
                }
                else if (LevelNumber == 30)
                {
                    level.messageWaitTime = 1f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level30";
                    level.playerBubbleWaitTime = 1.5f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level30";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 32)
                {
                    level.messageWaitTime = 3f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level32";
                    level.playerBubbleWaitTime = 2.5f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level32";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 33)
                {
                    level.messageWaitTime = 2.5f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level33";
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level33";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 34)
                {
                    level.playerBubbleWaitTime = 2f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level34";
                }
                else if (LevelNumber == 35)
                {
                    level.messageWaitTime = 1f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level35";
                }
                else if (LevelNumber == 36)
                {
                    level.messageWaitTime = 3f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level36";
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level36";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 37)
                {
                    level.messageWaitTime = 4f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level37";
                    level.playerBubbleWaitTime = 2f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level37";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 38)
                {
                    level.messageWaitTime = 4f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level38";
                }
                else if (LevelNumber == 39)
                {
                    level.messageWaitTime = 1f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level39";
                    level.playerBubbleWaitTime = 0.5f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level39";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 40)
                {
                    level.messageWaitTime = 3f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level40";
                    level.playerBubbleWaitTime = 2f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level40";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 41)
                {
                    level.messageWaitTime = 2f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level41";
                    level.playerBubbleWaitTime = 2f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level41";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 42)
                {
                    level.messageWaitTime = 2.0f;
                    level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level42";
                    level.playerBubbleWaitTime = 0.5f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level42";
                    level.playerBubbleWaitForMessage = true;
                }
                else if (LevelNumber == 43)
                {
                    level.playerBubbleWaitTime = 3.5f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level43";
                }
                else if (LevelNumber == 44)
                {
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level44";
                }
                else if (LevelNumber == 45)
                {
                    // Level 45 only gets the final player line. Its countdown timer and special
                    // exit handling appear in DrawHud and ExitGame.
                    level.playerBubbleWaitTime = 1f;
                    level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Final";
                }
            }


            // One track per world, 1 to 5. For any other PlayerWorld, including 0, no song is
            // started here.
            if(PlayerWorld == 1)
            {
                // run the training level music
                SoundHelper.PlayMusic(content.Load<Song>("Sounds/Music/Training Levels"),
                    SongTypeEnum.TrainingMusic);
            }
            else if(PlayerWorld == 2)
            {
                SoundHelper.PlayMusic(content.Load<Song>("Sounds/Music/Mountain Pass Music"),
                    SongTypeEnum.World1Music);
            }
            else if (PlayerWorld == 3)
            {
                SoundHelper.PlayMusic(content.Load<Song>("Sounds/Music/Storage Facility Music"),
                    SongTypeEnum.World2Music);
            }
            else if(PlayerWorld == 4)
            {
                SoundHelper.PlayMusic(content.Load<Song>("Sounds/Music/Volcano Pass Music"),
                    SongTypeEnum.World3Music);
            }
            else if(PlayerWorld == 5)
            {
                SoundHelper.PlayMusic(content.Load<Song>("Sounds/Music/Processing Plant Music"),
                    SongTypeEnum.World4Music);
            }


            // Starts the banner 500 pixels left of the screen, vertically centred using its own
            // height.
            databaseUpdatedPosition = new Vector2(-500f, ScreenManager.GraphicsDevice.Viewport.Height / 2f - databaseUpdatedTexture.Height / 2f);
            // For example, a 1280-wide viewport and a 600-wide banner give a stop position of 640
            // - 300 = 340.
            databaseUpdatedCenter = ScreenManager.GraphicsDevice.Viewport.Width / 2f - (this.databaseUpdatedTexture.Width / 2f);

            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            ScreenManager.Game.ResetElapsedTime();

            // Records the world once; the Contains check keeps the list free of duplicates when a
            // world's levels are loaded again.
            if(!PlayerStatHolder.PlayerStatistics.WorldsLoaded.Contains(PlayerWorld))
            {
                PlayerStatHolder.PlayerStatistics.WorldsLoaded.Add(PlayerWorld);
            }
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Releases everything loaded through this screen's manager. The level's assets come
            // from the game's shared Content and are not unloaded here.
            content.Unload();
        }

        #endregion

        #region Update and Draw


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen so the base transition logic does not treat
            // the screen as hidden under the pause menu. The pause darkening is handled by
            // pauseAlpha instead.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + (1f/32), 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - (1f/32), 0);

            // Everything below runs only while this screen has focus. The level, the save delay,
            // the message timers, the banner and the exit countdown all freeze while a pause menu
            // or message box is on top.
            if (IsActive)
            {
                // the level itself is updated if we're not
                // in the middle of showing the secret file
                // due to the delete stamina bug
                if(!secretFileNeeded)
                {
                    // level.Update is skipped while a secret file is on screen.
                    level.Update(gameTime);
                }

                // Frame time in seconds, shared by every countdown in this method.
                float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Clamped at zero so it cannot go negative. The save then happens on the first
                // active update after two seconds, and only if this Level has not been saved yet.
                SaveWaitTime = Math.Max(0f, SaveWaitTime - elapsedSeconds);
                if(SaveWaitTime <= 0f && !level._playerStatisticsSaved && PlayerStatHolder.PlayerStatistics != null)
                {
                    PlayerStatHolder.PlayerStatistics.SaveStats();
                    level._playerStatisticsSaved = true;
                }

                // process if the player has any messages anywhere
                if ( !string.IsNullOrEmpty(level.playerBubbleMessage) && !level.playerBubbleWaitForMessage)
                {
                    // have a player message, check if we're ready to show them?

                    level.playerBubbleWaitTime = Math.Max(0f, level.playerBubbleWaitTime - elapsedSeconds);

                    // This call repeats on every update for as long as playerBubbleMessage stays
                    // non-empty and not waiting. While it does, the else branch below cannot count
                    // down a tutorial message.
                    if(level.playerBubbleWaitTime <= 0f)
                    {
                        // show the player's message
                        level.LoadPlayerBubbleTexture();
                    }

                }
                else if ( !string.IsNullOrEmpty(level.messageBubbleNeeded) && !tutorialBubbleNeeded)
                {

                    // Counts only while no tutorial bubble is open and the player channel is idle.
                    // A chained message's wait is therefore measured from when the previous bubble
                    // finished shrinking, not from when it opened.
                    level.messageWaitTime = Math.Max(0f, level.messageWaitTime - elapsedSeconds);


                    if (level.messageWaitTime <= 0f)
                    {
                        // Opens the bubble: the sound is played, the texture is loaded from the
                        // queued key, and the 1 s grow-in starts. The key is then used below to
                        // decide what to queue next.
                        SoundHelper.PlaySound(this.soundNewMessage, 0f);

                        speechBubbleTexture = content.Load<Texture2D>(level.messageBubbleNeeded);
                        tutorialBubbleNeeded = true;
                        tutorialBubbleOnTime = MaxTutorialBubbleTime;

                        // need to look for messages to queue up

                        // level 5, purchase then teleport message
                        if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level5")
                        {
                            level.messageWaitTime = 5f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level5a";
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level5a")
                        {
                            // End of the level 5 chain. The player line waits for 5a to be
                            // dismissed, and the empty key stops further tutorial countdowns.
                            level.playerBubbleWaitTime = 2f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level5";
                            level.playerBubbleWaitForMessage = true;
                            level.messageBubbleNeeded = string.Empty;
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level6")
                        {
                            level.messageWaitTime = 2f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level6a";
                        }
                        else if (level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level6a")
                        {
                            level.playerBubbleWaitTime = 2f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level6a";
                            level.playerBubbleWaitForMessage = true;
                            level.messageBubbleNeeded = string.Empty;
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level10")
                        {
                            level.messageWaitTime = 3f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level10a";
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level10a")
                        {
                            level.playerBubbleWaitTime = 2f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level10a";
                            level.playerBubbleWaitForMessage = true;
                            level.messageBubbleNeeded = string.Empty;
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level21")
                        {
                            level.messageWaitTime = 3f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level21a";
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level21a")
                        {
                            level.playerBubbleWaitTime = 1f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level21";
                            level.playerBubbleWaitForMessage = true;
                            // Queues both a held player line and the next tutorial key. Dismissing
                            // 21a releases the player line, which then has priority, so the 4 s
                            // wait for 21b only counts once the player channel is idle again.
                            level.messageWaitTime = 4f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level21b";
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level21b")
                        {
                            level.playerBubbleWaitTime = 1f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level21a";
                            level.playerBubbleWaitForMessage = true;
                            level.messageBubbleNeeded = string.Empty;
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level23")
                        {
                            level.messageWaitTime = 3f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level23a";
                            // Level 23 also queues two things: bubble 23a after 3 s and a held
                            // player line released when bubble 23 is dismissed.
                            level.playerBubbleWaitTime = 1f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level23a";
                            level.playerBubbleWaitForMessage = true;
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level23a")
                        {
                            level.playerBubbleWaitTime = 1f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level23b";
                            level.playerBubbleWaitForMessage = true;
                            level.messageBubbleNeeded = string.Empty;
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level25")
                        {
                            // 25a has no entry of its own further down, so once it is shown the
                            // final else clears the key and the chain ends. The same happens for
                            // 27b and 32a.
                            level.messageWaitTime = 4f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level25a";
                        }
                        else if (level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level27")
                        {
                            level.messageWaitTime = 3f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level27a";
                        }
                        else if (level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level27a")
                        {
                            level.playerBubbleWaitTime = 1f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level27a";
                            level.playerBubbleWaitForMessage = true;
                            level.messageWaitTime = 2f;
                            // 27b ends the chain after it is shown, through the final else.
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level27b";
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level32")
                        {
                            level.messageWaitTime = 5f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level32a";
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level35")
                        {
                            level.messageWaitTime = 1f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level35a";
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level35a")
                        {
                            level.messageWaitTime = 3f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level35b";
                            level.playerBubbleWaitTime = 1f;
                            // The player line is released when 35a is dismissed. Bubble 35b waits
                            // for the player channel to go idle before its 3 s countdown runs.
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level35";
                            level.playerBubbleWaitForMessage = true;
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level35b")
                        {
                            level.messageWaitTime = 3f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level35c";
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level35c")
                        {
                            level.playerBubbleWaitTime = 2f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level35a";
                            level.playerBubbleWaitForMessage = true;
                            level.messageBubbleNeeded = string.Empty;
                        }
                        else if (level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level36")
                        {
                            level.messageWaitTime = 2f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level36a";
                        }
                        else if (level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level36a")
                        {
                            level.playerBubbleWaitTime = 1f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level36a";
                            level.playerBubbleWaitForMessage = true;
                            level.messageBubbleNeeded = string.Empty;
                        }
                        else if (level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level38")
                        {
                            level.messageWaitTime = 4f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level38a";
                        }
                        else if (level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level38a")
                        {
                            level.messageWaitTime = 3f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level38b";
                            level.playerBubbleWaitTime = 1f;
                            // Same pattern as 35a: a held player line plus the next bubble, 38b,
                            // after 3 s.
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level38";
                            level.playerBubbleWaitForMessage = true;
                        }
                        else if (level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level38b")
                        {
                            level.playerBubbleWaitTime = 1f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level38a";
                            level.playerBubbleWaitForMessage = true;
                            level.messageBubbleNeeded = string.Empty;
                        }
                        else if (level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level39")
                        {
                            level.messageWaitTime = 2.5f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level39a";
                        }
                        else if (level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level39a")
                        {
                            level.playerBubbleWaitTime = 1f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level39a";
                            level.playerBubbleWaitForMessage = true;
                            // Dismissing 39a releases its player line, and the player channel has
                            // priority, so the 3.5 s wait for 39b only counts once that channel is
                            // idle.
                            level.messageWaitTime = 3.5f;
                            level.messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Level39b";
                        }
                        else if(level.messageBubbleNeeded == "Overlays/Messages/Speech_Bubble_Level39b")
                        {
                            level.playerBubbleWaitTime = 1f;
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Level39b";
                            level.playerBubbleWaitForMessage = true;
                            level.messageBubbleNeeded = string.Empty;
                        }
                        else
                        {
                            // Keys without a follow-up, including every single-bubble intro, end
                            // here so the same bubble is not opened again.
                            level.messageBubbleNeeded = string.Empty;
                        }
                    }
                }

                // The level requests a file by setting a content path. The request is consumed at
                // once by clearing the string, so the texture is loaded and shown once per
                // request.
                if(!string.IsNullOrEmpty(level.secretFileNeeded))
                {
                    this.secretFileTexture = this.content.Load<Texture2D>(level.secretFileNeeded);
                    this.secretFileNeeded = true;
                    this.secretFileOnTime = MaxSecretFileTime;
                    level.secretFileNeeded = string.Empty;
                }

                // The Level signals a purchase through a TileCollision value. Passable means
                // nothing was bought, and any other value spawns exactly one SoldItem and is then
                // reset.
                switch(level.shopItemNeeded)
                {
                    case TileCollision.Passable:
                    break;
                    default:
                        // By default the item flies to the top centre of the title-safe area, at Y
                        // = 0.
                        Rectangle titleSafeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
                        Vector2 baseStartPosition = new Vector2(titleSafeArea.X + titleSafeArea.Width / 2f, 0);
                        // Health packs go to the inventory panel instead. The target X is
                        // TitleSafeArea.Right minus 10 (numberOfLevels) minus the panel width, and
                        // the target Y is TitleSafeArea.Y plus 100, near where DrawHud shows the
                        // health-pack count.
                        if(level.shopItemNeeded == TileCollision.ShopHealth)
                        {
                            // position the health potion on the right hand side of the screen instead
                            // because it has no Status status available to draw in on
                            baseStartPosition = new Vector2(titleSafeArea.Right - numberOfLevels - statusItemsOverlay.Width, titleSafeArea.Y);
                            baseStartPosition.Y += 100;
                        }

                        // This local shadows the field of the same name. The start point is the
                        // player's position with X reduced by cameraPositionXAxis and Y becoming
                        // Position.Y - 100 + cameraPositionYAxis.
                        Vector2 playerPosition = level.Player.Position;
                        playerPosition.Y -= (100 - level.cameraPositionYAxis);
                        playerPosition.X -= level.cameraPositionXAxis;

                        SoldItem si = new SoldItem(level,
                            playerPosition,
                            baseStartPosition,
                            level.shopItemNeeded);

                        soldItems.Add(si);

                        // Clearing the request means one purchase spawns one flying item even
                        // though this switch runs every update.
                        level.shopItemNeeded = TileCollision.Passable;
                    break;

                }

                // iterate thru and update all sold items
                UpdateSoldItems(gameTime);


                // Banner state machine while the level flag is set. It slides in from the left
                // until it reaches the centre, holds there for databaseUpdateMaxTime seconds, then
                // slides off to the right and resets.
                if (level.databaseUpdated)
                {
                    float databaseUpdatedDelta = databaseUpdatedSpeed * elapsedSeconds;

                    // Moves during the slide-in (still left of centre) and the slide-out (moveOff
                    // set). While holding exactly at the centre, neither condition is true, so it
                    // stays still.
                    if (databaseUpdatedPosition.X < databaseUpdatedCenter || databaseUpdatedMoveOff)
                    {
                        databaseUpdatedPosition.X += databaseUpdatedDelta;

                        // Overshoot on the way in snaps the banner back to the centre and starts
                        // the 3 s hold.
                        if (databaseUpdatedPosition.X > databaseUpdatedCenter && !databaseUpdatedMoveOff)
                        {
                            databaseUpdatedTime = databaseUpdateMaxTime;
                            databaseUpdatedPosition.X = databaseUpdatedCenter;
                        }
                        else if (databaseUpdatedPosition.X > 1280)
                        {
                            // The exit test uses a fixed X of 1280 rather than the viewport width.
                            // Resetting the position and clearing level.databaseUpdated lets the
                            // level trigger the banner again later.
                            databaseUpdatedPosition.X = -500f;
                            databaseUpdatedMoveOff = false;
                            level.databaseUpdated = false;
                        }
                    }
                    // Once the hold runs out, moveOff lets the movement block above carry the
                    // banner off to the right on the next update.
                    if (databaseUpdatedTime > 0)
                    {
                        databaseUpdatedTime = Math.Max(0f, databaseUpdatedTime - elapsedSeconds);
                        if (databaseUpdatedTime <= 0.0f)
                        {
                            databaseUpdatedMoveOff = true;
                        }
                    }
                }


                // In the level editor, death and reaching the exit never leave the screen.
                if(!LevelEditorMode)
                {
                    if (!level.Player.IsAlive)
                    {
                        // Called on every update while the player is dead, so ExitGame's countdown
                        // advances a frame at a time.
                        ExitGame(elapsedSeconds);
                    }
                    if(level.ReachedExit)
                    {
                        // Also called every update once the exit is reached. The same countdown
                        // then leads to the next level, map, movie or status screen.
                        ExitGame(elapsedSeconds);
                    }
                }

                base.Update(gameTime, otherScreenHasFocus, false);
            }

        }

        private void UpdateSoldItems(GameTime gameTime)
        {
            // Dead items are gathered first and removed afterwards, because removing from a List
            // inside its own foreach throws InvalidOperationException.
            List<SoldItem> removeList = new List<SoldItem>();

            foreach (SoldItem si in soldItems)
            {
                si.Update(gameTime);

                if (!si.IsAlive)
                    removeList.Add(si);
            }

            foreach (SoldItem destroyed in removeList)
            {
                soldItems.Remove(destroyed);
            }
        }

        /// <summary>
        /// Counts down MaxDeadWaitTime after death or exit, then chooses the next screen. It stops
        /// the music, restores coins on failure, advances the world on success, and either shows
        /// the status screen when points are unspent or loads the challenge, ending movie, map,
        /// level select or next GameplayScreen, in that order of precedence.
        /// </summary>
        private void ExitGame(float elapsed)
        {
            // Start counting down the dead timer if it hasn't started yet
            if (DeadWaitTimer == 0)
                DeadWaitTimer = MaxDeadWaitTime;


            // Clamping by Math.Max keeps the timer at zero or above, so after the start check
            // above this block is entered on every call.
            if (DeadWaitTimer > 0)
            {
                // immediately stop any music
                try
                {
                    // MediaPlayer.Stop runs on every call of the countdown. Any exception it
                    // throws is ignored, so the exit still proceeds.
                    MediaPlayer.Stop();
                }
                catch (Exception)
                {
                    // eat it, we couldn't stop the music playing for some reason...
                }
                // Records that no song is playing, so the next screen's music request does not see
                // the previous track as current.
                SoundHelper.SongPlayingEnum = SongTypeEnum.None;

                // World 0, level index 45 and beyond, and an already finished screen all skip the
                // three-second wait and transition on this same call.
                if(gameFinished || PlayerWorld == 0 || level.LevelIndex >= 45)
                {
                    DeadWaitTimer = 0;
                }


                // Uses the same clamped pattern as the other timers. The transition below runs on
                // the first call where the timer reaches zero.
                DeadWaitTimer = Math.Max(0f, DeadWaitTimer - elapsed);

                if (DeadWaitTimer <= 0)
                {

                    // Restore the last checkpoint for this player if he
                    // is alive, otherwise restore the entire play state.

                    if (!level.ReachedExit)
                    {
                        // reset the player's coins
                        PlayerStatHolder.PlayerStatistics.Coins = level.CoinsCollected;
                    }


                    // Progress is only advanced for a fresh play of worlds 1 and up that reached
                    // the exit.
                    if(PlayerWorld != 0 && !ReplayingWorld)
                    {
                        if(level.ReachedExit && !gameFinished)
                        {
                            PlayerStatHolder.PlayerStatistics.PlayerWorld++;
                        }
                    }
                    // Unspent points open PlayerStatusScreen on top of this screen, and all the
                    // routing below is skipped. Level 45 never takes this path.
                    if (PlayerStatHolder.PlayerStatistics.HasPoints() && !gameFinished && level.LevelIndex != 45)
                    {
                        this.ScreenManager.AddScreen(new PlayerStatusScreen(false), ControllingPlayer);
                    }
                    else
                    {

                        // The defaults mean a failed attempt reloads the same level, without the
                        // shop or the ending.
                        bool bLevelReload = true, bShowShop = false, bEndMovie = false;
                        if(level.ReachedExit)
                        {
                            bLevelReload = false; // only load a new level if the player succeeded

                            // From here on, LevelNumber is the next level to load.
                            this.LevelNumber ++;

                            // Finishing level 44 on a world 5 replay clears the replay flag.
                            // Routing then falls through to loading level 45 as a normal
                            // GameplayScreen rather than the level-select screen.
                            if(this.ReplayingWorld && this.PlayerWorld == 5 && this.LevelNumber >= 45)
                            {
                                this.ReplayingWorld = false; // world 5 is replayable, so don't reset it
                            }


                            // World n starts at level 5 + (n - 2) * 10. For example, world 2
                            // cleared at level 14 gives LevelNumber 15 and 15 - 4 - 0 = 11, and
                            // world 3 cleared at 24 gives 25 - 4 - 10 = 11, both above 10, so the
                            // shop opens.
                            int levelsPlayed = this.LevelNumber - 4 - ((PlayerWorld - 2) * numberOfLevels);

                            if (PlayerWorld == 0)
                            {
                                // done game world level, show the shop
                                bShowShop = true;
                            }
                            else if (PlayerWorld == 1 && LevelNumber > 4)
                            {
                                // finished training levels, go and wash more blasters
                                bShowShop = true;
                            }
                            else if (PlayerWorld == 5 && LevelNumber > 45)
                            {
                                // world 5 loops if you play it again
                                bEndMovie = true;
                            }
                            else if(PlayerWorld != 5 && levelsPlayed > numberOfLevels)
                            {
                                // only show shop if its not the last world, as the next
                                // screen will be the ending movie screen
                                bShowShop = true;
                            }
                        }
                        else if(PlayerWorld == 5 && LevelNumber == 45)
                        {
                            // if you fail the last level, show the ending anyway!
                            bEndMovie = true;
                        }

                        // Precedence: challenge mode first, then the ending movie, the map/shop,
                        // level select for replays, and finally the next level or a retry.
                        if (PlayerStatHolder.PlayerStatistics.ChallengeModeActive)
                        {
                            if(level.ReachedExit)
                            {
                                // LevelNumber has already been incremented above, so the saved
                                // index is one more than the cleared level's number minus 50. The
                                // second value is 6 minus the remaining health packs; for example,
                                // 4 packs left saves 2.
                                PlayerStatHolder.PlayerStatistics.SaveChallenge(this.LevelNumber - 50,
                                    6 - level.PlayersHPPacks);
                            }
                            // Runs for both cleared and failed challenge attempts before returning
                            // to the challenge screen.
                            PlayerStatHolder.PlayerStatistics.SetChallengeStats();
                            LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameScreen[] { new PlayerChallengeScreen() });
                        }
                        else if (bEndMovie)
                        {
                            LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameScreen[] { new EndingMovieScreen() });
                        }
                        else if (bShowShop)
                        {

                            if (PlayerWorld == 0)
                            {
                                // Marks the shop as visited, which stops LoadContent from queuing
                                // the level 0 shop bubble again.
                                PlayerStatHolder.PlayerStatistics.HasVisitedShop = true;
                            }

                            LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameScreen[] { new PlayerMapScreen() });
                        }
                        else if(ReplayingWorld)
                        {
                            LoadingScreen.Load(ScreenManager, false, ControllingPlayer, new GameScreen[] { new PlayerLevelSelectScreen(PlayerWorld) });
                        }
                        else
                        {
                            // bLevelReload is passed as bRedoingLevel. After a failure the same
                            // LevelNumber reloads without the intro messages, while after a
                            // success the next level gets its intro.
                            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new GameplayScreen(this.PlayerWorld, this.LevelNumber, false, false, bLevelReload) });
                        }

                    }

                    this.gameFinished = true; // to prevent this accidently being reran
                }
            }
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Handles pausing, player input, purchases and dismissing message bubbles.
        /// </summary>
        public override void HandleInput(InputState input)
        {

            if (input == null)
                throw new ArgumentNullException("input");

            // ControllingPlayer must have a value. Reading .Value on an empty nullable throws
            // InvalidOperationException.
            int playerIndex = (int)ControllingPlayer.Value;
            GamePadState gamepadState = input.CurrentGamePadStates[playerIndex];

            // A disconnect counts only if this pad was connected earlier, so keyboard play with no
            // pad never triggers it.
            bool gamePadDisconnected = !gamepadState.IsConnected &&
                input.GamePadWasConnected[playerIndex];

            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!
            if (input.IsPauseGame(ControllingPlayer))
            {
                //Drop down the pause menu.
                this.ScreenManager.AddScreen(new PauseMenuScreen(), this.ControllingPlayer);
            }
            else if (gamePadDisconnected)
            {
                // Shows a one-button notice in place of the pause menu. This runs on each call
                // where the pad still counts as newly disconnected.
                this.ScreenManager.AddScreen(new MessageBoxScreen("Controller Disconnected","Please reconnect the controller","Ok", string.Empty, true), this.ControllingPlayer);
            }


            if(!LevelEditorMode)
            {
                // handle player specific input
                level.Player.HandleInput(gamepadState);

                PlayerIndex playerIndexEvent;

                // now handle the purchases
                if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out playerIndexEvent) ||
                    input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndexEvent))
                {
                    // The same Start or Enter press also reaches the bubble dismissal below, so
                    // one press can both trigger a purchase and close a bubble.
                    level.Player.HandlePurchasePress();
                }
            }

            {
                // allow the player to remove their bubble message
                PlayerIndex playerIndexEvent;
                // Only one bubble is closed per press, in this order: player bubble, then tutorial
                // bubble, then secret file. This block also runs in editor mode.
                if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out playerIndexEvent) ||
                        input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndexEvent))
                {
                    if (level.playerBubbleNeeded)
                    {
                        level.playerBubbleNeeded = false;
                    }
                    else if (tutorialBubbleNeeded)
                    {
                        // The zero check stops repeated presses from restarting the shrink.
                        // Clearing the wait flag releases any player line queued behind this
                        // bubble.
                        if(this.tutorialBubbleOffTime == 0)
                        {
                            this.tutorialBubbleOffTime = MaxTutorialBubbleTime;
                            level.playerBubbleWaitForMessage = false;
                        }
                    }
                    else if (secretFileNeeded)
                    {
                        // Starts the secret file's shrink. Update keeps level.Update paused until
                        // Draw clears secretFileNeeded when the shrink ends.
                        if(this.secretFileOffTime == 0)
                        {
                            this.secretFileOffTime = MaxSecretFileTime;
                            level.playerBubbleWaitForMessage = false;
                        }
                    }
                }
            }


            if (LevelEditorMode)
            {
                // In editor mode, the editor receives the whole InputState after the bubble
                // handling above.
                level.LevelEditor.HandleInput(input);
            }

        }

        #endregion

        #region Drawing


        /// <summary>
        /// Disposes any previous Level and builds a new one from the numbered level file.
        /// </summary>
        private void LoadPlayerLevel(int nLevel)
        {

            if (level != null)
            {
                // dispose of anything not needed in level first.
                level.Dispose();
            }

            // For example, level 12 is read from "Content/Levels/12.bin".
            string levelPath = string.Format("Content/Levels/{0}.bin", nLevel);
            // The stream is disposed when the using block ends, so the Level constructor must read
            // everything it needs from it before returning.
            using (Stream fileStream = TitleContainer.OpenStream(levelPath))
            {
                // otherwise send parameter together with standard level
                level = new Level(ScreenManager.Game.Content, fileStream, nLevel, this.ReplayingWorld,this.LevelEditorMode );
            }

        }

        /// <summary>
        /// Unloads the current level and loads the specified one.
        /// </summary>
        private void ReloadCurrentLevel()
        {
            // Rebuilds the level from the same LevelNumber through LoadPlayerLevel, which disposes
            // the current one first.
            LoadPlayerLevel(this.LevelNumber);
        }


        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // This game has a blue background. Why? Because!
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target,
                                               Color.CornflowerBlue, 0, 0);

            // One shared SpriteBatch. Each overlay below opens and closes its own Begin/End pair
            // on it.
            SpriteBatch batch = ScreenManager.SpriteBatch;

            // The level is drawn first, so the HUD, bubbles and fade are layered on top.
            level.Draw(gameTime, batch);


            // the hud overlay will let you see collected coins / hps / position
            // in the current category and level you're in.
            if(!LevelEditorMode && PlayerStatHolder.PlayerStatistics != null)
            {
                // The HUD reads PlayerStatistics throughout, so it is skipped while no statistics
                // are loaded.
                DrawHud(batch);
            }
            else if(LevelEditorMode)
            {
                level.LevelEditor.DrawHud(batch);
            }

            // The win overlay is shown for the whole exit countdown after a cleared level, except
            // in world 0 and on level 45.
            if(level.ReachedExit && PlayerWorld != 0 && level.LevelIndex != 45 )
            {
                // show the you win screen

                // we always want to show it, for a set period of time across all
                // screen sizes and resolutions.

                batch.Begin();
                // Half sizes use integer division before conversion to float. Subtracting them
                // from the viewport's half size centres the overlay.
                float winWidth = winOverlay.Width / 2;
                float winHeight = winOverlay.Height / 2;
                float winX = ScreenManager.GraphicsDevice.Viewport.Width / 2 - winWidth;
                float winY = ScreenManager.GraphicsDevice.Viewport.Height / 2 - winHeight;

                var winPosition = new Vector2(winX, winY);
                batch.Draw(this.winOverlay, winPosition, Color.White);
                batch.End();

            }

            // The player bubble is drawn only while this screen has focus, so it is hidden behind
            // the pause menu.
            if(level.playerBubbleNeeded && this.IsActive)
            {
                batch.Begin();

                // Half the width centres the bubble over the player, and the full height places it
                // wholly above.
                float bubbleWidth = level.PlayerBubbleTexture.Width / 2;
                float bubbleHeight = level.PlayerBubbleTexture.Height;
                // Clamp limits 30 pixels outside the title-safe area's top-left corner. Bubbles
                // near the edge are pushed back inside these limits.
                float bubbleX = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X - 30;
                float bubbleY = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y - 30;


                Vector2 playerBubblePosition = level.Player.Position;
                
                // The result is Position.Y - 52 - bubble height - cameraPositionYAxis, and X
                // becomes Position.X - half width - cameraPositionXAxis.
                playerBubblePosition.Y -= (10 + bubbleHeight + 42 + level.cameraPositionYAxis);
                playerBubblePosition.X -= (bubbleWidth + level.cameraPositionXAxis);

                // keep the bubble from going past the left and top boundaries
                if (playerBubblePosition.X < bubbleX)
                {
                    playerBubblePosition.X = bubbleX;
                }
                if (playerBubblePosition.Y < bubbleY)
                {
                    playerBubblePosition.Y = bubbleY;
                }

                batch.Draw(level.PlayerBubbleTexture, playerBubblePosition, Color.White);

                batch.End();

            }

            // The tutorial bubble's grow and shrink timers only advance here, so they pause
            // whenever the screen is inactive or Draw is not called.
            if(tutorialBubbleNeeded && this.IsActive)
            {
                batch.Begin();

                // we have a tutorial message
                float tutorialBubbleWidth = speechBubbleTexture.Width / 2;
                float tutorialBubbleHeight = speechBubbleTexture.Height;
                // X is (TitleSafeArea.X + TitleSafeArea.Width) / 2 minus half the texture width. Y
                // sits the bubble's bottom edge on the title-safe area's bottom.
                float tutorialX = (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width) / 2 - tutorialBubbleWidth;
                float tutorialY = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height - tutorialBubbleHeight;

                // process onTime and offTime modifications
                float scale = 1f;
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                if(tutorialBubbleOnTime > 0)
                {
                    // Grow phase: the scale rises from 0 to 1 as the timer runs down; for example,
                    // 0.25 s left gives a scale of 0.75.
                    scale = 1f - (tutorialBubbleOnTime / MaxTutorialBubbleTime);
                    tutorialBubbleOnTime = Math.Max(0f, tutorialBubbleOnTime - elapsed);
                }
                if (tutorialBubbleOffTime > 0)
                {
                    // Shrink phase, checked second so it wins if both timers are running. The
                    // scale falls from 1 to 0, and the bubble is dropped when it reaches zero.
                    scale = (tutorialBubbleOffTime / MaxTutorialBubbleTime);
                    tutorialBubbleOffTime = Math.Max(0f, tutorialBubbleOffTime - elapsed);
                    if (tutorialBubbleOffTime <= 0)
                    {
                        this.tutorialBubbleNeeded = false;
                    }
                }

                // to increase the size of the image, need to scale it by the above factor too
                float scaledWidth = (speechBubbleTexture.Width * (scale - 1f)) / 2;
                float scaledHeight = (speechBubbleTexture.Height * (scale - 1f)) / 2;


                // The offsets keep the scaled bubble centred on its full-size position. For
                // example, a 400-wide texture at scale 0.5 gives scaledWidth = -100, so it is
                // drawn 100 pixels further right and 200 wide, with its centre unchanged.
                Vector2 tutorialBubblePosition = new Vector2(tutorialX - scaledWidth, tutorialY - scaledHeight);

                // Scale is applied from a top-left origin, which is why the position was shifted
                // above.
                batch.Draw(speechBubbleTexture, tutorialBubblePosition, null, Color.White, 0f, new Vector2(0, 0), scale, SpriteEffects.None, 0f);
                batch.End();

            }

            if (secretFileNeeded && this.IsActive)
            {
                batch.Begin();

                // we have a secret file
                float secretFileWidth = secretFileTexture.Width / 2;
                float secretFileHeight = secretFileTexture.Height / 2;
                float secretFileX = (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.X + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width) / 2 - secretFileWidth;
                // Both axes use (origin + size) / 2 of the title-safe area minus half the texture
                // size, placing the file around that point.
                float secretFileY = (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Y + ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Height) / 2 - secretFileHeight;

                // process onTime and offTime modifications
                float scale = 1f;
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (secretFileOnTime > 0)
                {
                    // Grow phase for the file, which works the same way as the tutorial bubble's.
                    scale = 1f - (secretFileOnTime / MaxSecretFileTime);
                    secretFileOnTime = Math.Max(0f, secretFileOnTime - elapsed);
                }
                if (secretFileOffTime > 0)
                {
                    // Shrink phase. When it ends, the file is dropped and Update resumes
                    // level.Update on the next update.
                    scale = (secretFileOffTime / MaxSecretFileTime);
                    secretFileOffTime = Math.Max(0f, secretFileOffTime - elapsed);
                    if (secretFileOffTime <= 0)
                    {
                        this.secretFileNeeded = false;
                    }
                }

                // to increase the size of the image, need to scale it by the above factor too
                float scaledWidth = (secretFileTexture.Width * (scale - 1f)) / 2;
                float scaledHeight = (secretFileTexture.Height * (scale - 1f)) / 2;


                // Same centring offset as the tutorial bubble, so the file grows and shrinks about
                // its centre.
                Vector2 secretFilePosition = new Vector2(secretFileX - scaledWidth, secretFileY - scaledHeight);

                batch.Draw(secretFileTexture, secretFilePosition, null, Color.White, 0f, new Vector2(0, 0), scale, SpriteEffects.None, 0f);
                batch.End();

            }

            // If the game is transitioning between screens, fade it out.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // At full pause with no transition in progress, Lerp(0, 1, 0.5) gives 0.5,
                // half-darkening the game under the pause menu.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }


        /// <summary>
        /// Draws a bar filled in proportion to the amount out of the total
        /// </summary>
        private void DrawPercentageBar(SpriteBatch batch, Texture2D backTex, Texture2D frontTex, Vector2 pos, float fAmount, float fTotal)
        {
            // The back texture is drawn at full size, and the front texture is clipped to the
            // filled fraction and offset 1 pixel inward.
            batch.Draw(backTex, pos, Color.White);


            // white bar is 1px smaller, dude!
            Rectangle rect = new Rectangle();
            rect.Height = frontTex.Height;
            rect.Width = frontTex.Width;

            pos.X += 1;
            pos.Y += 1;

            // fTotal must be nonzero. For example, 75 health out of 100 with a 200-pixel front
            // texture gives a source rectangle 150 pixels wide.
            float percentage = (fAmount / fTotal);
            float width = percentage * rect.Width;

            rect.Width = (int)width;

            batch.Draw(frontTex, pos, rect, Color.White);
        }

        private void DrawBossHPBar(SpriteBatch batch, float fPercentage)
        {

            // The bar spans the title-safe width minus 100 pixels on each side, sits 40 pixels
            // above its bottom and is 30 pixels tall. The frame extends 10 pixels beyond it on
            // every side.
            Rectangle dClientRect = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;

            // draw the health bar on the bottom of the screen along the length of the screen wherever we
            // can
            Rectangle rect = new Rectangle(dClientRect.X+100, dClientRect.Bottom-40, dClientRect.Width-200, 30);

            Rectangle overlay = new Rectangle(rect.X-10, rect.Y-10, rect.Width+20, rect.Height+20);
            batch.Draw(this.bossHealthOverlay, overlay, Color.White);

            batch.Draw(this.playerHealthBarRed, rect, Color.White);


            // white bar is 1px smaller, dude!
            Rectangle whiteRect = new Rectangle();
            whiteRect.Height = rect.Height-1;
            whiteRect.Width = rect.Width-1;
            whiteRect.X = rect.X+1;
            whiteRect.Y = rect.Y+1;


            // fPercentage is used directly as a fraction from 0 to 1. For example, a 1280-wide
            // title-safe area gives a 1079-pixel fill, and half health draws 539 pixels.
            float width = fPercentage * whiteRect.Width;

            whiteRect.Width = (int)width;

            batch.Draw(this.playerHealthBar, whiteRect, Color.White);

        }

        /// <summary>
        /// Draws the Hud Element
        /// </summary>
        private void DrawHud(SpriteBatch batch)
        {
            if(!ShowOverlayScreen)
                return; // bail out 
            batch.Begin();

            // Sold items are drawn before the panels, so the panels cover them when they arrive.
            foreach (SoldItem si in this.soldItems)
            {
                si.Draw(batch);
            }
            // the status items needs to be over to the far right, so get the title safe area and
            // place the item in the top right hand corner.
            Rectangle titleSafeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
            // Inflating moves the panels 20 pixels outward horizontally and 40 pixels vertically
            // from the title-safe edges.
            titleSafeArea.Inflate(20, 40);
            Vector2 screen = new Vector2(titleSafeArea.X, titleSafeArea.Y);
            Vector2 screenItems = new Vector2(titleSafeArea.Right - statusItemsOverlay.Width, titleSafeArea.Y);

            Vector2 screenMiddle = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2f, ScreenManager.GraphicsDevice.Viewport.Height / 2f);
            // The upgrades panel is centred horizontally on the viewport, and the items panel is
            // right-aligned.
            Vector2 upgradesPos = new Vector2(screenMiddle.X - (statusUpgradesOverlay.Width / 2f), titleSafeArea.Y);

            #region Draw Upgrades Image and UI Elements
            batch.Draw(statusUpgradesOverlay, upgradesPos, Color.White);
            Vector2 textureIndent = upgradesPos + new Vector2(30, 10);
            // Each slot shows the filled icon when the upgrade is owned. Slots are 1.5 icon widths
            // apart, starting 30 pixels in from the panel.
            batch.Draw(PlayerStatHolder.PlayerStatistics.BlasterType == PlayerStats.BlasterTypeEnum.Basic ? batteryPackEmptyTexture : batteryPackTexture, textureIndent, Color.White);
            textureIndent += new Vector2(batteryPackTexture.Width*1.5f, 0);
            batch.Draw(PlayerStatHolder.PlayerStatistics.BlasterType == PlayerStats.BlasterTypeEnum.Upgraded ? blasterTexture : blasterEmptyTexture, textureIndent, Color.White);
            textureIndent += new Vector2(blasterTexture.Width * 1.5f, 0);
            Color colour = Color.White;
            if (level.UsedRepairUnit)
            {
                // The auto-injector icon is tinted red once the level reports that the repair unit
                // was used.
                colour = Color.Red;
            }

            batch.Draw(PlayerStatHolder.PlayerStatistics.HasAutoInjector ? injectorTexture : injectorEmptyTexture, textureIndent, colour);
            textureIndent += new Vector2(injectorTexture.Width * 1.5f, 0);
            batch.Draw(PlayerStatHolder.PlayerStatistics.HasArmour ? armourTexture : armourEmptyTexture, textureIndent, Color.White);
            #endregion

            #region Draw Inventory
            batch.Draw(statusItemsOverlay, screenItems, Color.White);
            batch.Draw(coinTexture, screenItems + new Vector2(10, 2), Color.White);
            Vector2 coinPos = screenItems + new Vector2(coinTexture.Width + 10, coinTexture.Height / 2);
            int coinAmount = this.level.CoinsCollected;
            // The coin count is padded to four digits, so 42 shows as " 0042".
            string coinNumber = string.Format(" {0}", coinAmount.ToString("D4"));
            Fonts.DrawShadowedString(batch, hudFont, coinNumber, coinPos, Color.Yellow, 1);

            batch.Draw(fruitTexture, screenItems + new Vector2(10, 35), Color.White);
            Vector2 fruitPos = screenItems + new Vector2(fruitTexture.Width + 10, 33 + fruitTexture.Height / 2);
            string fruitNumber = string.Format(" {0} / {1}",
                level.FruitCollected,
                level.TotalFruit);
            // The fruit count turns light green when every fruit in the level has been collected,
            // and stays red otherwise.
            Color textCol = level.FruitCollected == level.TotalFruit ?
                Color.LightGreen : Color.Red;
            Fonts.DrawShadowedString(batch, hudFont, fruitNumber, fruitPos, textCol, 1);

            batch.Draw(hackCardTexture, screenItems + new Vector2(10, 65), Color.White);
            Vector2 hackCardPos = screenItems + new Vector2(hackCardTexture.Width + 13, 62 + hackCardTexture.Height / 2);
            string hackCardNumber = string.Format("{0}", level.HackCardsCollected);
            Fonts.DrawShadowedString(batch, hudFont, hackCardNumber, hackCardPos, Color.LightGreen, 1);



            batch.Draw(healthpotionTexture, screenItems + new Vector2(10, 100), Color.White);
            Vector2 healthPackPos = screenItems + new Vector2(healthpotionTexture.Width + 10, 93 + healthpotionTexture.Height / 2);
            // The health-pack count is padded to two digits, so 3 shows as " 03".
            string healthPackNumber = string.Format(" {0}",
                this.level.PlayersHPPacks.ToString("D2"));
            Fonts.DrawShadowedString(batch, hudFont, healthPackNumber, healthPackPos, Color.White, 1);

            #endregion

            #region Player Status screen and Health/PowerBars

            // attach the 'back' status image to the far left edge of the screen, 
            batch.Draw(statusOverlay, screen, Color.White);



            // All the status bars and labels below are laid out relative to this point, which is
            // shifted 20 pixels right and 10 pixels down from the status panel's corner.
            screen.X += 20;
            screen.Y += 10;

            Vector2 healthBarPosition = screen;
            healthBarPosition.X += 30;
            // draw in the health bar behind the player's head
            DrawPercentageBar(batch, this.playerHealthBarRed,
            this.playerHealthBar, healthBarPosition, level.Player.Health,
            PlayerStatHolder.PlayerStatistics.PlayerHealth);

            Vector2 energyBarPosition = screen;
            energyBarPosition.X += 30;
            energyBarPosition.Y += 30;

            // blaster battery power
            if (PlayerStatHolder.PlayerStatistics.BlasterType != PlayerStats.BlasterTypeEnum.Basic)
            {
                // The energy bar is only drawn when the blaster is not the basic type.
                DrawPercentageBar(batch, this.playerEnergyBarEmpty,
                    this.playerEnergyBar, energyBarPosition,
                    level.Player.WeaponEnergyLevel,
                    level.Player.WeaponEnergyMaxLevel);
            }

            // player level
            Vector2 levelPosition = screen;
            levelPosition.Y += 53;

            // Single-digit levels are shifted 6 pixels right; values of 10 and above keep the base
            // position.
            if (PlayerStatHolder.PlayerStatistics.PlayerLevel < numberOfLevels)
            {
                levelPosition.X += 6;
            }

            string sLevel = string.Format("L{0}", PlayerStatHolder.PlayerStatistics.PlayerLevel);

            // On level 45 a countdown is added, centred horizontally 100 pixels below the
            // title-safe top.
            if(level.LevelIndex == 45)
            {
                int roundedTime = (int)Math.Round(level.FinalEscapeTime);
                // The colour alternates each second between yellow for even values and red for odd
                // values of the rounded time left.
                Color finalCol = roundedTime % 2 == 0 ? Color.Yellow : Color.Red;
                var finalFont = ScreenManager.Font;
                string sFinalText = string.Format("{0} SECONDS LEFT UNTIL COLLAPSE", (int)Math.Round(level.FinalEscapeTime));
                Vector2 vFinalSize = finalFont.MeasureString(sFinalText);

                Vector2 finalTimerPosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2,
                    titleSafeArea.Y + 100);
                finalTimerPosition.X -= vFinalSize.X / 2;

                Fonts.DrawShadowedString(batch, finalFont, sFinalText, finalTimerPosition, finalCol, 1);

            }

            Fonts.DrawShadowedString(batch, hudFont, sLevel, levelPosition,
                Color.Yellow, 1);

            // player experience
            Vector2 xpBarPosition = screen;
            xpBarPosition.X += 6+59;
            xpBarPosition.Y += 53+5;

            var xpValue = (float)PlayerStatHolder.PlayerStatistics.Experience;

            var xpNeededValue = (float)PlayerStatHolder.PlayerStatistics.ExperienceNeeded;
            Texture2D xpBarFrontTexture = this.playerXPBar;

            var isMaxLevel = PlayerStatHolder.PlayerStatistics.IsMaxLevel;
            // At max level the bar is drawn full, using the maxed texture.
            if(isMaxLevel)
            {
                xpValue = xpNeededValue;
                xpBarFrontTexture = this.playerXPBarMaxed;
            }


            DrawPercentageBar(batch,
                this.playerXPBarEmpty,
                xpBarFrontTexture,
                xpBarPosition,
                xpValue,
                xpNeededValue);


            // The boss bar appears only when the level has a boss interface, and bossHealthOverlay
            // was loaded for exactly that case.
            if (this.level.BossInterface != null)
            {
                float fBossHealth = level.BossInterface.GetHealth();
                DrawBossHPBar(batch, fBossHealth);
            }

            // The banner is drawn last so it sits above every other HUD element while it slides.
            if(level.databaseUpdated)
            {
                batch.Draw(databaseUpdatedTexture, databaseUpdatedPosition, Color.White);
            }

            // Closes the single batch that DrawHud opened for all of its elements.
            batch.End();

            #endregion
        }
        #endregion


    }
}
