// Stands in for Farseer Physics 3.5 (served by no registry): bodies and their fixtures.
using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// A rigid body: a position (its origin, which is also its centre of mass), a rotation, the
    /// fixtures the factories gave it, and the settings the solver reads. Bodies start static.
    /// </summary>
    public class Body : IDisposable
    {
        private readonly World world;
        private BodyType bodyType = BodyType.Static;
        private float mass, inertia;

        internal readonly List<Fixture> Fixtures = new List<Fixture>();
        internal Vector2 Velocity, PrevPosition, Min, Max;
        internal float Omega, PrevRotation;
        internal bool Disposed;

        internal Body(World world)
        {
            this.world = world;
            world.Bodies.Add(this);
            Enabled = true;
            Friction = 0.2f;
            CollisionCategories = Category.Cat1;
            CollidesWith = (Category)int.MaxValue;
        }

        public Vector2 Position { get; set; }

        public float Rotation { get; internal set; }

        public bool Enabled { get; set; }

        public object UserData { get; set; }

        public float Restitution { get; set; }

        public float Friction { get; set; }

        public float LinearDamping { get; set; }

        public float AngularDamping { get; set; }

        public Category CollisionCategories { get; set; }

        public Category CollidesWith { get; set; }

        /// <summary>Accepted and unused: there is no continuous collision.</summary>
        public Category IgnoreCCDWith { get; set; }

        /// <summary>Accepted and unused: bodies never sleep.</summary>
        public bool SleepingAllowed { get; set; }

        public event OnCollisionEventHandler OnCollision;

        public BodyType BodyType
        {
            get { return bodyType; }
            set
            {
                bodyType = value;
                if (value == BodyType.Static)
                {
                    Velocity = Vector2.Zero;
                    Omega = 0;
                }
            }
        }

        /// <summary>
        /// Ignored on static bodies. A value set while the world steps (from a collision handler)
        /// is kept, because the step derives velocity from the motion since PrevPosition.
        /// </summary>
        public Vector2 LinearVelocity
        {
            get { return Velocity; }
            set
            {
                if (bodyType != BodyType.Dynamic)
                    return;
                Velocity = value;
                PrevPosition = Position - value * world.SubStep;
            }
        }

        public float AngularVelocity
        {
            get { return Omega; }
            set
            {
                if (bodyType == BodyType.Dynamic)
                    Omega = value;
            }
        }

        internal bool Active
        {
            get { return Enabled && !Disposed; }
        }

        /// <summary>True for enabled dynamic bodies, the only ones the step moves.</summary>
        internal bool Moves
        {
            get { return Active && bodyType == BodyType.Dynamic; }
        }

        internal float InvMass
        {
            get { return Moves && mass > 0 ? 1 / mass : 0; }
        }

        internal float InvInertia
        {
            get { return Moves && inertia > 0 ? 1 / inertia : 0; }
        }

        public void ApplyLinearImpulse(Vector2 impulse)
        {
            if (bodyType == BodyType.Dynamic && mass > 0)
                LinearVelocity += impulse / mass;
        }

        /// <summary>Takes the body out of its world; safe to call again, or after World.Clear.</summary>
        public void Dispose()
        {
            Disposed = true;
            world.Bodies.Remove(this);
        }

        internal Fixture AddFixture(Fixture fixture, float density)
        {
            fixture.Body = this;
            Fixtures.Add(fixture);
            float area, second;
            fixture.MassProperties(out area, out second);
            mass += density * area;
            inertia += density * second;
            return fixture;
        }

        internal bool RaiseCollision(Fixture own, Fixture other, Contact contact)
        {
            bool result = true;
            if (OnCollision != null)
                foreach (OnCollisionEventHandler handler in OnCollision.GetInvocationList())
                    result &= handler(own, other, contact);
            return result;
        }

        /// <summary>Places the fixtures in world space and updates the body's bounds.</summary>
        internal void Synchronize()
        {
            Min = new Vector2(float.MaxValue);
            Max = new Vector2(float.MinValue);
            foreach (Fixture fixture in Fixtures)
            {
                fixture.Synchronize(Position, Rotation);
                Min = Vector2.Min(Min, fixture.Min);
                Max = Vector2.Max(Max, fixture.Max);
            }
        }

        /// <summary>Turns a local vector into world orientation for the given rotation.</summary>
        internal static Vector2 Rotate(Vector2 v, float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return new Vector2(c * v.X - s * v.Y, s * v.X + c * v.Y);
        }
    }

    /// <summary>
    /// One shape of a body: a circle (Vertices null) or a convex polygon, in body coordinates,
    /// with a world-space copy made by Synchronize.
    /// </summary>
    public class Fixture
    {
        internal readonly Vector2 Center;
        internal readonly float Radius;
        internal readonly Vector2[] Vertices, Normals;
        internal Vector2 WorldCenter, Min, Max;
        internal Vector2[] WorldVertices, WorldNormals;

        internal Fixture(Vector2 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        /// <summary>Takes convex vertices in counter-clockwise order (in x-right, y-up terms).</summary>
        internal Fixture(Vector2[] vertices)
        {
            Vertices = vertices;
            Normals = new Vector2[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector2 edge = vertices[(i + 1) % vertices.Length] - vertices[i];
                Normals[i] = Vector2.Normalize(new Vector2(edge.Y, -edge.X));
            }
            WorldVertices = new Vector2[vertices.Length];
            WorldNormals = new Vector2[vertices.Length];
        }

        public Body Body { get; internal set; }

        /// <summary>Area and second moment of area about the body origin.</summary>
        internal void MassProperties(out float area, out float second)
        {
            if (Vertices == null)
            {
                area = MathHelper.Pi * Radius * Radius;
                second = area * (0.5f * Radius * Radius + Center.LengthSquared());
                return;
            }
            area = 0;
            second = 0;
            for (int i = 0; i < Vertices.Length; i++)
            {
                // Triangle (origin, e1, e2).
                Vector2 e1 = Vertices[i], e2 = Vertices[(i + 1) % Vertices.Length];
                float d = e1.X * e2.Y - e1.Y * e2.X;
                area += 0.5f * d;
                second += d / 12 * (e1.X * e1.X + e1.X * e2.X + e2.X * e2.X + e1.Y * e1.Y + e1.Y * e2.Y + e2.Y * e2.Y);
            }
        }

        internal void Synchronize(Vector2 position, float rotation)
        {
            if (Vertices == null)
            {
                WorldCenter = position + Body.Rotate(Center, rotation);
                Min = WorldCenter - new Vector2(Radius);
                Max = WorldCenter + new Vector2(Radius);
                return;
            }
            Min = new Vector2(float.MaxValue);
            Max = new Vector2(float.MinValue);
            for (int i = 0; i < Vertices.Length; i++)
            {
                WorldVertices[i] = position + Body.Rotate(Vertices[i], rotation);
                WorldNormals[i] = Body.Rotate(Normals[i], rotation);
                Min = Vector2.Min(Min, WorldVertices[i]);
                Max = Vector2.Max(Max, WorldVertices[i]);
            }
        }
    }
}
