/*
 * An enemy rolls along a row of level tiles, spinning its body sprite in the direction of travel
 * and sliding an eye pupil toward that side. Update reads Level.GetCollision to reverse after a
 * short wait at walls or drops, and does nothing once IsAlive is false. Draw picks one of three
 * body source rectangles by bloodLevel, then overlays an eye bar and pupil, all from one shared
 * sheet. isReverse sets only the starting direction and eye offset; in Update both branches give
 * the same result for each direction.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace OCD
{
    /// <summary>
    /// A monster who is impeding the progress of our fearless adventurer.
    /// </summary>
    class Enemy
    {
        public Level Level
        {
            get { return level; }
        }
        Level level;

        /// <summary>
        /// Position in world space of the bottom center of this enemy.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }
        Vector2 position;

        private float rotation;

        /// <summary>
        /// Gets a rectangle which bounds this enemy in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // A 40 × 40 box centred on X, spanning Y − 60 to Y − 20. Its centre matches the
                // body's draw centre: an enemy at (100, 200) gets (80, 140, 40, 40), centred on
                // (100, 160).
                return new Rectangle(
                    (int)position.X - 20,
                    (int)position.Y - 60,
                    40,
                    40);
            }
        }

        /// <summary>
        /// Gets whether or not this enemy is alive.
        /// </summary>
        public bool IsAlive
        {
            get;
            private set;
        }

        #region State

        /// <summary>
        /// Used as a signed multiplier for movement, rotation-free tile probing and turning around
        /// by negation.
        /// </summary>
        FaceDirection direction;

        /// <summary>
        /// How long this enemy has been waiting before turning around.
        /// </summary>
        float waitTime;

        /// <summary>
        /// How long to wait before turning around.
        /// </summary>
        private const float MaxWaitTime = .01f;

        /// <summary>
        /// The speed at which this enemy moves along the X axis.
        /// </summary>
        private const float MoveSpeed = 85.0f;

        #endregion

        public Microsoft.Xna.Framework.Rectangle texture;
        private Microsoft.Xna.Framework.Rectangle textureBlood;
        private Microsoft.Xna.Framework.Rectangle textureHeavyBlood;

        private Microsoft.Xna.Framework.Rectangle eyeBar;
        private Microsoft.Xna.Framework.Rectangle eyePupil;
        /// <summary>
        /// Horizontal pupil offset inside the eye bar, kept between 0 and 18 px, the 18 side used
        /// when moving right.
        /// </summary>
        private float eyeXPos;

        /// <summary>
        /// Values 0, 1 and 2 choose the clean, bloody or heavily bloody body; any other value draws
        /// no body, but the eye is still drawn.
        /// </summary>
        public int bloodLevel = 0;

        bool isReverse;

        /// <summary>
        /// Constructs a new enemy.
        /// </summary>
        public Enemy(Level level, Vector2 position, bool isReverse)
        {
            this.level = level;
            this.position = position;

            this.IsAlive = true;

            if (isReverse)
            {
                direction = FaceDirection.Right;
            }
            else
            {
                direction = FaceDirection.Left;
            }

            this.isReverse = isReverse;


            // Called from the constructor, so the source rectangles and eye offset exist before
            // the first Update or Draw.
            LoadContent();
        }

        #region Content

        /// <summary>
        /// Loads the monster sprite sheet and sounds.
        /// </summary>
        public void LoadContent()
        {
            texture = new Microsoft.Xna.Framework.Rectangle(386, 0, 80, 80);
            textureBlood = new Microsoft.Xna.Framework.Rectangle(386, 081, 80, 80);
            textureHeavyBlood = new Microsoft.Xna.Framework.Rectangle(258, 331, 80, 80);
            eyeBar = new Microsoft.Xna.Framework.Rectangle(386, 162, 80, 80);
            eyePupil = new Microsoft.Xna.Framework.Rectangle(322, 243, 80, 80);

            // The pupil starts on the side the enemy first faces.
            if (isReverse)
            {
                eyeXPos = 18f;
            }
            else
            {
                eyeXPos = 0f;
            }

        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Paces back and forth along a platform, waiting at either end.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (IsAlive == false)
                return;

            if (isReverse)
            {
                if (direction == FaceDirection.Right)
                {
                    // Spins at 5 radians per second in the direction of travel. The pupil moves 1
                    // px per frame regardless of frame time, so crossing the 18 px takes 18
                    // frames.
                    rotation += elapsed * 5f;

                    if (eyeXPos < 18f)
                    {
                        eyeXPos += 1f;
                    }
                    else
                    {
                        eyeXPos = 18f;
                    }
                }
                else
                {
                    rotation -= elapsed * 5f;

                    if (eyeXPos > 0f)
                    {
                        eyeXPos -= 1f;
                    }
                    else
                    {
                        eyeXPos = 0f;
                    }
                }

            }
            else if (direction == FaceDirection.Left)
            {
                rotation -= elapsed * 5f;

                if (eyeXPos > 0f)
                {
                    eyeXPos -= 1f;
                }
                else
                {
                    eyeXPos = 0f;
                }

            }
            else
            {
                rotation += elapsed * 5f;

                if (eyeXPos < 18f)
                {
                    eyeXPos += 1f;
                }
                else
                {
                    eyeXPos = 18f;
                }


            }

            // The tile probe looks 35 px ahead. Subtracting direction here and adding it back in
            // the checks below means the column tested is the one containing that point ahead.
            float posx = Position.X + 35 * (int)direction;
            int tileX = (int)Math.Floor(posx / Tile.Width) - (int)direction;
            // The row holding the bottom position; the checks look at the row above for a wall and
            // at this row for missing ground.
            int tileY = (int)Math.Floor(Position.Y / Tile.Height);
            if (waitTime > 0)
            {
                // Wait for some amount of time.
                waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                // The turn happens on the frame the wait runs out; no movement occurs while
                // waiting.
                if (waitTime <= 0.0f)
                {
                    // Then turn around.
                    direction = (FaceDirection)(-(int)direction);
                }
            }
            else
            {
                // A solid tile at body height ahead, or empty ground ahead, starts the wait
                // instead of moving.
                if (Level.GetCollision(tileX + (int)direction, tileY - 1) == TileCollision.Impassable ||
                   Level.GetCollision(tileX + (int)direction, tileY) == TileCollision.Passable)
                {
                    // reached a wall or can't move forward, so reverse direction.
                    waitTime = MaxWaitTime;
                }
                else
                {
                    // Move in our current direction.
                    Vector2 velocity = new Vector2((int)direction * MoveSpeed * elapsed, 0.0f);
                    position = position + velocity;
                }
            }
        }

        /// <summary>
        /// Draws the animated monster.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The body is drawn rotated about the centre of its 80 × 80 source rectangle, placed
            // 40 px above the bottom position.
            if (bloodLevel == 0)
                spriteBatch.Draw(GlobalAssets.enemyBackSheet, new Vector2(position.X, position.Y - 40), texture, Microsoft.Xna.Framework.Color.White, rotation, new Vector2(texture.Width / 2, texture.Height / 2), 1f, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 1f);
            if (bloodLevel == 1)
                spriteBatch.Draw(GlobalAssets.enemyBackSheet, new Vector2(position.X, position.Y - 40), textureBlood, Microsoft.Xna.Framework.Color.White, rotation, new Vector2(texture.Width / 2, texture.Height / 2), 1f, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 1f);
            if (bloodLevel == 2)
                spriteBatch.Draw(GlobalAssets.enemyBackSheet, new Vector2(position.X, position.Y - 40), textureHeavyBlood, Microsoft.Xna.Framework.Color.White, rotation, new Vector2(texture.Width / 2, texture.Height / 2), 1f, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 1f);

            // The eye bar and pupil are drawn unrotated, with their top-left at the body centre
            // minus half their size; the pupil is shifted right by eyeXPos.
            spriteBatch.Draw(GlobalAssets.enemyBackSheet, new Vector2(position.X - eyeBar.Width / 2, position.Y - 40 - eyeBar.Height/2), eyeBar, Color.White);
            spriteBatch.Draw(GlobalAssets.enemyBackSheet, new Vector2(position.X - eyeBar.Width / 2 + eyeXPos, position.Y -40 - eyeBar.Height/2), eyePupil, Color.White);
        }
        

        #endregion
    }
}
