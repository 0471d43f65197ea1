// Stands in for ProjectMercury 4 (served by no registry): Particle, with the game's isActive, isStopped and boundingBox.
using Microsoft.Xna.Framework;

namespace ProjectMercury
{
    /// <summary>
    /// One particle. A struct kept in its emitter's array, so the game changes fields in place.
    /// </summary>
    public struct Particle
    {
        public Vector3 Position;
        public Vector3 Velocity;
        /// <summary>Red, green and blue, with the opacity in W.</summary>
        public Vector4 Colour;
        public bool isActive;
        /// <summary>Set by the game's collision code when the particle lands.</summary>
        public bool isStopped;
        /// <summary>The particle's solid core around Position, for the game's collision code.</summary>
        public Rectangle boundingBox;

        /// <summary>Size in pixels.</summary>
        internal float Scale;
        /// <summary>Turn in radians around the screen normal.</summary>
        internal float Rotation;
        /// <summary>Seconds since release.</summary>
        internal float Age;

        /// <summary>
        /// Centres the bounding box on Position, half the drawn size wide: the solid core of a
        /// soft particle texture. It is at least one pixel. Position is cut to whole pixels, as the
        /// game's collision code does, so a particle it has set down keeps the same box.
        /// </summary>
        internal void UpdateBounds()
        {
            int size = System.Math.Max(1, (int)(Scale / 2));
            boundingBox = new Rectangle((int)Position.X - size / 2, (int)Position.Y - size / 2, size, size);
        }
    }
}
