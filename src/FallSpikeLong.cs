/*
 * Runs a large spike hazard with the same fall, floor pause and rise cycle as the small one, sized
 * 192 by 144 with heavier landing effects. A working spike tracks the player with its eye and
 * drops when the player enters the area below it. A faulty spike ignores the player: its eye does
 * not track, and instead it counts down waitTime while idle at the top and drops by itself, first
 * after 1.2 s and then 0.3 s after each return, so it keeps cycling. Update's steps run in a fixed
 * order over the shared falling, hitGround, direction and waitTime fields and end with a vertical
 * push out of overlapping tiles. Draw picks one of three bodies by bloodLevel and a tracking or
 * fixed eye.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OCD
{
    class FallSpikeLong
    {
        #region Fields

        /// <summary>
        /// Sprite-sheet source rectangles; eye is chosen in LoadContent by isFaulty.
        /// </summary>
        Rectangle texture;
        Rectangle textureBlood;
        Rectangle textureHeavyBlood;
        Rectangle eye;

        /// <summary>
        /// Centre of the body sprite, (96, 72), so position is the spike's middle.
        /// </summary>
        Vector2 origin;
        /// <summary>
        /// Per-call limit on the eye's turn in radians, not scaled by elapsed time.
        /// </summary>
        const float cameraTurnSpeed = 0.025f;
  
        Level level;

        Vector2 position;
        /// <summary>
        /// Per-frame displacement: speed times elapsed seconds, added straight to position.
        /// </summary>
        Vector2 velocity;

        TileCollision collision;

        /// <summary>
        /// Starts pointing straight down; a faulty spike never changes it.
        /// </summary>
        private float cameraAngle = MathHelper.PiOver2;

        /// <summary>
        /// The int value is the sign of vertical motion; negating it swaps Right (falling) and Left
        /// (rising).
        /// </summary>
        private FaceDirection direction = FaceDirection.Right;

        /// <summary>
        /// Units per second; at 60 updates a second about 9.2 down and 3.3 up per frame.
        /// </summary>
        private const float MoveSpeedDown = 550f;
        private const float MoveSpeedUp = 200f;

        /// <summary>
        /// Both false means idle at the top or rising, told apart by direction.
        /// </summary>
        private bool falling;
        private bool hitGround;

        /// <summary>
        /// Chooses the body in Draw: 0 plain, 1 bloodied, 2 heavily bloodied; any other value draws
        /// only the eye. Nothing in this class changes it.
        /// </summary>
        public int bloodLevel;

        /// <summary>
        /// Read every Update and Draw; LoadContent also uses it to pick the eye sprite, which is
        /// loaded only from the constructor here.
        /// </summary>
        public bool isFaulty;

        /// <summary>
        /// Serves two countdowns that never run together: the faulty idle delay at the top (not
        /// hitGround) and the floor pause (hitGround). Each is put back to 0.3 s when it runs out.
        /// </summary>
        public TimeSpan waitTime;

        /// <summary>
        /// Set true on every landing, faulty or not; this class never clears it.
        /// </summary>
        public bool faultySound;

        #endregion

        #region Properties


        /// <summary>
        /// Gets the level which owns this spike.
        /// </summary>
        public Level Level
        {
            get { return level; }
        }


        /// <summary>
        /// Gets the current position of this spike
        /// in world space.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        public Vector2 Velocity
        {
            get { return velocity; }
        }

        /// <summary>
        /// Direction this spike moves in: Right falls, Left rises.
        /// </summary>
        public FaceDirection Direction
        {
            get { return direction; }
            set { direction = value; }

        }

        /// <summary>
        /// The collision type this spike was placed with.
        /// </summary>
        public TileCollision Collision
        {
            get { return collision; }
            set { collision = value; }
        }

        public Rectangle BoundingRectangle
        {
            get
            {
                // Calculate the bounds rectangle of this spike in world space.
                int left = (int)Math.Round(Position.X - origin.X);
                int top = (int)Math.Round(Position.Y - origin.Y);

                // Same size as the sprite and centred on position; Update uses it for the tile
                // overlap push.
                return new Rectangle(left, top, 192, 144);
            }
        }

        public Rectangle KillRectangle
        {
            get
            {
                // Calculate the deadly area of this spike in world space.
                int left = (int)Math.Round(Position.X - 80);
                int top = (int)Math.Round(Position.Y - 60);

                // 160 by 120 centred on position, 16 units in from each side of the bounds and 12
                // from top and bottom.
                return new Rectangle(left, top, 160, 120);
            }
        }

        public Rectangle TriggerRectangle
        {
            get
            {
                // Calculate the area below this spike that sets it falling.
                int left = (int)Math.Round(Position.X - origin.X);
                int top = (int)Math.Round(Position.Y - origin.Y);

                // Exactly the sprite's width with no side margin, 480 units down from its top;
                // Update tests it only for a working spike.
                return new Rectangle(left, top, texture.Width, 480);
            }
        }

        #endregion

        /// <summary>
        /// A faulty spike waits 1.2 s before its first drop; every later wait is 0.3 s. LoadContent
        /// runs last because it reads isFaulty.
        /// </summary>
        public FallSpikeLong(Level level, Vector2 position, TileCollision collision, bool isFaulty)
        {
            this.level = level;
            this.position = position;
            this.collision = collision;
            this.falling = false;
            this.hitGround = false;
            this.isFaulty = isFaulty;
            this.faultySound = false;

            if (!isFaulty)
            {
                this.waitTime = TimeSpan.FromSeconds(0.3);
            }
            else
            {
                this.waitTime = TimeSpan.FromSeconds(1.2f);
            }

            LoadContent();
        }

        public void LoadContent()
        {
            // Set the source rectangles on the sprite sheet.
            texture = new Rectangle(0, 89, 192, 144);
            textureBlood = new Rectangle(193, 89, 192, 144);
            textureHeavyBlood = new Rectangle(0, 234, 192, 144);

            // The faulty eye is a 64 by 6 strip drawn flat, in place of the 60 by 60 tracking eye.
            if (!isFaulty)
            {
                eye = new Rectangle(404, 422, 60, 60);
            }
            else
            {
                eye = new Rectangle(257, 80, 64, 6);
            }
            

            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // While alive the eye aims half the player's bounding height above Player.Position;
            // once dead it follows torsoTop, converted from physics to display units.
            if (!isFaulty)
            {
                if (level.Player.isAlive)
                {
                    cameraAngle = TurnToFace(Position,
                                            new Vector2(level.Player.Position.X, level.Player.Position.Y - level.Player.BoundingRectangle.Height / 2),
                                             cameraAngle, cameraTurnSpeed);
                }
                else
                {
                    cameraAngle = TurnToFace(Position,
                                            new Vector2(FarseerPhysics.ConvertUnits.ToDisplayUnits(level.Player.torsoTop.Position.X), FarseerPhysics.ConvertUnits.ToDisplayUnits(level.Player.torsoTop.Position.Y)),
                                            cameraAngle, cameraTurnSpeed);
                }
            }
            else
            {
                // Idle countdown, only at the top and not on the floor; reaching zero starts the
                // fall in this same call and puts waitTime back to 0.3 s ready for the floor
                // pause.
                if (!falling && !hitGround && direction == FaceDirection.Right)
                {
                    this.waitTime -= gameTime.ElapsedGameTime;

                    if (this.waitTime <= TimeSpan.Zero)
                    {
                        falling = true;
                        this.waitTime = TimeSpan.FromSeconds(0.3);
                    }
                }
               
            }


            // Calculate tile position based off the left and right.
            Rectangle bounds = BoundingRectangle;
            // Tile range the bounds overlap before this frame's move; Ceiling minus 1 leaves out
            // the next tile when an edge sits on a boundary.
            int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
            int rightTile = (int)Math.Ceiling((float)bounds.Right / Tile.Width) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
            int bottomTile = (int)Math.Ceiling((float)bounds.Bottom / Tile.Height) - 1;

            // Leading edge: bottom while falling, top while rising. Example: Y 300 falling gives
            // 300 + 72 = 372.
            float Yvalue = Position.Y + (texture.Height / 2) * (int)direction;
            // Adding direction back in the checks below cancels the subtraction, so the tested
            // tile is the one holding the leading edge at the start of the frame.
            int TileY = (int)Math.Floor(Yvalue / Tile.Height) - (int)direction;
            int TileX = (int)Math.Floor(Position.X / Tile.Width);

            if (!isFaulty)
            {
                // A working spike fires only when not falling, not waiting, facing Right, and the
                // player is alive.
                if (level.Player.BoundingRectangle.Intersects(TriggerRectangle) && !falling
                    && this.direction == FaceDirection.Right && level.Player.IsAlive && !falling && !hitGround)
                {
                    falling = true;
                }
            }

            // The landing test uses the start-of-frame tile, so the spike may overshoot into the
            // floor; the overlap loop at the end pushes it back up.
            if (falling && direction == FaceDirection.Right && !hitGround)
            {
                velocity = new Vector2(0.0f, (int)direction * MoveSpeedDown * elapsed);

                position += velocity;

                if (this.Level.GetCollision(TileX, TileY + (int)direction) == TileCollision.Impassable ||
                    this.Level.GetCollision(TileX, TileY + (int)direction) == TileCollision.Platform)
                {
                    if (!hitGround)
                    {
                        this.velocity = new Vector2(0.0f, 0.0f);
                        // Sound and shake follow only for a working spike; a faulty one lands
                        // silently.
                        this.faultySound = true;

                        if (!isFaulty)
                        {
                            AudioManagerClass.ThwompLargeSound();

                            // A new shake starts at strength 9; an existing one is lengthened by
                            // 250 ms and raised to 9.
                            if (!level.shakeCam)
                            {
                                level.shakeCam = true;
                                level.shakeAmount = 9;
                            }
                            else
                            {
                                level.camShakeTimer += TimeSpan.FromMilliseconds(250);
                                level.shakeAmount = 9;
                            }
                        }
                      
                       
                       
                        falling = false;
                        hitGround = true;
                    }
                }
            }

            // Runs in the landing frame too; when the pause ends direction flips to Left and the
            // rise starts in the same call.
            if (hitGround)
            {
                this.waitTime -= gameTime.ElapsedGameTime;

                if (this.waitTime <= TimeSpan.Zero)
                {
                    falling = false;

                    // Reverse the direction so the spike rises again.
                    this.direction = (FaceDirection)(-(int)this.direction);

                    this.waitTime = TimeSpan.FromSeconds(0.3);

                    hitGround = false;
                }
            }


            // Rises until the tile at its top edge is Impassable, Platform or Reaction, then flips
            // to Right; a faulty spike then starts its 0.3 s idle countdown, a working one waits
            // for the trigger.
            if (!falling && direction == FaceDirection.Left)
            {
                velocity = new Vector2(0.0f, (int)direction * MoveSpeedUp * elapsed);

                position += velocity;

                if (this.Level.GetCollision(TileX, TileY + (int)direction) == TileCollision.Impassable ||
                    this.Level.GetCollision(TileX, TileY + (int)direction) == TileCollision.Platform ||
                    this.Level.GetCollision(TileX, TileY + (int)direction) == TileCollision.Reaction)
                {
                    this.velocity = new Vector2(0.0f, 0.0f);
                    this.direction = (FaceDirection)(-(int)this.direction);
                }
            }

            // For each potentially colliding tile,
            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    // If this tile is collidable,
                    TileCollision collision = Level.GetCollision(x, y);
                    if (collision != TileCollision.Passable)
                    {
                        // Determine collision depth (with direction) and magnitude.
                        Rectangle tileBounds = Level.GetBounds(x, y);
                        Vector2 depth = bounds.GetIntersectionDepth(tileBounds);
                        if (depth != Vector2.Zero)
                        {
                            position = new Vector2(Position.X, Position.Y + depth.Y);

                            // Since depth might have changed, need to recalculate bounding rectangle.
                            bounds = BoundingRectangle;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns currentAngle toward faceThis by at most turnSpeed. Example: current 0, target
        /// straight below: Atan2 gives about 1.571, clamped to 0.025, so about 63 calls finish the
        /// turn.
        /// </summary>
        private static float TurnToFace(Vector2 position, Vector2 faceThis,
           float currentAngle, float turnSpeed)
        {
            // consider this diagram:
            //         C 
            //        /|
            //      /  |
            //    /    | y
            //   S-----+
            //     x
            // Where S is the position of the spike, C is the position of the
            // target, and <x, y> is the vector from the spike to the target.

            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;

            // Use Atan2 to get the angle we need to turn, in radians.
            float angleToTurn = (float)Math.Atan2(y, x);

            // Wrapped so the spike turns the shorter way, never more than Pi.
            float difference = WrapAngle(angleToTurn - currentAngle);

            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);


            // Keeps the stored angle within -Pi to Pi as it crosses Pi.
            return WrapAngle(currentAngle + difference);
        }



        /// <summary>
        /// Returns the angle expressed in radians between -Pi and Pi.
        /// <param name="radians">the angle to wrap, in radians.</param>
        /// </summary>
        private static float WrapAngle(float radians)
        {
            // Each pass shifts by a full turn; in-range inputs come back unchanged.
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }



        /// <summary>
        /// The eye sits 9 units above position. A working spike's eye turns by cameraAngle about
        /// its centre (30, 30); a faulty one's strip is drawn flat about (32, 3).
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draw that sprite.
            if (bloodLevel == 0)
            {
                spriteBatch.Draw(GlobalAssets.enemyBackSheet, position, texture,
                            Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            }
            else if (bloodLevel == 1)
            {
                spriteBatch.Draw(GlobalAssets.enemyBackSheet, position, textureBlood,
                            Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            }
            else if (bloodLevel == 2)
            {
                spriteBatch.Draw(GlobalAssets.enemyBackSheet, position, textureHeavyBlood,
                            Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            }

            if (!isFaulty)
            {
                spriteBatch.Draw(GlobalAssets.enemyBackSheet, new Vector2(position.X, position.Y - 9), eye,
                        Color.White, cameraAngle,
                       new Vector2(eye.Width / 2, eye.Height / 2), 1.0f, SpriteEffects.None, 0.0f);
            }
            else
            {
                spriteBatch.Draw(GlobalAssets.enemyBackSheet, new Vector2(position.X, position.Y - 9), eye,
                        Color.White, 0f,
                       new Vector2(eye.Width / 2, eye.Height / 2), 1.0f, SpriteEffects.None, 0.0f);
            }

        }
    }
}
