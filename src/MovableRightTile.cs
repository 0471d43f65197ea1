/*
 * A horizontal moving platform, 128 by 10 pixels, cut from the enemy sheet. Each Update finds the
 * tile column at its leading edge. If that column is impassable or a platform, it stops, waits
 * briefly and reverses; otherwise it moves at 120 pixels per second and snaps to whole pixels. It
 * also reverses when it overlaps any rectangle in the level's movableTiles list.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OCD
{
    class MovableRightTile
    {
        private FaceDirection direction = FaceDirection.Right;
        /// <summary>
        /// Speed in pixels per second; at 60 frames per second that is a step of 2 pixels.
        /// </summary>
        private const float MoveSpeed = 120.0f;
        private float waitTime;
        /// <summary>
        /// The pause before turning is 0.01 s, less than one frame at 60 frames per second, so the
        /// turn happens on the next Update.
        /// </summary>
        private const float MaxWaitTime = 0.01f;
        Rectangle texture;
        Vector2 origin;
        Level level;
        Vector2 position;
        /// <summary>
        /// Velocity is public and holds this frame's step in pixels, not pixels per second.
        /// </summary>
        public Vector2 velocity;
        TileCollision collision;
        Rectangle localBounds;

        public MovableRightTile(Level level, Vector2 position, TileCollision collision)
        {
            this.level = level;
            this.position = position;
            this.collision = collision;

            LoadContent();
        }

        public Level Level
        {
            get { return level; }
        }

        public Vector2 Position
        {
            get { return position; }
        }
        public Vector2 Velocity
        {
            get { return velocity; }
        }

        public bool PlayerIsOn { get; set; }

        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public FaceDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        public TileCollision Collision
        {
            get { return collision; }
            set { collision = value; }
        }

        public void LoadContent()
        {
            texture = new Rectangle(257, 69, 128, 10);
            origin = new Vector2(texture.Width / 2f, texture.Height / 2f);

            localBounds = new Rectangle(0, 0, texture.Width, texture.Height);

        }

        public void Update(GameTime gameTime)
        {
            // elapsed time
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // leading edge of the tile
            float leadingEdgeX = Position.X + (localBounds.Width / 2 * (int)direction);
            // columnIndex of tile
            int columnIndex = (int)Math.Floor(leadingEdgeX / Tile.Width) - (int)direction;

            // row of the tile
            int rowIndex = (int)Math.Floor(Position.Y / Tile.Height);

            // The column tested below is columnIndex + direction, which cancels the subtraction,
            // so it is the column containing the leading edge, 64 pixels from the centre on the
            // moving side.
            if (waitTime > 0)
            {
                //Wait for some amount time
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                // Direction flips only when the countdown reaches zero, and velocity stays zero
                // throughout the wait.
                if (waitTime <= 0.0f)
                {
                    //finish waiting, change direction of the tile
                    direction = (FaceDirection)(-(int)direction);
                }
            }
            else if ((this.Level.GetCollision(columnIndex + (int)direction, rowIndex) == TileCollision.Impassable) || (this.Level.GetCollision(columnIndex + (int)direction, rowIndex) == TileCollision.Platform))
            {
                // in the edge of the tile
                velocity = new Vector2(0.0f, 0.0f);
                // Starting the timer takes the next Update into the wait branch, so the wall test
                // is skipped until the turn is done.
                waitTime = MaxWaitTime;
            }
            else
            {
                // doesn't reach the edge of the tile
                //  continue in the direction
                velocity = new Vector2((int)direction * MoveSpeed * elapsed, 0);
                // Position is then rounded to whole pixels, so it always matches the integer
                // bounding rectangle.
                position = (position + velocity);

                // round the tile position
                position = new Vector2((int)Math.Round(Position.X), (int)Math.Round(Position.Y));
            }

            // collision with the movable tiles
            if (level.movableTiles.Count > 0)
            {
                // Overlap checks run after movement, against this frame's positions.
                foreach (MovableTile mTile in level.movableTiles)
                {
                    // A rectangle exactly equal to this tile's own is skipped.
                    if (BoundingRectangle != mTile.BoundingRectangle)
                    {
                        if (BoundingRectangle.Intersects(mTile.BoundingRectangle))
                        {
                            // Each overlapping tile flips direction once, so two overlaps in the
                            // same frame cancel out.
                            direction = (FaceDirection)(-(int)direction);
                            // Velocity is only recomputed here; position changes on the next
                            // Update.
                            velocity = new Vector2((int)direction * MoveSpeed * elapsed, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drawn with the sprite's centre as origin, so position is the tile centre, matching
        /// BoundingRectangle.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            //Draws the tile
            spriteBatch.Draw(GlobalAssets.enemyBackSheet, position, texture, Color.White, 0, origin, 1f, SpriteEffects.None, 0f);
        }
    }
}
