/*
 * Moves an animated zapper ball back and forth along one axis. Each Update probes one tile near
 * its leading edge. On an impassable or platform tile it stops, waits a quarter second, then
 * reverses. Speed is 240 pixels per second scaled by frame time, and the texture is chosen by
 * zapper type. Draw culls against the camera with a one-frame margin and, in editor mode, tints
 * the ball by axis.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Platformer
{
	class ZapperTile
	{
		private const float MaxWaitTime = 0.25f;
		private const float MoveSpeed = 240.0f;

		/// <summary>
		/// LoadContent, run from the constructor, starts the animation that Draw depends on.
		/// </summary>
		private AnimationPlayer sprite;
        private Animation zapperAnimation;
		private Vector2 origin;

		private Level level;
      
		private Vector2 position;
        private Vector2 velocity;

        private ZapperTileDirection direction = ZapperTileDirection.Vertical;
		private Rectangle localBounds;
        private float waitTime;
        /// <summary>
        /// Sign of motion along the current axis, +1 or -1. It flips only when a wait ends.
        /// </summary>
        private int directionVector = 1;
        private ZapperTypeEnum zapperType;

		public Level Level
		{
			get { return level; }
		}


		 public Vector2 Position
        {
            get { return position; }
        }

        public Vector2 Velocity
        {
            get { return velocity; }
        }

		 public Rectangle BoundingRectangle
        {
            get
            {
                // Position is the sprite centre, because origin is half a frame, so the rectangle
                // covers the whole frame centred on it.
                int left = (int)Math.Round(Position.X - origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public ZapperTileDirection Direction
        {
            get { return this.direction; }
            set
            {
                direction = value;
            }
        }

        public ZapperTypeEnum ZapperType
        {
            get { return zapperType; }
        }

        public ZapperTile(Level level, Vector2 position, ZapperTypeEnum type, ZapperTileDirection direction)
		{
			this.level = level;
            this.position = position;
            this.direction = direction;
            this.zapperType = type;

            LoadContent();
		}

        public void LoadContent()
		{
            // The type name is appended to the base path. Any other type value loads the bare base
            // name.
            string fileName = "Tiles/Objects/ZapperBall";

            if (zapperType == ZapperTypeEnum.Light)
                fileName += "Light";
            else if (zapperType == ZapperTypeEnum.Medium)
                fileName += "Medium";
            else if (zapperType == ZapperTypeEnum.Heavy)
                fileName += "Heavy";

            zapperAnimation = new Animation(Level.Content.Load<Texture2D>(fileName), 0.1f, true);

            // Play the animation in place.
            sprite.PlayAnimation(zapperAnimation);

            // Calculate bounds within texture size.         
            origin = new Vector2(zapperAnimation.FrameWidth / 2.0f, zapperAnimation.FrameHeight / 2.0f);
            localBounds = new Rectangle(0, 0, zapperAnimation.FrameWidth, zapperAnimation.FrameHeight);     
		}

		public void Update(GameTime gameTime)
		{
            // the Time in seconds elapsed since the previous Update.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Sets the probe point. For example, with a 32x32 frame at (100, 200): moving up
            // probes (84, 168); moving down probes (84, 200), the centre row; moving left probes
            // (84, 168); moving right probes (116, 168). Horizontal probes therefore sit half a
            // frame above the sprite's top edge.
            float y = Position.Y - this.localBounds.Height;
            float x = Position.X - (this.localBounds.Width / 2);

            if (direction == ZapperTileDirection.Vertical && directionVector > 0)
                y += this.localBounds.Height;
            else if (direction == ZapperTileDirection.Horizontal && directionVector > 0)
                x += this.localBounds.Width;

            // Integer division maps the probe point to tile indices. The (int) cast truncates
            // toward zero.
            int tileX = ((int)x) / Tile.Width;
            int tileY = ((int)y) / Tile.Height;

            // While waiting, position is not changed, and velocity keeps the zero set on the
            // blocking frame.
            if (waitTime > 0)
            {
                // Wait for some amount of time.
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                if (waitTime <= 0.0f)
                {
                    // Change direction after waiting.
                    directionVector = -directionVector;
                }
            }
            else
            {
                // handle collision with terrain
                if (level.GetCollision(tileX, tileY) == TileCollision.Impassable || level.GetCollision(tileX, tileY) == TileCollision.Platform)
                {
                    this.velocity = new Vector2(0.0f, 0.0f);
                    waitTime = MaxWaitTime;
                }
                else
                {
                    if (this.direction == ZapperTileDirection.Horizontal)
                        this.velocity = new Vector2(directionVector * MoveSpeed * elapsed, 0.0f);
                    else
                        this.velocity = new Vector2(0.0f, directionVector * MoveSpeed * elapsed);

                    // Apply velocity.
                    position += velocity;
                }
            }
		}

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The culling margin is one frame on every side, measured from the centre Position.
            // Left and top are clamped at zero.
            float topSideOfScreen = level.cameraPositionYAxis - this.zapperAnimation.FrameHeight;
            float leftSideOfScreen = level.cameraPositionXAxis - this.zapperAnimation.FrameWidth;

            if (leftSideOfScreen < 0)
                leftSideOfScreen = 0;

            if (topSideOfScreen < 0)
                topSideOfScreen = 0;

            float bottomSideOfScreen = level.cameraPositionYAxis + spriteBatch.GraphicsDevice.Viewport.Height + this.zapperAnimation.FrameHeight;
            float rightSideOfScreen = level.cameraPositionXAxis + spriteBatch.GraphicsDevice.Viewport.Width + this.zapperAnimation.FrameWidth;

            if (this.Position.X >= leftSideOfScreen && this.Position.X <= rightSideOfScreen && this.Position.Y >= topSideOfScreen && this.Position.Y <= bottomSideOfScreen)
            {
                Color spriteColor = Color.White;

                // In editor mode the tint is green for horizontal and red for any other direction.
                if (level.IsInEditorMode)
                {
                    if (this.Direction == ZapperTileDirection.Horizontal)
                        spriteColor = Color.Green;
                    else
                        spriteColor = Color.Red;
                }

                sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, spriteColor);
            }
        }


        public enum ZapperTileDirection
        {
            Horizontal = 1,
            Vertical = 2
        }

        public enum ZapperTypeEnum
        {
            Light = 1,
            Medium = 2,
            Heavy = 3
        }
    }
}
