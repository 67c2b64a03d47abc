/*
 * Names nine neighbour cases, from All as 0 to RightBottom as 8.
 */
namespace Platformer
{
    enum TileSurroundings
    {
        All = 0, Left, Right, Top, Bottom, LeftTop, RightTop, LeftBottom, RightBottom
    }
}
