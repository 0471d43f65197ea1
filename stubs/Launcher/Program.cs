// Stands in for Android starting the app: the launcher creates MainActivity and drives its lifecycle.
namespace OCD
{
    static class Program
    {
        static void Main()
        {
            MainActivity activity = new MainActivity();
            // OnCreate ends in game.Run(), which on the desktop returns when the game ends.
            activity.PerformCreate(null);
            activity.PerformStop();
            activity.PerformDestroy();
        }
    }
}
