// Stands in for Farseer Physics 3.5's ConvertUnits (Farseer is served by no registry).
using Microsoft.Xna.Framework;

namespace FarseerPhysics
{
    /// <summary>
    /// Converts between display pixels and simulation units at one fixed ratio: 100 pixels a unit.
    /// </summary>
    public static class ConvertUnits
    {
        private const float DisplayUnitsToSimUnitsRatio = 100f;
        private const float SimUnitsToDisplayUnitsRatio = 1f / DisplayUnitsToSimUnitsRatio;

        public static float ToDisplayUnits(float simUnits)
        {
            return simUnits * DisplayUnitsToSimUnitsRatio;
        }

        public static Vector2 ToDisplayUnits(Vector2 simUnits)
        {
            return simUnits * DisplayUnitsToSimUnitsRatio;
        }

        public static float ToSimUnits(float displayUnits)
        {
            return displayUnits * SimUnitsToDisplayUnitsRatio;
        }

        public static Vector2 ToSimUnits(Vector2 displayUnits)
        {
            return displayUnits * SimUnitsToDisplayUnitsRatio;
        }
    }
}
