// Stands in for Farseer Physics 3.5 (served by no registry): contacts and their solver.
using System;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Contacts
{
    /// <summary>Handed to OnCollision handlers; the game only passes it along.</summary>
    public class Contact
    {
        internal Contact()
        {
        }
    }

    /// <summary>
    /// One point where two fixtures overlap: the deepest point of each body into the other, in
    /// body coordinates, and the normal from A to B.
    /// </summary>
    internal class ContactPoint
    {
        private const float MaxRecovery = 4;

        private readonly Body a, b;
        private readonly Vector2 localA, localB, normal;
        private readonly float friction, restitution, approach;
        private float lambda, budget;

        /// <summary>
        /// h is the substep. The position pass may remove what the bodies' own approach made in
        /// this substep plus at most MaxRecovery units a second more, so a body pushed deep into
        /// another (or a static body moved into jointed ones) is eased out instead of launched.
        /// </summary>
        public ContactPoint(Fixture fixtureA, Fixture fixtureB, Vector2 pointA, Vector2 pointB, Vector2 normal, float h)
        {
            a = fixtureA.Body;
            b = fixtureB.Body;
            this.normal = normal;
            localA = Body.Rotate(pointA - a.Position, -a.Rotation);
            localB = Body.Rotate(pointB - b.Position, -b.Rotation);
            friction = (float)Math.Sqrt(a.Friction * b.Friction);
            restitution = Math.Max(a.Restitution, b.Restitution);
            approach = Vector2.Dot(RelativeVelocity(pointA - a.Position, pointB - b.Position), normal);
            budget = (Math.Max(approach, 0) + MaxRecovery) * h;
        }

        /// <summary>Pushes the bodies apart along the normal, then holds them if friction can.</summary>
        public void SolvePosition()
        {
            Vector2 rA = Body.Rotate(localA, a.Rotation), rB = Body.Rotate(localB, b.Rotation);
            float depth = Math.Min(Vector2.Dot(a.Position + rA - b.Position - rB, normal), budget);
            if (depth <= 0)
                return;
            budget -= depth;
            float w = Weight(rA, rB, normal);
            lambda += depth / w;
            Apply(rA, rB, -normal * (depth / w), false);

            rA = Body.Rotate(localA, a.Rotation);
            rB = Body.Rotate(localB, b.Rotation);
            Vector2 moved = a.Position + rA - a.PrevPosition - Body.Rotate(localA, a.PrevRotation)
                - (b.Position + rB - b.PrevPosition - Body.Rotate(localB, b.PrevRotation));
            Vector2 slide = moved - Vector2.Dot(moved, normal) * normal;
            float length = slide.Length();
            if (length < 1e-9f)
                return;
            Vector2 tangent = slide / length;
            float correction = length / Weight(rA, rB, tangent);
            if (correction < friction * lambda)
                Apply(rA, rB, -tangent * correction, false);
        }

        /// <summary>
        /// Applies sliding friction and restitution to a contact the position pass used; impacts
        /// slower than 1 unit a second do not bounce.
        /// </summary>
        public void SolveVelocity(float h)
        {
            if (lambda <= 0)
                return;
            Vector2 rA = Body.Rotate(localA, a.Rotation), rB = Body.Rotate(localB, b.Rotation);
            Vector2 v = RelativeVelocity(rA, rB);
            float vn = Vector2.Dot(v, normal);
            Vector2 vt = v - vn * normal;
            float length = vt.Length();
            if (length > 1e-9f)
            {
                Vector2 tangent = vt / length;
                Apply(rA, rB, -tangent * Math.Min(friction * lambda / h, length / Weight(rA, rB, tangent)), true);
            }
            float e = Math.Abs(approach) <= 1 ? 0 : restitution;
            Apply(rA, rB, normal * ((Math.Min(-e * approach, 0) - vn) / Weight(rA, rB, normal)), true);
        }

        /// <summary>Velocity of A's point relative to B's; along the normal, positive means closing.</summary>
        private Vector2 RelativeVelocity(Vector2 rA, Vector2 rB)
        {
            return a.Velocity + a.Omega * new Vector2(-rA.Y, rA.X) - b.Velocity - b.Omega * new Vector2(-rB.Y, rB.X);
        }

        private float Weight(Vector2 rA, Vector2 rB, Vector2 n)
        {
            return Weight(a, rA, n) + Weight(b, rB, n);
        }

        /// <summary>Generalised inverse mass of a body for a push along n at arm r.</summary>
        internal static float Weight(Body body, Vector2 r, Vector2 n)
        {
            float c = r.X * n.Y - r.Y * n.X;
            return body.InvMass + body.InvInertia * c * c;
        }

        private void Apply(Vector2 rA, Vector2 rB, Vector2 p, bool velocity)
        {
            Apply(a, b, rA, rB, p, velocity);
        }

        /// <summary>Applies p at arm rA of a and -p at arm rB of b, to positions or to velocities.</summary>
        internal static void Apply(Body a, Body b, Vector2 rA, Vector2 rB, Vector2 p, bool velocity)
        {
            float turnA = a.InvInertia * (rA.X * p.Y - rA.Y * p.X);
            float turnB = b.InvInertia * (rB.X * p.Y - rB.Y * p.X);
            if (velocity)
            {
                a.Velocity += p * a.InvMass;
                a.Omega += turnA;
                b.Velocity -= p * b.InvMass;
                b.Omega -= turnB;
            }
            else
            {
                a.Position += p * a.InvMass;
                a.Rotation += turnA;
                b.Position -= p * b.InvMass;
                b.Rotation -= turnB;
            }
        }
    }
}
