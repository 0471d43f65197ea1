/*
 * A spinning saw hazard drawn from GlobalAssets.sawSheet. LoadContent picks a clean and two bloody
 * 96x96 frames plus a 27x27 cap. Update lowers RotationAngle with elapsed time. Draw renders the
 * frame chosen by the public bloodLevel, rotated about its centre, then draws the unrotated cap
 * over it, and BoundingCircle gives a circle of radius 40 at Position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OCD
{
    class Buzzsaw
    {
        private Level level;
        public Level Level
        {
            get { return level; }
        }

        private Rectangle texture;
        private Rectangle textureBlood;
        private Rectangle textureHeavyBlood;
        private Rectangle cap;

        Vector2 origin;
        private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
        }

        public float RotationAngle;

        public Circle BoundingCircle
        {
            // Position is the blade centre, since Draw rotates about origin (48,48).
            get { return new Circle(Position, 40f); }
        }

        public int bloodLevel;

        public Buzzsaw(Level level, Vector2 position)
        {
            this.level = level;
            this.position = position;

            LoadContent();
        }

        public void LoadContent()
        {
            texture = new Rectangle(404, 0, 96, 96);
            textureBlood = new Rectangle(276, 321, 96, 96);
            textureHeavyBlood = new Rectangle(406, 98, 96, 96);
            // The cap is drawn with the blade's (48,48) origin. Its offset of 48 - 13 = 35 pixels
            // therefore puts its top-left 13 pixels up and left of Position, which centres the
            // 27-pixel cap on the blade.
            cap = new Rectangle(359, 0, 27, 27);

            // Origin center
            origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
        }

        public void Update(GameTime gameTime)
        {
            float time = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Counter-clockwise rotation based on time
            RotationAngle -= time * 1.0f;

            const float revolution = (float)Math.PI * 2;      
            // The angle drops one radian per elapsed millisecond, and C# % keeps the sign, so it
            // stays in (-2π, 0]. Example: from 0 over a 16.67 ms frame, -16.67 % 6.283 ≈ -4.10.
            RotationAngle = RotationAngle % (revolution);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // A bloodLevel outside 0 to 2 draws no blade, only the cap.
            if (bloodLevel == 0)
            {
                spriteBatch.Draw(GlobalAssets.sawSheet, Position, texture, Color.White, RotationAngle, origin, 1f, SpriteEffects.None, 0);
            }
            else if (bloodLevel == 1)
            {
                spriteBatch.Draw(GlobalAssets.sawSheet, Position, textureBlood, Color.White, RotationAngle, origin, 1f, SpriteEffects.None, 0);
            }
            else if (bloodLevel == 2)
            {
                spriteBatch.Draw(GlobalAssets.sawSheet, Position, textureHeavyBlood, Color.White, RotationAngle, origin, 1f, SpriteEffects.None, 0);
            }

            //Drawing to main center of origin, and added the cap on top to act as the 'anchor'
            spriteBatch.Draw(GlobalAssets.sawSheet, new Vector2(Position.X + texture.Width / 2 - cap.Width / 2, Position.Y + texture.Height / 2 - cap.Height / 2), cap, Color.White, 0, origin, 1f, SpriteEffects.None, 0);
        }
    }
}
