using Microsoft.Xna.Framework.Graphics;

namespace OCD
{
    /// <summary>
    /// An animation reel of the stickman sheets. Frames are laid out in rows of fixed-size cells;
    /// StickmanPlayer picks each frame's cell by the animation's name.
    /// </summary>
    public class StickmanAnimation : Animation
    {
        public StickmanAnimation(Texture2D texture, float frameTime, bool isLooping, int frameCount, int frameWidth, int frameHeight, string name)
            : base(texture, frameTime, isLooping, frameWidth, frameHeight, 0, 0, frameCount, name)
        {
        }
    }
}
