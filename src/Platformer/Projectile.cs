/*
 * Moves a projectile sideways at a fixed speed, using the integer value of its direction as the
 * sign of its motion, and tests the tiles ahead for walls and doors. While it flies it emits glow
 * or smoke effects. Destroy stops it and plays the explosion sound and smoke. Draw then plays the
 * explosion animation and sets ShouldRemove at its last frame, or at once if the dead projectile
 * is off screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Platformer
{
	class Projectile
	{
		Level level;
		Vector2 position;
		Vector2 originalPosition;

		bool _energyProjectile;
		bool _projectileAlive;
		bool _removeProjectile;
		bool _playerOwned;
		bool _smokeTrail;

		Animation projectileMoving;
		Animation projectileExploding;

		public AnimationPlayer sprite;

		Texture2D glowTexture;

		FaceDirection direction = FaceDirection.Left;

		float MoveSpeed;
		public int DamageAmount;
		Rectangle localBounds;

		public Level Level { get { return level; } }
		public Vector2 Position { get { return position; } }
		public bool IsAlive { get { return _projectileAlive; } }
		public bool ShouldRemove { get { return _removeProjectile; } }
		public bool PlayerOwned { get { return _playerOwned; } }

		public FaceDirection Direction
		{
			get { return direction; }
		}
		/// <summary>
		/// Position marks the bottom-left corner, and the box extends upward by the sprite height.
		/// </summary>
		public Rectangle BoundingRectangle
		{
			get
			{
				int left = (int)Math.Round(Position.X);
				int top = (int)Math.Round(Position.Y - localBounds.Height);

				return new Rectangle(left, top,
									 localBounds.Width, localBounds.Height);
			}
		}

		/// <summary>
		/// Chains with no glow texture, so the smoke-trail flag assigned afterwards is kept.
		/// </summary>
		public Projectile(Level level, Vector2 position, FaceDirection dir, float speed, bool playerOwned, int damage, Texture2D projectileSprite, Texture2D projectileExplode, bool bEnergyProjectile, bool bSmokeTrail)
			:
			this(level, position, dir, speed, playerOwned, damage, projectileSprite, projectileExplode, null, bEnergyProjectile)
		{
			_smokeTrail = bSmokeTrail;
		}

		public Projectile(Level level, Vector2 position, FaceDirection dir, float speed, bool playerOwned, int damage, Texture2D projectileSprite, Texture2D projectileExplode, Texture2D glowTexture, bool bEnergyProjectile)
		{
			this.level = level;
			this.position = position;

			_projectileAlive = true;
			_removeProjectile = false;

			direction = dir;
			_playerOwned = playerOwned;

			projectileMoving = new Animation(projectileSprite, 0.1f, true);
			projectileExploding = new Animation(projectileExplode, 0.03f, false);
			// Height is taken from the whole texture and width from a single animation frame.
			localBounds.Height = projectileSprite.Height;
			localBounds.Width = projectileMoving.FrameWidth;
            
			MoveSpeed = speed;
			DamageAmount = damage;
			originalPosition = position;

			// Without a separate glow texture, the projectile's own texture is used for the glow
			// particles.
			this.glowTexture = (glowTexture == null) ? projectileSprite : glowTexture;
			_energyProjectile = bEnergyProjectile;

			if (glowTexture != null)
			{
				_smokeTrail = false; // turn off smoke when glow is present
			}
		}

		public void Update(GameTime gameTime)
		{
			float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

			// Probes the column under the leading half-width: x is set back one direction step and
			// the checks add it again, so the tested column is floor(xPos / 40). With X 100, width
			// 20, moving right: xPos 110, column 2. Row y is the tile above the one holding
			// Position.Y.
			float xPos = Position.X + (localBounds.Width / 2 * (int)direction);
			int x = (int)Math.Floor((xPos / Tile.Width)) - (int)direction;
			int y = (int)Math.Floor(Position.Y / Tile.Height) - 1;

			TileCollision collision;

			if (_projectileAlive)
			{

				// At the upper row, walls and the three door kinds stop it; at the lower row, only
				// impassable tiles do.
				collision = Level.GetCollision(x + (int)direction, y);

				if (collision == TileCollision.Impassable || collision == TileCollision.SteelDoor ||
					collision == TileCollision.RustedDoor || collision == TileCollision.HeavyDoor)
				{
					Destroy(false);
				}

				collision = Level.GetCollision(x + (int)direction, y + 1);

				if (collision == TileCollision.Impassable)
				{
					Destroy(false);
				}

				Vector2 effectPosition = Position;

				// When moving right, the effects start half a frame behind the position.
				if (direction == FaceDirection.Right)
				{
					effectPosition.X = effectPosition.X - (projectileMoving.FrameWidth / 2);
				}

				if (_energyProjectile)
				{
					effectPosition.Y = effectPosition.Y - projectileMoving.FrameHeight;
					level.CreateParticleEffect(effectPosition, 0, 0, SparkleTypeEnum.FadingGlow, glowTexture);
				}

				if (_smokeTrail)
				{
					effectPosition.Y = effectPosition.Y - 20;
					level.CreateLightSmokeEffect(effectPosition, 15, 15);
				}
			}

			// Moves only while alive, so a projectile destroyed this frame stays where it hit.
			if (_projectileAlive)
			{
				position += new Vector2((int)direction * MoveSpeed * elapsed, 0);
				originalPosition = position;
			}
		}

		public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			float cameraXAxis = this.level.cameraPositionXAxis - Tile.Width;
			float cameraYAxis = this.level.cameraPositionYAxis - Tile.Height;

			if (cameraXAxis < 0) cameraXAxis = 0;

			if (cameraYAxis < 0) cameraYAxis = 0;

			float cameraMaxX = this.level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width;
			float cameraMaxY = this.level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height;

			// The visible area is widened by one tile to the left and top only.
			if (position.X >= cameraXAxis && position.X <= cameraMaxX && position.Y >= cameraYAxis && position.Y <= cameraMaxY) // only draw what we can see
			{
				if (_projectileAlive)
				{
					sprite.PlayAnimation(projectileMoving);
				}
				else
				{
					sprite.PlayAnimation(projectileExploding);

					if (sprite.FrameIndex >= projectileExploding.FrameCount - 1)
					{
						_removeProjectile = true;
					}
				}

				SpriteEffects flip = ((int)direction < 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None);
				sprite.Draw(gameTime, spriteBatch, Position, flip);
			}
			else if (!_projectileAlive)
			{
				// cleanup
				_removeProjectile = true;
			}
		}

		/// <summary>
		/// Both flags give the same smoke puff above the explosion.
		/// </summary>
		void CreateSmoke()
		{
			if (_energyProjectile)
			{
				level.CreateSmokeEffect(position - new Vector2((projectileExploding.FrameWidth) / 2 - 5, projectileExploding.FrameHeight + 10), 20, 20);
			}
			else if (_smokeTrail)
			{
				level.CreateSmokeEffect(position - new Vector2((projectileExploding.FrameWidth) / 2 - 5, projectileExploding.FrameHeight + 10), 20, 20);
			}
		}

		/// <summary>
		/// Only when moving right and asked to adjust is the explosion shifted forward by one
		/// explosion frame width; the parameterless overload asks for this, while the tile checks
		/// in Update do not.
		/// </summary>
		public void Destroy(bool bAdjustPosition)
		{
			SoundHelper.PlaySound(this.Level.ProjectileExplodeSound, this.Level.Player.Position, position);
			_projectileAlive = false;

			if (direction == FaceDirection.Right)
			{
				if (bAdjustPosition)
				{
					Vector2 pos = new Vector2((int)direction * projectileExploding.FrameWidth, 0);
					position += pos;
				}
			}

			CreateSmoke();
		}

		public void Destroy()
		{
			Destroy(true);
		}
	}
}
