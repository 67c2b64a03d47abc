/*
 * Runs one boss that idles until the player comes within 300 units horizontally or hits it. It
 * then alternates between standing still firing aimed salvos and walking while dropping spread
 * shots downward, and it turns back when the tile ahead is blocked. Update drives this through
 * countdown timers checked in a fixed order, and any running timer returns early so later steps
 * wait. Draw picks the animation from the same state and also starts the death fall. Once the
 * dying animation reaches its last frame, Update drops the body to y 610 and melts it in smoke,
 * and after a flashing phase IsBossDead reports true.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// Fulfils the boss contract through BossBase overrides; TakeDamage, Update and Draw all read
    /// and change the fields below.
    /// </summary>
    class GiantBlob : BossBase, IBoss
    {
        // delay times
        private const float MaxWaitTime = 3f; // random amount of time to wait till starting shooting
        private const float MaxInvulnerableWaitTime = 1.5f; // when the boss is flickering after taking damage
        private const float ShootingCooldownTime = 0.5f; // the time in between shooting
        private const float ShootingDelayTime = 1.5f; // the time between salvos
        private const float ShootingDownDelayTime = .6f; // time between the multiple shots at the ground
        private const float SmokingDelayTime = .3f; // how fast the smoke comes up
        private const float MaxDamageWaitTime = 0.2f; // the amount of time to play the damage sequence

        // if the bot stops then fall down and melt to a puddle
        private const float MaxHangTime = 0.6f; // startup for the falling
        /// <summary>
        /// Counts down once the dying animation has ended, and the fall begins when it reaches
        /// zero; only Draw sets it.
        /// </summary>
        private float HangTime = 0f;
        
        // Melting code
        private const int MaxMovesToMake = 2;
        /// <summary>
        /// Counts turns made below a third of health that skip the standing phase; on the third
        /// such turn it goes back to 0 and salvos resume.
        /// </summary>
        private int _MovesMade = 0;
        
        // Game objects
        private Level level; // level in for interaction
        /// <summary>
        /// Current position, not only the start: Update moves it, and it is the draw point, the
        /// sound source and the base point for projectiles.
        /// </summary>
        private Vector2 position; // start position
        public float groundPosition;

        // Physics
        Vector2 velocity = new Vector2(0.0f, 0.0f);

        // falling down
        private const float MaxJumpTime = 0.65f;
        private const float MoveSpeedBase = 320f; // speed horizontally
        /// <summary>
        /// Copied from MoveSpeedBase in the constructor; a walking step is direction × MoveSpeed ×
        /// elapsed, e.g. 320 × 1/60 ≈ 5.3 units at 60 frames a second.
        /// </summary>
        private float MoveSpeed;

        /// <summary>
        /// Fall speed per second, scaled by 1 − (JumpTime/MaxJumpTime)^JumpControlPower: the factor
        /// is 0 when the fall starts and reaches the full 3500 once JumpTime hits zero.
        /// </summary>
        private const float FallLaunchVelocity = 3500.0f;
        private const float GravityAcceleration = 3400.0f;
        private const float MaxFallSpeed = 550.0f;

        /// <summary>
        /// Halfway through the fall (ratio 0.5), 0.5^0.14 ≈ 0.907, so the body falls at about 9% of
        /// FallLaunchVelocity, roughly 324 units a second.
        /// </summary>
        private const float JumpControlPower = 0.14f; // higher is faster launch
        
        // Dying varaibles
        private int _healthAmount = 0;
        /// <summary>
        /// Divisor for GetHealth; it and the current health both start at MaxBossHealth, so the
        /// fraction starts at 1.
        /// </summary>
        private int _maximumHealth = 0;

        /// <summary>
        /// Counts down from MaxDamageWaitTime after each hit; while it is above zero, Update skips
        /// all movement and shooting.
        /// </summary>
        private float DamageTime = 0f;
        private const float MaxDyingTime = 4.0f;
        /// <summary>
        /// Set to MaxDyingTime by the killing blow; while it runs, Update returns before movement,
        /// and when it ends the flashing phase starts.
        /// </summary>
        private float DyingTime = 0f;

        private const float MaxDyingFlashTime = 0.1f;
        /// <summary>
        /// Flip timer for the final flash: visibility toggles every 0.1 s, so the 2 s flashing
        /// phase gives about 20 toggles.
        /// </summary>
        private float dyingFlashTime;
        private const float MaxFlashingTime = 2.00f;
        private float FlashingTime = 0f;
        
        private float SmokeTime = 0f;
      
        // boss variables
        private int MaxBossHealth = 13750;
        private int _BossXP = 3420;
        private int MeleeDamage = 550; // how much damage collisions do to the player
        private int ProjectileDamage = 200; // how much damage the round does to the player
        
        private float waitTime;
        /// <summary>
        /// Number of standing salvos before the boss walks; _damageCounter is compared against it.
        /// </summary>
        private int _damageNeeded = 5;
        /// <summary>
        /// Shots counted toward the current salvo; both the salvo branch and the walking branch
        /// raise it.
        /// </summary>
        private int _shotsFired = 0;
        /// <summary>
        /// A salvo ends once _shotsFired exceeds this value, so each salvo is 7 shots.
        /// </summary>
        private const int _maxShotsFired = 6;
        /// <summary>
        /// Downward shots per volley, with targets spaced 200 units apart.
        /// </summary>
        private const int MaxSalvoDownShots = 4;
        /// <summary>
        /// One timer shared by the shot cooldown, the pause between salvos and the downward-volley
        /// delay; whichever branch runs reloads it.
        /// </summary>
        private float _shootingWaitTime;
        private Vector2 shotTargetPosition = new Vector2(0, 0);

        // bool
        private bool _waitingToStart = true;
        /// <summary>
        /// True from a hit until DamageTime runs out; Draw shows the zapped animation while it
        /// holds.
        /// </summary>
        private bool _btakingDamage = false;
        /// <summary>
        /// Set when the final flashing ends; Update then does nothing and IsBossDead returns true.
        /// </summary>
        private bool _shouldRemove = false;
        /// <summary>
        /// Toggled during the final flashing; Draw skips a dead boss while it is false.
        /// </summary>
        private bool _flashVisible = true;
        public bool IsAlive { get { return _isAlive;} }
        
        private bool _isAlive = true;
        /// <summary>
        /// Counts completed standing salvos: below _damageNeeded the boss stands and shoots, at or
        /// above it the boss walks.
        /// </summary>
        private int _damageCounter = 0;
        /// <summary>
        /// _fallingDown marks the drop in progress, _fallingStarted lets Draw start the fall only
        /// once, and _meltingInGoo marks the landed state that emits smoke and plays the melting
        /// animation.
        /// </summary>
        private bool _fallingDown = false;
        private bool _fallingStarted = false;
        private bool _meltingInGoo = false;

        /// <summary>
        /// Cast to int it gives -1 or 1, used for the walking step, the tile probe and the sprite
        /// flip.
        /// </summary>
        private FaceDirection direction = FaceDirection.Left;
        /// <summary>
        /// Counts down from MaxJumpTime only while falling, and so shapes the fall curve.
        /// </summary>
        private float JumpTime = 0f;
        
        // Animations
        private Animation runAnimation;
        private Animation idleAnimation;
        private Animation meltingAnimation;
        private Animation dyingAnimation;
        private Animation zappedAnimation;
        private AnimationPlayer sprite;

        private Texture2D runTexture;

        private Microsoft.Xna.Framework.Audio.SoundEffect killedSound;
        private Microsoft.Xna.Framework.Audio.SoundEffect shotSound;
        private Microsoft.Xna.Framework.Audio.SoundEffect spitSound;
        
        public Level Level{ get { return level; } }
        public Vector2 Position { get { return position; } }

        private Rectangle localBounds;

        /// <summary>
        /// Collision box: the sprite's top-left (position minus origin) plus localBounds, shifted
        /// 30 right and 15 down and narrowed by 40. With localBounds 180 wide, the box is 140 wide,
        /// trimmed 30 on the left and 10 on the right. The height stays the same, so the box
        /// reaches 15 units below localBounds.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X + 30;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y + 15;

                int snipCut = 40;
                int width = localBounds.Width - snipCut;

                return new Rectangle(left, top, width, localBounds.Height);
            }
        }

        public override AnimationPlayer GetBossSprite()
        {
            return sprite;
        }

        public bool IsTakingDamage { get { return _btakingDamage; } }
        public int HealthAmount { get { return _healthAmount; } }

        /// <summary>
        /// True only after the dying and flashing phases have both finished, not at the moment
        /// health runs out.
        /// </summary>
        public override bool IsBossDead()
        {
            return _shouldRemove;
        }

        /// <summary>
        /// Records the ground height and full health, then loads content; LoadContent reads
        /// Level.Content, so the level must be set first.
        /// </summary>
        public GiantBlob(Level level, Vector2 position)
        {
            this.level = level;
            this.position = position;

            this.groundPosition = position.Y;
            
            this._healthAmount = MaxBossHealth;
            this._maximumHealth = MaxBossHealth;

            MoveSpeed = MoveSpeedBase;
            
            LoadContent("BossC");
        }

        /// <summary>
        /// Loads sounds from Sounds/&lt;set&gt;/ and textures from Sprites/&lt;set&gt;/, builds
        /// each animation with its frame time and looping flag, starts idle, and sizes localBounds
        /// from the idle frame.
        /// </summary>
        public void LoadContent(string spriteSet)
        {
            string soundContentPath = "Sounds/" + spriteSet + "/";

            killedSound = Level.Content.Load<SoundEffect>(soundContentPath + "Killed");
            shotSound = Level.Content.Load<SoundEffect>(soundContentPath + "Shot");
            spitSound = Level.Content.Load<SoundEffect>(soundContentPath + "FlameSpit");
            spriteSet = "Sprites/" + spriteSet + "/";
            
            runTexture = Level.Content.Load<Texture2D>(spriteSet + "Run");
            runAnimation = new Animation(runTexture, 0.10f, true);
            zappedAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Zapped"), 0.07f, false);
            
            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.10f, true);
            meltingAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Melting"), 0.05f, false);
            dyingAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Dying"), 0.07f, false);
            
            sprite.PlayAnimation(idleAnimation);

            // The box is 90% of the idle frame width, centred across and anchored to the frame
            // bottom, and its height also comes from the frame width. For a 200 × 200 frame this
            // gives width 180, left 10, height 180 and top 20.
            int width = (int)(idleAnimation.FrameWidth * 0.90);
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameWidth * 0.90);
            int top = idleAnimation.FrameHeight - height;

            localBounds = new Rectangle(left, top, width, height);
        }

        public override Rectangle GetPosition()
        {
            return BoundingRectangle;
        }

        public override void TakeDamage(int nHealthAmount, FaceDirection dir)
        {
            // Hits are ignored once dead; any other hit wakes the boss, starts the zapped phase
            // and shows the damage 100 units above the position.
            if (!_isAlive)
                return;
            
            _waitingToStart = false;
            _btakingDamage = true;

            _healthAmount -= nHealthAmount;
            DamageTime = MaxDamageWaitTime;

            // put the damage display above the enemy
            Vector2 displayPos = position;
            displayPos.Y -= 100f;

            level.CreateDamageText(displayPos, nHealthAmount, false);

            // The killing blow starts the 4 s dying phase; Boss4 is added to the unlocks and saved
            // only if it is missing, so a repeat kill adds no duplicate.
            if (_healthAmount <= 0)
            {
                SoundHelper.PlaySound(killedSound, this.Level.Player.Position, position, -0.3f);
                _isAlive = false;
                DyingTime = MaxDyingTime;
                
                // add enemy to unlocks
                if (PlayerStatHolder.PlayerStatistics != null && !PlayerStatHolder.PlayerStatistics.EnemyUnlocks.Contains((byte)EnemyType.Boss4))
                {
                    PlayerStatHolder.PlayerStatistics.EnemyUnlocks.Add((byte)EnemyType.Boss4);
                    PlayerStatHolder.PlayerStatistics.SaveEnemyUnlocks();
                }
            }
            else
            {
                SoundHelper.PlaySound(shotSound, this.Level.Player.Position, position, 0.0f);
                
            }
        }

        public override void Update(GameTime gameTime)
        {
            // auto-start of the boss
            float distanceX = Math.Abs(this.Level.Player.Position.X - Position.X);
            // Runs every frame, even after death. While the player is within 300 units
            // horizontally, the salvo count is pinned at _damageNeeded, which keeps the boss out
            // of the standing branch; close up it only walks, turns and, below 67% health, drops
            // volleys.
            if (distanceX < 300)
            {
                _waitingToStart = false;
                _damageCounter = _damageNeeded;
            }

            // then use this one to remove boss
            if (_waitingToStart)
                return;

            if (_shouldRemove)
                return;

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // leave the boss hanging, floating then fall and melt
            if (HangTime > 0)
            {
                // The hang, fall and melt steps come before the timer checks, so they go on during
                // the dying phase, which returns early.
                HangTime = Math.Max(0.0f, HangTime - elapsed);

                if (HangTime <= 0) _fallingDown = true;
            }
            
            if (_fallingDown)
            {
                JumpTime = Math.Max(0.0f,JumpTime - elapsed);
                velocity.Y = FallLaunchVelocity * (1f - (float)Math.Pow((JumpTime / MaxJumpTime), JumpControlPower));
                velocity.Y *= elapsed;
                
                // fall down
                position += velocity;

                // looking to see if we hit the no-click positioning
                if (position.Y >= 610f)
                {
                    // Landing is a fixed y of 610, not a collision test; reaching it ends the fall
                    // and starts the melting.
                    position.Y = 610f;
                    _fallingDown = false;
                    _meltingInGoo = true;
                }
            }

            if (_meltingInGoo)
            {
                SmokeTime = Math.Max(0.0f, SmokeTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                // Every 0.3 s, eight puffs are spawned in a row at x offsets -90, -70, -50, -30,
                // 0, 30, 50 and 70 from the position.
                if (SmokeTime <= 0f)
                {
                    this.Level.CreateSmokeEffect(Position, 20, 20);
                    this.Level.CreateSmokeEffect(Position - new Vector2(30,0), 20, 20);
                    this.Level.CreateSmokeEffect(Position - new Vector2(50,0), 20, 20);
                    this.Level.CreateSmokeEffect(Position - new Vector2(70,0), 20, 20);
                    this.Level.CreateSmokeEffect(Position - new Vector2(90,0), 20, 20);

                    this.Level.CreateSmokeEffect(Position + new Vector2(30,0), 20, 20);
                    this.Level.CreateSmokeEffect(Position + new Vector2(50,0), 20, 20);
                    this.Level.CreateSmokeEffect(Position + new Vector2(70,0), 20, 20);

                    SmokeTime = SmokingDelayTime;
                }
            }
            
            // boss dying & flashing
            if (DyingTime > 0f)
            {
                // During the dying phase Update returns here every frame, so there is no shooting
                // or movement; its end starts the 2 s flashing phase.
                DyingTime = Math.Max(0.0f, DyingTime - elapsed);

                if (DyingTime <= 0f)
                    FlashingTime = MaxFlashingTime;

                return;
            }

            // player flashing criteria
            if (DamageTime > 0f)
            {
                // After death, the 0.2 s set by the killing blow only counts down once the dying
                // phase ends, so the flashing starts 0.2 s later.
                DamageTime = Math.Max(0.0f, DamageTime - elapsed);

                if (DamageTime <= 0f)
                    _btakingDamage = false;

                return;
            }

            // dying flashing
            if (FlashingTime > 0f)
            {
                // Final phase: when it runs out the boss is marked for removal.
                FlashingTime = Math.Max(0.0f, FlashingTime - elapsed);
                if (FlashingTime <= 0f)
                {
                    _shouldRemove = true;
                }

                // enemy is not taking damage, dirt flash
                dyingFlashTime = Math.Max(0.0f, dyingFlashTime - elapsed);
                if (dyingFlashTime <= 0f)
                {
                    _flashVisible = !_flashVisible;
                    dyingFlashTime = MaxDyingFlashTime;
                }
                return; // don't continue this code at all.
            }

            // Calculate tile position based on the side we are walking towards.
            float posX = Position.X + localBounds.Width / 2 * (int)direction;
            int tileX = (int)Math.Floor(posX / Tile.Width) - (int)direction;
            int tileY = (int)Math.Floor(Position.Y / Tile.Height);

            // Standing and turning frames leave this at zero, so only the walking branch moves the
            // boss.
            velocity.X = 0.0f;

            #region Waiting to start up

            if (waitTime > 0)
            {
               
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
            }

            #endregion

            #region Shooting forward logic

            int currentMaxShots = _maxShotsFired;

            // Standing phase: a shot goes out every 0.5 s. After the seventh shot the timer is set
            // to 1.5 s, and when that runs out the shot count resets and one salvo is counted;
            // after five salvos the walking branches take over.
            if (_damageCounter < _damageNeeded )
            {
                if (this._shotsFired > currentMaxShots)
                {
                    _shootingWaitTime = Math.Max(0.0f, _shootingWaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                    if (_shootingWaitTime <= 0)
                    {
                        _shotsFired = 0;
                        _damageCounter++;
                    }
                }
                else // not shooting, waiting to shoot.
                {

                    _shootingWaitTime = Math.Max(0.0f, _shootingWaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                    if (_shootingWaitTime <= 0)
                    {
                        _shotsFired++;
                        _shootingWaitTime = ShootingCooldownTime;

                        // Aims 30 units above the player; the spit ball starts 70 units left or 65
                        // right of the boss, on the side it faces.
                        shotTargetPosition = this.Level.Player.Position - new Vector2(0, 30);
                        Vector2 projectilePosition = position;
                        
                        if (direction == FaceDirection.Left)
                        {
                            projectilePosition.X -= 70;
                        }
                        else
                        {
                            projectilePosition.X += 65;
                        }
                        
                        SoundHelper.PlaySound(spitSound, this.Level.Player.Position, position, -0.4f);
                        this.Level.CreateBossProjectileFlameSpitBall(projectilePosition, shotTargetPosition, ProjectileDamage);
                        
                        // Wait till the delay is over to start shooting again.
                        if (_shotsFired > currentMaxShots)
                        {
                            _shootingWaitTime = ShootingDelayTime;
                        }

                    }
                }
            }
            else if (Enemy.IsBlocked(this.Level.GetCollision(tileX, tileY - 1), false))
            {
                this._damageCounter = 0;
                // Melting logic to fix to get it unstuck in a wall
                if (this.GetHealth() < 0.5f)
                {
                    // Below half health a random amount from level.random.Next(3) is added, which
                    // can shorten the next standing phase.
                    _damageCounter += level.random.Next(3);

                    // Below a third of health, the first two turns set the count above
                    // _damageNeeded so the boss keeps walking; the third resets _MovesMade and
                    // keeps the random count.
                    if (this.GetHealth() < 0.34f)
                    {
                        this._MovesMade++;

                        // no more melting
                        if (this._MovesMade > MaxMovesToMake)
                            this._MovesMade = 0;
                        else
                            _damageCounter = this._damageNeeded + 1;
                    }
                }
                direction = (FaceDirection)(-(int)direction);
            }
            else
            {
                // Move in the current direction.

                velocity.X = (int)direction * MoveSpeed * elapsed;

                // Walking: the shared timer fires a volley every 0.6 s. It starts 100 below the
                // position, 10 toward the back, and aims at points 300 below it, from 400 left to
                // 200 right.
                this._shootingWaitTime = Math.Max(0.0f, this._shootingWaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (this._shootingWaitTime <= 0)
                {
                    // The salvo branch reads this same counter, so shots counted while walking
                    // carry into it.
                    _shotsFired++;
                    _shootingWaitTime = ShootingDownDelayTime;

                    Vector2 projectilePosition = position;
                    projectilePosition.Y += 100;

                    if (direction == FaceDirection.Left)
                    {
                        projectilePosition.X += 10;
                    }
                    else {
                        projectilePosition.X -= 10;
                    }
                    shotTargetPosition = projectilePosition + new Vector2(-400, 300);

                    // Volleys spawn only below 67% health; above that, the timer still reloads and
                    // the count still rises.
                    if (this.GetHealth() < 0.67f)
                    {
                        SoundHelper.PlaySound(spitSound, this.Level.Player.Position, position, -0.4f);
                        SoundHelper.PlaySound(spitSound, this.Level.Player.Position, position, -0.3f);
                        SoundHelper.PlaySound(spitSound, this.Level.Player.Position, position, -0.5f);
                        
                        for (int i = 0; i < MaxSalvoDownShots; i++)
                        {
                            this.Level.CreateBossProjectileFlameSpitBall(projectilePosition, shotTargetPosition, ProjectileDamage);
                            shotTargetPosition += new Vector2(200, 0);
                        }
                    }
                }
            } // end boss logic

            #endregion

            if (_fallingDown) velocity.X = 0f;
            
            position += velocity;
        }

        /// <summary>
        /// Draws only when the position lies within the camera view widened by one frame on each
        /// side, with the left and top limits clamped at 0. A dead boss shows dying, then melting;
        /// a live one shows zapped while hit, idle while standing and running otherwise.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Calculate the visible range of tiles.
            float leftBounds = level.cameraPositionXAxis - idleAnimation.FrameWidth;
            float topBounds = level.cameraPositionYAxis - idleAnimation.FrameHeight;

            if(leftBounds < 0) leftBounds = 0;
            if(topBounds < 0) topBounds = 0;

            float rightBounds = level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width + idleAnimation.FrameWidth;
            float bottomBounds = level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height + idleAnimation.FrameHeight;

            // object displayed if in camera view
            if (position.X >= leftBounds && position.X <= rightBounds
            && position.Y >= topBounds && position.Y <= bottomBounds)
            {

                //duration dying
                if (_flashVisible == false && !_isAlive)
                {
                    return; // don't display so it flashes.
                }


                // dying animation
                if (!_isAlive)
                {
                    if (!_meltingInGoo)
                    {
                        // Draw, not Update, starts the fall: the first time the dying animation is
                        // on its last frame, it sets the hang and fall timers, and only while the
                        // boss is on screen.
                        if (sprite.FrameIndex == dyingAnimation.FrameCount - 1 && !_fallingStarted)
                        {
                            _fallingStarted = true;
                            HangTime = MaxHangTime;
                            JumpTime = MaxJumpTime;
                        }
                        sprite.PlayAnimation(dyingAnimation);
                    }
                    else
                    {
                        sprite.PlayAnimation(meltingAnimation);
                    }
                }
                else
                {
                    if (_btakingDamage)
                    {
                        sprite.PlayAnimation(zappedAnimation);
                    }
                    else
                    {
                        if (_damageCounter < _damageNeeded)
                        {
                            sprite.PlayAnimation(idleAnimation);
                        }
                        else
                        {
                            sprite.PlayAnimation(runAnimation);
                        }
                    }
                }

                // Facing right flips the sprite, so the unflipped art is the one used when facing
                // left.
                SpriteEffects flip = (int)direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
                sprite.Draw(gameTime, spriteBatch, Position, flip);

            }
        }

        public override int GetMeleeDamage()
        {
            return MeleeDamage;
        }

        public override float GetHealth()
        {
            // Fraction of full health, e.g. 6875 of 13750 gives 0.5; it goes negative when a hit
            // exceeds the remaining health. Update's 0.67, 0.5 and 0.34 thresholds read it.
            return (float)_healthAmount / (float)_maximumHealth;
        }
        public override int GetBossXP()
        {
            return this._BossXP;
        }
    }
}
