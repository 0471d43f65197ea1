// Stands in for Xamarin.Android's Android.App (Activity, AlertDialog), which exists only on Android.
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Net;

namespace Android.App
{
    /// <summary>
    /// Android manifest metadata for an activity; it has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool HardwareAccelerated { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    /// <summary>
    /// One screen of the app. Android's framework drives its lifecycle; here the launcher does,
    /// through the Perform methods.
    /// </summary>
    public class Activity : Context
    {
        public void PerformCreate(Bundle savedInstanceState) { OnCreate(savedInstanceState); }
        public void PerformStop() { OnStop(); }
        public void PerformDestroy() { OnDestroy(); }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnStop() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }
        public virtual void OnBackPressed() { }

        public object GetSystemService(string name)
        {
            if (name == AudioService)
                return new AudioManager();
            if (name == ConnectivityService)
                return new ConnectivityManager();
            return null;
        }

        /// <summary>
        /// The game draws in its own window here, so there is no view to show.
        /// </summary>
        public void SetContentView(View view) { }

        /// <summary>
        /// Web addresses open (in a browser the player would see); any other scheme (market:,
        /// fb:, twitter:) needs an app this machine lacks, so the call throws as Android does.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Console.WriteLine("StartActivity: " + intent.Action + " " + intent.Data);
            string scheme = intent.Data.Scheme;
            if (scheme != "http" && scheme != "https")
                throw new ActivityNotFoundException("No Activity found to handle " + intent.Data);
        }
    }

    public class AlertDialog
    {
        /// <summary>
        /// Prints the dialog, then answers it with its positive button, so the code behind it runs.
        /// </summary>
        public class Builder
        {
            View title, view;
            string positiveText, negativeText;
            EventHandler<DialogClickEventArgs> positiveHandler;

            public Builder(Context context) { }

            public void SetView(View view) { this.view = view; }
            public void SetCustomTitle(View title) { this.title = title; }

            public void SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                positiveText = text;
                positiveHandler = handler;
            }

            public void SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                negativeText = text;
            }

            public AlertDialog Show()
            {
                string[] parts = { Text(title), Text(view), positiveText, negativeText };
                Console.WriteLine("AlertDialog: " + string.Join(" | ", parts.Where(p => p != null)) + " -> " + positiveText);
                AlertDialog dialog = new AlertDialog();
                positiveHandler?.Invoke(dialog, new DialogClickEventArgs());
                return dialog;
            }

            static string Text(View v) { return (v as TextView)?.Text; }
        }
    }
}
