// Stands in for Android starting the app: the launcher creates MainActivity and drives its lifecycle.
using System;
using System.IO;

namespace OCD
{
    static class Program
    {
        static void Main()
        {
            // The game opens its songs by paths relative to its own folder, as Android does its assets.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            MainActivity activity = new MainActivity();
            // OnCreate ends in game.Run(), which on the desktop returns when the game ends.
            activity.PerformCreate(null);
            activity.PerformStop();
            activity.PerformDestroy();
        }
    }
}
