using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// An item bought in the shop, flying from the player to its place on the HUD.
    /// Positions are in screen space. The item is no longer alive once it arrives.
    /// </summary>
    class SoldItem
    {
        #region Fields

        /// <summary>
        /// Seconds from start to HUD. This also sets how fast the item shrinks.
        /// </summary>
        private const float MaxFlightTime = 1.0f;
        private const float StartScale = 1.5f;
        private const float EndScale = 1.0f;

        Level level;
        Texture2D texture;
        Vector2 origin;

        Vector2 startPosition;
        Vector2 endPosition;
        Vector2 position;
        float scale = StartScale;

        float flightTime;
        bool _isAlive;

        #endregion

        #region Properties

        public Level Level
        {
            get { return level; }
        }

        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// False once the item has reached the HUD.
        /// </summary>
        public bool IsAlive
        {
            get { return _isAlive; }
        }

        #endregion

        #region Initialization

        /// <param name="startPosition">Where the item starts, in screen space.</param>
        /// <param name="endPosition">Where the item ends, in screen space.</param>
        /// <param name="item">The shop tile the item was bought at.</param>
        public SoldItem(Level level, Vector2 startPosition, Vector2 endPosition, TileCollision item)
        {
            this.level = level;
            this.startPosition = startPosition;
            this.endPosition = endPosition;
            this.position = startPosition;

            _isAlive = true;

            texture = Level.Content.Load<Texture2D>(GetTextureName(item));
            // Centred origin, so position marks the sprite's centre and scaling keeps it centred.
            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
        }

        /// <summary>
        /// The HUD icon of each shop item.
        /// </summary>
        private static string GetTextureName(TileCollision item)
        {
            switch (item)
            {
                case TileCollision.ShopInjector:
                    return "Sprites/AutoInjector";
                case TileCollision.ShopArmor:
                    return "Sprites/Armour";
                case TileCollision.ShopBlaster:
                    return "Sprites/blaster";
                case TileCollision.ShopHealth:
                // Any other tile falls back to the health pack icon.
                default:
                    return "Sprites/Healthpack";
            }
        }

        #endregion

        #region Update and Draw

        public void Update(GameTime gameTime)
        {
            if (!_isAlive)
                return;

            // Clamped, so the amount never passes 1 and the item ends exactly at endPosition.
            flightTime = Math.Min(MaxFlightTime, flightTime + (float)gameTime.ElapsedGameTime.TotalSeconds);

            // Ease in and out along the way
            float amount = flightTime / MaxFlightTime;
            // Example: at 0.5 s SmoothStep gives 0.5, so the item is halfway at scale 1.25.
            amount = MathHelper.SmoothStep(0.0f, 1.0f, amount);

            position = Vector2.Lerp(startPosition, endPosition, amount);
            scale = MathHelper.Lerp(StartScale, EndScale, amount);

            // From this update on, Draw no longer draws the item.
            if (flightTime >= MaxFlightTime)
                _isAlive = false;
        }

        /// <summary>
        /// Draws the item; the sprite batch must already have begun.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (!_isAlive)
                return;

            spriteBatch.Draw(texture, position, null, Color.White, 0.0f, origin, scale, SpriteEffects.None, 0.0f);
        }

        #endregion
    }
}
