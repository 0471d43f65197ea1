#region File Description
//-----------------------------------------------------------------------------
// RetractSpikeReverseDown.cs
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
    class RetractSpikeReverseDown
    {
        /// <summary>
        /// Must be assigned before LoadContent, which reaches the content manager through the Level
        /// property.
        /// </summary>
        private readonly Level level;
        /// <summary>
        /// Gets the level this RetractSpikeReverseDown belongs to.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }

        readonly Vector2 position;
        /// <summary>
        /// Gets the current position of the RetractSpikeReverseDown.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }
        /// <summary>
        /// Offset and size of the hit box within the frame. LoadContent computes it from spikeUp's
        /// frame, and BoundingRectangle places it in world space.
        /// </summary>
        Rectangle localBounds;
        /// <summary>
        /// Gets a rectangle which bounds this RetractSpikeReverseDown in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // Example: Position (200, 40), origin (16, 0) and localBounds (0, 8, 32, 32) give
                // left 184 and top 48, so the result is (184, 48, 32, 32).
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        Animation spikeUp;
        Animation spikeDownStatic;
        Animation spikeDown;
        Animation spikeShake;
        Animation spikeShakeUp;
        AnimationPlayer sprite;
        /// <summary>
        /// Starts false and stays false through the lead-in. It becomes true in the 5–3 window and
        /// false in the 2.5–0.5 window, and is unchanged while shaking.
        /// </summary>
        public bool isOn;
        public TimeSpan onTimer;
        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="level"></param>
        /// <param name="position"></param>
        public RetractSpikeReverseDown(Level level, Vector2 position, string spriteSet)
        {
            this.level = level;
            this.position = position;
            isOn = false;
            // The extra 2.5 seconds above the 5-second loop hold the spike at rest, and then in
            // spikeShake during 5.5–5, before the first cycle.
            onTimer = TimeSpan.FromSeconds(7.5);
            LoadContent(spriteSet);
        }

        public void LoadContent(string spriteSet)
        {
            // Turns a set name such as "Cave" into the folder prefix "Tiles/Cave/" for the loads
            // below.
            spriteSet = "Tiles/" + spriteSet + "/";
            spikeUp = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeUp1"), 0.02f, false, 5);
            spikeDownStatic = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeDownStatic"), 0.02f, false, 1);
            spikeDown = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeDown1"), 0.02f, false, 5);
            spikeShake = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeShake"), 0.01f, true, 4);
            spikeShakeUp = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeShakeUp"), 0.01f, true, 4);


            // Shown until Update's first matching window replaces it. Between 7.5 and 5.5 no
            // window matches, so it stays.
            sprite.PlayAnimation(spikeDownStatic);
            // Left is always 0 and top is always 8, so the box is the full spikeUp frame moved 8
            // pixels down. A 32x32 frame gives (0, 8, 32, 32).
            var spikeWidth = spikeUp.FrameWidth;
            var left = (spikeUp.FrameWidth - spikeWidth) / 2;
            var height = spikeUp.FrameHeight;
            var top = spikeUp.FrameHeight - height + 8;

            localBounds = new Rectangle(left, top, spikeWidth, height);
        }
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Same phase order as RetractSpikeReverse: raised with isOn true from 5 to 3,
            // spikeShakeUp to 2.5, lowered with isOn false to 0.5, then spikeShake to 0.
            onTimer -= gameTime.ElapsedGameTime;

            // Windows of 0.1 and 0.2 seconds. PlaySound runs on every frame inside them, so a 60
            // fps game calls it several times per window.
            if (onTimer > TimeSpan.FromSeconds(2.4) && onTimer <= TimeSpan.FromSeconds(2.5)
                || (onTimer <= TimeSpan.FromSeconds(5) && onTimer > TimeSpan.FromSeconds(4.8)))
            {
                AudioManagerClass.PlaySound("SpikeUp");
            }

            if (onTimer > TimeSpan.FromSeconds(2.5) && onTimer <= TimeSpan.FromSeconds(3))
            {
                sprite.PlayAnimation(spikeShakeUp);
            }

            // Only the lead-in reaches 5–5.5, since refills set exactly 5. The inclusive zero lets
            // the frame that hits 0 show spikeShake before the refill.
            if (onTimer > TimeSpan.FromSeconds(5) && onTimer <= TimeSpan.FromSeconds(5.5)
                || (onTimer >= TimeSpan.Zero && onTimer < TimeSpan.FromSeconds(0.5)))
            {
                sprite.PlayAnimation(spikeShake);
            }

            if (onTimer > TimeSpan.FromSeconds(3) && onTimer <= TimeSpan.FromSeconds(5))
            {
                isOn = true;
                sprite.PlayAnimation(spikeUp);
            }
            // At the exact boundaries 2.5 and 0.5 this window applies, because the neighbouring
            // shake windows use strict comparisons there.
            if (onTimer <= TimeSpan.FromSeconds(2.5) && onTimer >= TimeSpan.FromSeconds(0.5))
            {
                isOn = false;
                sprite.PlayAnimation(spikeDown);
            }

            // Placed last so the zero-reaching frame keeps its spikeShake choice. Overshoot below
            // zero is discarded and the cycle restarts at exactly 5.
            if (onTimer <= TimeSpan.Zero)
            {
                onTimer = TimeSpan.FromSeconds(5);
            }
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);
        }      
    }
}
