/*
 * Draws one pipe tile and its background from sprite sheets, with the source regions chosen once
 * at construction. The constructor stores the tile's type and flip mode, rolls a random background
 * variant and calls LoadContent to turn both into source rectangles. Draw renders the pipe piece
 * with the requested flip, and DrawBackground renders the chosen background at the same position,
 * so callers can draw the two in separate passes.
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
    internal class PipeTile
    {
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

        private Rectangle pipeRect;
        private Rectangle backgroundRect;

        /// <summary>
        /// One Random is shared by all tiles, so tiles built in quick succession still get varied
        /// backgrounds instead of each new time-seeded instance repeating the same value.
        /// </summary>
        private static Random rand = new Random();
        private int random;

        int type;
        int flip;

        /// <summary>
        /// Constructs a new tile.
        /// </summary>
        public PipeTile(Level level, Vector2 position, int type, int flip)
        {
            this.level = level;
            this.position = position;
            this.type = type;
            this.flip = flip;


            // Next(0, 3) excludes the upper bound and gives 0, 1 or 2, one for each background
            // case below. It is rolled once, so a tile keeps the same background across frames.
            random = rand.Next(0, 3);

            LoadContent();
        }

        public void LoadContent()
        {
            switch (random)
            {
                case 0:
                    backgroundRect = new Rectangle(0, 0, 64, 48);
                    break;
                case 1:
                    backgroundRect = new Rectangle(64, 0, 64, 48);
                    break;
                case 2:
                    backgroundRect = new Rectangle(0, 48, 64, 48);
                    break;
                default:
                    break;
            }
            // Types 0 to 9 each pick a 64 by 48 region of the pipe sheet; any other type leaves
            // pipeRect at its default value.
            if (type == 0) //long
            {
                pipeRect = new Rectangle(130, 0, 64, 48);
            }
            else if (type == 1) //alone
            {
                pipeRect = new Rectangle(0, 108, 64, 48);
            }
            else if (type == 2) //up
            {
                pipeRect = new Rectangle(0, 157, 64, 48);
            }
            else if (type == 3) //middle
            {
                pipeRect = new Rectangle(65, 108, 64, 48);
            }
            else if (type == 4) //start down
            {
                pipeRect = new Rectangle(0, 206, 64, 48);
            }
            else if (type == 5) //short pipe
            {
                pipeRect = new Rectangle(65, 157, 64, 48);
            }
            else if (type == 6) //down
            {
                pipeRect = new Rectangle(130, 98, 64, 48);
            }
            else if (type == 7) //start up right
            {
                pipeRect = new Rectangle(65, 206, 64, 48);
            }
            else if (type == 8) //acrosselp
            {
                pipeRect = new Rectangle(130, 147, 64, 48);
            }
            else if (type == 9) //horz end
            {
                pipeRect = new Rectangle(130, 49, 64, 48);
            }
        }

        /// <summary>
        /// Draws the pipe.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // A flip of 1 mirrors horizontally, 2 mirrors vertically, and any other value draws
            // unflipped.
            if(flip == 1)
            {
                // Flipped draws pass layer depth 1.0 while the plain overload below uses 0; this
                // only changes draw order when the batch sorts by depth.
                spriteBatch.Draw(GlobalAssets.pipeSheet, position, pipeRect, Color.White, 0.0f, Vector2.Zero, new Vector2(1.0f, 1.0f), SpriteEffects.FlipHorizontally, 1.0f);
            }
            else if(flip == 2)
            {
                spriteBatch.Draw(GlobalAssets.pipeSheet, position, pipeRect, Color.White, 0.0f, Vector2.Zero, new Vector2(1.0f, 1.0f), SpriteEffects.FlipVertically, 1.0f);
            }
            else
            {
                spriteBatch.Draw(GlobalAssets.pipeSheet, position, pipeRect, Color.White);
            }
        }

        public void DrawBackground(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Uses the same position as the pipe, so the background region lies directly under the
            // pipe piece.
            spriteBatch.Draw(GlobalAssets.backgroundSheet, position, backgroundRect, Color.White);
        }
    }
}
