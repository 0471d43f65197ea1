// Stands in for the Appodeal ads SDK (Com.Appodeal.Ads): no ad network here; showing an interstitial prints it and reports it shown and closed.
using System;
using Android.App;

namespace Com.Appodeal.Ads
{
    public interface IInterstitialCallbacks
    {
        void OnInterstitialLoaded(bool isPrecache);
        void OnInterstitialFailedToLoad();
        void OnInterstitialShown();
        void OnInterstitialClosed();
        void OnInterstitialClicked();
    }

    public static class Appodeal
    {
        public const int Interstitial = 3;

        static bool initialized;
        static IInterstitialCallbacks callbacks;

        public static void Initialize(Activity activity, string appKey, int adTypes)
        {
            Console.WriteLine("Appodeal: initialised for ad types " + adTypes);
            initialized = true;
        }

        public static void SetInterstitialCallbacks(IInterstitialCallbacks interstitialCallbacks)
        {
            callbacks = interstitialCallbacks;
        }

        /// <summary>
        /// Returns whether an ad was shown: only once Initialize has run.
        /// </summary>
        public static bool Show(Activity activity, int adTypes)
        {
            if (!initialized)
                return false;
            Console.WriteLine("Appodeal: interstitial shown");
            callbacks?.OnInterstitialShown();
            callbacks?.OnInterstitialClosed();
            return true;
        }
    }
}
