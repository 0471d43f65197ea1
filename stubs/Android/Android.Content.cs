// Stands in for Xamarin.Android's Android.Content and Android.Content.PM, which exist only on Android.
using System;
using System.Reflection;
using Android.Content.PM;

namespace Android.Content
{
    public class Context
    {
        public const string AudioService = "audio";
        public const string ConnectivityService = "connectivity";

        /// <summary>
        /// The app has one context here: the activity itself.
        /// </summary>
        public Context ApplicationContext { get { return this; } }

        /// <summary>
        /// The package is the app's own assembly: the one the activity's class is in.
        /// </summary>
        public string PackageName { get { return GetType().Assembly.GetName().Name; } }

        public PackageManager PackageManager { get { return new PackageManager(GetType().Assembly); } }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
    }

    public class DialogClickEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Thrown by StartActivity when no installed app handles the intent.
    /// </summary>
    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        KeyboardHidden = 0x20,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Landscape = 0
    }

    public enum LaunchMode
    {
        SingleTop = 1
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0
    }

    public class PackageManager
    {
        readonly Assembly package;

        internal PackageManager(Assembly package)
        {
            this.package = package;
        }

        /// <summary>
        /// The version name is the game project's Version, which the build writes into the
        /// assembly (followed by "+" and the source revision when there is one).
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            string version = package.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
            return new PackageInfo { VersionName = version.Split('+')[0] };
        }
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }
}
