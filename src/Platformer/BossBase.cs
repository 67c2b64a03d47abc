/*
 * Abstract base for bosses that leaves updating, drawing, position, sprite, melee damage, health,
 * death and experience to each subclass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    public abstract class BossBase : IBoss
    {
        public abstract void Update(GameTime gameTime);
        public abstract void Draw(GameTime gameTime, SpriteBatch spriteBatch);
        public abstract Rectangle GetPosition();
        public abstract AnimationPlayer GetBossSprite();
        public abstract int GetMeleeDamage();
        public abstract float GetHealth();
        public abstract void TakeDamage(int nHealthAmount, FaceDirection dir);
        public abstract bool IsBossDead();
        public abstract int GetBossXP();
        /// <summary>
        /// Does nothing by default, so callers may invoke it on any boss; only subclasses that
        /// override it react.
        /// </summary>
        public virtual void DisableShield() { }
    }
}
