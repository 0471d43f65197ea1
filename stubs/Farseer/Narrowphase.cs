// Stands in for Farseer Physics 3.5 (served by no registry): shape overlap and ray tests.
using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    /// <summary>Tests on the world-space copies of circles and convex polygons.</summary>
    internal static class Narrowphase
    {
        /// <summary>Adds the points where fixture a overlaps fixture b, with normals from a to b.</summary>
        public static void Collide(Fixture a, Fixture b, float h, List<ContactPoint> points)
        {
            if (a.Vertices == null && b.Vertices == null)
            {
                Vector2 d = b.WorldCenter - a.WorldCenter;
                float distance = d.Length();
                if (distance > a.Radius + b.Radius)
                    return;
                Vector2 n = distance > 1e-9f ? d / distance : Vector2.UnitY;
                points.Add(new ContactPoint(a, b, a.WorldCenter + n * a.Radius, b.WorldCenter - n * b.Radius, n, h));
            }
            else if (b.Vertices == null)
            {
                PolygonCircle(a, b, h, points, false);
            }
            else if (a.Vertices == null)
            {
                PolygonCircle(b, a, h, points, true);
            }
            else
            {
                int edgeA, edgeB;
                float separationA = MaxSeparation(a, b, out edgeA);
                if (separationA > 0)
                    return;
                float separationB = MaxSeparation(b, a, out edgeB);
                if (separationB > 0)
                    return;
                if (separationB > separationA + 1e-4f)
                    Clip(b, edgeB, a, h, points, true);
                else
                    Clip(a, edgeA, b, h, points, false);
            }
        }

        private static void Add(List<ContactPoint> points, Fixture first, Fixture second, Vector2 onFirst, Vector2 onSecond, Vector2 normal, float h, bool flip)
        {
            if (flip)
                points.Add(new ContactPoint(second, first, onSecond, onFirst, -normal, h));
            else
                points.Add(new ContactPoint(first, second, onFirst, onSecond, normal, h));
        }

        private static void PolygonCircle(Fixture polygon, Fixture circle, float h, List<ContactPoint> points, bool flip)
        {
            Vector2 c = circle.WorldCenter;
            int edge = 0;
            float separation = float.MinValue;
            for (int i = 0; i < polygon.WorldVertices.Length; i++)
            {
                float s = Vector2.Dot(polygon.WorldNormals[i], c - polygon.WorldVertices[i]);
                if (s > separation)
                {
                    separation = s;
                    edge = i;
                }
            }
            if (separation > circle.Radius)
                return;
            Vector2 n = polygon.WorldNormals[edge];
            if (separation <= 0)
            {
                // The centre is inside: push out through the nearest face.
                Add(points, polygon, circle, c - n * separation, c - n * circle.Radius, n, h, flip);
                return;
            }
            Vector2 v1 = polygon.WorldVertices[edge];
            Vector2 v2 = polygon.WorldVertices[(edge + 1) % polygon.WorldVertices.Length];
            Vector2 e = v2 - v1;
            Vector2 q = v1 + e * MathHelper.Clamp(Vector2.Dot(c - v1, e) / e.LengthSquared(), 0, 1);
            float distance = Vector2.Distance(c, q);
            if (distance > circle.Radius)
                return;
            if (distance > 1e-9f)
                n = (c - q) / distance;
            Add(points, polygon, circle, q, c - n * circle.Radius, n, h, flip);
        }

        /// <summary>The largest gap between b and any face of a (negative when they overlap).</summary>
        private static float MaxSeparation(Fixture a, Fixture b, out int edge)
        {
            edge = 0;
            float max = float.MinValue;
            for (int i = 0; i < a.WorldVertices.Length; i++)
            {
                float min = float.MaxValue;
                foreach (Vector2 v in b.WorldVertices)
                    min = Math.Min(min, Vector2.Dot(a.WorldNormals[i], v - a.WorldVertices[i]));
                if (min > max)
                {
                    max = min;
                    edge = i;
                }
            }
            return max;
        }

        /// <summary>
        /// Clips the face of the incident polygon that most opposes the reference face to that
        /// face's side planes and adds the points that lie behind it.
        /// </summary>
        private static void Clip(Fixture reference, int edge, Fixture incident, float h, List<ContactPoint> points, bool flip)
        {
            int count = reference.WorldVertices.Length;
            Vector2 n = reference.WorldNormals[edge];
            Vector2 v1 = reference.WorldVertices[edge], v2 = reference.WorldVertices[(edge + 1) % count];

            int k = 0;
            for (int i = 1; i < incident.WorldNormals.Length; i++)
                if (Vector2.Dot(incident.WorldNormals[i], n) < Vector2.Dot(incident.WorldNormals[k], n))
                    k = i;
            Vector2 w1 = incident.WorldVertices[k], w2 = incident.WorldVertices[(k + 1) % incident.WorldVertices.Length];

            Vector2 t = Vector2.Normalize(v2 - v1);
            if (!ClipSegment(ref w1, ref w2, -t, -Vector2.Dot(t, v1)) || !ClipSegment(ref w1, ref w2, t, Vector2.Dot(t, v2)))
                return;
            foreach (Vector2 w in new[] { w1, w2 })
            {
                float separation = Vector2.Dot(n, w - v1);
                if (separation <= 0)
                    Add(points, reference, incident, w - n * separation, w, n, h, flip);
            }
        }

        /// <summary>Keeps the part of segment p..q where dot(axis, x) is at most offset.</summary>
        private static bool ClipSegment(ref Vector2 p, ref Vector2 q, Vector2 axis, float offset)
        {
            float dp = Vector2.Dot(axis, p) - offset, dq = Vector2.Dot(axis, q) - offset;
            if (dp > 0 && dq > 0)
                return false;
            if (dp > 0)
                p += (q - p) * (dp / (dp - dq));
            else if (dq > 0)
                q += (p - q) * (dq / (dq - dp));
            return true;
        }

        /// <summary>
        /// Where the segment p1..p2 enters the fixture, as a fraction no greater than maxFraction,
        /// and the surface normal there. A segment starting inside the shape does not hit it.
        /// </summary>
        public static bool RayCast(Fixture fixture, Vector2 p1, Vector2 p2, float maxFraction, out float fraction, out Vector2 normal)
        {
            Vector2 d = p2 - p1;
            fraction = 0;
            normal = Vector2.Zero;
            if (fixture.Vertices == null)
            {
                Vector2 s = p1 - fixture.WorldCenter;
                float b = s.LengthSquared() - fixture.Radius * fixture.Radius;
                float rr = d.LengthSquared(), c = Vector2.Dot(s, d);
                float sigma = c * c - rr * b;
                if (sigma < 0 || rr < 1e-12f)
                    return false;
                float a = -(c + (float)Math.Sqrt(sigma));
                if (a < 0 || a > maxFraction * rr)
                    return false;
                fraction = a / rr;
                normal = Vector2.Normalize(s + fraction * d);
                return true;
            }

            float lower = 0, upper = maxFraction;
            int index = -1;
            for (int i = 0; i < fixture.WorldVertices.Length; i++)
            {
                Vector2 n = fixture.WorldNormals[i];
                float numerator = Vector2.Dot(n, fixture.WorldVertices[i] - p1);
                float denominator = Vector2.Dot(n, d);
                if (denominator == 0)
                {
                    if (numerator < 0)
                        return false;
                }
                else if (denominator < 0 && numerator < lower * denominator)
                {
                    lower = numerator / denominator;
                    index = i;
                }
                else if (denominator > 0 && numerator < upper * denominator)
                {
                    upper = numerator / denominator;
                }
                if (upper < lower)
                    return false;
            }
            if (index < 0)
                return false;
            fraction = lower;
            normal = fixture.WorldNormals[index];
            return true;
        }
    }
}
