// Stands in for Farseer Physics 3.5 (served by no registry): namespaces src/ imports but takes nothing from.
namespace FarseerPhysics.Common.Decomposition
{
    /// <summary>Placeholder so the namespace exists for `using`.</summary>
    internal static class Placeholder
    {
    }
}

namespace FarseerPhysics.Common.PolygonManipulation
{
    /// <summary>Placeholder so the namespace exists for `using`.</summary>
    internal static class Placeholder
    {
    }
}

namespace FarseerPhysics.Controllers
{
    /// <summary>Placeholder so the namespace exists for `using`.</summary>
    internal static class Placeholder
    {
    }
}

namespace FarseerPhysics
{
    /// <summary>Only named as a parameter type by src/; there is no debug view.</summary>
    public enum DebugViewFlags
    {
    }
}
