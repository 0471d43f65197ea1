/*
 * A chain hanging from a fixed anchor, simulated in Farseer. LoadContent creates an invisible
 * static anchor box, a static top link and then dynamic links, each joined to the one above by a
 * revolute joint. There are four links in all, or six when size is 1. Draw renders each link from
 * the pipe sheet at its body's position and angle. Dispose must be given the same size, since it
 * uses the same test to decide whether chain5, chain6 and their joints exist.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Joints;


namespace OCD
{
    class HangingChain
    {
        Level level;
        World world;
        Vector2 position;
        /// <summary>
        /// Source rectangle in the pipe sheet for one link sprite: 6 pixels wide and 10 tall.
        /// </summary>
        Rectangle chainLink;
        Body baseBody, chain1, chain2, chain3, chain4, chain5, chain6;
        RevoluteJoint baseJoint, joint1, joint2, joint3, joint4, joint5;
        /// <summary>
        /// Only the value 1 adds the two extra links; any other value gives the four-link chain.
        /// </summary>
        int size;
        public HangingChain(Level level, World world, Vector2 position, int size)
        {
            this.level = level;
            this.position = position;
            this.world = world;
            this.size = size;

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

        public void LoadContent()
        {
            chainLink = new Rectangle(195, 37, 6, 10);

            // The anchor box is 64 by 24 pixels and its centre is 37 pixels above the given
            // position; it collides with nothing and serves only as a joint anchor.
            baseBody = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(24), 1f);
            baseBody.BodyType = BodyType.Static;
            baseBody.Position = new Vector2(ConvertUnits.ToSimUnits(position.X), ConvertUnits.ToSimUnits(position.Y - 37));
            baseBody.CollisionCategories = Category.Cat1;
            baseBody.CollidesWith = Category.None;

            chain1 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 0.1f);
            // The top link is static, so the chain hangs from a fixed point and chain1 never
            // rotates.
            chain1.BodyType = BodyType.Static;
            // Links are spaced 13 pixels and then 8 pixels apart, so 13 + 8 + 8 + 8 = 37 puts
            // chain4's centre exactly at position.Y; with size 1, chain6 ends 16 pixels lower.
            chain1.Position = new Vector2(baseBody.Position.X , baseBody.Position.Y + ConvertUnits.ToSimUnits(13));
            chain1.CollisionCategories = Category.Cat2;
            // Links collide only with categories 3 and 5; the anchor box and the other links are
            // not in those categories.
            chain1.CollidesWith = Category.Cat3 | Category.Cat5;
            chain1.LinearDamping = 0.8f;
            chain1.AngularDamping = 0.8f;
            chain1.IgnoreCCDWith = Category.Cat3 | Category.Cat5;

            // Both anchor arguments are the same world point, 3 pixels above the link centre; with
            // the limits set to zero the joint allows no rotation.
            baseJoint = new RevoluteJoint(baseBody, chain1, new Vector2(chain1.Position.X , chain1.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chain1.Position.X, chain1.Position.Y - ConvertUnits.ToSimUnits(3)), true);
            baseJoint.LimitEnabled = true;
            baseJoint.UpperLimit = 0;
            baseJoint.LowerLimit = 0;
            // Joints built by hand must be added to the world here, or the links would not be
            // connected.
            world.AddJoint(baseJoint);

            chain2 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 0.1f);
            // From the second link on, links are dynamic, so gravity and contacts swing them about
            // the pin above.
            chain2.BodyType = BodyType.Dynamic;
            // Each link starts 8 pixels below the previous one, equal to its height, so the links
            // meet end to end before the solver runs.
            chain2.Position = new Vector2(chain1.Position.X , chain1.Position.Y + ConvertUnits.ToSimUnits(8));
            chain2.CollisionCategories = Category.Cat2;
            chain2.CollidesWith = Category.Cat3 | Category.Cat5;
            // Damping of 0.8 slows both swinging and spinning so the chain settles after being
            // hit.
            chain2.LinearDamping = 0.8f;
            chain2.AngularDamping = 0.8f;
            chain2.IgnoreCCDWith = Category.Cat3 | Category.Cat5;
            // The pin sits 3 pixels above the new link's centre, 1 pixel inside its top edge,
            // where it overlaps the link above.
            joint1 = new RevoluteJoint(chain1, chain2, new Vector2(chain2.Position.X , chain2.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chain2.Position.X, chain2.Position.Y - ConvertUnits.ToSimUnits(3)), true);
            world.AddJoint(joint1);

            chain3 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 0.1f);
            chain3.BodyType = BodyType.Dynamic;
            chain3.Position = new Vector2(chain1.Position.X , chain2.Position.Y + ConvertUnits.ToSimUnits(8));
            chain3.CollisionCategories = Category.Cat2;
            chain3.CollidesWith = Category.Cat3 | Category.Cat5;
            chain3.LinearDamping = 0.8f;
            chain3.AngularDamping = 0.8f;
            chain3.IgnoreCCDWith = Category.Cat3 | Category.Cat5;
            joint2 = new RevoluteJoint(chain2, chain3, new Vector2(chain3.Position.X , chain3.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chain3.Position.X, chain3.Position.Y - ConvertUnits.ToSimUnits(3)), true);
            world.AddJoint(joint2);

            chain4 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 0.1f);
            chain4.BodyType = BodyType.Dynamic;
            chain4.Position = new Vector2(chain1.Position.X , chain3.Position.Y + ConvertUnits.ToSimUnits(8));
            chain4.CollisionCategories = Category.Cat2;
            chain4.CollidesWith = Category.Cat3 | Category.Cat5;
            chain4.LinearDamping = 0.8f;
            chain4.AngularDamping = 0.8f;
            chain4.IgnoreCCDWith = Category.Cat3 | Category.Cat5;
            joint3 = new RevoluteJoint(chain3, chain4, new Vector2(chain4.Position.X , chain4.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chain4.Position.X, chain4.Position.Y - ConvertUnits.ToSimUnits(3)), true);
            world.AddJoint(joint3);

            // The extra links repeat the same steps, hanging below chain4.
            if (size == 1)
            {
                chain5 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 0.1f);
                chain5.BodyType = BodyType.Dynamic;
                chain5.Position = new Vector2(chain1.Position.X , chain4.Position.Y + ConvertUnits.ToSimUnits(8));
                chain5.CollisionCategories = Category.Cat2;
                chain5.CollidesWith = Category.Cat3 | Category.Cat5;
                chain5.LinearDamping = 0.8f;
                chain5.AngularDamping = 0.8f;
                chain5.IgnoreCCDWith = Category.Cat3 | Category.Cat5;
                joint4 = new RevoluteJoint(chain4, chain5, new Vector2(chain5.Position.X , chain5.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chain5.Position.X, chain5.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                world.AddJoint(joint4);

                chain6 = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(6), ConvertUnits.ToSimUnits(8), 0.1f);
                chain6.BodyType = BodyType.Dynamic;
                chain6.Position = new Vector2(chain1.Position.X , chain5.Position.Y + ConvertUnits.ToSimUnits(8));
                chain6.CollisionCategories = Category.Cat2;
                chain6.CollidesWith = Category.Cat3 | Category.Cat5;
                chain6.LinearDamping = 0.8f;
                chain6.AngularDamping = 0.8f;
                chain6.IgnoreCCDWith = Category.Cat3 | Category.Cat5;
                joint5 = new RevoluteJoint(chain5, chain6, new Vector2(chain6.Position.X , chain6.Position.Y - ConvertUnits.ToSimUnits(3)), new Vector2(chain6.Position.X, chain6.Position.Y - ConvertUnits.ToSimUnits(3)), true);
                world.AddJoint(joint5);
            }
        }

        public void Dispose()
        {
            // Bodies are disposed first and the joints are removed after.
            baseBody.Dispose();
            chain1.Dispose();
            chain2.Dispose();
            chain3.Dispose();
            chain4.Dispose();

            world.RemoveJoint(baseJoint);
            world.RemoveJoint(joint1);
            world.RemoveJoint(joint2);
            world.RemoveJoint(joint3);

            // Must match the test in LoadContent; otherwise chain5 and chain6 were never created.
            if(size == 1)
            {
                chain5.Dispose();
                chain6.Dispose();
                world.RemoveJoint(joint4);
                world.RemoveJoint(joint5);
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The origin (3, 6) is horizontally centred on the 6 by 10 sprite and 1 pixel below
            // its middle; body positions are turned back into pixels and the rotation is in
            // radians.
            spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chain1.Position.X), ConvertUnits.ToDisplayUnits(chain1.Position.Y)), chainLink, Color.White, chain1.Rotation, new Vector2(3, 6), 1f, SpriteEffects.None, 0f);
            spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chain2.Position.X), ConvertUnits.ToDisplayUnits(chain2.Position.Y)), chainLink, Color.White, chain2.Rotation, new Vector2(3, 6), 1f, SpriteEffects.None, 0f);
            spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chain3.Position.X), ConvertUnits.ToDisplayUnits(chain3.Position.Y)), chainLink, Color.White, chain3.Rotation, new Vector2(3, 6), 1f, SpriteEffects.None, 0f);
            spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chain4.Position.X), ConvertUnits.ToDisplayUnits(chain4.Position.Y)), chainLink, Color.White, chain4.Rotation, new Vector2(3, 6), 1f, SpriteEffects.None, 0f);

            // Extra links drawn only for the long chain.
            if (size == 1)
            {
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chain5.Position.X), ConvertUnits.ToDisplayUnits(chain5.Position.Y)), chainLink, Color.White, chain5.Rotation, new Vector2(3, 6), 1f, SpriteEffects.None, 0f);
                spriteBatch.Draw(GlobalAssets.pipeSheet, new Vector2(ConvertUnits.ToDisplayUnits(chain6.Position.X), ConvertUnits.ToDisplayUnits(chain6.Position.Y)), chainLink, Color.White, chain6.Rotation, new Vector2(3, 6), 1f, SpriteEffects.None, 0f);
            }
        }
    }
}
