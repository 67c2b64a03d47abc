using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// A shot fired by a boss. Unlike the Projectile, which flies straight left or right,
    /// it flies from where it is fired towards a target, in any direction. It explodes
    /// when it hits the player (the Level calls Destroy), a wall, or leaves the level.
    /// </summary>
    class BossProjectile
    {
        #region Fields

        private const float MovingFrameTime = 0.1f;
        private const float ExplodingFrameTime = 0.03f;
        private const float MaxSmokeDelayTime = 0.05f;

        Level level;
        Vector2 position;

        /// <summary>
        /// Velocity in pixels per second.
        /// </summary>
        Vector2 velocity;

        Animation projectileMoving;
        Animation projectileExploding;
        AnimationPlayer sprite;

        int damage;

        bool _projectileAlive;
        bool _removeProjectile;
        bool _smokeTrail;

        /// <summary>
        /// False while a shot fired from inside a wall has not left it yet.
        /// </summary>
        bool _clearOfWalls;

        float smokeDelayTime;
        float explodeTime;

        Rectangle localBounds;

        #endregion

        #region Properties

        public Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// Bottom centre of the projectile in world space.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// The damage done to the player when the projectile hits.
        /// </summary>
        public int Damage
        {
            get { return damage; }
        }

        public bool IsAlive
        {
            get { return _projectileAlive; }
        }

        /// <summary>
        /// True once the explosion is over. The Level removes the projectile then.
        /// </summary>
        public bool ShouldRemove
        {
            get { return _removeProjectile; }
        }

        /// <summary>
        /// The horizontal direction the projectile flies in, used to knock the player back.
        /// </summary>
        public FaceDirection HorizontalDirection
        {
            get
            {
                // A purely vertical shot has no horizontal direction, so the player is not knocked
                // sideways.
                if (velocity.X > 0.0f)
                    return FaceDirection.Right;
                if (velocity.X < 0.0f)
                    return FaceDirection.Left;

                return FaceDirection.None;
            }
        }

        public Rectangle BoundingRectangle
        {
            get
            {
                // Position is the bottom centre, so the box spans half its width each way and its
                // full height upward.
                int left = (int)Math.Round(position.X - localBounds.Width / 2.0f);
                int top = (int)Math.Round(position.Y - localBounds.Height);

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Fires a projectile from position towards target.
        /// </summary>
        /// <param name="speed">Speed in pixels per second.</param>
        /// <param name="smokeTrail">True for flaming shots, which leave a trail of smoke
        /// and a puff of smoke when they explode (as the Projectile's flame spits do).</param>
        public BossProjectile(Level level, Vector2 position, Vector2 target, int damage,
            Texture2D texture, Texture2D explodeTexture, float speed, bool smokeTrail)
        {
            this.level = level;
            this.position = position;
            this.damage = damage;

            _projectileAlive = true;
            _removeProjectile = false;
            _smokeTrail = smokeTrail;

            Vector2 direction = target - position;
            // A zero vector cannot be normalised (it would give NaN), so a shot aimed at its own
            // spot flies straight down.
            if (direction == Vector2.Zero)
                direction = Vector2.UnitY;
            direction.Normalize();

            velocity = direction * speed;

            projectileMoving = new Animation(texture, MovingFrameTime, true);
            projectileExploding = new Animation(explodeTexture, ExplodingFrameTime, false);

            // One frame wide and the full texture high, so the box matches a single frame.
            localBounds = new Rectangle(0, 0, projectileMoving.FrameWidth, texture.Height);

            sprite.PlayAnimation(projectileMoving);

            // A shot fired from inside a wall would explode at once. It only starts colliding
            // after it first reaches open space.
            _clearOfWalls = !IsWallAt(GetCenter());
        }

        #endregion

        #region Update and Draw

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (_projectileAlive)
            {
                position += velocity * elapsed;

                // Collision is tested at the centre, so up to half the projectile may enter a wall
                // or leave the level before it explodes.
                Vector2 center = GetCenter();

                // Explode when leaving the level or hitting a wall
                if (center.X < 0 || center.X >= Level.Width * Tile.Width ||
                    center.Y < 0 || center.Y >= Level.Height * Tile.Height)
                {
                    Destroy();
                }
                else if (IsWallAt(center))
                {
                    // While still inside the wall it was fired from, it keeps flying.
                    if (_clearOfWalls)
                        Destroy();
                }
                else
                {
                    // From here on, the next wall it meets makes it explode.
                    _clearOfWalls = true;
                }

                // No new smoke from a shot that exploded this frame.
                if (_projectileAlive && _smokeTrail)
                {
                    smokeDelayTime = Math.Max(0.0f, smokeDelayTime - elapsed);
                    if (smokeDelayTime <= 0.0f)
                    {
                        // At most one puff per 0.05 s, about 20 a second, however high the frame
                        // rate.
                        smokeDelayTime = MaxSmokeDelayTime;
                        // The 7 px offset centres the 15x15 puff on the projectile.
                        Level.CreateLightSmokeEffect(center - new Vector2(7, 7), 15, 15);
                    }
                }
            }
            else if (!_removeProjectile)
            {
                // Remove once the explosion has played
                explodeTime = Math.Max(0.0f, explodeTime - elapsed);
                // Removed only after the whole explosion has played, as timed in Destroy.
                if (explodeTime <= 0.0f)
                    _removeProjectile = true;
            }
        }

        private Vector2 GetCenter()
        {
            return new Vector2(position.X, position.Y - localBounds.Height / 2.0f);
        }

        private bool IsWallAt(Vector2 point)
        {
            // Floor instead of a cast, so a point just left of or above the origin maps to cell
            // -1, not to cell 0.
            int x = (int)Math.Floor(point.X / Tile.Width);
            int y = (int)Math.Floor(point.Y / Tile.Height);

            TileCollision collision = Level.GetCollision(x, y);

            // Closed doors of every kind stop shots like solid walls.
            return collision == TileCollision.Impassable || collision == TileCollision.SteelDoor ||
                   collision == TileCollision.RustedDoor || collision == TileCollision.HeavyDoor;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (_removeProjectile)
                return;

            float cameraXAxis = this.level.cameraPositionXAxis - Tile.Width;
            float cameraYAxis = this.level.cameraPositionYAxis - Tile.Height;

            if (cameraXAxis < 0) cameraXAxis = 0;

            if (cameraYAxis < 0) cameraYAxis = 0;

            float cameraMaxX = this.level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width + Tile.Width;
            float cameraMaxY = this.level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height + Tile.Height;

            if (position.X >= cameraXAxis && position.X <= cameraMaxX && position.Y >= cameraYAxis && position.Y <= cameraMaxY) // only draw what we can see
            {
                Vector2 drawPosition = position;

                if (_projectileAlive)
                {
                    // The animation is picked on each draw from the alive state.
                    sprite.PlayAnimation(projectileMoving);
                }
                else
                {
                    sprite.PlayAnimation(projectileExploding);

                    // Keep the explosion centred where the projectile was
                    drawPosition.Y += (projectileExploding.FrameHeight - projectileMoving.FrameHeight) / 2.0f;
                }

                // Only the horizontal direction is shown. Vertical travel is not rotated into the
                // sprite.
                SpriteEffects flip = (velocity.X < 0.0f ? SpriteEffects.FlipHorizontally : SpriteEffects.None);
                sprite.Draw(gameTime, spriteBatch, drawPosition, flip);
            }
        }

        /// <summary>
        /// Makes the projectile explode.
        /// </summary>
        public void Destroy()
        {
            // Only the first call counts, so a hit and a wall in the same frame do not restart the
            // timer or replay the sound.
            if (!_projectileAlive)
                return;

            _projectileAlive = false;
            // The explosion time is its frame count times its frame time. For example, 8 frames
            // last 0.24 s.
            explodeTime = projectileExploding.FrameCount * ExplodingFrameTime;

            // Positional sound, heard relative to the player.
            SoundHelper.PlaySound(this.Level.ProjectileExplodeSound, this.Level.Player.Position, position, 0.0f);

            if (_smokeTrail)
            {
                // A larger puff placed above the explosion, for flaming shots only.
                level.CreateSmokeEffect(position - new Vector2(projectileExploding.FrameWidth / 2 - 5, projectileExploding.FrameHeight + 10), 20, 20);
            }
        }

        #endregion
    }
}
