/*
 * Runs a saw hazard that winds up in place, then advances vertically, with a horizontal arm and a
 * tall black wall below it. UpdateSaw lowers spawnTimer and ramps the blade's spin. Update starts
 * counting startTimer only once spawnTimer is spent, then moves the saw along Y each frame unless
 * stop is set. It also rebuilds wallRect just under the saw. Draw offsets every piece 32 pixels
 * left of position.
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
    class AdvancingBuzzsawUp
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
        /// Per-frame displacement along Y, already multiplied by elapsed seconds; zero while stop
        /// holds.
        /// </summary>
        public Vector2 velocity;
        TileCollision collision;

        // Direction the saw advances in.
        FaceDirection direction = FaceDirection.Left;

        /// <summary>
        /// Faster than the sideways saws: 150 pixels per second per unit of direction, about 2.5
        /// pixels per frame at 60 frames per second.
        /// </summary>
        private const float MoveSpeed = 150.0f;

        public float RotationAngle;

        /// <summary>
        /// spawnTimer (3 s) must run out in UpdateSaw before Update lowers startTimer (1 s); only
        /// then does the saw move.
        /// </summary>
        public TimeSpan spawnTimer;
        public TimeSpan startTimer;

        public bool stop;

        public Rectangle wallRect;

        /// <summary>
        /// Draw shows a blade frame only for 0, 1 or 2; other values leave just the arm and wall.
        /// </summary>
        public int bloodLevel;

        public AdvancingBuzzsawUp(Level level, Vector2 position, TileCollision collision)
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
        /// Centered on Position itself, even though Draw places the blade 32 pixels to its left.
        /// </summary>
        public Circle BoundingCircle
        {
            get { return new Circle(Position, 58.181816f); }
        }

        public void LoadContent()
        {
            // Blade frames here are 128 by 128, so origin is (64, 64).
            texture = new Rectangle(146, 191, 128, 128);

            textureBlood = new Rectangle(146, 321, 128, 128);

            textureHeavyBlood = new Rectangle(276, 191, 128, 128);

            arm = new Rectangle(0, 45, 256, 100);

            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);

            // A 256 by 48 strip centered horizontally on position, starting 77 pixels below it;
            // for position (400, 200) it sits at (272, 277).
            wallRect = new Rectangle((int)position.X - arm.Width / 2, (int)position.Y + 77, arm.Width, 48);

            blankWall = new Rectangle(0, 140, 1, 1);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (spawnTimer <= TimeSpan.Zero)
            {
                startTimer -= gameTime.ElapsedGameTime;

                // UpdateSaw keeps subtracting after zero, so this pins it there.
                spawnTimer = TimeSpan.Zero;
            }

            if (startTimer <= TimeSpan.Zero)
            {
                if (!stop)
                {
                    // Direction only scales Y here; its integer value sets whether the saw rises
                    // or falls.
                    velocity = new Vector2(0, (int)direction * MoveSpeed * elapsed);

                    position += velocity;
                }

                else
                {
                    velocity = new Vector2(0, 0);
                }

                startTimer = TimeSpan.Zero;
            }

            wallRect = new Rectangle((int)position.X - arm.Width / 2, (int)position.Y + 77, arm.Width, 48);
        }

        public void UpdateSaw(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            spawnTimer -= gameTime.ElapsedGameTime;

            float msElapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            
            // No spin while more than 2 s remain, then 1, 2 and 4 radians per second as spawnTimer
            // falls past 2 s, 1 s and 0. The modulo holds the angle within one turn of zero.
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
                spriteBatch.Draw(GlobalAssets.sawSheet, new Vector2(position.X - 32, position.Y), texture,
                                Color.White, RotationAngle, origin, 1.0f, SpriteEffects.None, 0f);
            }

            else if (bloodLevel == 1)
            {
                spriteBatch.Draw(GlobalAssets.sawSheet, new Vector2(position.X - 32, position.Y), textureBlood,
                                Color.White, RotationAngle, origin, 1.0f, SpriteEffects.None, 0f);

            }

            else if (bloodLevel == 2)
            {
                spriteBatch.Draw(GlobalAssets.sawSheet, new Vector2(position.X - 32, position.Y), textureHeavyBlood,
                                Color.White, RotationAngle, origin, 1.0f, SpriteEffects.None, 0f);
            }

            // Centers the 256-pixel arm under the blade's drawn center and raises it 17 pixels, so
            // for position (400, 200) it starts at (240, 183).
            spriteBatch.Draw(GlobalAssets.sawSheet, new Vector2(position.X - 32 - arm.Width / 2, position.Y - 17), arm, Color.White);

            // Stretches a 1x1 patch into a 256 by 768 black column from 160 pixels left of
            // position and 80 pixels below it, matching the arm's horizontal span.
            spriteBatch.Draw(GlobalAssets.sawSheet, new Rectangle((int)position.X - 160, (int)position.Y + 80, 256, 768), blankWall, Color.Black);


        }
    }
}
