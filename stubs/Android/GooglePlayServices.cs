// Stands in for Google Play services availability (Xamarin.GooglePlayServices.Basement): the Play Games stand-in beside it is always available.
using Android.Content;

namespace Android.Gms.Common
{
    public class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context)
        {
            return ConnectionResult.Success;
        }
    }
}
