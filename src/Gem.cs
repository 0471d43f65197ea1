/*
 * A spinning collectible coin with a fixed position and a circle the level can test for pickup. On
 * a handful of level indices it is lifted 25 pixels before the circle is built, so both drawing
 * and collision use the raised point.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OCD
{
    class Gem
    {
        public Animation spin;
        public AnimationPlayer sprite;
        Level level;
        Vector2 position;
        public Circle BoundingCircle;

        public Gem(Level level, Vector2 position)
        {
            this.level = level;
            this.position = position;
            LoadContent();

            // Only these level indices move the gem up; on all others it stays at the given point.
            if(level.levelIndex == 40 || level.levelIndex == 41 || level.levelIndex == 43 || level.levelIndex == 42 || level.levelIndex == 45 || level.levelIndex == 47 || level.levelIndex == 48) 
            {
                this.position = new Vector2(position.X, position.Y - 25) ;
            }


            // The circle is centred half a frame above the position, with radius FrameHeight /
            // 1.7; a 34 pixel frame gives radius 20.
            BoundingCircle = new Circle(new Vector2(this.position.X, this.position.Y - spin.FrameHeight / 2), spin.FrameHeight/1.7f);
        }
        public Level Level
        {
            get { return level; }
        }
        public Vector2 Position
        {
            get { return position; }
        }

        public void LoadContent()
        {
            spin = new Animation(GlobalAssets.coinSheet, 0.075f, true, 9);
            sprite.PlayAnimation(spin);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);
        }
    }
}
