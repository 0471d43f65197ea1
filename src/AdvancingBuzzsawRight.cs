/*
 * Runs the mirror of the sideways saw hazard: the blade advances with its arm and black wall on
 * its right side, and spins the opposite way. UpdateSaw counts spawnTimer down while the blade
 * winds up. Update waits for that, then counts down startTimer before moving the saw along X each
 * frame unless stop is set. Draw renders the blade frame for bloodLevel, then a flipped arm and
 * the wall.
 */
using System;
using System.Runtime.Serialization.Json;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace OCD
{
    class AdvancingBuzzsawRight
    {
        Rectangle texture;
        Rectangle textureBlood;
        Rectangle textureHeavyBlood;
        Rectangle arm;
        Vector2 origin;
        Rectangle blankWall;

        Level level;
        Vector2 position;
        /// <summary>
        /// Per-frame displacement, already scaled by elapsed seconds, and zero while stop holds.
        /// </summary>
        public Vector2 velocity;
        TileCollision collision;

        // Direction the saw advances in.
        FaceDirection direction = FaceDirection.Left;

        private const float MoveSpeed = 100.0f;

        public float RotationAngle;

        /// <summary>
        /// Movement needs both timers at zero: 3 s of wind-up in UpdateSaw, then 1 s counted in
        /// Update.
        /// </summary>
        public TimeSpan spawnTimer;
        public TimeSpan startTimer;

        public bool stop;

        /// <summary>
        /// A 64-pixel-wide strip the arm's height, kept 64 to 128 pixels right of the blade's
        /// center and rebuilt each Update.
        /// </summary>
        public Rectangle wallRect;

        /// <summary>
        /// Only 0, 1 and 2 select a blade frame in Draw; other values draw the arm and wall alone.
        /// </summary>
        public int bloodLevel;

        public AdvancingBuzzsawRight(Level level, Vector2 position, TileCollision collision)
        {
            this.level = level;
            this.position = position;
            this.collision = collision;

            this.spawnTimer = TimeSpan.FromSeconds(3);
            this.startTimer = TimeSpan.FromSeconds(1);
            this.stop = false;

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

        /// <summary>
        /// Centered on Position with radius 40, a little under the 48-pixel half-width of the
        /// 96-pixel blade frame.
        /// </summary>
        public Circle BoundingCircle
        {
            get { return new Circle(Position, 40); }
        }

        public void LoadContent()
        {
            texture = new Rectangle(404, 0, 96, 96);

            textureBlood = new Rectangle(276, 321, 96, 96);

            textureHeavyBlood = new Rectangle(406, 98, 96, 96);

            arm = new Rectangle(406, 196, 84, 256);

            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);

            blankWall = new Rectangle(0, 140, 1, 1);

            // Example: position (500, 300) gives a 64 by 256 strip at (564, 172), so the
            // constructor must set position before this runs.
            wallRect = new Rectangle((int)position.X  + 64, (int)position.Y - arm.Height / 2, 64, arm.Height);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (spawnTimer <= TimeSpan.Zero)
            {
                startTimer -= gameTime.ElapsedGameTime;

                // Clamps the value UpdateSaw drives below zero so the check stays true on later
                // frames.
                spawnTimer = TimeSpan.Zero;
            }

            if (startTimer <= TimeSpan.Zero)
            {
                if (!stop)
                {
                    // The integer value of direction gives both sign and scale; at 60 frames per
                    // second each unit moves about 1.67 pixels.
                    velocity = new Vector2((int)direction * MoveSpeed * elapsed, 0);

                    position += velocity;
                }

                else
                {
                    velocity = new Vector2(0, 0);
                }

                startTimer = TimeSpan.Zero;
            }

            wallRect = new Rectangle((int)position.X + 64, (int)position.Y - arm.Height / 2, 64, arm.Height);
        }

        public void UpdateSaw(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            spawnTimer -= gameTime.ElapsedGameTime;

            float msElapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            
            // Spin ramps through three stages as spawnTimer drops past 2 s, 1 s and 0, at 1, 2 and
            // 4 radians per second, subtracted here so the blade turns opposite to the left-hand
            // saw. The angle stays within one turn of zero.
            if (spawnTimer <= TimeSpan.FromSeconds(2) && spawnTimer > TimeSpan.FromSeconds(1))
            {
                RotationAngle -= elapsed;
                float circle = MathHelper.Pi * 2;
                RotationAngle = RotationAngle % circle;
            }

            if (spawnTimer <= TimeSpan.FromSeconds(1) && spawnTimer > TimeSpan.Zero)
            {
                RotationAngle -= elapsed * 2;
                float circle = MathHelper.Pi * 2;
                RotationAngle = RotationAngle % circle;
            }

            if (spawnTimer <= TimeSpan.Zero)
            {
                RotationAngle -= elapsed * 4;
                float circle = MathHelper.Pi * 2;
                RotationAngle = RotationAngle % circle;
            }

            if (startTimer <= TimeSpan.Zero)
            {
                RotationAngle += msElapsed;
                float circle = MathHelper.Pi * 2;
                RotationAngle = RotationAngle % circle;
            }

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (bloodLevel == 0)
            {
                spriteBatch.Draw(GlobalAssets.sawSheet, position, texture,
                                Color.White, RotationAngle, origin, 1.0f, SpriteEffects.None, 0f);
            }

            else if (bloodLevel == 1)
            {
                spriteBatch.Draw(GlobalAssets.sawSheet, position, textureBlood,
                                Color.White, RotationAngle, origin, 1.0f, SpriteEffects.None, 0f);

            }

            else if (bloodLevel == 2)
            {
                spriteBatch.Draw(GlobalAssets.sawSheet, position, textureHeavyBlood,
                                Color.White, RotationAngle, origin, 1.0f, SpriteEffects.None, 0f);
            }

            // Drawn flipped so the arm extends rightward from 13 pixels left of the blade's
            // center.
            spriteBatch.Draw(GlobalAssets.sawSheet, new Vector2(position.X - 13, position.Y - arm.Height / 2), arm, Color.White, 0f, Vector2.Zero, 1.0f, SpriteEffects.FlipHorizontally, 0f);

            // Stretches a 1x1 patch into an 800 by 256 black block starting 70 pixels right of the
            // blade's center.
            spriteBatch.Draw(GlobalAssets.sawSheet, new Rectangle((int)position.X + 70, (int)position.Y - 128, 800, 256), blankWall, Color.Black);


        }
    }
}
