#region File Description
//-----------------------------------------------------------------------------
// RetractSpikeDown.cs
#endregion
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using System;
#endregion
namespace OCD
{
    /// <summary>
    /// A spike on the floor that's shoots up towards the ceiling from under
    /// </summary>
    class RetractSpikeDown
    {
        /// <summary>
        /// The Level property reads this field, and LoadContent loads its textures through that
        /// property, so the field must be set before LoadContent runs.
        /// </summary>
        private Level level;
        /// <summary>
        /// Gets the level this RetractSpikeDown belongs to.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }

        Vector2 position;
        /// <summary>
        /// Gets the current position of the RetractSpikeDown.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }
        /// <summary>
        /// Hit box offset and size relative to the sprite's drawn corner. It is set once in
        /// LoadContent and added to the rounded world corner in BoundingRectangle.
        /// </summary>
        Rectangle localBounds;
        /// <summary>
        /// Gets a rectangle which bounds this RetractSpikeDown in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // Worked example: with Position (100, 200), sprite origin (16, 32) and localBounds
                // (0, 8, 32, 32), this gives left 84 and top 176, so the result is (84, 176, 32,
                // 32).
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        Animation spikeUp;
        Animation spikeDown;
        Animation spikeUpStatic;
        Animation spikeShake;
        Animation spikeShakeUp;
        AnimationPlayer sprite;
        /// <summary>
        /// Written only by Update. It is true while the timer is above 5 in the first countdown and
        /// in the 2.5–0.5 window, and false in the 5–3 window. In the shake windows it keeps its
        /// last value.
        /// </summary>
        public bool isOn;
        /// <summary>
        /// Counts down by each frame's elapsed time. Update uses the window this value falls in to
        /// pick the animation, the sound and isOn.
        /// </summary>
        public TimeSpan onTimer;
        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="level"></param>
        /// <param name="position"></param>
        public RetractSpikeDown(Level level, Vector2 position, string spriteSet)
        {
            this.level = level;
            this.position = position;
            isOn = false;
            // Starting at 7.5 instead of the 5-second loop length adds a one-time 2.5-second
            // lead-in. Only then can the timer exceed 5.
            onTimer = TimeSpan.FromSeconds(7.5);
            LoadContent(spriteSet);
        }

        public void LoadContent(string spriteSet)
        {
            // For a spriteSet of "Cave", the textures below load from "Tiles/Cave/RetractSpikeUp1"
            // and so on.
            spriteSet = "Tiles/" + spriteSet + "/";
            spikeUp = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeUp1"), 0.02f, false, 5);
            spikeDown = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeDown1"), 0.02f, false, 5);
            spikeUpStatic = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeUpStatic"), 0.02f, false, 1);
            spikeShake = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeShake"), 0.01f, true, 4);
            spikeShakeUp = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeShakeUp"), 0.01f, true, 4);


            // The single-frame raised pose stays on screen until Update first selects another
            // animation.
            sprite.PlayAnimation(spikeUpStatic);
            // Width and height both come from spikeUp's frame, so left works out to 0 and top to
            // 8. The box spans the whole frame, shifted 8 pixels down; a 32x32 frame gives (0, 8,
            // 32, 32).
            var spikeWidth = spikeUp.FrameWidth;
            var left = (spikeUp.FrameWidth - spikeWidth) / 2;
            var height = spikeUp.FrameHeight;
            var top = spikeUp.FrameHeight - height + 8;

            localBounds = new Rectangle(left, top, spikeWidth, height);
        }
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // One 5-second cycle, counting down: 5–3 is lowered (spikeDown, isOn false), 3–2.5
            // shakes, 2.5–0.5 is raised (spikeUp, isOn true), and 0.5–0 shakes before the refill.
            onTimer -= gameTime.ElapsedGameTime;
            
            // Each sound window is 0.1 seconds wide. PlaySound is called on every update that
            // lands inside one, not just once per window.
            if (onTimer > TimeSpan.FromSeconds(2.4) && onTimer <= TimeSpan.FromSeconds(2.5)
                || (onTimer <= TimeSpan.FromSeconds(5) && onTimer > TimeSpan.FromSeconds(4.9)))
            {
                AudioManagerClass.PlaySound("SpikeUp");
            }

            if (onTimer > TimeSpan.FromSeconds(2.5) && onTimer <= TimeSpan.FromSeconds(3))
            {
                sprite.PlayAnimation(spikeShake);
            }
            
            // The 5–5.5 part is reached only in the lead-in, because the refill below never sets
            // the timer above 5. A timer of exactly 0 still matches here, since the refill comes
            // later in this method.
            if (onTimer > TimeSpan.FromSeconds(5) && onTimer <= TimeSpan.FromSeconds(5.5)
                || (onTimer >= TimeSpan.Zero && onTimer < TimeSpan.FromSeconds(0.5)))
            {
                sprite.PlayAnimation(spikeShakeUp);
            }

            // Both ends are inclusive. At exactly 2.5 this wins over the shake window, which needs
            // more than 2.5, and at exactly 0.5 it wins over the shakeUp window, which needs less
            // than 0.5.
            if (onTimer <= TimeSpan.FromSeconds(2.5) && onTimer >= TimeSpan.FromSeconds(0.5))
            {
                isOn = true;
                sprite.PlayAnimation(spikeUp);
            }
            if (onTimer > TimeSpan.FromSeconds(3) && onTimer <= TimeSpan.FromSeconds(5))
            {
                isOn = false;
                sprite.PlayAnimation(spikeDown);
            }

            // The refill comes after the animation checks, so the frame that reaches zero still
            // shows spikeShakeUp. Any overshoot below zero is dropped, not carried into the next
            // cycle.
            if (onTimer <= TimeSpan.Zero)
            { 
                onTimer = TimeSpan.FromSeconds(5);
            }

            // After a refill to exactly 5 this test fails, so it sets isOn only during the initial
            // lead-in.
            if (onTimer > TimeSpan.FromSeconds(5))
            {
                isOn = true;
            }

        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);
        }
        
    }
}
