// Stands in for Xamarin.Android's Android.Net, which exists only on Android.
namespace Android.Net
{
    /// <summary>
    /// Reports a connected network: the online services the game checks for are stand-ins here.
    /// </summary>
    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo { get { return new NetworkInfo(); } }
    }

    public class NetworkInfo
    {
        public bool IsConnected { get { return true; } }
    }

    public class Uri
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public string Scheme
        {
            get
            {
                int colon = text.IndexOf(':');
                return colon < 0 ? null : text.Substring(0, colon);
            }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
