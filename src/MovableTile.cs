using Microsoft.Xna.Framework;

namespace OCD
{
    /// <summary>
    /// Tile that slides horizontally like MovableRightTile but sets off to the left. A tile that
    /// is not moving holds still where it was placed.
    /// </summary>
    class MovableTile : MovableRightTile
    {
        private bool isMoving;

        public MovableTile(Level level, Vector2 position, TileCollision collision, bool isMoving)
            : base(level, position, collision)
        {
            this.isMoving = isMoving;
            Direction = FaceDirection.Left;
        }

        public new void Update(GameTime gameTime)
        {
            if (isMoving)
                base.Update(gameTime);
        }
    }
}
