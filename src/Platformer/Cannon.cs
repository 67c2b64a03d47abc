/*
 * A stationary turret, two tiles tall, that fires projectiles into the level on a random cooldown
 * and plays a one-shot zapped animation when hit. Update counts down the wait timer and asks the
 * level to spawn a projectile. Zap plays a sound, sets the zapped flag, restarts the animation and
 * pushes the next shot further off. Draw shows the cannon only while that flag is set and clears
 * the flag once the last frame is reached. The level's content manager must be usable before
 * construction, because the constructor loads content through it.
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
using Microsoft.Xna.Framework.Media;
#endregion

namespace Platformer
{
    class Cannon
    {
        /// <summary>
        /// Seconds between shots after a successful fire; a zap instead waits this plus 1.5
        /// seconds.
        /// </summary>
        private const float ShootingCooldownTime = 3.0f;

        Level level;
        Vector2 position;
        /// <summary>
        /// Seconds left before the next fire attempt; it starts at zero, so the first Update
        /// already rolls for a shot.
        /// </summary>
        float _shootingWaitTime;
        int _projectileDamage;
        /// <summary>
        /// Set by Zap and cleared by Draw once the zapped animation reaches its final frame; Draw
        /// renders nothing while it is false.
        /// </summary>
        bool _cannonZapped;
        CannonProjectileType _projectileType;
        FaceDirection _direction;

        SoundEffect zappedSound;
        Animation zappedAnimation;
        AnimationPlayer sprite;

        public Level Level
        {
            get { return level; }
        }
        public Vector2 Position
        {
            get { return position; }
        }
        public Rectangle BoundingRectangle
        {
            get
            {
                // One tile wide and two tiles tall from the top-left position, so the cannon fills
                // a column of two tiles.
                return new Rectangle(
                    (int)position.X,
                    (int)position.Y,
                    Tile.Width,
                    Tile.Height * 2);
            }
        }

        public Cannon(Level level, Vector2 position, int projectileDmg, FaceDirection dir, CannonProjectileType projectileType)
        {
            this.level = level;
            this.position = position;
            _projectileDamage = projectileDmg;
            _projectileType = projectileType;
            _direction = dir;

            // Content loads on construction, so every cannon loads its sound and texture as soon
            // as it is created.
            LoadContent();
        }

        public void LoadContent()
        {
            string soundPath = "Sounds/BossD/";
            zappedSound = Level.Content.Load<SoundEffect>(soundPath + "Shocked");
            zappedAnimation = new Animation(Level.Content.Load<Texture2D>("Tiles/Objects/TurretZapped"), 0.1f, true);
            // The zapped animation is set up front but stays hidden until Zap sets the flag.
            sprite.PlayAnimation(zappedAnimation);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            float projectileX = Position.X;
            // The projectile spawns 50 pixels right of the left edge when facing right and 10
            // pixels left of it otherwise, so it starts just outside the body.
            if (_direction == FaceDirection.Right)
            {
                projectileX += 50;
            }
            else
            {
                projectileX -= 10;
            }

            // Vertically the shot starts 16 pixels below the top of the lower tile.
            float projectileY = Position.Y + Tile.Height + 16;

            // Clamped at zero so a long frame cannot drive the timer negative.
            _shootingWaitTime = Math.Max(0f, _shootingWaitTime - elapsed);
            if (_shootingWaitTime <= 0f)
            {
                // Next(100) yields 0 to 99, so rolls of 36 to 99 fire (64 in 100) and start a
                // 3-second cooldown; the other rolls retry after 1.5 seconds.
                if (Level.random.Next(100) > 35)
                {
                    Level.CreateCannonProjectile(new Vector2(projectileX, projectileY), _direction, _projectileDamage, _projectileType);
                    _shootingWaitTime = ShootingCooldownTime;
                }
                else
                {
                    _shootingWaitTime = 1.5f;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!_cannonZapped)
                return;

            // The visible window gets one tile of slack to the left and above, clamped at zero, so
            // a cannon partly outside the camera still draws.
            float visibleAreaStartXAxis = Level.cameraPositionXAxis - Tile.Width;
            float visibleAreaStartYAxis = Level.cameraPositionYAxis - Tile.Height;

            if (visibleAreaStartXAxis < 0.0f)
                visibleAreaStartXAxis = 0.0f;
            if (visibleAreaStartYAxis < 0.0f)
                visibleAreaStartYAxis = 0.0f;

            float visibleAreaEndXAxis = Level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width;
            float visibleAreaEndYAxis = Level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height;

            if (position.X >= visibleAreaStartXAxis 
             && position.X <= visibleAreaEndXAxis
             && position.Y >= visibleAreaStartYAxis 
             && position.Y <= visibleAreaEndYAxis)
            {
                // On the last frame the flag is cleared, so this frame is still drawn and the next
                // Draw shows nothing.
                if (sprite.FrameIndex >= zappedAnimation.FrameCount - 1)
                    _cannonZapped = false;

                // Anchored at the horizontal middle of the tile and the bottom of the two-tile
                // body.
                sprite.Draw(gameTime, spriteBatch, new Vector2(Position.X + Tile.Width / 2, Position.Y + Tile.Height * 2), SpriteEffects.None);
            }
        }

        public void Zap()
        {
            // Play the sound
            SoundHelper.PlaySound(zappedSound, Level.Player.Position, position, 0);
            // Only Draw clears this, so an off-screen cannon stays flagged until it is drawn in
            // view.
            _cannonZapped = true;
            sprite.ResetAnimation();
            // The next shot comes 4.5 seconds after a zap, replacing any shorter wait still
            // pending.
            _shootingWaitTime = ShootingCooldownTime + 1.5f;
        }
    }
}
