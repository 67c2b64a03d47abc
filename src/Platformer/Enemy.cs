/*
 * A patrolling enemy that walks back and forth and spots the player through a vision box in front
 * of it, checked for blocking tiles. Once it has spotted the player, it tracks, chases or holds
 * position and fires projectiles. On death it goes through dying, optional smoking and flashing
 * stages before flagging removal. Update acts as a state machine over shared timers: FlashingTime
 * and DyingTime cut the rest short, TrackingTime and waitTime steer direction and movement, and
 * _shootingWaitTime paces shots. TakeDamage and PlayerBumped drive it from outside, and Draw picks
 * the animation from the same state. Type 1 enemies run from the player at half health or less.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Platformer
{
    class Enemy
    {
        private const float ShootingCooldownTime = 1.0f;
        private const float MaxWaitTime = 1.0f;
        /// <summary>
        /// Length of the pause after a hit, after which Update turns the enemy to face the side
        /// opposite the damage direction.
        /// </summary>
        private const float MaxDamageWaitTime = 0.4f;
        private const float MoveSpeedBase = 128.0f;
        private const float MaxExclamationTime = 1.5f;
        private const float MaxTrackingTime = 2.0f;
        private const float MaxDyingTime = 2.0f;
        private const float MaxDyingFlashTime = 0.1f;
        private const float MaxFlashingTime = 2.0f;

        Level level;
        Vector2 position;
        /// <summary>
        /// Width in pixels of the vision box ahead of the body; the constructor sets it to 500 and
        /// VisionLength can change it.
        /// </summary>
        int _visionLength;
        /// <summary>
        /// Collision box relative to the top-left of the sprite frame, computed in LoadContent from
        /// the idle frame size.
        /// </summary>
        Rectangle localBounds;
        FaceDirection direction = FaceDirection.Left;
        Animation runAnimation;
        Animation runAnimationFast;
        Animation idleAnimation;
        Animation zappedAnimation;
        Animation dyingAnimation;
        public AnimationPlayer sprite;

        Texture2D exclamationTexture;
        Texture2D runTexture;

        SoundEffect killedSound;
        SoundEffect shotSound;
        SoundEffect spottedSound;

        /// <summary>
        /// True while the enemy is aware of the player; it clears once the player is outside the
        /// vision box and TrackingTime has run out, or when the player is dead.
        /// </summary>
        public bool _iSeeYou = false;
        float _shootingWaitTime;
        /// <summary>
        /// Lets the flee sound play at most once per sighting; a fresh sighting resets it.
        /// </summary>
        bool _scaredSound = false;
        float SmokingDelayTime = 0.15f;
        float SmokeTime = 0.0f;
        bool _enemySmokesWhenDead = false;

        /// <summary>
        /// Set by TakeDamage and cleared when the hit pause in waitTime expires.
        /// </summary>
        bool _btakingDamage = false;
        FaceDirection _damageDirection = FaceDirection.Left;

        /// <summary>
        /// Shared pause timer, set after a hit, when a wall or ledge is ahead, or while the enemy
        /// stands level with the player it tracks; the enemy does not walk while it runs.
        /// </summary>
        float waitTime;
        float MoveSpeed;
        int _healthAmount;
        int _maximumhealth;
        int _meleeDamage;
        int _projectileDamage;
        int _experiencePoints;

        /// <summary>
        /// The exclamation, tracking, dying, dying-flash and flashing timers below count down in
        /// seconds, and each stage runs while its timer is above zero.
        /// </summary>
        float ExclamationWaitTime;
        float TrackingTime;
        float DyingTime;
        float dyingFlashTime;
        float FlashingTime;
        bool _flashVisible = true;

        EnemyProjectileType _projectileType;

        /// <summary>
        /// Recomputed every Update; true when a chasing enemy overlaps the player and stops, which
        /// makes Draw choose the idle animation.
        /// </summary>
        bool _sittingOnPlayer = false;

        private bool _isAlive = true;
        bool _shouldRemove = false;

        /// <summary>
        /// The value 1 marks the type that flees at half health or less.
        /// </summary>
        private byte _enemyType;

        ///////////////////////////////////////////////////////////////////////////////////////

        public Level Level
        {
            get { return level; }
        }
        public Vector2 Position
        {
            get { return position; }
        }
        public int VisionLength
        {
            get { return _visionLength; }
            set { _visionLength = value; }
        }
        public Rectangle BoundingRectangle
        {
            get
            {
                // Rounds position minus the sprite origin to whole pixels, then offsets by the
                // local bounds, so the box follows the drawn frame.
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }
        public Rectangle SpotlightRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                // The box sits flush against the front of the body, _visionLength wide and half
                // the body height tall from the top; for example, facing left at left 400 with
                // vision 500, it spans x from -100 to 400.
                if (direction == FaceDirection.Right)
                {
                    return new Rectangle(left + localBounds.Width, top, _visionLength, localBounds.Height / 2);
                }
                else
                {
                    return new Rectangle(left - _visionLength, top, _visionLength, localBounds.Height / 2);
                }
            }
        }
        public FaceDirection EnemyDirection
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
            }
        }
        public bool EnemySmokesWhenDead
        {
            set { _enemySmokesWhenDead = value; }
        }
        public bool IsTakingDamage
        {
            get { return _btakingDamage; }
        }
        public int HealthAmount
        {
            get { return _healthAmount; }
        }
        public int MeleeDamage
        {
            get { return _meleeDamage; }
        }
        public int ProjectileDamage
        {
            get { return _projectileDamage; }
        }
        public int ExperiencePoints
        {
            get { return _experiencePoints; }
        }
        public bool ShouldRemove
        {
            get { return _shouldRemove; }
        }
        public bool IsAlive
        {
            get { return _isAlive; }
        }
        public byte EnemyType
        {
            get { return _enemyType; }
        }

        ///////////////////////////////////////////////////////////////////////////////////////

        public Enemy(Level level, Vector2 position, string spriteSet, int health, int meleeDmg, int projectileDmg, int experience, EnemyProjectileType projectileType, byte enemyType)
        {
            this.level = level;
            this.position = position;
            _healthAmount = health;
            _maximumhealth = health;
            _btakingDamage = false;
            _meleeDamage = meleeDmg;
            _projectileDamage = projectileDmg;
            _experiencePoints = experience;
            _visionLength = 500;
            _projectileType = projectileType;

            // FlameBlueSpit enemies smoke after death by default; EnemySmokesWhenDead can override
            // this after construction.
            if (projectileType == EnemyProjectileType.FlameBlueSpit)
                _enemySmokesWhenDead = true;

            _enemyType = enemyType;

            MoveSpeed = MoveSpeedBase;
            LoadContent(spriteSet);
        }

        ///////////////////////////////////////////////////////////////////////////////////////

        public void LoadContent(string spriteSet)
        {
            // Load sounds.
            string soundPath = "Sounds/" + spriteSet + "/";
            // Sounds and sprites come from folders named after the sprite set, so each set needs
            // Killed, Shot and Spotted sounds and Run, Idle, Zapped and Dying textures.
            killedSound = Level.Content.Load<SoundEffect>(soundPath + "Killed");
            shotSound = Level.Content.Load<SoundEffect>(soundPath + "Shot");
            spottedSound = Level.Content.Load<SoundEffect>(soundPath + "Spotted");

            spriteSet = "Sprites/" + spriteSet + "/";

            // Load animations.
            runTexture = Level.Content.Load<Texture2D>(spriteSet + "Run");
            // Run, idle and dying use the 0.1-second MaxDyingFlashTime as frame time; the fast run
            // uses 0.07 seconds.
            runAnimation = new Animation(runTexture, MaxDyingFlashTime, true);
            runAnimationFast = new Animation(runTexture, 0.07f, true);
            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), MaxDyingFlashTime, true);
            // The zapped and dying animations do not loop.
            zappedAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Zapped"), 0.03f, false);
            dyingAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Dying"), MaxDyingFlashTime, false);
            sprite.PlayAnimation(idleAnimation);

            // Load exclamation
            exclamationTexture = Level.Content.Load<Texture2D>("Sprites/Exclamation");

            // Caluclate bounds within texture size.
            int width = (int)(idleAnimation.FrameWidth * 0.9);
            // Width and height are both 90 percent of the frame width, so the box is square,
            // centred horizontally and resting on the frame bottom; a 64x64 frame gives width 57,
            // left 3, height 57, top 7.
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameWidth * 0.9);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
        }

        public void TakeDamage(int nHealthAmount, FaceDirection dir)
        {
            _btakingDamage = true;
            // Health can go below zero; any value at or under zero kills the enemy.
            _healthAmount = _healthAmount - nHealthAmount;
            // Starts the hit pause; when it expires, Update re-engages tracking and turns the
            // enemy to face away from dir.
            waitTime = MaxDamageWaitTime;
            _damageDirection = dir;

            // Create the damage text
            Level.CreateDamageText(position, nHealthAmount, false);

            if (_healthAmount <= 0)
            {
                // On Enemy Killed
                SoundHelper.PlaySound(killedSound, Level.Player.Position, position, -0.5f);
                _isAlive = false;
                // Starts the two-second dying stage; Update then moves on to flashing and finally
                // to removal.
                DyingTime = MaxDyingTime;
            }
            else
            {
                SoundHelper.PlaySound(shotSound, Level.Player.Position, position, -0.5f);
            }
        }

        private void EngageTrackPlayer()
        {
            // A live player starts or refreshes two seconds of tracking, and only a fresh sighting
            // plays the spotted sound and shows the exclamation; a dead player clears awareness
            // and pauses.
            if (Level.Player.IsAlive)
            {
                // Enemy can't see player
                if (!_iSeeYou)
                {
                    // Play the "spotted" sound
                    SoundHelper.PlaySound(spottedSound, Level.Player.Position, position, -0.5f);

                    // Show exclamation
                    ExclamationWaitTime = MaxExclamationTime;

                    _scaredSound = false;
                }
                _iSeeYou = true;
                TrackingTime = MaxTrackingTime;
            }
            else
            {
                _iSeeYou = false;
                waitTime = 0.0f;
                TrackingTime = 0.0f;
            }
        }

        /// <summary>
        /// Touching the player counts as a sighting even from behind or without line of sight.
        /// </summary>
        public void PlayerBumped()
        {
            EngageTrackPlayer();
        }

        ///////////////////////////////////////////////////////////////////////////////////////

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Don't do anything if we are flashing
            if (FlashingTime > 0f)
            {
                // Flashing is the final stage: nothing else runs, and ShouldRemove is raised when
                // it ends.
                FlashingTime = Math.Max(0.0f, FlashingTime - elapsed);
                if (FlashingTime <= 0.0f)
                    _shouldRemove = true;
                return;
            }

            // The enemy is smoking
            if (!_isAlive && _enemySmokesWhenDead)
            {
                // Smoke only runs during the dying stage, because flashing returns earlier; every
                // 0.15 seconds it emits three puffs 20 pixels up, spread from 25 left to 15 right
                // of the position.
                SmokeTime = Math.Max(0.0f, SmokeTime - elapsed);

                if (SmokeTime <= 0.0f)
                {
                    SmokeTime = SmokingDelayTime;

                    Level.CreateLightSmokeEffect(Position - new Vector2(25, 20), 20, 20);
                    Level.CreateLightSmokeEffect(Position - new Vector2(-15, 20), 20, 20);
                    Level.CreateLightSmokeEffect(Position - new Vector2(0, 20), 20, 20);
                }
            }

            // If the enemy is dying
            if (DyingTime > 0.0f)
            {
                // Dying returns before any movement or shooting; the step that reaches zero starts
                // flashing.
                DyingTime = Math.Max(0.0f, DyingTime - elapsed);

                if (DyingTime <= 0.0f)
                {
                    FlashingTime = MaxFlashingTime;
                }

                return;
            }

            // Cleared every frame and set again only if the chase overlap is found below.
            _sittingOnPlayer = false;

            // Check for enemy spotting the player
            if (SpotlightRectangle.Intersects(Level.Player.BoundingRectangle) && Level.Player.IsAlive)
            {
                // Line of sight walks the tile row just above the enemy's row, one column at a
                // time from its centre column toward the player's centre column, and stops at the
                // first blocking tile; with the enemy in column 10 and the player in 13, columns
                // 11, 12 and 13 are checked.
                int playerTileX = (Level.Player.BoundingRectangle.Left + Level.Player.BoundingRectangle.Right) / 2 / Tile.Width;

                int sightTileY = (int)Math.Floor(Position.Y / Tile.Height) - 1;
                int sightTileX = (int)Math.Floor((Position.X + localBounds.Width / 2) / Tile.Width);

                int step = 1;
                if (playerTileX < sightTileX)
                    step = -1;

                bool blocked = false;
                while (playerTileX != sightTileX && !blocked)
                {
                    sightTileX += step;
                    blocked = IsBlocked(Level.GetCollision(sightTileX, sightTileY), false);
                }

                if (!blocked)
                {
                    EngageTrackPlayer();
                }
            }
            else if (TrackingTime <= 0.0f)
            {
                // Leaving the vision box does not drop awareness until TrackingTime has run out.
                _iSeeYou = false;
            }

            // Calculate tile position based on the side we are walking towards.
            float posX = Position.X + localBounds.Width / 2 * (int)direction;
            // posX is the leading edge (half the bounds width toward the facing side); subtracting
            // direction here means tileX + direction below is exactly the column containing that
            // edge.
            int tileX = (int)Math.Floor(posX / Tile.Width) - (int)direction;
            int tileY = (int)Math.Floor(Position.Y / Tile.Height);

            if (ExclamationWaitTime > 0.0f)
            {
                ExclamationWaitTime = Math.Max(0.0f, 
                    ExclamationWaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
            }

            // While tracking, the enemy faces the player; within half a tile horizontally it stops
            // and sets a one-second wait instead.
            if (TrackingTime > 0)
            {
                TrackingTime = Math.Max(0.0f, TrackingTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                // Any patrol or wall pause is dropped while tracking, except a hit pause.
                if (!_btakingDamage)
                    waitTime = 0;

                bool TrackPlayerDontMoveHack = false;

                float halfTileWidth = Tile.Width / 2;
                if (position.X - halfTileWidth > Level.Player.Position.X)
                {
                    direction = FaceDirection.Left;
                }
                else if (position.X + halfTileWidth < Level.Player.Position.X)
                {
                    direction = FaceDirection.Right;
                }
                else
                {
                    TrackPlayerDontMoveHack = true;
                    waitTime = MaxWaitTime;
                }

                // A type 1 enemy at half health or less turns away from the player and runs; if it
                // stands level with the player, it drops the wait and tracking at once. For
                // example, 10 of 20 health gives 0.5, which qualifies.
                float healthRatio = ((float)_healthAmount / (float)_maximumhealth);

                if (healthRatio <= 0.5f && _enemyType == 1)
                {
                    if (!TrackPlayerDontMoveHack)
                    {
                        direction = (FaceDirection)(-(int)direction);
                    }
                    else
                    {
                        waitTime = 0.0f;
                        TrackingTime = 0.0f;
                    }
                }
            }

            // Turn the enemy around if needed after they took a hit
            if (waitTime > 0f)
            {
                // While waiting the enemy does not move; at expiry, an unaware enemy that was not
                // hit turns around, which makes the patrol reverse at walls and ledges.
                waitTime = Math.Max(0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (waitTime <= 0f)
                {
                    // Turn around
                    if (!_btakingDamage && !_iSeeYou)
                        direction = (FaceDirection)(-(int)direction);

                    // If the enemy is being zapped, they are facing the player
                    if (_btakingDamage)
                    {
                        // After a hit the enemy re-engages and faces opposite the damage
                        // direction, and a low-health type 1 enemy flips again to flee.
                        EngageTrackPlayer();

                        // Check which direction has actual damages done
                        if (direction == _damageDirection)
                            direction = (FaceDirection)(-(int)direction);

                        float healthRatio = ((float)_healthAmount / (float)_maximumhealth);

                        if (healthRatio <= 0.5f && _enemyType == 1)
                        {
                            direction = (FaceDirection)(-(int)direction);
                        }
                    }
                        

                    _btakingDamage = false;
                }
            }
            else if (IsBlocked(Level.GetCollision(tileX + (int)direction, tileY - 1), false) || 
                     IsBlocked(Level.GetCollision(tileX + (int)direction, tileY), true))
            {
                // Wait for a second.
                waitTime = MaxWaitTime;

                // Reached when a wall is in the upper row ahead or the floor row ahead blocks,
                // which triggers the one-second wait; a fleeing type 1 enemy cornered while
                // tracking turns back and plays the spotted sound only once per sighting.
                if(TrackingTime > 0 && _enemyType == 1)
                { 
                    float healthRatio = ((float)_healthAmount / (float)_maximumhealth);

                    if (healthRatio <= 0.5f && _enemyType == 1)
                    {
                        direction = (FaceDirection)(-(int)direction);

                        if (!_scaredSound)
                        {
                            // Play the "spotted" sound
                            SoundHelper.PlaySound(spottedSound, Level.Player.Position, position, -0.1f);
                            _scaredSound = true;
                        }
                    }
                }
            }
            else
            {
                // Move in the current direction.
                float velocity = MoveSpeed;

                // With a base speed of 128, an aware enemy whose projectile damage exceeds its
                // melee damage stands still to shoot, one with no projectile damage runs at 3.5
                // times (448), and others run at double (256); any aware enemy overlapping the
                // player stops and is marked as sitting on it.
                if(_iSeeYou)
                {
                    // an enemy that maintains distance
                    if(_projectileDamage > _meleeDamage)
                    {
                        velocity = 0.0f;
                    }
                    // an enemy that is faster
                    else if(_projectileDamage == 0)
                    {
                        velocity *= 3.5f;
                    }
                    else
                    {
                        velocity *= 2f;
                    }
                    // _iSeeYou
                    if (this.BoundingRectangle.Intersects(level.Player.BoundingRectangle))
                    {
                        velocity = 0.0f;
                        _sittingOnPlayer = true;
                    }
                }

                Vector2 movement = new Vector2((int)direction * velocity * elapsed, 0.0f);
                position += movement;
            }

            // Enemies with no projectile damage never shoot; the cooldown counts down even while
            // the enemy is unaware.
            if (this._projectileDamage > 0)
            {
                _shootingWaitTime = Math.Max(0f, _shootingWaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                if (_shootingWaitTime <= 0f)
                {
                    // Next(100) above 25 fires on 74 of 100 rolls and starts a one-second
                    // cooldown; a failed roll leaves the timer at zero, so the roll repeats on the
                    // next frame.
                    if (_iSeeYou && Level.random.Next(100) > 25)
                    {
                        _shootingWaitTime = ShootingCooldownTime;

                        // Each shot spawns at the enemy's position in its facing direction, and
                        // true picks the strong or bright variant; a projectile type not listed
                        // here fires nothing.
                        if (_projectileType == EnemyProjectileType.Spit)
                        {
                            Level.CreateEnemyProjectileSlimeSpit(position, direction, _projectileDamage);
                        }
                        else if (_projectileType == EnemyProjectileType.RedLaserWeak)
                        {
                            Level.CreateEnemyProjectileRedLaser(false, position, direction, _projectileDamage);
                        }
                        else if (_projectileType == EnemyProjectileType.RedLaserStrong)
                        {
                            Level.CreateEnemyProjectileRedLaser(true, position, direction, _projectileDamage);
                        }
                        else if (_projectileType == EnemyProjectileType.PurpleLaserWeak)
                        {
                            Level.CreateEnemyProjectilePurpleLaser(false, position, direction, _projectileDamage);
                        }
                        else if (_projectileType == EnemyProjectileType.PurpleLaserStrong)
                        {
                            Level.CreateEnemyProjectilePurpleLaser(true, position, direction, _projectileDamage);
                        }
                        else if (_projectileType == EnemyProjectileType.FlameDark)
                        {
                            Level.CreateEnemyProjectileFlameSpit(false, position, direction, _projectileDamage);
                        }
                        else if (_projectileType == EnemyProjectileType.FlameBright)
                        {
                            Level.CreateEnemyProjectileFlameSpit(true, position, direction, _projectileDamage);
                        }
                        else if (_projectileType == EnemyProjectileType.FlameBlueSpit)
                        {
                            Level.CreateEnemyProjectileFlameBlueSpit(position, direction, _projectileDamage);
                        }
                        else if (_projectileType == EnemyProjectileType.ZapperBall)
                        {
                            Level.CreateEnemyProjectileZapper(position, direction, _projectileDamage);
                        }
                        else if (_projectileType == EnemyProjectileType.GreenLaserWeak)
                        {
                            Level.CreateEnemyProjectileGreenLaser(false, position, direction, _projectileDamage);
                        }
                        else if (_projectileType == EnemyProjectileType.GreenLaserStrong)
                        {
                            Level.CreateEnemyProjectileGreenLaser(true, position, direction, _projectileDamage);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Helper method to determine whether a tilespace is blocked.
        /// </summary>
        public static bool IsBlocked(TileCollision collision, bool bCheckForPassable)
        {
            // The flag picks one extra kind that counts: Impassable for the upper, wall check, or
            // Passable for the floor check, where an empty tile means a ledge. Slopes, cannons,
            // doors, force fields and EnemyStopped tiles count in both modes, so they stop an
            // enemy whether they lie in front of it or under its leading edge.
            TileCollision PassableCheck;
            if (bCheckForPassable)
            {
                PassableCheck = TileCollision.Passable;
            }
            else
            {
                PassableCheck = TileCollision.Impassable;
            }

            return (collision == PassableCheck ||
                    collision == TileCollision.SlopeDown ||
                    collision == TileCollision.SlopeUp ||
                    collision == TileCollision.Cannon ||
                    collision == TileCollision.ForceFieldEnergy ||
                    collision == TileCollision.HeavyDoor ||
                    collision == TileCollision.LaserDoorA ||
                    collision == TileCollision.SpikeDoor || 
                    collision == TileCollision.SteelDoor || 
                    collision == TileCollision.RustedDoor || 
                    collision == TileCollision.EnemyStopped);
        }

        ///////////////////////////////////////////////////////////////////////////////////////

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The window gets one full frame of slack on every side, clamped at zero on the left
            // and top, so a partly visible enemy still draws.
            float visibleAreaStartXAxis = Level.cameraPositionXAxis - idleAnimation.FrameWidth;
            float visibleAreaStartYAxis = Level.cameraPositionYAxis - idleAnimation.FrameHeight;

            if (visibleAreaStartXAxis < 0.0f)
                visibleAreaStartXAxis = 0.0f;
            if (visibleAreaStartYAxis < 0.0f)
                visibleAreaStartYAxis = 0.0f;

            float visibleAreaEndXAxis = Level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width + idleAnimation.FrameWidth;
            float visibleAreaEndYAxis = Level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height + idleAnimation.FrameHeight;

            if (position.X >= visibleAreaStartXAxis && position.X <= visibleAreaEndXAxis &&
                position.Y >= visibleAreaStartYAxis && position.Y <= visibleAreaEndYAxis)
            {
                if (ExclamationWaitTime > 0f && _iSeeYou && _isAlive)
                {
                    // The position of the exclamation point above the enemy
                    Vector2 pos = Position;
                    pos.Y -= sprite.Animation.FrameHeight + Tile.Width;
                    pos.X -= exclamationTexture.Width / 2;

                    // Pulse the scale based on a sin wave.
                    float wave = (float)Math.Sin(ExclamationWaitTime * 360.0f) + 1.0f;
                    // Math.Sin takes radians, so the wave swings between 0 and 2 and the scale
                    // between 1.0 and 1.5 as the timer runs down.
                    float scale = 1.0f + wave * 0.25f;

                    // Keep the exclamation centered while it grows.
                    float shift = exclamationTexture.Width * (scale - 1.0f) / 2.0f;
                    // Shifting left by half the extra width keeps the centre fixed; a 32-pixel
                    // texture at scale 1.5 shifts by 8.
                    Vector2 drawPos = new Vector2(pos.X - shift, pos.Y);

                    spriteBatch.Draw(exclamationTexture, drawPos, null, Color.White, 0.0f, new Vector2(0,0), scale, SpriteEffects.None, 0);
                }

                // Enemy Health Bar
                if (_healthAmount < _maximumhealth && FlashingTime <= 0)
                {
                    // The bar shows only after the first damage and not while flashing, placed the
                    // frame height plus 15 pixels above the position and starting half a frame
                    // width to the left.
                    Vector2 pos = Position;
                    pos.Y -= sprite.Animation.FrameHeight + 15;
                    pos.X -= (int)(sprite.Animation.FrameWidth / 2.0f);

                    // Draw background
                    spriteBatch.Draw(Level.textureHealthbarRed, pos, Color.White);

                    // Draw foreground
                    Rectangle source = new Rectangle();
                    source.Height = Level.textureHealthbar.Height;
                    source.Width = Level.textureHealthbar.Width;
                    pos.X += 1; // The health bar is indented 1 pixel on each side
                    pos.Y += 1; // The health bar is indented 1 pixel on top
                    float healthRatio = ((float)_healthAmount / (float)_maximumhealth);
                    // The foreground is cropped to the health ratio; 15 of 20 health on a 50-pixel
                    // bar draws 37 pixels.
                    float sourceWidth = healthRatio * source.Width;
                    source.Width = (int)sourceWidth;
                    spriteBatch.Draw(Level.textureHealthbar, pos, source, Color.White);
                }

                // Play the proper animations
                if(!_isAlive)
                    sprite.PlayAnimation(dyingAnimation);
                else if(_btakingDamage)
                    sprite.PlayAnimation(zappedAnimation);
                else if(_sittingOnPlayer)
                    sprite.PlayAnimation(idleAnimation);
                else if (_iSeeYou && _projectileDamage > _meleeDamage)
                    sprite.PlayAnimation(idleAnimation);
                else if (waitTime > 0)
                    sprite.PlayAnimation(idleAnimation);
                else if (TrackingTime > 0)
                    sprite.PlayAnimation(runAnimationFast);
                else
                    sprite.PlayAnimation(runAnimation);

                // Draw facing the proper direction
                SpriteEffects effect = ((int)direction > 0) ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
                // The animation above is chosen by priority: dying, hit, sitting on the player,
                // standing shooter, any pause, tracking run, then normal run; a positive direction
                // flips the sprite, so the source art faces the negative direction.
                sprite.Draw(gameTime, spriteBatch, Position, effect);
            }
        }
    }
}
