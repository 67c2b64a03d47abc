/*
 * Sets what every boss exposes: per-frame update and draw, bounding rectangle and sprite, melee
 * damage, health, damage intake, a removal check, XP and shield disabling.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    interface IBoss
    {
        void Update(GameTime gameTime);

        void Draw(GameTime gameTime, SpriteBatch spriteBatch);

        Rectangle GetPosition();
        AnimationPlayer GetBossSprite();
        int GetMeleeDamage();

        float GetHealth();

        void TakeDamage(int nHealthAmount, FaceDirection dir);

        bool IsBossDead();

        int GetBossXP();

        void DisableShield();
    }
}
