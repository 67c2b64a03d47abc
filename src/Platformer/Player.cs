/*
 * Simulates and draws the player character of a tile-based platformer. It reads gamepad and
 * keyboard input, integrates walking, jumping and ladder climbing, resolves collisions against
 * level tiles and moving or floating platforms, and handles damage, healing, weapon energy and
 * shop purchases. Each frame HandleInput writes the movement vector and the climbing and jumping
 * flags; Update then runs ApplyPhysics (timers, velocity, DoJump, HandleCollisions) and clears
 * those per-frame inputs, so input must be read before Update to take effect. HandleCollisions
 * rebuilds the ground, hazard and shop flags on every step, and HandlePurchasePress and the Show
 * properties depend on them. DamagePlayer links knock-back, invulnerability, armour, the auto
 * injector, health packs and death.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Platformer.Absolutes;

namespace Platformer
{
    /// <summary>
    /// Holds the player's physics, combat and animation state and is driven once per frame by the
    /// owning level through HandleInput, Update and Draw.
    /// </summary>
    class Player
    {
        // Animations
        private Animation idleAnimation;
        /// <summary>
        /// The run, jump, hurt, falling and ladder clips are swapped into the main sprite player
        /// depending on state; only one plays at a time.
        /// </summary>
        private Animation runAnimation;
		private Animation jumpAnimation;
		private Animation celebrateAnimation;
		private Animation dieAnimation;
		private Animation hurtAnimation;
        private Animation fallingAnimation;
        private Animation ladderUpAnimation;
        private Animation ladderDownAnimation;
        private Animation ladderIdleAnimation;
        /// <summary>
        /// Chosen in Draw from facing, velocity and knock-back state; the unflipped texture is used
        /// when the player faces left.
        /// </summary>
        private SpriteEffects flip;
        /// <summary>
        /// Main animation player. Its Origin is subtracted from Position in BoundingRectangle, so
        /// Position acts as the sprite's anchor point, not its top-left corner.
        /// </summary>
        public AnimationPlayer sprite;
        private Texture2D playerInformationHUD;
		/// <summary>
		/// The shield and level-up overlays loop their own clips and are drawn only while
		/// ShieldTimer or LevelupTimer is above zero.
		/// </summary>
		private AnimationPlayer shieldSprite;
        private AnimationPlayer levelupSprite;
		
		// Sounds
        private SoundEffect killedSound;
        private SoundEffect jumpSound;
        private SoundEffect hurtSound;
        private SoundEffect soundHacking;
        private SoundEffect soundHealthpack;
        private SoundEffect soundRegeneration;
        private SoundEffect soundPurchase;

        /// <summary>
        /// The owning level, used for content loading, tile collision queries, projectile and text
        /// creation, and shop and hack state.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }
        Level level;

        public bool IsAlive
        {
            get { return isAlive; }
        }
        bool isAlive;

        /// <summary>
        /// True only during frames when the player overlaps a security control tile while holding
        /// no hack cards; cleared at the start of each HandleCollisions.
        /// </summary>
        public bool ShowMissingHack
        {
            get { return _showMissingHack; }
        }
        bool _showMissingHack = false;

        /// <summary>
        /// Each shop flag is true only while the player overlaps the matching shop tile in the
        /// latest collision pass; HandlePurchasePress sells an item only when its flag is set.
        /// </summary>
        public bool ShowShopHealth
        {
            get { return _showShopHealth; }
        }
        bool _showShopHealth = false;
        
        public bool ShowShopInjector
        {
            get { return _showShopInjector; }
        }
        bool _showShopInjector = false;
        
        public bool ShowShopArmor
        {
            get { return _showShopArmor; }
        }
        bool _showShopArmor = false;

        public bool ShowShopBlaster
        {
            get { return _showShopBlaster; }
        }
        bool _showShopBlaster = false;
        
        // Physics state
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        Vector2 position;

        /// <summary>
        /// Bottom edge of the bounds after the previous collision pass. HandleCollision uses it to
        /// tell whether the player came down from above a tile, and HandleCollisions uses it to
        /// detect a jump that is making no vertical progress.
        /// </summary>
        private float previousBottom;

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }
        Vector2 velocity;

		/// <summary>
		/// Shot cooldown in seconds, counted down in ApplyPhysics. Firing is blocked and weapon
		/// energy does not recharge while it is above zero.
		/// </summary>
		private float ShotTimer = 0;
		/// <summary>
		/// Set to ShieldTimerDelay whenever armour absorbs damage and counted down in Update; the
		/// shield overlay is drawn while it is positive.
		/// </summary>
		private float ShieldTimer = 0f;

        public bool IsOnGround
        {
            get { return isOnGround; }
        }
        bool isOnGround;

        public bool IsOnSlope
        {
            get { return isOnSlope; }
        }
        bool isOnSlope;

        public bool IsInWater
        {
            get { return isInWater; }
        }
        bool isInWater;

        public bool IsInLava
        {
            get { return isInLava; }
        }
        bool isInLava;

        public bool IsInGas
        {
            get { return isInGas; }
        }
        bool isInGas;

        public bool IsInThorns
        {
            get { return isInThorns; }
        }
        bool isInThorns;

        /// <summary>
        /// True only in frames where HandleInput started or continued a climb; Update clears it
        /// after each physics step.
        /// </summary>
        public bool IsClimbing
        {
            get { return isClimbing; }
        }
        /// <summary>
        /// isClimbing means the player is moving on a ladder this frame, wasClimbing keeps the
        /// previous frame's value so ApplyPhysics can stop vertical motion the frame a climb ends,
        /// and isOnLadder means the player is attached to a ladder, moving or not.
        /// </summary>
        private bool isClimbing;
        private bool wasClimbing;
        private bool isOnLadder;

        /// <summary>
        /// Horizontal speed clamp applied after drag in ApplyPhysics, in units per second.
        /// </summary>
        private const float MaxMoveSpeed = 1750.0f;
        /// <summary>
        /// Drag multipliers applied to horizontal velocity every step. At 1/60 s on the ground,
        /// walking adds 13000 × 0.0167 ≈ 217 per frame, and multiplying by 0.48 each frame settles
        /// the speed near 0.48 × 217 / 0.52 ≈ 200.
        /// </summary>
        private const float GroundDragFactor = 0.48f;
        private const float AirDragFactor = 0.55f;
        /// <summary>
        /// Upward launch speed (negative Y is up) scaled down by the power curve in DoJump until it
        /// reaches zero at MaxJumpTime.
        /// </summary>
        private const float JumpLaunchVelocity = -3500.0f;
        private const float GravityAcceleration = 3400.0f;
        private const float MaxFallSpeed = 550.0f;
        /// <summary>
        /// Exponent of the jump curve. With MaxJumpTime 0.35, one frame in (jumpTime ≈ 0.0167)
        /// gives (0.0476)^0.14 ≈ 0.653, so velocity is -3500 × 0.347 ≈ -1214; it falls toward zero
        /// as jumpTime nears 0.35.
        /// </summary>
        private const float JumpControlPower = 0.14f;
        private const float MoveStickScale = 1.0f;
        private const float AccelerometerScale = 1.5f;

		/// <summary>
		/// Current horizontal acceleration, overwritten from PlayerStats in ApplyStatistics.
		/// BaseMoveAcceleration stays fixed and is used for the knock-back push so upgrades do not
		/// change how far damage throws the player.
		/// </summary>
		private float MoveAcceleration = 13000.0f;
		private float BaseMoveAcceleration = 13000.0f;
		float MaxJumpTime = 0.35f;
        private const Buttons JumpButton = Buttons.A;
		/// <summary>
		/// Cooldown after a normal shot. A charged shot sets ShotTimer to MaxLevelupTime (0.6 s)
		/// instead.
		/// </summary>
		const float ShotDelay = 0.4f;
        const float ShieldTimerDelay = 0.3f;
        /// <summary>
        /// Largest distance in pixels between the player's X and the tile centre that still counts
        /// as lined up with a ladder below.
        /// </summary>
        const int LadderAlignment = 12;
        /// <summary>
        /// Length of the knock-back phase after directional damage; when it expires ApplyPhysics
        /// starts the one-second invulnerability unless skipInvulnerable is set.
        /// </summary>
        private const float MaxWaitTime = 0.3f;
        private const float MaxInvulnerableTime = 1.0f;
        private const float MaxInvulnerableFlashTime = 0.2f;
        private const float MaxLevelupTime = 0.6f;

        /// <summary>
        /// Remaining knock-back time. While positive, ApplyPhysics forces movement.X toward
        /// damageDirection and HandleInput ignores player input.
        /// </summary>
        private float waitTime;

        /// <summary>
        /// Base damage for projectiles; a normal shot deals power + power / 3 in integer math (5
        /// gives 6) and a charged shot deals power × 2.
        /// </summary>
        private int playerProjectilePower = 5;

        bool isJumping;
        public bool wasJumping;
        float jumpTime;

        /// <summary>
        /// Starts at zero and stays there until ApplyStatistics or LevelUp gives a value, because
        /// Reset only restores health when MaxHealth is above zero.
        /// </summary>
        public int Health = 0;

        private int MaxHealth = 0;
        private FaceDirection playerDirection = FaceDirection.Right;

        /// <summary>
        /// True during the knock-back phase. It blocks input, stops normal animation changes in
        /// Update, makes the next hit wait, and reverses the sprite flip in Draw.
        /// </summary>
        private bool isTakingDamage = false;
        private FaceDirection damageDirection = FaceDirection.Left;
        /// <summary>
        /// When set, the end of the knock-back phase skips the usual invulnerability window; it is
        /// set by hazard doors and force fields and cleared once consumed.
        /// </summary>
        private bool skipInvulnerable;

        /// <summary>
        /// Drains 15 per normal shot and 35 per charged shot, and refills by energyRechargeRate
        /// every energyRechargeMaxTime seconds while no shot cooldown runs, capped at
        /// WeaponEnergyMaxLevel.
        /// </summary>
        public float WeaponEnergyLevel = 100.0f;
        public float WeaponEnergyMaxLevel = 100.0f;

        private bool isInvulnerable;
        private float invulnerableTime;
        private bool invulnerableFlashVisible;
        private float invulnerableFlashTime;

        /// <summary>
        /// Recharge countdown, its reload value and the energy added per tick; ApplyStatistics
        /// derives the last two from mana points.
        /// </summary>
        public float energyRechargeWaitTime = 0.5f;
        public float energyRechargeMaxTime = 0.5f;
        public float energyRechargeRate = 1f;

        /// <summary>
        /// Time left on the level-up overlay; when it runs out in ApplyPhysics the level creates
        /// level text at the player's position.
        /// </summary>
        private float LevelupTimer;

        //used to reset environmental damage timer for hurt to wait longer since it can stack up so much more quickly
        private bool bEnvironmentDamage;

        /// <summary>
        /// Collision box relative to the sprite frame, computed once in LoadContent from the idle
        /// animation's frame size.
        /// </summary>
        Rectangle localBounds;
        /// <summary>
        /// World-space collision box. The sprite's top-left is Position minus the sprite origin,
        /// rounded to whole pixels, then offset by localBounds; width and height come straight from
        /// localBounds.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
               
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
            
                
                
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

		/// <summary>
		/// Copies weapon, movement and energy stats onto the player and refills weapon energy.
		/// Health is only reset when MaxHealth has never been set or the player is at full health,
		/// so a wounded player keeps current damage when stats are reapplied.
		/// </summary>
		public void ApplyStatistics(PlayerStats stats)
		{
			if (MaxHealth == 0 || MaxHealth == Health)
			{
				Health = stats.PlayerHealth;
				MaxHealth = stats.PlayerHealth;
			}

			MaxJumpTime = stats.JumpTime;
			MoveAcceleration = stats.MoveAcceleration;
            playerProjectilePower = stats.WeaponPower;
            // Each mana point adds 10 energy capacity; 5 points give 150, or 300 at max level once
            // the bonus below is added.
            WeaponEnergyMaxLevel = 100f + stats.ManaPoints * 10f;


            if (stats.IsMaxLevel)
            {
                WeaponEnergyMaxLevel += 150f;
            }


            // The recharge amount starts at 1.5 and grows by 0.1 per mana point, so 5 points give
            // 2.0 energy per tick.
            energyRechargeRate = AccelerometerScale + stats.ManaPoints * 0.1f;
            WeaponEnergyLevel = WeaponEnergyMaxLevel;
            // The recharge interval shrinks by 1/90 s per mana point; 5 points give 0.3 − 0.056 ≈
            // 0.244 s between ticks.
            energyRechargeMaxTime =0.3f - (stats.ManaPoints / 90f);


			
		}

        /// <summary>
        /// Raises maximum health, fully heals, and starts the 0.6 s level-up overlay, which ends in
        /// ApplyPhysics with level text.
        /// </summary>
        public void LevelUp(PlayerStats stats)
        {
            MaxHealth = stats.PlayerHealth;
            Health = stats.PlayerHealth;
            LevelupTimer = MaxLevelupTime;
        }

        /// <summary>
        /// Creates the player for a level and places it at the given position with no velocity.
        /// </summary>
        public Player(Level level, Vector2 position)
        {
            this.level = level;
            
            wasJumping = false;
            
            // Content must load before Reset, which starts the idle animation.
            LoadContent();

            Reset(position);
        }

        /// <summary>
        /// Loads all player animations, sounds and the status overlay through the level's content
        /// manager and derives the collision box from the idle frame.
        /// </summary>
        public void LoadContent()
        {
            idleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Idle"), 0.1f, true);
            runAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Run"), 0.1f, true);
			jumpAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Jump"), 0.02f, false);
            celebrateAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Celebrate"), 0.1f, false);
			hurtAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Hurt"), 0.1f, false);
            fallingAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Falling"), 0.06f, true);
            dieAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Die"), 0.1f, false);
            Animation shieldAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Shield"), 0.05f, true);
            Animation levelupAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Levelup"), 0.05f, true);
			// The shield and level-up overlays are started once here and keep looping; Draw
			// decides whether they are visible.
			shieldSprite.PlayAnimation(shieldAnimation);
            levelupSprite.PlayAnimation(levelupAnimation);
            ladderUpAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/LadderClimb"), 0.04f, true);
            // Climbing up and down use separate Animation objects built from the same texture;
            // which one plays depends on vertical velocity in Update.
            ladderDownAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/LadderClimb"), 0.04f, true);
            ladderIdleAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/LadderIdle"), 0.1f, false);

            // The box is 40% of the frame width, centred horizontally, and 80% of the frame width
            // tall, anchored to the frame bottom. For a 64×64 frame: width 25, left 19, height 51,
            // top 13.
            int width = (int)(idleAnimation.FrameWidth * 0.40);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameWidth * 0.80);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);

            // The status overlay texture is loaded here alongside the other player content.
            playerInformationHUD = Level.Content.Load<Texture2D>("Overlays/Status_Screen");

            
            killedSound = Level.Content.Load<SoundEffect>("Sounds/PlayerKilled");
            jumpSound = Level.Content.Load<SoundEffect>("Sounds/PlayerJump");
            hurtSound = Level.Content.Load<SoundEffect>("Sounds/PlayerHurt");
            soundHacking = Level.Content.Load<SoundEffect>("Sounds/Announcements/Hacking");
            soundHealthpack = Level.Content.Load<SoundEffect>("Sounds/Announcements/Healthpack");
            soundRegeneration = Level.Content.Load<SoundEffect>("Sounds/Announcements/Regeneration Unit Active");
            soundPurchase = Level.Content.Load<SoundEffect>("Sounds/Generic/Click");

        }

        /// <summary>
        /// Places the player at a spawn point, revives it and clears knock-back, invulnerability
        /// and shield state. Weapon energy, shot cooldown and the level-up timer are left as they
        /// were.
        /// </summary>
        public void Reset(Vector2 position)
        {
            Position = position;
            Velocity = Vector2.Zero;
            isAlive = true;
            
            // A MaxHealth of zero means stats have not been applied yet, so health is left
            // unchanged.
            if (MaxHealth > 0)
            {
                Health = MaxHealth;
            }

            waitTime = 0.0f;

            isTakingDamage = false;

            isInvulnerable = false;
            invulnerableTime = 0.0f;

            ShieldTimer = 0.0f;



            // Resetting the animation here makes a respawn start idle instead of keeping the death
            // clip.
            sprite.PlayAnimation(idleAnimation);
        }

        /// <summary>
        /// Runs one simulation step, then chooses the animation for the living player and finally
        /// clears the input produced by HandleInput for this frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Physics runs first so the animation choice below sees the updated ground and
            // climbing state.
            ApplyPhysics(gameTime);

            if (IsAlive)
            {
                //track survival time
                if (PlayerStatHolder.PlayerStatistics.ChallengeModeActive)
                {
                    // Adds this frame's elapsed seconds to the challenge-mode total; any exception
                    // from the stats object is swallowed so timing never stops the frame.
                    try
                    {
                        PlayerStatHolder.PlayerStatistics.TotalTimeTaken += gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    catch (Exception) { }
                }

                // The shield overlay timer counts down here, unlike the other timers, which count
                // down inside ApplyPhysics.
                if (ShieldTimer > 0.0f)
                {
                    ShieldTimer = Math.Max(0.0f, ShieldTimer -
                        (float)gameTime.ElapsedGameTime.TotalSeconds);
                }

                // During knock-back the hurt clip is left playing; otherwise a grounded player
                // runs or idles.
                if (!isTakingDamage)
                {
                    if (isOnGround)
                    {
                        // Speeds of 0.02 or less count as standing still, so tiny leftover
                        // velocities do not trigger the run clip.
                        if (Math.Abs(Velocity.X) - 0.02f > 0)
                        {
                            sprite.PlayAnimation(runAnimation);
                        }
                        else
                        {
                            sprite.PlayAnimation(idleAnimation);
                        }
                    }
                }

                // Attached but not moving shows the ladder idle pose; a climbing player gets the
                // up or down clip from the sign of vertical velocity, and a speed within 0.02
                // keeps the current clip.
                if (!isClimbing)
                {
                    if (isOnLadder)
                    {
                        sprite.PlayAnimation(ladderIdleAnimation);
                    }
                }
                else // on the ladder and moving
                {
                    if (Velocity.Y - 0.02f > 0)
                    {
                        sprite.PlayAnimation(ladderDownAnimation);
                        
                    }
                    else if (Velocity.Y - 0.02f < 0)
                    {
                        sprite.PlayAnimation(ladderUpAnimation);
                    }
                }
            }

            // These per-frame inputs are cleared so they only last until the next HandleInput.
            // wasClimbing keeps this frame's climb so the next physics step can stop vertical
            // motion when the player lets go.
            movement = Vector2.Zero;
            wasClimbing = isClimbing;
            isClimbing = false;
            isJumping = false;
        }
        
        /// <summary>
        /// Plays the click used for shop purchases at half volume and the lowest pitch.
        /// </summary>
        public void PlayPurchaseSound()
        {
            SoundHelper.PlaySound(soundPurchase, 0.5f, -1f);
        }

        /// <summary>
        /// Buys whichever shop item the player is standing on if affordable. Each purchase takes
        /// coins from both the saved statistics and the level's collected count, records the item
        /// on the level as shopItemNeeded, and switches the shop screen once the item can no longer
        /// be bought.
        /// </summary>
        public void HandlePurchasePress()
        {
             //purchases 

            //health pack
            if (_showShopHealth && PlayerStatHolder.PlayerStatistics.HealthPacks < 6 
                && PlayerStatHolder.PlayerStatistics.Coins >= 95)
            {
                PlayPurchaseSound();
                // Health packs cost 95 coins and are capped at 6 in the saved statistics; the
                // level's own pack counter also goes up so UseHealthPack can spend it.
                level.shopItemNeeded = TileCollision.ShopHealth;
                PlayerStatHolder.PlayerStatistics.HealthPacks += 1;
                PlayerStatHolder.PlayerStatistics.Coins -= 95;
                // The level counter is reduced alongside the saved total so the two coin counts
                // stay the same.
                level.CoinsCollected -= 95;
                level.PlayersHPPacks += 1;
                
                // Once the level's pack count reaches the cap, the shop screen for health packs is
                // switched.
                if (level.PlayersHPPacks == 6) {
                    level.ChangePurchaseScreen(TileCollision.ShopHealth);
                }
            }

            //injector
			if (_showShopInjector && PlayerStatHolder.PlayerStatistics.HasAutoInjector == false 
                && PlayerStatHolder.PlayerStatistics.Coins >= 1500)
            {
                // The auto injector (1500 coins) is bought once; it is later spent by DamagePlayer
                // for one full heal per level.
                PlayPurchaseSound();
                level.shopItemNeeded = TileCollision.ShopInjector;
                PlayerStatHolder.PlayerStatistics.HasAutoInjector = true;
                PlayerStatHolder.PlayerStatistics.Coins -= 1500;
                level.CoinsCollected -= 1500;
                // One-time items switch the shop screen right after purchase because they cannot
                // be bought twice.
                level.ChangePurchaseScreen(TileCollision.ShopInjector);
            }

            //armor
			if (_showShopArmor && PlayerStatHolder.PlayerStatistics.HasArmour == false 
                && PlayerStatHolder.PlayerStatistics.Coins >= 2350)
            {
                PlayPurchaseSound();
                level.shopItemNeeded = TileCollision.ShopArmor;
                PlayerStatHolder.PlayerStatistics.HasArmour = true;
                PlayerStatHolder.PlayerStatistics.Coins -= 2350;
                level.CoinsCollected -= 2350;
                level.ChangePurchaseScreen(TileCollision.ShopArmor);
            }

            //Blaster
			if (_showShopBlaster && PlayerStatHolder.PlayerStatistics.BlasterType != PlayerStats.BlasterTypeEnum.Upgraded
                && PlayerStatHolder.PlayerStatistics.Coins >= 1975)
            {
                // The blaster upgrade costs 1975 coins and is blocked once the blaster type is
                // Upgraded.
                PlayPurchaseSound();
                level.shopItemNeeded = TileCollision.ShopBlaster;
                PlayerStatHolder.PlayerStatistics.BlasterType = PlayerStats.BlasterTypeEnum.Upgraded;
                PlayerStatHolder.PlayerStatistics.Coins -= 1975;
                level.CoinsCollected -= 1975;
                level.ChangePurchaseScreen(TileCollision.ShopBlaster);
            }

            }

        /// <summary>
        /// Desired motion for this frame: X in the range -1 to 1 for walking, Y for climbing speed.
        /// Written by HandleInput and by knock-back in ApplyPhysics, read by ApplyPhysics, and
        /// zeroed at the end of Update.
        /// </summary>
        Vector2 movement;

        /// <summary>
        /// Turns gamepad and keyboard state into movement, ladder, jump and shooting actions. Must
        /// run before Update in a frame, because Update clears what this method sets.
        /// </summary>
        public void HandleInput(GamePadState gamePadState)
        {
            // During knock-back input is ignored entirely; ApplyPhysics is driving movement.X at
            // that time.
            if (isTakingDamage)
            {
                return;
            }

            // A dead player cannot move; horizontal input is cleared so the body stays in place.
            if (!isAlive)
            {
                movement.X = 0;
                return;
            }

            
            // The keyboard is polled directly, while gamepad state is passed in by the caller;
            // either source can drive every action.
            KeyboardState keyboardState = Keyboard.GetState();

            // Analog stick value first; a pressed D-pad or arrow/WASD key then overrides it with a
            // full -1 or 1.
            movement.X = gamePadState.ThumbSticks.Left.X * MoveStickScale;

            // Left wins over right when both are held, because right is only checked in the else
            // branch.
            if (gamePadState.IsButtonDown(Buttons.DPadLeft) ||
                    keyboardState.IsKeyDown(Keys.Left) ||
                    keyboardState.IsKeyDown(Keys.A))
            {
                movement.X = -1.0f;
            }
            else if (gamePadState.IsButtonDown(Buttons.DPadRight) ||
                     keyboardState.IsKeyDown(Keys.Right) ||
                     keyboardState.IsKeyDown(Keys.D))
            {
                movement.X = 1.0f;
            }

            // Dead zone: stick values below half deflection count as no input, so a stick at 0.4
            // does not move the player.
            if (Math.Abs(movement.X) < 0.5f)
            {
                movement.X = 0;
            }

            // The same dead zone is applied to the vertical component.
            if (Math.Abs(movement.Y) < 0.5f)
            {
                movement.Y = 0;
            }


            // Horizontal input sets facing for shooting and drawing. On a ladder it only
            // re-centres the player on the ladder tile and cancels sideways movement.
            if (movement.X < 0.0f)
            {
                playerDirection = FaceDirection.Left;

                // Here IsAlignedToLadder is called for its side effect of snapping X to the tile
                // centre; its result is ignored.
                if (isOnLadder)
                {
                    IsAlignedToLadder();
                    movement.X = 0;
                }
            }
            else if (movement.X > 0.0f)
            {
                playerDirection = FaceDirection.Right;

                if (isOnLadder)
                {
                    IsAlignedToLadder();
                    movement.X = 0;
                }
            }


            // Set when the player is placed on or moved past a ladder top this frame, so the jump
            // check below does not treat it as letting go.
            bool bOnTopLadder = false;

            // Up input: stick beyond 0.6, D-pad up, Up arrow or W. Ladder state is cleared first
            // and rebuilt only if the player is lined up with a ladder.
            if (gamePadState.IsButtonDown(Buttons.DPadUp) || gamePadState.ThumbSticks.Left.Y > 0.6 ||
                keyboardState.IsKeyDown(Keys.Up) || keyboardState.IsKeyDown(Keys.W))
            {
                // Clearing both flags means pressing up away from a ladder also drops any ladder
                // hold.
                isClimbing = false;
                isOnLadder = false;

                // Checks the ladder and snaps X to the tile centre, setting isOnLadder when it
                // succeeds.
                if (IsAlignedToLadder())
                {
                    // Samples the tile behind the feet and one pixel above them, so a ladder top
                    // is found even when the feet sit exactly on a tile border.
                    TileCollision tcFeet = level.GetTileCollisionBehindPlayer(position);
                    TileCollision tcMiddle = level.GetTileCollisionBehindPlayer(
                        new Vector2(position.X, position.Y - 1));

                    // A ladder behind the feet starts a climb upward at 0.6 of climb speed;
                    // ApplyPhysics turns this into velocity.Y = -0.6 × MoveAcceleration × elapsed,
                    // about -130 at 13000 and 1/60 s.
                    if (tcFeet == TileCollision.Ladder)
                    {
                        isClimbing = true;
                        isOnGround = false;
                        movement.Y = -0.6f;
                        isJumping = false;
                    }

                    // Reaching a ladder top ends the climb and stands the player on it. Y is
                    // rounded down to the start of its tile row using integer division, after
                    // stepping one pixel up if the top was found above the feet.
                    if (tcMiddle == TileCollision.LadderTop || tcFeet == TileCollision.LadderTop)
                    {
                        float ypos = position.Y;

                        if (tcMiddle == TileCollision.LadderTop)
                        {
                            ypos -= 1f;
                        }

                        // With a tile height of 32, a Y of 100 gives 3 × 32 = 96.
                        int yMult = (int)ypos / PositionValues.TileHeight;
                        position.Y = yMult * PositionValues.TileHeight;
                        bOnTopLadder = true;
                        isClimbing = false;
                        isOnLadder = false;
                        isOnGround = true;

                        movement.Y = 0;
                        velocity.Y = 0;
                    }

                    // Climbing up from below until the tile under the feet is a ladder top also
                    // ends the climb and stands the player there.
                    TileCollision tcBelowFeet = level.GetTileCollisionBelowPlayer(position);

                    //this will turn off climbing & put you on the ladder top when you move down the ladder and reach it to the ground
                    if (tcBelowFeet == TileCollision.LadderTop)
                    {
                        isOnGround = true;
                        isClimbing = false;
                        isOnLadder = false;

                        movement.Y = 0;
                        velocity.Y = 0;
                    }


                }
            
            }
            else if (gamePadState.IsButtonDown(Buttons.DPadDown) || gamePadState.ThumbSticks.Left.Y < -0.6 ||
                     keyboardState.IsKeyDown(Keys.Down) || keyboardState.IsKeyDown(Keys.S))
            {
                // Down input: stick below -0.6, D-pad down, Down arrow or S.
                isClimbing = false;

                // Only a player lined up with a ladder can climb down; the three branches below
                // climb, step through a ladder top, or stand on ground.
                if (IsAlignedToLadder())
                {
                    // A ladder under the feet starts a downward climb at the same 0.6 rate as
                    // climbing up.
                    TileCollision tcBelowFeet = level.GetTileCollisionBelowPlayer(level.Player.Position);
                    if (tcBelowFeet == TileCollision.Ladder)
                    {
                        isClimbing = true;
                        isJumping = false;
                        isOnGround = false;
                        movement.Y = 1 * 0.6f;
                    }
                    else if (level.GetTileCollisionBelowPlayer(position) == TileCollision.LadderTop)
                    {
                        //player on the ladder top 
                        //so transport the player one tile down the ladder to continue
                        //the climb downward.
                        position.Y += PositionValues.TileHeight;
                        // After moving one tile down through a ladder top, the flag keeps the jump
                        // check below from releasing the ladder.
                        bOnTopLadder = true;
                    }
                    else
                    {
                        // No ladder below: the player stays on the ground and is no longer
                        // attached.
                        isOnGround = true;
                        isOnLadder = false;
                    }
                }

            }

            // Jump is held on the A button or Space; DoJump compares it with wasJumping to detect
            // a fresh press.
            isJumping = gamePadState.IsButtonDown(JumpButton) || keyboardState.IsKeyDown(Keys.Space);

            //turn off ladder holding if the player jumps off ladder
            if (isJumping && !wasJumping && isOnLadder && !bOnTopLadder && jumpTime == 0.0f)
            {
                // A fresh jump press while attached to a ladder lets go of it and cancels the jump
                // for this frame, so the player drops rather than launching.
                isOnLadder = false;
                isJumping = false;
            }
            
			// Shooting needs a blaster, no ladder hold and an expired shot cooldown.
			if (!isOnLadder && ShotTimer <= 0.0f && PlayerStatHolder.PlayerStatistics.BlasterType != PlayerStats.BlasterTypeEnum.None)
			{
				// X or Right Ctrl fires a normal shot; Y or Left Ctrl fires a charged shot.
				if (gamePadState.IsButtonDown(Buttons.X) || gamePadState.IsButtonDown(Buttons.Y) 
					|| keyboardState.IsKeyDown(Keys.LeftControl) || keyboardState.IsKeyDown(Keys.RightControl))
				{
                    // Projectiles spawn 16 pixels above the player's position and 16 pixels ahead
                    // in the facing direction.
                    Vector2 shootPosition = Position;
                    shootPosition.Y = shootPosition.Y - 16.0f;

                    if (playerDirection == FaceDirection.Left)
                    {
                        shootPosition.X = shootPosition.X - 16f;
                    }
                    if (playerDirection == FaceDirection.Right)
                    {
                        shootPosition.X = shootPosition.X + 16f;
                    }

                    // The normal shot takes priority when both kinds of button are held.
                    if (gamePadState.IsButtonDown(Buttons.X) || keyboardState.IsKeyDown(Keys.RightControl))
                    {
                        // Without at least 15 energy the button does nothing and the cooldown is
                        // not started.
                        if (WeaponEnergyLevel >= 15)
                        {
                            // The final argument marks the projectile as normal (false) or charged
                            // (true).
                            level.CreatePlayerProjectile(shootPosition, playerDirection, playerProjectilePower + playerProjectilePower / 3, false);
                            WeaponEnergyLevel -= 15;
                            ShotTimer = ShotDelay;
                        }

                    }
                    else if (WeaponEnergyLevel >= 35)
                    {
                        // A charged shot needs 35 energy, doubles the base power and starts a
                        // longer 0.6 s cooldown.
                        level.CreatePlayerProjectile(shootPosition, playerDirection, playerProjectilePower * 2, true);
                        WeaponEnergyLevel -= 35;
                        ShotTimer = MaxLevelupTime;
                    }

				}
			}
        }

        /// <summary>
        /// Reports whether the player is on or next to a ladder and, if so, snaps X to the centre
        /// of its tile and marks the player as on the ladder.
        /// </summary>
        private bool IsAlignedToLadder()
        {
            // Signed offset from the centre of the current tile column. If the tile width were 40,
            // X = 130 gives 130 % 40 − 20 = −10, and subtracting that below moves X to 140, the
            // column centre.
            int center = ((int)position.X % PositionValues.TileWidth) - PositionValues.TileWidth / 2;

            // The alignment limit applies only to the first alternative, a ladder one pixel below;
            // a ladder one pixel above, or a ladder top either side, is accepted at any offset.
            if ((Math.Abs(center) <= LadderAlignment &&

               (level.GetTileCollisionBelowPlayer(
               new Vector2(level.Player.position.X, level.Player.position.Y + 1)) == TileCollision.Ladder))

               || level.GetTileCollisionBelowPlayer(new Vector2(level.Player.position.X, level.Player.position.Y - 1)) == TileCollision.Ladder

               || level.GetTileCollisionBelowPlayer(
               new Vector2(level.Player.position.X, level.Player.position.Y + 1)) == TileCollision.LadderTop

               || level.GetTileCollisionBelowPlayer(new Vector2(level.Player.position.X, level.Player.position.Y - 1)) == TileCollision.LadderTop)
            {
                // Snapping here changes the position directly, outside the velocity step, so the
                // player is centred before ApplyPhysics runs.
                position.X -= center;
                isOnLadder = true;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Advances timers, builds velocity from input, gravity, hazards and jumping, moves the
        /// player, resolves collisions and zeroes velocity on any axis that did not move. Returns
        /// early for a dead player, so all timers freeze after death.
        /// </summary>
        public void ApplyPhysics(GameTime gameTime)
        {
            // Dead players do not move or tick timers.
            if (!isAlive)
            {
                return;
            }
            
            float elapsed = (float) gameTime.ElapsedGameTime.TotalSeconds;

            // Saved so the end of the step can tell whether a collision stopped motion on each
            // axis.
            Vector2 previousPosition = Position;

		    // update level-up effect
            if (LevelupTimer > 0f)
            {
                // The level-up text appears once, on the step where the overlay timer reaches
                // zero.
                LevelupTimer = Math.Max(0.0f, LevelupTimer - elapsed);
                if (LevelupTimer <= 0)
                {
                    // Level text is created at the player's current position at that moment.
                    level.CreateLevelText(position);
                }
            }

            // Shot cooldown counts down before the recharge check so energy can refill on the same
            // step the cooldown ends.
            if (ShotTimer > 0.0f)
            {
                ShotTimer = Math.Max(0.0f, ShotTimer -
                    (float)gameTime.ElapsedGameTime.TotalSeconds);
            }

            //recharge weapon energy level
            if (energyRechargeWaitTime > 0.0f && ShotTimer <= 0.0f)
            {
                // Each time the recharge countdown reaches zero, energy gains energyRechargeRate,
                // is capped at the maximum and the countdown reloads. Recharge is suspended while
                // a shot cooldown runs.
                energyRechargeWaitTime = Math.Max(0.0f, energyRechargeWaitTime -
                    (float)gameTime.ElapsedGameTime.TotalSeconds);

                // The countdown reload value comes from ApplyStatistics, so more mana points mean
                // more frequent ticks.
                if (energyRechargeWaitTime <= 0.0f)
                {
                    // Reloading here keeps the recharge ticking at a steady interval as long as no
                    // shot cooldown blocks it.
                    energyRechargeWaitTime = energyRechargeMaxTime;
                    WeaponEnergyLevel += energyRechargeRate;
                    if (WeaponEnergyLevel > WeaponEnergyMaxLevel)
                    {
                        WeaponEnergyLevel = WeaponEnergyMaxLevel;
                    }
                    
                }
            }

            // Knock-back phase: counts down waitTime and pushes the player horizontally toward
            // damageDirection for its whole length.
            if (waitTime > 0.0f)
            {
                waitTime = Math.Max(0.0f, waitTime - 
                    (float)gameTime.ElapsedGameTime.TotalSeconds); 
                
                // When the phase ends the player regains control and normally becomes invulnerable
                // for one second, unless this hit asked to skip it.
                if (waitTime <= 0.0f)
                {
                    isTakingDamage = false;
                    // skipInvulnerable is consumed here so it affects only one knock-back.
                    if (skipInvulnerable == false)
                    {

                        isInvulnerable = true;
                        invulnerableTime = MaxInvulnerableTime;
                        invulnerableFlashVisible = false;
                        invulnerableFlashTime = MaxInvulnerableFlashTime;
                    }
                    else
                    {
                        skipInvulnerable = false;
                    }
                }

                // Any direction other than Left, including None, pushes right.
                if (damageDirection == FaceDirection.Left) 
                {
                    movement.X = -1.0f;
                }
                else
                {
                    movement.X = 1.0f;
                }
            }

            // Invulnerability counts down while the flash phase toggles every 0.2 s; Draw tints
            // the player red on alternate phases.
            if (invulnerableTime > 0.0f)
            {
                invulnerableTime = Math.Max(0.0f, invulnerableTime -
                    (float)gameTime.ElapsedGameTime.TotalSeconds);

                if (invulnerableTime <= 0.0f)
                {
                    isInvulnerable = false;
                }

                // The flash timer only runs while invulnerability is active, so the toggling stops
                // with it.
                invulnerableFlashTime = Math.Max(0.0f, invulnerableFlashTime -
                        (float)gameTime.ElapsedGameTime.TotalSeconds);

                if (invulnerableFlashTime <= 0.0f)
                {
                    invulnerableFlashVisible = !invulnerableFlashVisible;
                    invulnerableFlashTime = MaxInvulnerableFlashTime;
                }
            }

            // Computed before moving so that, after collisions, a player standing on a ladder top
            // is forced onto the ground and off the ladder.
            bool bOnLadderTop = level.GetTileCollisionBelowPlayer(
                level.Player.Position) == TileCollision.LadderTop;

            // Base velocity is a combination of horizontal movement control and
            // acceleration downward due to gravity.

            if (!isClimbing)
            {

                // The step after a climb ends, vertical velocity is zeroed so the player hangs
                // instead of keeping the climb speed. Gravity is skipped entirely while attached
                // to a ladder or standing on a ladder top.
                if (wasClimbing)
                {
                    velocity.Y = 0;
                }
                else if (!isOnLadder && !bOnLadderTop)
                {
                    // Gravity adds 3400 × elapsed, about 57 per frame at 1/60 s, and the result is
                    // clamped to ±550.
                    velocity.Y = MathHelper.Clamp(velocity.Y +
                        GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);
                }

            }
            else
            {
                // While climbing, vertical velocity is set directly each step, not accumulated, so
                // releasing input stops the climb at once.
                velocity.Y = movement.Y * MoveAcceleration * elapsed;
            }

            // Horizontal input adds acceleration each step and drag below removes part of it,
            // giving a speed that levels off.
            if (!isTakingDamage) //do not resume normal physics while reacting to damage
            {
                velocity.X += movement.X * MoveAcceleration * elapsed;
            }
            else //move back the other way a little bit while reacting to damage
            {
                // Knock-back uses the fixed base acceleration so upgrades do not change how far a
                // hit pushes the player.
                velocity.X += movement.X * BaseMoveAcceleration * elapsed;
            }

            // Hazard zones scale velocity down every step. Gas divides X by 1.25, water-like
            // liquids divide both axes by 1.5, thorns divide X by 2 and Y by 1.5, lava divides X
            // by 3 and Y by 1.5. Only the first matching zone applies.
            if (IsInGas)
            {
                velocity /= new Vector2(1.25f, 1.0f);
            }
            else if (IsInWater)
            {
                // The 1.5 divisor slows the player equally in both directions while in acid or
                // toxic goo.
                velocity /= new Vector2(AccelerometerScale, AccelerometerScale);
            }
            else if (IsInThorns)
            {
                velocity /= new Vector2(2f, AccelerometerScale);
            }
            else if (IsInLava)
            {
                velocity /= new Vector2(3.0f, AccelerometerScale);
            }

            // Jumping runs after the hazard scaling, so an active jump replaces vertical velocity
            // regardless of the zone the player is in.
            velocity.Y = DoJump(velocity.Y, gameTime);

            // IsOnGround still holds the previous collision pass result here, because
            // HandleCollisions runs only after the move.
            if (IsOnGround)
            {
                velocity.X *= GroundDragFactor;
            }
            else
            {
                velocity.X *= AirDragFactor;
            }
            
            // The clamp is applied after drag, so drag sets normal top speed and this clamp only
            // limits extreme cases.
            velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeed, MaxMoveSpeed);


            // Velocity is in units per second, so it is scaled by the elapsed time before being
            // added.
            Position += velocity * elapsed;


            // Rounding to whole pixels keeps the integer bounds, landing tests and previousBottom
            // comparisons consistent between frames.
            Position = new Vector2((float)Math.Round(Position.X), (float)Math.Round(Position.Y));
            
            // Collision resolution may move the player back out of tiles and sets the ground,
            // slope and hazard flags for the next step.
            HandleCollisions();

            // Standing on a ladder top always counts as ground after collisions, even though no
            // solid tile was resolved.
            if (bOnLadderTop)
            {
                isOnGround = true;
                isOnLadder = false;
            }

            // If the collision stopped us from moving, reset the velocity to zero.
            if (Position.X == previousPosition.X)
            {
                // Comparing positions after rounding and collisions means a blocked or very slow
                // axis loses its velocity entirely.
                velocity.X = 0;
            }

            // Zeroing vertical velocity on landing or a ceiling hit stops gravity from building up
            // while standing still.
            if (Position.Y == previousPosition.Y)
            {
                velocity.Y = 0;
            }



        }

        /// <summary>
        /// Applies jump input to the vertical velocity and returns the result. A jump starts on a
        /// fresh press while grounded or on a slope and continues while held for up to MaxJumpTime;
        /// it also picks the jump or falling animation.
        /// </summary>
        private float DoJump(float velocityY, GameTime gameTime)
        {
            // The tile 10 pixels below the player is sampled so a player slightly above a slope
            // surface can still jump.
            Vector2 newPos = position;
            newPos.Y = newPos.Y + 10; //Boost the detection down a few vertical positions to check
            TileCollision tc = this.Level.GetTileCollisionBelowPlayer(newPos);
            // Slopes count as ground for starting a jump even when isOnGround was not set.
            bool bOnSlope = (tc == TileCollision.SlopeDown || tc == TileCollision.SlopeUp);

            // If the player wants to jump
            if (isJumping)
            {
                // Begin or continue a jump
                if ((!wasJumping && (IsOnGround || bOnSlope)) || jumpTime > 0.0f)
                {
                    // The jump sound plays only on the first frame of a jump, with a random pitch
                    // from (0 − 7) / 100 = −0.07 to (24 − 7) / 100 = 0.17.
                    if (jumpTime == 0.0f)
                    {
                        // The level's shared random generator picks the pitch value.
                        int value = level.random.Next(25);
                        float pitch = (value - 7) / 100f;
                        SoundHelper.PlaySound(jumpSound, 0.25f, pitch);
                    }
                    
                    // jumpTime grows while the button is held; once it passes MaxJumpTime the jump
                    // is over and gravity takes back control.
                    jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (isAlive)
                    {
                        sprite.PlayAnimation(jumpAnimation);
                    }
                }

                // If we are in the ascent of the jump
                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // Fully override the vertical velocity with a power curve that gives players more control over the top of the jump
                    velocityY = JumpLaunchVelocity * 
                        (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }
                else
                {
                    // Reached the apex of the jump
                    jumpTime = 0.0f;
                }
            }
            else
            {
                // Continues not jumping or cancels a jump in progress
                jumpTime = 0.0f;
            }
            // Remembering the button state means holding jump after landing does not start a new
            // jump; it must be released and pressed again.
            wasJumping = isJumping;

            // Animations are only changed for a living player so the death clip is not replaced.
            if (isAlive)
            {
                if (jumpTime > 0.0f)
                {
                    sprite.PlayAnimation(jumpAnimation);
                }
                else if (!IsOnGround && !bOnSlope && !isOnLadder && velocityY > 150.0f)
                {
                    // The falling clip needs a downward speed above 150 and no ground, slope or
                    // ladder contact, so short drops off small ledges keep the previous clip.
                    sprite.PlayAnimation(fallingAnimation);
                }
            }

            return velocityY;
        }

        /// <summary>
        /// Tile types the player can overlap without being pushed out. Hazards, shops, security
        /// controls and pipelines are handled by their own effects in HandleCollisions instead of
        /// blocking movement.
        /// </summary>
        private bool TileCollisionIsPassable(TileCollision collision)
        {
            return collision == TileCollision.Passable ||
                collision == TileCollision.Acid ||
                collision == TileCollision.Lava ||
                collision == TileCollision.Gas ||
                collision == TileCollision.ToxicGoo ||
                collision == TileCollision.Thorns ||
                collision == TileCollision.Pipeline ||
                collision == TileCollision.SecurityControl ||
                collision == TileCollision.ShopHealth ||
                collision == TileCollision.ShopInjector ||
                collision == TileCollision.ShopArmor ||
                collision == TileCollision.ShopBlaster ||
                collision == TileCollision.ShieldComputer;
        }

        /// <summary>
        /// Resolves overlaps with moving tiles, floating tiles and every map tile under the
        /// player's bounds, and rebuilds the ground, slope, hazard and shop flags. Hazard tiles
        /// apply damage on every pass the player overlaps them.
        /// </summary>
        private void HandleCollisions()
        {
            // All flags are cleared first, so each one reflects only the current frame's contact.
            this._showMissingHack = false;
            this._showShopHealth = false;
            this._showShopInjector = false;
            this._showShopArmor = false;
            this._showShopBlaster = false;

            // Get the player's bounding rectangle and find neighboring tiles.
            Rectangle bounds = BoundingRectangle;
            // Tile columns and rows the bounds touch. Right and Bottom lie one pixel past the box,
            // hence Ceiling minus one: if the tile width were 40, bounds from 50 to 75 give
            // columns 1 through ceil(1.875) − 1 = 1.
            int leftTile = (int)Math.Floor((float)bounds.Left / PositionValues.TileWidth);
            int rightTile = (int)Math.Ceiling(((float)bounds.Right / PositionValues.TileWidth)) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / PositionValues.TileHeight);
            int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / PositionValues.TileHeight)) - 1;

            // Ground and hazard state are rebuilt from scratch; tiles found below set them again.
            isOnGround = false;
            isOnSlope = false;
            isInWater = false;
            isInLava = false;
            isInGas = false;
			isInThorns = false;

            // Records whether the player stands on a moving tile, used later to choose the push
            // direction out of a force field.
            bool bOnMovingTile = false;

            // check for collision with movable tiles
            foreach (MovableTile mtile in Level.movableTiles)
            {
                // Every moving tile loses its rider mark first and regains it only if the player
                // is on it this frame.
                if (mtile.PlayerIsOn) { mtile.PlayerIsOn = false; }

                //test if landing on top of platform before calc collision - set playerIsOn to true
                if (BoundingRectangle.Bottom == mtile.BoundingRectangle.Top + 1
                    && BoundingRectangle.Left >= (mtile.BoundingRectangle.Left - (BoundingRectangle.Width / 2))
                    && BoundingRectangle.Right <= (mtile.BoundingRectangle.Right + (BoundingRectangle.Width / 2)))
                {
                    // Landing counts only when the player's bottom is exactly one pixel below the
                    // platform top and the player's horizontal span is within half its width of
                    // the platform's edges.
                    mtile.PlayerIsOn = true;
                    bOnMovingTile = true;
                }

                // Moving tiles are resolved with their own collision type, and the returned bounds
                // carry forward into the following checks.
                bounds = HandleCollision(bounds, mtile.Collision, mtile.BoundingRectangle);
            }

            // Check for floating tiles
            foreach (FloatingTile mtile in Level.floatingTiles)
            {
                // Floating tiles clear their rider mark first, as moving tiles do.
                if (mtile.PlayerIsOn) { mtile.PlayerIsOn = false; }
				
                // Touching the top counts when the player's bottom is level with or one pixel
                // below the platform top.
                bool bOnTop = BoundingRectangle.Bottom == mtile.BoundingRectangle.Top + 1
                    || BoundingRectangle.Bottom == mtile.BoundingRectangle.Top;

                // When not exactly on top, the player still counts as riding if the bottom is
                // within the platform's height and the horizontal span, shrunk by 7 pixels per
                // side, fits within half a player width of the edges.
                if (!bOnTop)
                {
                    // The 7-pixel inset on each side makes the rider check tighter than the
                    // moving-tile check.
                    if ((BoundingRectangle.Left + 7 >= (mtile.BoundingRectangle.Left - (BoundingRectangle.Width / 2))
                         && BoundingRectangle.Right - 7 <= (mtile.BoundingRectangle.Right + (BoundingRectangle.Width / 2)))
                        && (BoundingRectangle.Bottom >= mtile.BoundingRectangle.Top && BoundingRectangle.Bottom <= mtile.BoundingRectangle.Bottom))
                    {
                        mtile.PlayerIsOn = true;
                    }
                }
                else
                {
                    //test if landing on top of platform before calc collision - set playerIsOn to true
                    if ((BoundingRectangle.Left + 7 >= (mtile.BoundingRectangle.Left - (BoundingRectangle.Width / 2))
                         && BoundingRectangle.Right - 7 <= (mtile.BoundingRectangle.Right + (BoundingRectangle.Width / 2))))
                    {
                        // On the top edge, the same inset horizontal test is enough to mark the
                        // player as riding.
                        mtile.PlayerIsOn = true;
                    }
                }

                // Floating tiles always block as Impassable, whatever their own type.
                bounds = HandleCollision(bounds, TileCollision.Impassable, mtile.BoundingRectangle);
            }

            // Check for collision with the map tiles.
            for (int y = topTile; y <= bottomTile; ++y)
            {
                // Tiles are visited row by row from top to bottom and left to right within each
                // row.
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    // Don't check static tile collisions on top of a slope
                    TileCollision collision;

                    // The collision type decides both whether the tile pushes the player out and
                    // which effect applies below.
                    collision = Level.GetCollision(x, y);
                    // Only non-passable tiles are resolved for position; passable ones fall
                    // through to the effect checks.
                    if (!TileCollisionIsPassable(collision))
                    {
                        // Determine collision depth (with direction) and magnitude.
                        Rectangle tileBounds = Level.GetBounds(x, y);

                        // After a slope tile has set isOnSlope in this pass, later tiles are not
                        // resolved, so flat tiles next to a slope do not push the player off it.
                        if (!IsOnSlope)
                        {
                            bounds = HandleCollision(bounds, collision, tileBounds);
                        }

                    }

                    // Acid deals 35 per contact and marks the hit as environmental, so
                    // DamagePlayer gives three seconds of invulnerability instead of one; armour
                    // halves it to 17. isInWater applies the liquid slowdown.
                    if (collision == TileCollision.Acid)
                    {
                        bEnvironmentDamage = true;
                        // The first time in acid also shows a speech bubble and records it in the
                        // saved statistics so it is only shown once.
                        float healthAmount = 35f;

                        // FaceDirection.None means no knock-back; the hit goes straight to
                        // invulnerability in DamagePlayer.
                        DamagePlayer((int)healthAmount, FaceDirection.None);
                        CreateSmoke();
                        // Acid shares the water slowdown in ApplyPhysics.
                        isInWater = true;

                        if (PlayerStatHolder.PlayerStatistics.HasBeenInAcid == false)
                        {
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Acid";
                            level.playerBubbleWaitTime = 0.5f;
                            PlayerStatHolder.PlayerStatistics.HasBeenInAcid = true;
                        }
                    }

                    // Lava deals 70 per contact, makes smoke, sets the lava slowdown and shows its
                    // first-time bubble once.
                    if (collision == TileCollision.Lava)
                    {
                        bEnvironmentDamage = true;
                        float healthAmount = 70f;

                        DamagePlayer((int)healthAmount, FaceDirection.None);
                        CreateSmoke();
                        isInLava = true;

                        if (PlayerStatHolder.PlayerStatistics.HasBeenInLava == false)
                        {
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Lava";
                            level.playerBubbleWaitTime = 0.5f;
                            PlayerStatHolder.PlayerStatistics.HasBeenInLava = true;
                        }
                    }

                    // Gas deals 120 per contact and slows horizontal movement, without smoke.
                    if (collision == TileCollision.Gas)
                    {
                        bEnvironmentDamage = true;
                        float healthAmount = 120f;

                        DamagePlayer((int)healthAmount, FaceDirection.None);
                        isInGas = true;

                        if (PlayerStatHolder.PlayerStatistics.HasBeenGassed == false)
                        {
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Gas";
                            level.playerBubbleWaitTime = 0.5f;
                            PlayerStatHolder.PlayerStatistics.HasBeenGassed = true;
                        }
                    }

                    // Toxic goo deals 172 per contact, makes smoke and uses the water slowdown.
                    if (collision == TileCollision.ToxicGoo)
                    {
                        bEnvironmentDamage = true;
                        float healthAmount = 172f;

                        DamagePlayer((int)healthAmount, FaceDirection.None);
                        CreateSmoke();
                        isInWater = true;

                        if (PlayerStatHolder.PlayerStatistics.HasBeenInGoo == false)
                        {
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Goo";
                            level.playerBubbleWaitTime = 0.5f;
                            PlayerStatHolder.PlayerStatistics.HasBeenInGoo = true;
                        }
                    }


					// Thorns deal 15 per contact and apply the thorns slowdown.
					if (collision == TileCollision.Thorns)
					{
                        bEnvironmentDamage = true;
						float healthAmount = 15f;

						DamagePlayer((int)healthAmount, FaceDirection.None);
						isInThorns = true;

                        if (PlayerStatHolder.PlayerStatistics.HasBeenInThorns == false)
                        {
                            level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Thorns";
                            level.playerBubbleWaitTime = 0.5f;
                            PlayerStatHolder.PlayerStatistics.HasBeenInThorns = true;
                        }
					}

					// Laser doors, spike doors and force fields deal a share of maximum health and
					// knock the player back. The third argument lets DamagePlayer start knock-back
					// even while invulnerable and skip the invulnerability that would follow.
					if (collision == TileCollision.LaserDoorA)
					{
						// Integer math: with MaxHealth 150, 150 × 5 / 100 gives 7.
						float healthAmount = MaxHealth * 5 / 100;
						// The knock-back direction is the facing direction's integer value
						// negated.
						FaceDirection dir = (FaceDirection)(-((int)playerDirection));

						DamagePlayer((int)healthAmount, dir, true);

                        CreateSmoke();
					}
					else if (collision == TileCollision.SpikeDoor)
					{
						float healthAmount = MaxHealth * 5 / 100;
						FaceDirection dir = (FaceDirection)(-((int)playerDirection));

						DamagePlayer((int)healthAmount, dir, true);
					}
					else if (collision == TileCollision.ForceFieldEnergy)
					{
						float healthAmount = MaxHealth * 10 / 100;
						FaceDirection dir = (FaceDirection)(-((int)playerDirection));

                        // Standing on a moving tile, the facing is not used. The player is pushed
                        // right if the bottom-left tile under the bounds is the force field,
                        // otherwise left.
                        if (bOnMovingTile)
                        {
                            // Uses the bottom-left tile in the range computed above, not the tile
                            // currently being visited.
                            TileCollision tcBottomLeft = this.Level.GetCollision(leftTile, bottomTile);
                            if (tcBottomLeft == TileCollision.ForceFieldEnergy)
                            {
                                dir = FaceDirection.Right;
                            }
                            else
                            {
                                dir = FaceDirection.Left;
                            }
                        }

						DamagePlayer((int)healthAmount, dir, true);
						CreateSmoke();
					}
                    else if (collision == TileCollision.SecurityControl)
                    {
                        // Without hack cards only the hint flag is set; with one, a card is spent
                        // and the hack screen opens for this tile unless a hack is already
                        // running.
                        if (this.Level.HackCardsCollected == 0)
                        {
                            _showMissingHack = true;
                        }
                        else
                        {
                            // The IsHacking check stops a card being spent on every frame the
                            // player stays on the control.
                            if (!this.Level.IsHacking)
                            {
                                SoundHelper.PlaySound(soundHacking, 0.0f);
                                this.Level.HackCardsCollected -= 1;
                                this.Level.CreateHackScreen(x, y);
                            }
                        }
                    }
                    else if (collision == TileCollision.Pipeline)
                    {
                        // Pipelines are passable but still act as a floor: the player stands on
                        // them and stops falling.
                        isOnGround = true;
                        velocity.Y = 0;
                    }
                    else if (collision == TileCollision.ShopHealth)
                    {
                        // Shop flags are only set during this pass, so they are true only while
                        // the player overlaps the shop tile.
                        _showShopHealth = true;
                    }
                    else if (collision == TileCollision.ShopInjector)
                    {
                        _showShopInjector = true;
                    }
                    else if (collision == TileCollision.ShopArmor)
                    {
                        _showShopArmor = true;
                    }
                    else if (collision == TileCollision.ShopBlaster)
                    {
                        _showShopBlaster = true;
                    }
                }
            }

            //if jumping, but not going anywhere, prevent infinite jump glitch while jumping into a wall.
            if (this.jumpTime > 0)
            {
                // If the bottom edge has not moved since the last pass while a jump is rising, the
                // jump is cut off so holding jump against an obstacle cannot keep the player
                // suspended.
                if (bounds.Bottom == previousBottom)
                {
                    this.jumpTime = 0;
                    this.velocity.Y = 0;
                }
            }

            // Stored after all adjustments so the next pass compares against where the player
            // finally ended up.
            this.previousBottom = bounds.Bottom;
        }

        /// <summary>
        /// Pushes the player out of one tile or platform and returns the updated bounds. Slopes set
        /// the height from the horizontal offset; other tiles are resolved along the axis of
        /// shallower overlap, and only solid types block horizontally.
        /// </summary>
        private Rectangle HandleCollision(Rectangle bounds, TileCollision collision, Rectangle tileBounds)
        {
            // Signed overlap between the two rectangles; zero means they do not touch and nothing
            // changes.
            Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
            if (depth != Vector2.Zero)
            {
                float absDepthX = Math.Abs(depth.X);
                float absDepthY = Math.Abs(depth.Y);

                // Slopes are only applied while falling or standing, so jumping up through a slope
                // is not snapped onto it.
                if (collision == TileCollision.SlopeUp)
                {
                    if (this.velocity.Y >= 0)
                    {
                        // Player X relative to the tile's left edge. Values from −5 to TileWidth +
                        // 4 are accepted, then clamped to 0..TileWidth so the player stays on the
                        // slope slightly past its ends.
                        float xPosRelative = this.Position.X - tileBounds.X;

                        // The small margin beyond both ends keeps the player on the slope while
                        // crossing onto the next tile.
                        if ((xPosRelative > -5.0f) && (xPosRelative <= (PositionValues.TileWidth + 4)))
                        {
                            if (xPosRelative < 0.0f)
                            {
                                xPosRelative = 0.0f;
                            }

                            if (xPosRelative > PositionValues.TileWidth)
                            {
                                xPosRelative = PositionValues.TileWidth;
                            }

                            // The surface rises 0.8 pixels per pixel moving right, and 31 is added
                            // to the Y result: at offset 0 the player stands at Top + 31, at
                            // offset 10 at Top + 23.
                            float posY = tileBounds.Top - (.80f * xPosRelative);
                            posY += 31;
                            this.Position = new Vector2(this.Position.X, posY);
                            bounds = BoundingRectangle;
                            this.isOnGround = true;
                            this.isOnSlope = true;
                            this.velocity.Y = 0f;

                        }
                    }
                }

                // The falling slope uses the same margin and clamp, mirrored.
                if (collision == TileCollision.SlopeDown)
                {
                    if (this.velocity.Y >= 0)
                    {
                        float xPosRelative = this.Position.X - tileBounds.X;

                        if ((xPosRelative >= -5.0f) && (xPosRelative <= (PositionValues.TileWidth + 4)))
                        {
                            if (xPosRelative < 0.0f)
                            {
                                xPosRelative = 0.0f;
                            }

                            if (xPosRelative > PositionValues.TileWidth)
                            {
                                xPosRelative = PositionValues.TileWidth;
                            }

                            // Height is measured from the right: at offset TileWidth the player is
                            // at Top − TileWidth × 0.2 + 31, and at offset 0 at Top − TileWidth +
                            // 31.
                            float posY = tileBounds.Top - ((PositionValues.TileWidth - (.80f * xPosRelative)));
                            posY += 31;
                            this.Position = new Vector2(this.Position.X, posY);
                            bounds = BoundingRectangle;
                            this.isOnGround = true;
                            this.isOnSlope = true;
                            this.velocity.Y = 0f;

                        }
                    }
                }

                // Resolve vertically when the vertical overlap is no deeper than the horizontal,
                // or always for platforms. Skipped while on a slope so slope placement is not
                // undone.
                if ((absDepthY <= absDepthX || collision == TileCollision.Platform) && !IsOnSlope)
                {
                    // Resolve the collision along the Y axis.
                    if (previousBottom <= tileBounds.Top)
                    {
                        // Coming from above onto a ladder top counts as ground unless the player
                        // is holding the ladder, which lets them climb down through it.
                        if (collision == TileCollision.LadderTop)
                        {
                            this.isJumping = false;
                            if (!this.isOnLadder)
                            {
                                this.isOnGround = true;
                            }
                        }
                        else if (collision != TileCollision.Ladder)
                        {
                            this.isOnGround = true;
                            this.isClimbing = false;
                            this.isJumping = false;
                        }
                    }

                    // Ignore platforms.
                    if (collision == TileCollision.Impassable || IsOnGround)
                    {
                        // Only solid tiles, or any tile the player has just landed on, push back
                        // vertically; a platform entered from below does not stop the player.
                        Position = new Vector2(Position.X, Position.Y + depth.Y);
                        bounds = BoundingRectangle;
                    }
                }
                else if (collision == TileCollision.Impassable ||
                    collision == TileCollision.SteelDoor ||
                    collision == TileCollision.RustedDoor ||
                    collision == TileCollision.HeavyDoor ||
                    collision == TileCollision.Cannon
                    ) // Ignore platforms.
                {
                    // Resolve the collision along the X axis.
                    Position = new Vector2(Position.X + depth.X, Position.Y);
                    // Horizontal push-back applies only to solid tiles, doors and cannons; other
                    // tiles let the player pass sideways.
                    bounds = BoundingRectangle;
                }
                else if (collision == TileCollision.LadderTop && !isClimbing)
                {
                    // A ladder top reached from the side without climbing leaves the position as
                    // it is and only refreshes the bounds.
                    Position = new Vector2(Position.X, Position.Y);
                    bounds = BoundingRectangle;
                }
            }

            return bounds;
        }

        /// <summary>
        /// Marks the player dead, plays the death sound and clip; from then on physics and damage
        /// are ignored until Reset.
        /// </summary>
        public void KillPlayer()
        {
            isAlive = false;

            SoundHelper.PlaySound(killedSound, 0.0f);

            sprite.PlayAnimation(dieAnimation);
        }

        /// <summary>
        /// Spawns smoke particles offset up and left from the player's position, based on the
        /// collision box size.
        /// </summary>
        private void CreateSmoke()
        {
            this.level.CreatePlayerParticleEffect(this.position - new Vector2(this.localBounds.Width / 2 - 5, this.localBounds.Height / 2 + 30), 20, localBounds.Height, SparkleTypeEnum.Smoke);
        }

        /// <summary>
        /// Zapper damage by type: 80 unless the type is Medium (120) or Heavy (200). It always goes
        /// through the no-knock-back path.
        /// </summary>
        public void ZapPlayer(ZapperTile.ZapperTypeEnum type)
        {
            int healthAmount = 80;
            if (type == ZapperTile.ZapperTypeEnum.Medium)
            {
                healthAmount = 120;
            }
            if (type == ZapperTile.ZapperTypeEnum.Heavy)
            {
                healthAmount = 200;
            }
            
            DamagePlayer(healthAmount, FaceDirection.None);
        }

        /// <summary>
        /// Damage with no request to skip the invulnerability flash.
        /// </summary>
        public void DamagePlayer(int nHealthAmount, FaceDirection dir)
        {
            DamagePlayer(nHealthAmount, dir, false);
        }

        /// <summary>
        /// Central damage handler. Armour halves damage, a hit is only taken when not already in
        /// knock-back or invulnerable, and the outcome is either knock-back or immediate
        /// invulnerability. When health drops to zero or below, the auto injector or health packs
        /// try to save the player before death.
        /// </summary>
        public void DamagePlayer(int nHealthAmount, FaceDirection dir, bool bSkipFlash)
        {
            // Dead players take no further damage, so death effects run only once.
            if (this.IsAlive == false)
            {
                return;
            }

            bool damageTaken = false;

            // Armour halves every hit in integer math (35 becomes 17) and shows the shield
            // overlay, even when the hit is later ignored.
            if (PlayerStatHolder.PlayerStatistics.HasArmour == true)
            {
                nHealthAmount = nHealthAmount / 2;
                ShieldTimer = ShieldTimerDelay;
            }

            // The first directional hit ever shows a damage speech bubble; hazard hits with no
            // direction do not trigger it.
            if (PlayerStatHolder.PlayerStatistics.HasTakenDamage == false && dir != FaceDirection.None)
            {
                level.playerBubbleMessage = "Overlays/Messages/Player_Speech_Damage";
                level.playerBubbleWaitTime = 2.5f;
                PlayerStatHolder.PlayerStatistics.HasTakenDamage = true;
            }

            // Only one hit counts per knock-back or invulnerability window, so standing in a
            // hazard does not drain health every frame.
            if (!isTakingDamage && !isInvulnerable && Health > 0)
            {
                // Vibration runs only if the player enabled it and the controller accepted the
                // request, in which case it lasts 0.5 s.
                if (PlayerStatHolder.VibrationTurnedOn)
                {
                    PlayerStatHolder.VibrationActive = GamePad.SetVibration(PlayerStatHolder.ControllingPlayerHolder.Value, 1.0f, 1.0f);
                    if (PlayerStatHolder.VibrationActive)
                    {
                        PlayerStatHolder.VibrationTime = 0.5f;
                    }
                }

                // Health can go below zero here; the recovery checks below handle that.
                Health = Health - nHealthAmount;

                // Hits with no direction, or any hit while on a ladder, give invulnerability at
                // once without knock-back.
                if (dir == FaceDirection.None || isOnLadder)
                {
                    isInvulnerable = true;
                    invulnerableTime = MaxInvulnerableTime;
                    // Environmental hazards triple the window to three seconds, because contact
                    // repeats every frame the player stays in them.
                    if (dir == FaceDirection.None && bEnvironmentDamage)
                    {
                        invulnerableTime *= 3;
                    }
                    invulnerableFlashVisible = false;
                    invulnerableFlashTime = MaxInvulnerableFlashTime;
                }
                else
                {
                    // Directional hits start a 0.3 s knock-back; invulnerability follows in
                    // ApplyPhysics unless bSkipFlash asked to skip it.
                    isTakingDamage = true;
                    waitTime = MaxWaitTime;
                    damageDirection = dir;
                    skipInvulnerable = bSkipFlash;
                }

                damageTaken = true;
                sprite.PlayAnimation(hurtAnimation);
                level.CreateDamageText(position, nHealthAmount, true);
            }

            // The environmental flag applies to one call only; HandleCollisions sets it again
            // before each hazard hit.
            bEnvironmentDamage = false;

            // With bSkipFlash, a hit that was ignored (for example during invulnerability) still
            // starts a knock-back, so hazard doors push the player away even while flashing.
            if (!isTakingDamage)
            {
                if (bSkipFlash == true && Health > 0)
                {
                    isTakingDamage = true;
                    waitTime = MaxWaitTime;
                    damageDirection = dir;
                    skipInvulnerable = true;
                }
            }

            // apply healthpacks & auto injector
            if (Health <= 0)
            {
                // The auto injector restores full health once per level and takes priority over
                // health packs.
                if (PlayerStatHolder.PlayerStatistics.HasAutoInjector && !this.Level.UsedRepairUnit)
                {
                    this.Level.CreateStatusText(position, "Cellular Repair Unit Active");
                    Health = MaxHealth;
                    this.Level.UsedRepairUnit = true;
                    SoundHelper.PlaySound(soundRegeneration, 0.0f);
                }
                else
                {
                    // Otherwise one health pack is spent and announced if the player has one.
                    if (UseHealthPack()) {
                        this.Level.CreateStatusText(position, "Healthpack Used");
                        SoundHelper.PlaySound(soundHealthpack, 0.0f);
                    }
                }
            }

            // If health is still zero or below, one more health pack is tried before the player
            // dies.
            if (Health <= 0)
            {
                // Knock-back and invulnerability are cleared before death so no later step
                // continues them.
                if (!UseHealthPack())
                {
                    isTakingDamage = false;
                    isInvulnerable = false;

                    this.KillPlayer();
                }
            }
            else if (damageTaken == true)
            {
                SoundHelper.PlaySound(hurtSound, 0.8f, 0.1f);
            }

        }

        /// <summary>
        /// Spends one of the level's health packs, if any, adding about 59% of maximum health
        /// rounded up; returns whether one was used.
        /// </summary>
        public bool UseHealthPack()
        {
            bool bUsedHealthpack = false;
            if (this.Level.PlayersHPPacks > 0)
            {
                this.Level.PlayersHPPacks -= 1;

                // With MaxHealth 100 this adds ceil(100 / 1.7) = ceil(58.8) = 59. Health is not
                // capped at MaxHealth here.
                this.Health += (int)Math.Ceiling(this.MaxHealth / 1.7f);

                bUsedHealthpack = true;
            }
    
            return bUsedHealthpack;
        }

        /// <summary>
        /// Switches to the celebration clip when the level exit is reached.
        /// </summary>
        public void OnReachedExit()
        {
            sprite.PlayAnimation(celebrateAnimation);
        }

        /// <summary>
        /// Draws the player with facing and invulnerability tint, then the shield and level-up
        /// overlays on top at the same position and flip.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            #region Orientation

            // Facing gives the default flip; horizontal velocity overrides it below.
            if (playerDirection == FaceDirection.Left)
            {
                flip = SpriteEffects.None;
            }
            else
            {
                flip = SpriteEffects.FlipHorizontally;
            }

            // Movement sets the flip, reversed during knock-back so the player faces against the
            // direction of the push.
            if (this.Velocity.X > 0.0f)
            {
                flip = (this.isTakingDamage) ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            }
            else if (this.Velocity.X < 0.0f)
            {
                flip = (this.isTakingDamage) ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            }

            #endregion

            #region Invulnerable

            // White leaves the texture untinted.
            Color effectColour = Color.White;

            // During invulnerability the sprite turns red on every other 0.2 s phase.
            if (isInvulnerable)
            {
                if (!invulnerableFlashVisible)
                {
                    effectColour = Color.Red;
                }
            }

            #endregion 

            // The main sprite is drawn before the overlays so they appear on top of it.
            sprite.Draw(gameTime, spriteBatch, Position, flip, effectColour);

            // Overlays share the player's position and flip but are never tinted.
            if (ShieldTimer > 0f)
            {
				shieldSprite.Draw(gameTime, spriteBatch, Position, flip, Color.White);
            }

            // The level-up overlay is visible only while LevelupTimer is positive.
            if (LevelupTimer > 0f)
            {
                levelupSprite.Draw(gameTime, spriteBatch, Position, flip, Color.White);
            }

        }

        /// <summary>
        /// Puts a living player into the idle clip; a dead player keeps the death clip.
        /// </summary>
        public void ShowIdle()
        {
            if (isAlive)
            {
                sprite.PlayAnimation(idleAnimation);
            }
        }
    }
}
