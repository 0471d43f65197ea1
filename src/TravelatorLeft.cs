/*
 * Builds a conveyor tile that pushes touching physics bodies to the left. The constructor stores
 * the level, world, position and piece name, then calls LoadContent, which raises the position by
 * half a tile, picks a looping animation from the shared tile sheet and derives local hit-box
 * bounds. The first Update probes neighbouring tiles through Level.GetCollision, creates one
 * static Farseer body shaped to the piece and its surroundings, and attaches a handler that adds
 * leftward velocity to whatever it touches. Later Updates only recompute Velocity, and Draw
 * renders the animation at the stored position.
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

namespace OCD
{
    /// <summary>
    /// Behaviour depends entirely on the name string: six recognised names choose the animation in
    /// LoadContent and the body shape in Update, and any other name leaves body null.
    /// </summary>
    class TravelatorLeft
    {
        #region Fields

        Level level;
        Vector2 position;

        /// <summary>
        /// Assigned in LoadContent from the piece name; its frame size feeds localBounds.
        /// </summary>
        Animation travelLeft;
        AnimationPlayer sprite;
        /// <summary>
        /// Rebuilt on every Update from elapsed time; the collision handler does not read it, so it
        /// has no effect on the physics push.
        /// </summary>
        Vector2 velocity;

        /// <summary>
        /// Scaled by elapsed seconds in Update, so at 60 updates per second 300 × 1/60 gives 5 per
        /// update.
        /// </summary>
        const float MoveSpeed = 300.0f;
        /// <summary>
        /// Set true only by a left-end piece whose neighbouring tile is Passable, and never cleared
        /// in this class.
        /// </summary>
        public bool canFallOff;

        /// <summary>
        /// Guards the one-time body creation in Update; it becomes true after the first pass even
        /// when no body was made, so the neighbour probe never repeats.
        /// </summary>
        bool checkColl;
        private World world;
        /// <summary>
        /// Null until the first Update, and stays null for a TravelatorBR whose right neighbour is
        /// Passable or for an unrecognised name.
        /// </summary>
        private Body body;
        TileCollision collision;
        string name;

        /// <summary>
        /// Offset and size of the hit box relative to the sprite's top-left corner, filled in by
        /// LoadContent.
        /// </summary>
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
            get;set;
        }

        public bool PlayerWasOn
        {
            get;set;
        }

        /// <summary>
        /// Converts localBounds into world space: the sprite's top-left is Position minus the
        /// animation origin, rounded to whole pixels, then shifted by the local offset.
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
        /// LoadContent must run after the fields are stored because it reads the name and adjusts
        /// the position just assigned.
        /// </summary>
        public TravelatorLeft(World world,Level level, Vector2 position, TileCollision collision, string name)
        {
            this.level = level;
            this.position = position;
            this.name = name;
            this.world = world;
            LoadContent(name);
        }

        public void LoadContent(string name)
        {
            // Raises the anchor by half a tile before anything uses it, so BoundingRectangle, body
            // placement and Draw all work from the raised point.
            position.Y -= Tile.Height / 2;
            // Each recognised name selects a different pair of final Animation arguments; left-end
            // and centre pieces play in reverse and right-end pieces play forward, the opposite of
            // TravelatorRight.
            if (name == ("TravelatorBL"))
            {
                travelLeft = new Animation(GlobalAssets.tileSheet, 0.016666668f, true, 64, 48, 0, 96, 8);
                sprite.PlayReverseAnimationOrigin(travelLeft);
            }
            else if (name == ("TravelatorBC"))
            {
                travelLeft = new Animation(GlobalAssets.tileSheet, 0.016666668f, true, 64, 48, 0, 48, 8);
                sprite.PlayReverseAnimationOrigin(travelLeft);
            }
            else if (name == ("TravelatorBR"))
            {
                travelLeft = new Animation(GlobalAssets.tileSheet, 0.016666668f, true, 64, 48, 0, 144, 8);
                sprite.PlayAnimationOrigin(travelLeft);
            }
            else if (name == ("TravelatorL"))
            {
                travelLeft = new Animation(GlobalAssets.tileSheet, 0.016666668f, true, 64, 48, 0, 240, 8);
                sprite.PlayReverseAnimationOrigin(travelLeft);
            }
            else if (name == ("TravelatorC"))
            {
                travelLeft = new Animation(GlobalAssets.tileSheet, 0.016666668f, true, 64, 48, 0, 192, 8);
                sprite.PlayReverseAnimationOrigin(travelLeft);
            }
            else if (name == ("TravelatorR"))
            {
                travelLeft = new Animation(GlobalAssets.tileSheet, 0.016666668f, true, 64, 48, 0, 288, 8);
                sprite.PlayAnimationOrigin(travelLeft);
            }

            // Trims the width to 99 percent and centres it: a 64-pixel frame gives width 63 and
            // left (64 − 63) / 2 = 0 by integer division. Height is the full frame, so top is
            // always 0.
            int width = (int)(travelLeft.FrameWidth * 0.99);
            int left = (travelLeft.FrameWidth - width) / 2;
            int height = travelLeft.FrameHeight;
            int top = travelLeft.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Only the first call probes tiles and builds the body; every call recomputes Velocity.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (!checkColl)
            {
                #region checkcollidable
                // Left-end pieces check the tile one column left of their hit box, on the hit
                // box's top row.
                if (name == "TravelatorL" || name == "TravelatorBL")
                {
                    Rectangle bounds = BoundingRectangle;
                    // One column is subtracted before the ceiling: with 64-wide tiles, a Left of
                    // 128 gives ceil(2 − 1) = column 1.
                    int x= (int)Math.Ceiling(((float)bounds.Left / Tile.Width)-1);
                    int y1 = (int)Math.Floor((float)bounds.Top / Tile.Height);

                    TileCollision colLeft = level.GetCollision(x, y1);
                    
                    // A passable neighbour only sets canFallOff; both branches build an identical
                    // body.
                    if (colLeft == TileCollision.Passable)
                    {
                        canFallOff = true;
                        #region create body
                        // Static box two tiles wide and one high with density 1, centred half a
                        // tile right of the anchor, so it spans from half a tile left of
                        // position.X to one and a half tiles right. ConvertUnits turns pixel sizes
                        // into simulation units; the box sits in Cat3, collides only with Cat4,
                        // has no friction and skips continuous collision with Cat4.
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
                    else
                    {
                        #region create body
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
                }
                else if (name == "TravelatorC" || name == "TravelatorBC")
                {
                    #region create body
                    // Centre pieces always get the same two-by-one box without probing neighbours.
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
                else if (name == "TravelatorR" || name == "TravelatorBR")
                {
                    // Right-end pieces probe the column at or just past the hit box's right edge,
                    // on its top row and the row below.
                    Rectangle bounds = BoundingRectangle;
                    // No subtraction here: with 64-wide tiles a Right of 192 gives column 3, the
                    // first column beyond the box.
                    int x1 = (int)Math.Ceiling(((float)bounds.Right / Tile.Width));
                    int y1 = (int)Math.Floor((float)bounds.Top / Tile.Height);

                    TileCollision colRight = level.GetCollision(x1, y1);
                    TileCollision colRight2 = level.GetCollision(x1, y1 + 1);
                    
                    if (name == "TravelatorR")
                    {
                        // Open to the right with solid ground below: a box one tile wide and two
                        // high, centred half a tile down so it covers the piece's row and the row
                        // under it.
                        if (colRight == TileCollision.Passable && colRight2 != TileCollision.Passable)
                        {
                            #region create body
                            body = BodyFactory.CreateRectangle(world, FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Width * 1), FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Height * 2), 1f);
                            body.BodyType = BodyType.Static;
                            body.Position = new Vector2(FarseerPhysics.ConvertUnits.ToSimUnits(position.X),
                                FarseerPhysics.ConvertUnits.ToSimUnits(position.Y + Tile.Height /2));
                            body.CollisionCategories = Category.Cat3;
                            body.CollidesWith = Category.Cat4;
                            body.Friction = 0;
                            body.IgnoreCCDWith = Category.Cat4;
                            #endregion
                        }
                        else if (colRight == TileCollision.Passable && colRight2 == TileCollision.Passable)
                        {
                            #region create body
                            // Open both to the right and below: a single-tile box centred on the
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
                            // Solid to the right: the usual two-by-one box.
                            body = BodyFactory.CreateRectangle(world, FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Width * 2), FarseerPhysics.ConvertUnits.ToSimUnits(Tile.Height * 1), 1f);
                            body.BodyType = BodyType.Static;
                            body.Position = new Vector2(FarseerPhysics.ConvertUnits.ToSimUnits(position.X + Tile.Width/2),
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
                        // TravelatorBR gets a body only when its right neighbour is not Passable;
                        // otherwise body stays null and the handler below is skipped.
                        if (colRight != TileCollision.Passable)
                        {

                            #region create body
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
                    }
                }
                #endregion

                //base oncolllistener.
                if (body != null)
                    body.OnCollision += delegate(Fixture fixtureA, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
                    {
                        //slide left if collidable with travelator.
                        if (fixtureB.Body.LinearVelocity.X > -5.0f)
                            fixtureB.Body.LinearVelocity -= new Vector2(1.0f, 0.0f);
                        // Each run of the handler subtracts 1 from the other body's X velocity
                        // while it is above −5, so a body at 0 goes −1, −2 and so on until it
                        // reaches −5 and stops being pushed. Returning true keeps the contact
                        // active so Farseer resolves it normally.
                        return true;
                    };
                // Set after the handler is attached so probing and body creation never run again,
                // even when body is null.
                checkColl = true;

            }
            //travelator base speed.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // At a one-sixtieth-second step this gives 300 × 0.016667 ≈ 5. It always points along
            // +X, even on this leftward piece.
            velocity = new Vector2(MoveSpeed * elapsed, 0.0f);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Both branches draw at the same position with no effects; only the final flag passed
            // to sprite.Draw follows level.ReachedExit.
            if (!level.ReachedExit)
                sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, false);
            else
                sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, true);
        }
    }
}
