/*
 * Holds a fixed point in a level and gives it a 32 by 24 box centred on that point, with no update
 * or draw logic.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OCD
{
    class ReactionBlock
    {
        private Level level;
        
        private Vector2 position;
        public ReactionBlock(Level level, Vector2 position) {
            this.level = level;
            this.position = position;
        }

        public Level Level
        {
            get { return level; }
        }
        public Vector2 Position {
            get { return position; }
        }

        public Rectangle BoundingRectangle
        {
            get {
                // Half the size is subtracted to centre the box, so position (100.7, 50) gives
                // (84, 38, 32, 24); fractions are truncated first.
                return new Rectangle(
                    (int)position.X - 16,
                    (int)position.Y - 12,
                    32,
                    24
                    );
            }
        }
    }
}
