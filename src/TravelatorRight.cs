/*
 * Builds a conveyor tile that pushes touching physics bodies to the right, mirroring
 * TravelatorLeft. The constructor stores its arguments and calls LoadContent, which raises the
 * position by half a tile, picks the animation by piece name and sets local hit-box bounds. The
 * first Update probes the tiles right of right-end pieces, creates one static Farseer body and
 * attaches a handler that adds rightward velocity on contact. Later calls only recompute Velocity,
 * and Draw renders the animation with a flag taken from level.ReachedExit.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics;

//class vertas class kiri sno, pbeza kat travelator kanan, appa yang pmbezaan hnye kt horizontal x 

namespace OCD
{
    /// <summary>
    /// Here the right-end pieces are the ones that probe neighbours; left-end and centre pieces
    /// always get the standard two-by-one box.
    /// </summary>
    class TravelatorRight
    {
        #region Fields

        Level level;
        Vector2 position;

        /// <summary>
        /// Assigned in LoadContent from the piece name; its frame size sets localBounds.
        /// </summary>
        Animation travelRight;
        AnimationPlayer sprite;

        /// <summary>
        /// Rebuilt on every Update from elapsed time and not read by the collision handler.
        /// </summary>
        Vector2 velocity;

        const float MoveSpeed = 300.0f;

        string name;
        /// <summary>
        /// Set true when a right-end piece finds a Passable tile to its right, and never cleared in
        /// this class.
        /// </summary>
        public bool canFallOff;

        /// <summary>
        /// Guards the one-time body creation; it becomes true after the first pass even if no body
        /// was made.
        /// </summary>
        bool checkColl;
        private World world;
        /// <summary>
        /// Null until the first Update, and stays null for a TravelatorBR with a Passable right
        /// neighbour or for an unrecognised name.
        /// </summary>
        private Body body;
        TileCollision collision;

        private Rectangle localBounds;
        #endregion

        #region Properties

        public Level Level
        {
            get { return level; }
        }

        public Vector2 Position
        {
            get { return position; }
        }

        public Vector2 Velocity
        {
            get { return velocity; }
        }

        /// <summary>
        /// PlayerIsOn and PlayerWasOn are neither read nor written inside this class.
        /// </summary>
        public bool PlayerIsOn
        {
            get;
            set;
        }
        public bool PlayerWasOn
        {
            get;
            set;
        }


        /// <summary>
        /// World-space hit box: Position minus the animation origin, rounded, plus the local offset
        /// from localBounds.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public TileCollision Collision
        {
            get { return collision; }
            set { collision = value; }
        }
        #endregion
        /// <summary>
        /// LoadContent runs last because it reads the name and adjusts the stored position.
        /// </summary>
        public TravelatorRight(World world, Level level, Vector2 position, TileCollision collision, string name)
        {
            this.level = level;
            this.position = position;
            this.name = name;
            this.world = world;
            LoadContent(name);
        }

        public void LoadContent(string name)
        {
            // Raises the anchor by half a tile, which every later position use inherits.
            position.Y -= Tile.Height / 2;
            // Same animation arguments as TravelatorLeft, but left-end and centre pieces play
            // forward and right-end pieces in reverse.
            if (name == ("TravelatorBL"))
            {
                travelRight = new Animation(GlobalAssets.tileSheet, 0.016666668f, true, 64, 48, 0, 96, 8);
                sprite.PlayAnimationOrigin(travelRight);
            }
            else if (name == ("TravelatorBC"))
            {
                travelRight = new Animation(GlobalAssets.tileSheet, 0.016666668f, true, 64, 48, 0, 48, 8);
                sprite.PlayAnimationOrigin(travelRight);
            }
            else if (name == ("TravelatorBR"))
            {
                travelRight = new Animation(GlobalAssets.tileSheet, 0.016666668f, true, 64, 48, 0, 144, 8);
                sprite.PlayReverseAnimationOrigin(travelRight);
            }
            else if (name == ("TravelatorL"))
            {
                travelRight = new Animation(GlobalAssets.tileSheet, 0.016666668f, true, 64, 48, 0, 240, 8);
                sprite.PlayAnimationOrigin(travelRight);
            }
            else if (name == ("TravelatorC"))
            {
                travelRight = new Animation(GlobalAssets.tileSheet, 0.016666668f, true, 64, 48, 0, 192, 8);
                sprite.PlayAnimationOrigin(travelRight);
            }
            else if (name == ("TravelatorR"))
            {
                travelRight = new Animation(GlobalAssets.tileSheet, 0.016666668f, true, 64, 48, 0, 288, 8);
                sprite.PlayReverseAnimationOrigin(travelRight);
            }

            // With a 64-pixel frame, width is 63 and left is (64 − 63) / 2 = 0; height is the full
            // frame, so top is 0.
            int width = (int)(travelRight.FrameWidth * 0.99);
            int left = (travelRight.FrameWidth - width) / 2;
            int height = travelRight.FrameHeight;
            int top = travelRight.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
        }

        public void Update(GameTime gameTime)
        {
            if (!checkColl)
            {
                #region checkcollidable
                // Right-end pieces probe the first column past the hit box's right edge, on its
                // top row and the row below.
                if (name == "TravelatorR" || name == "TravelatorBR")
                {
                    Rectangle bounds = BoundingRectangle;
                    // With 64-wide tiles, a Right of 192 gives column 3.
                    int x1 = (int)Math.Ceiling(((float)bounds.Right / Tile.Width) );
                    int y1 = (int)Math.Floor((float)bounds.Top / Tile.Height);

                    TileCollision colRight = level.GetCollision(x1, y1);
                    TileCollision colRight2 = level.GetCollision(x1, y1 + 1);

                    // canFallOff is set before the name split, so both TravelatorR and
                    // TravelatorBR raise it, unlike the right-end pieces in TravelatorLeft.
                    if (colRight == TileCollision.Passable)
                    {
                        canFallOff = true;
                    }
                    if (name == "TravelatorR")
                    {
                        if (colRight == TileCollision.Passable && colRight2 != TileCollision.Passable)
                        {
                            #region create body
                            // Open to the right with solid ground below: a box one tile wide and
                            // two high, centred half a tile down to cover the piece's row and the
                            // one beneath.
                            body = BodyFactory.CreateRectangle(world, FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Width * 1), FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Height * 2), 1f);
                            body.BodyType = BodyType.Static;
                            body.Position = new Vector2(FarseerPhysics.ConvertUnits.ToSimUnits(position.X),
                                FarseerPhysics.ConvertUnits.ToSimUnits(position.Y + Tile.Height / 2));
                            body.CollisionCategories = Category.Cat3;
                            body.CollidesWith = Category.Cat4;
                            body.Friction = 0;
                            body.IgnoreCCDWith = Category.Cat4;
                            #endregion
                        }
                        else if (colRight == TileCollision.Passable && colRight2 == TileCollision.Passable)
                        {
                            #region create body
                            // Open to the right and below: a single-tile box centred on the
                            // anchor.
                            body = BodyFactory.CreateRectangle(world, FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Width * 1), FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Height * 1), 1f);
                            body.BodyType = BodyType.Static;
                            body.Position = new Vector2(FarseerPhysics.ConvertUnits.ToSimUnits(position.X),
                                FarseerPhysics.ConvertUnits.ToSimUnits(position.Y));
                            body.CollisionCategories = Category.Cat3;
                            body.CollidesWith = Category.Cat4;
                            body.Friction = 0;
                            body.IgnoreCCDWith = Category.Cat4;
                            #endregion
                        }
                        else
                        {
                            #region create body
                            // Solid to the right: a two-by-one box centred half a tile right of
                            // the anchor, in Cat3, colliding only with Cat4, frictionless.
                            body = BodyFactory.CreateRectangle(world, FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Width * 2), FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Height * 1), 1f);
                            body.BodyType = BodyType.Static;
                            body.Position = new Vector2(FarseerPhysics.ConvertUnits.ToSimUnits(position.X + Tile.Width /2),
                                FarseerPhysics.ConvertUnits.ToSimUnits(position.Y));
                            body.CollisionCategories = Category.Cat3;
                            body.CollidesWith = Category.Cat4;
                            body.Friction = 0;
                            body.IgnoreCCDWith = Category.Cat4;
                            #endregion
                        }
                    }
                    else if (name == "TravelatorBR")
                    {
                        // TravelatorBR gets a body only when its right neighbour is solid;
                        // otherwise no body and no handler.
                        if (colRight != TileCollision.Passable)
                        {
                            #region create body
                            body = BodyFactory.CreateRectangle(world, FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Width * 2), FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Height * 1), 1f);
                            body.BodyType = BodyType.Static;
                            body.Position = new Vector2(FarseerPhysics.ConvertUnits.ToSimUnits(position.X + Tile.Width /2),
                                FarseerPhysics.ConvertUnits.ToSimUnits(position.Y));
                            body.CollisionCategories = Category.Cat3;
                            body.CollidesWith = Category.Cat4;
                            body.Friction = 0;
                            body.IgnoreCCDWith = Category.Cat4;
                            #endregion
                        }
                    }
                }
                else if (name == "TravelatorL" || name == "TravelatorBL")
                {
                    #region create body
                    // Left-end pieces need no probe in this class and always get the two-by-one
                    // box centred half a tile right of the anchor.
                    body = BodyFactory.CreateRectangle(world, FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Width * 2), FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Height * 1), 1f);
                    body.BodyType = BodyType.Static;
                    body.Position = new Vector2(FarseerPhysics.ConvertUnits.ToSimUnits(position.X + Tile.Width / 2),
                        FarseerPhysics.ConvertUnits.ToSimUnits(position.Y));
                    body.CollisionCategories = Category.Cat3;
                    body.CollidesWith = Category.Cat4;
                    body.Friction = 0;
                    body.IgnoreCCDWith = Category.Cat4;
                    #endregion

                }
                else if (name == "TravelatorC" || name == "TravelatorBC")
                {
                    #region create body
                    // Centre pieces likewise always get the standard two-by-one box.
                    body = BodyFactory.CreateRectangle(world, FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Width * 2), FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Height * 1), 1f);
                    body.BodyType = BodyType.Static;
                    body.Position = new Vector2(FarseerPhysics.ConvertUnits.ToSimUnits(position.X + Tile.Width / 2),
                        FarseerPhysics.ConvertUnits.ToSimUnits(position.Y));
                    body.CollisionCategories = Category.Cat3;
                    body.CollidesWith = Category.Cat4;
                    body.Friction = 0;
                    body.IgnoreCCDWith = Category.Cat4;
                    #endregion
                }
                #endregion

                // The handler is attached only when a body exists.
                if (body != null)
                    body.OnCollision += delegate(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
                    {
                        // Adds 1 to the other body's X velocity while it is below 5, so a body at
                        // 0 climbs to 5 and then stops being pushed; returning true keeps the
                        // contact.
                        if (fixtureB.Body.LinearVelocity.X < 5.0f)
                            fixtureB.Body.LinearVelocity += new Vector2(1.0f, 0.0f);
                        return true;
                    };
                // Set after the handler is attached so the probe never repeats.
                checkColl = true;

            }
            // At a one-sixtieth-second step, 300 × 0.016667 ≈ 5, always along +X.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            velocity = new Vector2(MoveSpeed * elapsed, 0.0f);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Only the final flag passed to sprite.Draw changes, following level.ReachedExit.
            if (!level.ReachedExit)
                sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, false);
            else
                sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, true);
        }
    }
}
