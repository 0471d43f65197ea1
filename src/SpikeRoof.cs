/*
 * Places a spike hazard drawn from a 64 by 48 area of the enemy sheet, with a second blood-stained
 * frame chosen by bloodLevel. LoadContent shifts the spawn point up by the sprite height and left
 * by half its width, so the given point becomes the sprite's bottom-centre.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OCD
{
    class SpikeRoof
    {
        Level level;
        Vector2 position;
        Rectangle localBounds;
        public Rectangle spike;
        public Rectangle spikeBlood;
        public int bloodLevel;

        public SpikeRoof(Level level, Vector2 position)
        {
            this.level = level;
            this.position = position;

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

        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y) + localBounds.Y;

                // Drops the bottom 25 rows, so the hit box is only the top 23 pixels of the
                // sprite.
                return new Rectangle(left, top, localBounds.Width, localBounds.Height-25);
            }
        }



        public void LoadContent()
        {
            spike = new Rectangle(420, 324, 64, 48);
            spikeBlood = new Rectangle(420, 373, 64, 48);

            int width = 64;
            int left = (64 - width) / 2;
            int height = 48;
            int top = 48 - height;
            localBounds = new Rectangle(left, top, width, height);

            position = new Vector2(position.X - 32, position.Y - 48);
        }


        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // bloodLevel 0 shows the clean frame and 1 the bloody one; any other value draws
            // nothing.
            if (bloodLevel == 0) { spriteBatch.Draw(GlobalAssets.enemyBackSheet, position, spike, Color.White); }
            else if (bloodLevel == 1) { spriteBatch.Draw(GlobalAssets.enemyBackSheet, position, spikeBlood, Color.White); }
        }

    }
}
