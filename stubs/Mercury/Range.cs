// Stands in for ProjectMercury 4 (served by no registry): Range, ColourRange and RotationRange.
using System;

namespace ProjectMercury
{
    /// <summary>
    /// A span of values; a value is picked at random within it. Min may exceed Max.
    /// </summary>
    public struct Range
    {
        public float Min;
        public float Max;

        public Range(float min, float max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>A value picked at random between Min and Max.</summary>
        internal float Sample()
        {
            return Min + (Max - Min) * Random.Shared.NextSingle();
        }
    }

    /// <summary>A range for each colour channel.</summary>
    public struct ColourRange
    {
        public Range Red;
        public Range Green;
        public Range Blue;
    }

    /// <summary>A range for each rotation axis; a 2-D sprite turns by Roll only.</summary>
    public struct RotationRange
    {
        public Range Pitch;
        public Range Yaw;
        public Range Roll;
    }
}
