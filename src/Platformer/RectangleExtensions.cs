using System;

using Microsoft.Xna.Framework;

namespace Platformer {
    /// <summary>
    /// Helper methods added to XNAs rectangle class to help with intersection detection, specifically with moving
    /// objects.
    /// </summary>
    public static class RectangleExtensions
    {
        /// <summary>
        /// This method determines the intersection depth between the bounding rectangles of 
        /// rectA and rectB.
        /// </summary>
        /// <param name="rectA">A bounding rectangle to test for intersection.</param>
        /// <param name="rectB">A bounding rectangle to test for intersection.</param>
        /// <returns>The intersection depth of the bounding rectangles or Vector2 zero if there is no intersection.</returns>
        public static Vector2 GetIntersectionDepth(this Rectangle rectA, Rectangle rectB)
        {
            // Calculate half sizes.
            float halfWidthA = rectA.Width / 2.0f;
            float halfHeightA = rectA.Height / 2.0f;
            float halfWidthB = rectB.Width / 2.0f;
            float halfHeightB = rectB.Height / 2.0f;

            // Calculate centers.
            Vector2 centerA = new Vector2(rectA.Left + halfWidthA, rectA.Top + halfHeightA);
            // Half sizes stay float, so odd widths keep their half pixel in the centre.
            Vector2 centerB = new Vector2(rectB.Left + halfWidthB, rectB.Top + halfHeightB);

            // Calculate current and minimum-non-intersecting distances between centers.
            float distanceX = centerA.X - centerB.X;
            float distanceY = centerA.Y - centerB.Y;
            float minDistanceX = halfWidthA + halfWidthB;
            // Centres exactly this far apart are only touching, and the check treats that as no
            // intersection.
            float minDistanceY = halfHeightA + halfHeightB;

            // If we are not intersecting at all, return (0, 0).
            if (Math.Abs(distanceX) >= minDistanceX || Math.Abs(distanceY) >= minDistanceY)
                return Vector2.Zero;

            // Calculate and return intersection depths.
            float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
            // The sign points A away from B. For A = (0,0,10,10) and B = (8,0,10,10), centres 5
            // and 13 give distanceX -8 and depthX = -10 + 8 = -2, so moving A 2 left separates
            // them.
            float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;
            return new Vector2(depthX, depthY);
        }

        /// <summary>
        /// Gets the center of a rectangle's bottom side.
        /// </summary>
        /// <param name="rect">The rectangle to get its bottom side's center.</param>
        /// <returns>The bottom center.</returns>
        public static Vector2 GetBottomCenter(this Rectangle rect)
        {
            // Float division keeps odd widths exact: X 0 and Width 5 give 2.5.
            return new Vector2(rect.X + rect.Width / 2.0f, rect.Bottom);
        }

    }
}
