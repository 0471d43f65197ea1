// Stands in for Farseer Physics 3.5 (served by no registry): the world, its step, ray casts and contact events.
using System;
using System.Collections.Generic;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>Called for each fixture a ray meets; returns -1 to ignore it, 0 to stop, or a fraction to clip the ray.</summary>
    public delegate float RayCastCallback(Fixture fixture, Vector2 point, Vector2 normal, float fraction);

    /// <summary>Called when a fixture of the subscribed body starts touching another; false cancels the contact.</summary>
    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    public enum BodyType
    {
        Static,
        Dynamic
    }

    [Flags]
    public enum Category
    {
        None = 0,
        Cat1 = 1,
        Cat2 = 1 << 1,
        Cat3 = 1 << 2,
        Cat4 = 1 << 3,
        Cat5 = 1 << 4,
        Cat10 = 1 << 9
    }

    /// <summary>
    /// Holds bodies and joints and moves them with a position-based solver: each step is split
    /// into substeps that predict positions from velocities, project joints and contacts, derive
    /// velocities from the motion and then apply restitution and friction.
    /// </summary>
    public class World
    {
        private const int SubSteps = 8;
        private const int Iterations = 2;

        internal readonly List<Body> Bodies = new List<Body>();
        private readonly List<RevoluteJoint> joints = new List<RevoluteJoint>();
        private readonly List<ContactPoint> points = new List<ContactPoint>();
        private HashSet<(Fixture, Fixture)> touching = new HashSet<(Fixture, Fixture)>();
        private Vector2 gravity;

        /// <summary>The substep length, used to keep velocities set during a step.</summary>
        internal float SubStep;

        public World(Vector2 gravity)
        {
            this.gravity = gravity;
        }

        public void AddJoint(RevoluteJoint joint)
        {
            if (!joints.Contains(joint))
                joints.Add(joint);
        }

        public void RemoveJoint(RevoluteJoint joint)
        {
            joints.Remove(joint);
        }

        /// <summary>Removes every body and joint; the world can be filled again afterwards.</summary>
        public void Clear()
        {
            foreach (Body body in Bodies)
                body.Disposed = true;
            Bodies.Clear();
            joints.Clear();
            touching.Clear();
        }

        /// <summary>
        /// Reports the fixtures of enabled bodies that the segment from point1 to point2 enters,
        /// whatever their categories. A ray starting inside a shape does not report that shape.
        /// </summary>
        public void RayCast(RayCastCallback callback, Vector2 point1, Vector2 point2)
        {
            float maxFraction = 1;
            for (int i = 0; i < Bodies.Count; i++)
            {
                Body body = Bodies[i];
                if (!body.Active)
                    continue;
                body.Synchronize();
                foreach (Fixture fixture in body.Fixtures)
                {
                    float fraction;
                    Vector2 normal;
                    if (!Narrowphase.RayCast(fixture, point1, point2, maxFraction, out fraction, out normal))
                        continue;
                    float value = callback(fixture, point1 + fraction * (point2 - point1), normal, fraction);
                    if (value == 0)
                        return;
                    if (value > 0)
                        maxFraction = Math.Min(maxFraction, value);
                }
            }
        }

        /// <summary>Advances dt seconds; joints, contacts and OnCollision use the bodies' current settings.</summary>
        public void Step(float dt)
        {
            if (dt <= 0)
                return;
            SubStep = dt / SubSteps;
            float h = SubStep;
            Body[] bodies = Bodies.ToArray();
            var now = new HashSet<(Fixture, Fixture)>();
            var cancelled = new HashSet<(Fixture, Fixture)>();

            for (int s = 0; s < SubSteps; s++)
            {
                foreach (Body b in bodies)
                {
                    b.PrevPosition = b.Position;
                    b.PrevRotation = b.Rotation;
                    if (!b.Moves)
                        continue;
                    b.Velocity = (b.Velocity + gravity * h) / (1 + h * b.LinearDamping);
                    b.Omega /= 1 + h * b.AngularDamping;
                    b.Position += b.Velocity * h;
                    b.Rotation += b.Omega * h;
                }
                foreach (Body b in bodies)
                    if (b.Active)
                        b.Synchronize();

                Collide(bodies, now, cancelled);

                for (int i = 0; i < Iterations; i++)
                {
                    foreach (RevoluteJoint joint in joints)
                        joint.Solve();
                    foreach (ContactPoint p in points)
                        p.SolvePosition();
                }

                foreach (Body b in bodies)
                {
                    if (!b.Moves)
                        continue;
                    b.Velocity = (b.Position - b.PrevPosition) / h;
                    b.Omega = (b.Rotation - b.PrevRotation) / h;
                }
                foreach (ContactPoint p in points)
                    p.SolveVelocity(h);
            }
            touching = now;
        }

        /// <summary>
        /// Finds the touching fixtures of enabled bodies whose categories accept each other, at
        /// least one of them dynamic. A pair that starts touching raises OnCollision on both
        /// bodies; a false answer leaves the pair out for the rest of the step.
        /// </summary>
        private void Collide(Body[] bodies, HashSet<(Fixture, Fixture)> now, HashSet<(Fixture, Fixture)> cancelled)
        {
            points.Clear();
            for (int i = 0; i < bodies.Length; i++)
            {
                Body a = bodies[i];
                if (!a.Moves)
                    continue;
                for (int j = 0; j < bodies.Length; j++)
                {
                    Body b = bodies[j];
                    if (j == i || !b.Active || (b.Moves && j < i)
                        || (a.CollisionCategories & b.CollidesWith) == 0 || (b.CollisionCategories & a.CollidesWith) == 0
                        || a.Min.X > b.Max.X || b.Min.X > a.Max.X || a.Min.Y > b.Max.Y || b.Min.Y > a.Max.Y)
                        continue;
                    foreach (Fixture fa in a.Fixtures)
                    {
                        foreach (Fixture fb in b.Fixtures)
                        {
                            int first = points.Count;
                            Narrowphase.Collide(fa, fb, SubStep, points);
                            if (points.Count == first)
                                continue;
                            var key = (fa, fb);
                            if (now.Contains(key))
                                continue;
                            if (!cancelled.Contains(key) && (touching.Contains(key) || Begin(fa, fb)))
                            {
                                now.Add(key);
                                continue;
                            }
                            cancelled.Add(key);
                            points.RemoveRange(first, points.Count - first);
                        }
                    }
                }
            }
        }

        private static bool Begin(Fixture fa, Fixture fb)
        {
            var contact = new Contact();
            bool a = fa.Body.RaiseCollision(fa, fb, contact);
            bool b = fb.Body.RaiseCollision(fb, fa, contact);
            return a && b;
        }
    }
}
