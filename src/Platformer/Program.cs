using System;
using System.Diagnostics;

namespace Platformer
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (Debugger.IsAttached)
            {
                using (PlatformerGame game = new PlatformerGame())
                {
                    game.Run();
                }
            }
            else
            {
                try
                {
                    using (PlatformerGame game = new PlatformerGame())
                    {
                        game.Run();
                    }
                }
                catch (Exception e)
                {
                    PlatformerGame.GamerServices.Game.Components?.Clear();
                    //Declare the exception parameter so we can debug it, else it can't be called externally
                    CrashDebugGame.exception = e;
                    //MonoGame deletes the crashed game's GL context in the next game's loop, once SDL is restarted,
                    //which crashes; delete it now, while SDL is shut down and the deletion does nothing
                    typeof(Microsoft.Xna.Framework.Graphics.GraphicsDevice).GetMethod("DisposeContexts", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
                    //Create the crash screen and open it
                    using (CrashDebugGame crash = new CrashDebugGame())
                    {
                        crash.Run();
                    }
                }
            }
        }
    }
}
