/*
 * Holds one particle's state as a value-type record, with timing, positions, motion, scale,
 * colours, texture and size; a copy is separate, so changes must be stored back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
	public struct ParticleData
    {
        public float BirthTime;
        public float MaxAge;
        public Vector2 OrginalPosition;
        public Vector2 Accelaration;
        public Vector2 Direction;
        public Vector2 Position;
        public float Scaling;
        public Color ModColor, OriginalColor;
        public Texture2D texture;
        public float ParticleSize;
    }
}
