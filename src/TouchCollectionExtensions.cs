/*
 * Lets touch input be tested with one call on a TouchCollection.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace OCD
{
    public static class TouchCollectionExtensions
    {
		public static bool AnyTouch(this TouchCollection touchState)
        {
            foreach (TouchLocation location in touchState)
            {
				// A touch counts while Pressed or Moved; Released or Invalid locations are
				// ignored.
				if (location.State == TouchLocationState.Pressed || location.State == TouchLocationState.Moved)
                    return true;
            }
            return false;
        }
    }
}
