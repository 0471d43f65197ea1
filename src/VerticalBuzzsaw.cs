using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace OCD
{
    /// <summary>
    /// A moving vertical buzzsaw.
    /// </summary>
    class VerticalBuzzsaw
    {
        #region Fields

        /// <summary>
        /// Source rectangles within GlobalAssets.sawSheet. Each saw frame is 96x96, and the cap is
        /// 27x27.
        /// </summary>
        Rectangle cap;
        Rectangle texture;
        Rectangle textureBlood, textureHeavyBlood;
        Vector2 origin;
        public float RotationAngle;
        public int bloodLevel;
        Level level;
        Vector2 position;
        Vector2 velocity;

        FaceDirection direction;
        TileCollision collision;

        const float MoveSpeed= 120.0f;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Level which owns the VerticalBuzzsaw.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }


        /// <summary>
        /// Gets the position of the VerticalBuzzsaw's center in the world.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Gets the VerticalBuzzsaw's current velocity.
        /// </summary>
        public Vector2 Velocity
        {
            get { return velocity; }
        }

        /// <summary>
        /// Gets or sets the direction which the VerticalBuzzsaw is facing.
        /// </summary>
        public FaceDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }


        /// <summary>
        /// Gets or sets how the VerticalBuzzsaw responds to tile collisions.
        /// </summary>
        public TileCollision Collision
        {
            get { return collision; }
            set { collision = value; }
        }

        /// <summary>
        /// Gets the collision circle used to determine VerticalBuzzsaw and Player collisions.
        /// </summary>
        public Circle BoundingCircle
        {
            get
            {
                // Fixed radius of 40 around the centre, smaller than the 48-pixel half-width of
                // the 96-pixel art.
                return new Circle(Position, 40);
            }
        }
        #endregion

        public VerticalBuzzsaw(Level level, Vector2 position, TileCollision collision, bool isReverse)
        {
            this.level = level;
            this.position = position;
            this.collision = collision;
            // Direction is used as a vertical sign (Left or Right) in Update, so isReverse picks
            // the starting vertical direction.
            if (isReverse)
                direction = FaceDirection.Right;
            else
                direction = FaceDirection.Left;
            LoadContent();
        }

        public void LoadContent()
        {
            texture = new Rectangle(404, 0, 96, 96);
            textureBlood = new Rectangle(276, 321, 96, 96);
            textureHeavyBlood = new Rectangle(406, 98, 96, 96);
            cap = new Rectangle(359, 0, 27, 27);
            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
        }


        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            float elapsedMS = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // Subtracts elapsed milliseconds as radians, so the spin speed depends on the frame
            // time: about 16.7 rad per 60 fps frame. The modulo then keeps the angle inside (-2π,
            // 2π).
            RotationAngle -= (elapsedMS);
            float circle = MathHelper.TwoPi;
            RotationAngle = RotationAngle % circle;

            // Leading edge of the saw in the direction of travel. For example, Y = 200 moving +1
            // gives 200 + 48 = 248.
            float leadingEdgeY = Position.Y + ((texture.Height / 2) * (int)direction);
            // Subtracting direction here and adding it back in the next check means the tile
            // tested is the one containing the leading edge. For example, 248/48 gives row 5.
            int y = (int)(Math.Floor(leadingEdgeY / Tile.Height))-(int)direction;
            int x = (int)Math.Floor(Position.X / Tile.Width);

            // A saw stops for one frame on an Impassable or Reaction tile and flips its sign. It
            // moves again on the next frame, unless the tile in the new direction is also blocked.
            if (this.Level.GetCollision(x, y + (int)direction) == TileCollision.Impassable || level.GetCollision(x, y + (int)direction) == TileCollision.Reaction)
                direction =(FaceDirection) (-(int)direction);
            else
            {
                // 120 px/s along Y, signed by direction. For example, 1/60 s gives 2 px per frame.
                velocity = new Vector2(0.0f, (int)direction * MoveSpeed * elapsed);
                position += velocity;
            }
        }

        /// <summary>
        /// Draws the VerticalBuzzsaw and its cap.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Only bloodLevel values 0, 1 and 2 draw a blade. Any other value draws just the cap.
            if (bloodLevel == 0)
                spriteBatch.Draw(GlobalAssets.sawSheet, Position, texture,
                    Color.White, RotationAngle, origin, 1.0f, SpriteEffects.None, 0.0f);
            else if (bloodLevel == 1)
                spriteBatch.Draw(GlobalAssets.sawSheet, Position, textureBlood,
                Color.White, RotationAngle, origin, 1.0f, SpriteEffects.None, 0.0f);
            else if (bloodLevel == 2)
                spriteBatch.Draw(GlobalAssets.sawSheet, Position, textureHeavyBlood,
                    Color.White, RotationAngle, origin, 1.0f, SpriteEffects.None, 0.0f);
            // The cap position adds half of the saw size minus half of the cap size, and the
            // origin is still the saw's 48,48, which works out to about Position minus (13.5,
            // 13.5) after truncation.
            spriteBatch.Draw(GlobalAssets.sawSheet, new Vector2(Position.X + texture.Width / 2 - cap.Width / 2, Position.Y + texture.Height / 2 - cap.Height / 2), cap,
                    Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
        }
    }
}
