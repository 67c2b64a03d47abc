/*
 * Runs a boss fight against a shielded processor: hits only land while its shield is down, and
 * every fifth landed hit raises the shield again, spawning an enemy and a hack card, unless the
 * shield has been dropped exactly six times. Update reads spawn and cannon positions from the
 * level once, then stays idle until the first landed hit or shield drop. After that it drives
 * timers for the hurt flash, the dying smoke and removal. It also runs phases keyed to the health
 * fraction: enemy spawns at or below 66%, paired aimed shots throughout, and a downward salvo at
 * or below 40%. Draw picks the animation from the flags that TakeDamage sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Platformer
{
	class FrootProcessor : BossBase, IBoss
	{

		/// <summary>
		/// Starting and maximum health; GetHealth divides current health by it, so the phase
		/// thresholds 0.66, 0.40 and 0.33 fall at 15180, 9200 and 7590 points.
		/// </summary>
		int MaxProcessorHealth = 23000;
		static int ShootingDownDelayTime = 4;
		/// <summary>
		/// TakeDamage raises the shield when the hit counter exceeds this, that is on the fifth
		/// landed hit since the last reset.
		/// </summary>
		int MaxDamageTakenTime = 4;
		/// <summary>
		/// Balls per outer cannon in each salvo; TakeDamage also uses this plus one (6) as the
		/// shield-drop count at which the shield is no longer raised.
		/// </summary>
		int MaxSalvoDownShots = 5;
		int ProjectileDamage = 400;
		/// <summary>
		/// Incremented by DisableShield each time the shield is dropped, not when it is raised.
		/// </summary>
		int _shieldsThrownUp = 0;
		int _damageTaken = 0;
		int _maxShotsFired = 2;
		int _shotsFired = 0;

		int _BossXP = 5120;

		/// <summary>
		/// Gap between the two aimed shots of a pair; also reused as the frame time of the dying
		/// animation.
		/// </summary>
		float ShootingCooldownTime = .08f;
		/// <summary>
		/// Pause after each pair of aimed shots.
		/// </summary>
		float ShootingDelayTime = 3;
		/// <summary>
		/// Counts down between dying smoke puffs; armed with SmokingDelayTime when health reaches
		/// zero.
		/// </summary>
		float SmokeTime = 0;
		/// <summary>
		/// Seconds between enemy-spawn checks at or below 66% health; this countdown only advances
		/// while fewer than four enemies are counted.
		/// </summary>
		float MaxWaitTime = 15;
		float MaxDamageWaitTime = .20f;
		/// <summary>
		/// Seconds the dying state lasts before the boss is flagged for removal.
		/// </summary>
		float MaxDyingTime = 10;
		/// <summary>
		/// Also reused as the idle animation frame time and as the last argument of some salvo
		/// sound plays.
		/// </summary>
		float MaxDyingFlashTime = .1f;

		Vector2 hackCardSpawnPosition = new Vector2();
		Vector2 shotTargetPosition = new Vector2();

		/// <summary>
		/// Both lists are filled from the level on the first Update, and the code reads entries 0
		/// to 2 of each, so the level must supply at least three.
		/// </summary>
		List<Vector2> enemySpawnPosition = new List<Vector2>();
		List<Vector2> shotPositions = new List<Vector2>();

		Level level;

		Vector2 position;
		Rectangle localBounds;

		bool _shieldActive = true;
		float _shootingDownWaitTime = 0;
		float _shootingWaitTime = 0;
		float SmokingDelayTime = .02f;
		int SmokesMade = 0;
		bool _btakingDamage = false;

		float waitTime;
		/// <summary>
		/// Set once the spawn, hack-card and cannon positions have been read from the level.
		/// </summary>
		bool sweepedLevel = false;

		public Level Level { get { return level; } }
		public Vector2 Position { get { return position; } }

		/// <summary>
		/// Hit box in world space: the local box from LoadContent placed relative to the sprite
		/// origin, moved 30 pixels right and down, with 30 pixels trimmed from its width and its
		/// height unchanged.
		/// </summary>
		public Rectangle BoundingRectangle
		{
			get
			{
				int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X + 30;
				int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y + 30;
				int width = localBounds.Width - 30;

				return new Rectangle(left, top,
									 width, localBounds.Height);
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

		public override bool IsBossDead()
		{
			return _shouldRemove;
		}

		public bool IsAlive
		{
			get { return _isAlive; }
		}

		Animation idleAnimation;
		Animation zappedAnimation;
		Animation dyingAnimation;
		AnimationPlayer sprite;
		AnimationPlayer spriteShield;

		SoundEffect killedSound;
		SoundEffect zappedSound;
		SoundEffect shieldActiveSound;
		SoundEffect shotSound;

		/// <summary>
		/// Keeps Update idle, apart from the one-time level read, until TakeDamage lands a hit or
		/// DisableShield clears it.
		/// </summary>
		bool _waitingToStart = true;
		bool _isAlive = true;
		int _healthAmount;
		int _maximumHealth;

		float DamageTime;
		float DyingTime;
		/// <summary>
		/// Set when the dying timer runs out; IsBossDead reports it and Update stops early once it
		/// is set.
		/// </summary>
		bool _shouldRemove;

		public FrootProcessor(Level level, Vector2 position)
		{
			this.level = level;
			this.position = position;

			_healthAmount = MaxProcessorHealth;
			_maximumHealth = MaxProcessorHealth;
			waitTime = MaxWaitTime;

			LoadContent("BossD");
		}

		/// <summary>
		/// Builds asset paths from the sprite-set name under Sounds/ and Sprites/, starts the idle
		/// and shield animations, and derives the local hit box from the idle frame size.
		/// </summary>
		public void LoadContent(string spriteSet)
		{
			string loadSounds = "Sounds/" + spriteSet + "/";

			killedSound = Level.Content.Load<SoundEffect>(loadSounds + "ProcessorExplode");
			zappedSound = Level.Content.Load<SoundEffect>(loadSounds + "Shocked");
			shieldActiveSound = Level.Content.Load<SoundEffect>(loadSounds + "ShieldActive");
			shotSound = Level.Content.Load<SoundEffect>(loadSounds + "ZapperBall");

			spriteSet = "Sprites/" + spriteSet + "/";

			idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Idle"), MaxDyingFlashTime, true);
			zappedAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Zapped"), .05f, true);
			dyingAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Dying"), ShootingCooldownTime, false);
			Animation idleShieldAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Shield"), .03f, true);

			sprite.PlayAnimation(idleAnimation);
			spriteShield.PlayAnimation(idleShieldAnimation);

			// These results are discarded; ContentManager caches loaded assets, so later loads of
			// the same names reuse them.
			Level.Content.Load<Texture2D>("Tiles/Objects/ShieldComputer");
			Level.Content.Load<Texture2D>("Sprites/MonsterM/Idle");
			Level.Content.Load<Texture2D>("Sprites/MonsterM/Dying");
			Level.Content.Load<Texture2D>("Sprites/MonsterM/Run");
			Level.Content.Load<Texture2D>("Sprites/MonsterM/Zapped");

			// The box is 90% of the frame width and centred horizontally; its height is also 90%
			// of the frame width, and it sits on the frame's bottom edge. For a 200 x 250 frame:
			// width 180, left 10, height 180, top 70.
			int width = (int)(idleAnimation.FrameWidth * 0.9);
			int left = (idleAnimation.FrameWidth - width) / 2;

			int height = (int)(idleAnimation.FrameWidth * 0.9);
			int top = idleAnimation.FrameHeight - height;
			localBounds = new Rectangle(left, top, width, height);
		}


		public override Rectangle GetPosition()
		{
			return BoundingRectangle;
		}
		/// <summary>
		/// Ignored once dead or while the shield is up. A landed hit starts the fight, subtracts
		/// health, starts the 0.2 s hurt flash and shows a damage number 100 pixels above the boss.
		/// Health at or below zero switches to dying with a 10 s timer and starts the smoke. Reads
		/// enemySpawnPosition[0], so Update must have read the level first.
		/// </summary>
		public override void TakeDamage(int nHealthAmount, FaceDirection dir)
		{
			if (!_isAlive) return; // kill 'em once, don't keep killing 'em
			if (_shieldActive) return;

			_waitingToStart = false;

			_btakingDamage = true;
			_healthAmount -= nHealthAmount;
			DamageTime = MaxDamageWaitTime;

			// where to spawn the text ?

			Vector2 textSpawnPoint = position;
			textSpawnPoint.Y = textSpawnPoint.Y - 100;
			level.CreateDamageText(textSpawnPoint, nHealthAmount, false);

			if (_healthAmount <= 0)
			{
				SoundHelper.PlaySound(killedSound, this.Level.Player.Position, position);
				_isAlive = false;
				DyingTime = MaxDyingTime;

				SmokeTime = SmokingDelayTime;
			}
			else
			{
				SoundHelper.PlaySound(zappedSound, this.Level.Player.Position, position);
			}

			// Counts every landed hit, the killing one included.
			_damageTaken++;

			if (_damageTaken > MaxDamageTakenTime)
			{
				// When the shield-drop count equals 6, only the counter is reset and the shield
				// stays down.
				if (_shieldsThrownUp == (MaxSalvoDownShots+1)) // only throw up 5 shields, after that you're on your own
				{
					_damageTaken = 0;
					return;
				}

				// Raising the shield also spawns an enemy at the first spawn point facing left,
				// plus a hack card; only DisableShield drops the shield again.
				_shieldActive = true;

				SoundHelper.PlaySound(shieldActiveSound, this.Level.Player.Position, position);
				level.SpawnEnemy((int)enemySpawnPosition[0].X, (int)enemySpawnPosition[0].Y, FaceDirection.Left);
                level.SpawnHackCard((int)hackCardSpawnPosition.X, (int)hackCardSpawnPosition.Y);
				_damageTaken = 0;
			}
		}

		/// <summary>
		/// Reads the level positions on the first call only, before the idle and dead checks.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			if (!sweepedLevel)
			{
				enemySpawnPosition = level.GetEnemySpawnPositions();
				hackCardSpawnPosition = level.GetHackCardSpawnPosition();
				shotPositions = level.GetParticleCannonPositions();
				sweepedLevel = true;
			}

			if (_waitingToStart) return;
			if (_shouldRemove) return; // dead

			float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

			// The smoke runs through the dying period because this block comes before the dying
			// check that returns. Every 0.02 s the counter advances and picks one of fifteen
			// offsets around the boss; on the sixteenth puff it reaches the final branch, resets
			// to 0 and starts the cycle again. Subtracting flips the offset: (-30, 140) puts smoke
			// 30 pixels right of and 140 above the position.
			if (SmokeTime > 0)
			{
				SmokeTime = Math.Max(0.0f, SmokeTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

				if (SmokeTime <= 0)
				{
					SmokesMade++;

					if (SmokesMade == 1)
					{
						Level.CreateSmokeEffect(Position - new Vector2(-30, 140), 20, 20);
					}
					else if (SmokesMade == 14)
					{
						Level.CreateSmokeEffect(Position - new Vector2(0, 155), 20, 20);
					}
					else if (SmokesMade == 8)
					{
						Level.CreateSmokeEffect(Position - new Vector2(60, 40), 20, 20);
					}
					else if (SmokesMade == 13)
					{

						Level.CreateSmokeEffect(Position - new Vector2(60, 100), 20, 20);
					}
					else if (SmokesMade == 5)
					{
						Level.CreateSmokeEffect(Position - new Vector2(60, 100), 20, 20);
					}
					else if (SmokesMade == 15)
					{
						Level.CreateSmokeEffect(Position - new Vector2(20, 120), 20, 20);
					}
					else if (SmokesMade == 7)
					{
						Level.CreateSmokeEffect(Position - new Vector2(-10, 110), 20, 20);
					}
					else if (SmokesMade == 3)
					{
						Level.CreateSmokeEffect(Position - new Vector2(-20, 115), 20, 20);
					}
					else if (SmokesMade == 9)
					{
						Level.CreateSmokeEffect(Position - new Vector2(-60, 80), 20, 20);
					}
					else if (SmokesMade == 4)
					{
						Level.CreateSmokeEffect(Position - new Vector2(-30, 70), 20, 20);
					}
					else if (SmokesMade == 2)
					{
						level.CreateSmokeEffect(Position - new Vector2(0, 65), 20, 20);
					}
					else if (SmokesMade == 10)
					{
						Level.CreateSmokeEffect(Position - new Vector2(30, 75), 20, 20);
					}
					else if (SmokesMade == 12)
					{
						Level.CreateSmokeEffect(Position - new Vector2(60, 30), 20, 20);
					}
					else if (SmokesMade == 11)
					{
						Level.CreateSmokeEffect(Position - new Vector2(20, 40), 20, 20);
					}
					else if (SmokesMade == 6)
					{
						Level.CreateSmokeEffect(Position - new Vector2(-15, 20), 20, 20);
					}
					else
					{
						SmokesMade = 0;
						Level.CreateSmokeEffect(Position - new Vector2(-50, 25), 20, 20);
					}

					SmokeTime = SmokingDelayTime;
				}
			}

			// Ends the hurt flash after 0.2 s, so Draw falls back to the idle or dying animation.
			if (DamageTime > 0)
			{
				DamageTime = Math.Max(0.0f, DamageTime - elapsed);

				if (DamageTime <= 0)
				{
					_btakingDamage = false;
				}
			}

			// While dying, nothing below runs, so there are no spawns or shots; when this timer
			// reaches zero the boss is flagged for removal.
			if (DyingTime > 0)
			{
				DyingTime = Math.Max(0.0f, DyingTime - elapsed);

				if (DyingTime <= 0)
				{
					_shouldRemove = true;
				}

				return;
			}

			// start spawning enemies once below two thirds of health

			if (GetHealth() <= 0.66f)
			{
				// Counts enemies around the first spawn point shifted 15 pixels left, with a
				// second count returned in enemiesRight. While fewer than four are counted, the 15
				// s wait runs down. When it expires, one enemy may appear at the second spawn
				// point facing right and one at the third facing left, each only if its own count
				// is under two.
				int enemiesRight;
				int enemiesBelow = level.CountEnemiesBottom((int)enemySpawnPosition[0].X-15, (int)enemySpawnPosition[0].Y,out enemiesRight);

				if (enemiesBelow < 4)
				{
					waitTime = Math.Max(0.0f, waitTime - elapsed);

					if (waitTime <= 0)
					{
						waitTime = MaxWaitTime;
						if (enemiesBelow - enemiesRight < 2) // this is the reserved spot
						{
							level.SpawnEnemy((int)enemySpawnPosition[1].X+1, (int)enemySpawnPosition[1].Y,FaceDirection.Right);
						}
						if (enemiesRight < 2) // since there are only 3 enemies per side allow for a 4th (it gets removed in level)
						{
							level.SpawnEnemy((int)enemySpawnPosition[2].X, (int)enemySpawnPosition[2].Y,FaceDirection.Left);
						}					
					}
				}
			}

			// maximum of 2 shots at a time
			if (_shotsFired > _maxShotsFired)
			{ 
				// cooldown
				_shootingWaitTime = Math.Max(0.0f, _shootingWaitTime - elapsed);
				if (_shootingWaitTime <= 0)
				{
					_shotsFired = 0;
				}
			}
			else
			{
				// Aimed shots come in pairs from the middle cannon: each time the timer reaches
				// zero a shot fires, the first followed by a 0.08 s gap and the second by a 3 s
				// pause, after which the counter is back at 0. The timer starts at zero, so the
				// first pair fires on the first active Update.
				_shootingWaitTime = Math.Max(0.0f, _shootingWaitTime - elapsed);
				if (_shootingWaitTime <= 0)
				{
					_shotsFired++;

					// cooldown
					if (_shotsFired >= _maxShotsFired)
					{
						_shootingWaitTime = ShootingDelayTime; // reset the cooldown
						_shotsFired = 0;
					}
					else
					{
						_shootingWaitTime = ShootingCooldownTime; // reset the cooldown
					}


					// target where the player currently is
					if (_shotsFired == 1 && GetHealth() > 0.33f)
					{
						// Above 33% health only the first shot of a pair aims 30 pixels above the
						// player, and the second reuses that target. Below 40% the else branch
						// aims every shot, and between 33% and 40% both branches aim, so every
						// shot retargets.
						shotTargetPosition = this.Level.Player.Position-new Vector2(0,30);
					}
					else
					{
						if (GetHealth() < 0.40f) // in the last of the 3 phases, retarget on every shot
						{
							shotTargetPosition = this.Level.Player.Position-new Vector2(0,30);
						}
					}

					Vector2 origPosSlot = shotPositions[1];

					origPosSlot.Y = origPosSlot.Y + 20; // adjust to more properly reflect where the cannon should shoot from

					SoundHelper.PlaySound(shotSound, this.Level.Player.Position, origPosSlot);
					this.Level.CreateBossProjectileParticleBall(origPosSlot, shotTargetPosition, ProjectileDamage);
				}
			}

			// do a salvo of shots

			if (GetHealth() <= 0.40f)
			{
				// The salvo timer starts at zero, so the first salvo fires as soon as health is at
				// or below 40%, then every 4 s.
				_shootingDownWaitTime = Math.Max(0.0f, _shootingDownWaitTime - elapsed);
				if (_shootingDownWaitTime <= 0)
				{
					_shootingDownWaitTime = ShootingDownDelayTime; // reset the cooldown

					Vector2 origPosSlot = shotPositions[0];
					Vector2 origPosSlot2 = shotPositions[2];

					origPosSlot.Y = origPosSlot.Y + 20; // adjust to more properly reflect where the cannon should shoot from
					origPosSlot2.Y = origPosSlot2.Y + 20; // adjust to more properly reflect where the cannon should shoot from

					// Each outer cannon fires five balls at points 300 pixels below it, starting
					// 400 pixels to its left and stepping 200 right per ball, giving X offsets of
					// -400, -200, 0, 200 and 400 from that cannon.
					Vector2 projectileTargetPosFromLeft = origPosSlot + new Vector2(-400, 300);
					Vector2 projectileTargetPosFromRight = origPosSlot2 + new Vector2(-400, 300);

					// Three overlapping plays per cannon, differing only in the last argument.
					SoundHelper.PlaySound(shotSound, this.Level.Player.Position, origPosSlot);
					SoundHelper.PlaySound(shotSound, this.Level.Player.Position, origPosSlot, -.100f);
					SoundHelper.PlaySound(shotSound, this.Level.Player.Position, origPosSlot, MaxDyingFlashTime);

					SoundHelper.PlaySound(shotSound, this.Level.Player.Position, origPosSlot2);
					SoundHelper.PlaySound(shotSound, this.Level.Player.Position, origPosSlot2, MaxDyingFlashTime);
					SoundHelper.PlaySound(shotSound, this.Level.Player.Position, origPosSlot2, -.100f);

					for (int nSalvoCount = 0; nSalvoCount < MaxSalvoDownShots; nSalvoCount++)
					{
						this.Level.CreateBossProjectileParticleBall(origPosSlot, projectileTargetPosFromLeft, ProjectileDamage);
						this.Level.CreateBossProjectileParticleBall(origPosSlot2, projectileTargetPosFromRight, ProjectileDamage);

						projectileTargetPosFromLeft.X = projectileTargetPosFromLeft.X + 200;
						projectileTargetPosFromRight.X = projectileTargetPosFromRight.X + 200;
					}
				}
			}
		}

		/// <summary>
		/// Draws only when the position lies within the camera view widened by one frame on each
		/// side, with the lower bounds clamped at 0. The hurt animation takes priority over dying,
		/// and dying over idle; the shield overlay is drawn on top while the shield is up.
		/// </summary>
		public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			float cameraXAxis = this.level.cameraPositionXAxis - idleAnimation.FrameWidth;
			float cameraYAxis = this.level.cameraPositionYAxis - idleAnimation.FrameHeight;

			if (cameraXAxis < 0) cameraXAxis = 0;

			if (cameraYAxis < 0) cameraYAxis = 0;

			float cameraMaxX = this.level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width + idleAnimation.FrameWidth;
			float cameraMaxY = this.level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height + idleAnimation.FrameHeight;

			if (position.X >= cameraXAxis && position.X <= cameraMaxX && position.Y >= cameraYAxis && position.Y <= cameraMaxY) // only draw what we can see
			{
				if (_btakingDamage)
				{
					sprite.PlayAnimation(zappedAnimation);
				}
				else
				{
					if (!_isAlive)
					{
						sprite.PlayAnimation(dyingAnimation);
					}
					else
					{
						sprite.PlayAnimation(idleAnimation);
					}
				}

				sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);

				if (_shieldActive)
				{
					spriteShield.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);
				}
			}
		}

		public override int GetMeleeDamage()
		{
			return 600;
		}

		/// <summary>
		/// Current health as a fraction of maximum; health is not clamped, so this can drop below
		/// zero after the killing hit.
		/// </summary>
		public override float GetHealth()
		{
			return (float)_healthAmount / (float)_maximumHealth;
		}

		public override int GetBossXP()
		{
			return _BossXP;
		}
		
		/// <summary>
		/// Drops the shield, counts the drop towards the six-drop limit in TakeDamage, and starts
		/// the fight if it has not started yet.
		/// </summary>
		public override void DisableShield()
		{
			_shieldActive = false;
			_shieldsThrownUp++;
			_waitingToStart = false;
		}
	}
}
