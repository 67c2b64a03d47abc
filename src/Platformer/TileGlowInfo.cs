/*
 * Pairs a texture with the colour it is tinted when drawn as a glow.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    class TileGlowInfo
    {
        public Texture2D glowingTexture;
        public Color glowColor;

        public TileGlowInfo(Texture2D texture, Color color)
        {
            glowingTexture = texture;
            glowColor = color;
        }
    }
}
