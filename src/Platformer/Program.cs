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
