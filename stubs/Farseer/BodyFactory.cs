// Stands in for Farseer Physics 3.5 (served by no registry): the body factory and vertex lists.
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    public class Vertices : List<Vector2>
    {
        public Vertices(int capacity)
            : base(capacity)
        {
        }
    }
}

namespace FarseerPhysics.Factories
{
    /// <summary>Makes static bodies at the origin with shapes in simulation units.</summary>
    public static class BodyFactory
    {
        /// <summary>A width x height box centred on the body origin.</summary>
        public static Body CreateRectangle(World world, float width, float height, float density, object userData = null)
        {
            var body = new Body(world) { UserData = userData };
            body.AddFixture(Box(width / 2, height / 2), density);
            return body;
        }

        public static Body CreateCircle(World world, float radius, float density, object userData = null)
        {
            var body = new Body(world) { UserData = userData };
            body.AddFixture(new Fixture(Vector2.Zero, radius), density);
            return body;
        }

        /// <summary>
        /// A vertical capsule: a box 2 endRadius wide and height tall, with circles of endRadius
        /// centred on its top and bottom edges.
        /// </summary>
        public static Body CreateCapsule(World world, float height, float endRadius, float density, object userData = null)
        {
            var body = new Body(world) { UserData = userData };
            body.AddFixture(Box(endRadius, height / 2), density);
            body.AddFixture(new Fixture(new Vector2(0, height / 2), endRadius), density);
            body.AddFixture(new Fixture(new Vector2(0, -height / 2), endRadius), density);
            return body;
        }

        /// <summary>One polygon fixture per list, each the convex hull of its vertices (body coordinates).</summary>
        public static Body CreateCompoundPolygon(World world, List<Vertices> list, float density)
        {
            var body = new Body(world);
            foreach (Vertices vertices in list)
                body.AddFixture(new Fixture(ConvexHull(vertices)), density);
            return body;
        }

        private static Fixture Box(float halfWidth, float halfHeight)
        {
            return new Fixture(new[]
            {
                new Vector2(-halfWidth, -halfHeight), new Vector2(halfWidth, -halfHeight),
                new Vector2(halfWidth, halfHeight), new Vector2(-halfWidth, halfHeight)
            });
        }

        /// <summary>Monotone chain hull, counter-clockwise in x-right, y-up terms.</summary>
        private static Vector2[] ConvexHull(IEnumerable<Vector2> points)
        {
            Vector2[] sorted = points.Distinct().OrderBy(p => p.X).ThenBy(p => p.Y).ToArray();
            var hull = new List<Vector2>();
            for (int pass = 0; pass < 2; pass++)
            {
                int start = hull.Count;
                foreach (Vector2 p in sorted)
                {
                    while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0)
                        hull.RemoveAt(hull.Count - 1);
                    hull.Add(p);
                }
                hull.RemoveAt(hull.Count - 1);
                Array.Reverse(sorted);
            }
            return hull.ToArray();
        }

        private static float Cross(Vector2 o, Vector2 a, Vector2 b)
        {
            return (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
        }
    }
}
