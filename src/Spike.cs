/*
 * Places a spike hazard: the constructor stores the spawn point and LoadContent turns it into the
 * top-left corner of a 64 by 19 sprite whose collision box covers the whole sprite.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OCD
{
    class Spike
    {
        Level level;
        Vector2 position;
        Rectangle localBounds;
        Rectangle spike;

        public Spike(Level level, Vector2 position)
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

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }



        public void LoadContent()
        {
            spike = new Rectangle(0, 476, 64, 19);

            int width = 64;
            int left = (64 - width) / 2;
            int height = 19;
            int top = 19 - height;
            localBounds = new Rectangle(left, top, width, height);

            // Moves the given point from bottom-centre to top-left; e.g. (100,200) becomes
            // (68,181), giving BoundingRectangle (68,181,64,19). Each call shifts again, so only
            // the constructor's call should run.
            position = new Vector2(position.X-32, position.Y-19);
        }

        
        public void Update(GameTime gameTime)
        {
        }


        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draws from a fixed source area of the shared enemy sheet.
            spriteBatch.Draw(GlobalAssets.enemyBackSheet, position, spike, Color.White);
        }

    }
}
