// Stands in for MonoGame's Android-only parts (AndroidGameActivity, Game.Activity) and the SpriteBatch.Draw overload MonoGame 3.8 removed.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The activity that hosts the game. The newest one created is Game.Activity.
    /// </summary>
    public class AndroidGameActivity : Android.App.Activity
    {
        internal static AndroidGameActivity current;

        public AndroidGameActivity()
        {
            current = this;
        }
    }

    public static class GameActivityExtension
    {
        extension(Game)
        {
            public static AndroidGameActivity Activity { get { return AndroidGameActivity.current; } }
        }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    public static class SpriteBatchExtensions
    {
        /// <summary>
        /// The old all-in-one Draw: with a destination rectangle it fills that rectangle and
        /// ignores scale; otherwise it draws at position, scaled.
        /// </summary>
        public static void Draw(this SpriteBatch spriteBatch, Texture2D texture, Vector2? position = null,
            Rectangle? destinationRectangle = null, Rectangle? sourceRectangle = null, Vector2? origin = null,
            float rotation = 0f, Vector2? scale = null, Color? color = null,
            SpriteEffects effects = SpriteEffects.None, float layerDepth = 0f)
        {
            if (destinationRectangle.HasValue)
                spriteBatch.Draw(texture, destinationRectangle.Value, sourceRectangle, color ?? Color.White,
                    rotation, origin ?? Vector2.Zero, effects, layerDepth);
            else
                spriteBatch.Draw(texture, position ?? Vector2.Zero, sourceRectangle, color ?? Color.White,
                    rotation, origin ?? Vector2.Zero, scale ?? Vector2.One, effects, layerDepth);
        }
    }
}
