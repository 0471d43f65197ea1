/*
 * Runs a medium spike hazard, 128 by 96, with the same fall, floor pause and rise cycle and the
 * same faulty mode as the large spike. A working spike turns its eye toward the player and drops
 * when the player enters the area below it; a faulty one has no eye and drops on its own each time
 * a 0.3 s idle countdown at the top runs out. Update shares falling, hitGround, direction and
 * waitTime across its steps in a fixed order and ends by pushing the spike vertically out of
 * overlapping tiles. Unlike the large spike, the landing sound plays for faulty spikes too, and
 * they can start a camera shake but not lengthen one.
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
    class FallSpikeMed
    {
        #region Fields

        /// <summary>
        /// Sprite-sheet source rectangles, set in LoadContent; the eye is the same for both modes.
        /// </summary>
        Rectangle texture;
        Rectangle textureBlood;
        Rectangle textureHeavyBlood;
        Rectangle eye;

        /// <summary>
        /// Centre of the body sprite, (64, 48), so position is the spike's middle.
        /// </summary>
        Vector2 origin;
        /// <summary>
        /// Per-call turn limit for the eye, in radians, independent of frame time.
        /// </summary>
        const float cameraTurnSpeed = 0.025f;
  
        Level level;

        Vector2 position;
        /// <summary>
        /// Per-frame displacement, speed times elapsed seconds, added directly to position.
        /// </summary>
        Vector2 velocity;

        TileCollision collision;

        /// <summary>
        /// Starts pointing straight down and stays there for a faulty spike.
        /// </summary>
        private float cameraAngle = MathHelper.PiOver2;

        /// <summary>
        /// Its int value gives the sign of vertical motion; negating it flips between falling and
        /// rising.
        /// </summary>
        private FaceDirection direction = FaceDirection.Right;

        /// <summary>
        /// Units per second: about 9.2 units per frame down and 3.3 up at 60 updates a second.
        /// </summary>
        private const float MoveSpeedDown = 550f;
        private const float MoveSpeedUp = 200f;

        /// <summary>
        /// falling lasts from release to landing, hitGround for the floor pause; both false means
        /// idle at the top or rising.
        /// </summary>
        private bool falling;
        private bool hitGround;

        /// <summary>
        /// Picks the body in Draw: 0, 1 or 2; other values draw no body. Nothing in this class
        /// changes it.
        /// </summary>
        public int bloodLevel;

        /// <summary>
        /// Decides per call between player trigger with eye tracking and the self-timed drop.
        /// </summary>
        public bool isFaulty;

        /// <summary>
        /// Used both as the faulty idle delay at the top and as the floor pause; the two never
        /// count at once because one needs hitGround and the other excludes it.
        /// </summary>
        public TimeSpan waitTime;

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

                // Sprite-sized and centred on position; used for the tile overlap push.
                return new Rectangle(left, top, 128, 96);
            }
        }

        public Rectangle KillRectangle
        {
            get
            {
                // Calculate the deadly area of this spike in world space.
                int left = (int)Math.Round(Position.X - 52);
                int top = (int)Math.Round(Position.Y - 42);

                // 104 by 80, centred across but reaching 42 above position and 38 below it.
                return new Rectangle(left, top, 104, 80);
            }
        }

        public Rectangle TriggerRectangle
        {
            get
            {
                // Calculate the area below this spike that sets it falling.
                int left = (int)Math.Round(Position.X - origin.X);
                int top = (int)Math.Round(Position.Y - origin.Y);

                // Sprite-wide with no margin, 480 units down from the sprite's top; only tested
                // for a working spike.
                return new Rectangle(left, top, texture.Width, 480);
            }
        }

        #endregion

        /// <summary>
        /// Both modes start with 0.3 s, so a faulty spike first drops about 0.3 s after Update
        /// starts running.
        /// </summary>
        public FallSpikeMed(Level level, Vector2 position, TileCollision collision, bool isFaulty)
        {
            this.level = level;
            this.position = position;
            this.collision = collision;
            this.isFaulty = isFaulty;
            this.falling = false;
            this.hitGround = false;

            this.waitTime = TimeSpan.FromSeconds(0.3);

            LoadContent();
        }

        public void LoadContent()
        {
            // Set the source rectangles on the sprite sheet.
            texture = new Rectangle(0, 379, 128, 96);
            textureBlood = new Rectangle(193, 234, 128, 96);
            textureHeavyBlood = new Rectangle(129, 379, 128, 96);
            eye = new Rectangle(467, 00, 40, 40);

            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (!isFaulty)
            {
                // Alive: aim above Player.Position by half the player's height; dead: follow
                // torsoTop in display units.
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
                // Counts down only while idle at the top; at zero the fall starts in this same
                // call and waitTime is refilled for the floor pause.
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
            // Tiles overlapped before this frame's move; an edge on a boundary does not add the
            // next tile.
            int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
            int rightTile = (int)Math.Ceiling((float)bounds.Right / Tile.Width) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
            int bottomTile = (int)Math.Ceiling((float)bounds.Bottom / Tile.Height) - 1;

            // Leading edge: bottom when falling, top when rising; e.g. Y 200 falling gives 248.
            float Yvalue = Position.Y + (texture.Height / 2) * (int)direction;
            // The checks add direction back, so they test the tile holding the leading edge at the
            // start of the frame.
            int TileY = (int)Math.Floor(Yvalue / Tile.Height) - (int)direction;
            int TileX = (int)Math.Floor(Position.X / Tile.Width);

            if (!isFaulty)
            {
                // Faulty spikes skip this; a working one needs a living player, no fall or pause
                // in progress, and direction Right.
                if (level.Player.BoundingRectangle.Intersects(TriggerRectangle) && !falling
                    && this.direction == FaceDirection.Right && level.Player.IsAlive && !falling && !hitGround)
                {
                    falling = true;
                }
            }

            // Lands on Impassable or Platform, tested from the start-of-frame tile; overshoot is
            // corrected by the overlap loop below.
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

                        AudioManagerClass.ThwompMedSound();
                      
                        // A new shake at strength 7 starts for either mode; an existing shake is
                        // lengthened by 250 ms only for a working spike and left alone by a faulty
                        // one.
                        if (!level.shakeCam)
                        {
                            level.shakeCam = true;
                            level.shakeAmount = 7;
                        }
                        else
                        {
                            if (!isFaulty)
                            {
                                level.camShakeTimer += TimeSpan.FromMilliseconds(250);
                                level.shakeAmount = 7;
                            }
                        }
                       
                        
                        falling = false;
                        hitGround = true;
                    }
                }
            }

            // Counts in the landing frame as well; when done, direction flips to Left and the rise
            // below begins in the same call.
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


            // Climbs until the top-edge tile is Impassable, Platform or Reaction, then faces Right
            // again and is ready for the trigger or the idle countdown.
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
        /// Steps currentAngle toward faceThis by no more than turnSpeed; a gap of -0.01 is returned
        /// whole, a gap of 1.0 is cut to 0.025.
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

            // Wrapped so the turn goes the short way round.
            float difference = WrapAngle(angleToTurn - currentAngle);

            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);
           

            // Wrapped again so repeated small steps never leave -Pi to Pi.
            return WrapAngle(currentAngle + difference);
        }



        /// <summary>
        /// Returns the angle expressed in radians between -Pi and Pi.
        /// <param name="radians">the angle to wrap, in radians.</param>
        /// </summary>
        private static float WrapAngle(float radians)
        {
            // Adds or subtracts full turns until the value lies in range.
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
        /// bloodLevel is tested with separate ifs, which still match at most once. The eye is drawn
        /// 6 units above position about its centre (20, 20) only for a working spike, so a faulty
        /// one shows the body alone.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draw that sprite.
            if (bloodLevel == 0)
            {
                spriteBatch.Draw(GlobalAssets.enemyBackSheet, position, texture,
                            Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            }
            if (bloodLevel == 1)
            {
                spriteBatch.Draw(GlobalAssets.enemyBackSheet, position, textureBlood,
                            Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            }
            if (bloodLevel == 2)
            {
                spriteBatch.Draw(GlobalAssets.enemyBackSheet, position, textureHeavyBlood,
                            Color.White, 0.0f, origin, 1.0f, SpriteEffects.None, 0.0f);
            }
            if (!isFaulty)
            {
                spriteBatch.Draw(GlobalAssets.enemyBackSheet, new Vector2(position.X, position.Y - 6), eye,
                        Color.White, cameraAngle,
                       new Vector2(eye.Width / 2, eye.Height / 2), 1.0f, SpriteEffects.None, 0.0f);
            }
        }
    }
}
