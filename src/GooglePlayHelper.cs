using Android.App;
using Android.Content;
using Android.Gms.Analytics;
using Android.Gms.Games;

namespace OCD
{
    /// <summary>
    /// The game's link to Google Play Games (sign-in, achievements, leaderboards) and to Google
    /// Analytics. Every Play Games call is ignored while the player is not signed in; callers
    /// check signedIn first and offer SignIn instead.
    /// </summary>
    public class GooglePlayHelper
    {
        /// <summary>
        /// Request code of the sign-in screen, whose answer comes back through OnActivityResult.
        /// </summary>
        const int RC_SIGN_IN = 9001;

        Activity activity;
        GoogleAnalytics analytics;
        GamesClient client;

        /// <summary>
        /// Null when analytics could not be started; every user checks for that.
        /// </summary>
        public Tracker tracker;

        public GooglePlayHelper(Activity activity, GoogleAnalytics analytics)
        {
            this.activity = activity;
            this.analytics = analytics;
        }

        public bool signedIn
        {
            get { return client != null && client.IsConnected; }
        }

        /// <summary>
        /// Builds the Play Games client and the analytics tracker. It runs before the saves are
        /// read, so signing in is left to Reconnect.
        /// </summary>
        public void Initialize()
        {
            client = new GamesClient(activity);
            if (analytics != null)
            {
                tracker = analytics.NewTracker("YOUR_ANALYTICS_TRACKING_ID");
            }
        }

        /// <summary>
        /// Signs in once the game has read the saves, and again when the activity starts after
        /// Stop, unless the player cancelled sign-in.
        /// </summary>
        public void Reconnect()
        {
            if (client != null && !client.IsConnected && !SaveComponent.loginCancelled)
            {
                client.Connect();
            }
        }

        public void Stop()
        {
            if (client != null && client.IsConnected)
            {
                client.Disconnect();
            }
        }

        /// <summary>
        /// Takes the answer of the sign-in screen. A cancelled sign-in is remembered, so the game
        /// stops signing in by itself until the player asks to.
        /// </summary>
        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != RC_SIGN_IN)
                return;

            if (resultCode == Result.Ok)
            {
                client.Connect();
            }
            else
            {
                SaveComponent.loginCancelled = true;
                SaveComponent.SaveSoundOptions();
            }
        }

        /// <summary>
        /// The player asked to sign in, which also lifts an earlier cancel.
        /// </summary>
        public void SignIn()
        {
            if (SaveComponent.loginCancelled)
            {
                SaveComponent.loginCancelled = false;
                SaveComponent.SaveSoundOptions();
            }
            client.Connect();
        }

        public void ShowAchievements()
        {
            if (signedIn)
            {
                client.ShowAchievements();
            }
        }

        public void ShowLeaderBoardIntentForLeaderboard(string leaderboardId)
        {
            if (signedIn)
            {
                client.ShowLeaderboard(leaderboardId);
            }
        }

        /// <summary>
        /// The score is the stage time in whole milliseconds.
        /// </summary>
        public void SubmitScore(string leaderboardId, long score)
        {
            if (signedIn)
            {
                client.SubmitScore(leaderboardId, score);
            }
        }

        public void UnlockAchievement(string achievementId)
        {
            if (signedIn)
            {
                client.UnlockAchievement(achievementId);
            }
        }
    }
}
