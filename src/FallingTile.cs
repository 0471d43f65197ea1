/*
 * A platform that bobs up and down in place until it is triggered, then drops, first slowly and
 * then fast. It can be triggered by a Farseer contact with a category 5 fixture or by the player
 * standing on it (PlayerIsOn). The constructor stores the level, start point and physics world,
 * then calls LoadContent, which builds the two animations, a static physics rectangle and the
 * contact handler. Each Update advances the bob or the fall, then moves the physics body to follow
 * the drawn tile. Dispose releases the body when the tile goes away.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;

namespace OCD
{
    class FallingTile
    {
        public Animation fall, notFall;
        private FaceDirection direction = FaceDirection.Right;
        private float waitTime = .5f;
        public AnimationPlayer sprite;
        Vector2 origin;
        float bounce;
        Vector2 basePosition;
        Level level;
        Vector2 velocity;
        Body body;
        World world;
        public bool falling;
        TileCollision collision;
        Rectangle localBounds;
        public float MoveSpeed;

        public FallingTile(Level level, Vector2 position, TileCollision collision, World world)
        {
            this.level = level;
            this.basePosition = position;
            this.collision = collision;
            falling = false;
            PlayerWasOn = false;
            this.world = world;
            LoadContent();
        }

        public Level Level
        {
            get { return level; }
        }

        public Vector2 Position
        {
            // Drawn position is the base point plus the vertical bob offset; while PlayerIsOn is
            // true, bounce keeps its last value, so the tile freezes where it was.
            get { return basePosition + new Vector2(0.0f, bounce); }
        }
        public Vector2 Velocity
        {
            get { return velocity; }
        }

        public bool PlayerIsOn { get; set; }
        public bool PlayerWasOn { get; set; }

        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - origin.X) + localBounds.X;
                // The top edge uses the full frame height, not origin.Y, so the rectangle sits one
                // frame above Position, shifted down 1 by localBounds.Y: with a 19 pixel frame and
                // Position.Y 200, top is 182 and bottom is 201.
                int top = (int)Math.Round(Position.Y - fall.FrameHeight) + localBounds.Y;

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
            notFall = new Animation(GlobalAssets.enemyBackSheet, 0.05f, true, 128, 19, 0, 69, 2);
            fall = new Animation(GlobalAssets.enemyBackSheet, 0.1f, false, 128, 19, 0, 69, 1);

            origin = new Vector2(fall.FrameWidth / 2f, fall.FrameHeight / 2f);

            sprite.PlayAnimation(notFall);

            // Farseer collision
            body = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(128 - 4), ConvertUnits.ToSimUnits(9), 1f);
            // The rectangle is 124 by 9 pixels and static, so the solver never moves it; Update
            // places it by hand every frame.
            body.BodyType = BodyType.Static;
            body.Position = new Vector2(ConvertUnits.ToSimUnits(basePosition.X), ConvertUnits.ToSimUnits(basePosition.Y));
            body.CollisionCategories = Category.Cat4;
            body.CollidesWith = Category.Cat5;
            // Only category 5 fixtures can touch this body, and continuous collision checks
            // against them are skipped.
            body.IgnoreCCDWith = Category.Cat5;

            // Any contact that passes the category filter starts the fall; returning true keeps
            // the contact active so the toucher is still blocked.
            body.OnCollision += new OnCollisionEventHandler((fixtureA, fixtureB, contact) =>
            {
                falling = true;
                return true;
            });

            localBounds = new Rectangle(0, 1, fall.FrameWidth, fall.FrameHeight);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (!PlayerIsOn)
            {
                // Adding the X position to the phase puts neighbouring tiles out of step; the
                // period is 2π/3, about 2.1 s, and with a 19 pixel frame the swing is ±4.75
                // pixels.
                double t = gameTime.TotalGameTime.TotalSeconds * 3.0 + Position.X * -0.75f;
                bounce = (float)Math.Sin(t) * 0.25f * fall.FrameHeight;
            }

            // Nothing in this class clears falling, so once set the tile keeps falling.
            if (PlayerIsOn) falling = true;

            // Falling
            if (falling)
            {
                sprite.PlayAnimation(fall);
                // For the first 0.5 s the tile creeps at 80 pixels per second, then it speeds up
                // to 800.
                if (waitTime > 0)
                {
                    MoveSpeed = 80.0f;
                    // Wait for some amount of time.
                    waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                }

                if (waitTime <= 0.0f)
                {
                    MoveSpeed = 800.0f;
                }
                // The sign comes from (int)direction; at 60 frames per second, 800 × 0.0167 is
                // about 13.3 pixels per frame.
                velocity = new Vector2(0, (int)direction * MoveSpeed * elapsed);
                basePosition += Velocity;
            }
            // The body is moved to the bounding rectangle's centre, 5 pixels higher, after the
            // fall step, so physics sees this frame's position.
            body.Position = new Vector2(ConvertUnits.ToSimUnits(BoundingRectangle.Center.X), ConvertUnits.ToSimUnits(BoundingRectangle.Center.Y - 5));
        }
        public void Dispose()
        {
            body.Dispose();
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draws at Position, which includes the bob offset.
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);

        }
    }
}
