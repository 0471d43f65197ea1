/*
 * Places a static spring block in the physics world that throws the player's body parts upward
 * when they touch it after death, and draws it in one of two frames. The constructor stores the
 * level, world and type, then LoadContent picks the sheet frames, computes the local hit box,
 * moves the stored position up 24 pixels and creates a static Farseer rectangle body. That body's
 * OnCollision handler reads level.Player's deathType and part bodies, launches some of them and
 * sets the public bouncing flag. Draw reads that flag to choose the bounce or resting frame.
 */
using FarseerPhysics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OCD
{
    class BounceBlock
    {
        private Level level;

        /// <summary>
        /// Source rectangles on GlobalAssets.pipeSheet, set in LoadContent; both are 64x48, and the
        /// bounce frame sits 49 rows above the resting one.
        /// </summary>
        public Rectangle notBounce;
        public Rectangle bounce;
        
        private Vector2 position;
        public Vector2 Position { get { return position; } }

        private Rectangle localBounds;
        /// <summary>
        /// Screen-space hit box. Position is the sprite centre (Draw uses origin 32,24), so
        /// subtracting 32 and 24 gives the frame's top-left, and localBounds then insets it.
        /// Example: built at (100,200), position becomes (100,176) and this returns (74,164,51,36).
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - 32) + localBounds.X;
                int top = (int)Math.Round(Position.Y - 24) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        /// <summary>
        /// Chooses the sprite column: 0 uses the frames at x=0, and any other value uses the frames
        /// at x=65.
        /// </summary>
        int type;

        /// <summary>
        /// Set true by the collision handler on any contact while the player is dead; Draw then
        /// shows the bounce frame. Nothing in this class sets it back to false.
        /// </summary>
        public bool bouncing;


        private World world;
        private Body body;

        public Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// LoadContent must run after level and world are assigned, because it creates the body in
        /// world and the handler it attaches reads level.Player on later contacts.
        /// </summary>
        public BounceBlock(Level level, Vector2 position, int type, World world)
        {
            this.level = level;
            this.position = position;
            this.type = type;
            this.world = world;

            LoadContent();
        }

        public void LoadContent()
        {
            if (type == 0)
            {
                bounce = new Rectangle(0, 10, 64, 48);
                notBounce = new Rectangle(0, 59, 64, 48);
            }
            else
            {
                bounce = new Rectangle(65, 10, 64, 48);
                notBounce = new Rectangle(65, 59, 64, 48);
            }

            //------ B O D Y   S E T U P ------
            const int width = 64 - 13;
            const int height = 48 - 12;

            // Center the bounding rectangle horizontally.
            int left = (64 - width) / 2;

            // Bottom of block sprite
            int top = 48 - height;

            // With width 51 and height 36, integer division gives left = 13/2 = 6 and top = 12, so
            // the box is inset 6 pixels on the left, 7 on the right, and rests on the bottom edge
            // of the 64x48 frame.
            localBounds = new Rectangle(left, top, width, height);

            // Constructs new Vector Position (not just (x,y) value)
            position = new Vector2(position.X, position.Y - 24);

            // Create rectangular pipe using farseer physics setup, as a block.
            body = BodyFactory.CreateRectangle(
                world,
                ConvertUnits.ToSimUnits(64),
                ConvertUnits.ToSimUnits(32),
                1,
                null);
            // The 64x32-pixel body with density 1 is static, so gravity and impacts never move it.
            // On the next lines it is centred 9 pixels below the shifted sprite centre, so it
            // spans from 7 pixels above that centre to 25 below it.
            body.BodyType = BodyType.Static;
            
            // constructing new positon value
            body.Position = new Vector2(ConvertUnits.ToSimUnits(position.X),
                ConvertUnits.ToSimUnits(position.Y + 9));
            // Farseer filters both ways, so a contact forms only with fixtures in Cat5 that also
            // accept Cat4.
            body.CollisionCategories = Category.Cat4;
            body.CollidesWith = Category.Cat5;
            // Farseer mixes two frictions by multiplying them, so zero here gives frictionless
            // contact with anything that lands on the block.
            body.Friction = 0;

            // Continuous collision is skipped against Cat5 fixtures, so fast parts are tested
            // against this block only at discrete steps.
            body.IgnoreCCDWith = Category.Cat5;

            // Force in the bouncing (hitting the block with legs, arms, head, torso )

            if (body != null)
            {
                // Fires on each new contact with an accepted fixture. The handler only adds an
                // upward launch on top of the normal collision response.
                body.OnCollision += (fixtureA, fixtureB, contact) =>   /// fixtureA is pipe, fixtureB is player body part
                {
                    // While the player is alive, contacts only resolve as ordinary collisions;
                    // everything below runs only after death.
                    if (!level.Player.isAlive)
                    {
                        // UserData must be a string or null, or this cast throws. A null part
                        // matches no name and falls to each case's else branch.
                        string part = (string)fixtureB.Body.UserData;
                        // Each branch picks the bodies to launch from deathType and the touched
                        // part. A launch runs only if a reference body's Y velocity is >= 0, which
                        // is not already rising, since negative Y is up on screen. This keeps
                        // repeated contacts during one bounce from relaunching and replaying the
                        // spring sound. Types 0 and 6 ignore the part and send the torso pair up
                        // at -50.
                        if (level.Player.deathType == 0 || level.Player.deathType == 6)
                        {
                            if (level.Player.torsoTop.LinearVelocity.Y >= 0)
                            {
                                AudioManagerClass.SpringSound();
                                level.Player.torsoTop.LinearVelocity = new Vector2(level.Player.torsoTop.LinearVelocity.X, -50f);
                                level.Player.torsoBottom.LinearVelocity = new Vector2(level.Player.torsoBottom.LinearVelocity.X, -50f);
                            }
                        }

                        else if (level.Player.deathType == 1)
                        {
                            // These left-side, head and torso parts launch the front torso pair at
                            // -40. Any other part launches the torsoTopBack and torsoBottomBack
                            // pair instead.
                            if (part == "LeftLegTop" || part == "LeftLegBottom" || part == "LeftFoot" || part == "TorsoTop" || part == "LeftArmTop" || part == "LeftArmBottom" || part == "LeftHand" || part == "Head" || part == "TorsoBottom")
                            {
                                if (level.Player.torsoTop.LinearVelocity.Y >= 0)
                                {
                                    AudioManagerClass.SpringSound();
                                    level.Player.torsoTop.LinearVelocity = new Vector2(level.Player.torsoTop.LinearVelocity.X, -40f);
                                    level.Player.torsoBottom.LinearVelocity = new Vector2(level.Player.torsoBottom.LinearVelocity.X, -40f);
                                }
                            }
                            else
                            {
                                if (level.Player.torsoTopBack.LinearVelocity.Y >= 0)
                                {
                                    AudioManagerClass.SpringSound();
                                    level.Player.torsoTopBack.LinearVelocity = new Vector2(level.Player.torsoTopBack.LinearVelocity.X, -40f);
                                    level.Player.torsoBottomBack.LinearVelocity = new Vector2(level.Player.torsoBottomBack.LinearVelocity.X, -40f);
                                }
                            }
                        }

                        else if (level.Player.deathType == 2)
                        {
                            // Touching the left arm launches only its two segments at -8; any
                            // other part launches the torso at -50, gated on torsoTop.
                            if (part == "LeftArmTop" || part == "LeftArmBottom" || part == "LeftHand")
                            {
                                if (level.Player.leftArmTop.LinearVelocity.Y >= 0)
                                {
                                    AudioManagerClass.SpringSound();
                                    level.Player.leftArmTop.LinearVelocity = new Vector2(level.Player.leftArmTop.LinearVelocity.X, -8f);
                                    level.Player.leftArmBottom.LinearVelocity = new Vector2(level.Player.leftArmBottom.LinearVelocity.X, -8f);
                                }
                            }
                            else if (level.Player.torsoTop.LinearVelocity.Y >= 0)
                            {
                                AudioManagerClass.SpringSound();
                                level.Player.torsoTop.LinearVelocity = new Vector2(level.Player.torsoTop.LinearVelocity.X, -50f);
                                level.Player.torsoBottom.LinearVelocity = new Vector2(level.Player.torsoBottom.LinearVelocity.X, -50f);
                            }
                        }

                        else if (level.Player.deathType == 3)
                        {
                            // Same pattern for the left leg: its segments go up at -8, and
                            // anything else launches the torso at -50.
                            if (part == "LeftLegTop" || part == "LeftLegBottom" || part == "LeftFoot")
                            {
                                if (level.Player.leftLegTop.LinearVelocity.Y >= 0)
                                {
                                    AudioManagerClass.SpringSound();
                                    level.Player.leftLegTop.LinearVelocity = new Vector2(level.Player.leftLegTop.LinearVelocity.X, -8f);
                                    level.Player.leftLegBottom.LinearVelocity = new Vector2(level.Player.leftLegBottom.LinearVelocity.X, -8f);
                                }
                            }
                            else if (level.Player.torsoTop.LinearVelocity.Y >= 0)
                            {
                                AudioManagerClass.SpringSound();
                                level.Player.torsoTop.LinearVelocity = new Vector2(level.Player.torsoTop.LinearVelocity.X, -50f);
                                level.Player.torsoBottom.LinearVelocity = new Vector2(level.Player.torsoBottom.LinearVelocity.X, -50f);
                            }
                        }

                        else if (level.Player.deathType == 4)
                        {
                            // The head or neck stump launches only the head, at -7; other parts
                            // launch the torso at -50.
                            if (part == "Head" || part == "NeckStump")
                            {
                                if (level.Player.head.LinearVelocity.Y >= 0)
                                {
                                    AudioManagerClass.SpringSound();
                                    level.Player.head.LinearVelocity = new Vector2(level.Player.head.LinearVelocity.X, -7f);
                                }
                            }
                            else if (level.Player.torsoTop.LinearVelocity.Y >= 0)
                            {
                                AudioManagerClass.SpringSound();
                                level.Player.torsoTop.LinearVelocity = new Vector2(level.Player.torsoTop.LinearVelocity.X, -50f);
                                level.Player.torsoBottom.LinearVelocity = new Vector2(level.Player.torsoBottom.LinearVelocity.X, -50f);
                            }
                        }

                        else if (level.Player.deathType == 5)
                        {
                            if (part == "LeftLegTop" || part == "LeftLegBottom" || part == "LeftFoot" || part == "RightLegTop" || part == "RightLegBottom" || part == "RightFoot" || part == "ShortTorso")
                            {
                                // Only leftLegTop's velocity gates this, yet all four leg segments
                                // are set to -9.
                                if (level.Player.leftLegTop.LinearVelocity.Y >= 0)
                                {
                                    AudioManagerClass.SpringSound();
                                    level.Player.leftLegTop.LinearVelocity = new Vector2(level.Player.leftLegTop.LinearVelocity.X, -9f);
                                    level.Player.leftLegBottom.LinearVelocity = new Vector2(level.Player.leftLegBottom.LinearVelocity.X, -9f);
                                    level.Player.rightLegTop.LinearVelocity = new Vector2(level.Player.rightLegTop.LinearVelocity.X, -9f);
                                    level.Player.rightLegBottom.LinearVelocity = new Vector2(level.Player.rightLegBottom.LinearVelocity.X, -9f);
                                }
                            }
                            else if (level.Player.torsoTop.LinearVelocity.Y >= 0)
                            {
                                AudioManagerClass.SpringSound();
                                level.Player.torsoTop.LinearVelocity = new Vector2(level.Player.torsoTop.LinearVelocity.X, -40f);
                                level.Player.torsoBottom.LinearVelocity = new Vector2(level.Player.torsoBottom.LinearVelocity.X, -40f);
                            }
                        }

                        else if (level.Player.deathType == 8)
                        {
                            // Each limb group launches its own two segments at -8, and the torso
                            // pair goes up at -6.
                            if (part == "LeftLegTop" || part == "LeftLegBottom" || part == "LeftFoot")
                            {
                                if (level.Player.leftLegTop.LinearVelocity.Y >= 0)
                                {
                                    AudioManagerClass.SpringSound();
                                    level.Player.leftLegTop.LinearVelocity = new Vector2(level.Player.leftLegTop.LinearVelocity.X, -8f);
                                    level.Player.leftLegBottom.LinearVelocity = new Vector2(level.Player.leftLegBottom.LinearVelocity.X, -8f);
                                }
                            }
                            else if (part == "RightLegTop" || part == "RightLegBottom" || part == "RightFoot")
                            {
                                if (level.Player.rightLegTop.LinearVelocity.Y >= 0)
                                {
                                    AudioManagerClass.SpringSound();
                                    level.Player.rightLegTop.LinearVelocity = new Vector2(level.Player.rightLegTop.LinearVelocity.X, -8f);
                                    level.Player.rightLegBottom.LinearVelocity = new Vector2(level.Player.rightLegBottom.LinearVelocity.X, -8f);
                                }
                            }
                            else if (part == "LeftArmTop" || part == "LeftArmBottom" || part == "LeftHand")
                            {
                                if (level.Player.leftArmTop.LinearVelocity.Y >= 0)
                                {
                                    AudioManagerClass.SpringSound();
                                    level.Player.leftArmTop.LinearVelocity = new Vector2(level.Player.leftArmTop.LinearVelocity.X, -8f);
                                    level.Player.leftArmBottom.LinearVelocity = new Vector2(level.Player.leftArmBottom.LinearVelocity.X, -8f);
                                }
                            }
                            else if (part == "RightArmTop" || part == "RightArmBottom" || part == "RightHand")
                            {
                                if (level.Player.rightArmTop.LinearVelocity.Y >= 0)
                                {
                                    AudioManagerClass.SpringSound();
                                    level.Player.rightArmTop.LinearVelocity = new Vector2(level.Player.rightArmTop.LinearVelocity.X, -8f);
                                    level.Player.rightArmBottom.LinearVelocity = new Vector2(level.Player.rightArmBottom.LinearVelocity.X, -8f);
                                }
                            }
                            else if (part == "TorsoTop" || part == "TorsoBottom")
                            {
                                if (level.Player.torsoTop.LinearVelocity.Y >= 0)
                                {
                                    AudioManagerClass.SpringSound();
                                    level.Player.torsoTop.LinearVelocity = new Vector2(level.Player.torsoTop.LinearVelocity.X, -6f);
                                    level.Player.torsoBottom.LinearVelocity = new Vector2(level.Player.torsoBottom.LinearVelocity.X, -6f);
                                }
                            }
                            else
                            {
                                // A part matching none of the names, such as the head, is launched
                                // through its own body at -7.
                                if (fixtureB.Body.LinearVelocity.Y >= 0)
                                {
                                    AudioManagerClass.SpringSound();
                                    fixtureB.Body.LinearVelocity = new Vector2(fixtureB.Body.LinearVelocity.X, -7);
                                }
                            }
                        }
                        // Set for every dead-player contact, even when the gate fails or the
                        // deathType has no branch (such as 7), so no velocity changes and no sound
                        // plays.
                        bouncing = true;

                    }
                    // Returning true keeps the contact enabled, so the block still physically
                    // stops the parts.
                    return true;
                };
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (bouncing == true)
            {
                // Both frames use origin (32,24), the centre of the 64x48 frame, at scale 1 and
                // layer 0, so position marks the sprite centre.
                spriteBatch.Draw(GlobalAssets.pipeSheet, position, bounce, Color.White, 0.0f, new Vector2(32, 24), 1.0f, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(GlobalAssets.pipeSheet, position, notBounce, Color.White, 0.0f, new Vector2(32, 24), 1.0f, SpriteEffects.None, 0);
            }
        }
    }
}
