/*
 * Circle with a center and radius that tests for overlap against an axis-aligned rectangle.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace OCD
{
  struct Circle
  {
    public Vector2 Center;
    public float Radius;

    public Circle(Vector2 position, float radius)
    {
      Center = position;
      Radius = radius;
    }

    public bool Intersects(Rectangle rectangle)
    {
      // Clamping the center into the rectangle gives the closest point. For example, center (10,5)
      // with a rectangle spanning 0–4 across gives (4,5), a distance squared of 36.
      Vector2 v = new Vector2(MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right),
                              MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom));


      Vector2 direction = Center - v;
      float distanceSquared = direction.LengthSquared();

      return (distanceSquared > 0 && distanceSquared < Radius * Radius);
    }
  }
}
