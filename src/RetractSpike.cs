/*
 * Runs a timed spike trap that switches between extended and retracted every 2.5 seconds after an
 * initial 2.5-second wait, with reversed spikes always in the opposite phase. The constructor sets
 * a 7.5-second countdown and calls LoadContent, which builds the animations and collision bounds
 * and, for horizontal spikes only, a static Farseer body that starts disabled. Update counts
 * onTimer down, shakes the sprite sideways for half a second before each switch, plays a sound
 * just after it, toggles the animation and body, and restarts the countdown at 5 seconds on
 * reaching zero. Draw renders the current frame with the shake offset.
 */
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace OCD
{
    class RetractSpike
    {
        Level level;
        Vector2 position;
        /// <summary>
        /// Collision rectangle relative to Position minus the sprite origin; set once by
        /// LoadContent and used by BoundingRectangle.
        /// </summary>
        Rectangle localBounds;

        Animation spikeUp;
        Animation spikeDownStatic;
        Animation spikeUpStatic;

        AnimationPlayer sprite;

        /// <summary>
        /// Time left in the current 25-millisecond shake step.
        /// </summary>
        TimeSpan shakeTime;

        /// <summary>
        /// Horizontal pixel jitter added in Draw; cycles 0, 1, -1, 0 while shaking and is zeroed
        /// otherwise.
        /// </summary>
        int offset;
        /// <summary>
        /// Pixels the body has risen above its rest height of Position.Y + 40; capped at 20 for
        /// normal spikes and 16 for reversed ones.
        /// </summary>
        int bodyOffset;

        /// <summary>
        /// True while extended; starts false for normal spikes and true for reversed ones, and
        /// makes each switch run only once per phase.
        /// </summary>
        public bool isOn;
        public TimeSpan onTimer;
        private World world;
        /// <summary>
        /// Created only for horizontal spikes; every use is guarded by !isVertical because it stays
        /// null otherwise.
        /// </summary>
        private Body body1;
        private bool isReverse;
        public bool isVertical;

        public RetractSpike(World world, Level level, Vector2 position, bool isReverse, bool isVertical)
        {
            this.level = level;
            this.world = world;
            this.position = position;
            onTimer = TimeSpan.FromSeconds(7.5f);
            this.isReverse = isReverse;
            this.isVertical = isVertical;
            LoadContent();
            
        }
        public Level Level
        {
            get { return level; }
        }
        public Vector2 Position
        {
            get { return position; }
        }

        public Rectangle BoundingRectangle
        {
            get
            {
                // Rounds Position minus sprite.Origin to whole pixels, then shifts by the local
                // bounds offset.
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }
        public void LoadContent()
        {
            // Lifts the stored position 24 pixels; calling LoadContent a second time would lift it
            // again.
            position.Y -= 24;
            // spikeUp is played forward to extend and in reverse to retract; the two static
            // animations only set the starting frame.
            spikeUp = new Animation(GlobalAssets.enemyBackSheet, 0.02f, false, 64, 48, 0, 20, 5);
            spikeUpStatic = new Animation(GlobalAssets.enemyBackSheet, 0.02f, false, 64, 48, 0, 20, 1);
            spikeDownStatic = new Animation(GlobalAssets.enemyBackSheet, 0.02f, false, 64, 48, 256, 20, 1);

            //retract spike is a switch so that both the reverse and unreverse spikes work opposite to each other
            if (!isReverse)
            {
                sprite.PlayAnimationOrigin(spikeUpStatic);
                isOn = false;
            }
            else
            {
                sprite.PlayAnimationOrigin(spikeDownStatic);
                isOn = true;
            }


            shakeTime = TimeSpan.FromMilliseconds(25);
            offset = 0;

            // Calculate bounds within texture size.

            if (!isVertical)
            {
                // Width equals the frame width, so left and top both come out 0; with a 64 by 48
                // frame the bounds would be (0, 0, 64, 28).
                int width = spikeUp.FrameWidth;
                int left = (spikeUp.FrameWidth - width) / 2;
                int height = spikeUp.FrameHeight;
                int top = spikeUp.FrameHeight - height;
                localBounds = new Rectangle(left, top, width, height - 20);
            }
            else
            {
                int width = spikeUp.FrameWidth;
                int left = (spikeUp.FrameWidth - width) / 2;
                int height = spikeUp.FrameHeight;
                int top = spikeUp.FrameHeight - height;
                // Same rectangle moved 16 pixels lower for vertical spikes, which Draw flips
                // vertically.
                localBounds = new Rectangle(left, top + 16, width, height - 20);
            }

            if (!isVertical)
            {
                // The body is 20 by 40 pixels in simulation units, placed one pixel left of and 40
                // pixels below Position, and stays disabled until the spike first extends.
                body1 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(20), ConvertUnits.ToSimUnits(40), 1f);
                body1.BodyType = BodyType.Static;
                body1.Position = new Vector2(ConvertUnits.ToSimUnits(position.X - 1), ConvertUnits.ToSimUnits(position.Y + 40));
                //Character Collision 
                body1.CollisionCategories = Category.Cat2;
                body1.CollidesWith = Category.Cat3 | Category.Cat5;
                body1.IgnoreCCDWith = Category.Cat3 | Category.Cat5;
                body1.Enabled = false;
            }
        }
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The frame time is subtracted first so every window below tests the updated value.
            onTimer -= gameTime.ElapsedGameTime;

            // Each sound window is 0.1 seconds wide, just after the switch at 2.5 or 5 seconds, so
            // the sound can fire on more than one frame when frames are shorter than that.
            if (onTimer > TimeSpan.FromSeconds(2.4f) && onTimer <= TimeSpan.FromSeconds(2.5f) || onTimer <= TimeSpan.FromSeconds(5f) && onTimer > TimeSpan.FromSeconds(4.9f))
            {
                AudioManagerClass.PlaySound("SpikeUp");
            }

            // Half-second shake before the switch at 2.5 seconds.
            if (onTimer > TimeSpan.FromSeconds(2.5f) && onTimer <= TimeSpan.FromSeconds(3f))
            {
                shakeTime -= gameTime.ElapsedGameTime;

                // Each expired step advances the offset 0 to 1 to -1 to 0, a one-pixel left-right
                // jitter.
                if (shakeTime <= TimeSpan.Zero)
                {
                    if (offset == -1)
                    {
                        offset = 0;
                    }
                    else if (offset == 1)
                    {
                        offset = -1;
                    }
                    else if (offset == 0)
                    {
                        offset = 1;
                    }

                    shakeTime = TimeSpan.FromMilliseconds(25);
                }
            }

            else if (onTimer > TimeSpan.FromSeconds(5) && onTimer <= TimeSpan.FromSeconds(5.5f) || onTimer >= TimeSpan.Zero && onTimer < TimeSpan.FromSeconds(0.5f))
            {
                shakeTime -= gameTime.ElapsedGameTime;

                if (shakeTime <= TimeSpan.Zero)
                {
                    if (offset == -1)
                    {
                        offset = 0;
                    }
                    else if (offset == 1)
                    {
                        offset = -1;
                    }
                    else if (offset == 0)
                    {
                        offset = 1;
                    }

                    shakeTime = TimeSpan.FromMilliseconds(25);
                }
            }
            else
            {
                // Outside the shake windows the sprite is recentred and the step restarted, so the
                // next shake begins with a full 25 ms.
                if (offset != 0)
                {
                    offset = 0;
                    shakeTime = TimeSpan.FromMilliseconds(25);
                }
            }
            // if it is on and its supposed to be off
            if (onTimer <= TimeSpan.FromSeconds(2.5f))
            {
                // From 2.5 seconds down to zero, normal spikes retract and reversed spikes extend.
                if (!isReverse)
                {
                    if (isOn)
                    {
                        sprite.reset = true;
                        sprite.PlayReverseAnimationOrigin(spikeUp);
                        isOn = false;
                        if (!isVertical)
                        {
                            // Retracting also drops the body back to rest height so the next rise
                            // starts from zero.
                            body1.Enabled = false;
                            bodyOffset = 0;
                            body1.Position = new Vector2(body1.Position.X, ConvertUnits.ToSimUnits(Position.Y + 40));
                        }

                    }
                }
                else
                {
                    if (!isOn)
                    {
                        sprite.reset = true;
                        sprite.PlayAnimationOrigin(spikeUp);
                        isOn = true;
                        if (!isVertical)
                        {
                            body1.Enabled = true;
                        }
                    }
                    if (!isVertical)
                    {
                        // The position is set before bodyOffset grows, so the body trails the
                        // counter by one frame. The step is whole milliseconds halved by integer
                        // division: at 16.7 ms per frame, 16 / 2 = 8 pixels, reaching 16 in two
                        // frames.
                        body1.Position = new Vector2(body1.Position.X, ConvertUnits.ToSimUnits(Position.Y + 40 - bodyOffset));
                        if (bodyOffset < 16)
                        {
                            bodyOffset += (int)gameTime.ElapsedGameTime.TotalMilliseconds / 2;
                        }
                        else
                        {
                            bodyOffset = 16;
                        }
                    }
                }
            }
            // From 5 seconds down to just above 2.5, normal spikes extend and reversed spikes
            // retract.
            if (onTimer > TimeSpan.FromSeconds(2.5f) && onTimer <= TimeSpan.FromSeconds(5))
            {
                if (!isReverse)
                {
                    if (!isOn)
                    {
                        sprite.reset = true;
                        sprite.PlayAnimationOrigin(spikeUp);
                        isOn = true;
                        if (!isVertical)
                        {
                            body1.Enabled = true;
                        }
                    }
                    if (!isVertical)
                    {
                        body1.Position = new Vector2(body1.Position.X, ConvertUnits.ToSimUnits(Position.Y + 40 - bodyOffset));
                        // With 8-pixel steps the offset goes 0, 8, 16, 24, and the 24 is clamped
                        // back to 20 on the following frame.
                        if (bodyOffset < 20)
                        {
                            bodyOffset += (int)gameTime.ElapsedGameTime.TotalMilliseconds / 2;
                        }
                        else
                        {
                            bodyOffset = 20;
                        }
                    }
                }
                else
                {
                    if (isOn)
                    {
                        sprite.reset = true;
                        sprite.PlayReverseAnimationOrigin(spikeUp);
                        isOn = false;
                        if (!isVertical)
                        {
                            body1.Enabled = false;
                            bodyOffset = 0;
                            body1.Position = new Vector2(body1.Position.X, ConvertUnits.ToSimUnits(Position.Y + 40));
                        }

                    }
                }
            }

            // Restarting at 5 rather than 7.5 means the initial 2.5-second wait happens only once;
            // any negative remainder is dropped.
            if (onTimer <= TimeSpan.Zero)
            {
                onTimer = TimeSpan.FromSeconds(5);
            }

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!isVertical)
            {
                // The shake offset moves the sprite horizontally only.
                sprite.Draw(gameTime, spriteBatch, new Vector2(Position.X + offset, Position.Y), SpriteEffects.None, false);
            }
            else
            {
                // Vertical spikes use the same position and shake but are drawn flipped
                // vertically.
                sprite.Draw(gameTime, spriteBatch, new Vector2(Position.X + offset, Position.Y), SpriteEffects.FlipVertically, false);
            }
            }
        }
    }
