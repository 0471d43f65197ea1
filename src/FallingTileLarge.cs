/*
 * A wider version of the falling platform, with no physics body of its own. It bobs in place until
 * PlayerIsOn is set, then sinks slowly for 1.5 s and drops fast. The level must set PlayerIsOn and
 * call Update each frame, because Update is the only place that starts or advances the fall.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;

namespace OCD
{
    class FallingTileLarge
    {
        public Animation fall, notFall;
        private FaceDirection direction = FaceDirection.Right;
        /// <summary>
        /// Length of the slow phase before the fast drop, three times the small tile's 0.5 s.
        /// </summary>
        private float waitTime = 1.5f;
        public AnimationPlayer sprite;
        Vector2 origin;
        float bounce;
        Vector2 basePosition;
        Level level;
        Vector2 velocity;
        public bool falling;
        TileCollision collision;
        Rectangle localBounds;
        public float MoveSpeed;

        public FallingTileLarge(Level level, Vector2 position, TileCollision collision)
        {
            this.level = level;
            this.basePosition = position;
            this.collision = collision;
            falling = false;
            PlayerWasOn = false;
            LoadContent();
        }

        public Level Level
        {
            get { return level; }
        }

        public Vector2 Position
        {
            get { return basePosition + new Vector2(0.0f, bounce); }
        }
        public Vector2 Velocity
        {
            get { return velocity; }
        }

        public bool PlayerIsOn { get; set; }
        public bool PlayerWasOn { get; set; }

        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - origin.X) + localBounds.X ;
                // As in the small tile, the top is one full frame height above Position, plus 1
                // from localBounds.Y.
                int top = (int)Math.Round(Position.Y - fall.FrameHeight) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public FaceDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        public TileCollision Collision
        {
            get { return collision; }
            set { collision = value; }
        }

        public void LoadContent()
        {
            // Frames are 168 pixels wide, 40 more than the small tile, and are read from row 0 of
            // the sheet.
            notFall = new Animation(GlobalAssets.enemyBackSheet, 0.05f, true, 128 + 40, 19, 0, 0, 2);
            fall = new Animation(GlobalAssets.enemyBackSheet, 0.1f, false, 128 + 40, 19, 0, 0, 1);

            origin = new Vector2(fall.FrameWidth / 2f, fall.FrameHeight / 2f);

            sprite.PlayAnimation(notFall);

            localBounds = new Rectangle(0, 1, fall.FrameWidth, fall.FrameHeight);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (!PlayerIsOn)
            {
                double t = gameTime.TotalGameTime.TotalSeconds * 3.0 + Position.X * -0.75f;
                // Same bob as the small tile: period about 2.1 s and amplitude a quarter of the
                // frame height, with the phase offset by X.
                bounce = (float)Math.Sin(t) * 0.25f * fall.FrameHeight;
            }

            // The fall animation is switched on only here, so if another caller sets the public
            // falling field directly, the tile falls but keeps the idle animation.
            if (PlayerIsOn)
            {
                falling = true;
                sprite.PlayAnimation(fall);
            }

            // Falling
            if (falling)
            {

                // Speed is 80 pixels per second until waitTime reaches zero, then 800; waitTime is
                // never reset, so the fast phase lasts until the tile is removed.
                if (waitTime > 0)
                {
                    MoveSpeed = 80.0f;
                    // Wait for some amount of time.
                    waitTime = Math.Max(0.0f, waitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                }

                if (waitTime <= 0.0f)
                {
                    MoveSpeed = 800.0f;
                }
                // Vertical step for this frame; the sign comes from (int)direction.
                velocity = new Vector2(0, (int)direction * MoveSpeed * elapsed);
                basePosition += Velocity;
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);


        }
    }
}
