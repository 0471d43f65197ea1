/*
 * A larger, slower twin of RotatingBuzzsaw: the blade is 144 pixels and sits 320 pixels out,
 * orbiting at half the rate and spinning at half the rate. The constructor fixes the pivot and
 * picks the sheet regions. Update moves both angles from elapsed time and recomputes the blade
 * centre after saving the old one in prevPosition. BoundingCircle and Draw read that centre, so
 * both rely on Update having run.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OCD
{
    class RotatingBuzzsawLarge
    {
        private Rectangle arm;
        private Rectangle texture;
        private Rectangle textureBlood;
        private Rectangle textureHeavyBlood;
        private Vector2 origin;

        private Level level;
        private Vector2 position;
        public Vector2 bladePosition;
        public float sawAngle;
        public float rotationAngle;
        public int bloodLevel;
        private bool reverse;

        public Vector2 prevPosition;

        public RotatingBuzzsawLarge(Level level, Vector2 position, bool reverse)
        {
            this.level = level;
            // The pivot is stored 48 pixels above the point passed in, and Position returns this
            // shifted value.
            this.position = new Vector2(position.X, position.Y - 48);
            this.reverse = reverse;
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
        public Circle BoundingCircle
        {
            get
            {
                // Radius 64 is a little under half the 144-pixel blade frame.
                return new Circle(
                    bladePosition,
                    64);
            }
        }

        public void LoadContent()
        {
            texture = new Rectangle(258,
                45,
                144,
                144
                );
            textureBlood = new Rectangle(0,
                176,
                144,
                144
                );
            textureHeavyBlood = new Rectangle(0,
                322,
                144,
                144
                );

            arm = new Rectangle(0,
                0,
                357,
                43
                );

            // Integer halves give (72, 72), shared by all three 144 by 144 blade regions.
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
        }

        public void Update(GameTime gameTime)
        {
            // Saved before the recompute, so it holds the blade centre from the previous Update.
            prevPosition = bladePosition;
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            float twoPI = (float)(Math.PI * 2);

            // The orbit turns one radian per 600 ms, a full turn in about 3770 ms, which is about
            // 0.028 radians per 16.7 ms frame.
            if (reverse)
            {
                rotationAngle -= elapsed / 600.0f;
            }
            else
            {
                rotationAngle += elapsed / 600.0f;
            }

            // The remainder keeps the sign of the left operand, so the angle stays within (-2π,
            // 2π).
            rotationAngle = rotationAngle % twoPI;

            // The blade always spins backward at one radian per millisecond, and the remainder
            // keeps the angle within (-2π, 0].
            sawAngle -= elapsed;
            sawAngle = sawAngle % twoPI;

            float x = (float)Math.Cos(rotationAngle);
            float y = (float)Math.Sin(rotationAngle);
            // Radius 320 around the pivot; an angle of π/2 puts the blade at (X, Y + 320).
            bladePosition = new Vector2(position.X + 320 * x, position.Y + 320 * y);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // A bloodLevel outside 0 to 2 skips the blade, but the arm below is still drawn.
            if (bloodLevel == 0)
            {
                spriteBatch.Draw(GlobalAssets.sawSheet, bladePosition, texture, Color.White, sawAngle, origin, 1.0f, SpriteEffects.None, 0.0f);
            }
            else if (bloodLevel == 1)
            {
                spriteBatch.Draw(GlobalAssets.sawSheet, bladePosition, textureBlood, Color.White, sawAngle, origin, 1.0f, SpriteEffects.None, 0.0f);
            }
            else if (bloodLevel == 2)
            {
                spriteBatch.Draw(GlobalAssets.sawSheet, bladePosition, textureHeavyBlood, Color.White, sawAngle, origin, 1.0f, SpriteEffects.None, 0.0f);
            }

            // The arm turns with the orbit angle about the point (12.5, 21.5) in its region, so it
            // stays on the pivot.
            spriteBatch.Draw(GlobalAssets.sawSheet, position, arm, Color.White, rotationAngle, new Vector2(12.5f, 21.5f), 1.0f, SpriteEffects.None, 0.0f);
        }
    }
}
