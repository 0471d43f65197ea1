// Stands in for Google Play Games services (Xamarin.GooglePlayServices.Games): connecting signs the player in; what is sent and shown is printed.
using System;
using Android.Content;

namespace Android.Gms.Games
{
    public class GamesClient
    {
        public GamesClient(Context context) { }

        public bool IsConnected { get; private set; }

        public void Connect()
        {
            IsConnected = true;
            Console.WriteLine("Play Games: signed in");
        }

        public void Disconnect()
        {
            IsConnected = false;
            Console.WriteLine("Play Games: disconnected");
        }

        public void UnlockAchievement(string achievementId)
        {
            Console.WriteLine("Play Games: achievement unlocked " + achievementId);
        }

        public void SubmitScore(string leaderboardId, long score)
        {
            Console.WriteLine("Play Games: score " + score + " submitted to " + leaderboardId);
        }

        public void ShowAchievements()
        {
            Console.WriteLine("Play Games: achievements screen");
        }

        public void ShowLeaderboard(string leaderboardId)
        {
            Console.WriteLine("Play Games: leaderboard screen " + leaderboardId);
        }
    }
}
