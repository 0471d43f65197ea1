/*
 * Holds a polygon defined by local-space vertices and moved by Position, with the pieces needed
 * for separating-axis overlap tests. The constructor copies the points, takes their mean point and
 * an integer bounding box, and builds one unit normal per edge into Axes. Static factories build
 * rectangles and triangles from a width and height. At query time GetVertices writes world
 * positions into a shared buffer, and ProjectOntoAxis reduces that buffer to min and max extents
 * along an axis so two shapes can be compared.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OCD
{
    public class Shape
    {
        protected Vector2[] vertices;
        /// <summary>
        /// Reused buffer for world-space vertices; GetVertices overwrites and returns this same
        /// array, so a caller holding it sees its contents change on the next call.
        /// </summary>
        protected Vector2[] temporaryVertices;
        protected Vector2[] verts;
        protected int width;
        protected int height;
        protected Rectangle rectangle;
        protected Vector2 cachedPosition = Vector2.Zero;
        /// <summary>
        /// Mean of the vertices in local space, not an area centroid; e.g. the rectangle
        /// (0,0),(64,0),(64,32),(0,32) gives (32,16).
        /// </summary>
        protected Vector2 origin = Vector2.Zero;
        public readonly Vector2[] Axes;

        public Color Color = Color.White;
        public bool CanBePushed = true;

        protected Shape()
        {
            // Leaves vertices and the buffers unset for a subclass to fill; Axes must still be
            // assigned here because it is readonly.
            Axes = new Vector2[0];
        }

        public Shape(Vector2[] vertices)
        {
            if (vertices.Length < 2)
            {
                throw new ArgumentException("A shape must have at least 2 vertices!");
            }

            this.vertices = new Vector2[vertices.Length];
            temporaryVertices = new Vector2[vertices.Length];
            Axes = new Vector2[vertices.Length];

            var left = int.MaxValue;
            var top = int.MaxValue;
            var right = int.MinValue;
            var bottom = int.MinValue;

            for (int i = 0; i < vertices.Length; i++)
            {
                this.vertices[i] = vertices[i];
                temporaryVertices[i] = vertices[i];
                origin += vertices[i];

                // Casting truncates, so fractional coordinates give an integer box that can sit
                // slightly off the true extent.
                left = (int)Math.Min(left, vertices[i].X);
                right = (int)Math.Max(right, vertices[i].X);
                top = (int)Math.Min(top, vertices[i].Y);
                bottom = (int)Math.Max(bottom, vertices[i].Y);
            }

            origin /= vertices.Length;
            CanBePushed = true;

            width = right - left;
            height = bottom - top;

            rectangle.X = left;
            rectangle.Y = top;
            rectangle.Width = width;
            rectangle.Height = height;

            CalculateProjectionAxes();
        }

        public virtual Vector2 Position
        {
            get;
            set;
        }

        public Vector2 Center
        {
            get
            {
                return origin + Position;
            }
        }

        public Rectangle Rectangle
        {
            get
            {
                // Position is truncated to int, so a shape at X 10.7 has its box at 10 plus the
                // local left edge.
                return new Rectangle((int)(rectangle.X + Position.X), (int)(rectangle.Y + Position.Y), width, height);
            }
        }

        protected virtual void CalculateProjectionAxes()
        {
            var next = 0;

            for (int i = 0; i < vertices.Length; i++)
            {
                next = i + 1;

                if (next >= vertices.Length)
                    next = 0;

                Axes[i] = Vector2.Normalize(vertices[i] - vertices[next]);
                // Rotating the unit edge direction a quarter turn gives the edge normal; for the
                // rectangle's first edge, (0,0) minus (64,0) normalises to (-1,0) and becomes
                // (0,-1).
                Axes[i] = new Vector2(-Axes[i].Y, Axes[i].X);
            }
        }

        public static Shape CreateRectangle(int width, int height)
        {
            return new Shape(new[] { Vector2.Zero, new Vector2(width, 0), new Vector2(width, height), new Vector2(0, height) });
        }

        public static Shape CreateRightTriangle(int width, int height)
        {
            return new Shape(new[] { new Vector2(width, height), new Vector2(0, height), new Vector2(0, 0) });
        }

        public static Shape CreateLeftTriangle(int width, int height)
        {
            return new Shape(new[] { new Vector2(0, height), new Vector2(width, height), new Vector2(width, 0) });
        }

        public static Shape CreateLeftTriangleBS(int width, int height)
        {
            // Integer division halves the height, e.g. 33 gives 16, so the slope fills only the
            // lower part and the box starts at Y 16 and is 17 tall.
            return new Shape(new[] { new Vector2(0, height), new Vector2(width, height), new Vector2(width, height / 2) });
        }

        public static Shape CreateLeftTriangleTS(int width, int height)
        {
            return new Shape(new[] { new Vector2(0, height / 2), new Vector2(width, height / 2), new Vector2(width, 0) });
        }

        public static Shape CreateRightTriangleBS(int width, int height)
        {
            return new Shape(new[] { new Vector2(width, height), new Vector2(0, height), new Vector2(0, height / 2) });
        }

        public static Shape CreateRightTriangleTS(int width, int height)
        {
            return new Shape(new[] { new Vector2(width, height / 2), new Vector2(0, height / 2), new Vector2(0, 0) });
        }

        public virtual void ProjectOntoAxis(Vector2 axis, out float min, out float max)
        {
            verts = GetVertices();

            var dotProduct = Vector2.Dot(axis, verts[0]);
            // Seeding both extents with the first point makes the else-if sound: a value below min
            // can never also be above max.
            min = max = dotProduct;

            for (int i = 0; i < verts.Length; i++)
            {
                dotProduct = Vector2.Dot(axis, verts[i]);

                if (dotProduct < min)
                {
                    min = dotProduct;
                }
                else if (dotProduct > max)
                {
                    max = dotProduct;
                }
            }
        }

        public Vector2[] GetVertices()
        {
            if (Vector2.DistanceSquared(cachedPosition, Position) < 0)
                return temporaryVertices;

            cachedPosition = Position;

            for (int i = 0; i < vertices.Length; i++)
            {
                temporaryVertices[i] = vertices[i] + Position;
            }
            
            return temporaryVertices;
        }
    }
}
