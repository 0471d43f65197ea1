/*
 * Runs a ceiling spike hazard that drops when a living player walks beneath it, stops on the first
 * solid or platform tile under its bottom edge, pauses, then climbs back until a tile above stops
 * it and it can be set off again. Each Update call first turns the eye toward the player, then
 * runs the trigger, fall, floor pause and rise steps in that order, all sharing the falling,
 * hitGround, direction and waitTime fields, and ends by pushing the spike vertically out of any
 * solid tile it overlaps. Landing plays a sound and starts or lengthens the level's camera shake.
 * Draw renders the body chosen by bloodLevel and the eye rotated by the angle Update keeps.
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
    class FallSpike
    {
        #region Fields

        /// <summary>
        /// Source rectangles on GlobalAssets.enemyBackSheet, set in LoadContent: the plain body,
        /// the bloodied body and the eye drawn over them.
        /// </summary>
        Rectangle texture;
        Rectangle textureBlood;
        Rectangle eye;

        /// <summary>
        /// Centre of the body sprite, (32, 24); the rectangles below subtract it so that position
        /// is the spike's middle, and Draw turns the body about it.
        /// </summary>
        Vector2 origin;
        /// <summary>
        /// Most the eye may turn per Update call, in radians; it is not scaled by elapsed time, so
        /// at 60 updates a second the eye turns up to 1.5 radians a second.
        /// </summary>
        const float cameraTurnSpeed = 0.025f;
  
        Level level;

        Vector2 position;
        /// <summary>
        /// Per-frame displacement, not a speed: Update sets it to speed times elapsed seconds and
        /// adds it straight to position.
        /// </summary>
        Vector2 velocity;

        TileCollision collision;

        /// <summary>
        /// Starts at PiOver2, which with screen Y growing downward points the eye straight down.
        /// </summary>
        private float cameraAngle = MathHelper.PiOver2;

        /// <summary>
        /// Its int value is used as the sign of vertical motion, and negating it is how Update
        /// swaps Right (falling) and Left (rising).
        /// </summary>
        private FaceDirection direction = FaceDirection.Right;

        /// <summary>
        /// Units per second; at 60 updates a second the spike drops 10 units a frame and rises
        /// about 3.3.
        /// </summary>
        private const float MoveSpeedDown = 600f;
        private const float MoveSpeedUp = 200f;

        /// <summary>
        /// falling holds from the trigger until landing, hitGround holds during the floor pause;
        /// with both false the spike is idle at the top or rising, told apart by direction.
        /// </summary>
        private bool falling;
        private bool hitGround;

        /// <summary>
        /// Chooses the body in Draw: 0 plain, 1 bloodied, any other value draws no body but still
        /// the eye. Nothing in this class changes it, so it starts at 0.
        /// </summary>
        public int bloodLevel;

        /// <summary>
        /// Floor pause, counted down only while hitGround and put back to 0.3 s each time it runs
        /// out.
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

        /// <summary>
        /// Holds the last frame's displacement; it is zeroed on landing and on reaching the
        /// ceiling, so it reads zero while the spike rests.
        /// </summary>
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

                // Same size as the sprite and centred on position; Update uses it to find the
                // tiles to push the spike out of.
                return new Rectangle(left, top, 64, 48);
            }
        }
        public Rectangle KillRectangle
        {
            get
            {
                // Calculate the deadly area of this spike in world space.
                int left = (int)Math.Round(Position.X - 20);
                int top = (int)Math.Round(Position.Y - 18);

                // A 40 by 36 box centred on position, inside the 64 by 48 bounds, so only the
                // middle of the sprite counts as deadly.
                return new Rectangle(left, top, 40, 36);
            }
        }

        public Rectangle TriggerRectangle
        {
            get
            {
                // Calculate the area below this spike that sets it falling.
                int left = (int)Math.Round(Position.X - origin.X - 12);
                int top = (int)Math.Round(Position.Y - origin.Y);

                // Starts at the sprite's top, reaches 12 units past each side (64 + 24 = 88 wide)
                // and 480 units down.
                return new Rectangle(left, top, texture.Width + 24, 480);
            }
        }

        #endregion

        /// <summary>
        /// Starts idle at the placed position; LoadContent must run here because origin, and so
        /// every rectangle, is zero until it does.
        /// </summary>
        public FallSpike(Level level, Vector2 position, TileCollision collision)
        {
            this.level = level;
            this.position = position;
            this.collision = collision;
            this.falling = false;
            this.hitGround = false;

            this.waitTime = TimeSpan.FromSeconds(0.3);

            LoadContent();
        }

        public void LoadContent()
        {
            // Set the source rectangles on the sprite sheet.
            texture = new Rectangle(321, 20, 64, 48);
            textureBlood = new Rectangle(339, 405, 64, 48);
            eye = new Rectangle(337, 00, 18, 18);

            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // While alive the eye aims at a point half the player's bounding height above
            // Player.Position; once dead it follows the torsoTop body, whose physics position is
            // converted to display units first.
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

            // Calculate tile position based off the left and right.
            Rectangle bounds = BoundingRectangle;
            // Tile range the bounds overlap, taken before this frame's move; the Ceiling minus 1
            // keeps an edge lying exactly on a tile boundary from adding the next tile.
            int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
            int rightTile = (int)Math.Ceiling((float)bounds.Right / Tile.Width) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
            int bottomTile = (int)Math.Ceiling((float)bounds.Bottom / Tile.Height) - 1;

            // Leading edge: the bottom while falling, the top while rising. Example: Y 100 while
            // falling gives 100 + 24 = 124.
            float Yvalue = Position.Y + (texture.Height / 2) * (int)direction;
            // The checks below add direction back, so the tile tested is simply the one holding
            // the leading edge at the start of this frame.
            int TileY = (int)Math.Floor(Yvalue / Tile.Height) - (int)direction;
            int TileX = (int)Math.Floor(Position.X / Tile.Width);

            // Fires only for a spike not falling, not waiting on the floor and facing Right, and
            // only for a living player.
            if (level.Player.BoundingRectangle.Intersects(TriggerRectangle) && !falling
                && this.direction == FaceDirection.Right && level.Player.IsAlive && !falling && !hitGround)
            {
                falling = true;
            }

            // The landing test uses the start-of-frame tile, so the spike may already have moved
            // into the floor; the overlap loop at the end pushes it back up.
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

                        AudioManagerClass.ThwompSound();
                      
                        // A new shake starts at strength 3; if one is already running it is
                        // lengthened by 100 ms instead, so spikes landing close together extend
                        // it.
                        if (!level.shakeCam)
                        {
                            level.shakeCam = true;
                            level.shakeAmount = 3;
                        }
                        else
                        {
                            level.camShakeTimer += TimeSpan.FromMilliseconds(100);
                            level.shakeAmount = 3;
                        }

                        falling = false;
                        hitGround = true;
                    }
                }
            }

            // Also runs in the landing frame, so the pause starts counting at once; when it runs
            // out direction flips to Left and the rising block below runs in this same call.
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


            // Rises until the tile holding its top edge is Impassable, Platform or Reaction, then
            // flips back to Right; with falling and hitGround already false it is armed again for
            // the trigger.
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
        /// Moves currentAngle toward faceThis by at most turnSpeed. Example: current 3.1, target
        /// -3.1: the raw gap -6.2 wraps to about +0.08, is clamped to +0.025 and gives 3.125,
        /// turning the short way across Pi.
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

            // Wrapping first makes the difference the shortest turn, at most Pi either way.
            float difference = WrapAngle(angleToTurn - currentAngle);

            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);
           

            // Wrapping again keeps the stored angle in range as it crosses Pi: 3.125 + 0.025
            // becomes about -3.133.
            return WrapAngle(currentAngle + difference);
        }



        /// <summary>
        /// Returns the angle expressed in radians between -Pi and Pi.
        /// <param name="radians">the angle to wrap, in radians.</param>
        /// </summary>
        private static float WrapAngle(float radians)
        {
            // Each pass shifts by a full turn, so far-out inputs take several passes; inputs
            // already in range come back unchanged.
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
        /// The body is drawn unrotated about its centre; the eye is drawn 3 units above position,
        /// turned by cameraAngle about its own centre (9, 9).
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

                spriteBatch.Draw(GlobalAssets.enemyBackSheet, new Vector2(position.X, position.Y - 3), eye,
                        Color.White, cameraAngle,
                       new Vector2(eye.Width / 2, eye.Height / 2), 1.0f, SpriteEffects.None, 0.0f);
            
        }
    }
}
