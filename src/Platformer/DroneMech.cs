/*
 * Drives a boss enemy through a loop of phases using timers and a hit counter. It waits until the
 * player comes within 200 pixels or hits it, then fires aimed bursts until it has taken five hits.
 * It is then stunned for eight seconds, shielded after the first 1.5 and firing salvos when under
 * 67% health, and afterwards runs along the ground, jumping or turning when the tile checks block
 * its way. Update advances timers, movement and firing; TakeDamage lowers health and counts hits;
 * Draw chooses the animation and also launches jumps and steps the death sequence.
 */
#region Using Statements
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace Platformer
{
    class DroneMech : BossBase, IBoss
    {
        private Level level;
        private Vector2 position;
        /// <summary>
        /// Y coordinate captured from the spawn position; every Update clamps the boss to it, so
        /// jumps always land back at this height.
        /// </summary>
        public float groundPosition;

        // 1st Boss Specific variables (which will be NPC specific in time)
        #region 1st Boss Specific Variables

        int _dyingFrameSet = 0;

	    #endregion

        /// <summary>
        /// Used as a signed step in tile and movement maths: negating its integer value reverses
        /// the boss, and a positive value draws the sprite flipped.
        /// </summary>
        private FaceDirection direction = FaceDirection.Left;

        // Boss related variables
        #region Boss Update Variables

        private int MaxBossHealth = 9500;
        private int _BossXP = 2250;
        private int MeleeDamage = 350;
        private int ProjectileDamage = 120;
        /// <summary>
        /// Can go below zero; GetHealth divides it by _maximumHealth, so 3200 damage from 9500
        /// gives 0.663, which crosses the 0.67 salvo threshold.
        /// </summary>
        private int _healthAmount;
        private int _maximumHealth;

        /// <summary>
        /// TakeDamage compares the counter with == against this value, so only the hit that brings
        /// it to exactly 5 starts a stun; Update also forces it to this value while the player is
        /// within 200 pixels.
        /// </summary>
        int _damageNeeded = 5;
        /// <summary>
        /// The shot that pushes _shotsFired past this bound is still fired, so a burst holds 9
        /// shots, or 17 once health drops below 34% and the bound doubles to 16.
        /// </summary>
        int _maxShotsFired = 8;
        /// <summary>
        /// Projectiles per shielded salvo; each aims 30 pixels higher than the last, running from
        /// 100 pixels below the player to 50 above.
        /// </summary>
        int MaxSalvoShotsFired = 6;

        #endregion

        // Animations
        #region Animation Sprite Variables

        Rectangle localBounds;

        private Animation runAnimation;
        private Animation idleAnimation;
        private Animation jumpingAnimation;
        private Animation dyingAnimation;
        private Animation zappedAnimation;
        private Animation shieldedAnimation;
        private Animation shieldBrokenAnimation;
        private AnimationPlayer sprite;
        Texture2D runTexture;

        SoundEffect shieldActiveSound;
        SoundEffect mechBrokenSound;
        SoundEffect shieldErrorSound;
        SoundEffect mechExplodeSound;
        SoundEffect shotSound;

	    #endregion

        // Time variables
        #region Time Variable Information

        float _shootingWaitTime = 0.0f;
        int _shotsFired = 0;
        const float MaxWaitTime = 8.0f;
        const float MaxInvulnerableWaitTime = 1.5f;
        bool _btakingDamage = false;
        /// <summary>
        /// ShootingCooldownTime separates shots within a burst; ShootingDelayTime is the pause
        /// after a burst and also the interval between shielded salvos.
        /// </summary>
        const float ShootingCooldownTime = 0.08f;
        const float ShootingDelayTime = 1.5f;
        const float SmokingDelayTime = 0.3f;
        /// <summary>
        /// Length in seconds of the rising half of a jump; JumpTime climbs to it, then counts back
        /// down during the fall.
        /// </summary>
        const float MaxJumpTime = 0.65f;
        const float MaxDamageWaitTime = 0.35f;

        float MoveSpeed = MoveSpeedBase;

        const float MoveSpeedBase = 450.0f;

        /// <summary>
        /// Update returns early for this many seconds after death, then hands over to
        /// MaxFlashingTime seconds of flashing in which visibility flips every MaxDyingFlashTime,
        /// about 20 flips, before removal.
        /// </summary>
        const float MaxDyingTime = 4.0f;
        const float MaxDyingFlashTime = 0.1f;
        const float MaxFlashingTime = 2.0f;

        float DamageTime = 0.0f;
        float DyingTime = 0.0f;
        float dyingFlashTime = 0.0f;
        float FlashingTime = 0.0f;
        float SmokeTime = 0.0f;
        /// <summary>
        /// waitTime is the stun timer set to MaxWaitTime by the fifth hit; while it is positive the
        /// boss neither walks nor fires bursts, and invulnerableWaitTime counts its first 1.5
        /// seconds before the shield rises.
        /// </summary>
        float waitTime = 0.0f;
        float invulnerableWaitTime = 0.0f;

        #endregion

        #region BossBase Specific Functions

        public Level Level
        {
            get { return level; }
        }

        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Shrinks localBounds inside the drawn frame by 60 pixels on the left, 30 on the right and
        /// 15 at the top; with a 300 by 300 idle frame, localBounds is 270 square at (15, 30),
        /// giving a 180 by 255 hit box.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X + 60;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y + 15;

                int width = localBounds.Width - 90;

                return new Rectangle(left, top, width, localBounds.Height - 15);
            }
        }

        public override AnimationPlayer GetBossSprite()
        {
            return sprite;
        }

        public bool IsTakingDamage
        {
            get { return _btakingDamage; }
        }

        public int HealthAmount
        {
            get { return _healthAmount; }
        }

        /// <summary>
        /// True only after both the dying and the flashing phases have run out; IsAlive already
        /// turns false when health reaches zero.
        /// </summary>
        public override bool IsBossDead()
        {
            return this._shouldRemove;
        }

        public bool IsAlive
        {
            get
            {
                return this._isAlive;
            }
        }

	    #endregion

        // Variables
        #region Variables Needed for updates and logic
        
        private bool _isAlive = true;
        /// <summary>
        /// Until the boss is hit or the player comes within 200 pixels horizontally, Update returns
        /// before any timer runs.
        /// </summary>
        private bool _waitingToStart = true;
        /// <summary>
        /// While set, TakeDamage ignores every hit; it rises 1.5 seconds into a stun and is cleared
        /// when the boss next reaches the walking branch of Update.
        /// </summary>
        bool shieldActivated = false;
        bool _flashVisible = true;

        /// <summary>
        /// Kept between shots, so burst shots that don't retarget reuse the aim taken earlier in
        /// the burst.
        /// </summary>
        private Vector2 shotTargetPosition = new Vector2(0.0f, 0.0f);

        /// <summary>
        /// Holds this frame's displacement, already multiplied by elapsed; its Y part keeps the
        /// last jump value after landing, and the ground clamp in Update holds the boss in place.
        /// </summary>
        private Vector2 velocity = new Vector2(0.0f, 0.0f);
	    #endregion

        // Jumping variables
        #region Jumping Variables
        
        float JumpTime = 0;
        /// <summary>
        /// Jumps run in stages: _jumpingStart while the take-off animation plays (set by Update,
        /// cleared by Draw), _jumpingInProgress while airborne, and _fallingDown for the second
        /// half, both cleared on reaching groundPosition.
        /// </summary>
        bool _jumpingStart = false;
        bool _jumpingInProgress = false;
        bool _fallingDown = false;
        /// <summary>
        /// Upward speed in pixels per second at take-off; the curve in Update scales it down to
        /// zero by MaxJumpTime.
        /// </summary>
        const float JumpLaunchVelocity = -3500.0f;
        const float GravityAcceleration = 3400.0f;
        const float MaxFallSpeed = 550.0f;
        const float JumpControlPower = 0.14f;

	    #endregion

        /// <summary>
        /// level must be assigned before LoadContent, which reads Level.Content through the Level
        /// property.
        /// </summary>
        public DroneMech(Level level, Vector2 position)
        {
            this.level = level;
            this.position = position;
            groundPosition = position.Y;
            this._healthAmount = MaxBossHealth;
            this._maximumHealth = MaxBossHealth;
            MoveSpeed = MoveSpeedBase;
           

            LoadContent("BossB");
        }

        bool _shouldRemove = false;
        int _damageCounter = 0;

        /// <summary>
        /// Sounds come from Sounds/&lt;set&gt;/ and textures from Sprites/&lt;set&gt;/; localBounds
        /// is then built from the idle frame, centred horizontally and resting on the frame's
        /// bottom edge.
        /// </summary>
        public void LoadContent(string spriteSet)
        {
            string soundPath = "Sounds/" + spriteSet + "/";

            shieldActiveSound = Level.Content.Load<SoundEffect>(soundPath + "ShieldActive");
            shieldErrorSound = Level.Content.Load<SoundEffect>(soundPath + "ShieldBroken");
            mechBrokenSound = Level.Content.Load<SoundEffect>(soundPath + "BreakDown");
            mechExplodeSound = Level.Content.Load<SoundEffect>(soundPath + "MechExplode");
            shotSound = Level.Content.Load<SoundEffect>(soundPath + "ZapperBall");

            spriteSet = "Sprites/" + spriteSet + "/";

            runTexture = Level.Content.Load<Texture2D>(spriteSet + "Run");

            // Run, idle, shielded and shield-broken use 0.1 seconds per frame from
            // MaxDyingFlashTime, while zapped, jumping and dying use 0.07; only run and idle loop.
            runAnimation = new Animation(runTexture, MaxDyingFlashTime, true);
            zappedAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Zapped"), 0.07f, false);
            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), MaxDyingFlashTime, true);
            jumpingAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Jumping"), 0.07f, false);
            dyingAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Dying"), 0.07f, false);
            shieldedAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Damaged"), MaxDyingFlashTime, false);
            shieldBrokenAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "ShieldBroken"), MaxDyingFlashTime, false);

            sprite.PlayAnimation(idleAnimation);

            int width = (int)(idleAnimation.FrameWidth * 0.90); 
            int left = (idleAnimation.FrameWidth - width) / 2; 
            // Height is also taken from FrameWidth, so the box is square at 90% of the frame
            // width.
            int height = (int)(idleAnimation.FrameWidth * 0.90); 
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
        }

        public override Rectangle GetPosition()
        {
            return this.BoundingRectangle;
	    }

        /// <summary>
        /// Hits are dropped with no health loss or damage text while dead, airborne or shielded; a
        /// hit during the take-off animation still lowers health but adds nothing to
        /// _damageCounter.
        /// </summary>
        public override void TakeDamage(int nHealthAmount, FaceDirection dir)
        {
            if (!_isAlive)
                return;

            if (this._jumpingInProgress)
                return;

            if (this.shieldActivated)
                return;

            // A hit wakes a boss that was still waiting for the player.
            _waitingToStart = false;

            _btakingDamage = true;
            _healthAmount -= nHealthAmount;
            // _btakingDamage stays true for 0.35 seconds; Update clears it when DamageTime runs
            // out.
            DamageTime = MaxDamageWaitTime;
            Vector2 displayPos = this.position;
            displayPos.Y -= 100;
            level.CreateDamageText(displayPos, nHealthAmount, false);

            // Reaching zero or below starts the 4-second dying phase; the value 15 is added to
            // EnemyUnlocks and saved only when it is absent, so later kills save nothing.
            if (_healthAmount <= 0)
            {
                SoundHelper.PlaySound(mechBrokenSound, Level.Player.Position, this.position);
                SoundHelper.PlaySound(shieldErrorSound, Level.Player.Position, this.position);

                this._isAlive = false;
                DyingTime = MaxDyingTime;

                if (PlayerStatHolder.PlayerStatistics != null)
                {                    

                    if (!PlayerStatHolder.PlayerStatistics.EnemyUnlocks.Contains(15))
                    {
                        PlayerStatHolder.PlayerStatistics.EnemyUnlocks.Add(15);
                        PlayerStatHolder.PlayerStatistics.SaveEnemyUnlocks();
                    }

                }
            }
            else
            {
                if (!this._jumpingStart && !this._jumpingInProgress)
                {
                    _damageCounter++;

                    // This hit starts the 8-second stun, with the shield following after a
                    // 1.5-second lead-in.
                    if (_damageCounter == _damageNeeded)
                    {
                        SoundHelper.PlaySound(mechBrokenSound, Level.Player.Position, this.position);

                        waitTime = MaxWaitTime;
                        invulnerableWaitTime = MaxInvulnerableWaitTime;
                        
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the proximity wake-up runs first, then the dying and flashing timers,
        /// which return early, and only then movement, shooting and jumping.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            float dist = Math.Abs(Level.Player.Position.X - this.Position.X);

            // Forcing the counter to 5 each frame while the player is this close keeps the boss
            // out of the shooting branch so it runs; because this sets the counter rather than
            // counting a hit, it never starts a stun.
            if (dist < 200)
            {
                _waitingToStart = false;
                _damageCounter = _damageNeeded;
            }

            if (_waitingToStart)
                return;

            if (_shouldRemove)
            {
                return;
            }

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Nothing else updates during the dying phase, not even DamageTime.
            if (DyingTime > 0.0f)
            {
                DyingTime -= elapsed;
                DyingTime = Math.Max(0.0f, DyingTime);

                if (DyingTime <= 0.0f)
                {
                    FlashingTime = MaxFlashingTime;
                }

                return;
            }


            if (DamageTime > 0)
            {
                DamageTime -= elapsed;
                DamageTime = Math.Max(0.0f, DamageTime);

                if (DamageTime <= 0.0f)
                {
                    this._btakingDamage = false;
                }
            }


            // Flashing begins only when the dying phase ends; Draw skips the dead boss whenever
            // _flashVisible is false.
            if (FlashingTime > 0)
            {
                FlashingTime -= elapsed;
                FlashingTime = Math.Max(0.0f, FlashingTime);

                if (FlashingTime <= 0.0f)
                {
                    _shouldRemove = true;
                }

                dyingFlashTime -= elapsed;
                dyingFlashTime = Math.Max(0.0f, dyingFlashTime);

                if (dyingFlashTime <= 0.0f)
                {
                    _flashVisible = !_flashVisible;
                    dyingFlashTime = MaxDyingFlashTime;
                }

                return;
            }

            // Calculate tile position based on the side we are walking towards.
            float posX = Position.X + localBounds.Width / 2 *
                (int)direction;
            // posX is the local-bounds edge on the facing side, and subtracting direction moves
            // the column one tile back; the checks below test (tileX, tileY - 1) and (tileX +
            // direction, tileY).
            int tileX = (int)Math.Floor(posX / Tile.Width) - (int)direction;
            int tileY = (int)Math.Floor(Position.Y / Tile.Height);

            // Horizontal motion restarts from zero each frame; only the walking and jumping
            // branches set it.
            velocity.X = 0;

            #region Big Tally Boy Logic

            // The stun runs alongside the checks below but blocks both bursts and walking while
            // waitTime is positive.
            if (waitTime > 0.0f)
            {

                waitTime = Math.Max(0, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                    invulnerableWaitTime = Math.Max(0, invulnerableWaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                    if (invulnerableWaitTime <= 0.0f)
                    {
                        if (!shieldActivated)
                        {
                            SoundHelper.PlaySound(shieldActiveSound, Level.Player.Position, this.position);
                        }

                        // The activation sound plays only on the frame the shield first goes up.
                        shieldActivated = true;
                    }

                    SmokeTime = Math.Max(0, SmokeTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                    if (SmokeTime <= 0.0f)
                    {
                        // Smoke spawns every 0.3 seconds, 10 pixels left of and 150 pixels above
                        // the boss position.
                        this.Level.CreateSmokeEffect(Position - new Vector2(10, 150), 20,20);
                        SmokeTime = SmokingDelayTime;
                        
                    }

                // Salvos need the shield up and health under 67%, below 6365 of 9500; they share
                // _shootingWaitTime with the burst logic.
                if (shieldActivated && GetHealth() < 0.67f)
                {

                    _shootingWaitTime = Math.Max(0f, _shootingWaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                    if (_shootingWaitTime <= 0.0f)
                    {
                        _shootingWaitTime = ShootingDelayTime;

                        shotTargetPosition = Level.Player.Position + new Vector2(0, 100);                       

                        Vector2 shotorigin = position;
                        if (direction == FaceDirection.Left)
                            shotorigin.X -= 70;
                        else
                            shotorigin.X += 65;

                        // The shot sound plays three times per salvo, twice with an extra argument
                        // of 0.1 and -0.1, not once per projectile.
                        SoundHelper.PlaySound(shotSound, Level.Player.Position, this.position);
                        SoundHelper.PlaySound(shotSound, Level.Player.Position, this.position, 0.1f);
                        SoundHelper.PlaySound(shotSound, Level.Player.Position, this.position, -0.1f);

                        for (int i = 0; i < MaxSalvoShotsFired; i++)
                        {
                            Level.CreateBossProjectileZapperBall(shotorigin, shotTargetPosition, ProjectileDamage);

                            shotTargetPosition -= new Vector2(0.0f, 30.0f);
                        }                        
                    }
                }
            }
            #endregion

            int maxShots = _maxShotsFired;

            // Below 34% health, meaning under 3230 of 9500, the burst bound doubles and every shot
            // retargets the player.
            if (GetHealth() < 0.34f)
                maxShots = _maxShotsFired * 2;

            // Bursts fire only before the fifth hit, outside a stun and with no shield; otherwise
            // the else branch lets the boss walk once the stun is over and it is not jumping.
            if ((_damageCounter < _damageNeeded) && waitTime <= 0.0f && !shieldActivated)
            {
                if (_shotsFired > maxShots)
                {
                    _shootingWaitTime = Math.Max(0f, _shootingWaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                    if (_shootingWaitTime <= 0.0f)
                    {
                        _shotsFired = 0;
                    }    
                }
                else
                {
                    _shootingWaitTime = Math.Max(0f, _shootingWaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                    if (_shootingWaitTime <= 0.0f)
                    {
                        // At full health each expiry of the 0.08-second cooldown adds one shot; at
                        // 9 the count exceeds 8, so that ninth shot fires, the count resets to 0
                        // and a 1.5-second pause follows.
                        _shotsFired++;


                        if (_shotsFired > maxShots)
                        {
                            _shootingWaitTime = ShootingDelayTime;
                            _shotsFired = 0;
                        }
                        else
                            _shootingWaitTime = ShootingCooldownTime;

                        // Above 33% health only the first shot of a burst aims, 30 pixels above
                        // the player; later shots reuse that aim, including the last shot, which
                        // sees a count of 0.
                        if (_shotsFired == 1 && GetHealth() > 0.33)
                            shotTargetPosition = Level.Player.Position - new Vector2(0, 30);
                        else if (GetHealth() < 0.34)
                            shotTargetPosition = Level.Player.Position - new Vector2(0, 30);

                        Vector2 shotorigin = position;

                        if (direction == FaceDirection.Left)
                            shotorigin.X -= 70;
                        else
                            shotorigin.X += 65;    

                        SoundHelper.PlaySound(shotSound, Level.Player.Position, shotorigin);
                        Level.CreateBossProjectileZapperBall(shotorigin, shotTargetPosition, ProjectileDamage);
                    }
                }
            }
            else if (!this._jumpingStart && !this._jumpingInProgress && waitTime <= 0.0f)
            {
                // Reaching this branch after a stun drops the shield.
                shieldActivated = false;

                // A wall one tile up on the facing side turns the boss round and clears the hit
                // counter, returning it to the shooting branch unless the player is within 200
                // pixels.
                if (Enemy.IsBlocked(Level.GetCollision(tileX, tileY - 1), false))
                {
                    _damageCounter = 0;
                    direction = (FaceDirection)(-(int)direction);
                }
                // If we are about to run into a wall or off a cliff, start waiting.
                else if (Enemy.IsBlocked(Level.GetCollision(tileX + (int)direction, tileY), true))
                {
                    // Draw plays the take-off animation and sets _jumpingInProgress on its last
                    // frame, and it does so only while the boss is inside Draw's visible area.
                    _jumpingStart = true;                    
                }
                else
                {
                    // Move in the current direction.
                    velocity.X = (int)direction * MoveSpeed * elapsed;
                }
            }

            // Airborne horizontal speed is 80% of MoveSpeed, 360 pixels per second.
            if (this._jumpingInProgress)
            {
                float jumpMoveSpeed = this.MoveSpeed * 0.8f;

                // Move in the current direction.
                velocity.X = (int)direction * jumpMoveSpeed * elapsed;

                if (_fallingDown)
                {
                    JumpTime = Math.Max(0.0f, JumpTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                    // The fall mirrors the rise: as JumpTime counts down from 0.65, the downward
                    // speed 3500 × (1 − (t/0.65)^0.14) grows, reaching 3500 pixels per second once
                    // JumpTime hits 0.
                    velocity.Y = -JumpLaunchVelocity * (1.0f - (float)Math.Pow(JumpTime / MaxJumpTime, JumpControlPower));
                    velocity.Y *= elapsed;
                }
                else if (JumpTime < MaxJumpTime)
                {
                    JumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // Upward speed shrinks to zero at the top: at t = 0.065, 0.1^0.14 ≈ 0.725,
                    // giving about 3500 × 0.275 ≈ 960 pixels per second.
                    velocity.Y = JumpLaunchVelocity * (1.0f - (float)Math.Pow(JumpTime / MaxJumpTime, JumpControlPower));
                    velocity.Y *= elapsed;
                }
                else
                {
                    // The frame that reaches MaxJumpTime moves the boss only horizontally and
                    // switches to the fall.
                    JumpTime = MaxJumpTime;
                    _fallingDown = true;
                }
            }

            position += velocity;

            // Landing is judged only against groundPosition, never against tile collision.
            if (position.Y >= this.groundPosition)
            {
                _jumpingInProgress = false;
                _fallingDown = false;
                position.Y = this.groundPosition;
            }
        }

        /// <summary>
        /// Besides drawing, this steps the death sequence and launches jumps, so both progress only
        /// while the boss is inside the visible area.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The visible area is the camera view widened by one idle frame on every side, with
            // the left and top edges floored at 0.
            float cameraLeft = level.cameraPositionXAxis - idleAnimation.FrameWidth;
            float cameraTop = level.cameraPositionYAxis - idleAnimation.FrameHeight;

            if (cameraLeft < 0)
                cameraLeft = 0;
            if (cameraTop < 0)
                cameraTop = 0;

            float cameraRight = level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width + idleAnimation.FrameWidth;
            float cameraBottom = level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height + idleAnimation.FrameHeight;

            if ((position.X >= cameraLeft && position.X <= cameraRight) && (position.Y >= cameraTop && position.Y <= cameraBottom))
            {
                if (!_flashVisible && !_isAlive)
                    return;

                if (!this._isAlive)
                {
                    // Death sequence: zapped, then shield-broken, whose last frame plays the
                    // explosion sound, then the dying animation for the rest of the phase.
                    if (_dyingFrameSet == 0)
                    {
                        sprite.PlayAnimation(zappedAnimation);

                        if (sprite.FrameIndex >= zappedAnimation.FrameCount - 1)
                            _dyingFrameSet++;
                    }
                    else if (_dyingFrameSet == 1)
                    {
                        sprite.PlayAnimation(shieldBrokenAnimation);

                        if (sprite.FrameIndex >= shieldBrokenAnimation.FrameCount - 1)
                        {
                            SoundHelper.PlaySound(mechExplodeSound, Level.Player.Position, this.position, 0.4f);
                            _dyingFrameSet++;
                        }
                    }
                    else
                    {
                        sprite.PlayAnimation(dyingAnimation);
                    }                       
                    
                }
                else if (this._jumpingStart)
                {
                    sprite.PlayAnimation(this.jumpingAnimation);

                    // The last take-off frame starts the airborne phase and resets the burst count
                    // and timer, so the first burst after landing fires at once.
                    if (sprite.FrameIndex == jumpingAnimation.FrameCount - 1)
                    {
                        this._jumpingInProgress = true;
                        this._jumpingStart = false;
                        JumpTime = 0.0f;
                        this._shotsFired = 0;
                        this._shootingWaitTime = 0.0f;
                    }
                }
                else
                {
                    // Idle while shooting or airborne, shielded during the shielded part of a
                    // stun, zapped during its first 1.5 seconds, and running otherwise.
                    if (_damageCounter < _damageNeeded || this._jumpingInProgress)
                    {
                        sprite.PlayAnimation(idleAnimation);
                    }
                    else
                    {
                        if (shieldActivated)
                        {
                            sprite.PlayAnimation(this.shieldedAnimation);
                        }
                        else
                        {
                            if (waitTime > 0)
                            {
                                sprite.PlayAnimation(zappedAnimation);
                            }
                            else
                            {
                                sprite.PlayAnimation(runAnimation);    
                            }
                        }
                    }
                }

                // Draw facing the way the dude is moving.
                SpriteEffects effects = (int)direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
                sprite.Draw(gameTime, spriteBatch, Position, effects);    
            }
            
        }

        public override int GetMeleeDamage()
        {
            return this.MeleeDamage;
        }

        /// <summary>
        /// Returns a fraction, not hit points, and goes negative once damage exceeds the remaining
        /// health.
        /// </summary>
        public override float GetHealth()
        {
            return (float)_healthAmount / (float)_maximumHealth;
        }

        public override int GetBossXP()
        {
            return _BossXP;
        }
    }
}
