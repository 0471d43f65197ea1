/*
 * Models and draws a ceiling fixture whose form depends on lightType. Type 0 hangs a wide lamp
 * from two four-link chains and type 1 hangs a small lamp from one chain, both as Farseer bodies
 * and revolute joints built in LoadContent. Type 2 is a fan spun in Update, and types 3 and 4 are
 * a fixed glow only. Update advances the flicker and fan timers, Draw paints chains and shade from
 * the bodies' positions converted to pixels, and DrawLight and DrawFan paint the glow and the fan.
 * Dispose releases only the bodies and joints that the type created.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;

namespace OCD
{
    /// <summary>
    /// Holds one fixture. Every per-type branch in LoadContent, Update, Draw, DrawLight and Dispose
    /// keys off the same lightType value, so changing lightType after construction would leave
    /// fields the new branch needs unset.
    /// </summary>
    class CeilingLight
    {
        private Level level;
        private World world;
        private Vector2 position;
        /// <summary>
        /// Source rectangle of the lamp shade on GlobalAssets.pipeSheet: 128x9 for type 0 and 56x36
        /// for type 1; left empty for other types.
        /// </summary>
        private Rectangle lightShade;
        /// <summary>
        /// Source rectangle of one 6x10 chain link on pipeSheet, shared by every link drawn.
        /// </summary>
        private Rectangle chainLink;
        /// <summary>
        /// Counts down from 500 ms for type 0 and restarts at 500 ms when it reaches zero.
        /// DrawLight compares it with randomTime to choose the flicker frame.
        /// </summary>
        private TimeSpan flickerTime = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Public countdown that Update decrements for type 0 only; this class never resets it.
        /// </summary>
        public TimeSpan sparkTimer = TimeSpan.FromSeconds(2);
        /// <summary>
        /// Created only for type 0, so Update reaches it only on the type 0 branch.
        /// </summary>
        private Random random;
        /// <summary>
        /// Millisecond threshold inside each 500 ms flicker cycle; below it DrawLight shows the
        /// full glow.
        /// </summary>
        private int randomTime;

        /// <summary>
        /// Static anchor that collides with nothing (Cat1 against Category.None), so it only gives
        /// the joints a fixed body to hang from.
        /// </summary>
        private Body baseBody;

        /// <summary>
        /// Left chain of type 0, top link first; link 1 is static and links 2 to 4 swing.
        /// </summary>
        private Body chainL1;
        private Body chainL2;
        private Body chainL3;
        private Body chainL4;
        private RevoluteJoint baseJointL;
        private RevoluteJoint jointL1;
        private RevoluteJoint jointL2;
        private RevoluteJoint jointL3;
        private RevoluteJoint lampJointL;

        /// <summary>
        /// Right chain; type 0 uses it with the left chain, and type 1 uses it alone as its single
        /// centred chain.
        /// </summary>
        private Body chainR1;
        private Body chainR2;
        private Body chainR3;
        private Body chainR4;
        private RevoluteJoint baseJointR;
        private RevoluteJoint jointR1;
        private RevoluteJoint jointR2;
        private RevoluteJoint jointR3;
        private RevoluteJoint lampJointR;
        /// <summary>
        /// The shade body hung from the last chain link(s); its position and rotation place both
        /// the shade sprite and the glow.
        /// </summary>
        private Body lampBody;

        /// <summary>
        /// Fan angle in radians, accumulated by Update for type 2 and used by DrawFan.
        /// </summary>
        private float rotation;
        /// <summary>
        /// Pivot for both fan sprites; set to the centre of the 64x48 fan frame only for type 2.
        /// </summary>
        private Vector2 origin;
        /// <summary>
        /// Fixture kind: 0 double-chain lamp, 1 single-chain lamp, 2 fan, 3 and 4 static glows. Any
        /// other value builds, updates and draws nothing.
        /// </summary>
        public int lightType;
        /// <summary>
        /// Only read for type 0; when false the full glow is drawn every frame.
        /// </summary>
        public bool flickering;

        /// <summary>
        /// level and world are assigned before LoadContent runs, because type 1 reads
        /// level.levelIndex and types 0 and 1 add bodies to world.
        /// </summary>
        public CeilingLight(Level level, World world, Vector2 position, bool isFlickering, int lightType)
        {
            this.level = level;
            this.position = position;
            this.flickering = isFlickering;
            this.world = world;
            this.lightType = lightType;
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

        /// <summary>
        /// Builds the physics model for types 0 and 1 in pixel units converted with ConvertUnits.
        /// Each joint is created with world-coordinate anchors (last argument true) placed 3 px
        /// above the lower body's centre. Calling it twice would add a second set of bodies and
        /// overwrite the fields holding the first set.
        /// </summary>
        public void LoadContent()
        {
            chainLink = new Rectangle(195, 37, 6, 10);
            if (lightType == 0)
            {
                lightShade = new Rectangle(0, 0, 128, 9);
                random = new Random();
                // The first threshold is 100 to 399 ms, while Update later draws from 200 to 399
                // ms.
                randomTime = random.Next(100, 400);

                // Type 0 geometry, worked for position (100,200): base centre at (132,163) px,
                // link 1s at x 80 and 184, y 176, links stepping 8 px down to y 200, and the lamp
                // centre at (132,199).
                baseBody = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(128), ConvertUnits.ToSimUnits(24), 1);
                baseBody.BodyType = BodyType.Static;
                baseBody.Position = new Vector2(ConvertUnits.ToSimUnits(position.X + 32), ConvertUnits.ToSimUnits(position.Y - 37));
                // Chains and lamp use Cat2 and collide only with Cat3 and Cat5, and CCD is skipped
                // against those categories.
                baseBody.CollisionCategories = Category.Cat1;
                baseBody.CollidesWith = Category.None;

                // The top link is static, so each chain hangs from a fixed point 52 px either side
                // of the base centre and 13 px below it.
                chainL1 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 1);
                chainL1.BodyType = BodyType.Static;
                chainL1.Position = new Vector2(baseBody.Position.X - ConvertUnits.ToSimUnits(52), baseBody.Position.Y + ConvertUnits.ToSimUnits(13));
                chainL1.CollisionCategories = Category.Cat2;
                chainL1.CollidesWith = Category.Cat3 | Category.Cat5;
                chainL1.LinearDamping = 0.2f;
                chainL1.AngularDamping = 0.2f;
                chainL1.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                // Both limits are 0, so this joint holds zero relative rotation between the base
                // and the top link.
                baseJointL = new RevoluteJoint(baseBody, chainL1, new Vector2(chainL1.Position.X, chainL1.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chainL1.Position.X, chainL1.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                baseJointL.LimitEnabled = true;
                baseJointL.UpperLimit = 0;
                baseJointL.LowerLimit = 0;
                world.AddJoint(baseJointL);

                // Links 2 to 4 are dynamic and joined without limits, so they swing freely. Each
                // sits 8 px below the previous one, matching the link height.
                chainL2 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 1);
                chainL2.BodyType = BodyType.Dynamic;
                chainL2.Position = new Vector2(chainL1.Position.X, chainL1.Position.Y + ConvertUnits.ToSimUnits(8));
                chainL2.CollisionCategories = Category.Cat2;
                chainL2.CollidesWith = Category.Cat3 | Category.Cat5;
                chainL2.LinearDamping = 0.2f;
                chainL2.AngularDamping = 0.2f;
                chainL2.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                // The shared anchor is 3 px above link 2's centre, so the pivot lies inside the
                // upper part of the link being hung.
                jointL1 = new RevoluteJoint(chainL1, chainL2, new Vector2(chainL2.Position.X, chainL2.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chainL2.Position.X, chainL2.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                world.AddJoint(jointL1);

                chainL3 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 1);
                chainL3.BodyType = BodyType.Dynamic;
                chainL3.Position = new Vector2(chainL1.Position.X, chainL2.Position.Y + ConvertUnits.ToSimUnits(8));
                chainL3.CollisionCategories = Category.Cat2;
                chainL3.CollidesWith = Category.Cat3 | Category.Cat5;
                chainL3.LinearDamping = 0.2f;
                chainL3.AngularDamping = 0.2f;
                chainL3.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                jointL2 = new RevoluteJoint(chainL2, chainL3, new Vector2(chainL3.Position.X, chainL3.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chainL3.Position.X, chainL3.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                world.AddJoint(jointL2);

                chainL4 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 1);
                chainL4.BodyType = BodyType.Dynamic;
                chainL4.Position = new Vector2(chainL1.Position.X, chainL3.Position.Y + ConvertUnits.ToSimUnits(8));
                chainL4.CollisionCategories = Category.Cat2;
                chainL4.CollidesWith = Category.Cat3 | Category.Cat5;
                chainL4.LinearDamping = 0.2f;
                chainL4.AngularDamping = 0.2f;
                chainL4.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                jointL3 = new RevoluteJoint(chainL3, chainL4, new Vector2(chainL4.Position.X, chainL4.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chainL4.Position.X, chainL4.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                world.AddJoint(jointL3);

                // Mirrors the left chain at +52 px, so the two chains hang 104 px apart under a
                // lamp 128 px wide, 12 px in from each edge.
                chainR1 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 1);
                chainR1.BodyType = BodyType.Static;
                chainR1.Position = new Vector2(baseBody.Position.X + ConvertUnits.ToSimUnits(52), baseBody.Position.Y + ConvertUnits.ToSimUnits(13));
                chainR1.CollisionCategories = Category.Cat2;
                chainR1.CollidesWith = Category.Cat3 | Category.Cat5;
                chainR1.LinearDamping = 0.2f;
                chainR1.AngularDamping = 0.2f;
                chainR1.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                baseJointR = new RevoluteJoint(baseBody, chainR1, new Vector2(chainR1.Position.X, chainR1.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chainR1.Position.X, chainR1.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                baseJointR.LimitEnabled = true;
                baseJointR.UpperLimit = 0;
                baseJointR.LowerLimit = 0;
                world.AddJoint(baseJointR);

                chainR2 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 1);
                chainR2.BodyType = BodyType.Dynamic;
                chainR2.Position = new Vector2(chainR1.Position.X, chainR1.Position.Y + ConvertUnits.ToSimUnits(8));
                chainR2.CollisionCategories = Category.Cat2;
                chainR2.CollidesWith = Category.Cat3 | Category.Cat5;
                chainR2.LinearDamping = 0.2f;
                chainR2.AngularDamping = 0.2f;
                chainR2.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                jointR1 = new RevoluteJoint(chainR1, chainR2, new Vector2(chainR2.Position.X, chainR2.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chainR2.Position.X, chainR2.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                world.AddJoint(jointR1);

                chainR3 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 1);
                chainR3.BodyType = BodyType.Dynamic;
                chainR3.Position = new Vector2(chainR1.Position.X, chainR2.Position.Y + ConvertUnits.ToSimUnits(8));
                chainR3.CollisionCategories = Category.Cat2;
                chainR3.CollidesWith = Category.Cat3 | Category.Cat5;
                chainR3.LinearDamping = 0.2f;
                chainR3.AngularDamping = 0.2f;
                chainR3.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                jointR2 = new RevoluteJoint(chainR2, chainR3, new Vector2(chainR3.Position.X, chainR3.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chainR3.Position.X, chainR3.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                world.AddJoint(jointR2);

                chainR4 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 1);
                chainR4.BodyType = BodyType.Dynamic;
                chainR4.Position = new Vector2(chainR1.Position.X, chainR3.Position.Y + ConvertUnits.ToSimUnits(8));
                chainR4.CollisionCategories = Category.Cat2;
                chainR4.CollidesWith = Category.Cat3 | Category.Cat5;
                chainR4.LinearDamping = 0.2f;
                chainR4.AngularDamping = 0.2f;
                chainR4.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                jointR3 = new RevoluteJoint(chainR3, chainR4, new Vector2(chainR4.Position.X, chainR4.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chainR4.Position.X, chainR4.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                world.AddJoint(jointR3);

                // A low density (0.1) keeps the wide shade light relative to the chain links
                // (density 1).
                lampBody = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(128), ConvertUnits.ToSimUnits(10), 0.1f);
                lampBody.BodyType = BodyType.Dynamic;
                // Centred horizontally on position.X + 32 like the base, and 1 px above the bottom
                // links' centres.
                lampBody.Position = new Vector2(ConvertUnits.ToSimUnits(position.X + 32), chainR4.Position.Y - ConvertUnits.ToSimUnits(1));
                lampBody.CollisionCategories = Category.Cat2;
                lampBody.CollidesWith = Category.Cat3 | Category.Cat5;
                lampBody.LinearDamping = 0.2f;
                lampBody.AngularDamping = 0.2f;
                lampBody.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                // Zero-width limits on both lamp joints hold the shade's relative angle to each
                // bottom link. The shade can still tilt as the two chains move independently.
                lampJointL = new RevoluteJoint(lampBody, chainL4, new Vector2(chainL4.Position.X, lampBody.Position.Y - ConvertUnits.ToSimUnits(5)), new Vector2(chainL4.Position.X, chainL4.Position.Y - ConvertUnits.ToSimUnits(1)), true);
                lampJointL.LimitEnabled = true;
                lampJointL.UpperLimit = 0;
                lampJointL.LowerLimit = 0;
                world.AddJoint(lampJointL);

                lampJointR = new RevoluteJoint(lampBody, chainR4, new Vector2(chainR4.Position.X, lampBody.Position.Y - ConvertUnits.ToSimUnits(5)), new Vector2(chainR4.Position.X, chainR4.Position.Y - ConvertUnits.ToSimUnits(1)), true);
                lampJointR.LimitEnabled = true;
                lampJointR.UpperLimit = 0;
                lampJointR.LowerLimit = 0;
                world.AddJoint(lampJointR);
            }
            else if (lightType == 1)
            {
                lightShade = new Rectangle(195, 0, 56, 36);
                // For level indices 10 and 34 the fixture is raised 48 px. The shifted value is
                // stored in the position field, so the Position property returns it too.
                if (level.levelIndex == 10 || level.levelIndex == 34)
                {
                    position = new Vector2(position.X, position.Y - 48);
                }

                // The type 1 base is 64 px wide and centred on position.X, with no +32 offset.
                baseBody = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(24), 1);
                baseBody.BodyType = BodyType.Static;
                baseBody.Position = new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y - 37));
                baseBody.CollisionCategories = Category.Cat1;
                baseBody.CollidesWith = Category.None;

                // The single chain hangs straight down from the base centre. Its damping of 0.8,
                // against 0.2 for type 0, makes the swing settle faster.
                chainR1 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 1);
                chainR1.BodyType = BodyType.Static;
                chainR1.Position = new Vector2(baseBody.Position.X, baseBody.Position.Y + ConvertUnits.ToSimUnits(13));
                chainR1.CollisionCategories = Category.Cat2;
                chainR1.CollidesWith = Category.Cat3 | Category.Cat5;
                chainR1.LinearDamping = 0.8f;
                chainR1.AngularDamping = 0.8f;
                chainR1.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                baseJointR = new RevoluteJoint(baseBody, chainR1, new Vector2(chainR1.Position.X, chainR1.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chainR1.Position.X, chainR1.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                baseJointR.LimitEnabled = true;
                baseJointR.UpperLimit = 0;
                baseJointR.LowerLimit = 0;
                world.AddJoint(baseJointR);

                chainR2 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 1);
                chainR2.BodyType = BodyType.Dynamic;
                chainR2.Position = new Vector2(chainR1.Position.X, chainR1.Position.Y + ConvertUnits.ToSimUnits(8));
                chainR2.CollisionCategories = Category.Cat2;
                chainR2.CollidesWith = Category.Cat3 | Category.Cat5;
                chainR2.LinearDamping = 0.8f;
                chainR2.AngularDamping = 0.8f;
                chainR2.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                jointR1 = new RevoluteJoint(chainR1, chainR2, new Vector2(chainR2.Position.X, chainR2.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chainR2.Position.X, chainR2.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                world.AddJoint(jointR1);

                chainR3 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 1);
                chainR3.BodyType = BodyType.Dynamic;
                chainR3.Position = new Vector2(chainR1.Position.X, chainR2.Position.Y + ConvertUnits.ToSimUnits(8));
                chainR3.CollisionCategories = Category.Cat2;
                chainR3.CollidesWith = Category.Cat3 | Category.Cat5;
                chainR3.LinearDamping = 0.8f;
                chainR3.AngularDamping = 0.8f;
                chainR3.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                jointR2 = new RevoluteJoint(chainR2, chainR3, new Vector2(chainR3.Position.X, chainR3.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chainR3.Position.X, chainR3.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                world.AddJoint(jointR2);

                chainR4 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 1);
                chainR4.BodyType = BodyType.Dynamic;
                chainR4.Position = new Vector2(chainR1.Position.X, chainR3.Position.Y + ConvertUnits.ToSimUnits(8));
                chainR4.CollisionCategories = Category.Cat2;
                chainR4.CollidesWith = Category.Cat3 | Category.Cat5;
                chainR4.LinearDamping = 0.8f;
                chainR4.AngularDamping = 0.8f;
                chainR4.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                jointR3 = new RevoluteJoint(chainR3, chainR4, new Vector2(chainR4.Position.X, chainR4.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chainR4.Position.X, chainR4.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                world.AddJoint(jointR3);

                // The 56x30 shade at density 0.01 is far lighter than its links, so the chain
                // dominates the motion.
                lampBody = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(56), ConvertUnits.ToSimUnits(30), 0.01f);
                lampBody.BodyType = BodyType.Dynamic;
                lampBody.Position = new Vector2(baseBody.Position.X, chainR4.Position.Y - ConvertUnits.ToSimUnits(1));
                lampBody.CollisionCategories = Category.Cat2;
                lampBody.CollidesWith = Category.Cat3 | Category.Cat5;
                lampBody.LinearDamping = 0.8f;
                lampBody.AngularDamping = 0.8f;
                lampBody.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

                // The lamp-side anchor is 18 px above the shade's centre, 3 px above its 15 px
                // half-height, so the shade pivots from just above its top edge.
                lampJointR = new RevoluteJoint(lampBody, chainR4, new Vector2(baseBody.Position.X, lampBody.Position.Y - ConvertUnits.ToSimUnits(18)), new Vector2(chainR4.Position.X, chainR4.Position.Y - ConvertUnits.ToSimUnits(1)), true);
                // 1.0472 rad is about 60 degrees, so the shade can swing up to roughly 60 degrees
                // either way relative to the bottom link.
                lampJointR.UpperLimit = 1.0472f;
                lampJointR.LowerLimit = -1.0472f;
                lampJointR.LimitEnabled = true;
                world.AddJoint(lampJointR);
            }
            else if (lightType == 2)
            {
                // Type 2 has no physics bodies; (32,24) is the centre of the 64x48 fan frames
                // drawn by DrawFan.
                origin = new Vector2(32, 24);
            }
        }

        /// <summary>
        /// Advances per-frame state: the type 0 flicker and spark timers, and type 2 fan rotation
        /// until the level reports ReachedExit. Types 1, 3 and 4 have no per-frame state here.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (lightType == 0)
            {
                // Subtracts real elapsed time, so the flicker runs at the same rate regardless of
                // frame rate.
                flickerTime -= gameTime.ElapsedGameTime;
                sparkTimer -= gameTime.ElapsedGameTime;
                if (flickerTime <= TimeSpan.Zero)
                {
                    // Starts a new 500 ms cycle and picks a new threshold. With randomTime 300 the
                    // cycle shows the alternate frame while flickerTime falls from 500 to 300 ms,
                    // then the full glow for the last 300 ms.
                    flickerTime = TimeSpan.FromMilliseconds(500);
                    // Random.Next excludes its upper bound, so the value is 200 to 399.
                    randomTime = random.Next(200, 400);
                }
            }
            else if (lightType == 2 && !level.ReachedExit)
            {
                // Turns the fan at 4 rad/s; at 60 frames per second each frame adds about 0.067
                // rad. The angle is never wrapped.
                rotation += (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
            }
        }

        /// <summary>
        /// Releases the bodies and joints that LoadContent created for this type; types 2 to 4
        /// created none, so nothing is released for them.
        /// </summary>
        public void Dispose()
        {
            if (lightType == 0)
            {
                baseBody.Dispose();
                chainL1.Dispose();
                chainL2.Dispose();
                chainL3.Dispose();
                chainL4.Dispose();
                world.RemoveJoint(baseJointL);
                world.RemoveJoint(jointL1);
                world.RemoveJoint(jointL2);
                world.RemoveJoint(jointL3);
                world.RemoveJoint(lampJointL);

                chainR1.Dispose();
                chainR2.Dispose();
                chainR3.Dispose();
                chainR4.Dispose();
                world.RemoveJoint(baseJointR);
                world.RemoveJoint(jointR1);
                world.RemoveJoint(jointR2);
                world.RemoveJoint(jointR3);
                world.RemoveJoint(lampJointR);

                lampBody.Dispose();
            }
            else if (lightType == 1)
            {
                baseBody.Dispose();

                chainR1.Dispose();
                chainR2.Dispose();
                chainR3.Dispose();
                chainR4.Dispose();
                world.RemoveJoint(baseJointR);
                world.RemoveJoint(jointR1);
                world.RemoveJoint(jointR2);
                world.RemoveJoint(jointR3);
                world.RemoveJoint(lampJointR);

                lampBody.Dispose();
            }
        }

        /// <summary>
        /// Paints the chain links and the shade for types 0 and 1 at their bodies' positions
        /// converted back to pixels, rotated by each body's angle. Other types draw nothing here.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (lightType == 0)
            {
                // Origin (3,6) on the 6x10 link sprite sits near the link centre, so each sprite
                // rotates about its body's position.
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chainL1.Position.X), ConvertUnits.ToDisplayUnits(chainL1.Position.Y)), chainLink, Color.White, chainL1.Rotation, new Vector2(3, 6), 1, SpriteEffects.None, 0);
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chainL2.Position.X), ConvertUnits.ToDisplayUnits(chainL2.Position.Y)), chainLink, Color.White, chainL2.Rotation, new Vector2(3, 6), 1, SpriteEffects.None, 0);
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chainL3.Position.X), ConvertUnits.ToDisplayUnits(chainL3.Position.Y)), chainLink, Color.White, chainL3.Rotation, new Vector2(3, 6), 1, SpriteEffects.None, 0);
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chainL4.Position.X), ConvertUnits.ToDisplayUnits(chainL4.Position.Y)), chainLink, Color.White, chainL4.Rotation, new Vector2(3, 6), 1, SpriteEffects.None, 0);

                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chainR1.Position.X), ConvertUnits.ToDisplayUnits(chainR1.Position.Y)), chainLink, Color.White, chainR1.Rotation, new Vector2(3, 6), 1, SpriteEffects.None, 0);
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chainR2.Position.X), ConvertUnits.ToDisplayUnits(chainR2.Position.Y)), chainLink, Color.White, chainR2.Rotation, new Vector2(3, 6), 1, SpriteEffects.None, 0);
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chainR3.Position.X), ConvertUnits.ToDisplayUnits(chainR3.Position.Y)), chainLink, Color.White, chainR3.Rotation, new Vector2(3, 6), 1, SpriteEffects.None, 0);
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chainR4.Position.X), ConvertUnits.ToDisplayUnits(chainR4.Position.Y)), chainLink, Color.White, chainR4.Rotation, new Vector2(3, 6), 1, SpriteEffects.None, 0);

                // Origin (64,4.5) is the centre of the 128x9 shade, so the sprite lines up with
                // lampBody's centre.
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(lampBody.Position.X), ConvertUnits.ToDisplayUnits(lampBody.Position.Y)), lightShade, Color.White, lampBody.Rotation, new Vector2(64, 4.5f), 1, SpriteEffects.None, 0);
            }
            else if (lightType == 1)
            {
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chainR1.Position.X), ConvertUnits.ToDisplayUnits(chainR1.Position.Y)), chainLink, Color.White, chainR1.Rotation, new Vector2(3, 6), 1, SpriteEffects.None, 0);
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chainR2.Position.X), ConvertUnits.ToDisplayUnits(chainR2.Position.Y)), chainLink, Color.White, chainR2.Rotation, new Vector2(3, 6), 1, SpriteEffects.None, 0);
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chainR3.Position.X), ConvertUnits.ToDisplayUnits(chainR3.Position.Y)), chainLink, Color.White, chainR3.Rotation, new Vector2(3, 6), 1, SpriteEffects.None, 0);
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chainR4.Position.X), ConvertUnits.ToDisplayUnits(chainR4.Position.Y)), chainLink, Color.White, chainR4.Rotation, new Vector2(3, 6), 1, SpriteEffects.None, 0);

                // Integer halves of 56x36 give origin (28,18), the exact centre of the type 1
                // shade sprite.
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(lampBody.Position.X), ConvertUnits.ToDisplayUnits(lampBody.Position.Y)), lightShade, Color.White, lampBody.Rotation, new Vector2(lightShade.Width / 2, lightShade.Height / 2), 1, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Paints each type's glow from GlobalAssets.lightSheet at scale 4 (scale 2 for type 4).
        /// The origin's x is half the source width and y is 0, so the glow spreads downward from
        /// its anchor point. Types 0 and 1 follow lampBody's position and angle, and types 2 to 4
        /// use the fixed pixel position.
        /// </summary>
        public void DrawLight(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (lightType == 0)
            {
                if (flickering)
                {
                    // The full glow shows only in the last randomTime ms of each 500 ms cycle
                    // counted down by Update. Otherwise a different, smaller frame is drawn.
                    if (flickerTime <= TimeSpan.FromMilliseconds(randomTime))
                    {
                        // The 146 px wide frame is drawn with origin x 73, its half width, so it
                        // stays centred under the lamp.
                        spriteBatch.Draw(GlobalAssets.lightSheet, new Vector2(ConvertUnits.ToDisplayUnits(lampBody.Position.X), ConvertUnits.ToDisplayUnits(lampBody.Position.Y)), new Rectangle(2, 2, 146, 142), Color.White, lampBody.Rotation, new Vector2(73, 0), 4, SpriteEffects.None, 0);
                    }
                    else
                    {
                        spriteBatch.Draw(GlobalAssets.lightSheet, new Vector2(ConvertUnits.ToDisplayUnits(lampBody.Position.X), ConvertUnits.ToDisplayUnits(lampBody.Position.Y)), new Rectangle(132, 147, 56, 36), Color.White, lampBody.Rotation, new Vector2(28, 0), 4, SpriteEffects.None, 0);
                    }
                }
                else
                {
                    spriteBatch.Draw(GlobalAssets.lightSheet, new Vector2(ConvertUnits.ToDisplayUnits(lampBody.Position.X), ConvertUnits.ToDisplayUnits(lampBody.Position.Y)), new Rectangle(2, 2, 146, 142), Color.White, lampBody.Rotation, new Vector2(73, 0), 4, SpriteEffects.None, 0);
                }
            }
            else if (lightType == 1)
            {
                // Layer depth 1 differs from the 0 used by the other glows; it only changes
                // ordering if the calling SpriteBatch sorts by depth.
                spriteBatch.Draw(GlobalAssets.lightSheet, new Vector2(ConvertUnits.ToDisplayUnits(lampBody.Position.X), ConvertUnits.ToDisplayUnits(lampBody.Position.Y)), new Rectangle(150, 2, 105, 140), Color.White, lampBody.Rotation, new Vector2(52.5f, 0), 4, SpriteEffects.None, 1);
            }
            else if (lightType == 2)
            {
                // The fan's glow is anchored 36 px above position and not rotated; 42 is half the
                // 84 px frame width.
                spriteBatch.Draw(GlobalAssets.lightSheet, new Vector2(position.X, position.Y - 36), new Rectangle(190, 147, 84, 151), Color.White, 0, new Vector2(42, 0), 4, SpriteEffects.None, 0);
            }
            else if (lightType == 3)
            {
                // Type 3 centres its glow 32 px right of position and 24 px above it.
                spriteBatch.Draw(GlobalAssets.lightSheet, new Vector2(position.X + 32, position.Y - 24), new Rectangle(0, 4, 146, 138), Color.White, 0, new Vector2(73, 0), 4, SpriteEffects.None, 1);
            }
            else if (lightType == 4)
            {
                // Type 4 centres its glow 64 px right of position and draws it at half the type 3
                // scale.
                spriteBatch.Draw(GlobalAssets.lightSheet, new Vector2(position.X + 64, position.Y - 24), new Rectangle(0, 4, 146, 138), Color.White, 0, new Vector2(73, 0), 2, SpriteEffects.None, 1);
            }
        }

        /// <summary>
        /// Draws two 64x48 frames from backgroundSheet at the same point and pivot: one fixed, and
        /// one turned by the rotation that Update accumulates.
        /// </summary>
        public void DrawFan(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The first layer is unrotated, so only the second appears to spin. origin is (0,0)
            // unless lightType is 2.
            spriteBatch.Draw(GlobalAssets.backgroundSheet, new Vector2(position.X, position.Y), new Rectangle(0, 96, 64, 48), Color.White, 0, origin, 1, SpriteEffects.None, 0);
            // Drawn after the first layer, so with default sprite ordering it appears on top of
            // it.
            spriteBatch.Draw(GlobalAssets.backgroundSheet, new Vector2(position.X, position.Y), new Rectangle(64, 96, 64, 48), Color.White, rotation, origin, 1, SpriteEffects.None, 0);
        }
    }
}
