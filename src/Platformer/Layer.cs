using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Platformer
{
    /// <summary>
    /// Stores the textures which comprise a background or foreground layer.
    /// </summary>
    class Layer
    {
        #region Properties
        /// <summary>
        /// There are always three textures of equal width. Draw uses the first one's width for all
        /// of them.
        /// </summary>
        public Texture2D[] Textures { get; private set; }
        public float ScrollRate { get; private set; }

        //We will only ever have one foreground layer that scrolls vertically
        public float VerticalScrollRate { get; private set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Loads a background or foreground layer.
        /// </summary>
        /// <param name="content">The content manager to use to load the texture.</param>
        /// <param name="basePath">The base texture for the layer. The final
        /// texture names will have "_0", "_1", and "_2" appended to them.</param>
        /// <param name="scrollRate">The parallax scrolling rate for the layer. 1 is
        /// normal scrolling, 0 is a layer that doesn't move at all.</param>
        public Layer(ContentManager content, string basePath, float scrollRate, float verticalScrollRate)
        {
            //Assumes each layer is comprised of 3 tiles: Left, Center, and Right.
            Textures = new Texture2D[3];
            // The assets must exist as basePath_0, basePath_1 and basePath_2, e.g.
            // "Backgrounds/LayerPass0_2".
            for (int i = 0; i < 3; i++)
                Textures[i] = content.Load<Texture2D>(basePath + "_" + i);

            ScrollRate = scrollRate;
            VerticalScrollRate = verticalScrollRate;
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Draw the layer.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch to use to draw.</param>
        /// <param name="cameraPositionX">The camera's position, which is used to calculate
        /// the scroll effect.</param>
        public void Draw(SpriteBatch spriteBatch, float cameraPositionX, float cameraPositionY)
        {
            //Assume each segment is the same width.
            int segmentWidth = Textures[0].Width;

            //Calculate which segments to draw and how much to offset them.
            float scroll = cameraPositionX * ScrollRate;

            // All layers built by Level pass a vertical rate of 0, so vOffset is 0 and the layers
            // never move vertically.
            float vScroll = cameraPositionY * VerticalScrollRate;

            // With a segment width of 800 and scroll 1000: leftSegment is 1, rightSegment is 2,
            // and the offset is (1.25 - 1) * -800 = -200. Segment 1 is drawn at x -200 and segment
            // 2 at x 600.
            int leftSegment = (int)Math.Floor(scroll / segmentWidth);
            int rightSegment = leftSegment + 1;
            // The offset always lies in (-segmentWidth, 0]. Two segments therefore cover the
            // screen only when it is no wider than one segment.
            scroll = (scroll / segmentWidth - leftSegment) * -segmentWidth;

            //Draw the segments.
            spriteBatch.Draw(Textures[leftSegment % Textures.Length], new Vector2(scroll, vScroll), Color.White);

            // The modulo repeats the three segments, so indices 3, 4, 5 reuse textures 0, 1, 2.
            spriteBatch.Draw(Textures[rightSegment % Textures.Length], new Vector2(scroll + segmentWidth, vScroll), Color.White);

        }
        #endregion
    }
}
