/*
 * Runs a saw hazard that spins up in place, then advances sideways as a blade on an arm with a
 * black wall trailing behind it. UpdateSaw lowers spawnTimer and spins the blade faster as it runs
 * down. Update then lowers startTimer and, once that is also spent, moves the saw each frame
 * unless stop is set. The two methods share these timers, so Update's countdown never starts
 * unless UpdateSaw runs. Draw places the blade, arm and wall around the saw's position.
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
    class AdvancingBuzzsaw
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
        /// Holds the displacement applied in the last frame, not a per-second rate, because Update
        /// already multiplies by elapsed seconds; it is zero while stopped.
        /// </summary>
        public Vector2 velocity;
        TileCollision collision;

        // Direction the saw advances in.
        FaceDirection direction = FaceDirection.Right;

        private const float MoveSpeed = 100.0f;

        public float RotationAngle;

        /// <summary>
        /// spawnTimer starts at 3 s and is lowered by UpdateSaw; startTimer starts at 1 s and is
        /// lowered by Update only after spawnTimer reaches zero, so movement begins about 4 s after
        /// construction.
        /// </summary>
        public TimeSpan spawnTimer;
        public TimeSpan startTimer;

        public bool stop;

        public Rectangle wallRect;

        /// <summary>
        /// Picks the blade frame in Draw: 0 clean, 1 bloodied, 2 heavy; any other value draws no
        /// blade, only the arm and wall.
        /// </summary>
        public int bloodLevel;

        public AdvancingBuzzsaw(Level level, Vector2 position, TileCollision collision)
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

            // Depends on position, which is why the constructor assigns it before calling
            // LoadContent; for example, position (500, 300) gives a 64 by 256 strip at (372, 172),
            // 64 to 128 pixels behind the blade's center.
            wallRect = new Rectangle((int)position.X - 128, (int)position.Y - arm.Height / 2, 64, arm.Height);  
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (spawnTimer <= TimeSpan.Zero)
            {
                startTimer -= gameTime.ElapsedGameTime;

                // UpdateSaw keeps subtracting past zero, so this clamps it back each frame.
                spawnTimer = TimeSpan.Zero;
            }

            if (startTimer <= TimeSpan.Zero)
            {
                if (!stop)
                {
                    // Sign and size come from the integer value of direction; at 60 frames per
                    // second elapsed is about 0.0167, so each unit moves about 1.67 pixels per
                    // frame.
                    velocity = new Vector2((int)direction * MoveSpeed * elapsed, 0);

                    position += velocity;
                }

                else
                {
                    velocity = new Vector2(0, 0);
                }

                startTimer = TimeSpan.Zero;
            }

            wallRect = new Rectangle((int)position.X - 128, (int)position.Y - arm.Height / 2, 64, arm.Height);
        }

        public void UpdateSaw(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            spawnTimer -= gameTime.ElapsedGameTime;

            float msElapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Spin ramps in stages: none above 2 s left, then 1, 2 and finally 4 radians per
            // second. The modulo keeps the angle within one turn of zero on either side, since C#
            // % keeps the dividend's sign.
            if (spawnTimer <= TimeSpan.FromSeconds(2) && spawnTimer > TimeSpan.FromSeconds(1))
            {
                RotationAngle += elapsed;
                float circle = MathHelper.Pi * 2;
                RotationAngle = RotationAngle % circle;
            }

            if (spawnTimer <= TimeSpan.FromSeconds(1) && spawnTimer > TimeSpan.Zero)
            {
                RotationAngle += elapsed * 2;
                float circle = MathHelper.Pi * 2;
                RotationAngle = RotationAngle % circle;
            }

            if (spawnTimer <= TimeSpan.Zero)
            {
                RotationAngle += elapsed * 4;
                float circle = MathHelper.Pi * 2;
                RotationAngle = RotationAngle % circle;
            }

            if (startTimer <= TimeSpan.Zero)
            {
                RotationAngle -= msElapsed;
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

            // The 84-pixel arm ends 13 pixels right of the blade's center, with its 256-pixel
            // height centered on it.
            spriteBatch.Draw(GlobalAssets.sawSheet, new Vector2(position.X - arm.Width + 13, position.Y - arm.Height / 2), arm, Color.White);

            // Stretches a 1x1 patch into an 800 by 256 black block ending 70 pixels left of the
            // blade's center, so it follows the saw.
            spriteBatch.Draw(GlobalAssets.sawSheet, new Rectangle((int)position.X - 870, (int)position.Y - 128, 800, 256), blankWall, Color.Black);


        }
    }
}
