/*
 * Holds one level of the platformer, either for play or for editing. The constructor parses a text
 * level made of a main section, a [background] section and a [foreground] section into four
 * parallel Tile grids. While it parses, it fills lists of coins, fruit, hack boards, enemies,
 * zappers, spikes, cannons, moving platforms and animated overlays. Each frame, Update moves the
 * player first and then tests every other object against the player's new bounding rectangle. Draw
 * scrolls the camera and paints the parallax layers, grids and objects in a fixed back-to-front
 * order. Progress is read from and written to the shared PlayerStatHolder.PlayerStatistics object,
 * and other classes call back in through the public Create, Spawn and DisableTrap methods; in
 * editor mode the grids are 400 by 200, the raw characters are kept, and gameplay updates are
 * skipped.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using EasyStorage;

namespace Platformer
{
    /// <summary>
    /// Owns its assets through the ContentManager passed to the constructor. Dispose unloads that
    /// whole manager, so it should be disposed only when nothing else still needs assets loaded
    /// through the same manager.
    /// </summary>
    class Level : IDisposable
    {
        /// <summary>
        /// Main collision grid, indexed [column, row]. Solid tiles, slopes and pipes keep their
        /// texture here and are drawn after the entities. Every other parsed cell keeps only its
        /// Collision here, while its picture goes to tilesBehind. GetCollision and the two
        /// player-position queries read this grid.
        /// </summary>
        private Tile[,] tiles;
        /// <summary>
        /// Drawn after the background but before coins, the player and enemies, so items, doors,
        /// ladders, shop computers and similar passable objects appear behind characters.
        /// DisableTrap and ChangePurchaseScreen swap the art held here.
        /// </summary>
        private Tile[,] tilesBehind;
        /// <summary>
        /// Decorative back layer, drawn first of the four grids. No collision query in this class
        /// reads it; only SweepLevel inspects it, to build background edge overlays.
        /// </summary>
        private Tile[,] tilesBackground;
        /// <summary>
        /// Drawn after the main grid and over all entities. Its Collision values also mark spawn
        /// points (EnemySpawn, HackcardSpawn, ParticleCannon), which the Get...Position methods
        /// scan for.
        /// </summary>
        private Tile[,] tilesForeground;
        /// <summary>
        /// Three parallax layers, picked in the constructor from the level index and all drawn at
        /// the start of Draw.
        /// </summary>
        private Layer[] layers;
        /// <summary>
        /// Raised when a player shot kills an enemy of a type not yet in the unlock list. Nothing
        /// in this class clears it again.
        /// </summary>
        public bool databaseUpdated = false;
        /// <summary>
        /// Index of the last parallax layer drawn. Draw loops from 0 through this value inclusive,
        /// so with the value 2 all three layers are drawn.
        /// </summary>
        private const int EntityLayer = 2;

        /// <summary>
        /// Created by LoadStartTile during parsing. Outside editor mode, parsing fails when no
        /// start tile exists, so gameplay code uses this field without null checks.
        /// </summary>
        private Player player;
        /// <summary>
        /// Pixel centre of the exit tile, or InvalidPosition when the level has none. Outside
        /// editor mode, a level without an exit must contain a boss.
        /// </summary>
        private Point exit = InvalidPosition;

        /// <summary>
        /// Created only in editor mode. ScrollCamera follows its position instead of the player's,
        /// and Draw draws it last before the hack screen.
        /// </summary>
        private LevelEditor _levelEditor;

        /// <summary>
        /// Sum of CoinValue over every coin still in the list. A collected coin counts until it is
        /// removed. The sum is rebuilt from zero each Update and, when an editor exists, each Draw.
        /// </summary>
        private int totalCoinValue = 0;

        /// <summary>
        /// Floating damage, experience and status texts, created by the Create...Text methods and
        /// dropped once each reports ShouldRemove.
        /// </summary>
        private List<ScrollingText> scrollingTexts = new List<ScrollingText>();
        private List<Coin> coins = new List<Coin>();
        private List<Fruit> fruits = new List<Fruit>();
        private List<HackBoard> hackboards = new List<HackBoard>();
        private List<Enemy> enemies = new List<Enemy>();
        private List<ZapperTile> zapperTiles = new List<ZapperTile>();
        /// <summary>
        /// Holds both player-owned and enemy-owned shots. UpdateProjectiles splits them by
        /// PlayerOwned to decide what each shot can hit.
        /// </summary>
        private List<Projectile> projectiles = new List<Projectile>();
        private List<Spikes> spikes = new List<Spikes>();
        private List<Sparkles> sparkleEffects = new List<Sparkles>();
        /// <summary>
        /// Player smoke is kept apart from other sparkles so that CreatePlayerParticleEffect can
        /// cap its count at 20 and throttle it with SmokeDelayTime.
        /// </summary>
        private List<Sparkles> playerSmokeEffects = new List<Sparkles>();
        /// <summary>
        /// Cannons are updated every frame, can be zapped by player shots, and fire through
        /// CreateCannonProjectile.
        /// </summary>
        private List<Cannon> cannonTiles = new List<Cannon>();
        /// <summary>
        /// Aimed boss shots, updated only while a boss exists.
        /// </summary>
        private List<BossProjectile> bossProjectiles = new List<BossProjectile>();
        /// <summary>
        /// Horizontally moving platforms. UpdateMovableTiles adds each one's Velocity to the
        /// player's position while the player stands on it.
        /// </summary>
        public List<MovableTile> movableTiles = new List<MovableTile>();
        /// <summary>
        /// Vertically moving tiles built from the MovingPlatformDown and MovingStructureDown
        /// characters. They carry the player the same way movableTiles do.
        /// </summary>
        public List<FloatingTile> floatingTiles = new List<FloatingTile>();
        /// <summary>
        /// Drawn after the main and foreground grids. It holds the edge overlays from sweeping the
        /// main grid plus the acid, lava, goo, gas and thorn animations.
        /// </summary>
        private List<AnimatedTile> foregroundTiles = new List<AnimatedTile>();
        /// <summary>
        /// Edge overlays from sweeping the background grid, drawn right after the background grid
        /// itself.
        /// </summary>
        private List<AnimatedTile> backgroundTiles = new List<AnimatedTile>();
        /// <summary>
        /// Multi-frame background props such as computer screens, flashing lights and fans. Each is
        /// anchored at the bottom centre of its cell.
        /// </summary>
        private List<BackgroundAnimatedTile> animatedTiles = new List<BackgroundAnimatedTile>();

        /// <summary>
        /// Holds at most one battery; a later battery character in the file replaces an earlier
        /// one. The field is set to null once removal is due, and Update and Draw both skip a null
        /// battery.
        /// </summary>
        private Battery battery;
        /// <summary>
        /// Same single-instance rule as battery: the last secret file character parsed wins, and
        /// the field becomes null after removal.
        /// </summary>
        private SecretFile secretFile;

        /// <summary>
        /// Set during Update when the grounded player stands on the exit without every fruit. It is
        /// cleared at the start of that check each frame, so the warning only shows while the
        /// condition holds.
        /// </summary>
        private bool _showMissingFruit = false;

        /// <summary>
        /// Particle system owned by this level, created after parsing and advanced in Update.
        /// </summary>
        private ParticleSystem _particleSystem;
        /// <summary>
        /// Created in the constructor. CreateHackScreen opens it, and Update and Draw advance and
        /// draw it every frame.
        /// </summary>
        private HackScreen hackScreen;

        /// <summary>
        /// Fixed seed, so the tile variations drawn during parsing repeat each time a level is
        /// built. Draw also uses it for camera shake, which advances the same sequence.
        /// </summary>
        public Random random = new Random(354668);
        /// <summary>
        /// Shared projectile, explosion and smoke textures, loaded once in the constructor and
        /// handed to each projectile and effect.
        /// </summary>
        private PublicTexture projectileTextures;

        /// <summary>
        /// Sentinel meaning that no exit was parsed. It cannot be the centre of a cell with
        /// non-negative coordinates.
        /// </summary>
        private static readonly Point InvalidPosition = new Point(-1, -1);

        /// <summary>
        /// Pixel bottom centre of the start tile. StartNewLife puts the player back here.
        /// </summary>
        private Vector2 start;

        /// <summary>
        /// Seconds left before another player smoke puff may be added. UpdateSparkleEffects counts
        /// it down, and it is reset to MaxSmokeDelayTime whenever a puff is accepted.
        /// </summary>
        private float SmokeDelayTime = 0f;
        private const float MaxSmokeDelayTime = 0.15f;

        /// <summary>
        /// Starts true and is set to false at the end of the constructor. It is not set again
        /// anywhere in this class.
        /// </summary>
        public bool _playerStatisticsSaved = true;

        /// <summary>
        /// DisableTrap sets this flag and the position below. Draw then plays doorOpeningPlayer
        /// there and clears the flag when the last frame is reached.
        /// </summary>
        private bool _doorOpeningAnimationNeeded = false;
        private Vector2 _doorOpeningPosition;

        /// <summary>
        /// Top-left of the view in level pixels. ScrollCamera moves it and clamps it inside the
        /// level, and DrawTiles uses it to choose the visible cells.
        /// </summary>
        public float cameraPositionXAxis;
        public float cameraPositionYAxis;

        public bool UsedRepairUnit = false;

        /// <summary>
        /// Countdown in seconds, used only when LevelIndex is 45. The constructor lowers it to 10.5
        /// when the stored player level is 50, and Update kills the player when it reaches zero.
        /// </summary>
        public float FinalEscapeTime = 13.5f;

        public Texture2D textureHealthbar;
        public Texture2D textureHealthbarRed;

        /// <summary>
        /// Overlays drawn above the player in Draw: one when the player reports a missing hack
        /// card, one when the exit is refused for missing fruit.
        /// </summary>
        private Texture2D textureMissingHack;
        private Texture2D textureMissingFruit;

        /// <summary>
        /// Shop speech-bubble textures. They are loaded only when the level index is 0 and stay
        /// null in every other level.
        /// </summary>
        private Texture2D textureShopHealth;
        private Texture2D textureShopRecovery;
        private Texture2D textureShopArmor;
        private Texture2D textureShopBlaster;

        /// <summary>
        /// Non-looping door animations with different frame times. DisableTrap picks one by door
        /// type and plays it through doorOpeningPlayer.
        /// </summary>
        private Animation steelDoorOpeningAnimation;
        private Animation rustedDoorOpeningAnimation;
        private Animation heavyDoorOpeningAnimation;
        private Animation spikeDoorOpeningAnimation;
        /// <summary>
        /// Plays whichever door animation DisableTrap last started. Only one door animation is
        /// shown at a time.
        /// </summary>
        private AnimationPlayer doorOpeningPlayer;

        /// <summary>
        /// Starts from the saved coin count and is written back to the statistics in OnExitReached.
        /// UpdateCoins caps it at 9999.
        /// </summary>
        private int _coinsCollected = 0;
        /// <summary>
        /// Starts from the saved health-pack count and is written back in OnExitReached.
        /// </summary>
        private int _playersHPPacks = 0;

        /// <summary>
        /// Set once by OnExitReached. While it is true, Update stops calling Player.Update and
        /// stops checking the exit.
        /// </summary>
        private bool reachedExit;
        /// <summary>
        /// Set by OnExitReached when a boss exists, so the boss-death branch in Update runs at most
        /// once.
        /// </summary>
        private bool bossKilled;

        /// <summary>
        /// Fruit picked up in this level. The exit only completes the level once this equals
        /// _totalFruit.
        /// </summary>
        private int _fruitCollected = 0;
        private int _hackCardsCollected = 0;

        /// <summary>
        /// Number of fruit characters parsed; LoadFruitTile increments it. A level with no fruit
        /// leaves it at 0, so its exit works immediately.
        /// </summary>
        private int _totalFruit = 0;

        /// <summary>
        /// Supplied by the caller. All tile, sound and overlay loads go through it, and Dispose
        /// unloads it.
        /// </summary>
        private ContentManager content;

        /// <summary>
        /// Sounds played by this class. projectileExplodeSound is also exposed through a property
        /// for other classes.
        /// </summary>
        private SoundEffect exitReachedSound;
        private SoundEffect laserSoundWeak;
        private SoundEffect laserSoundStrong;
        private SoundEffect projectileExplodeSound;
        private SoundEffect databaseSound;

        /// <summary>
        /// Both flags are fixed at construction. Editor mode changes the grid size, skips
        /// validation and stops gameplay updates. Replaying stops collected fruit from being added
        /// to the saved total at the exit.
        /// </summary>
        private bool _EditorMode = false;
        private bool _replayingLevel = false;
        
        /// <summary>
        /// Raw level characters per cell, kept only in editor mode. AddTile, AddForeTile,
        /// AddBackTile and RemoveTile keep them in step with the tile grids. Cells beyond the
        /// loaded file stay '\0'.
        /// </summary>
        public char[,] backgroundLevel;
        public char[,] normalLevel;
        public char[,] foregroundLevel;

        /// <summary>
        /// Content names of message bubbles. This class only sets messageBubbleNeeded, when the
        /// first battery grants the blaster; other code reads both fields.
        /// </summary>
        public string messageBubbleNeeded = String.Empty;
        public string messageBubbleShown = String.Empty;

        /// <summary>
        /// Assigned after LoadTiles has run, so it still holds 0 while tiles are parsed.
        /// </summary>
        private int _levelIndex;

        /// <summary>
        /// Content name of the secret-file overlay to show. It is set when the player touches a
        /// secret file and left for other code to read.
        /// </summary>
        public string secretFileNeeded = String.Empty;

        /// <summary>
        /// Speech-bubble handshake. Methods here set playerBubbleMessage to a content name and
        /// playerBubbleWaitTime to a delay value. LoadPlayerBubbleTexture loads that asset, sets
        /// playerBubbleNeeded, and clears the message and playerBubbleWaitForMessage.
        /// </summary>
        public float messageWaitTime = 0f;
        public bool playerBubbleNeeded = false;
        public string playerBubbleMessage = String.Empty;
        public float playerBubbleWaitTime = 0f;
        public bool playerBubbleWaitForMessage = false;

        /// <summary>
        /// Texture last loaded by LoadPlayerBubbleTexture, exposed through PlayerBubbleTexture.
        /// </summary>
        private Texture2D playerBubbleTexture;

        /// <summary>
        /// Set by LoadBossTile. A non-null boss adds boss updates, boss projectiles and boss
        /// contact damage, and lets a level without an exit pass validation.
        /// </summary>
        private IBoss _bossInterface;

        public TileCollision shopItemNeeded;

        public Player Player
        {
            get { return player; }
        }

        public LevelEditor LevelEditor
        {
            get { return _levelEditor; }
        }

        /// <summary>
        /// Value of coins still present, collected or not; see totalCoinValue for when it is
        /// rebuilt.
        /// </summary>
        public int TotalCoinValue
        {
            get { return totalCoinValue; }
        }

        public bool ShowMissingFruit
        {
            get { return _showMissingFruit; }
        }

        public ParticleSystem LevelParticles
        {
            get { return _particleSystem; }
        }

        /// <summary>
        /// Forwards to the hack screen, which exists only after the constructor has finished.
        /// </summary>
        public bool IsHacking
        {
            get { return hackScreen.IsShowing; }
        }

        /// <summary>
        /// The public setter changes the count directly, without the 9999 cap that UpdateCoins
        /// applies.
        /// </summary>
        public int CoinsCollected
        {
            get { return _coinsCollected; }
            set { _coinsCollected = value; }
        }

        public int PlayersHPPacks
        {
            get { return _playersHPPacks; }
            set { _playersHPPacks = value; }
        }

        /// <summary>
        /// True once OnExitReached has run, for a normal exit or a boss death.
        /// </summary>
        public bool ReachedExit
        {
            get { return reachedExit; }
        }

        public int FruitCollected
        {
            get { return _fruitCollected; }
        }

        public int HackCardsCollected
        {
            get { return _hackCardsCollected; }
            set { _hackCardsCollected = value; }
        }

        /// <summary>
        /// Count of fruit characters parsed from the file; the exit needs FruitCollected to match
        /// it.
        /// </summary>
        public int TotalFruit
        {
            get { return _totalFruit; }
        }

        public ContentManager Content
        {
            get { return content; }
        }

        public SoundEffect ProjectileExplodeSound
        {
            get { return projectileExplodeSound; }
        }

        public bool IsInEditorMode
        {
            get { return _EditorMode; }
        }

        public int LevelIndex
        {
            get { return _levelIndex; }
        }

        public Texture2D PlayerBubbleTexture
        {
            get { return playerBubbleTexture; }
        }

        public IBoss BossInterface
        {
            get { return _bossInterface; }
        }

        /// <summary>
        /// Builds the level in a fixed order. Counters are seeded from the saved statistics, then
        /// the file is parsed, which creates the player and every entity, then shared assets and
        /// helpers are loaded. Player.ApplyStatistics has to come after LoadTiles because the
        /// player only exists once its start tile has been parsed. Throws NotSupportedException for
        /// an unknown tile character, a second start or exit, a missing start, or neither exit nor
        /// boss in a playable level.
        /// </summary>
        public Level(ContentManager contentProvider, Stream fileStream, int levelIndex, bool bReplaying, bool bEditorMode)
        {
            content = contentProvider;
            
            // Reset numerical data
            _totalFruit = 0;
            _fruitCollected = 0;
            // Coins and health packs carry over from the saved statistics. Without statistics,
            // both start at zero.
            if (PlayerStatHolder.PlayerStatistics != null)
            {
                _coinsCollected = PlayerStatHolder.PlayerStatistics.Coins;
                _playersHPPacks = PlayerStatHolder.PlayerStatistics.HealthPacks;
            }
            else
            {
                _coinsCollected = 0;
                _playersHPPacks = 0;
            }
            _hackCardsCollected = 0;

            // Specify if in editor mode
            _EditorMode = bEditorMode;
            // The editor receives this level before any grid exists. _EditorMode is set before
            // LoadTiles because parsing reads it to size the grids and skip validation.
            if (bEditorMode)
                _levelEditor = new LevelEditor(this);

            _replayingLevel = bReplaying;
            
            // Load level
            LoadTiles(fileStream);
            
            // Create more resources
            layers = new Layer[3];
            // The background set depends on the index. Below 24 uses the 'Pass' layers, 24 through
            // 44 the 'Volcano' layers, and 45 or higher 'Pass' again. For example, index 30 loads
            // Backgrounds/LayerVolcano0, 1 and 2.
            string layerName = "Backgrounds/Layer";
            if (levelIndex < 24)
                layerName += "Pass";
            else if (levelIndex < 45)
                layerName += "Volcano";   
            else
                layerName += "Pass";

            // Each layer gets its own rate argument, while Draw hands all three the same camera
            // position.
            layers[0] = new Layer(Content, layerName + "0", 0.2f, 0f);
            layers[1] = new Layer(Content, layerName + "1", 0.5f, 0f);
            layers[2] = new Layer(Content, layerName + "2", 0.8f, 0f);

            projectileTextures = new PublicTexture(Content);

            // Door animations are created once per level so that DisableTrap can restart them
            // whenever a door opens.
            steelDoorOpeningAnimation = new Animation(Content.Load<Texture2D>("Tiles/Animation/SteelDoorOpening"), 0.03f, false);
            rustedDoorOpeningAnimation = new Animation(Content.Load<Texture2D>("Tiles/Animation/RustedDoorOpening"), 0.1f, false);
            heavyDoorOpeningAnimation = new Animation(Content.Load<Texture2D>("Tiles/Animation/HeavyDoorOpening"), 0.05f, false);
            spikeDoorOpeningAnimation = new Animation(Content.Load<Texture2D>("Tiles/Animation/SpikeDoorOpening"), 0.07f, false);

            // The results are discarded. These loads only put the open-door and bridge textures
            // into the ContentManager cache, so DisableTrap's later loads of the same names return
            // assets that are already loaded.
            Content.Load<Texture2D>("Tiles/Objects/SteelDoorOpen");
            Content.Load<Texture2D>("Tiles/Objects/LaserDoor");
            Content.Load<Texture2D>("Tiles/Objects/RustedDoorOpen");
            Content.Load<Texture2D>("Tiles/Objects/HeavyDoorOpen");
            Content.Load<Texture2D>("Tiles/Glows/ForceFieldBridgeActive");

            // Healthbar textures are public for other code; this class loads them but does not
            // draw them.
            textureHealthbar = content.Load<Texture2D>("Overlays/Healthbar");
            textureHealthbarRed = content.Load<Texture2D>("Overlays/HealthbarRed");

            textureMissingHack = content.Load<Texture2D>("Sprites/MissingHack");
            textureMissingFruit = content.Load<Texture2D>("Sprites/MissingFruit");

            // Every sound is loaded up front, so the Update paths only play already-loaded
            // effects.
            exitReachedSound = content.Load<SoundEffect>("Sounds/ExitReached");
            laserSoundWeak = content.Load<SoundEffect>("Sounds/Projectiles/LaserWeak");
            laserSoundStrong = content.Load<SoundEffect>("Sounds/Projectiles/LaserStrong");
            projectileExplodeSound = content.Load<SoundEffect>("Sounds/Generic/ProjectileExplode");
            databaseSound = content.Load<SoundEffect>("Sounds/Announcements/Database Updated");

            // Check to see if existing player statistics are still active, if so, apply them to new player
            if (!bEditorMode)
                this.Player.ApplyStatistics(PlayerStatHolder.PlayerStatistics);

            // Both helpers take this level and are created after parsing, so they can see the
            // finished grids and player.
            _particleSystem = new ParticleSystem(this);
            hackScreen = new HackScreen(this);

            // Create shops
            if (levelIndex == 0)
            {
                // Only level 0 loads the shop bubble textures that Draw uses for the player's
                // ShowShop overlays.
                textureShopHealth = content.Load<Texture2D>("Overlays/Speech_Bubble_Healthpack");
                textureShopRecovery = content.Load<Texture2D>("Overlays/Speech_Bubble_RecoveryUnit");
                textureShopArmor = content.Load<Texture2D>("Overlays/Speech_Bubble_Armor");
                textureShopBlaster = content.Load<Texture2D>("Overlays/Speech_Bubble_Blaster");
            }

            // Assigned only now, after parsing, so nothing reached from LoadTiles sees the real
            // index.
            this._levelIndex = levelIndex;

            // Set bool here to false
            _playerStatisticsSaved = false;

            // A stored player level of exactly 50 shortens the countdown from 13.5 to 10.5
            // seconds. Any other level keeps 13.5.
            if (PlayerStatHolder.PlayerStatistics != null && PlayerStatHolder.PlayerStatistics.PlayerLevel == 50)
                FinalEscapeTime = 10.5f;

            // The stored run timer is reset to zero whenever a level is built and statistics
            // exist.
            if (PlayerStatHolder.PlayerStatistics != null)
            PlayerStatHolder.PlayerStatistics.TotalTimeTaken = 0.0;
        }

        /// <summary>
        /// True for the twelve red, green and blue pipe pieces. LoadTiles uses it to keep pipes in
        /// the main grid, drawn in front of characters, even though their collision is Passable.
        /// </summary>
        private bool TileIsPipe(TileType tt)
        {
            if (tt == TileType.PipeRedLeft
                || tt == TileType.PipeRedMiddle
                || tt == TileType.PipeRedMiddleHole
                || tt == TileType.PipeRedRight
                || tt == TileType.PipeGreenLeft
                || tt == TileType.PipeGreenMiddle
                || tt == TileType.PipeGreenMiddleHole
                || tt == TileType.PipeGreenRight
                || tt == TileType.PipeBlueLeft
                || tt == TileType.PipeBlueMiddle
                || tt == TileType.PipeBlueMiddleHole
                || tt == TileType.PipeBlueRight)
                return true;

            return false;
        }

        /// <summary>
        /// Reads the whole file, splits it into three sections, then builds each cell by passing
        /// the same [x, y] character from each section to LoadTile, LoadBackTile and
        /// LoadForegroundTile, which also create the entities. Outside editor mode, it then adds
        /// edge overlays and checks the start and exit rules. The background and foreground
        /// sections need at least as many lines as the main section, because each cell reads the
        /// same row and column from all three.
        /// </summary>
        private void LoadTiles(Stream fileStream)
        {
            // Unknown level details
            int expectedLength;
            // Two flags decide which list each line joins. Lines before any marker go to the main
            // list, lines after [background] to the background list, and lines after [foreground]
            // to the foreground list. The marker lines themselves are not stored.
            bool backReached = false;
            bool foreReached = false;
            List<string> lines = new List<string>();
            List<string> bglines = new List<string>();
            List<string> fglines = new List<string>();

            // Read in lines from the file
            using (StreamReader reader = new StreamReader(fileStream))
            {
                string line = reader.ReadLine();
                // The first line's width sets the length that every later non-marker line must
                // have, in all three sections.
                expectedLength = line.Length;

                while (line != null)
                {
                    if (line == "[background]")
                        backReached = true;
                    else if (line == "[foreground]")
                        foreReached = true;
                    else
                    {
                        if (backReached == false && foreReached == false)
                            lines.Add(line);
                        else if (backReached == true && foreReached == false)
                            bglines.Add(line);
                        else
                            fglines.Add(line);

                        // Any line of a different length aborts loading. The number in the message
                        // is lines.Count at that moment.
                        if (line.Length != expectedLength)
                            throw new Exception(String.Format("The length of line {0} is different from " +
                                "all preceeding lines.", lines.Count));
                    }
                    
                    line = reader.ReadLine();
                }
            }

            // Check level size
            int width = (lines[0].Length);
            // The size comes from the main section only; the other sections are indexed within the
            // same bounds.
            int height = (lines.Count);

            // The editor gets a fixed 400 by 200 canvas so tiles can be placed beyond the file's
            // extent. Only the file's area is filled below; the rest holds default tiles.
            if (_EditorMode)
            {
                width = 400;
                height = 200;

                normalLevel = new char[width,height];
                backgroundLevel = new char[width,height];
                foregroundLevel = new char[width,height];
            }

            // Create level arrays
            tiles = new Tile[width, height];
            // All four grids have the same size, which SweepLevel and DrawTiles rely on when they
            // index them with Width and Height.
            tilesBehind = new Tile[width, height];
            tilesBackground = new Tile[width, height];
            tilesForeground = new Tile[width, height];

            // Get content from loaded lines
            for (int y = 0; y < lines.Count; ++y)
            {
                // Columns run to the first main line's width, which every line matched in the
                // length check.
                for (int x = 0; x < lines[0].Length; ++x)
                {
                    // The three characters for one cell come from the same row and column of their
                    // sections.
                    char tileType = lines[y][x];
                    char tileBack = bglines[y][x];
                    char tileFore = fglines[y][x];

                    // A NUL or space in the foreground becomes '!' before the cast, so such a cell
                    // is read as the foreground character '!'.
                    if (tileFore == 0 || tileFore == ' ')
                        tileFore = '!';
                    
                    // Each character is cast straight to its enum. An unlisted character reaches
                    // the default branch of its loader and throws.
                    TileType tt = (TileType)tileType;
                    BackTileType btt = (BackTileType)tileBack;
                    ForegroundTileType ftt = (ForegroundTileType)tileFore;

                    // Load tile
                    Tile tile = LoadTile(tt, x, y);
                    // The main tile is loaded first, so a cell's entity (enemy, coin, start point)
                    // is registered before its background and foreground tiles are built.
                    Tile back = LoadBackTile(btt, x, y);
                    Tile fore = LoadForegroundTile(ftt, x, y);

                    // Add to editor if required
                    if (_EditorMode)
                    {
                        // The editor stores the foreground character after the NUL-or-space to '!'
                        // substitution.
                        normalLevel[x, y] = tileType;
                        backgroundLevel[x, y] = tileBack;
                        foregroundLevel[x, y] = tileFore;
                    }

                    // Any enemies, or items must be rendered behind all normal tiles,
                    // otherwise, normal tiles are rendered on top of them.
                    if (tile.Collision != TileCollision.Impassable && tile.Collision != TileCollision.SlopeDown
                        && tile.Collision != TileCollision.SlopeUp
                        && !TileIsPipe(tt))
                    {
                        // Cells that are neither solid, slopes nor pipes (items, doors, ladders,
                        // hazards, shops, blank space) put their picture in tilesBehind, behind
                        // characters.
                        tilesBehind[x, y] = tile;
                        // Only Collision is written into the main grid element, so that element
                        // keeps no texture and DrawTiles skips it. The cell still blocks, hurts or
                        // triggers through the main grid.
                        tiles[x, y].Collision = tile.Collision;
                    }
                    else
                        tiles[x, y] = tile;

                    // These four background types are moved forward. The background cell copies
                    // its left neighbour's background tile, and the pipe or beam itself is drawn
                    // in tilesBehind. Because this runs after the main tile step, it replaces any
                    // picture placed in tilesBehind for this cell.
                    if (btt == BackTileType.BackPipeRedLeft
                        || btt == BackTileType.BackMetalBeam
                        || btt == BackTileType.BackPipeGreenLeft
                        || btt == BackTileType.BackPipeBlueLeft)
                    {
                        // The copy relies on the left neighbour having been built earlier in this
                        // row by the left-to-right loop.
                        tilesBackground[x, y] = tilesBackground[x -1, y];
                        tilesBehind[x, y] = back;
                    }
                    else
                        tilesBackground[x, y] = back;
                    
                    // Foreground tiles always go to their own grid, whatever the main tile was.
                    tilesForeground[x, y] = fore;
                }
            }

            #region Sweep Tiles

            // Overlays and validation run only for playable levels; the editor accepts incomplete
            // layouts.
            if (!_EditorMode)
            {
                // Sweep tile arrays for animated tiles
                SweepLevel(tiles, foregroundTiles);
                // Main-grid edges go to foregroundTiles and background edges to backgroundTiles,
                // matching the grids each list is drawn with. Sweeping the main grid first also
                // writes the door filler tiles before the background sweep reads the main grid.
                SweepLevel(tilesBackground, backgroundTiles);

                // Both checks run after the whole file is parsed, so the position of the start,
                // exit or boss in the file does not matter.
                if (Player == null)
                    throw new NotSupportedException("A level must have a starting point.");
                if (exit == InvalidPosition && _bossInterface == null)
                    throw new NotSupportedException("A level must have an exit or a boss.");
            }

            #endregion
        }

        
        /// <summary>
        /// A tile may grow an edge overlay toward a direction if its Surround list holds that
        /// direction or All. For example, Brick lists only Left and Right, so it never gets top,
        /// bottom or diagonal overlays.
        /// </summary>
        private bool CheckTileSurround(Tile tile, TileSurroundings check)
        {
            bool allowed = false;
            List<TileSurroundings> surrounds = tile.Surround;

            // Contains on the list ignores duplicates, so a direction listed twice behaves like
            // one entry.
            if (surrounds.Contains(TileSurroundings.All) || surrounds.Contains(check))
                allowed = true;

            return allowed;
        }

        // Will sweep through the tile array and create animated overlays for synamically 
        // placed tiles when required
        private void SweepLevel(Tile[,] tileGrid, List<AnimatedTile> tileList)
        {
            // Places an AnimatedTile in each empty neighbouring cell, in all eight directions, of
            // every named tile; the overlay uses the tile's texture name plus a direction suffix.
            // It also writes EnemyStopped filler under door tiles. bTileGrid is true when the main
            // grid is swept. For any other grid, an overlay is placed only where the main grid's
            // cell also has no texture.
            bool bTileGrid = (tileGrid == tiles);

            // Sweep
            for (int j = 0; j < Height; j++)
            {
                // The loops use the main grid's Width and Height, so any grid swept must have the
                // same size.
                for (int i = 0; i < Width; i++)
                {
                    // Will only attempt to look for a tile if one is present
                    string name = tileGrid[i, j].TextureName;
                    // Only tiles given a texture name get overlays. Tiles from the two- and
                    // three-argument LoadTile overloads have an empty name and are skipped, as are
                    // empty cells.
                    if (!String.IsNullOrEmpty(name))
                    {
                        Tile tile = tileGrid[i, j];
                        
                        // Row 0 has no row above, so top overlays are skipped there. Each diagonal
                        // and side check below has a matching column guard.
                        if (j > 0)
                        {
                            #region Top Tiles
                            // Diagonal tile top left
                            if (i > 0)
                            {
                                // No tile in tile
                                if (tileGrid[i - 1, j - 1].Texture == null)
                                {
                                    // For the main grid, the short circuit skips the second test.
                                    // For the background grid, the main grid's cell must be empty
                                    // as well.
                                    if (bTileGrid || tiles[i - 1, j - 1].Texture == null)
                                    {
                                        if (CheckTileSurround(tile, TileSurroundings.LeftTop))
                                        {
                                            // Example: a Dirt tile with an empty cell to its upper
                                            // left loads 'Tiles/Dirt/DirtTopLeft'. Dirt slopes
                                            // share the base name 'Dirt/Dirt', so they use the
                                            // same edge art.
                                            name = tileGrid[i, j].TextureName + "TopLeft";

                                            // Overlays are passable and take the source tile's
                                            // colour, so a red-tinted Rock tile gets red-tinted
                                            // edges.
                                            Tile topleftTile = LoadTile(name, TileCollision.Passable, tileGrid[i, j].TileColor);
                                            // The overlay sits in the empty neighbouring cell, not
                                            // in the source cell.
                                            Rectangle topleftRect = GetBounds(i - 1, j - 1);
                                            Vector2 topleftPos = new Vector2(topleftRect.X, topleftRect.Y);
                                            AnimatedTile animtopleft = new AnimatedTile(this, topleftTile, topleftPos);

                                            tileList.Add(animtopleft);
                                        }
                                    }
                                }
                            }

                            // Is nothing above us
                            if (tileGrid[i, j - 1].Texture == null)
                            {
                                if (bTileGrid || tiles[i, j - 1].Texture == null)
                                {
                                    if (CheckTileSurround(tile, TileSurroundings.Top))
                                    {
                                        // With nothing above, the 'Top' overlay is placed in the
                                        // cell directly above the tile.
                                        name = tileGrid[i, j].TextureName + "Top";

                                        Tile toptile = LoadTile(name, TileCollision.Passable, tileGrid[i, j].TileColor);
                                        Rectangle toptileRect = GetBounds(i, j - 1);
                                        Vector2 toptilePos = new Vector2(toptileRect.X, toptileRect.Y);
                                        AnimatedTile animtop = new AnimatedTile(this, toptile, toptilePos);

                                        tileList.Add(animtop);
                                    }
                                }
                            }

                            // Diagonal tile top right
                            if (i < Width - 1)
                            {
                                // No tile in tile
                                if (tileGrid[i + 1, j - 1].Texture == null)
                                {
                                    if (bTileGrid || tiles[i + 1, j - 1].Texture == null)
                                    {
                                        if (CheckTileSurround(tile, TileSurroundings.RightTop))
                                        {
                                            name = tileGrid[i, j].TextureName + "TopRight";

                                            Tile toprightTile = LoadTile(name, TileCollision.Passable, tileGrid[i, j].TileColor);
                                            Rectangle toprightRect = GetBounds(i + 1, j - 1);
                                            Vector2 toprightPos = new Vector2(toprightRect.X, toprightRect.Y);
                                            AnimatedTile animtopright = new AnimatedTile(this, toprightTile, toprightPos);

                                            tileList.Add(animtopright);
                                        }
                                    }
                                }
                            }
                            #endregion
                        }

                        #region Left & Right Tile
                        // Is nothing to the left
                        if (i > 0)
                        {
                            // Will look for empty tile
                            if (tileGrid[i - 1, j].Texture == null)
                            {
                                // The left and right checks run on every row, including row 0 and
                                // the last row.
                                if (bTileGrid || tiles[i - 1, j].Texture == null)
                                {
                                    if (CheckTileSurround(tile, TileSurroundings.Left))
                                    {
                                        name = tileGrid[i, j].TextureName + "Left";

                                        Tile lefttile = LoadTile(name, TileCollision.Passable, tileGrid[i, j].TileColor);
                                        Rectangle lefttileRect = GetBounds(i - 1, j);
                                        Vector2 lefttilePos = new Vector2(lefttileRect.X, lefttileRect.Y);
                                        AnimatedTile animleft = new AnimatedTile(this, lefttile, lefttilePos);

                                        tileList.Add(animleft);
                                    }
                                }
                            }
                        }

                        // Will look for empty tile
                        if (i < Width - 1)
                        {
                            // Is nothing to the right
                            if (tileGrid[i + 1, j].Texture == null)
                            {
                                if (bTileGrid || tiles[i + 1, j].Texture == null)
                                {
                                    if (CheckTileSurround(tile, TileSurroundings.Right))
                                    {
                                        name = tileGrid[i, j].TextureName + "Right";

                                        Tile righttile = LoadTile(name, TileCollision.Passable, tileGrid[i, j].TileColor);
                                        Rectangle righttileRect = GetBounds(i + 1, j);
                                        Vector2 righttilePos = new Vector2(righttileRect.X, righttileRect.Y);
                                        AnimatedTile animright = new AnimatedTile(this, righttile, righttilePos);

                                        tileList.Add(animright);
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Bottom Tiles
                        // The last row has no row below, so all bottom overlays are skipped there.
                        if (j < Height - 1)
                        {
                            // Will look for empty tile
                            if (i > 0)
                            {
                                // Will look for empty tile
                                if (tileGrid[i - 1, j + 1].Texture == null)
                                {
                                    if (bTileGrid || tiles[i - 1, j + 1].Texture == null)
                                    {
                                        if (CheckTileSurround(tile, TileSurroundings.LeftBottom))
                                        {
                                            name = tileGrid[i, j].TextureName + "BottomLeft";

                                            Tile lefttile = LoadTile(name, TileCollision.Passable, tileGrid[i, j].TileColor);
                                            Rectangle lefttileRect = GetBounds(i - 1, j + 1);
                                            Vector2 lefttilePos = new Vector2(lefttileRect.X, lefttileRect.Y);
                                            AnimatedTile animleft = new AnimatedTile(this, lefttile, lefttilePos);

                                            tileList.Add(animleft);
                                        }
                                    }
                                }
                            }

                            // Is nothing below us
                            if (tileGrid[i, j + 1].Texture == null)
                            {
                                if (bTileGrid || tiles[i, j + 1].Texture == null)
                                {
                                    if (CheckTileSurround(tile, TileSurroundings.Bottom))
                                    {
                                        // Example: a Grass tile with an empty cell beneath it adds
                                        // 'Tiles/Grass/GrassBottom' in that cell.
                                        name = tileGrid[i, j].TextureName + "Bottom";

                                        Tile bottomtile = LoadTile(name, TileCollision.Passable, tileGrid[i, j].TileColor);
                                        Rectangle bottomtileRect = GetBounds(i, j + 1);
                                        Vector2 bottomtilePos = new Vector2(bottomtileRect.X, bottomtileRect.Y);
                                        AnimatedTile animbottom = new AnimatedTile(this, bottomtile, bottomtilePos);

                                        tileList.Add(animbottom);
                                    }
                                }
                            }

                            if (i < Width - 1)
                            {
                                // Will look for empty tile
                                if (tileGrid[i + 1, j + 1].Texture == null)
                                {
                                    if (bTileGrid || tiles[i + 1, j + 1].Texture == null)
                                    {
                                        if (CheckTileSurround(tile, TileSurroundings.RightBottom))
                                        {
                                            name = tileGrid[i, j].TextureName + "BottomRight";

                                            Tile righttile = LoadTile(name, TileCollision.Passable, tileGrid[i, j].TileColor);
                                            Rectangle righttileRect = GetBounds(i + 1, j + 1);
                                            Vector2 righttilePos = new Vector2(righttileRect.X, righttileRect.Y);
                                            AnimatedTile animright = new AnimatedTile(this, righttile, righttilePos);

                                            tileList.Add(animright);
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }

                    // Check for doors
                    if (IsDoorStructure(tileGrid[i, j].Collision))
                    {
                        // Runs for every cell, named or not. Any door found in the swept grid gets
                        // a passable, textureless EnemyStopped tile written into the main grid
                        // directly below it, replacing whatever the file had there. DisableTrap
                        // later opens this cell together with the door.
                        Tile openTile = new Tile(null, TileCollision.EnemyStopped);
                        tiles[i, j + 1] = openTile;
                    }
                }

            }
        }

        /// <summary>
        /// The five door kinds that occupy two rows; SweepLevel creates filler below them.
        /// ForceFieldDoor and ShieldComputer are not in this set.
        /// </summary>
        private bool IsDoorStructure(TileCollision collision)
        {
            return collision == TileCollision.HeavyDoor
                || collision == TileCollision.LaserDoorA
                || collision == TileCollision.SpikeDoor
                || collision == TileCollision.SteelDoor
                || collision == TileCollision.RustedDoor;
        }

        /// <summary>
        /// Maps one main-section character to a tile. Decorative and solid cases return a textured
        /// tile. Entity cases (coins, enemies, zappers, start, exit, hazards, bosses and more)
        /// create their object for this cell and return a tile that only carries collision.
        /// Unlisted characters throw NotSupportedException with the cell position.
        /// </summary>
        private Tile LoadTile(TileType tileType, int x, int y)
        {
            switch (tileType)
            {
                // Blank space
                case TileType.BlankSpace:
                    return new Tile(null, TileCollision.Passable);
                // Level terminator - move to next
                case TileType.Exit:
                    // The exit tile also records the exit point that Update tests the player
                    // against.
                    return LoadExitTile(x, y);
                

                // Fruit and Coins
                case TileType.Fruit:
                    // Each fruit also raises _totalFruit, which sets how many must be collected
                    // before the exit works.
                    return LoadFruitTile(x, y);
                case TileType.CoinBronze:
                    return LoadCoinTile(x, y, Coin.CoinType.Bronze);
                case TileType.HackBoard:
                    return LoadHackBoardTile(x, y);


                // Structure
                case TileType.Structure:
                    // Among the structure pieces, the left and right slopes collide as slopes,
                    // while the SlopeDown and SlopeUp pieces collide as fully solid tiles.
                    return LoadTile("Structure/Structure", TileCollision.Impassable);
                case TileType.StructureSlopeLeft:
                    return LoadTile("Structure/StructureSlopeLeft", TileCollision.SlopeUp);
                case TileType.StructureSlopeRight:
                    return LoadTile("Structure/StructureSlopeRight", TileCollision.SlopeDown);
                case TileType.StructureSlopeDown:
                    return LoadTile("Structure/StructureSlopeDown", TileCollision.Impassable);
                case TileType.StructureSlopeUp:
                    return LoadTile("Structure/StructureSlopeUp", TileCollision.Impassable);
                case TileType.StructurePlatform:
                    return LoadTile("Structure/StructurePlatform", TileCollision.Platform);
                


                // Enemies
                case TileType.EnemyA:
                    // The arguments after the sprite set are health, melee damage, projectile
                    // damage, experience, projectile kind and enemy type number. For example,
                    // EnemyC has 190 health, 20 melee and 25 projectile damage, and gives 320
                    // experience.
                    return LoadEnemyTile(x, y, "MonsterA", 40, 15, 0, 100, EnemyProjectileType.None, 1);
                case TileType.EnemyB:
                    return LoadEnemyTile(x, y, "MonsterB", 110, 25, 15, 200, EnemyProjectileType.Spit, 2);
                case TileType.EnemyC:
                    return LoadEnemyTile(x, y, "MonsterC", 190, 20, 25, 320, EnemyProjectileType.RedLaserWeak, 3);
                case TileType.EnemyD:
                    return LoadEnemyTile(x, y, "MonsterD", 260, 40, 35, 440, EnemyProjectileType.RedLaserStrong, 4);
                case TileType.EnemyE:
                    return LoadEnemyTile(x, y, "MonsterE", 350, 40, 50, 520, EnemyProjectileType.PurpleLaserWeak, 5);
                case TileType.EnemyF:
                    return LoadEnemyTile(x, y, "MonsterF", 430, 70, 65, 580, EnemyProjectileType.PurpleLaserStrong, 6);
                case TileType.EnemyG:
                    return LoadEnemyTile(x, y, "MonsterG", 480, 90, 0, 660, EnemyProjectileType.None, 7);
                case TileType.EnemyH:
                    return LoadEnemyTile(x, y, "MonsterH", 570, 100, 90, 760, EnemyProjectileType.FlameDark, 8);
                case TileType.EnemyI:
                    return LoadEnemyTile(x, y, "MonsterI", 650, 120, 105, 840, EnemyProjectileType.FlameBright, 9);
                case TileType.EnemyJ:
                    return LoadEnemyTile(x, y, "MonsterJ", 700, 130, 140, 920, EnemyProjectileType.FlameBlueSpit, 10);
                case TileType.EnemyK:
                    return LoadEnemyTile(x, y, "MonsterK", 850, 160, 150, 1000, EnemyProjectileType.GreenLaserWeak, 11);
                case TileType.EnemyL:
                    return LoadEnemyTile(x, y, "MonsterL", 1200, 170, 180, 1080, EnemyProjectileType.GreenLaserStrong, 12); 
                case TileType.EnemyM:
                    return LoadEnemyTile(x, y, "MonsterM", 2200, 210, 300, 1300, EnemyProjectileType.ZapperBall, 13); 

                case TileType.EnemyBarrel:
                    // The barrel is built as an enemy with 10000 health, no damage, no experience
                    // and type number 0.
                    return LoadEnemyTile(x, y, "MonsterN", 10000, 0, 0, 0, EnemyProjectileType.Spit, 0); 


                // Zappers
                case TileType.ZapperLightHorizontal:
                    // Each zapper becomes an entity. Its own rectangle decides contact, while the
                    // cell itself stays passable.
                    return LoadZapperTile(x, y, ZapperTile.ZapperTypeEnum.Light,
                        ZapperTile.ZapperTileDirection.Horizontal);
                case TileType.ZapperLightVertical:
                    return LoadZapperTile(x, y, ZapperTile.ZapperTypeEnum.Light,
                        ZapperTile.ZapperTileDirection.Vertical);
                case TileType.ZapperMediumHorizontal:
                    return LoadZapperTile(x, y, ZapperTile.ZapperTypeEnum.Medium,
                        ZapperTile.ZapperTileDirection.Horizontal);
                case TileType.ZapperMediumVertical:
                    return LoadZapperTile(x, y, ZapperTile.ZapperTypeEnum.Medium,
                        ZapperTile.ZapperTileDirection.Vertical);
                case TileType.ZapperHeavyHorizontal:
                    return LoadZapperTile(x, y, ZapperTile.ZapperTypeEnum.Heavy,
                        ZapperTile.ZapperTileDirection.Horizontal);
                case TileType.ZapperHeavyVertical:
                    return LoadZapperTile(x, y, ZapperTile.ZapperTypeEnum.Heavy,
                        ZapperTile.ZapperTileDirection.Vertical);



                // Level Interactions
                case TileType.Ladder:
                    // Ladder and ladder top share one texture and differ only in collision.
                    return LoadTile("Objects/Ladder", TileCollision.Ladder);
                case TileType.LadderTop:
                    return LoadTile("Objects/Ladder", TileCollision.LadderTop);

                // Doors //
                case TileType.LaserDoor:
                    // Door tiles are not Impassable, so LoadTiles keeps their art in tilesBehind.
                    // DisableTrap later swaps that art and clears the collision.
                    return LoadTile("Objects/LaserDoorActive", TileCollision.LaserDoorA);
                case TileType.LaserDoorControl:
                    return LoadTile("Objects/LaserDoorControl", TileCollision.SecurityControl);
                case TileType.ForceFieldBridgeControl:
                    return LoadTile("Objects/ForceFieldBridgeControl", TileCollision.SecurityControl);
                case TileType.ForceFieldBridgeLeft:
                    return LoadTile("Objects/ForceFieldBridgeLeft", TileCollision.ForceFieldBridgeLeft);
                case TileType.ForceFieldBridgeRight:
                    return LoadTile("Objects/ForceFieldBridgeRight", TileCollision.ForceFieldBridgeRight);
                case TileType.SecurityDoorControl:
                    return LoadTile("Objects/SecurityDoorControl", TileCollision.SecurityControl);
                case TileType.SecurityControl:
                    return LoadTile("Objects/SecurityControl", TileCollision.SecurityControl);
                case TileType.SteelDoor:
                    return LoadTile("Objects/SteelDoorClosed", TileCollision.SteelDoor);
                case TileType.RustedDoor:
                    return LoadTile("Objects/RustedDoorClosed", TileCollision.RustedDoor);
                case TileType.HeavyDoor:
                    return LoadTile("Objects/HeavyDoorClosed", TileCollision.HeavyDoor);
                case TileType.SpikeDoor:
                    return LoadTile("Objects/SpikeDoorActive", TileCollision.SpikeDoor);
                case TileType.ForceFieldDoor:
                    return LoadTile("Objects/ForceFieldDoor", TileCollision.ForceFieldDoor);
                case TileType.ForceFieldDoorActive:
                    return LoadTile("Objects/ForceFieldDoorActive", TileCollision.ForceFieldEnergy);

                // The floating platform here is a static Platform tile; the moving kinds are the
                // MovingPlatform cases below.
                case TileType.FloatingPlatform:
                    return LoadTile("Platforms/Floating", TileCollision.Platform);

                // Sloping tiles
                case TileType.Brick:
                    // Brick lists only the Left and Right surroundings, so the sweep adds side
                    // overlays but never top, bottom or diagonal ones.
                    return LoadTile("Bricks/Brick", TileCollision.Impassable, 
                        Color.White, "Bricks/Brick", new List<TileSurroundings>(new TileSurroundings[] { TileSurroundings.Left, TileSurroundings.Right }));

                // Player Starting Point
                case TileType.Player1Start:
                    // Start position. A second start outside editor mode throws.
                    return LoadStartTile(x, y);

                // All surroundings: dirt can grow edges in every direction.
                case TileType.Dirt:
                    return LoadTile("Dirt/Dirt", TileCollision.Impassable,
                        Color.White, "Dirt/Dirt", new List<TileSurroundings>(new TileSurroundings[] { TileSurroundings.All }));
                // Slope pieces list only the sides where material meets open space. DirtSlopeDown
                // lists the three top directions plus Right and RightBottom.
                case TileType.DirtSlopeDown:
                    return LoadTile("Dirt/DirtSlopeDown", TileCollision.Impassable,
                        Color.White, "Dirt/Dirt", new List<TileSurroundings>(new TileSurroundings[] { TileSurroundings.LeftTop,
                            TileSurroundings.Top, TileSurroundings.RightTop, TileSurroundings.Right, TileSurroundings.RightBottom }));
                case TileType.DirtSlopeUp:
                    return LoadTile("Dirt/DirtSlopeUp", TileCollision.Impassable,
                        Color.White, "Dirt/Dirt", new List<TileSurroundings>(new TileSurroundings[] { TileSurroundings.LeftTop,
                            TileSurroundings.Top, TileSurroundings.RightTop, TileSurroundings.Left, TileSurroundings.LeftBottom }));
                case TileType.DirtSlopeLeft:
                    // The left slope collides as SlopeUp and the right slope as SlopeDown, both
                    // with dirt edge art.
                    return LoadTile("Dirt/DirtSlopeLeft", TileCollision.SlopeUp,
                        Color.White, "Dirt/Dirt", new List<TileSurroundings>(new TileSurroundings[] { TileSurroundings.RightTop, TileSurroundings.Right,
                            TileSurroundings.RightBottom, TileSurroundings.Right, TileSurroundings.LeftBottom}));
                case TileType.DirtSlopeRight:
                    return LoadTile("Dirt/DirtSlopeRight", TileCollision.SlopeDown,
                        Color.White, "Dirt/Dirt", new List<TileSurroundings>(new TileSurroundings[] { TileSurroundings.LeftTop, TileSurroundings.Left,
                            TileSurroundings.LeftBottom, TileSurroundings.Left, TileSurroundings.RightBottom}));

                // Moving Tiles
                case TileType.MovingPlatformRight:
                    // Moving platforms become entities, and the cell itself is left passable.
                    return LoadMovableTile(x, y, TileCollision.Platform, FaceDirection.Right);
                case TileType.MovingPlatformLeft:
                    return LoadMovableTile(x, y, TileCollision.Platform, FaceDirection.Left);
                case TileType.MovingPlatformDown:
                    // Passes true as FloatingTile's lavaTile argument for the platform character
                    // and false for the structure character.
                    return LoadFloatingTile(x, y, true);
                case TileType.MovingStructureDown:
                    return LoadFloatingTile(x, y, false);

                // Danger Areas
                case TileType.AcidTop:
                    // Hazard surfaces: the animation goes to foregroundTiles and the returned tile
                    // carries the damaging collision, which LoadTiles stores in the main grid
                    // without a texture.
                    return LoadAcidTile(x, y);
                case TileType.AcidUnder:
                    return LoadAcidTileBottom(x, y);
                case TileType.LavaTop:
                    return LoadLavaTile(x, y);
                case TileType.LavaUnder:
                    return LoadLavaTileBottom(x, y);
                case TileType.ToxicGoo:
                    return LoadGooTile(x, y);
                case TileType.ToxicGooBottom:
                    return LoadGooTileBottom(x, y);
                case TileType.GasCloud:
                    // The gas direction picks the texture: None for the plain cloud, and Left or
                    // Right for the sided ones.
                    return LoadGasTile(x, y, FaceDirection.None);
                case TileType.GasCloudLeft:
                    return LoadGasTile(x, y, FaceDirection.Left);
                case TileType.GasCloudRight:
                    return LoadGasTile(x, y, FaceDirection.Right);
                case TileType.Thorns:
                    return LoadThornTile(x, y);

                // Grass
                case TileType.Grass:
                    // Grass and its west and east variants each use their own name for overlays,
                    // so each grows its own edge art.
                    return LoadTile("Grass/Grass", TileCollision.Impassable,
                        Color.White, "Grass/Grass", new List<TileSurroundings>(new TileSurroundings[] { TileSurroundings.All}));
                case TileType.GrassLeft:
                    return LoadTile("Grass/GrassWest", TileCollision.Impassable,
                        Color.White, "Grass/GrassWest", new List<TileSurroundings>(new TileSurroundings[] { TileSurroundings.All }));
                case TileType.GrassRight:
                    return LoadTile("Grass/GrassEast", TileCollision.Impassable,
                        Color.White, "Grass/GrassEast", new List<TileSurroundings>(new TileSurroundings[] { TileSurroundings.All }));

                // Pipes
                case TileType.PipeRedLeft:
                    // Pipes are Passable but kept in the main grid by TileIsPipe, so they draw in
                    // front of characters.
                    return LoadTile("Pipes/PipeLeft", TileCollision.Passable,
                        Color.Red);
                case TileType.PipeRedMiddle:
                    return LoadTile("Pipes/PipeMiddle", TileCollision.Passable,
                        Color.Red);
                case TileType.PipeRedMiddleHole:
                    return LoadTile("Pipes/PipeMiddleHole", TileCollision.Passable,
                        Color.Red);
                case TileType.PipeRedRight:
                    return LoadTile("Pipes/PipeRight", TileCollision.Passable,
                        Color.Red);

                // The metal beam collides as a Platform tile.
                case TileType.MetalBeam:
                    return LoadTile("Metals/Beam", TileCollision.Platform,
                        Color.White);

                case TileType.PipeGreenLeft:
                    return LoadTile("Pipes/PipeLeft", TileCollision.Passable,
                        Color.YellowGreen);
                case TileType.PipeGreenMiddle:
                    return LoadTile("Pipes/PipeMiddle", TileCollision.Passable,
                        Color.YellowGreen);
                case TileType.PipeGreenMiddleHole:
                    return LoadTile("Pipes/PipeMiddleHole", TileCollision.Passable,
                        Color.YellowGreen);
                case TileType.PipeGreenRight:
                    return LoadTile("Pipes/PipeRight", TileCollision.Passable,
                        Color.YellowGreen);
                case TileType.PipeBlueLeft:
                    return LoadTile("Pipes/PipeLeft", TileCollision.Passable,
                        Color.LightSkyBlue);
                case TileType.PipeBlueMiddle:
                    return LoadTile("Pipes/PipeMiddle", TileCollision.Passable,
                        Color.LightSkyBlue);
                case TileType.PipeBlueMiddleHole:
                    return LoadTile("Pipes/PipeMiddleHole", TileCollision.Passable,
                        Color.LightSkyBlue);
                case TileType.PipeBlueRight:
                    return LoadTile("Pipes/PipeRight", TileCollision.Passable,
                        Color.LightSkyBlue);

                // Ship objects
                case TileType.BarrelBlue:
                    // Barrels and pipelines are passable decoration; one texture serves several
                    // colours through the tint.
                    return LoadTile("Objects/Barrel", TileCollision.Passable, Color.LightSkyBlue);
                case TileType.BarrelGreen:
                    return LoadTile("Objects/Barrel", TileCollision.Passable, Color.LightGreen);
                case TileType.BarrelRed:
                    return LoadTile("Objects/Barrel", TileCollision.Passable, Color.Red);
                case TileType.BarrelTripleBlue:
                    return LoadTile("Objects/BarrelTriple", TileCollision.Passable, Color.LightSkyBlue);
                case TileType.BarrelTripleGreen:
                    return LoadTile("Objects/BarrelTriple", TileCollision.Passable, Color.LightGreen);
                case TileType.BarrelTripleRed:
                    return LoadTile("Objects/BarrelTriple", TileCollision.Passable, Color.Red);
                case TileType.BarrelClusterBlue:
                    return LoadTile("Objects/BarrelStacked", TileCollision.Passable, Color.LightSkyBlue);
                case TileType.BarrelClusterGreen:
                    return LoadTile("Objects/BarrelStacked", TileCollision.Passable, Color.LightGreen);
                case TileType.BarrelClusterRed:
                    return LoadTile("Objects/BarrelStacked", TileCollision.Passable, Color.Red);
                case TileType.BarrelLeftGreen:
                    return LoadTile("Objects/BarrelSideLeft", TileCollision.Passable, Color.LightGreen);
                case TileType.BarrelRightGreen:
                    return LoadTile("Objects/BarrelSideRight", TileCollision.Passable, Color.LightGreen);
                case TileType.PipeLineTopGreen:
                    return LoadTile("Objects/PipelineTop", TileCollision.Passable, Color.LightGreen);
                case TileType.PipeLineMidGreen:
                    return LoadTile("Objects/PipelineMid", TileCollision.Passable, Color.LightGreen);
                case TileType.PipeLineBottomGreen:
                    return LoadTile("Objects/PipelineBottom", TileCollision.Passable, Color.LightGreen);
                case TileType.PipeLineTopRed:
                    return LoadTile("Objects/PipelineTop", TileCollision.Passable, Color.Red);
                case TileType.PipeLineMidRed:
                    return LoadTile("Objects/PipelineMid", TileCollision.Passable, Color.Red);
                case TileType.PipeLineBottomRed:
                    return LoadTile("Objects/PipelineBottom", TileCollision.Passable, Color.Red);
                case TileType.PipeLineLeftGreen:
                    return LoadTile("Objects/PipelineLeft", TileCollision.Passable, Color.LightGreen);
                case TileType.PipeLineHorMidGreen:
                    return LoadTile("Objects/PipelineHorMid", TileCollision.Passable, Color.LightGreen);
                case TileType.PipeLineRightGreen:
                    return LoadTile("Objects/PipelineRight", TileCollision.Passable, Color.LightGreen);
                case TileType.PipeLineLeftRed:
                    return LoadTile("Objects/PipelineLeft", TileCollision.Passable, Color.Red);
                case TileType.PipeLineHorMidRed:
                    return LoadTile("Objects/PipelineHorMid", TileCollision.Passable, Color.Red);
                case TileType.PipeLineRightRed:
                    return LoadTile("Objects/PipelineRight", TileCollision.Passable, Color.Red);
                // The acid-topped brick lists only the sides and the three top directions, so no
                // overlays are produced below it.
                case TileType.AcidOnTopTile:
                    return LoadTile("Bricks/BrickAcid", TileCollision.Impassable, Color.White, "Bricks/BrickAcid",
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.Left,
                            TileSurroundings.LeftTop, TileSurroundings.Top, TileSurroundings.RightTop, TileSurroundings.Right}));

                case TileType.BarrelGreenFloating:
                    return LoadTile("Objects/BarrelLeft", TileCollision.Passable, Color.LightGreen);

                // Animation Tiles #1 //
                case TileType.Rock:
                    // Rock tiles are tinted red, and their edge overlays inherit the tint.
                    return LoadTile("Rocks/Rock", TileCollision.Impassable, Color.Red, "Rocks/Rock", 
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.All }));

                case TileType.RockSlopeDown:
                    return LoadTile("Rocks/RockSlopeDown", TileCollision.Impassable, Color.Red, "Rocks/Rock", 
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.LeftTop,
                            TileSurroundings.Top, TileSurroundings.RightTop, TileSurroundings.Right, TileSurroundings.RightBottom }));

                case TileType.RockSlopeUp:
                    return LoadTile("Rocks/RockSlopeUp", TileCollision.Impassable, Color.Red, "Rocks/Rock", 
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.LeftTop,
                            TileSurroundings.Top, TileSurroundings.RightTop, TileSurroundings.Left, TileSurroundings.LeftBottom }));

                case TileType.RockSlopeLeft:
                    return LoadTile("Rocks/RockSlopeLeft", TileCollision.SlopeUp, Color.Red, "Rocks/Rock", 
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.RightTop, TileSurroundings.Right,
                            TileSurroundings.RightBottom, TileSurroundings.Right, TileSurroundings.LeftBottom}));

                case TileType.RockSlopeRight:
                    return LoadTile("Rocks/RockSlopeRight", TileCollision.SlopeDown, Color.Red, "Rocks/Rock",
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.LeftTop, TileSurroundings.Left,
                            TileSurroundings.LeftBottom, TileSurroundings.Left, TileSurroundings.RightBottom}));

                // Background supports
                case TileType.RockSupportTop:
                    // Rock supports are passable decoration, so LoadTiles places them in
                    // tilesBehind.
                    return LoadTile("Rocks/RockSupportTop", TileCollision.Passable, Color.Red);
                case TileType.RockSupportMiddle:
                    return LoadTile("Rocks/RockSupportMiddle", TileCollision.Passable, Color.Red);
                case TileType.RockSupportBottom:
                    return LoadTile("Rocks/RockSupportBottom", TileCollision.Passable, Color.Red);
                case TileType.GasBottle:
                    return LoadTile("Objects/GasBottle", TileCollision.Passable, Color.White);

                // Rock platform pieces, including the support, all collide as Platform.
                case TileType.RockPlatformLeft:
                    return LoadTile("Rocks/PlatformLeft", TileCollision.Platform, Color.Red);
                case TileType.RockPlatformMiddle:
                    return LoadTile("Rocks/PlatformMiddle", TileCollision.Platform, Color.Red);
                case TileType.RockPlatformRight:
                    return LoadTile("Rocks/PlatformRight", TileCollision.Platform, Color.Red);
                case TileType.RockPlatformSupport:
                    return LoadTile("Rocks/PlatformSupport", TileCollision.Platform, Color.Red);

                // More collectibles
                case TileType.CoinSilver:
                    return LoadCoinTile(x, y, Coin.CoinType.Silver);
                case TileType.CoinGold:
                    return LoadCoinTile(x, y, Coin.CoinType.Gold);
                case TileType.CoinPlatinum:
                    return LoadCoinTile(x, y, Coin.CoinType.Platinum);
                // The battery and secret file are single objects; a second character of either
                // kind replaces the first.
                case TileType.BatteryPack:
                    return LoadBatteryTile(x, y);
                case TileType.SecretFile:
                    return LoadSecretFileTile(x, y);

                // More decorations
                case TileType.DecorationPlant:
                    return LoadTile("Objects/DecorationPlant", TileCollision.Passable, Color.White);

                // Shop
                case TileType.ShopComputerHealth:
                    // Shop computers load their sold-out art at once when the item is already
                    // owned; see LoadShopTile.
                    return LoadShopTile("Objects/ShopComputerHealth", TileCollision.ShopHealth);
                case TileType.ShopComputerInjector:
                    return LoadShopTile("Objects/ShopComputerInjector", TileCollision.ShopInjector);
                case TileType.ShopComputerArmor:
                    return LoadShopTile("Objects/ShopComputerArmor", TileCollision.ShopArmor);
                case TileType.ShopComputerBlaster:
                    return LoadShopTile("Objects/ShopComputerBlaster", TileCollision.ShopBlaster);
                // Filler cells carry the shop collision without art, so one shop's collision can
                // cover more cells than its textured one.
                case TileType.ShopComputerHealthFiller:
                    return new Tile(null, TileCollision.ShopHealth);
                case TileType.ShopComputerInjectorFiller:
                    return new Tile(null, TileCollision.ShopInjector);
                case TileType.ShopComputerArmorFiller:
                    return new Tile(null, TileCollision.ShopArmor);
                case TileType.ShopComputerBlasterFiller:
                    return new Tile(null, TileCollision.ShopBlaster);

                // Trees
                case TileType.DecorationTreeSingleA:
                    // Tree decorations are passable and go to tilesBehind like other non-solid
                    // tiles.
                    return LoadTile("Objects/DecorationTreeSingleA", TileCollision.Passable, Color.White);
                case TileType.DecorationTreeSingleB:
                    return LoadTile("Objects/DecorationTreeSingleB", TileCollision.Passable, Color.White);
                case TileType.DecorationTreeDoubleA:
                    return LoadTile("Objects/DecorationTreeDoubleA", TileCollision.Passable, Color.White);
                case TileType.DecorationTreeTripleA:
                    return LoadTile("Objects/DecorationTreeTripleA", TileCollision.Passable, Color.White);
                case TileType.DecorationTreeTripleB:
                    return LoadTile("Objects/DecorationTreeTripleB", TileCollision.Passable, Color.White);

                // Cannons
                case TileType.CannonWeakestLeft:
                    // Damage climbs 10, 25, 40, 60, 85, 100, 120 and 145 through the cannon tiers.
                    // Each tier has a left and a right version with the same damage and
                    // projectile.
                    return LoadCannonTile(x, y, FaceDirection.Left, 10, CannonProjectileType.FlameCool);
                case TileType.CannonWeakestRight:
                    return LoadCannonTile(x, y, FaceDirection.Right, 10, CannonProjectileType.FlameCool);
                case TileType.CannonLightLeft:
                    return LoadCannonTile(x, y, FaceDirection.Left, 25, CannonProjectileType.FlameHot);
                case TileType.CannonLightRight:
                    return LoadCannonTile(x, y, FaceDirection.Right, 25, CannonProjectileType.FlameHot);
                case TileType.CannonMediumLeft:
                    return LoadCannonTile(x, y, FaceDirection.Left, 40, CannonProjectileType.AcidWeak);
                case TileType.CannonMediumRight:
                    return LoadCannonTile(x, y, FaceDirection.Right, 40, CannonProjectileType.AcidWeak);
                case TileType.CannonHeavyLeft:
                    return LoadCannonTile(x, y, FaceDirection.Left, 60, CannonProjectileType.AcidHot);
                case TileType.CannonHeavyRight:
                    return LoadCannonTile(x, y, FaceDirection.Right, 60, CannonProjectileType.AcidHot);
                case TileType.CannonStrongLeft:
                    return LoadCannonTile(x, y, FaceDirection.Left, 85, CannonProjectileType.FreezeWeak);
                case TileType.CannonStrongRight:
                    return LoadCannonTile(x, y, FaceDirection.Right, 85, CannonProjectileType.FreezeWeak);
                case TileType.CannonStrongestLeft:
                    return LoadCannonTile(x, y, FaceDirection.Left, 100, CannonProjectileType.FreezeStrong);
                case TileType.CannonStrongestRight:
                    return LoadCannonTile(x, y, FaceDirection.Right, 100, CannonProjectileType.FreezeStrong);
                case TileType.CannonHigherDamageLeft:
                    return LoadCannonTile(x, y, FaceDirection.Left, 120, CannonProjectileType.PlasmaCool);
                case TileType.CannonHigherDamageRight:
                    return LoadCannonTile(x, y, FaceDirection.Right, 120, CannonProjectileType.PlasmaCool);
                case TileType.CannonHighestDamageLeft:
                    return LoadCannonTile(x, y, FaceDirection.Left, 145, CannonProjectileType.PlasmaHot);
                case TileType.CannonHighestDamageRight:
                    return LoadCannonTile(x, y, FaceDirection.Right, 145, CannonProjectileType.PlasmaHot);

                // Spikes
                case TileType.SpikesLight:
                    // Spikes become entities, and the cell stays passable.
                    return LoadSpikeTile(x, y, SpikeTypeEnum.Light);
                case TileType.SpikesHeavy:
                    return LoadSpikeTile(x, y, SpikeTypeEnum.Heavy);

                // Bosses
                case TileType.BossGiantSlug:
                    // Creating a boss satisfies the exit-or-boss rule checked at the end of
                    // LoadTiles.
                    return LoadBossTile(x, y, BossEnums.Slug);
                case TileType.BossGiantMech:
                    return LoadBossTile(x, y, BossEnums.Mech);
                case TileType.BossGiantBlob:
                    return LoadBossTile(x, y, BossEnums.Blob);
                case TileType.BossFactory:
                    return LoadBossTile(x, y, BossEnums.Factory);

                // More doors
                case TileType.ShieldComputer:
                    // The shield computer is opened by DisableTrap, which also disables the boss
                    // shield.
                    return LoadTile("Objects/ShieldComputerActive", TileCollision.ShieldComputer);

                // Otherwise - exception
                default:
                    // Reports the unlisted character and its column and row.
                    throw new NotSupportedException(String.Format(
                        "Unsupported tile type character '{0}' at position {1}, {2}.",
                        tileType, x, y));
            }
        }

        /// <summary>
        /// Same pattern for the [background] section. Every case is Passable except BackMetalBeam.
        /// The computer, light and fan cases add BackgroundAnimatedTile props and return an empty
        /// tile.
        /// </summary>
        private Tile LoadBackTile(BackTileType tileType, int x, int y)
        {
            switch (tileType)
            {
                case BackTileType.BlankSpace:
                    return new Tile(null, TileCollision.Passable);

                // Background sloping types
                case BackTileType.BackDirt:
                    // Background dirt and its slopes share the 'BackDirt' texture name, so their
                    // overlays come from one edge set.
                    return LoadTile("BackgroundTiles/Dirt/BackDirt", TileCollision.Passable,
                        Color.White, "BackgroundTiles/Dirt/BackDirt", new List<TileSurroundings>(new TileSurroundings[] { TileSurroundings.All }));

                case BackTileType.BackDirtSlopeLeft:
                    return LoadTile("BackgroundTiles/Dirt/BackDirtSlopeLeft", TileCollision.Passable,
                        Color.White, "BackgroundTiles/Dirt/BackDirt",
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.RightTop, TileSurroundings.Right,
                            TileSurroundings.RightBottom, TileSurroundings.Right, TileSurroundings.LeftBottom}));

                case BackTileType.BackDirtSlopeRight:
                    return LoadTile("BackgroundTiles/Dirt/BackDirtSlopeRight", TileCollision.Passable,
                        Color.White, "BackgroundTiles/Dirt/BackDirt",
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.LeftTop, TileSurroundings.Left,
                            TileSurroundings.LeftBottom, TileSurroundings.Left, TileSurroundings.RightBottom}));

                case BackTileType.BackDirtSlopeTopLeft:
                    return LoadTile("BackgroundTiles/Dirt/BackDirtSlopeTopLeft", TileCollision.Passable,
                        Color.White, "BackgroundTiles/Dirt/BackDirt",
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.LeftTop, TileSurroundings.Top,
                            TileSurroundings.RightTop, TileSurroundings.Right, TileSurroundings.RightBottom}));

                case BackTileType.BackDirtSlopeTopRight:
                    return LoadTile("BackgroundTiles/Dirt/BackDirtSlopeTopRight", TileCollision.Passable,
                        Color.White, "BackgroundTiles/Dirt/BackDirt",
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.LeftTop, TileSurroundings.Top,
                            TileSurroundings.RightTop, TileSurroundings.Left, TileSurroundings.LeftBottom}));

                // Background bricks list only Left and Right, like foreground bricks. The
                // danger-sign variant reuses the plain brick's edge art.
                case BackTileType.BackBrick:
                    return LoadTile("BackgroundTiles/Brick/BrickBack", TileCollision.Passable,
                        Color.White, "BackgroundTiles/Brick/BrickBack", new List<TileSurroundings>(new TileSurroundings[] { TileSurroundings.Left, TileSurroundings.Right}));
                case BackTileType.BackBrickDangerSign:
                    return LoadTile("BackgroundTiles/Brick/BrickBackDanger", TileCollision.Passable,
                        Color.White, "BackgroundTiles/Brick/BrickBack", new List<TileSurroundings>(new TileSurroundings[] { TileSurroundings.Left, TileSurroundings.Right}));
                // No texture name, so the sweep adds no edge overlays for this tile.
                case BackTileType.BackBrickRedLight:
                    return LoadTile("BackgroundTiles/Brick/BrickBackRedLight", TileCollision.Passable);

                // Structures
                case BackTileType.BackStructure:
                    // Background structures have no texture name or surround list, so the sweep
                    // skips them.
                    return LoadTile("BackgroundTiles/Structure/BackStructure", TileCollision.Passable);
                case BackTileType.BackStructureSlopeLeft:
                    return LoadTile("BackgroundTiles/Structure/BackStructureSlopeLeft", TileCollision.Passable);
                case BackTileType.BackStructureSlopeRight:
                    return LoadTile("BackgroundTiles/Structure/BackStructureSlopeRight", TileCollision.Passable);
                case BackTileType.BackStructureSlopeUp:
                    return LoadTile("BackgroundTiles/Structure/BackStructureSlopeUp", TileCollision.Passable);
                case BackTileType.BackStructureSlopeDown:
                    return LoadTile("BackgroundTiles/Structure/BackStructureSlopeDown", TileCollision.Passable);

                // Background Pipes
                case BackTileType.BackPipeRedLeft:
                    // BackPipeRedLeft, BackPipeGreenLeft, BackPipeBlueLeft and BackMetalBeam are
                    // the types that LoadTiles moves into tilesBehind.
                    return LoadTile("BackgroundTiles/Pipes/BackPipeLeft", TileCollision.Passable, Color.DarkRed);
                case BackTileType.BackPipeRedMiddle:
                    return LoadTile("BackgroundTiles/Pipes/BackPipeMiddle", TileCollision.Passable, Color.DarkRed);
                case BackTileType.BackPipeRedRight:
                    return LoadTile("BackgroundTiles/Pipes/BackPipeRight", TileCollision.Passable, Color.DarkRed);
                case BackTileType.BackPipeBlueLeft:
                    return LoadTile("BackgroundTiles/Pipes/BackPipeLeft", TileCollision.Passable,
                        Color.DarkBlue);
                case BackTileType.BackPipeBlueMiddle:
                    return LoadTile("BackgroundTiles/Pipes/BackPipeMiddle", TileCollision.Passable,
                        Color.DarkBlue);
                case BackTileType.BackPipeBlueRight:
                    return LoadTile("BackgroundTiles/Pipes/BackPipeRight", TileCollision.Passable,
                        Color.DarkBlue);
                // No collision query reads the background grid, so the Impassable value here does
                // not block movement.
                case BackTileType.BackMetalBeam:
                    return LoadTile("BackgroundTiles/Metals/BackBeam", TileCollision.Impassable,
                        Color.White);
                case BackTileType.BackPipeGreenLeft:
                    return LoadTile("BackgroundTiles/Pipes/BackPipeLeft", TileCollision.Passable,
                        Color.DarkGreen);
                case BackTileType.BackPipeGreenMiddle:
                    return LoadTile("BackgroundTiles/Pipes/BackPipeMiddle", TileCollision.Passable,
                        Color.DarkGreen);

                // Computer Tiles
                case BackTileType.ComputerScreen:
                    // Computer screens are animated props anchored at the cell's bottom centre;
                    // the returned tile is empty.
                    return LoadComputerTile(x, y);
                case BackTileType.ComputerSignalScreen:
                    return LoadComputerSignalTile(x, y);
                case BackTileType.ComputerLevelScreen:
                    return LoadComputerLevelTile(x, y);
                case BackTileType.ComputerSlugScreen:
                    return LoadComputerSlugTile(x, y);
                case BackTileType.ComputerFrootScreen:
                    return LoadComputerFrootTile(x, y);

                // Fancy lights
                case BackTileType.BackBrickFlashingLight:
                    // Flashing lights and fans are props as well; the returned tile is empty.
                    return LoadFlashingLight(x, y);
                case BackTileType.BackBrickSpinningFan:
                    return LoadSpinningFan(x, y);

                // Animated background tiles
                case BackTileType.BackRock:
                    // Background rock is tinted red, and its overlays share the 'BackRock' name.
                    return LoadTile("BackgroundTiles/Rock/BackRock", TileCollision.Passable,
                        Color.Red, "BackgroundTiles/Rock/BackRock", 
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.All}));

                case BackTileType.BackRockSlopeLeft:
                    return LoadTile("BackgroundTiles/Rock/BackRockSlopeLeft", TileCollision.Passable, 
                        Color.Red, "BackgroundTiles/Rock/BackRock",
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.RightTop, TileSurroundings.Right,
                            TileSurroundings.RightBottom, TileSurroundings.Right, TileSurroundings.LeftBottom}));

                case BackTileType.BackRockSlopeRight:
                    return LoadTile("BackgroundTiles/Rock/BackRockSlopeRight", TileCollision.Passable,
                        Color.Red, "BackgroundTiles/Rock/BackRock",
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.LeftTop, TileSurroundings.Left,
                            TileSurroundings.LeftBottom, TileSurroundings.Left, TileSurroundings.RightBottom}));

                case BackTileType.BackRockSlopeDown:
                    return LoadTile("BackgroundTiles/Rock/BackRockSlopeDown", TileCollision.Passable,
                        Color.Red, "BackgroundTiles/Rock/BackRock",
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.LeftTop,
                            TileSurroundings.Top, TileSurroundings.RightTop, TileSurroundings.Right, TileSurroundings.RightBottom }));

                case BackTileType.BackRockSlopeUp:
                    return LoadTile("BackgroundTiles/Rock/BackRockSlopeUp", TileCollision.Passable, 
                        Color.Red, "BackgroundTiles/Rock/BackRock",
                        new List<TileSurroundings>(new TileSurroundings[]{TileSurroundings.LeftTop, TileSurroundings.Top,
                            TileSurroundings.RightTop, TileSurroundings.Left, TileSurroundings.LeftBottom}));

                default:
                    // Unlisted background characters throw with their position.
                    throw new NotSupportedException(String.Format(
                        "Unsupported tile type character '{0}' at position {1}, {2}.",
                        tileType, x, y));
            }
        }

        /// <summary>
        /// Loader for the [foreground] section. Besides decoration, some cases exist only to mark
        /// cells with EnemySpawn, HackcardSpawn or ParticleCannon collision for the Get...Position
        /// scans.
        /// </summary>
        private Tile LoadForegroundTile(ForegroundTileType tileType, int x, int y)
        {
            switch (tileType)
            {
                // Blank foreground cells, including those substituted from NUL or space, get an
                // empty passable tile.
                case ForegroundTileType.BlankSpace:
                    return new Tile(null, TileCollision.Passable);

                case ForegroundTileType.Grate:
                    return LoadTile("Metals/Grate", TileCollision.Passable,
                        Color.White);

                case ForegroundTileType.RockPlatformLeftTop:
                    return LoadTile("Rocks/PlatformLeftTop", TileCollision.Passable, Color.Red);
                case ForegroundTileType.RockPlatformRightTop:
                    return LoadTile("Rocks/PlatformRightTop", TileCollision.Passable, Color.Red);
                case ForegroundTileType.RockPlatformTop:
                    return LoadTile("Rocks/PlatformTop", TileCollision.Passable, Color.Red);

                case ForegroundTileType.DecorationTreeSingleA:
                    return LoadTile("Objects/DecorationTreeSingleA", TileCollision.Passable, Color.White);
                case ForegroundTileType.DecorationTreeSingleB:
                    return LoadTile("Objects/DecorationTreeSingleB", TileCollision.Passable, Color.White);

                // CoveringLeft and CoveringRight mark enemy spawns. The 'Clear' variants draw the
                // same art without the mark.
                case ForegroundTileType.CoveringLeft:
                    return LoadTile("Metals/Covering", TileCollision.EnemySpawn, Color.White);
                case ForegroundTileType.CoveringLeftClear:
                    return LoadTile("Metals/Covering", TileCollision.Passable, Color.White);
                case ForegroundTileType.CoveringRightClear:
                    return LoadTile("Metals/CoveringRight", TileCollision.Passable, Color.White);
                case ForegroundTileType.CoveringRight:
                    return LoadTile("Metals/CoveringRight", TileCollision.EnemySpawn, Color.White);
                case ForegroundTileType.CoveringDown:
                    return LoadTile("Metals/CoveringDown", TileCollision.Passable, Color.White);
                case ForegroundTileType.PipeMiddle:
                    return LoadTile("Objects/PipelineMidBoss", TileCollision.Passable, Color.White);
                case ForegroundTileType.PipeBottom:
                    return LoadTile("Objects/PipelineBottomBoss", TileCollision.Passable, Color.White);
                // The hack card drop marker is found by GetHackCardSpawnPosition and the particle
                // cannon marker by GetParticleCannonPositions.
                case ForegroundTileType.HackCardDrop:
                    return LoadTile("Objects/HackCardDrop", TileCollision.HackcardSpawn, Color.White);
                case ForegroundTileType.ParticleCannon:
                    return LoadTile("Objects/ParticleCannon", TileCollision.ParticleCannon, Color.White);

                default:
                    // Unlisted foreground characters throw with their position.
                    throw new NotSupportedException(String.Format(
                        "Unsupported tile type character '{0}' at position {1}, {2}.",
                        tileType, x, y));
            }
        }

        /// <summary>
        /// Short overload with a white tint and no texture name or surround list, so the sweep
        /// never grows overlays from its tiles.
        /// </summary>
        private Tile LoadTile(string name, TileCollision collision)
        {
            return LoadTile(name, collision, Color.White, String.Empty, null);
        }

        /// <summary>
        /// Adds a tint but still no texture name, so no edge overlays.
        /// </summary>
        private Tile LoadTile(string name, TileCollision collision, Color tlColor)
        {
            return LoadTile(name, collision, tlColor, String.Empty, null);
        }

        /// <summary>
        /// Every tile texture lives under 'Tiles/'. The ContentManager returns its cached asset on
        /// repeat loads, so many cells share one texture object.
        /// </summary>
        private Tile LoadTile(string name, TileCollision collision, Color tlColor, string textureName, List<TileSurroundings> surround)
        {
            // The texture name and surround list are stored on the tile for SweepLevel and
            // CheckTileSurround to read.
            return new Tile(Content.Load<Texture2D>("Tiles/" + name), collision, tlColor, textureName, surround);
        }

        // Hack to check if we need to show the normal or sold out version of tiles
        private Tile LoadShopTile(string name, TileCollision collision)
        {
            // Default to the original tile
            string soldoutName = name + "Sold";
            // Reads the saved statistics to tell whether this shop's item is already owned: armour
            // owned, blaster upgraded, auto-injector owned, or exactly 6 health packs.
            bool bLoadSold = false;

            if (collision == TileCollision.ShopArmor
                && PlayerStatHolder.PlayerStatistics.HasArmour)
            {
                bLoadSold = true;
            }
            else if (collision == TileCollision.ShopBlaster
                && PlayerStatHolder.PlayerStatistics.BlasterType == PlayerStats.BlasterTypeEnum.Upgraded)
            {
                bLoadSold = true;
            }
            else if (collision == TileCollision.ShopInjector
                && PlayerStatHolder.PlayerStatistics.HasAutoInjector)
            {
                bLoadSold = true;
            }
            else if (collision == TileCollision.ShopHealth
                && PlayerStatHolder.PlayerStatistics.HealthPacks == 6)
            {
                // With 5 packs the health shop still shows as for sale; only a count of exactly 6
                // switches it to sold.
                bLoadSold = true;
            }

            // Preload the 'sold' version, or change to it if the item is already sold out
            if (!bLoadSold)
                content.Load<Texture2D>("Tiles/" + soldoutName);
            else
                name = soldoutName;

            // When the item is still for sale, the sold art is only preloaded so that
            // ChangePurchaseScreen can later load it from the cache.
            return LoadTile(name, collision);
        }

        // Used to add a tile at specified x and y coords in the level editor
        public void AddTile(TileType tileType, int x, int y)
        {
            // Editor helper that places a main tile only when the cell's character is '!' or '\0'.
            // The tile goes straight into tiles, without the tilesBehind routing used by
            // LoadTiles, and an entity character also creates its entity.
            if (normalLevel[x, y] == '!' || normalLevel[x, y] == 0)
            {
                normalLevel[x, y] = (char)tileType;
                // The editor calls this with cell coordinates; the arrays are 400 by 200 in editor
                // mode.
                tiles[x, y] = LoadTile(tileType, x, y);
            }

            // The cell's background is always cleared, even when no main tile was placed.
            backgroundLevel[x, y] = '\0';
            tilesBackground[x, y] = new Tile();
        }

        /// <summary>
        /// Editor helper for the foreground grid; the foreground character array is updated
        /// together with the tile.
        /// </summary>
        public void AddForeTile(ForegroundTileType tileType, int x, int y, bool bForce)
        {
            // Foreground and background placement is refused over an Impassable main tile unless
            // bForce is set.
            if (tiles[x, y].Collision == TileCollision.Impassable && !bForce)
                return;

            // Placement only goes into a cell holding '!' or '\0'; forcing overwrites whatever is
            // there.
            if (foregroundLevel[x, y] == '!' || foregroundLevel[x, y] == 0 || bForce)
            {
                foregroundLevel[x, y] = (char)tileType;
                tilesForeground[x, y] = LoadForegroundTile(tileType, x, y);
            }
        }

        /// <summary>
        /// Editor helper for the background grid, with the same refusal rule as AddForeTile.
        /// </summary>
        public void AddBackTile(BackTileType tileType, int x, int y, bool bForce)
        {
            if (tiles[x, y].Collision == TileCollision.Impassable && !bForce)
                return;

            // Background cells count as free when they hold '.' or '\0'.
            if (backgroundLevel[x, y] == '.' || backgroundLevel[x, y] == 0 || bForce)
            {
                backgroundLevel[x, y] = (char)tileType;
                tilesBackground[x, y] = LoadBackTile(tileType, x, y);
            }
        }

        /// <summary>
        /// Editor helper that empties one cell in all four grids and the character grids, then
        /// drops every object whose rectangle overlaps the cell's bounds. Each list is scanned into
        /// a temporary list first and pruned afterwards, because removing from a List&lt;T&gt;
        /// inside its own foreach throws.
        /// </summary>
        public void RemoveTile(int x, int y)
        {
            // All three character grids become '\0', which the Add methods treat as free.
            normalLevel[x, y] = '\0';
            backgroundLevel[x, y] = '\0';
            foregroundLevel[x, y] = '\0';

            // Default tiles have no texture and default collision, so they draw nothing.
            tiles[x, y] = new Tile();
            tilesBehind[x, y] = new Tile();
            tilesBackground[x, y] = new Tile();
            tilesForeground[x, y] = new Tile();

            // Pixel bounds of the cleared cell, used for every overlap test below.
            Rectangle tempRect = GetBounds(x, y);
            List<Coin> tempCoinList = new List<Coin>();

            foreach(Coin tempCoin in coins)
            {
                // Small objects are tested with a half-tile rectangle whose top-left is their
                // Position.
                Rectangle posRect = new Rectangle((int)tempCoin.Position.X,
                    (int)tempCoin.Position.Y, Tile.Width / 2, Tile.Height / 2);
                
                if (tempRect.Intersects(posRect))
                    tempCoinList.Add(tempCoin);
            }

            foreach (Coin tempCoin in tempCoinList)
                coins.Remove(tempCoin);

            List<Fruit> tempFruitList = new List<Fruit>();

            foreach (Fruit tempFruit in fruits)
            {
                Rectangle posRect = new Rectangle((int)tempFruit.Position.X,
                    (int)tempFruit.Position.Y, Tile.Width / 2, Tile.Height / 2);

                if (tempRect.Intersects(posRect))
                    tempFruitList.Add(tempFruit);
            }

            foreach (Fruit tempFruit in tempFruitList)
                fruits.Remove(tempFruit);

            List<HackBoard> tempHackboardList = new List<HackBoard>();

            foreach (HackBoard tempHackBoard in hackboards)
            {
                Rectangle posRect = new Rectangle((int)tempHackBoard.Position.X,
                    (int)tempHackBoard.Position.Y, Tile.Width / 2, Tile.Height / 2);

                if (tempRect.Intersects(posRect))
                    tempHackboardList.Add(tempHackBoard);
            }

            foreach (HackBoard tempHackBoard in tempHackboardList)
                hackboards.Remove(tempHackBoard);

            List<Enemy> tempEnemyList = new List<Enemy>();

            // Enemies, zappers and moving tiles are tested with their own BoundingRectangle
            // instead.
            foreach (Enemy tempEnemy in enemies)
            {
                Rectangle rect = tempEnemy.BoundingRectangle;
                if (rect.Intersects(tempRect))
                    tempEnemyList.Add(tempEnemy);
            }
            foreach (Enemy tempEnemy in tempEnemyList)
                enemies.Remove(tempEnemy);


            List<ZapperTile> tempZapperList = new List<ZapperTile>();

            foreach (ZapperTile tempZapper in zapperTiles)
            {
                Rectangle rect = tempZapper.BoundingRectangle;
                if (rect.Intersects(tempRect))
                    tempZapperList.Add(tempZapper);
            }
            foreach (ZapperTile tempZapper in tempZapperList)
                zapperTiles.Remove(tempZapper);


            List<Spikes> tempSpikeList = new List<Spikes>();

            foreach (Spikes tempSpike in spikes)
            {
                Rectangle posRect = new Rectangle((int)tempSpike.Position.X,
                    (int)tempSpike.Position.Y, Tile.Width / 2, Tile.Height / 2);

                if (tempRect.Intersects(posRect))
                    tempSpikeList.Add(tempSpike);
            }

            foreach (Spikes tempSpike in tempSpikeList)
                spikes.Remove(tempSpike);

            List<AnimatedTile> tempFAnimList = new List<AnimatedTile>();

            foreach (AnimatedTile tempAnim in foregroundTiles)
            {
                Rectangle posRect = new Rectangle((int)tempAnim.Position.X,
                    (int)tempAnim.Position.Y, Tile.Width / 2, Tile.Height / 2);

                if (tempRect.Intersects(posRect))
                    tempFAnimList.Add(tempAnim);
            }

            foreach (AnimatedTile tempAnim in tempFAnimList)
                foregroundTiles.Remove(tempAnim);

            List<AnimatedTile> tempBAnimList = new List<AnimatedTile>();

            foreach (AnimatedTile tempAnim in backgroundTiles)
            {
                Rectangle posRect = new Rectangle((int)tempAnim.Position.X,
                    (int)tempAnim.Position.Y, Tile.Width / 2, Tile.Height / 2);

                if (tempRect.Intersects(posRect))
                    tempBAnimList.Add(tempAnim);
            }

            foreach (AnimatedTile tempAnim in tempBAnimList)
                backgroundTiles.Remove(tempAnim);

            List<BackgroundAnimatedTile> tempAnimatedTile = new List<BackgroundAnimatedTile>();

            foreach (BackgroundAnimatedTile tempAnim in animatedTiles)
            {
                // Background props are anchored at the bottom centre, so their rectangle is
                // centred on X and extends Height upward from Position.
                Rectangle posRect = new Rectangle((int)tempAnim.Position.X - tempAnim.Width / 2,
                    (int)tempAnim.Position.Y - tempAnim.Height, tempAnim.Width, tempAnim.Height);

                if (tempRect.Intersects(posRect))
                    tempAnimatedTile.Add(tempAnim);
            }

            foreach (BackgroundAnimatedTile tempAnim in tempAnimatedTile)
                animatedTiles.Remove(tempAnim);

            // Moving tiles
            List<MovableTile> tempMTileList = new List<MovableTile>();

            // Moving platforms are also removed when their current rectangle overlaps the cell.
            foreach (MovableTile tempTile in movableTiles)
            {
                Rectangle rect = tempTile.BoundingRectangle;
                if (rect.Intersects(tempRect))
                    tempMTileList.Add(tempTile);
            }
            foreach (MovableTile tempTile in tempMTileList)
                movableTiles.Remove(tempTile);



            List<FloatingTile> tempFloatingTileList = new List<FloatingTile>();

            foreach (FloatingTile tempTile in floatingTiles)
            {
                Rectangle rect = tempTile.BoundingRectangle;
                if (rect.Intersects(tempRect))
                    tempFloatingTileList.Add(tempTile);
            }
            foreach (FloatingTile tempTile in tempFloatingTileList)
                floatingTiles.Remove(tempTile);
        }

        /// <summary>
        /// Picks one of variationCount numbered textures. For example, 'Bubble/Bubbly' with 7 loads
        /// one of 'Tiles/Bubble/Bubbly0' through 'Tiles/Bubble/Bubbly6'.
        /// </summary>
        private Tile LoadVarietyTile(string baseName, int variationCount, TileCollision collision)
        {
            // Next(n) returns 0 to n - 1, so the suffix never equals variationCount.
            int index = random.Next(variationCount);
            return LoadTile(baseName + index, collision);
        }

        /// <summary>
        /// Same choice, with a tint applied.
        /// </summary>
        private Tile LoadVarietyTile(string baseName, int variationCount, TileCollision collision, Color tlColor)
        {
            int index = random.Next(variationCount);
            return LoadTile(baseName + index, collision, tlColor);
        }

        /// <summary>
        /// Creates the Cannon at the cell's top-left and returns a tile with Cannon collision.
        /// </summary>
        private Tile LoadCannonTile(int x, int y, FaceDirection dir, int damage, CannonProjectileType type)
        {
            Rectangle rect = GetBounds(x, y);
            Vector2 pos = new Vector2(rect.X, rect.Y);

            Cannon tempCannon = new Cannon(this, pos, damage, dir, type);
            cannonTiles.Add(tempCannon);

            string tileName = "Objects/Turret";

            // A cannon facing right uses the 'TurretLeft' texture, and one facing left uses
            // 'TurretRight'.
            if (dir == FaceDirection.Right)
                tileName += "Left";
            else
                tileName += "Right";

            return LoadTile(tileName, TileCollision.Cannon);
        }
        /// <summary>
        /// The spike trap is placed at the cell's top-left, and the cell stays passable.
        /// </summary>
        private Tile LoadSpikeTile(int x, int y, SpikeTypeEnum spikeType)
        {
            Rectangle rect = GetBounds(x, y);
            Vector2 pos = new Vector2(rect.X, rect.Y);

            Spikes tempSpike = new Spikes(this, pos, spikeType);
            spikes.Add(tempSpike);

            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Surface acid: picks one of seven bubble textures tinted light green and wraps it in an
        /// AnimatedTile with bubble animations and a green rising glow. It returns an untextured
        /// Acid tile, which LoadTiles stores as collision only.
        /// </summary>
        private Tile LoadAcidTile(int x, int y)
        {
            Tile tile = LoadVarietyTile("Bubble/Bubbly", 7, TileCollision.Acid, Color.LightGreen);

            Rectangle rect = GetBounds(x, y);
            Vector2 pos = new Vector2(rect.X, rect.Y);

            // Play animation
            string[] anims = { "Bubble", "BubbleBig" };
            TileGlowInfo glowInfo = new TileGlowInfo(content.Load<Texture2D>("Tiles/Glows/RisingGlow"), Color.LightGreen);

            AnimatedTile animatedTile = new AnimatedTile(this, anims, Color.Yellow, glowInfo, tile, pos);
            foregroundTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Acid);
        }

        /// <summary>
        /// Lower acid uses the same texture choice, without the bubble animations or glow.
        /// </summary>
        private Tile LoadAcidTileBottom(int x, int y)
        {
            Tile tile = LoadVarietyTile("Bubble/Bubbly", 7, TileCollision.Acid, Color.LightGreen);

            Rectangle rect = GetBounds(x, y);
            Vector2 pos = new Vector2(rect.X, rect.Y);

            // Play animation
            AnimatedTile animatedTile = new AnimatedTile(this, tile, pos);
            foregroundTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Acid);
        }

        /// <summary>
        /// Surface lava has flame and bubble animations and a glow taken 40% of the way from red
        /// toward black.
        /// </summary>
        private Tile LoadLavaTile(int x, int y)
        {
            Tile tile = LoadTile("Bubble/Lava", TileCollision.Lava);

            Rectangle rect = GetBounds(x, y);
            Vector2 pos = new Vector2(rect.X, rect.Y);

            // Play animation
            string[] anims = { "Flame", "Bubble", "FlameBig", "BubbleBig" };
            TileGlowInfo glowInfo = new TileGlowInfo(content.Load<Texture2D>("Tiles/Glows/RisingGlow"), 
                Color.Lerp(Color.Red, Color.Black, 0.4f));

            AnimatedTile animatedTile = new AnimatedTile(this, anims, Color.DarkOrange, glowInfo, tile, pos);
            foregroundTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Lava);
        }

        /// <summary>
        /// Deep lava is a plain animated texture with no extra animations or glow.
        /// </summary>
        private Tile LoadLavaTileBottom(int x, int y)
        {
            Tile tile = LoadTile("Bubble/LavaDeep", TileCollision.Lava);

            Rectangle rect = GetBounds(x, y);
            Vector2 pos = new Vector2(rect.X, rect.Y);

            // Play animation
            AnimatedTile animatedTile = new AnimatedTile(this, tile, pos);
            foregroundTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Acid);
        }

        /// <summary>
        /// Picks the gas texture by direction: None gives the plain cloud, Left the left cloud, and
        /// any other value the right cloud.
        /// </summary>
        private Tile LoadGasTile(int x, int y, FaceDirection direction)
        {
            string tileName = "Bubble/";

            if (direction == FaceDirection.None)
                tileName += "GasCloud";
            else if (direction == FaceDirection.Left)
                tileName += "GasCloudLeft";
            else
                tileName += "GasCloudRight";

            Tile tile = LoadTile(tileName, TileCollision.Gas);

            Rectangle rect = GetBounds(x, y);
            Vector2 pos = new Vector2(rect.X, rect.Y);

            // Play animation
            AnimatedTile animatedTile = new AnimatedTile(this, tile, pos);
            foregroundTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Gas);
        }

        /// <summary>
        /// Thorns are an animated foreground tile over a Thorns collision cell.
        /// </summary>
        private Tile LoadThornTile(int x, int y)
        {
            Tile tile = LoadTile("Bubble/Thorns", TileCollision.Thorns);

            Rectangle rect = GetBounds(x, y);
            Vector2 pos = new Vector2(rect.X, rect.Y);

            // Play animation
            AnimatedTile animatedTile = new AnimatedTile(this, tile, pos);
            foregroundTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Thorns);
        }

        /// <summary>
        /// Toxic goo follows the acid pattern with a violet tint and a violet glow.
        /// </summary>
        private Tile LoadGooTile(int x, int y)
        {
            Tile tile = LoadVarietyTile("Bubble/Bubbly", 7, TileCollision.ToxicGoo, Color.Violet);

            Rectangle rect = GetBounds(x, y);
            Vector2 pos = new Vector2(rect.X, rect.Y);

            // Play animation
            string[] anims = { "Bubble", "BubbleBig" };
            TileGlowInfo glowInfo = new TileGlowInfo(content.Load<Texture2D>("Tiles/Glows/RisingGlow"), Color.Violet);

            AnimatedTile animatedTile = new AnimatedTile(this, anims, Color.Violet, glowInfo, tile, pos);
            foregroundTiles.Add(animatedTile);

            return new Tile(null, TileCollision.ToxicGoo);
        }

        /// <summary>
        /// Lower goo has no animations or glow, like lower acid.
        /// </summary>
        private Tile LoadGooTileBottom(int x, int y)
        {
            Tile tile = LoadVarietyTile("Bubble/Bubbly", 7, TileCollision.ToxicGoo, Color.Violet);

            Rectangle rect = GetBounds(x, y);
            Vector2 pos = new Vector2(rect.X, rect.Y);

            // Play animation
            AnimatedTile animatedTile = new AnimatedTile(this, tile, pos);
            foregroundTiles.Add(animatedTile);

            return new Tile(null, TileCollision.ToxicGoo);
        }

        /// <summary>
        /// Records the start and creates the Player here, during parsing; this is the only place in
        /// this class that creates it. In editor mode a later start tile replaces the earlier
        /// player.
        /// </summary>
        private Tile LoadStartTile(int x, int y)
        {
            // Only need to call once in playable level
            if (Player != null && !_EditorMode)
                throw new NotSupportedException("A level may only have one starting point.");

            // Bottom centre of the cell, so the player is placed on the cell's floor line.
            start = RectangleExtensions.GetBottomCenter(GetBounds(x, y));
            player = new Player(this, start);

            return new Tile(null, TileCollision.Passable);

        }

        /// <summary>
        /// Records the exit as the cell centre. Update completes the level when the grounded
        /// player's rectangle contains this point.
        /// </summary>
        private Tile LoadExitTile(int x, int y)
        {
            // Only need to be called once
            if (exit != InvalidPosition && !_EditorMode)
                throw new NotSupportedException("A level may only have one exit.");

            exit = GetBounds(x, y).Center;

            // Exits in the first 14 columns use the 'ExitLeft' texture instead of 'Exit'.
            string exitTexture = "Exit";
            
            // Hack to move exit 20px left if at far left of level
            if (x < 14)
                exitTexture = "ExitLeft";

            return LoadTile(exitTexture, TileCollision.Passable);
        }

        /// <summary>
        /// Enemies start on the bottom centre of their cell, and the cell itself stays passable.
        /// </summary>
        private Tile LoadEnemyTile(int x, int y, string spriteSet, int health, int melee, int projectile, int exp, EnemyProjectileType projectileType, byte enemyType)
        {
            Vector2 position = RectangleExtensions.GetBottomCenter(GetBounds(x, y));
            enemies.Add(new Enemy(this, position, spriteSet, health, melee, projectile, exp, projectileType, enemyType));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// The zapper is anchored at the cell's bottom centre.
        /// </summary>
        private Tile LoadZapperTile(int x, int y, ZapperTile.ZapperTypeEnum type, ZapperTile.ZapperTileDirection direction)
        {
            Vector2 position = RectangleExtensions.GetBottomCenter(GetBounds(x, y));
            zapperTiles.Add(new ZapperTile(this, position, type, direction));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Only one boss is kept; a later boss character replaces the earlier one.
        /// </summary>
        private Tile LoadBossTile(int x, int y, BossEnums bossType)
        {
            Vector2 position = RectangleExtensions.GetBottomCenter(GetBounds(x, y));

            _bossInterface = BossFactory.CreateBoss(bossType, this, position);

            // The slug boss's cell also becomes an acid surface, with its animation.
            if (bossType == BossEnums.Slug)
                return LoadAcidTile(x, y);

            return new Tile(null, TileCollision.Passable);
        }


        /// <summary>
        /// Coins sit at the cell's bottom centre.
        /// </summary>
        private Tile LoadCoinTile(int x, int y, Coin.CoinType coinType)
        {
            Vector2 position = RectangleExtensions.GetBottomCenter(GetBounds(x, y));
            coins.Add(new Coin(this, position, coinType));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Hack boards and fruit sit at the cell centre rather than the bottom centre.
        /// </summary>
        private Tile LoadHackBoardTile(int x, int y)
        {
            Point center = GetBounds(x, y).Center;
            hackboards.Add(new HackBoard(this, new Vector2(center.X, center.Y)));
            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadFruitTile(int x, int y)
        {
            Point center = GetBounds(x, y).Center;
            fruits.Add(new Fruit(this, new Vector2(center.X, center.Y)));
            _totalFruit++;
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// The battery sits at the cell centre; this assignment is what limits a level to one
        /// battery.
        /// </summary>
        private Tile LoadBatteryTile(int x, int y)
        {
            Point center = GetBounds(x, y).Center;
            battery = new Battery(this, new Vector2(center.X, center.Y));
            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadSecretFileTile(int x, int y)
        {
            Point center = GetBounds(x, y).Center;
            secretFile = new SecretFile(this, new Vector2(center.X, center.Y));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// The moving platform starts at the cell centre, and its collision and direction are
        /// passed on from LoadTile.
        /// </summary>
        private Tile LoadMovableTile(int x, int y, TileCollision collision, FaceDirection direction)
        {
            Point center = GetBounds(x, y).Center;
            movableTiles.Add(new MovableTile(this, new Vector2(center.X, center.Y), collision, direction));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// The floating tile starts at the cell centre.
        /// </summary>
        private Tile LoadFloatingTile(int x, int y, bool lavaTile)
        {
            Point center = GetBounds(x, y).Center;
            floatingTiles.Add(new FloatingTile(this, lavaTile, new Vector2(center.X, center.Y)));
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// A background prop with two animations. Props go to animatedTiles, which Draw paints
        /// right after the background grid.
        /// </summary>
        private Tile LoadComputerTile(int x, int y)
        {
            // This adds animated tiles to the background
            Vector2 pos = RectangleExtensions.GetBottomCenter(GetBounds(x, y));

            // The animation names are handed to BackgroundAnimatedTile, which loads and plays
            // them.
            string[] anims = { "Computer", "ComputerStatic" };

            BackgroundAnimatedTile animatedTile = new BackgroundAnimatedTile(this, anims, Color.White, pos);
            animatedTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadComputerSignalTile(int x, int y)
        {
            // This adds animated tiles to the background
            Vector2 pos = RectangleExtensions.GetBottomCenter(GetBounds(x, y));

            string[] anims = { "ComputerSignalYellow", "ComputerSignalRed" };

            BackgroundAnimatedTile animatedTile = new BackgroundAnimatedTile(this, anims, Color.White, pos);
            animatedTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadComputerLevelTile(int x, int y)
        {
            // This adds animated tiles to the background
            Vector2 pos = RectangleExtensions.GetBottomCenter(GetBounds(x, y));

            string[] anims = { "ComputerLevels1", "ComputerLevels2", "ComputerLevels3" };

            BackgroundAnimatedTile animatedTile = new BackgroundAnimatedTile(this, anims, Color.White, pos);
            animatedTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadComputerSlugTile(int x, int y)
        {
            // This adds animated tiles to the background
            Vector2 pos = RectangleExtensions.GetBottomCenter(GetBounds(x, y));

            string[] anims = { "ComputerSlug1", "ComputerSlug2", "ComputerSlug3" };

            BackgroundAnimatedTile animatedTile = new BackgroundAnimatedTile(this, anims, Color.White, pos);
            animatedTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadComputerFrootTile(int x, int y)
        {
            // This adds animated tiles to the background
            Vector2 pos = RectangleExtensions.GetBottomCenter(GetBounds(x, y));

            string[] anims = { "ComputerFroot1", "ComputerFroot2", "ComputerFroot3" };

            BackgroundAnimatedTile animatedTile = new BackgroundAnimatedTile(this, anims, Color.White, pos);
            animatedTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadFlashingLight(int x, int y)
        {
            // This adds animated tiles to the background
            Vector2 pos = RectangleExtensions.GetBottomCenter(GetBounds(x, y));

            string[] anims = { "BrickFlashingRed" };

            BackgroundAnimatedTile animatedTile = new BackgroundAnimatedTile(this, anims, Color.White, pos);
            animatedTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Passable);
        }

        private Tile LoadSpinningFan(int x, int y)
        {
            // This adds animated tiles to the background
            Vector2 pos = RectangleExtensions.GetBottomCenter(GetBounds(x, y));

            string[] anims = { "BrickSpinningFan" };

            // Only the fan passes an extra 0.04 argument to BackgroundAnimatedTile.
            BackgroundAnimatedTile animatedTile = new BackgroundAnimatedTile(this, anims, Color.White, pos, 0.04f);
            animatedTiles.Add(animatedTile);

            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Unloads every asset loaded through this ContentManager, including any loaded by other
        /// code through the same manager.
        /// </summary>
        public void Dispose()
        {
            Content.Unload();
        }

        /// <summary>
        /// Collision for a cell, with out-of-range handling. Columns outside the level are solid.
        /// Row -1 and rows at or below Height are passable, which lets movement continue just above
        /// the top row and below the last row. Rows below -1 are solid. Example: (5, -1) is
        /// Passable, (5, -2) is Impassable, and (-1, 3) is Impassable.
        /// </summary>
        public TileCollision GetCollision(int x, int y)
        {
            if (x < 0 || x >= Width)
                return TileCollision.Impassable;
            if (y < -1)
                return TileCollision.Impassable;
            if (y < 0 || y >= Height)
                return TileCollision.Passable;

            return tiles[x, y].Collision;
        }

        /// <summary>
        /// Converts a pixel position to the cell one pixel above it, then reads the main grid. The
        /// cast happens before the division, and C# integer division truncates toward zero, so X
        /// values from -(Tile.Width - 1) to Tile.Width - 1 all map to column 0.
        /// </summary>
        public TileCollision GetTileCollisionBehindPlayer(Vector2 playerPosition)
        {
            int x = (int)playerPosition.X / Tile.Width;
            int y = (int)(playerPosition.Y - 1) / Tile.Height;

            // Only a column exactly equal to Width counts as solid, and only a row exactly equal
            // to Height as passable. Negative results return Passable.
            if (x == Width)
                return TileCollision.Impassable;
            if (y == Height)
                return TileCollision.Passable;

            if (y < 0 || x < 0)
                return TileCollision.Passable;

            return tiles[x, y].Collision;
        }

        /// <summary>
        /// Same conversion without the one-pixel upward shift, so it reads the cell containing the
        /// position itself.
        /// </summary>
        public TileCollision GetTileCollisionBelowPlayer(Vector2 playerPosition)
        {
            int x = (int)playerPosition.X / Tile.Width;
            // A position exactly on a cell boundary belongs to the lower cell. For example, Y
            // equal to 3 * Tile.Height gives row 3.
            int y = (int)playerPosition.Y / Tile.Height;

            if (x == Width)
                return TileCollision.Impassable;
            if (y == Height)
                return TileCollision.Passable;

            if (y < 0 || x < 0)
                return TileCollision.Passable;

            return tiles[x, y].Collision;
        }

        /// <summary>
        /// Pixel rectangle of a cell. Cell (3, 2) starts at (3 * Tile.Width, 2 * Tile.Height) and
        /// is one tile in size.
        /// </summary>
        public Rectangle GetBounds(int x, int y)
        {
            return new Rectangle(x * Tile.Width, y * Tile.Height, Tile.Width, Tile.Height);
        }

        /// <summary>
        /// Taken from the grid size, so in editor mode it is 400 however wide the file was.
        /// </summary>
        public int Width
        {
            get { return tiles.GetLength(0); }
        }

        public int Height
        {
            get { return tiles.GetLength(1); }
        }

        /// <summary>
        /// Advances one frame. Outside editor mode, the player moves first, then every other object
        /// is updated and tested against the player's new rectangle, and finally the exit and
        /// boss-death conditions are checked. In editor mode only the countdown block at the top
        /// can run.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (LevelIndex == 45 && Player.IsAlive && ReachedExit == false)
            {
                // Counts down only while the player is alive and has not reached the exit, and
                // Math.Max stops it at zero. Example: 13.5 seconds minus 60 frames of 1/60 s
                // leaves 12.5.
                FinalEscapeTime = Math.Max(0f, FinalEscapeTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (FinalEscapeTime <= 0f)
                    Player.KillPlayer();
            }

            if (!_EditorMode)
            {
                // ApplyPhysics runs for a dead player, and Player.Update runs whenever the exit
                // has not been reached, so a dead player before the exit gets both.
                if (!Player.IsAlive)
                    Player.ApplyPhysics(gameTime);

                if (!ReachedExit)
                    Player.Update(gameTime);

                // Collectibles and spikes are tested against the player's rectangle after the
                // player has moved this frame.
                UpdateCoins(gameTime);
                UpdateFruits(gameTime);
                UpdateHackBoards(gameTime);
                UpdateSpikeTiles(gameTime);

                // Falling out of the level: once the top of the player's rectangle is at or past
                // the level's bottom pixel, the player is killed. With Height 20, that means Top
                // >= 20 * Tile.Height.
                Rectangle tRect = Player.BoundingRectangle;
                if (tRect.Top >= Height * Tile.Height)
                    OnPlayerKilled();
                // Enemies, particles and platforms are updated after the fall check, so a
                // platform's velocity is added to the player after the player's own movement.
                UpdateEnemies(gameTime);
                _particleSystem.UpdateParticles(gameTime);
                UpdateMovableTiles(gameTime);
                UpdateAnimatedTiles(gameTime);
                UpdateProjectiles(gameTime);
                UpdateSparkleEffects(gameTime);
                UpdateScrollingTexts(gameTime);
                hackScreen.Update(gameTime);

                // The battery and secret file are only updated while they exist; their update
                // methods null the fields once removal is due.
                if (battery != null)
                    UpdateBattery(gameTime);
                if (secretFile != null)
                    UpdateSecretFile(gameTime);

                UpdateCannonTiles(gameTime);

                // The boss and its projectiles are updated only while a boss exists.
                if (_bossInterface != null)
                {
                    _bossInterface.Update(gameTime);
                    UpdateBossProjectiles(gameTime);
                }

                // Cleared every frame and set again below only while the refusal condition holds.
                _showMissingFruit = false;

                // Completing the level needs a living, grounded player whose rectangle contains
                // the exit centre. With fruit missing, the warning overlay is shown instead.
                // Example: 3 of 4 fruit collected keeps _showMissingFruit true while the player
                // stands on the exit.
                if (!ReachedExit && Player.IsAlive && Player.IsOnGround)
                {
                    if (Player.BoundingRectangle.Contains(exit))
                    {
                        if (_fruitCollected == _totalFruit)
                            OnExitReached();
                        else
                            _showMissingFruit = true;
                    }
                }

                // A boss level finishes when the boss's health is at or below zero and the boss
                // reports itself dead. bossKilled, set inside OnExitReached, stops the boss
                // experience from being awarded again on later frames.
                if (_bossInterface != null && !bossKilled && _bossInterface.GetHealth() <= 0)
                {
                    if (_bossInterface.IsBossDead())
                    {
                        PlayerStatHolder.PlayerStatistics.AddExperience(_bossInterface.GetBossXP());
                        OnExitReached();
                    }
                }
            }
        }

        /// <summary>
        /// Every cannon is updated every frame, whatever its distance from the player.
        /// </summary>
        private void UpdateCannonTiles(GameTime gameTime)
        {
            foreach (Cannon cannon in cannonTiles)
                cannon.Update(gameTime);
        }

        /// <summary>
        /// Updates each coin, rebuilds totalCoinValue, collects coins touching the player, and
        /// removes finished coins after the loop.
        /// </summary>
        private void UpdateCoins(GameTime gameTime)
        {
            List<Coin> removableCoins = new List<Coin>();

            totalCoinValue = 0;
            foreach (Coin coin in coins)
            {
                coin.Update(gameTime);
                totalCoinValue += coin.CoinValue;

                // A collected coin stays in the list, and in totalCoinValue, until it reports
                // ShouldRemove.
                if (!coin.WasCollected)
                {
                    if (coin.BoundingCircle.Intersects(Player.BoundingRectangle))
                    {
                        coin.Collect();
                        // Example: 9990 coins plus a coin worth 25 gives 10015, which is clamped
                        // to 9999.
                        _coinsCollected += coin.CoinValue;

                        // Limit coins collected display as 4 letters
                        if (_coinsCollected > 9999)
                            _coinsCollected = 9999;

                        // Display message if this is the one and only message the player has recieved regarding collecting coins
                        if (!PlayerStatHolder.PlayerStatistics.HasCollectedCoin)
                        {
                            // The first coin ever queues the coin speech bubble with a 0.5 wait
                            // and sets the flag, so the bubble is never queued again.
                            playerBubbleMessage = "Overlays/Messages/Player_Speech_Coin";
                            playerBubbleWaitTime = 0.5f;
                            PlayerStatHolder.PlayerStatistics.HasCollectedCoin = true;
                        }
                    }
                }

                if (coin.ShouldRemove)
                    removableCoins.Add(coin);
            }

            // Finished coins are removed outside the foreach, since changing the list inside it
            // would throw.
            foreach (Coin coin in removableCoins)
                coins.Remove(coin);
        }

        /// <summary>
        /// The battery grants the basic blaster only when the player has none: 625 experience,
        /// weapon energy set to 0, and the third message bubble. If a blaster is already owned,
        /// touching the battery only collects it.
        /// </summary>
        private void UpdateBattery(GameTime gameTime)
        {
            battery.Update(gameTime);

            if (!battery.WasCollected)
            {
                if (battery.BoundingCircle.Intersects(Player.BoundingRectangle))
                {
                    battery.Collect();

                    if (PlayerStatHolder.PlayerStatistics.BlasterType == PlayerStats.BlasterTypeEnum.None)
                    {
                        PlayerStatHolder.PlayerStatistics.BlasterType = PlayerStats.BlasterTypeEnum.Basic;
                        PlayerStatHolder.PlayerStatistics.AddExperience(625);
                        CreateXPText(player.Position, 625);
                        player.WeaponEnergyLevel = 0;

                        messageBubbleNeeded = "Overlays/Messages/Speech_Bubble_Third";
                    }
                }
            }

            // Removal is a null assignment, and Update and Draw both check for null before using
            // the battery.
            if (battery.ShouldRemove)
                battery = null;
        }

        private void UpdateSecretFile(GameTime gameTime)
        {
            secretFile.Update(gameTime);

            if (!secretFile.WasCollected)
            {
                if (secretFile.BoundingCircle.Intersects(Player.BoundingRectangle))
                {
                    secretFile.Collect();

                    // Rewards are given once per level index: the database sound, the unlock
                    // saved, 1500 experience (with a level-up when AddExperience returns true),
                    // and the numbered secret speech bubble.
                    if (!PlayerStatHolder.PlayerStatistics.SecretUnlocks.Contains(_levelIndex))
                    {
                        SoundHelper.PlaySound(databaseSound, 0f);

                        PlayerStatHolder.PlayerStatistics.SecretUnlocks.Add(_levelIndex);
                        PlayerStatHolder.PlayerStatistics.SaveUnlocks();

                        CreateXPText(player.Position, 1500);
                        if (PlayerStatHolder.PlayerStatistics.AddExperience(1500))
                            player.LevelUp(PlayerStatHolder.PlayerStatistics);

                        PlayerStatHolder.PlayerStatistics.HasCollectedSecret += 1;
                        
                        // HasCollectedSecret is incremented first, so the second secret ever gives
                        // 'Overlays/Messages/Player_Speech_Secret2'.
                        playerBubbleMessage = "Overlays/Messages/Player_Speech_Secret" + PlayerStatHolder.PlayerStatistics.HasCollectedSecret.ToString();
                        playerBubbleWaitTime = 0.5f;
                        // playerBubbleWaitForMessage is set only here in this class, and
                        // LoadPlayerBubbleTexture clears it.
                        playerBubbleWaitForMessage = true;
                    }

                    // The steps from here run on every pickup, first or repeat. The overlay name
                    // uses the count of unlocked secrets, so with three unlocks it is
                    // 'Overlays/SecretFiles/SecretFile3'.
                    player.ShowIdle();

                    string secretFileName = String.Format("Overlays/SecretFiles/SecretFile{0}",
                        PlayerStatHolder.PlayerStatistics.SecretUnlocks.Count);
                    
                    secretFileNeeded = secretFileName;
                }
            }

            // The field becomes null after removal, so a level has at most one secret file pickup.
            if (secretFile.ShouldRemove)
                secretFile = null;
        }

        /// <summary>
        /// Same collect-then-remove pattern as coins. Each card adds one to _hackCardsCollected,
        /// which other code reads and sets through HackCardsCollected.
        /// </summary>
        private void UpdateHackBoards(GameTime gameTime)
        {
            List<HackBoard> removableHackBoards = new List<HackBoard>();

            foreach (HackBoard hackBoard in hackboards)
            {
                hackBoard.Update(gameTime);

                if (!hackBoard.WasCollected)
                {
                    if (hackBoard.BoundingCircle.Intersects(Player.BoundingRectangle))
                    {
                        hackBoard.Collect();

                        _hackCardsCollected += 1;

                        // Display message if this is the one and only message the player has recieved regarding hack cards
                        if (!PlayerStatHolder.PlayerStatistics.HasTakenHack)
                        {
                            playerBubbleMessage = "Overlays/Messages/Player_Speech_HackCard";
                            playerBubbleWaitTime = 0.5f;
                            PlayerStatHolder.PlayerStatistics.HasTakenHack = true;
                        }
                    }
                }

                if (hackBoard.ShouldRemove)
                    removableHackBoards.Add(hackBoard);
            }

            foreach (HackBoard hackBoard in removableHackBoards)
                hackboards.Remove(hackBoard);
        }

        /// <summary>
        /// Same pattern for fruit. _fruitCollected feeds the exit check in Update.
        /// </summary>
        private void UpdateFruits(GameTime gameTime)
        {
            List<Fruit> removableFruits = new List<Fruit>();

            foreach (Fruit fruit in fruits)
            {
                fruit.Update(gameTime);

                if (!fruit.WasCollected)
                {
                    if (fruit.BoundingCircle.Intersects(Player.BoundingRectangle))
                    {
                        fruit.Collect();

                        _fruitCollected += 1;

                        // Display message if this is the one and only message the player has recieved regarding fruits
                        if (!PlayerStatHolder.PlayerStatistics.HasCollectedFroot)
                        {
                            playerBubbleMessage = "Overlays/Messages/Player_Speech_Froot";
                            playerBubbleWaitTime = 0.5f;
                            PlayerStatHolder.PlayerStatistics.HasCollectedFroot = true;
                        }
                    }
                }

                if (fruit.ShouldRemove)
                    removableFruits.Add(fruit);
            }

            foreach (Fruit fruit in removableFruits)
                fruits.Remove(fruit);
        }

        /// <summary>
        /// All three animated lists are advanced every frame, on screen or not.
        /// </summary>
        private void UpdateAnimatedTiles(GameTime gameTime)
        {
            foreach (AnimatedTile tempAnim in foregroundTiles)
            {
                tempAnim.Update(gameTime);
            }

            foreach (AnimatedTile tempAnim in backgroundTiles)
            {
                tempAnim.Update(gameTime);
            }

            foreach (BackgroundAnimatedTile tempAnim in animatedTiles)
            {
                tempAnim.Update(gameTime);
            }
        }

        /// <summary>
        /// Advances enemies, zappers and boss contact. Enemies due for removal are gathered in the
        /// first loop and removed after all the loops.
        /// </summary>
        private void UpdateEnemies(GameTime gameTime)
        {
            List<Enemy> removableEnemies = new List<Enemy>();

            foreach (Enemy enemy in enemies)
            {
                enemy.Update(gameTime);

                if (enemy.ShouldRemove)
                    removableEnemies.Add(enemy);
                else if (enemy.IsAlive && !enemy.IsTakingDamage)
                {
                    // Contact damage comes only from a living enemy that is not taking damage. The
                    // push direction points away from the enemy: an enemy to the player's left
                    // gives Right.
                    Rectangle foeRect = enemy.BoundingRectangle;
                    if (foeRect.Intersects(Player.BoundingRectangle))
                    {
                        FaceDirection dir = FaceDirection.Left;

                        if (enemy.BoundingRectangle.X < Player.BoundingRectangle.X)
                            dir = FaceDirection.Right;

                        Player.DamagePlayer(enemy.MeleeDamage, dir);
                        // The enemy is told about the bump after the damage has been dealt.
                        enemy.PlayerBumped();
                    }
                }
            }

            foreach (ZapperTile zapper in zapperTiles)
            {
                zapper.Update(gameTime);

                // Zappers hurt on every frame of overlap, and the zapper type is passed to the
                // player.
                if (zapper.BoundingRectangle.Intersects(Player.BoundingRectangle))
                {
                    // Display message if this is the one and only zapper the player has hit
                    if (!PlayerStatHolder.PlayerStatistics.HasBeenZapped)
                    {
                        playerBubbleMessage = "Overlays/Messages/Player_Speech_Zapped";
                        playerBubbleWaitTime = 0.5f;
                        PlayerStatHolder.PlayerStatistics.HasBeenZapped = true;
                    }

                    Player.ZapPlayer(zapper.ZapperType);
                }
            }
            // Boss contact uses the boss's rectangle and melee damage, with the same
            // away-from-the-source direction rule.
            if (_bossInterface != null)
            {
                Rectangle bossRect = _bossInterface.GetPosition();
                if (bossRect.Intersects(Player.BoundingRectangle))
                {
                    FaceDirection dir = FaceDirection.Left;

                    if (bossRect.X < Player.BoundingRectangle.X)
                        dir = FaceDirection.Right;

                    Player.DamagePlayer(_bossInterface.GetMeleeDamage(), dir);
                }
            }

            foreach (Enemy enemy in removableEnemies)
                enemies.Remove(enemy);
        }

        /// <summary>
        /// Counts down the smoke throttle and ages both sparkle lists, removing finished effects
        /// after iterating.
        /// </summary>
        private void UpdateSparkleEffects(GameTime gameTime)
        {
            List<Sparkles> removableEffects = new List<Sparkles>();
            List<Sparkles> removableEffectsPlayer = new List<Sparkles>();

            float dT = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Clamped at zero, so a long frame cannot leave a negative delay.
            SmokeDelayTime = Math.Max(0f, SmokeDelayTime - dT);

            foreach (Sparkles effect in sparkleEffects)
            {
                effect.Update(gameTime);

                if (effect.ShouldRemove)
                    removableEffects.Add(effect);
            }
            foreach (Sparkles effect in playerSmokeEffects)
            {
                effect.Update(gameTime);

                if (effect.ShouldRemove)
                    removableEffectsPlayer.Add(effect);
            }

            foreach (Sparkles effect in removableEffects)
                sparkleEffects.Remove(effect);
            foreach (Sparkles effect in removableEffectsPlayer)
                playerSmokeEffects.Remove(effect);
        }

        /// <summary>
        /// A live player shot zaps every cannon it overlaps, then hits the first living enemy it
        /// overlaps, then the boss. A live enemy or cannon shot can only hit the player. Every
        /// projectile is updated after these checks, alive or not, and removed once it reports
        /// ShouldRemove.
        /// </summary>
        private void UpdateProjectiles(GameTime gameTime)
        {
            List<Projectile> removableProjectiles = new List<Projectile>();

            foreach (Projectile proj in projectiles)
            {
                if (proj.IsAlive)
                {
                    if (proj.PlayerOwned)
                    {
                        #region Cannon Detection

                        // There is no break here, so one shot can zap several overlapping cannons
                        // in the same frame.
                        foreach (Cannon cannon in cannonTiles)
                        {
                            Rectangle cannonRect = cannon.BoundingRectangle;
                            if (cannonRect.Intersects(proj.BoundingRectangle))
                            {
                                proj.Destroy();
                                cannon.Zap();
                            }
                        }

                        #endregion

                        #region Enemy Detection & XP Rewarding

                        foreach (Enemy enemy in enemies)
                        {
                            if (enemy.IsAlive)
                            {
                                Rectangle foeRect = enemy.BoundingRectangle;
                                if (foeRect.Intersects(proj.BoundingRectangle))
                                {
                                    proj.Destroy();

                                    // Damage is applied before the health check, so the shot that
                                    // brings health to zero or below earns the experience.
                                    enemy.TakeDamage(proj.DamageAmount, proj.Direction);

                                    // Reward XP to player if enemy is active and was killed
                                    if (enemy.HealthAmount <= 0 && PlayerStatHolder.PlayerStatistics.ChallengeModeActive == false)
                                    {
                                        // Kill experience is skipped in challenge mode. When
                                        // AddExperience returns true, the player levels up.
                                        if (PlayerStatHolder.PlayerStatistics.AddExperience(enemy.ExperiencePoints))
                                            player.LevelUp(PlayerStatHolder.PlayerStatistics);
                                        
                                        CreateXPText(player.Position, enemy.ExperiencePoints);

                                        // A new enemy type is added to the unlock list, saved,
                                        // announced with the database sound, and flagged through
                                        // databaseUpdated.
                                        if (!PlayerStatHolder.PlayerStatistics.EnemyUnlocks.Contains(enemy.EnemyType))
                                        {
                                            PlayerStatHolder.PlayerStatistics.EnemyUnlocks.Add(enemy.EnemyType);
                                            PlayerStatHolder.PlayerStatistics.SaveEnemyUnlocks();

                                            SoundHelper.PlaySound(databaseSound, 0f);
                                            databaseUpdated = true;
                                        }
                                    }
                                    // Stops after the first enemy hit, so one shot damages at most
                                    // one enemy.
                                    break;
                                }
                            }
                        }

                        // The boss check still runs after an enemy hit in the same frame.
                        if (_bossInterface != null)
                        {
                            Rectangle bossRect = _bossInterface.GetPosition();

                            if (bossRect.Intersects(proj.BoundingRectangle))
                            {
                                _bossInterface.TakeDamage(proj.DamageAmount, proj.Direction);
                                proj.Destroy();
                            }
                        }

                        #endregion
                    }
                    else
                    {
                        // Shots not owned by the player test only the player's rectangle.
                        if (Player.BoundingRectangle.Intersects(proj.BoundingRectangle))
                        {
                            proj.Destroy();

                            Player.DamagePlayer(proj.DamageAmount, proj.Direction);
                        }
                    }
                }

                proj.Update(gameTime);

                if (proj.ShouldRemove)
                    removableProjectiles.Add(proj);
            }

            foreach (Projectile proj in removableProjectiles)
                projectiles.Remove(proj);
        }

        /// <summary>
        /// Boss shots only ever hit the player, using the same collide, update and remove cycle as
        /// regular projectiles.
        /// </summary>
        private void UpdateBossProjectiles(GameTime gameTime)
        {
            List<BossProjectile> removableProjectiles = new List<BossProjectile>();

            foreach (BossProjectile proj in bossProjectiles)
            {
                if (proj.IsAlive)
                {
                    if (Player.BoundingRectangle.Intersects(proj.BoundingRectangle))
                    {
                        proj.Destroy();

                        Player.DamagePlayer(proj.Damage, proj.HorizontalDirection);
                    }
                }

                proj.Update(gameTime);

                if (proj.ShouldRemove)
                    removableProjectiles.Add(proj);
            }

            foreach (BossProjectile proj in removableProjectiles)
                bossProjectiles.Remove(proj);
        }

        private void UpdateScrollingTexts(GameTime gameTime)
        {
            List<ScrollingText> removableTexts = new List<ScrollingText>();

            foreach (ScrollingText text in scrollingTexts)
            {
                text.Update(gameTime);

                if (text.ShouldRemove)
                    removableTexts.Add(text);
            }

            foreach (ScrollingText text in removableTexts)
                scrollingTexts.Remove(text);
        }

        /// <summary>
        /// Uses indexed loops instead of foreach. Each platform the player stands on adds its
        /// Velocity to the player's position, so standing on two at once adds both.
        /// </summary>
        private void UpdateMovableTiles(GameTime gameTime)
        {
            for (int i=0; i < movableTiles.Count; i++)
            {
                MovableTile tile = movableTiles[i];
                tile.Update(gameTime);

                if (tile.PlayerIsOn)
                    Player.Position += tile.Velocity;
            }
            for (int i = 0; i < floatingTiles.Count; i++)
            {
                FloatingTile tile = floatingTiles[i];
                tile.Update(gameTime);

                if (tile.PlayerIsOn)
                    Player.Position += tile.Velocity;
            }
        }

        /// <summary>
        /// Falling spikes: while a spike has not landed, contact deals 100 damage, or 150 for Heavy
        /// spikes, with no push direction. The trigger is checked only if the spike did not hit the
        /// player this frame.
        /// </summary>
        private void UpdateSpikeTiles(GameTime gameTime)
        {
            List<Spikes> removableSpikes = new List<Spikes>();

            foreach (Spikes tempSpike in spikes)
            {
                tempSpike.Update(gameTime);
                bool bHitPlayer = false;

                if (!tempSpike.HasLanded)
                {
                    Rectangle tempRect = tempSpike.BoundingRectangle;
                    if (tempRect.Intersects(Player.BoundingRectangle))
                    {
                        bHitPlayer = true;

                        int damage = 100;
                        if (tempSpike.SpikeType == SpikeTypeEnum.Heavy)
                            damage = 150;

                        player.DamagePlayer(damage, FaceDirection.None);

                        // Display message if this is the one and only spike tile the player has hit
                        if (!PlayerStatHolder.PlayerStatistics.HasBeenSpiked)
                        {
                            playerBubbleMessage = "Overlays/Messages/Player_Speech_Spiked";
                            playerBubbleWaitTime = 0.5f;
                            PlayerStatHolder.PlayerStatistics.HasBeenSpiked = true;
                        }
                    }
                }

                // Entering the trigger rectangle starts the fall. OnSpikesFalling is called again
                // on every later frame while the player stays inside it.
                if (!bHitPlayer && tempSpike.TriggerRectangle.Intersects(Player.BoundingRectangle))
                {
                    tempSpike.OnSpikesFalling();
                }

                if (tempSpike.ShouldRemove)
                    removableSpikes.Add(tempSpike);
            }

            foreach (Spikes spike in removableSpikes)
                spikes.Remove(spike);
        }

        /// <summary>
        /// Falling below the level goes through the player's own kill method.
        /// </summary>
        private void OnPlayerKilled()
        {
            Player.KillPlayer();
        }

        /// <summary>
        /// Marks the level complete. For level indices other than 0 and 45, it also plays the exit
        /// sound, notifies the player, and writes coins and health packs back to the statistics.
        /// Fruit is added to the saved total unless the level is being replayed.
        /// </summary>
        private void OnExitReached()
        {
            if (_bossInterface != null)
                bossKilled = true;

            reachedExit = true;

            if (_levelIndex != 0 && _levelIndex != 45)
            {
                Player.OnReachedExit();
                SoundHelper.PlaySound(exitReachedSound, 0f);

                // Within this class, coins and health packs are written to the statistics only
                // here.
                PlayerStatHolder.PlayerStatistics.Coins = CoinsCollected;
                PlayerStatHolder.PlayerStatistics.HealthPacks = _playersHPPacks;

                // Example: replaying a level where 3 fruit were taken leaves the saved Fruits
                // total unchanged.
                if (!_replayingLevel)
                    PlayerStatHolder.PlayerStatistics.Fruits += FruitCollected;
            }
        }

        /// <summary>
        /// Puts the player back at the parsed start point.
        /// </summary>
        public void StartNewLife()
        {
            Player.Reset(start);
        }

        /// <summary>
        /// Draws in two batches. The three parallax layers come first in screen space; then, after
        /// ScrollCamera has moved the camera, everything else is drawn through a translation
        /// matrix. The second batch uses Immediate sorting, so call order is draw order:
        /// background, its overlays and props, tilesBehind, the door animation, items, player,
        /// enemies, boss, effects, projectiles, platforms, zappers, cannons, main grid, foreground
        /// grid, foreground overlays, text, editor, hack screen and player overlays.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Parallax background
            spriteBatch.Begin();

            // The layers are drawn before ScrollCamera runs, so they use the camera position from
            // before this frame's move.
            for (int i = 0; i <= EntityLayer; ++i)
                layers[i].Draw(spriteBatch, cameraPositionXAxis, cameraPositionYAxis);
            
            spriteBatch.End();


            // Camera movement happens here in Draw, not in Update.
            ScrollCamera(spriteBatch.GraphicsDevice.Viewport);

            float shakeXOffset = 0f;
            float shakeYOffset = 0f;

            bool bShake = false;
            // The screen shakes on index 44 once the boss's health is at or below zero, and on
            // index 45 always.
            if (LevelIndex == 44 && _bossInterface != null && _bossInterface.GetHealth() <= 0)
                bShake = true;
            else if (LevelIndex == 45)
                bShake = true;


            if (bShake)
            {
                // random.Next(20) gives 0 to 19, so each offset ranges from -10 to 9 pixels and is
                // drawn again every frame.
                shakeXOffset += (float)random.Next(20) - 10;
                shakeYOffset += (float)random.Next(20) - 10;
            }

            

            // Negating the camera position turns level pixels into screen pixels; the shake offset
            // is added on top.
            Matrix cameraTransform = Matrix.CreateTranslation((-cameraPositionXAxis + shakeXOffset),
                (-cameraPositionYAxis + shakeYOffset), 0f);
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend,
                SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullCounterClockwise, null, cameraTransform);
            

            // The background grid is drawn first, then its edge overlays and the animated props
            // above it.
            DrawTiles(spriteBatch, tilesBackground);
            foreach (AnimatedTile anim in backgroundTiles)
                anim.Draw(gameTime, spriteBatch);
            foreach (BackgroundAnimatedTile anim in animatedTiles)
                anim.Draw(gameTime, spriteBatch);

            // tilesBehind comes before every entity, so doors, ladders and items appear behind
            // characters.
            DrawTiles(spriteBatch, tilesBehind);

            // The door animation is drawn behind characters. When its frame index reaches the last
            // frame, the flag clears and it is no longer drawn.
            if (_doorOpeningAnimationNeeded)
            {
                doorOpeningPlayer.Draw(gameTime, spriteBatch, _doorOpeningPosition, SpriteEffects.None);

                if (doorOpeningPlayer.FrameIndex == doorOpeningPlayer.Animation.FrameCount - 1)
                    _doorOpeningAnimationNeeded = false;
            }

            // Update does not run in the editor, so the coin total is rebuilt here.
            if (_levelEditor != null)
            {
                totalCoinValue = 0;
                foreach (Coin coin in coins)
                    totalCoinValue += coin.CoinValue;
            }
            
            foreach (Coin coin in coins)
                coin.Draw(gameTime, spriteBatch);

            foreach (Fruit fruit in fruits)
                fruit.Draw(gameTime, spriteBatch);

            foreach (HackBoard hackBoard in hackboards)
                hackBoard.Draw(gameTime, spriteBatch);

            foreach (Spikes spike in spikes)
                spike.Draw(gameTime, spriteBatch);

            if (battery != null)
                battery.Draw(gameTime, spriteBatch);

            if (secretFile != null)
                secretFile.Draw(gameTime, spriteBatch);

            if (Player != null)
                Player.Draw(gameTime, spriteBatch);

            foreach (Enemy enemy in enemies)
                enemy.Draw(gameTime, spriteBatch);

            if (_bossInterface != null)
            {
                foreach (BossProjectile proj in bossProjectiles)
                    proj.Draw(gameTime, spriteBatch);

                _bossInterface.Draw(gameTime, spriteBatch);
            }

            foreach (Sparkles effect in sparkleEffects)
                effect.Draw(gameTime, spriteBatch);

            foreach (Projectile proj in projectiles)
                proj.Draw(gameTime, spriteBatch);

            foreach (Sparkles effect in playerSmokeEffects)
                effect.Draw(gameTime, spriteBatch);

            foreach (MovableTile tile in movableTiles)
                tile.Draw(gameTime, spriteBatch);
            foreach (FloatingTile tile in floatingTiles)
                tile.Draw(gameTime, spriteBatch);

            foreach (ZapperTile tile in zapperTiles)
                tile.Draw(gameTime, spriteBatch);

            foreach (Cannon cannon in cannonTiles)
                cannon.Draw(gameTime, spriteBatch);


            // The main grid and the foreground grid are drawn after all entities, so solid tiles,
            // pipes and foreground art cover them.
            DrawTiles(spriteBatch, tiles);
            DrawTiles(spriteBatch, tilesForeground);

            // Hazard animations and main-grid edge overlays go on top of both grids.
            foreach (AnimatedTile anim in foregroundTiles)
                anim.Draw(gameTime, spriteBatch);

            foreach (ScrollingText text in scrollingTexts)
                text.Draw(gameTime, spriteBatch);

            if (_levelEditor != null)
                _levelEditor.Draw(gameTime, spriteBatch);

            hackScreen.Draw(gameTime, spriteBatch);

            #region Player Overlays

            // Each overlay is centred above the player's position. X shifts left by half the
            // texture width, and Y rises by the texture height plus 74 (10 + 64). Example: a
            // 100-pixel-tall bubble is drawn 174 pixels above the player's position.
            if (Player != null)
            {
                if (Player.ShowMissingHack)
                {
                    Vector2 tempOverlayPos = Player.Position;
                    tempOverlayPos.Y -= 10 + textureMissingHack.Height + 64;
                    tempOverlayPos.X -= (textureMissingHack.Width / 2);

                    spriteBatch.Draw(textureMissingHack, tempOverlayPos, Color.White);
                }
                if (Player.ShowShopHealth)
                {
                    Vector2 tempOverlayPos = Player.Position;
                    tempOverlayPos.Y -= 10 + textureShopHealth.Height + 64;
                    tempOverlayPos.X -= (textureShopHealth.Width / 2);

                    spriteBatch.Draw(textureShopHealth, tempOverlayPos, Color.White);
                }
                if (Player.ShowShopInjector)
                {
                    Vector2 tempOverlayPos = Player.Position;
                    tempOverlayPos.Y -= 10 + textureShopRecovery.Height + 64;
                    tempOverlayPos.X -= (textureShopRecovery.Width / 2);

                    spriteBatch.Draw(textureShopRecovery, tempOverlayPos, Color.White);
                }
                if (Player.ShowShopArmor)
                {
                    Vector2 tempOverlayPos = Player.Position;
                    tempOverlayPos.Y -= 10 + textureShopRecovery.Height + 64;
                    tempOverlayPos.X -= (textureShopRecovery.Width / 2);

                    spriteBatch.Draw(textureShopArmor, tempOverlayPos, Color.White);
                }
                if (Player.ShowShopBlaster)
                {
                    Vector2 tempOverlayPos = Player.Position;
                    tempOverlayPos.Y -= 10 + textureShopRecovery.Height + 64;
                    tempOverlayPos.X -= (textureShopRecovery.Width / 2);

                    spriteBatch.Draw(textureShopBlaster, tempOverlayPos, Color.White);
                }
            }

            // Uses the flag that Update set this frame.
            if (ShowMissingFruit)
            {
                Vector2 tempOverlayPos = Player.Position;
                tempOverlayPos.Y -= 10 + textureMissingFruit.Height + 64;
                tempOverlayPos.X -= (textureMissingFruit.Width / 2);

                spriteBatch.Draw(textureMissingFruit, tempOverlayPos, Color.White);
            }

            #endregion

            spriteBatch.End();
        }

        // Scrolls camera within viewable area
        private void ScrollCamera(Viewport viewport)
        {
            // Dead zone: the target may move freely between 35% and 65% of the viewport width and
            // between 40% and 60% of its height. Outside that band, the camera moves just enough
            // to put the target back on the edge. Example: with a 1280-wide view, the camera at 0
            // and the player at X 900, marginRight is 832, so the camera moves 68 pixels right.
            float marginWidth = viewport.Width * 0.35f;

            float marginLeft = cameraPositionXAxis + marginWidth;
            float marginRight = cameraPositionXAxis + viewport.Width - marginWidth;

            float marginHeight = viewport.Height;

            float marginTop = cameraPositionYAxis + marginHeight * 0.40f;
            float marginBot = cameraPositionYAxis + marginHeight * 0.60f;

            #region Scroll on the X-axis
            // Calculate how much the camera needs to shift in order to keep the player in view.
            // All we do here is check where the player is, and if the player is outside the 'scroll zone'
            // then we offset the camera to keep them in the zone.

            float cameraMovementX = 0.0f;

            // In editor mode the editor's position is followed instead of the player's.
            if (!_EditorMode)
            {
                if (Player.Position.X < marginLeft)
                {
                    cameraMovementX = Player.Position.X - marginLeft;
                }
                else if (Player.Position.X > marginRight)
                {
                    cameraMovementX = Player.Position.X - marginRight;
                }
            }
            else
            {
                if (_levelEditor.Position.X < marginLeft)
                {
                    cameraMovementX = _levelEditor.Position.X - marginLeft;
                }
                else if (_levelEditor.Position.X > marginRight)
                {
                    cameraMovementX = _levelEditor.Position.X - marginRight;
                }
            }
            #endregion

            #region Scroll on the Y-axis
            // Calculate how much the camera needs to shift in order to keep the player in view.
            // All we do here is check where the player is, and if the player is outside the 'scroll zone'
            // then we offset the camera to keep them in the zone.

            float cameraMovementY = 0.0f;

            if (!_EditorMode)
            {
                if (Player.Position.Y < marginTop)
                {
                    cameraMovementY = Player.Position.Y - marginTop;
                }
                else if (Player.Position.Y > marginBot)
                {
                    cameraMovementY = Player.Position.Y - marginBot;
                }
            }
            else
            {
                if (_levelEditor.Position.Y < marginTop)
                {
                    cameraMovementY = _levelEditor.Position.Y - marginTop;
                }
                else if (_levelEditor.Position.Y > marginBot)
                {
                    cameraMovementY = _levelEditor.Position.Y - marginBot;
                }
            }
            #endregion

            // The largest camera positions that still keep the view inside the level's right and
            // bottom edges.
            float maxCameraPositionX = Tile.Width * Width - viewport.Width;
            float maxCameraPositionY = Tile.Height * Height - viewport.Height;

            // Limit the camera movement to the height of the level - prevent off-camera scrolling
            cameraPositionYAxis = MathHelper.Clamp(cameraPositionYAxis + cameraMovementY,
                0.0f, maxCameraPositionY);

            // Both axes are clamped between 0 and those maxima after the dead-zone movement is
            // added.
            cameraPositionXAxis = MathHelper.Clamp(cameraPositionXAxis + cameraMovementX,
                0.0f, maxCameraPositionX);
        }

        /// <summary>
        /// Draws one grid, limited to the visible cells plus a margin: 20 columns and 16 rows past
        /// the viewport, and 4 columns and 4 rows before the camera, all clamped to the grid.
        /// Example: with the camera 10 columns in, drawing starts at column 6.
        /// </summary>
        private void DrawTiles(SpriteBatch spriteBatch, Tile[,] levelTiles)
        {
            // Calculate the visible range of tiles.
            // X-AXIS
            int left = (int)Math.Floor(cameraPositionXAxis / Tile.Width);
            int right = left + spriteBatch.GraphicsDevice.Viewport.Width / Tile.Width + 20;
            // Y-AXIS
            int lowerRange = (int)Math.Floor(cameraPositionYAxis / Tile.Height);
            int upperRange = lowerRange + spriteBatch.GraphicsDevice.Viewport.Height / Tile.Height + 16;

            // Take care of upper and right bounds of the level.
            right = Math.Min(right, Width - 1);
            // Clamping to Width - 1 and Height - 1 keeps the inclusive loops inside the array.
            upperRange = Math.Min(upperRange, Height - 1);

            // Another caver - the paths aren't drawn until they are very close (approx at about -1 distance)
            // so we force it to move up and left of this, so they are visible in the camera view
            left -= 4;
            if (left < 0)
                left = 0;

            // Another caver - the paths aren't drawn until they are very close (approx at about -1 distance)
            // so we force it to move up and left of this, so they are visible in the camera view
            lowerRange -= 4;
            if (lowerRange < 0)
                lowerRange = 0;

            // For each tile position
            for (int y = lowerRange; y <= upperRange; ++y)
            {
                for (int x = left; x <= right; ++x)
                {
                    // If there is a visible tile in that position
                    Texture2D texture = levelTiles[x, y].Texture;

                    // Cells without a texture are skipped, including collision-only cells in the
                    // main grid.
                    if (texture != null)
                    {
                        // Draw it in screen space.
                        Vector2 pos = new Vector2(x, y) * Tile.Size;

                        // This stops us from drawing bricks we it isn't needed
                        int rightBoundCam = (int)cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width;
                        int bottomBoundCam = (int)cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Width;

                        if (pos.X < rightBoundCam && pos.Y < bottomBoundCam)
                            spriteBatch.Draw(texture, pos, levelTiles[x, y].TileColor);
                    }
                }
            }
        }

        // Opens doors below and above tile
        public void DisableTrap(int x, int y)
        {
            // Opens every door, bridge, force field and shield computer in the 7 by 7 block of
            // cells centred on (x, y), covering columns x - 3 to x + 3 and rows y - 3 to y + 3.
            // Door art lives in tilesBehind, so opening a door swaps art there and clears
            // collision in the main grid.
            for (int i = x - 3; i < (x + 4); ++i)
            {
                for (int j = y - 3; j < (y + 4); ++j)
                {
                    if (tiles[i, j].Collision == TileCollision.SteelDoor)
                    {
                        // The door cell and the EnemyStopped filler below it both become Passable,
                        // so both rows of the door stop blocking.
                        tiles[i, j].Collision = TileCollision.Passable;
                        tiles[i, j + 1].Collision = TileCollision.Passable;

                        // Open-door art replaces the closed art in tilesBehind. The constructor
                        // preloaded this asset.
                        tilesBehind[i, j] = LoadTile("Objects/SteelDoorOpen", TileCollision.Passable);

                        // The animation is anchored one tile below the door's bottom centre, at
                        // the bottom of the filler cell, and restarted from its first frame. A
                        // second door in the same block restarts the one shared player at that
                        // door.
                        _doorOpeningPosition = RectangleExtensions.GetBottomCenter(GetBounds(i, j));
                        _doorOpeningPosition.Y += Tile.Height;
                        _doorOpeningAnimationNeeded = true;

                        doorOpeningPlayer.ResetAnimation();
                        doorOpeningPlayer.PlayAnimation(steelDoorOpeningAnimation);
                    }
                    else if (tiles[i, j].Collision == TileCollision.RustedDoor)
                    {
                        tiles[i, j].Collision = TileCollision.Passable;
                        tiles[i, j + 1].Collision = TileCollision.Passable;

                        tilesBehind[i, j] = LoadTile("Objects/RustedDoorOpen", TileCollision.Passable);

                        _doorOpeningPosition = RectangleExtensions.GetBottomCenter(GetBounds(i, j));
                        _doorOpeningPosition.Y += Tile.Height;
                        _doorOpeningAnimationNeeded = true;

                        doorOpeningPlayer.ResetAnimation();
                        doorOpeningPlayer.PlayAnimation(rustedDoorOpeningAnimation);
                    }
                    else if (tiles[i, j].Collision == TileCollision.HeavyDoor)
                    {
                        tiles[i, j].Collision = TileCollision.Passable;
                        tiles[i, j + 1].Collision = TileCollision.Passable;

                        tilesBehind[i, j] = LoadTile("Objects/HeavyDoorOpen", TileCollision.Passable);

                        _doorOpeningPosition = RectangleExtensions.GetBottomCenter(GetBounds(i, j));
                        _doorOpeningPosition.Y += Tile.Height;
                        _doorOpeningAnimationNeeded = true;

                        doorOpeningPlayer.ResetAnimation();
                        doorOpeningPlayer.PlayAnimation(heavyDoorOpeningAnimation);
                    }
                    else if (tiles[i, j].Collision == TileCollision.LaserDoorA)
                    {
                        // Laser doors switch art without any animation.
                        tiles[i, j].Collision = TileCollision.Passable;
                        tiles[i, j + 1].Collision = TileCollision.Passable;

                        tilesBehind[i, j] = LoadTile("Objects/LaserDoor", TileCollision.Passable);
                    }
                    else if (tiles[i, j].Collision == TileCollision.SpikeDoor)
                    {
                        // Spike doors lose their art entirely and play the spike animation.
                        tiles[i, j].Collision = TileCollision.Passable;
                        tiles[i, j + 1].Collision = TileCollision.Passable;

                        tilesBehind[i, j] = new Tile(null, TileCollision.Passable);

                        _doorOpeningPosition = RectangleExtensions.GetBottomCenter(GetBounds(i, j));
                        _doorOpeningPosition.Y += Tile.Height;
                        _doorOpeningAnimationNeeded = true;

                        doorOpeningPlayer.ResetAnimation();
                        doorOpeningPlayer.PlayAnimation(spikeDoorOpeningAnimation);
                    }
                    // Activate ForceFieldBridge
                    else if (tiles[i, j].Collision == TileCollision.ForceFieldBridgeLeft
                        || tiles[i, j].Collision == TileCollision.ForceFieldBridgeRight)
                    {
                        // Cycle the relevant direction, and turn on xtiles will we find the 
                        // terminator, or the maximum length of the bridge as possible
                        int direction = 1;

                        // A left terminator builds the bridge rightward (+1) and a right
                        // terminator builds it leftward (-1).
                        if (tiles[i, j].Collision == TileCollision.ForceFieldBridgeRight)
                            direction = -1;

                        // Change tiles until we need to stop
                        bool bFound = false;
                        int ix = i + direction;

                        while (!bFound)
                        {
                            // Each step turns one cell into an active bridge tile with Platform
                            // collision, starting next to the terminator. The walk stops at column
                            // 0, past the last column, or on another terminator, which is left
                            // untouched. Example: terminators at columns 5 and 9 fill columns 6, 7
                            // and 8.
                            tiles[ix, j] = LoadTile("Glows/ForceFieldBridgeActive", TileCollision.Platform);
                            ix += direction;

                            // Are we off screen?
                            if (ix == 0 || ix > Width - 1)
                                bFound = true;
                            // Are we at the other terminator?
                            else if (tiles[ix, j].Collision == TileCollision.ForceFieldBridgeLeft
                                || tiles[ix, j].Collision == TileCollision.ForceFieldBridgeRight)
                                bFound = true;
                        }
                    }
                    else if (tiles[i, j].Collision == TileCollision.ForceFieldDoor)
                    {
                        // Is vertical, cycle vertical until we either reach a fence post (of no collision)
                        bool bFound = false;
                        // Force-field doors clear upward from the row above the door cell,
                        // emptying both tiles and tilesBehind. The first cell above is always
                        // cleared; after that the walk stops at row 0 or at the first cell that is
                        // not ForceFieldEnergy. The door cell keeps its ForceFieldDoor collision.
                        // Example: with the door at row 10 and energy at rows 7 to 9, rows 9, 8
                        // and 7 are cleared.
                        int iy = j - 1;

                        while (!bFound)
                        {
                            // Open tile
                            tiles[i, iy] = new Tile(null, TileCollision.Passable);
                            tilesBehind[i, iy] = new Tile(null, TileCollision.Passable);
                            iy--;

                            // Are we off screen?
                            if (iy == 0)
                            {
                                bFound = true;
                            }
                            // Are we at the end of the fence?
                            else if (tiles[i, iy].Collision != TileCollision.ForceFieldEnergy)
                                bFound = true;
                        }
                    }
                    else if (tiles[i, j].Collision == TileCollision.ShieldComputer)
                    {
                        // The shield computer opens like a door and also turns off the boss shield
                        // when a boss exists.
                        tiles[i, j].Collision = TileCollision.Passable;
                        tiles[i, j + 1].Collision = TileCollision.Passable;
                        tilesBehind[i, j] = LoadTile("Objects/ShieldComputer", TileCollision.Passable);

                        if (_bossInterface != null)
                            _bossInterface.DisableShield();
                    }
                }
            }
        }

        public void DisableSecurityMechanism(int x, int y)
        {
            // Only the collision changes; the cell's art stays as it is.
            tiles[x, y].Collision = TileCollision.Passable;
        }

        // Methods for firing projectiles
        public void CreatePlayerProjectile(Vector2 position, FaceDirection direction, int damage, bool bMoreDamage)
        {
            // The first shot ever queues the shot speech bubble, once.
            if (!PlayerStatHolder.PlayerStatistics.HasFiredWeapon)
            {
                playerBubbleMessage = "Overlays/Messages/Player_Speech_Shot";
                playerBubbleWaitTime = 0.5f;
                PlayerStatHolder.PlayerStatistics.HasFiredWeapon = true;
            }

            // A stronger shot plays the strong laser sound, otherwise the weak one.
            if (bMoreDamage)
                SoundHelper.PlaySound(laserSoundStrong, 0.8f, 0f);
            else
                SoundHelper.PlaySound(laserSoundWeak, 0.8f, 0f);

            Projectile proj = null;

            // The shot starts 6 pixels above the given position and half a green-laser width ahead
            // in the facing direction, whichever blaster is equipped.
            position.Y -= 6f;

            if (direction == FaceDirection.Left)
                position -= new Vector2(projectileTextures.GreenLaser.Width / 2, 0);
            if (direction == FaceDirection.Right)
                position += new Vector2(projectileTextures.GreenLaser.Width / 2, 0);

            // An upgraded blaster fires blue lasers, any other blaster green ones, and the bright
            // variant is used for the stronger shot. Speed is 570 and the shot is player-owned.
            if (PlayerStatHolder.PlayerStatistics.BlasterType == PlayerStats.BlasterTypeEnum.Upgraded)
                proj = new Projectile(this, position, direction, 570f, true, damage,
                    bMoreDamage ?  projectileTextures.BlueLaserBright : projectileTextures.BlueLaser,
                    projectileTextures.LightBlueExplode, true, false);
            else
                proj = new Projectile(this, position, direction, 570f, true, damage,
                    bMoreDamage ? projectileTextures.GreenLaserBright : projectileTextures.GreenLaser,
                    projectileTextures.GreenExplode, true, false);
            
            projectiles.Add(proj);
        }

        /// <summary>
        /// Enemy shots differ only in vertical offset, speed and textures: green laser 15 px up at
        /// 520, slime spit 26 px up at 420, red laser 16 px up at 520, purple laser 13 px up at
        /// 520, flame spit 22 px up at 420, blue flame 22 px up at 460, and zapper 25 px up at 540.
        /// </summary>
        public void CreateEnemyProjectileGreenLaser(bool bStrong, Vector2 position, FaceDirection direction, int damage)
        {
            position.Y -= 15f;

            Projectile proj = new Projectile(this, position, direction, 520f, false, damage,
                bStrong ? projectileTextures.GreenLaserBright : projectileTextures.GreenLaser,
                projectileTextures.GreenExplode, true, false);

            projectiles.Add(proj);
        }

        public void CreateEnemyProjectileSlimeSpit(Vector2 position, FaceDirection direction, int damage)
        {
            position.Y -= 26f;

            Projectile proj = new Projectile(this, position, direction, 420f, false, damage,
                projectileTextures.AcidSpit, projectileTextures.AcidSpitExplode, false, false);

            projectiles.Add(proj);
        }

        public void CreateEnemyProjectileRedLaser(bool bStrong, Vector2 position, FaceDirection direction, int damage)
        {
            position.Y -= 16f;

            // The strong and weak red lasers each have their own explosion texture.
            Projectile proj = new Projectile(this, position, direction, 520f, false, damage,
                bStrong ? projectileTextures.RedLaserStrong : projectileTextures.RedLaserWeak,
                bStrong ? projectileTextures.RedLaserStrongExplode : projectileTextures.RedLaserWeakExplode, true, false);

            projectiles.Add(proj);
        }

        public void CreateEnemyProjectilePurpleLaser(bool bStrong, Vector2 position, FaceDirection direction, int damage)
        {
            position.Y -= 13f;

            Projectile proj = new Projectile(this, position, direction, 520f, false, damage,
                bStrong ? projectileTextures.PurpleLaserBright : projectileTextures.PurpleLaser,
                bStrong ? projectileTextures.PurpleExplode : projectileTextures.PurpleBrightExplode, true, false);

            projectiles.Add(proj);
        }

        public void CreateEnemyProjectileFlameSpit(bool bStrong, Vector2 position, FaceDirection direction, int damage)
        {
            position.Y -= 22f;

            Projectile proj = new Projectile(this, position, direction, 420f, false, damage,
                bStrong ? projectileTextures.FlameSpitStrong : projectileTextures.FlameSpitWeak, 
                projectileTextures.FlameSpitExplode, false, true);

            projectiles.Add(proj);
        }

        public void CreateEnemyProjectileFlameBlueSpit(Vector2 position, FaceDirection direction, int damage)
        {
            position.Y -= 22f;

            Projectile proj = new Projectile(this, position, direction, 460f, false, damage,
                projectileTextures.FlameBlueSpit, 
                projectileTextures.FlameSpitExplode, false, true);

            projectiles.Add(proj);
        }

        public void CreateEnemyProjectileZapper(Vector2 position, FaceDirection direction, int damage)
        {
            position.Y -= 25f;

            // The zapper shot passes a glow texture where the other enemy shots pass a boolean, so
            // it uses the Projectile constructor that cannon shots use.
            Projectile proj = new Projectile(this, position, direction, 540f, false, damage,
                projectileTextures.ZapperWeak,
                projectileTextures.ZapperWeakExplode, projectileTextures.ZapperGlowWeak, true);

            projectiles.Add(proj);
        }

        public void CreateCannonProjectile(Vector2 position, FaceDirection direction,
            int damage, CannonProjectileType projType)
        {
            // Cannon projectiles have a glow
            Texture2D image = null;
            // Only the freeze and plasma types set a glow; flame and acid leave it null. A type
            // missing from the switch leaves all three textures null.
            Texture2D explosion = null;
            Texture2D glow = null;

            switch (projType)
            {
                case CannonProjectileType.FlameCool:
                    image = projectileTextures.CannonFlameRed;
                    explosion = projectileTextures.OrangeExplode;
                    break;

                case CannonProjectileType.FlameHot:
                    image = projectileTextures.CannonFlame;
                    explosion = projectileTextures.CannonFlameExplode;
                    break;

                case CannonProjectileType.AcidWeak:
                    image = projectileTextures.CannonAcidWeak;
                    explosion = projectileTextures.CannonAcidWeakExplode;
                    break;

                case CannonProjectileType.AcidHot:
                    image = projectileTextures.CannonAcidStrong;
                    explosion = projectileTextures.CannonAcidStrongExplode;
                    break;

                case CannonProjectileType.FreezeWeak:
                    image = projectileTextures.CannonFreezeWeak;
                    explosion = projectileTextures.CannonFreezeWeakExplode;
                    glow = projectileTextures.CannonFreezeGlow;
                    break;

                case CannonProjectileType.FreezeStrong:
                    image = projectileTextures.CannonFreeze;
                    explosion = projectileTextures.CannonFreezeExplode;
                    glow = projectileTextures.CannonFreezeGlow;
                    break;

                case CannonProjectileType.PlasmaCool:
                    image = projectileTextures.CannonPlasmaCool;
                    explosion = projectileTextures.CannonPlasmaCoolExplode;
                    glow = projectileTextures.CannonPlasmaGlow;
                    break;

                case CannonProjectileType.PlasmaHot:
                    image = projectileTextures.CannonPlasma;
                    explosion = projectileTextures.CannonPlasmaExplode;
                    glow = projectileTextures.CannonPlasmaGlow;
                    break;
            }

            // All cannon shots travel at 570 and are not player-owned, so they can only hit the
            // player.
            Projectile proj = new Projectile(this, position, direction, 570f, false, damage,
                image, explosion, glow, true);

            projectiles.Add(proj);
        }

        // Methods for creating particle effects
        public void CreateSmokeEffect(Vector2 position, int nWidth, int nHeight)
        {
            // Smoke and light smoke both use the shared smoke texture and go through the same
            // distance filter.
            CreateParticleEffect(position, nWidth, nHeight, 
                SparkleTypeEnum.Smoke, projectileTextures.smokeTexture);
        }

        public void CreateLightSmokeEffect(Vector2 position, int nWidth, int nHeight)
        {
            CreateParticleEffect(position, nWidth, nHeight, 
                SparkleTypeEnum.LightSmoke, projectileTextures.smokeTexture);
        }

        /// <summary>
        /// Skips effects more than 1500 pixels horizontally or 1200 vertically from the player, so
        /// distant explosions add nothing to the list.
        /// </summary>
        public void CreateParticleEffect(Vector2 position, int nWidth, int nHeight, SparkleTypeEnum type, Texture2D texture)
        {
            // If the player is very far away, we don't need to init the sparkle class
            bool bIgnore = false;
            if (Math.Abs(position.X - player.Position.X) > 1500f)
                bIgnore = true;
            if (Math.Abs(position.Y - player.Position.Y) > 1200f)
                bIgnore = true;

            if (!bIgnore)
            {
                Sparkles sparkle = new Sparkles(this, position, nWidth, nHeight, type, texture);
                sparkleEffects.Add(sparkle);
            }
        }

        /// <summary>
        /// Adds a player smoke puff only when fewer than 20 exist and the 0.15-second delay has run
        /// out. Called every frame at 60 frames per second, that accepts about one puff every ninth
        /// or tenth frame.
        /// </summary>
        public void CreatePlayerParticleEffect(Vector2 position, int nWidth, int nHeight, SparkleTypeEnum type)
        {
            Texture2D texture = projectileTextures.smokeTexture;

            // The Sparkles object is built before the checks and is simply dropped when they fail.
            Sparkles sparkle = new Sparkles(this, position, nWidth, nHeight, type, texture);

            if (playerSmokeEffects.Count < 20 && SmokeDelayTime <= 0)
            {
                SmokeDelayTime = MaxSmokeDelayTime;
                playerSmokeEffects.Add(sparkle);
            }
        }

        // Method for creating text
        public void CreateDamageText(Vector2 position, int damage, bool bPlayer)
        {
            // Example: damage 35 gives '-35 HP', placed 60 pixels above the position, red for the
            // player and yellow otherwise.
            string damageText = String.Format("-{0} HP", damage);
            position.Y -= 60;
            ScrollingText text = new ScrollingText(damageText, position,
                40f, 2.5f, bPlayer ? Color.Red : Color.Yellow);
            scrollingTexts.Add(text);
        }

        // Method for creating text
        public void CreateXPText(Vector2 position, int xpgained)
        {
            // Example: 320 experience gives '+320 XP' in yellow, 60 pixels above the position.
            string xpText = String.Format("+{0} XP", xpgained);
            position.Y -= 60;
            ScrollingText text = new ScrollingText(xpText, position,
                40f, 2.5f, Color.Yellow);
            scrollingTexts.Add(text);
        }

        /// <summary>
        /// The first level-up ever queues its speech bubble with a 0.2 wait; every level-up shows
        /// 'Level Up!' in white.
        /// </summary>
        public void CreateLevelText(Vector2 position)
        {
            // Display message if this is the one and only XP up the player has had
            if (!PlayerStatHolder.PlayerStatistics.HasLevelledUp)
            {
                playerBubbleMessage = "Overlays/Messages/Player_Speech_Levelled";
                playerBubbleWaitTime = 0.2f;
                PlayerStatHolder.PlayerStatistics.HasLevelledUp = true;
            }

            string levelText = "Level Up!";
            position.Y -= 60;
            ScrollingText text = new ScrollingText(levelText, position,
                40f, 2.5f, Color.White);
            scrollingTexts.Add(text);
        }

        /// <summary>
        /// Free text in light yellow, placed 60 pixels above the given point.
        /// </summary>
        public void CreateStatusText(Vector2 position, string strText)
        {
            position.Y -= 60;
            ScrollingText text = new ScrollingText(strText, position,
                40f, 2.5f, Color.LightYellow);
            scrollingTexts.Add(text);
        }

        /// <summary>
        /// Hacking always adds 75 experience, in challenge mode as well, but the '+75 XP' text is
        /// hidden in challenge mode. The method then opens the hack screen for cell (x, y) and, the
        /// first time, queues the hack bubble with a 3.5 wait.
        /// </summary>
        public void CreateHackScreen(int x, int y)
        {
            if (PlayerStatHolder.PlayerStatistics.AddExperience(75))
                player.LevelUp(PlayerStatHolder.PlayerStatistics);

            if (!PlayerStatHolder.PlayerStatistics.ChallengeModeActive)
                CreateXPText(player.Position, 75);
            
            hackScreen.ShowScreen(x, y);

            // Display message if this is the one and only message the player has recieved regarding hacking
            if (!PlayerStatHolder.PlayerStatistics.HasHackedTerminal)
            {
                playerBubbleMessage = "Overlays/Messages/Player_Speech_Hacked";
                playerBubbleWaitTime = 3.5f;
                PlayerStatHolder.PlayerStatistics.HasHackedTerminal = true;
            }
        }

        /// <summary>
        /// Boss shots aim at a target point instead of a facing direction. Their offsets are 112 px
        /// up for slime spit, 90 px up for the zapper ball, none for the particle ball, and 100 px
        /// up for the flame spit.
        /// </summary>
        public void CreateBossProjectileSlimeSpit(Vector2 position, Vector2 target, int damage)
        {
            position.Y -= 112f;

            BossProjectile proj = new BossProjectile(this, position, target, damage, 
                projectileTextures.AcidSpit, projectileTextures.AcidSpitExplode, 420f, false);

            bossProjectiles.Add(proj);
        }

        public void CreateBossProjectileZapperBall(Vector2 position, Vector2 target, int damage)
        {
            position.Y -= 90f;

            BossProjectile proj = new BossProjectile(this, position, target, damage,
                projectileTextures.ZapperStrong, projectileTextures.ZapperStrongExplode, 420f, false);

            bossProjectiles.Add(proj);
        }

        /// <summary>
        /// The particle ball reuses the strong zapper textures and travels at 460 instead of 420.
        /// </summary>
        public void CreateBossProjectileParticleBall(Vector2 position, Vector2 target, int damage)
        {
            BossProjectile proj = new BossProjectile(this, position, target, damage,
                projectileTextures.ZapperStrong, projectileTextures.ZapperStrongExplode, 460f, false);

            bossProjectiles.Add(proj);
        }

        public void CreateBossProjectileFlameSpitBall(Vector2 position, Vector2 target, int damage)
        {
            position.Y -= 100;

            BossProjectile proj = new BossProjectile(this, position, target, damage,
                projectileTextures.BossFlameSpit, projectileTextures.FlameSpitExplode, 420f, true);

            bossProjectiles.Add(proj);
        }

        /// <summary>
        /// Loads the asset named by playerBubbleMessage, so it should only be called while that
        /// field holds a content name. Afterwards the message and the wait flag are cleared.
        /// </summary>
        public void LoadPlayerBubbleTexture()
        {
            playerBubbleTexture = content.Load<Texture2D>(playerBubbleMessage);
            playerBubbleNeeded = true;

            playerBubbleMessage = String.Empty;
            playerBubbleWaitForMessage = false;
        }

        // Hack to show sold out version of shop item
        public void ChangePurchaseScreen(TileCollision collision)
        {
            // Scans rows top to bottom and columns left to right. Only the first cell with the
            // given shop collision has its art in tilesBehind replaced by the sold version.
            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    if (tiles[x, y].Collision == collision)
                    {
                        string name = "Objects/";

                        if (collision == TileCollision.ShopArmor)
                            name += "ShopComputerArmorSold";
                        else if (collision == TileCollision.ShopBlaster)
                            name += "ShopComputerBlasterSold";
                        else if (collision == TileCollision.ShopInjector)
                            name += "ShopComputerInjectorSold";
                        else if (collision == TileCollision.ShopHealth)
                            name += "ShopComputerHealthSold";

                        tilesBehind[x, y] = LoadTile(name, collision);
                        // Returning here leaves the other cells with the same collision, such as
                        // filler cells, unchanged.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns tile coordinates, not pixels: the row below each EnemySpawn cell in the
        /// foreground grid. Example: a covering at (12, 4) gives (12, 5).
        /// </summary>
        public List<Vector2> GetEnemySpawnPositions()
        {
            List<Vector2> pos = new List<Vector2>();

            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    if (tilesForeground[x, y].Collision == TileCollision.EnemySpawn)
                    {
                        pos.Add(new Vector2(x, y + 1));
                    }
                }
            }

            return pos;
        }

        /// <summary>
        /// Unlike the spawn list, these are pixel positions at the bottom centre of each marked
        /// cell.
        /// </summary>
        public List<Vector2> GetParticleCannonPositions()
        {
            List<Vector2> pos = new List<Vector2>();

            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    if (tilesForeground[x, y].Collision == TileCollision.ParticleCannon)
                    {
                        pos.Add(RectangleExtensions.GetBottomCenter(GetBounds(x, y)));
                    }
                }
            }

            return pos;
        }

        /// <summary>
        /// Returns the tile coordinates of the first HackcardSpawn cell in row-major order. With no
        /// marker it returns (0, 0), which looks the same as a marker at cell (0, 0).
        /// </summary>
        public Vector2 GetHackCardSpawnPosition()
        {
            for (int y = 0; y < Height; ++y)
            {
                for (int x = 0; x < Width; ++x)
                {
                    if (tilesForeground[x, y].Collision == TileCollision.HackcardSpawn)
                    {
                        return new Vector2(x, y);
                    }
                }
            }
            
            return new Vector2();
        }

        /// <summary>
        /// Spawned enemies use MonsterM art with 2500 health, 350 melee, 400 projectile damage and
        /// 1300 experience. That is stronger than the EnemyM tile's 2200, 210 and 300.
        /// </summary>
        public void SpawnEnemy(int x, int y, FaceDirection dir)
        {
            Vector2 pos = RectangleExtensions.GetBottomCenter(GetBounds(x, y));

            Enemy tempEnemy = new Enemy(this, pos, "MonsterM", 2500, 350, 400, 1300, EnemyProjectileType.ZapperBall, 13);
            // The direction is set after construction, replacing whatever facing the Enemy starts
            // with.
            tempEnemy.EnemyDirection = dir;
            enemies.Add(tempEnemy);
        }

        /// <summary>
        /// Reuses the parsing helper with cell coordinates. The returned tile is discarded, so only
        /// the hack board object is added.
        /// </summary>
        public void SpawnHackCard(int x, int y)
        {
            LoadHackBoardTile(x, y);
        }

        /// <summary>
        /// Counts enemies whose position is more than 100 pixels below the bottom of cell (x, y).
        /// Through enemiesRight it also counts how many of those are to the right of the cell's
        /// centre. Example: with the cell bottom at Y 400, an enemy at Y 520 counts and one at Y
        /// 480 does not.
        /// </summary>
        public int CountEnemiesBottom(int x, int y, out int enemiesRight)
        {
            int nEnemies = 0;
            enemiesRight = 0;
            Vector2 pos = RectangleExtensions.GetBottomCenter(GetBounds(x, y));

            float newPos = pos.Y + 100f;

            foreach (Enemy enemy in enemies)
            {
                if (enemy.Position.Y > newPos)
                {
                    nEnemies++;

                    if (enemy.Position.X > pos.X)
                        enemiesRight += 1;
                }
            }

            return nEnemies;
        }
    }
}
