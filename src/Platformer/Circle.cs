/*
 * A circle used for overlap tests against axis-aligned rectangles, for example the bounding circle
 * of a coin.
 */
using Microsoft.Xna.Framework;

namespace Platformer
{
    struct Circle
    {
        public Vector2 Center;
        public float Radius;

        public Circle(Vector2 position, float radius)
        {
            Center = position;
            Radius = radius;
        }

        // Determines if a circle intersects a rectangle.
        public bool Intersects(Rectangle rectangle)
        {
            // Clamping the centre into the rectangle gives the nearest point of the rectangle; a
            // centre inside it maps to itself, which gives a distance of zero.
            Vector2 v = new Vector2(MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right),
                              MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom));

            // Get the separation vector.
            Vector2 d = Center - v;

            float distanceSquared = d.LengthSquared();

            // Comparing squared lengths avoids a square root; the strict less-than means a circle
            // that only touches an edge does not count.
            return distanceSquared < (Radius * Radius);
        }
    }
}
