/*
 * Holds one map cell's texture, collision kind, tint, texture name and list of surroundings, plus
 * the cell size in pixels; the shorter constructors fill in a white tint, an empty name and no
 * surroundings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
	struct Tile
	{
		public Texture2D Texture;
		public TileCollision Collision;

		public const int Width = 40;
		public const int Height = 32;

		public static readonly Vector2 Size = new Vector2(Width, Height);

		// constructor for blocks
		public Tile(Texture2D texture, TileCollision collision)
			: this(texture, collision, Color.White,string.Empty,null)
		{
		}

		// constructor for background elements
		public Tile(Texture2D texture, TileCollision collision, Color tlColor)
			: this(texture, collision, tlColor, string.Empty,null)
		{
		}

		public Color TileColor;
		public string TextureName;
		public System.Collections.Generic.List<TileSurroundings> Surround;

		public Tile(Texture2D texture, TileCollision collision, Color tlColor, string name, System.Collections.Generic.List<TileSurroundings> surround)
		{
			Texture = texture;
			Collision = collision;
			TileColor = tlColor;
			TextureName = name;
			Surround = surround;
		}

		/// <summary>
		/// Half the tile width, 20 pixels.
		/// </summary>
		public const int Center = Width / 2;

	}
}
