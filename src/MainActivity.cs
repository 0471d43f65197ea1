/*
 * Android entry activity that hosts the game and wires it to platform services. OnCreate registers
 * this activity for audio focus changes, starts the in-app billing connection, gets analytics,
 * builds the Google Play helper, creates the game and puts its view on screen, sets up
 * interstitial ads unless the premium pack is owned, and runs the game. Static fields share audio,
 * purchase and ad state with game code such as SaveComponent and AudioManagerClass. The start,
 * stop and destroy handlers reconnect and release the helper, analytics tracking and billing
 * connection in step with the activity's lifecycle.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Net;
using Android.Telephony;
using Android.Gms.Analytics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

using Xamarin.InAppBilling;
using Com.Appodeal.Ads;

namespace OCD {
    /// <summary>
    /// Listed configuration changes are handled by the running activity, not by recreating it, so
    /// the game survives rotation and keyboard changes; SingleTop reuses the instance already on
    /// top.
    /// </summary>
    [Activity(Label = "Collect or Die",
        MainLauncher = true,
        HardwareAccelerated = false,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden,
        ScreenOrientation = ScreenOrientation.Landscape,
        LaunchMode = LaunchMode.SingleTop,
        AlwaysRetainTaskState = true)]
    public class MainActivity : AndroidGameActivity, AudioManager.IOnAudioFocusChangeListener, IInterstitialCallbacks {
        public GooglePlayHelper helper;
        public GoogleAnalytics analytics;

        public static AudioManager audioMan;
        public static AudioManager.IOnAudioFocusChangeListener focusChangeListener;
        public static bool musicWasChanged;
        public static bool isCustomMusicPlaying = false;
        public static ConnectivityManager connectivityManager;

        /// <summary>
        /// hasPurchased is set only by UpdatePurchasedItems and, once true, stays true for the
        /// process.
        /// </summary>
        public static bool hasPurchased;
        public static InAppBillingServiceConnection billingConnection;
        public static bool iAPwasBought;
        PublicKeyBuilder keyBuilder;
        public static IList<Product> products;

        public static Activity adActivity;

        /// <summary>
        /// The same product id is used to query inventory and to recognise a bought premium pack.
        /// </summary>
        readonly string premiumPackProductID = "collectordiepremium";

        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);

            // Both statics must be set before RequestAudioResources is called, since that static
            // method uses them.
            focusChangeListener = this;
            audioMan = (AudioManager)GetSystemService(Context.AudioService);

            keyBuilder = new PublicKeyBuilder();
            // Any exception while creating or connecting billing is caught and ignored, so the
            // game still starts without it.
            try {
                billingConnection = new InAppBillingServiceConnection(this, keyBuilder.CreateKey(2, 1, 0, 3));
                // On connection the error handlers show a toast; inventory is queried and awaited
                // before owned purchases are checked.
                billingConnection.OnConnected += async () => {
                    billingConnection.BillingHandler.OnProductPurchasedError += (responseCode, sku) => {
                        // Show Error Purchasing Item
                        Toast.MakeText(this, "Error Purchasing Item: " + sku, ToastLength.Short).Show();
                    };
                    billingConnection.BillingHandler.InAppBillingProcesingError += (message) => {
                        // Show Processing Error
                        Toast.MakeText(this, "Processing Error: " + message, ToastLength.Short).Show();
                    };
                    await GetInventory();
                    UpdatePurchasedItems();
                };
                billingConnection.Connect();
            }
            catch { }

            try {
                analytics = GoogleAnalytics.GetInstance(this);
            }
            catch { }
            // Runs after analytics is fetched because the helper is built with it, and before the
            // game because the game is built with the helper.
            InitializeServices();

            GameStateManagementGame game = new GameStateManagementGame(helper);
            SetContentView((View)game.Services.GetService(typeof(View)));

            connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            // Ads are set up only if no purchase is known at this point in OnCreate.
            if (!hasPurchased) {
                string appKey = "YOUR_APPODEAL_APP_KEY";
                Appodeal.Initialize(this, appKey, Appodeal.Interstitial);
                Appodeal.SetInterstitialCallbacks(this);
            }

            // Stored statically so other code can reach the activity.
            adActivity = this;
            game.Run();
        }

        /// <summary>
        /// A granted request lets the game's music play. A failed request marks another app's music
        /// as playing. A delayed result leaves both flags unchanged. onStart false also sets
        /// AudioManagerClass.restartSong, so its Update turns the game music back on.
        /// </summary>
        public static void RequestAudioResources(bool onStart) {
            // Passing the static listener routes later focus changes to OnAudioFocusChange.
            AudioFocusRequest requestAudio = audioMan.RequestAudioFocus(focusChangeListener, Stream.Music, AudioFocus.Gain);
            if (requestAudio == AudioFocusRequest.Granted) {
                isCustomMusicPlaying = false;
                if (onStart == false) {
                    AudioManagerClass.restartSong = true;
                }
            }
            else if (requestAudio == AudioFocusRequest.Failed) {
                isCustomMusicPlaying = true;
            }
        }

        public void OnAudioFocusChange(AudioFocus focusChange) {
            // Android's gain values are positive and its loss values, transient ones included, are
            // negative; zero leaves the flag as it is.
            if (focusChange > 0) {
                isCustomMusicPlaying = false;
            }
            else if (focusChange < 0) {
                isCustomMusicPlaying = true;
            }
        }

        public void InitializeServices() {
            helper = new GooglePlayHelper(this, analytics);
            helper.Initialize();

        }

        protected override void OnStart() {
            base.OnStart();

            if (helper != null) {
                helper.Reconnect();
                if (helper.tracker != null) {
                    analytics.ReportActivityStart(this);
                }
            }

            if (audioMan != null) {
                if (audioMan.IsMusicActive == true) {
                    // Passes true so restartSong is not set; focus is requested only when some
                    // music is already active on the device.
                    RequestAudioResources(true);
                }
            }
            // Reconnects after OnStop disconnected the billing connection.
            if (billingConnection != null) {
                if (!billingConnection.Connected)
                    billingConnection.Connect();
            }
        }

        /// <summary>
        /// Forwards results to the Play helper and the billing handler, then rechecks purchases so
        /// a just-finished purchase is picked up.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data) {
            if (helper != null) {
                helper.OnActivityResult(requestCode, resultCode, data);
            }
            try {
                if (billingConnection != null && billingConnection.BillingHandler != null) {
                    billingConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
                    UpdatePurchasedItems();
                }
            }
            catch { }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnStop() {
            base.OnStop();
            if (helper != null) {
                helper.Stop();
                if (helper.tracker != null) {
                    analytics.ReportActivityStop(this);
                }
            }
            if (billingConnection != null) {
                // Disconnect is called only while connected, so the matching OnDestroy call does
                // not disconnect twice.
                if (billingConnection.Connected)
                    billingConnection.Disconnect();
            }
        }

        protected override void OnResume() {
            base.OnResume();
        }

        protected override void OnPause() {
            base.OnPause();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            if (helper != null) {
                helper.Stop();
                if (helper.tracker != null) {
                    analytics.ReportActivityStop(this);
                }
            }
            if (billingConnection != null) {
                if (billingConnection.Connected)
                    billingConnection.Disconnect();
            }
        }

        public override void OnBackPressed() {
            base.OnBackPressed();
        }

        void QuitClicked(object sender, DialogClickEventArgs e) {
            // Ends the app by killing its own process.
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        /// <summary>
        /// iAPwasBought is set only when hasPurchased changes from false to true, marking a
        /// purchase found during this run; repeated calls or duplicate purchases change nothing
        /// more.
        /// </summary>
        void UpdatePurchasedItems() {
            var result = billingConnection.BillingHandler.GetPurchases(ItemType.Product);
            foreach (var purchase in result) {
                if (premiumPackProductID == purchase.ProductId) {
                    if (hasPurchased == false) {
                        iAPwasBought = true;
                        hasPurchased = true;
                    }
                }
            }
        }

        async Task GetInventory() {
            // Stores the store listing for the premium pack in the shared products list.
            products = await billingConnection.BillingHandler.QueryInventoryAsync(new List<string> { premiumPackProductID }, ItemType.Product);
        }

        public void OnInterstitialLoaded(bool b) { }
        public void OnInterstitialFailedToLoad() { }
        /// <summary>
        /// The ad mutes game music and flags an ad as playing.
        /// </summary>
        public void OnInterstitialShown() { MediaPlayer.Volume = 0.0f; SaveComponent.adIsPlaying = true; }
        /// <summary>
        /// Volume stays at zero; switchSong is set so the game code can take over the music again.
        /// </summary>
        public void OnInterstitialClosed() { MediaPlayer.Volume = 0.0f; SaveComponent.adIsPlaying = false; SaveComponent.switchSong = true; }
        public void OnInterstitialClicked() { }
    }
}
