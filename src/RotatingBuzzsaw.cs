/*
 * Swings a spinning saw blade around a fixed pivot at the end of an arm, and draws both from one
 * shared sprite sheet. The constructor fixes the pivot and the direction and picks the sheet
 * regions. Update advances the orbit angle and the spin angle from elapsed time and recomputes the
 * blade centre, keeping the old centre in prevPosition. BoundingCircle and Draw read that centre,
 * so they follow the blade only after Update has run. bloodLevel picks which blade frame is drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OCD
{
    class RotatingBuzzsaw {
        private Rectangle arm;
        private Rectangle texture;
        private Rectangle textureBlood;
        private Rectangle textureHeavyBlood;
        private Vector2 origin;

        private Level level;
        private Vector2 position;
        /// <summary>
        /// Blade centre; it stays (0, 0) until the first Update.
        /// </summary>
        public Vector2 bladePosition;
        public float sawAngle;
        public float rotationAngle;
        /// <summary>
        /// 0, 1 or 2 picks the plain, bloodied or heavily bloodied frame in Draw; any other value
        /// draws only the arm.
        /// </summary>
        public int bloodLevel;
        private bool reverse;

        /// <summary>
        /// Blade centre before the latest Update, so callers can compare both ends of this frame's
        /// movement.
        /// </summary>
        public Vector2 prevPosition;

        public RotatingBuzzsaw(Level level, Vector2 position, bool reverse) {
            this.level = level;
            this.position = position;
            this.reverse = reverse;
            LoadContent();
        }

        public Level Level
        {
            get { return level; }
        }
        public Vector2 Position {
            get { return position; }
        }
        public Circle BoundingCircle {
            get {
                // Radius 42 is a little under half the 96-pixel blade frame.
                return new Circle(
                    bladePosition,
                    42);
            }
        }

        public void LoadContent() {
            texture = new Rectangle(404,
                0,
                96,
                96
                );
            textureBlood = new Rectangle(276,
                321,
                96,
                96
                );
            textureHeavyBlood = new Rectangle(406,
                98,
                96,
                96
                );

            arm = new Rectangle(0,
                147,
                219,
                27
                );

            // Integer halves of the 96 by 96 region give (48, 48), so the blade spins in place on
            // bladePosition; all three blade regions share this size and so share this origin.
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
        }

        public void Update(GameTime gameTime) {
            prevPosition = bladePosition;
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            float twoPI = (float)(Math.PI * 2);

            // The orbit turns one radian per 300 ms, a full turn in about 1885 ms, which is about
            // 0.056 radians in a 16.7 ms frame; reverse runs it the other way.
            if (reverse)
            {
                rotationAngle -= elapsed / 300.0f;
            }
            else 
            {
                rotationAngle += elapsed / 300.0f;
            }
            
            // A C# float remainder keeps the sign of the left operand, so the angle stays within
            // (-2π, 2π) and stays negative on the reverse path.
            rotationAngle = rotationAngle % twoPI;

            // The blade always spins backward at 2 radians per millisecond, about 33 radians per
            // 16.7 ms frame, and the remainder keeps the angle within (-2π, 0].
            sawAngle -= elapsed * 2.0f;
            sawAngle = sawAngle % twoPI;

            float x = (float)Math.Cos(rotationAngle);
            float y = (float)Math.Sin(rotationAngle);
            // Point on a circle of radius 192 around the pivot; angle 0 puts the blade at (X +
            // 192, Y).
            bladePosition = new Vector2(position.X + 192 * x, position.Y + 192 * y);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
            if (bloodLevel == 0) {
                spriteBatch.Draw(GlobalAssets.sawSheet, bladePosition, texture, Color.White, sawAngle, origin, 1.0f, SpriteEffects.None, 0.0f);
            }
            else if (bloodLevel == 1) {
                spriteBatch.Draw(GlobalAssets.sawSheet, bladePosition, textureBlood, Color.White, sawAngle, origin, 1.0f, SpriteEffects.None, 0.0f);
            }
            else if (bloodLevel == 2) {
                spriteBatch.Draw(GlobalAssets.sawSheet, bladePosition, textureHeavyBlood, Color.White, sawAngle, origin, 1.0f, SpriteEffects.None, 0.0f);
            }
            
            // The arm is rotated by the orbit angle about a point 13.5 pixels into its region, so
            // it stays on the pivot and points toward the blade.
            spriteBatch.Draw(GlobalAssets.sawSheet, position, arm, Color.White, rotationAngle, new Vector2(13.5f, 13.5f), 1.0f, SpriteEffects.None, 0.0f);
        }
    }
}
