/*
 * Moves a platform up and down through the level's tile grid and keeps a static Farseer body at
 * its position so other bodies can land on it. The constructor records the start state, builds the
 * physics body and sets the sprite region. While isMoving is set, Update steps the position each
 * frame, reverses when the tile ahead blocks, and copies the result into the body. Draw renders
 * the sprite centred on the same Position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace OCD
{
    class MovableVertical
    {
        Rectangle texture;
        Vector2 origin;

        public bool moveUp;
        public bool isMoving;

        private Level level;
        public Level Level
        {
            get { return level; }
        }

        private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
        }

        private Vector2 velocity;
        public Vector2 Velocity
        {
            get { return velocity; }
        }
        public bool PlayerIsOn
        {
            get;
            set;
        }

        public bool PlayerWasOn
        {
            get;
            set;
        }

        private FaceDirection direction;

        public const float MoveSpeed = 175.0f;

        public Rectangle BoundingRectangle
        {
            get
            {
                // The box is 128 by 8 pixels and centred on Position, which matches the centred
                // sprite origin used in Draw.
                return new Rectangle((int)Position.X - 64, (int)Position.Y - 4, 128, 8);
            }
        }


        private TileCollision collision;

        public FaceDirection prevDirection;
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

        private FarseerPhysics.Dynamics.Body body;

        public MovableVertical(Level level, Vector2 position, TileCollision collision, bool moveUp, FarseerPhysics.Dynamics.World world, bool isMoving)
        {
            this.level = level;
            this.position = position;
            this.collision = collision;
            this.moveUp = moveUp;
            this.isMoving = isMoving;

            PlayerWasOn = false;

            // moveUp only selects the starting direction; Update then uses the integer value of
            // direction as the sign of vertical movement.
            if(moveUp)
            {
                direction = FaceDirection.Left;
            }
            else
            {
                direction = FaceDirection.Right;
            }

            // The physics box is 124 by 10 pixels, converted from display pixels into simulation
            // units.
            body = FarseerPhysics.Factories.BodyFactory.CreateRectangle(world, FarseerPhysics.ConvertUnits.ToSimUnits(124), FarseerPhysics.ConvertUnits.ToSimUnits(10), 1.0f);
            // Static, so the physics step never moves it; Update sets its position by hand
            // instead.
            body.BodyType = FarseerPhysics.Dynamics.BodyType.Static;
            body.Position = new Vector2(FarseerPhysics.ConvertUnits.ToSimUnits(Position.X), FarseerPhysics.ConvertUnits.ToSimUnits(Position.Y));

            // The body sits in Cat4, collides only with Cat5 bodies and skips continuous collision
            // checks against them.
            body.CollisionCategories = FarseerPhysics.Dynamics.Category.Cat4;
            body.CollidesWith = FarseerPhysics.Dynamics.Category.Cat5;
            body.IgnoreCCDWith = FarseerPhysics.Dynamics.Category.Cat5;

            LoadContent();
        }

        public void LoadContent()
        {
            texture = new Rectangle(257, 69, 128, 10);

            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
        }

        public void Update(GameTime gameTime)
        {
            // When not moving, nothing here runs and the body stays where the constructor placed
            // it.
            if (isMoving)
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                    prevDirection = direction;
                    // Probes the point five pixels ahead of Position in the travel direction.
                    // Subtracting direction here and adding it back in the check cancel out, so
                    // the tested row is floor(yVal / Tile.Height).
                    float yVal = Position.Y + 5 * (int)direction;
                    int y = ((int)Math.Floor(yVal / Tile.Height)) - (int)direction;
                    int x = (int)Math.Floor(Position.X / Tile.Width);

                    if (Level.GetCollision(x, y + (int)direction) == TileCollision.Impassable || level.GetCollision(x, y + (int)direction) == TileCollision.Reaction)
                    {
                            // Reversing replaces movement for this frame, so the platform pauses
                            // for one frame at each turn.
                            direction = (FaceDirection)(-(int)direction);
                    }
                    else
                    {
                        velocity = new Vector2(0, (int)direction * MoveSpeed * elapsed);
                        // The step is truncated to whole pixels, so a step of 2.92 becomes 2 and
                        // the actual speed falls below MoveSpeed.
                        position += new Vector2(0, (float)(int)(Velocity.Y));
                    }
                    // The rectangle's centre equals Position cut to integers, which keeps the body
                    // aligned with the drawn sprite.
                    body.Position = new Vector2(FarseerPhysics.ConvertUnits.ToSimUnits(BoundingRectangle.Center.X), FarseerPhysics.ConvertUnits.ToSimUnits(BoundingRectangle.Center.Y));
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(GlobalAssets.enemyBackSheet, Position, texture, Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
        }
    }
}
