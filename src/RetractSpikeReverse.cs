#region File Description
//-----------------------------------------------------------------------------
// RetractSpikeReverse.cs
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
    class RetractSpikeReverse
    {
        /// <summary>
        /// Read through the Level property by LoadContent, so it must be assigned before
        /// LoadContent is called in the constructor.
        /// </summary>
        private readonly Level level;
        /// <summary>
        /// Gets the level this RetractSpikeReverse belongs to.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }

        readonly Vector2 position;
        /// <summary>
        /// Gets the current position of the RetractSpikeReverse.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }
        /// <summary>
        /// Relative hit box, filled in once by LoadContent; BoundingRectangle adds it to the
        /// rounded position minus the sprite origin.
        /// </summary>
        Rectangle localBounds;
        /// <summary>
        /// Gets a rectangle which bounds this RetractSpikeReverse in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // Worked example: with Position (64, 96), origin (16, 32) and localBounds (0, 0,
                // 32, 32), this gives the box (48, 64, 32, 32).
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
        /// False from construction until the timer first drops to 5. After that it is true from 5
        /// to 3 and false from 2.5 to 0.5, and it holds its previous value in the shake windows.
        /// </summary>
        public bool isOn;
        public TimeSpan onTimer;
        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="level"></param>
        /// <param name="position"></param>
        public RetractSpikeReverse(Level level, Vector2 position, string spriteSet)
        {
            this.level = level;
            this.position = position;
            isOn = false;
            // The 2.5 seconds above the 5-second loop keep the spike lowered and still before its
            // first cycle. Only the 5–5.5 shake window falls inside that lead-in.
            onTimer = TimeSpan.FromSeconds(7.5);
            LoadContent(spriteSet);
        }

        public void LoadContent(string spriteSet)
        {
            // Prefixes the set name, so "Cave" resolves to textures under "Tiles/Cave/".
            spriteSet = "Tiles/" + spriteSet + "/";
            spikeUp = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeUp1"), 0.02f, false, 5);
            spikeDownStatic = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeDownStatic"), 0.02f, false, 1);
            spikeDown = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeDown1"), 0.02f, false, 5);
            spikeShake = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeShake"), 0.01f, true, 4);
            spikeShakeUp = new Animation(Level.content.Load<Texture2D>(spriteSet + "RetractSpikeShakeUp"), 0.01f, true, 4);


            // The still, lowered frame shows until Update picks an animation.
            sprite.PlayAnimation(spikeDownStatic);
            // Both sizes come from spikeUp's frame, so left and top are 0 and the box covers the
            // full frame. Unlike RetractSpikeDown, there is no 8-pixel shift.
            var spikeWidth = spikeUp.FrameWidth;
            var left = (spikeUp.FrameWidth - spikeWidth) / 2;
            var height = spikeUp.FrameHeight;
            var top = spikeUp.FrameHeight - height;

            localBounds = new Rectangle(left, top, spikeWidth, height);
        }
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Cycle, counting down from 5: 5–3 raised (spikeUp, isOn true), 3–2.5 spikeShakeUp,
            // 2.5–0.5 lowered (spikeDown, isOn false), and 0.5–0 spikeShake. This is the reverse
            // of RetractSpikeDown's phases.
            onTimer -= gameTime.ElapsedGameTime;

            // The upper sound window here is 0.2 seconds (5 down to 4.8), against 0.1 at 2.5–2.4.
            // The call repeats on each update inside either window.
            if (onTimer > TimeSpan.FromSeconds(2.4) && onTimer <= TimeSpan.FromSeconds(2.5)
                || (onTimer <= TimeSpan.FromSeconds(5) && onTimer > TimeSpan.FromSeconds(4.8)))
            {
                AudioManagerClass.PlaySound("SpikeUp");
            }

            if (onTimer > TimeSpan.FromSeconds(2.5) && onTimer <= TimeSpan.FromSeconds(3))
            {
                sprite.PlayAnimation(spikeShakeUp);
            }

            // The 5–5.5 range occurs only during the initial lead-in, and 0–0.5 closes every
            // cycle. An exact 0 matches before the refill resets the timer.
            if (onTimer > TimeSpan.FromSeconds(5) && onTimer <= TimeSpan.FromSeconds(5.5)
                || (onTimer >= TimeSpan.Zero && onTimer < TimeSpan.FromSeconds(0.5)))
            {
                sprite.PlayAnimation(spikeShake);
            }

            // At exactly 3 this window applies, because the spikeShakeUp window above requires
            // more than 3.
            if (onTimer > TimeSpan.FromSeconds(3) && onTimer <= TimeSpan.FromSeconds(5))
            {
                isOn = true;
                sprite.PlayAnimation(spikeUp);
            }
            // At exactly 0.5 this window wins, because the spikeShake window needs strictly less
            // than 0.5.
            if (onTimer <= TimeSpan.FromSeconds(2.5) && onTimer >= TimeSpan.FromSeconds(0.5))
            {
                isOn = false;
                sprite.PlayAnimation(spikeDown);
            }

            // The reset happens after all window checks, so the zero frame still plays spikeShake.
            // Time overshot past zero is not carried into the new cycle.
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
