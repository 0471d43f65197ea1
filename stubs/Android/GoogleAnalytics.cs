// Stands in for Google Analytics for Android (Xamarin.GooglePlayServices.Analytics), which needs Google Play services: each hit is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics
    {
        static GoogleAnalytics instance;

        public static GoogleAnalytics GetInstance(Context context)
        {
            return instance ??= new GoogleAnalytics();
        }

        public Tracker NewTracker(string trackingId)
        {
            return new Tracker();
        }

        public void ReportActivityStart(Activity activity)
        {
            Console.WriteLine("Analytics: activity start " + activity.GetType().Name);
        }

        public void ReportActivityStop(Activity activity)
        {
            Console.WriteLine("Analytics: activity stop " + activity.GetType().Name);
        }
    }

    /// <summary>
    /// Sends hits; a screen view is sent for the screen name last set.
    /// </summary>
    public class Tracker
    {
        string screenName;

        public void SetScreenName(string screenName)
        {
            this.screenName = screenName;
        }

        public void Send(IDictionary<string, string> hit)
        {
            IEnumerable<string> fields = hit.Select(f => f.Key + "=" + f.Value);
            if (hit["type"] == "screenview")
                fields = fields.Append("screen=" + screenName);
            Console.WriteLine("Analytics: " + string.Join(" ", fields));
        }
    }
}

namespace Android.Gms.Analytics.HitBuilders
{
    public class ScreenViewBuilder
    {
        public IDictionary<string, string> Build()
        {
            return new Dictionary<string, string> { { "type", "screenview" } };
        }
    }

    public class EventBuilder
    {
        readonly Dictionary<string, string> hit = new Dictionary<string, string> { { "type", "event" } };

        public EventBuilder SetCategory(string category) { hit["category"] = category; return this; }
        public EventBuilder SetAction(string action) { hit["action"] = action; return this; }
        public EventBuilder SetLabel(string label) { hit["label"] = label; return this; }

        public IDictionary<string, string> Build()
        {
            return new Dictionary<string, string>(hit);
        }
    }
}

namespace OCD
{
    /// <summary>
    /// src/ names the builders both through the namespace Android.Gms.Analytics.HitBuilders and
    /// as HitBuilders.X under "using Android.Gms.Analytics;", which needs a type; inside namespace
    /// OCD this class answers the second form.
    /// </summary>
    public static class HitBuilders
    {
        public class ScreenViewBuilder : Android.Gms.Analytics.HitBuilders.ScreenViewBuilder { }
        public class EventBuilder : Android.Gms.Analytics.HitBuilders.EventBuilder { }
    }
}
