// Stands in for namespaces src/ imports but uses nothing from (Xamarin.Android's and XNA's): each only has to exist.
namespace Android.Util { internal static class Imported { } }
namespace Android.Text.Method { internal static class Imported { } }
namespace Android.Views.InputMethods { internal static class Imported { } }
namespace Android.Runtime { internal static class Imported { } }
namespace Android.Provider { internal static class Imported { } }
namespace Android.Telephony { internal static class Imported { } }
namespace Microsoft.Xna.Framework.GamerServices { internal static class Imported { } }
namespace Microsoft.Xna.Framework.Storage { internal static class Imported { } }

namespace Java.Lang
{
    /// <summary>
    /// Only aliased (using Math = Java.Lang.Math), never called.
    /// </summary>
    public static class Math { }
}
