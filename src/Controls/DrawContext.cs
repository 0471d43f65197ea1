using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;


namespace OCD.Controls
{
    /// <summary>
    /// Structure to initialize the Drawing Environment from External code
    /// </summary>
    public struct DrawContext
    {
        /// <summary>
        /// Plain struct; copies share the referenced device, batch and texture objects.
        /// </summary>
        public GraphicsDevice Device;
        public GameTime GameTime;
        public SpriteBatch SpriteBatch;
        public Texture2D BlankTexture;
        public Vector2 DrawOffset;
    }
}
