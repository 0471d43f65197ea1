// Stands in for ProjectMercury 4's Range (ProjectMercury is served by no registry).
using System;

namespace ProjectMercury
{
    /// <summary>
    /// A span of values; a value is picked at random within it. Min may exceed Max.
    /// </summary>
    [Serializable]
    public struct Range
    {
        public float Min;
        public float Max;

        public Range(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }
}
