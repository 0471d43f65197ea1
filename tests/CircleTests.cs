using Microsoft.Xna.Framework;
using Xunit;

namespace OCD.Tests
{
    public class CircleTests
    {
        [Fact]
        public void CircleTouchesARectangleOnlyWithinItsRadius()
        {
            Rectangle tile = new Rectangle(0, 0, 10, 10);

            Assert.True(new Circle(new Vector2(13, 5), 5).Intersects(tile));
            Assert.False(new Circle(new Vector2(16, 5), 5).Intersects(tile));
        }
    }
}
