/*
 * Names four screen states: turning on, active, turning off and hidden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Platformer
{
    public enum ScreenState
    {
        TransitionOn, Active, TransitionOff, Hidden
    }
}
