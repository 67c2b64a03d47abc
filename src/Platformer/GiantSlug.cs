/*
 * Runs a boss that sits idle until it is first hit, then switches between waiting in place while
 * spitting slime at the player and charging along the floor until the tile ahead turns it around.
 * TakeDamage drives the state from outside: it starts the fight, shortens long waits, starts the
 * zapped animation and begins the death sequence. Update advances the timers each frame, and Draw
 * picks the animation from the resulting flags. Death runs as two timed phases, a dying animation
 * and then flashing, after which IsBossDead reports true. The constructor calls LoadContent, so
 * the sprite and bounds are ready before the first Update or Draw.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Platformer
{
    class GiantSlug : BossBase, IBoss
    {
        private const int MaxBossHealth = 3500;
        private const int _BossXP = 1350;

        private FaceDirection direction = FaceDirection.Left;

        private const float ShootingCooldownTime = 1f;

        /// <summary>
        /// Starting wait, also restored after each turn; it is far longer than the other timers, so
        /// a wait normally ends through the proximity check in Update or a hit in TakeDamage.
        /// </summary>
        private const float MaxWaitTime = 10000f;
        private const float MaxDamageWaitTime = 0.35f;
        /// <summary>
        /// Charge speed in pixels per second; Update multiplies it by the frame's elapsed seconds.
        /// </summary>
        private const float MoveSpeedBase = 450;
        /// <summary>
        /// Death runs MaxDyingTime seconds of dying animation, then MaxFlashingTime seconds in
        /// which visibility toggles every MaxDyingFlashTime seconds, so about 20 toggles before
        /// removal.
        /// </summary>
        private const float MaxDyingTime = 2.00f;
        private const float MaxDyingFlashTime = 0.10f;

        private const float MaxFlashingTime = 2;

        private Level level;

        private Vector2 position;
        public Level Level
        {
            get { return level; }
        }
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Length in pixels of SpotlightRectangle ahead of the slug; it is set from outside through
        /// VisionLength.
        /// </summary>
        private int _visionLength;
        public int VisionLength
        {
            get { return _visionLength; }
            set { _visionLength = value; }
        }

        private Rectangle localBounds;

        /// <summary>
        /// Gets a rectangle which bounds this enemy in world space.
        /// </summary>
        /// 
        public Rectangle BoundingRectangle
        {
            get
            {
                // Starts from the sprite's top-left corner (position minus origin, rounded),
                // offset by localBounds, before the facing-dependent trim.
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                int width = localBounds.Width;
                
                // Facing left, a 300 wide localBounds gives a box starting 60 pixels in and 140
                // wide; facing right it starts 100 pixels in and is 170 wide.
                if (direction == FaceDirection.Left)
                {
                    left = left + 60;
                    width = width - 160;
                }
                else
                {
                    left = left + 100;
                    width = width - 130;
                }
                
                return new Rectangle(left, top, width, localBounds.Height);
            }
        }

        /// <summary>
        /// Gets a rectangle for the area this enemy can see in world space.
        /// </summary>
        /// 
        public Rectangle SpotlightRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                // The vision strip starts just past the right edge when facing right, or ends at
                // the left edge when facing left, and covers the top half of the bounds height.
                if (direction == FaceDirection.Right)
                {
                    return new Rectangle(left + localBounds.Width, top, _visionLength, localBounds.Height / 2);
                }
                return new Rectangle(left - _visionLength, top, _visionLength, localBounds.Height / 2);
            }
        }

        //Animations
        private Animation runAnimation;
        private Animation runAnimationFast;
        private Animation idleAnimation;
        private Animation zappedAnimation;
        private Animation dyingAnimation;

        //Animation Players
        private AnimationPlayer sprite;

        //Textures
        private Texture2D runTexture;

        //Sounds
        SoundEffect killedSound;
        SoundEffect shotSound;
        SoundEffect spottedSound;
        SoundEffect spitSound;

        /// <summary>
        /// Seconds until another spit is allowed; it counts down only while waiting.
        /// </summary>
        private float _shootingWaitTime;

        /// <summary>
        /// Set on each hit and cleared by Update after MaxDamageWaitTime; Draw shows the zapped
        /// animation while it is set.
        /// </summary>
        private bool _btakingDamage;
        private float waitTime;

        private float MoveSpeed;

        private int _healthAmount;
        private int _maximumHealth;
        public override AnimationPlayer GetBossSprite()
        {
            return sprite;
        }
        public bool IsTakingDamage
        {
            get
            {
                return _btakingDamage;
            }
        }
        public int HealthAmount
        {
            get
            {
                return _healthAmount;
            }
        }
        private float DamageTime;

        private float DyingTime;
        private float dyingFlashTime;
        private float FlashingTime;

        /// <summary>
        /// Update does nothing until the first TakeDamage clears this, so the boss neither spits
        /// nor charges before it is hit.
        /// </summary>
        private bool _waitingToStart = true;
        /// <summary>
        /// Cleared at the start of each movement update and checked by Draw to pick the idle
        /// animation.
        /// </summary>
        private bool _sittingOnPlayer = false;
        /// <summary>
        /// Set when the flashing phase ends; IsBossDead returns it and Update stops all processing.
        /// </summary>
        private bool _shouldRemove = false;
        /// <summary>
        /// Toggled during the flashing phase; while it is false and the boss is dead, Draw skips
        /// the boss entirely.
        /// </summary>
        private bool _flashVisible = true;

        public override bool IsBossDead()
        {
            return _shouldRemove;
        }
        
        private bool _isAlive = true;
        public bool IsAlive
        {
            get { return _isAlive; }
        }

        /// <summary>
        /// Starts at full health with the long wait, then loads the BossA content set.
        /// </summary>
        public GiantSlug(Level level, Vector2 position)
        {
            this.level = level;
            this.position = position;

            _healthAmount = MaxBossHealth;
            _maximumHealth = MaxBossHealth;

            MoveSpeed = MoveSpeedBase;

            waitTime = MaxWaitTime;

            LoadContent("BossA");
        }
        /// <summary>
        /// Builds paths from the set name, for example Sounds/BossA/Killed and Sprites/BossA/Run;
        /// it must run before Draw because it sets localBounds and starts the idle animation.
        /// </summary>
        public void LoadContent(string spriteSet)
        {
            string sound = "Sounds/" + spriteSet + "/";
            killedSound = Level.Content.Load<SoundEffect>(sound + "Killed");
            shotSound = Level.Content.Load<SoundEffect>(sound + "Shot");
            spottedSound = Level.Content.Load<SoundEffect>(sound + "Spotted");
            spitSound = Level.Content.Load<SoundEffect>(sound + "Spit");

            // Load the appropriate sprite sheet. 
            spriteSet = "Sprites/" + spriteSet + "/";
            runTexture = Level.Content.Load<Texture2D>(spriteSet + "Run");
            runAnimation = new Animation(runTexture, MaxDyingFlashTime, true);
            runAnimationFast = new Animation(runTexture, 0.07f, true);

            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), 0.1f, true);
            zappedAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Zapped"), 0.03f, false);
            dyingAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Dying"), 0.07f, false);

            sprite.PlayAnimation(idleAnimation);

            // Bounds are 90% of the frame width, centred horizontally and bottom-aligned, with the
            // height also taken from the frame width: a 200 by 220 frame gives a 180 by 180 box at
            // (10, 40).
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
        /// <summary>
        /// Once dead, hits are ignored, so they neither lower health nor restart the death timer.
        /// </summary>
        public override void TakeDamage(int nHealthAmount, FaceDirection dir)
        {
            if (!_isAlive)
            {
                return;
            }

            // The first hit starts the fight for Update.
            _waitingToStart = false;

            _btakingDamage = true;
            _healthAmount = _healthAmount - nHealthAmount;
            DamageTime = MaxDamageWaitTime;

            Vector2 numberPosition = position;
            numberPosition.Y -= 100;

            // The damage number appears 100 pixels above the boss's position.
            Level.CreateDamageText(numberPosition, nHealthAmount, false);

            // Zero or less starts the dying phase; Update then skips damage timing and movement
            // until DyingTime runs out.
            if (_healthAmount <= 0)
            {
                SoundHelper.PlaySound(killedSound, this.Level.Player.Position, position, -1f);
                _isAlive = false;
                DyingTime = MaxDyingTime;

                //if I am not on  the list of enemies already
                if (PlayerStatHolder.PlayerStatistics != null && !PlayerStatHolder.PlayerStatistics.EnemyUnlocks.Contains(14))
                {
                    // The id is added and saved only when it is not already in the list.
                    PlayerStatHolder.PlayerStatistics.EnemyUnlocks.Add(14);
                    PlayerStatHolder.PlayerStatistics.SaveEnemyUnlocks();
                }
            }
            else
            {
                // A hit during a long wait cuts it to 2 seconds, so the charge starts soon after;
                // if 2 seconds or less remain, the hit plays the shot sound instead.
                if (waitTime > 2)
                {
                    waitTime = 2;
                }
                else
                {
                    SoundHelper.PlaySound(shotSound, this.Level.Player.Position, position, -1f);
                }
            }
        }
        /// <summary>
        /// Order matters: the dying countdown returns first, damage timing runs next, the flashing
        /// phase returns before movement, and only then does the wait-or-charge logic run.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (_waitingToStart)
            {
                return;
            }

            if (_shouldRemove)
            {
                return;
            }

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (DyingTime > 0)
            {
                DyingTime = Math.Max(0, DyingTime - elapsed);
                if (DyingTime <= 0)
                {
                    FlashingTime = MaxFlashingTime;
                }
                return;
            }
            if (DamageTime > 0)
            {
                DamageTime = Math.Max(0, DamageTime - elapsed);
                if (DamageTime <= 0)
                {
                    _btakingDamage = false;
                }
            }
            if (FlashingTime > 0)
            {
                FlashingTime = Math.Max(0, FlashingTime - elapsed);
                if (FlashingTime <= 0)
                {
                    _shouldRemove = true;
                }
                dyingFlashTime = Math.Max(0, dyingFlashTime - elapsed);
                if (dyingFlashTime <= 0)
                {
                    _flashVisible = !_flashVisible;
                    dyingFlashTime = MaxDyingFlashTime;
                }
                return;
            }

            _sittingOnPlayer = false;

            // Finds the tile holding the leading edge: x lies half the bound width ahead in the
            // facing direction, and subtracting direction here then adding it back in the checks
            // below lands on the tile that contains x.
            float x = Position.X + localBounds.Width / 2 * (int)direction;
            int tileX = (int)Math.Floor(x / Tile.Width) - (int)direction;
            int tileY = (int)Math.Floor(Position.Y / Tile.Height);

            //check - if blob has waited long enough facing one way
            if (waitTime > 0)
            {
                //look to see if player close - proximity alert!
                float distdiff = Math.Abs(this.Level.Player.Position.X - this.Position.X);

                // A player within 400 pixels horizontally ends the wait at once; the spit check
                // then fails because waitTime is no longer above the cooldown, and the spotted
                // sound plays this frame.
                if (distdiff < 400)
                {
                    this.waitTime = 0;
                }

                _shootingWaitTime = Math.Max(0.0f, _shootingWaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                // Spits once per second while more than one second of waiting remains, aiming 30
                // pixels above the player's position.
                if (_shootingWaitTime <= 0.0f && waitTime > ShootingCooldownTime)
                {
                    _shootingWaitTime = ShootingCooldownTime;

                    SoundHelper.PlaySound(spitSound, this.Level.Player.Position, position, -0.7f);
                    this.Level.CreateBossProjectileSlimeSpit(this.position, this.Level.Player.Position - new Vector2(0, 30), 75);     
                }
                //pause on way
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                // The spotted sound marks the switch from waiting to charging.
                if (waitTime <= 0.0f)
                {
                    SoundHelper.PlaySound(spottedSound, this.Level.Player.Position, position, -0.7f);
                }
            }
            else
            {
                // If we are there, check for walls or cliffs to go back again
                if (Enemy.IsBlocked(Level.GetCollision(tileX + (int)direction, tileY - 1), false) ||
                    Enemy.IsBlocked(Level.GetCollision(tileX + (int)direction, tileY), true))
                {
                    // A blocked tile ahead, one row up or on the slug's own row, ends the charge,
                    // restores the long wait and reverses facing; returning here skips moving this
                    // frame.
                    waitTime = MaxWaitTime;
                    direction = (FaceDirection)(-(int)direction);
                    return;
                }
                else
                {
                    // Move in the current direction.
                    Vector2 velocity = new Vector2((int)direction * MoveSpeed * elapsed, 0.0f);
                    position = position + velocity;
                }
            }
        }
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The culling window is the camera view widened by one frame on each side, with its
            // lower edges clamped at zero.
            float minX = Level.cameraPositionXAxis - idleAnimation.FrameWidth;
            float minY = Level.cameraPositionYAxis - idleAnimation.FrameHeight;
            if (minX < 0)
            {
                minX = 0;
            }
            if (minY < 0)
            {
                minY = 0;
            }

            float maxX = Level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width + idleAnimation.FrameWidth;
            float maxY = Level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height + idleAnimation.FrameHeight;

            // Draw facing the way the enemy is moving.
            SpriteEffects flip = (int)direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

            if (position.X >= minX && position.X <= maxX && position.Y >= minY && position.Y <= maxY)
            {
                // Checked in priority order: hidden flash frame, dying, zapped, idle while sitting
                // or waiting, otherwise the fast run.
                if (!_flashVisible && !_isAlive)
                {
                    return;
                }
                else if (!_isAlive)
                {
                    sprite.PlayAnimation(dyingAnimation);
                }
                else if (_btakingDamage)
                {
                    sprite.PlayAnimation(zappedAnimation);
                }
                else if (_sittingOnPlayer)
                {
                    sprite.PlayAnimation(idleAnimation);
                }
                else if (waitTime > 0)
                {
                    sprite.PlayAnimation(idleAnimation);
                }
                else
                {
                    sprite.PlayAnimation(runAnimationFast);
                }
                sprite.Draw(gameTime, spriteBatch, Position, flip);
            }
        }
        public override int GetMeleeDamage()
        {
            return 100;
        }
        public override float GetHealth()
        {
            // Health as a fraction of the maximum; for example, 1750 of 3500 gives 0.5.
            return (float)_healthAmount / (float)_maximumHealth;
        }
        public override int GetBossXP()
        {
            return _BossXP;
        }
    }
}
