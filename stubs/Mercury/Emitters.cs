// Stands in for ProjectMercury 4 (served by no registry): the point, sphere and circle emitters.
using System;
using Microsoft.Xna.Framework;

namespace ProjectMercury.Emitters
{
    /// <summary>Releases every particle at the trigger position in a random direction.</summary>
    public class PointEmitter : AbstractEmitter
    {
        internal override void GenerateOffsetAndForce(out Vector3 offset, out Vector3 force)
        {
            offset = Vector3.Zero;
            force = RandomDirection();
        }
    }

    /// <summary>
    /// Releases particles on (Shell) or within a sphere of Radius around the trigger position;
    /// with Radiate they leave outward, otherwise in a random direction. The game is drawn in the
    /// screen plane, so the sphere is taken in that plane.
    /// </summary>
    public class SphereEmitter : AbstractEmitter
    {
        public float Radius { get; set; }
        public bool Radiate { get; set; }
        public bool Shell { get; set; }

        internal override void GenerateOffsetAndForce(out Vector3 offset, out Vector3 force)
        {
            Vector3 direction = RandomDirection();
            offset = direction * (Shell ? Radius : Radius * MathF.Sqrt(Random.Shared.NextSingle()));
            force = Radiate ? direction : RandomDirection();
        }
    }

    /// <summary>
    /// A sphere emitter flattened onto the screen plane. Particles are released in that plane
    /// anyway, so ConstrainToPlane changes nothing.
    /// </summary>
    public class CircleEmitter : SphereEmitter
    {
        public bool ConstrainToPlane { get; set; }
    }
}
