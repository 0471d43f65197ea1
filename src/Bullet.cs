/*
 * Holds one projectile's state: a sprite, position, rotation, velocity and alive flag. It starts
 * inactive at the origin with no motion, and nothing here moves it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace OCD
{
    class Bullet
    {
        public Texture2D sprite;
        public Vector2 position;
        public float rotation;
        public Vector2 center;
        public Vector2 velocity;
        public bool alive;

        public Bullet(Texture2D loadedTexture)
        {
            rotation = 0;
            position = Vector2.Zero;
            sprite = loadedTexture;
            center = new Vector2(sprite.Width / 2, sprite.Height / 2);
            velocity = Vector2.Zero;
            alive = false;
        }

        public Rectangle rectangle
        {
            // Uses position as the top-left corner and the full texture size, truncating to int,
            // while center marks the sprite middle.
            get { return new Rectangle((int)position.X, (int)position.Y, sprite.Width, sprite.Height); }
        } 
    }
}
