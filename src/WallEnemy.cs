using Microsoft.Xna.Framework;

namespace OCD
{
    /// <summary>
    /// An enemy that rolls along the top of a wall. The level places it inside the wall's row,
    /// raised 40 px, so it paces the row of solid cells it stands in and turns at their ends.
    /// </summary>
    class WallEnemy : Enemy
    {
        public WallEnemy(Level level, Vector2 position, bool isReverse)
            : base(level, position, isReverse)
        {
        }
    }
}
