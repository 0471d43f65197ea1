/*
 * Simulates laser emitters in a level: each frame it casts one to four rays through a Farseer
 * physics World, decides whether the player lies nearer than the first other fixture on any ray,
 * and moves, rotates or switches the emitter according to an integer type. Update dispatches on
 * type to one routine that fills the shared beam end points, collision points and hit flags, and
 * runs IsPlayerClosestToRaycast after every ray, which may set the public hitPlayer flag. Draw,
 * UpdateParticles and DrawBGBall only read that state, so they show whatever the latest Update
 * left behind. Beam ends are kept in display pixels, while collision points stay in simulation
 * units and are converted back with ConvertUnits when drawn. A type outside 0 to 8 does nothing in
 * any of these calls.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using ProjectMercury;

namespace OCD
{
    /// <summary>
    /// One instance per emitter. Type 0 has four rotating beams, type 1 has two, types 2 and 8 cast
    /// a vertical beam from an emitter sliding along X, types 6 and 7 cast a horizontal beam from
    /// an emitter sliding along Y, and types 3 to 5 cast a fixed beam that switches on and off.
    /// </summary>
    class RaycastLaser
    {
        /// <summary>
        /// Supplies tile collision lookups for the moving types and the camera position used to
        /// cull particles.
        /// </summary>
        private Level level;
        private Vector2 position;
        /// <summary>
        /// Source rectangles in GlobalAssets.tileSheet; LoadContent picks laserRotating by type,
        /// and singleLaserOff is only set for types 3, 4 and 5.
        /// </summary>
        private Rectangle laserRotating, singleLaserOff;
        /// <summary>
        /// The two beam strips are 1 pixel wide and 32 tall and get stretched along the beam's
        /// length; DrawLine alternates between them to make the flicker, and laserBgBall is drawn
        /// at impact points.
        /// </summary>
        private Rectangle laserBeam, laserBeamOn, laserBgBall;
        /// <summary>
        /// Physics world the rays are cast through; ray ends must be converted to simulation units
        /// before being passed to it.
        /// </summary>
        private World world;

        /// <summary>
        /// pointA is the ray origin in display pixels; pointB to pointE are far ends 1000 pixels
        /// away. The quad type uses all four, the double type uses B and C, and every single type
        /// uses only B.
        /// </summary>
        private Vector2 pointA, pointB, pointC, pointD, pointE;
        /// <summary>
        /// Nearest non-player hit of each ray, in simulation units. They are not cleared between
        /// frames, so the matching hit flag decides whether a value belongs to the current frame.
        /// </summary>
        private Vector2 collisionPointA, collisionPointB, collisionPointC, collisionPointD;
        /// <summary>
        /// True when the matching ray met a non-player fixture during the latest update; each one
        /// is reset just before its ray is cast.
        /// </summary>
        private bool laser1HitClosest, laser2HitClosest, laser3HitClosest, laser4HitClosest;
        /// <summary>
        /// Rotation in radians shared by the rotating beams and the emitter sprite of types 0 and
        /// 1.
        /// </summary>
        private float angle;
        /// <summary>
        /// Set true when the player is nearer than every obstacle on any ray. This class never sets
        /// it back to false.
        /// </summary>
        public bool hitPlayer;
        /// <summary>
        /// Counts down from 150 ms and is reset on reaching zero; DrawLine picks the beam strip
        /// from its current value.
        /// </summary>
        private TimeSpan flickerTime;
        /// <summary>
        /// Compared with each body's UserData to tell the player apart from obstacles.
        /// </summary>
        private string playerString = "Player";
        /// <summary>
        /// Scratch values for one ray: the player's hit fraction and the nearest obstacle's. Zero
        /// means nothing was recorded, and IsPlayerClosestToRaycast resets both after each ray.
        /// </summary>
        private float playerFraction;
        private float fraction;

        //Type specific variables
        private int type;
        /// <summary>
        /// Used as a sign for movement: motion is multiplied by (int)direction, and negating that
        /// value turns the emitter around. The constructor overwrites this initial value.
        /// </summary>
        private FaceDirection direction = FaceDirection.Right;
        /// <summary>
        /// Flips the spin of the rotating types, picks the starting direction of the moving types,
        /// and picks which half of the on/off cycle is lit for the static types.
        /// </summary>
        private bool isReverse;
        /// <summary>
        /// Pixels per second for the moving types.
        /// </summary>
        private const float MoveSpeed = 85;

        //TYPE 3, 4, 5 ONLY
        private bool isOn;
        /// <summary>
        /// Counts down through a 3 second cycle for types 3 to 5. It is public, and whatever value
        /// it holds sets where the laser is in that cycle.
        /// </summary>
        public TimeSpan onTimer;


        /// <summary>
        /// Types 3, 4 and 5 are shifted from the given spot before use: type 3 by 29 pixels up,
        /// type 4 by 36 left and type 5 by 36 right. For example, type 4 given (200, 100) is placed
        /// at (164, 100). pointA starts at the shifted position, so the first ray begins there, and
        /// LoadContent runs at the end so the sprite rectangles exist before the first Draw.
        /// </summary>
        public RaycastLaser(Level level, Vector2 position, World world, int type, bool isReverse)
        {
            this.type = type;
            this.level = level;

            if (type == 3)
            {
                this.position = new Vector2(position.X, (position.Y-29));
            }
            else if (type == 4)
            {
                this.position = new Vector2(position.X-36, position.Y);
            }
            else if (type == 5)
            {
                this.position = new Vector2(position.X + 36, position.Y);
            }
            else
            {
                this.position = position;
            }

            this.world = world;
 
            this.flickerTime = TimeSpan.FromMilliseconds(150);
            this.pointA = this.position;
            this.isReverse = isReverse;

            // A reversed laser starts moving toward Right and any other toward Left; this only
            // matters for the moving types.
            if (isReverse)
            {
                direction = FaceDirection.Right;
            }
            else
            {
                direction = FaceDirection.Left;
            }
            
            this.isOn = false;
            // Starting at 3 seconds means the first update leaves the timer above 1.5 s, so a
            // reversed static laser starts lit and a non-reversed one starts dark.
            this.onTimer = TimeSpan.FromSeconds(3);

            LoadContent();
        }

        #region Properties
        public Level Level
        {
            get
            {
                return level;
            }
        }

        /// <summary>
        /// The emitter position after the constructor's per-type shift; the moving types change it
        /// every frame.
        /// </summary>
        public Vector2 Position
        {
            get
            {
                return position;
            }
        }

        /// <summary>
        /// Setting this changes the way a moving emitter travels on its next update, because the
        /// motion and tile look-ahead both use its sign.
        /// </summary>
        public FaceDirection Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
            }
        }
        #endregion


        /// <summary>
        /// Only assigns source rectangles. Every type from 0 to 8 gets a laserRotating rectangle,
        /// and any other type leaves it empty.
        /// </summary>
        public void LoadContent()
        {
            laserBeam = new Rectangle(3, 362, 1, 32);
            laserBeamOn = new Rectangle(8, 362, 1, 32);
            laserBgBall = new Rectangle(32, 362, 14, 14);

            if (type == 0)
            {
                laserRotating = new Rectangle(396, 338, 80, 80);
            }
            else if (type == 1)
            {
                laserRotating = new Rectangle(314, 338, 80, 80);
            }
            else if (type == 2 || type == 6 || type == 7 || type == 8)
            {
                laserRotating = new Rectangle(232, 338, 80, 80);
            }
            else if (type == 3 || type == 4 || type == 5)
            {
                laserRotating = new Rectangle(68, 338, 80, 80);
                singleLaserOff = new Rectangle(150, 338, 80, 80);
            }
        }

        /// <summary>
        /// Call once per frame before Draw, UpdateParticles and DrawBGBall, since those read the
        /// points and flags set here.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Example: at 150 ms, after 80 ms the timer reads 70 ms and DrawLine shows
            // laserBeamOn. Once the timer reaches zero it goes back to 150 ms, and any overshoot
            // below zero is dropped.
            flickerTime -= gameTime.ElapsedGameTime;

            if (flickerTime <= TimeSpan.Zero)
            {
                flickerTime = TimeSpan.FromMilliseconds(150);
            }

            // Types 2 and 8 share the X-moving routine and types 6 and 7 share the Y-moving
            // routine; the routine itself reads type to choose the beam direction.
            if (type == 0)
            {
                UpdateQuadRotatingLaser();
            }
            else if (type == 1)
            {
                UpdateDoubleRoatingLaser();
            }
            else if (type == 2 || type == 8)
            {
                UpdateSingleMovingXLaser(gameTime, elapsed);
            }
            else if (type == 3 || type == 4 || type == 5)
            {
                UpdateSingleStaticLaser(gameTime);
            }
            else if (type == 6 || type == 7)
            {
                UpdateSingleMovingYLaser(gameTime, elapsed);
            }
        }

        //TYPE 0
        public void UpdateQuadRotatingLaser()
        {
            // Casts four beams at right angles around pointA. Each beam follows the same steps:
            // clear its flag, compute its end, cast the ray, then check the player, and it must
            // finish before the next beam starts because they share the fraction fields.
            laser1HitClosest = false;
            // Example: with angle 0 this is (1000, 0), so pointB lies 1000 pixels right of pointA
            // and pointC, built later, lies 1000 pixels left.
            Vector2 rotationVector = new Vector2(1000 * (float)Math.Cos(angle), 1000 * (float)Math.Sin(angle));
            pointB = pointA + rotationVector;

            // Returning fr clips the ray at that hit, so Farseer reports only nearer fixtures
            // afterwards and collisionPointA ends as the nearest obstacle. Returning -1 makes it
            // ignore the player fixture and keep going, so the player never stops the beam. Each
            // body's UserData must be null or a string, because the cast throws for any other
            // type; null counts as an obstacle.
            world.RayCast((f, p, n, fr) =>
            {
                if (((String)f.Body.UserData != playerString))
                {
                    collisionPointA = p;
                    laser1HitClosest = true;
                    fraction = fr;

                    return fr;
                }
                else
                {
                    playerFraction = fr;

                    return -1;
                }
            }, ConvertUnits.ToSimUnits(pointA), ConvertUnits.ToSimUnits(pointB));
            // Must follow each cast, since it reads and then clears playerFraction and fraction
            // for the next ray.
            IsPlayerClosestToRaycast();

            laser2HitClosest = false;
            // Subtracting the same vector casts the second beam in the opposite direction.
            pointC = pointA - rotationVector;

            world.RayCast((f, p, n, fr) =>
            {
                if (((String)f.Body.UserData != playerString))
                {
                    collisionPointB = p;
                    laser2HitClosest = true;
                    fraction = fr;

                    return fr;
                }
                else
                {
                    playerFraction = fr;

                    return -1;
                }
            }, ConvertUnits.ToSimUnits(pointA), ConvertUnits.ToSimUnits(pointC));
            IsPlayerClosestToRaycast();

            laser3HitClosest = false;
            // 1.5708 is a quarter turn. Example: with angle 0 this is about (0, -1000), so pointD
            // lies above the emitter on screen and pointE, on the opposite side, lies below.
            Vector2 rotationVector2 = new Vector2(1000 * (float)Math.Cos(angle - 1.5708f), 1000 * (float)Math.Sin(angle - 1.5708f));
            pointD = pointA + rotationVector2;

            world.RayCast((f, p, n, fr) =>
            {
                if (((String)f.Body.UserData != playerString))
                {
                    collisionPointC = p;
                    laser3HitClosest = true;
                    fraction = fr;

                    return fr;
                }
                else
                {
                    playerFraction = fr;

                    return -1;
                }
            }, ConvertUnits.ToSimUnits(pointA), ConvertUnits.ToSimUnits(pointD));
            IsPlayerClosestToRaycast();

            laser4HitClosest = false;
            pointE = pointA - rotationVector2;

            world.RayCast((f, p, n, fr) =>
            {
                if (((String)f.Body.UserData != playerString))
                {
                    collisionPointD = p;
                    laser4HitClosest = true;
                    fraction = fr;

                    return fr;
                }
                else
                {
                    playerFraction = fr;

                    return -1;
                }
            }, ConvertUnits.ToSimUnits(pointA), ConvertUnits.ToSimUnits(pointE));
            IsPlayerClosestToRaycast();

            // The step is per call and is not scaled by elapsed time, so the spin speed follows
            // the update rate: 60 calls turn the beams 0.6 radians.
            if (isReverse)
            {
                angle -= 0.01f;
            }
            else
            {
                angle += 0.01f;
            }
        }


        //TYPE 1
        public void UpdateDoubleRoatingLaser()
        {
            // Same as the first two beams of the quad routine: one beam along angle and one
            // opposite, clipped and checked the same way.
            laser1HitClosest = false;
            Vector2 rotationVector = new Vector2(1000 * (float)Math.Cos(angle), 1000 * (float)Math.Sin(angle));
            pointB = pointA + rotationVector;

            world.RayCast((f, p, n, fr) =>
            {
                if (((String)f.Body.UserData != playerString))
                {
                    collisionPointA = p;
                    laser1HitClosest = true;
                    fraction = fr;

                    return fr;
                }
                else
                {
                    playerFraction = fr;

                    return -1;
                }
            }, ConvertUnits.ToSimUnits(pointA), ConvertUnits.ToSimUnits(pointB));
            IsPlayerClosestToRaycast();

            laser2HitClosest = false;
            pointC = pointA - rotationVector;

            world.RayCast((f, p, n, fr) =>
            {
                if (((String)f.Body.UserData != playerString))
                {
                    collisionPointB = p;
                    laser2HitClosest = true;
                    fraction = fr;

                    return fr;
                }
                else
                {
                    playerFraction = fr;

                    return -1;
                }
            }, ConvertUnits.ToSimUnits(pointA), ConvertUnits.ToSimUnits(pointC));
            IsPlayerClosestToRaycast();

            // A larger step per call than the quad type; for example, 60 calls turn it 0.9
            // radians.
            if (isReverse)
            {
                angle -= 0.015f;
            }
            else
            {
                angle += 0.015f;
            }
        }

        /// <summary>
        /// Casts a vertical beam from the current pointA, then moves the emitter sideways. pointA
        /// is refreshed at the end, so the next ray and the emitter sprite start from the new
        /// position.
        /// </summary>
        public void UpdateSingleMovingXLaser(GameTime gameTime, float elapsed)
        {
            laser1HitClosest = false;

            // Type 2 casts toward +Y (down on screen) and type 8 toward -Y.
            if (type == 2)
            {
                pointB = new Vector2(pointA.X, (pointA.Y + 1000));
            }
            else
            {
                pointB = new Vector2(pointA.X, (pointA.Y - 1000));
            }

            world.RayCast((f, p, n, fr) =>
            {
                if (((String)f.Body.UserData != playerString))
                {
                    collisionPointA = p;
                    laser1HitClosest = true;
                    fraction = fr;

                    return fr;
                }
                else
                {
                    playerFraction = fr;

                    return -1;
                }
            }, ConvertUnits.ToSimUnits(pointA), ConvertUnits.ToSimUnits(pointB));
            IsPlayerClosestToRaycast();

            // Looks 35 pixels ahead in the travel direction. Adding (int)direction back in the
            // check cancels its subtraction here, so the tile tested is floor((Position.X + 35 *
            // direction) / Tile.Width) on the emitter's own row.
            float x = (Position.X + (35 * (int)direction));
            int tileX = (int)Math.Floor(x / Tile.Width) - (int)direction;
            int tileY = (int)Math.Floor(Position.Y / Tile.Height);

            // An Impassable, Platform or Reaction tile ahead turns the emitter around without
            // moving it this frame; it moves the other way on the next update.
            if (Level.GetCollision(tileX + (int)direction, tileY) == TileCollision.Impassable ||
                Level.GetCollision(tileX + (int)direction, tileY) == TileCollision.Platform ||
                Level.GetCollision(tileX + (int)direction, tileY) == TileCollision.Reaction)
            {
                direction = (FaceDirection)(-(int)direction);
            }
            else
            {
                // Example: at 85 pixels per second with elapsed 1/60 s, the step is about 1.42
                // pixels along X.
                Vector2 motion = new Vector2((int)direction * MoveSpeed * elapsed, 0);
                position = position + motion;
            }

            // Keeps the ray origin equal to the moved position.
            pointA = position;
        }

        /// <summary>
        /// Casts a horizontal beam from pointA while the emitter slides vertically; type 6 casts
        /// toward +X and type 7 toward -X.
        /// </summary>
        public void UpdateSingleMovingYLaser(GameTime gameTime, float elapsed)
        {
            laser1HitClosest = false;

            if (type == 6)
            {
                pointB = new Vector2(pointA.X + 1000, pointA.Y);
            }
            else
            {
                pointB = new Vector2(pointA.X - 1000, pointA.Y);
            }

            world.RayCast((f, p, n, fr) =>
            {
                if (((String)f.Body.UserData != playerString))
                {
                    collisionPointA = p;
                    laser1HitClosest = true;
                    fraction = fr;

                    return fr;
                }
                else
                {
                    playerFraction = fr;

                    return -1;
                }
            }, ConvertUnits.ToSimUnits(pointA), ConvertUnits.ToSimUnits(pointB));
            IsPlayerClosestToRaycast();

            // Looks 24 pixels ahead vertically. As in the X routine, the tile tested works out to
            // floor((pointA.Y + 24 * direction) / Tile.Height) in the emitter's column; pointA
            // equals position here because it is synced at the end of every call and in the
            // constructor.
            float y = (pointA.Y + (24 * (int)direction));
            int tileY = (int)Math.Floor(y / Tile.Height) - (int)direction;
            int tileX = (int)Math.Floor(pointA.X / Tile.Width);

            // Hitting one of these tile kinds turns the emitter around for the next frame instead
            // of moving it.
            if (Level.GetCollision(tileX, tileY + (int)direction) == TileCollision.Impassable ||
                Level.GetCollision(tileX, tileY + (int)direction) == TileCollision.Platform ||
                Level.GetCollision(tileX, tileY + (int)direction) == TileCollision.Reaction)
            {
                direction = (FaceDirection)(-(int)direction);
            }
            else
            {
                // Example: elapsed 1/60 s gives about 1.42 pixels along Y.
                Vector2 motion = new Vector2(0, (int)direction * MoveSpeed * elapsed);
                position = position + motion;
            }

            pointA = position;
        }

        /// <summary>
        /// Runs the 3 second on/off cycle and casts only while lit. The flag is cleared even when
        /// the laser is dark, so Draw, particles and impact balls then show no hit.
        /// </summary>
        public void UpdateSingleStaticLaser(GameTime gameTime)
        {
            onTimer = onTimer - gameTime.ElapsedGameTime;

            if (isReverse)
            {
                // A reversed laser is lit while the timer is between 3 and 1.5 s and a
                // non-reversed one from 1.5 s down to 0, so lasers with opposite isReverse take
                // turns. Example: at 2.0 s only the reversed one shines.
                if (onTimer >= TimeSpan.FromSeconds(1.5))
                {
                    isOn = true;
                }
                else
                {
                    isOn = false;
                }
            }
            else
            {
                if (onTimer <= TimeSpan.FromSeconds(1.5))
                {
                    isOn = true;
                }
                else
                {
                    isOn = false;
                }
            }

            // The reset comes after isOn is chosen, so on the frame the timer drops to zero or
            // below, a non-reversed laser still counts as lit.
            if (onTimer <= TimeSpan.Zero)
            {
                onTimer = TimeSpan.FromSeconds(3);
            }

            laser1HitClosest = false;

            if (isOn)
            {
                // Type 4 casts toward +X, type 5 toward -X, and type 3 toward +Y, the way the
                // constructor shifted each of them.
                if (type == 4)
                {
                    pointB = new Vector2(pointA.X + 1000, pointA.Y);
                }
                else if (type == 5)
                {
                    pointB = new Vector2(pointA.X - 1000, pointA.Y);
                }
                else
                {
                    pointB = new Vector2(pointA.X, (pointA.Y + 1000));
                }

                world.RayCast((f, p, n, fr) =>
                {
                    if (((String)f.Body.UserData != playerString))
                    {
                        collisionPointA = p;
                        laser1HitClosest = true;
                        fraction = fr;

                        return fr;
                    }
                    else
                    {
                        playerFraction = fr;

                        return -1;
                    }
                }, ConvertUnits.ToSimUnits(pointA), ConvertUnits.ToSimUnits(pointB));
                IsPlayerClosestToRaycast();

                // Static types never change position, so this keeps pointA at the shifted spawn
                // point.
                pointA = position;
            }
        }

        /// <summary>
        /// Decides from the fractions of the last ray whether the player is hit. Example: player at
        /// 0.3 and nearest obstacle at 0.6 means a hit; player at 0.8 and obstacle at 0.6 means
        /// none, because the obstacle blocks the beam first; player at 0.5 with no obstacle
        /// (fraction 0) also means a hit. A player fraction of exactly 0 counts as no player.
        /// </summary>
        public void IsPlayerClosestToRaycast()
        {
            if (playerFraction != 0)
            {
                if (playerFraction < fraction)
                {
                    hitPlayer = true;
                }
                else if (fraction == 0)
                {
                    hitPlayer = true;
                }
            }

            // Clearing both stops one ray's results from leaking into the next ray's check.
            playerFraction = 0;
            fraction = 0;
        }

        /// <summary>
        /// Each routine draws its beams first and the emitter sprite after them, so the sprite
        /// covers where the beams start.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (type == 0)
            {
                DrawQuadRotatingLaser(spriteBatch);
            }
            else if (type == 1)
            {
                DrawDoubleRotatingLaser(spriteBatch);
            }
            else if (type == 2 || type == 6 || type == 7 || type == 8)
            {
                DrawSingleMovingLaser(spriteBatch);
            }
            else if (type == 3 || type == 4 || type == 5)
            {
                DrawSingleStaticLaser(spriteBatch);
            }
        }

        /// <summary>
        /// A beam that hit an obstacle is drawn to the converted collision point; otherwise it runs
        /// to its full 1000 pixel end.
        /// </summary>
        public void DrawQuadRotatingLaser(SpriteBatch spriteBatch)
        {
            if (laser1HitClosest == false)
            {
                DrawLine(spriteBatch, pointA, pointB, Color.White, 10);
            }
            else
            {
                DrawLine(spriteBatch, pointA, ConvertUnits.ToDisplayUnits(collisionPointA), Color.White, 10);
            }

            if (laser2HitClosest == false)
            {
                DrawLine(spriteBatch, pointA, pointC, Color.White, 10);
            }
            else
            {
                DrawLine(spriteBatch, pointA, ConvertUnits.ToDisplayUnits(collisionPointB), Color.White, 10);
            }

            if (laser3HitClosest == false)
            {
                DrawLine(spriteBatch, pointA, pointD, Color.White, 10);
            }
            else
            {
                DrawLine(spriteBatch, pointA, ConvertUnits.ToDisplayUnits(collisionPointC), Color.White, 10);
            }

            if (laser4HitClosest == false)
            {
                DrawLine(spriteBatch, pointA, pointE, Color.White, 10);
            }
            else
            {
                DrawLine(spriteBatch, pointA, ConvertUnits.ToDisplayUnits(collisionPointD), Color.White, 10);
            }

            // The origin at half the sprite size centres the emitter on position and turns it
            // about its centre by angle; rotating types never move, so position equals pointA.
            spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)position.X, (int)position.Y, laserRotating.Width, laserRotating.Height), laserRotating, Color.White, angle, new Vector2(laserRotating.Width / 2, laserRotating.Height / 2), SpriteEffects.None, 0f);
        }

        public void DrawDoubleRotatingLaser(SpriteBatch spriteBatch)
        {
            if (laser1HitClosest == false)
            {
                DrawLine(spriteBatch, pointA, pointB, Color.White, 10);
            }
            else
            {
                DrawLine(spriteBatch, pointA, ConvertUnits.ToDisplayUnits(collisionPointA), Color.White, 10);
            }

            if (laser2HitClosest == false)
            {
                DrawLine(spriteBatch, pointA, pointC, Color.White, 10);
            }
            else
            {
                DrawLine(spriteBatch, pointA, ConvertUnits.ToDisplayUnits(collisionPointB), Color.White, 10);
            }

            spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)position.X, (int)position.Y, laserRotating.Width, laserRotating.Height), laserRotating, Color.White, angle, new Vector2(laserRotating.Width / 2, laserRotating.Height / 2), SpriteEffects.None, 0f);
        }

        /// <summary>
        /// The sprite rotation for each type matches its beam direction: type 6 uses 0 (+X), type 7
        /// π (-X), type 8 -π/2 (-Y), and type 2 π/2 (+Y).
        /// </summary>
        public void DrawSingleMovingLaser(SpriteBatch spriteBatch)
        {
            if (laser1HitClosest == false)
            {
                DrawLine(spriteBatch, pointA, pointB, Color.White, 10);
            }
            else
            {
                DrawLine(spriteBatch, pointA, ConvertUnits.ToDisplayUnits(collisionPointA), Color.White, 10);
            }

            if (type == 6)
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)pointA.X, (int)pointA.Y, laserRotating.Width, laserRotating.Height), laserRotating, Color.White, 0, new Vector2(laserRotating.Width / 2, laserRotating.Height / 2), SpriteEffects.None, 0f);
            }
            else if (type == 7)
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)pointA.X, (int)pointA.Y, laserRotating.Width, laserRotating.Height), laserRotating, Color.White, 3.14159f, new Vector2(laserRotating.Width / 2, laserRotating.Height / 2), SpriteEffects.None, 0f);
            }
            else if (type == 8)
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)pointA.X, (int)pointA.Y, laserRotating.Width, laserRotating.Height), laserRotating, Color.White, -1.5708f, new Vector2(laserRotating.Width / 2, laserRotating.Height / 2), SpriteEffects.None, 0f);
            }
            else
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)pointA.X, (int)pointA.Y, laserRotating.Width, laserRotating.Height), laserRotating, Color.White, 1.5708f, new Vector2(laserRotating.Width / 2, laserRotating.Height / 2), SpriteEffects.None, 0f);
            }
        }

        /// <summary>
        /// The beam is drawn only while the laser is lit. The emitter then switches to
        /// singleLaserOff while keeping laserRotating's size and the same per-type rotation: 0 for
        /// type 4, π for type 5, and π/2 for type 3.
        /// </summary>
        public void DrawSingleStaticLaser(SpriteBatch spriteBatch)
        {
            if (isOn)
            {
                if (laser1HitClosest == false)
                {
                    DrawLine(spriteBatch, pointA, pointB, Color.White, 10);
                }
                else
                {
                    DrawLine(spriteBatch, pointA, ConvertUnits.ToDisplayUnits(collisionPointA), Color.White, 10);
                }
            }

            if (isOn)
            {
                if (type == 4)
                {
                    spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)pointA.X, (int)pointA.Y, laserRotating.Width, laserRotating.Height), laserRotating, Color.White, 0, new Vector2(laserRotating.Width / 2, laserRotating.Height / 2), SpriteEffects.None, 0f);
                }
                else if (type == 5)
                {
                    spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)pointA.X, (int)pointA.Y, laserRotating.Width, laserRotating.Height), laserRotating, Color.White, 3.14159f, new Vector2(laserRotating.Width / 2, laserRotating.Height / 2), SpriteEffects.None, 0f);
                }
                else
                {
                    spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)pointA.X, (int)pointA.Y, laserRotating.Width, laserRotating.Height), laserRotating, Color.White, 1.5708f, new Vector2(laserRotating.Width / 2, laserRotating.Height / 2), SpriteEffects.None, 0f);
                }
            }
            else
            {
                if (type == 4)
                {
                    spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)pointA.X, (int)pointA.Y, laserRotating.Width, laserRotating.Height), singleLaserOff, Color.White, 0, new Vector2(laserRotating.Width / 2, laserRotating.Height / 2), SpriteEffects.None, 0f);
                }
                else if (type == 5)
                {
                    spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)pointA.X, (int)pointA.Y, laserRotating.Width, laserRotating.Height), singleLaserOff, Color.White, 3.14159f, new Vector2(laserRotating.Width / 2, laserRotating.Height / 2), SpriteEffects.None, 0f);
                }
                else
                {
                    spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)pointA.X, (int)pointA.Y, laserRotating.Width, laserRotating.Height), singleLaserOff, Color.White, 1.5708f, new Vector2(laserRotating.Width / 2, laserRotating.Height / 2), SpriteEffects.None, 0f);
                }
            }
        }

        /// <summary>
        /// The moving types receive baseSparkFast as their base effect, while the rotating and
        /// static types use baseSpark. Types 3, 4 and 5 all end in the same static routine.
        /// </summary>
        public void UpdateParticles(ParticleEffect baseSpark, ParticleEffect baseSparkFast, ParticleEffect sparkEffect)
        {
            if (type == 0)
            {
                UpdateQuadParticles(baseSpark, sparkEffect);
            }
            else if (type == 1)
            {
                UpdateDoubleParticles(baseSpark, sparkEffect);
            }
            else if (type == 2 || type == 8)
            {
                UpdateSingleMovingParticles(baseSparkFast, sparkEffect);
            }
            else if (type == 4)
            {
                UpdateSingleStaticParticles(baseSpark, sparkEffect);
            }
            else if (type == 3 || type == 5)
            {
                UpdateSingleStaticParticles(baseSpark, sparkEffect);
            }
            else if (type == 6 || type == 7)
            {
                UpdateSingleMovingParticles(baseSparkFast, sparkEffect);
            }
        }

        /// <summary>
        /// Triggers sparkEffect at each current impact point and baseSpark at four points 34 pixels
        /// from the centre along the beam axes. Every trigger is culled to a camera window from
        /// cameraPositionXAxis to 1300 pixels right of it and from cameraPositionYAxis to 800
        /// pixels below it.
        /// </summary>
        public void UpdateQuadParticles(ParticleEffect baseSpark, ParticleEffect sparkEffect)
        {
            // A hit flag must be set for the spark to fire, and an impact lying exactly at the
            // simulation origin also gives no spark because of the zero check.
            if (collisionPointA != Vector2.Zero && laser1HitClosest == true)
            {
                Vector3 sparkPosition = new Vector3(ConvertUnits.ToDisplayUnits(collisionPointA.X), ConvertUnits.ToDisplayUnits(collisionPointA.Y), 0);

                if (level.cameraPositionXAxis + 1300 >= sparkPosition.X && sparkPosition.X >= level.cameraPositionXAxis)
                {
                    if (level.cameraPositionYAxis + 800 >= sparkPosition.Y && sparkPosition.Y >= level.cameraPositionYAxis)
                    {
                        sparkEffect.Trigger(ref sparkPosition);
                    }
                }
            }

            if (collisionPointB != Vector2.Zero && laser2HitClosest == true)
            {
                Vector3 sparkPosition = new Vector3(ConvertUnits.ToDisplayUnits(collisionPointB.X), ConvertUnits.ToDisplayUnits(collisionPointB.Y), 0);

                if (level.cameraPositionXAxis + 1300 >= sparkPosition.X && sparkPosition.X >= level.cameraPositionXAxis)
                {
                    if (level.cameraPositionYAxis + 800 >= sparkPosition.Y && sparkPosition.Y >= level.cameraPositionYAxis)
                    {
                        sparkEffect.Trigger(ref sparkPosition);
                    }
                }
            }

            if (collisionPointC != Vector2.Zero && laser3HitClosest == true)
            {
                Vector3 sparkPosition = new Vector3(ConvertUnits.ToDisplayUnits(collisionPointC.X), ConvertUnits.ToDisplayUnits(collisionPointC.Y), 0);

                if (level.cameraPositionXAxis + 1300 >= sparkPosition.X && sparkPosition.X >= level.cameraPositionXAxis)
                {
                    if (level.cameraPositionYAxis + 800 >= sparkPosition.Y && sparkPosition.Y >= level.cameraPositionYAxis)
                    {
                        sparkEffect.Trigger(ref sparkPosition);
                    }
                }
            }

            if (collisionPointD != Vector2.Zero && laser4HitClosest == true)
            {
                Vector3 sparkPosition = new Vector3(ConvertUnits.ToDisplayUnits(collisionPointD.X), ConvertUnits.ToDisplayUnits(collisionPointD.Y), 0);

                if (level.cameraPositionXAxis + 1300 >= sparkPosition.X && sparkPosition.X >= level.cameraPositionXAxis)
                {
                    if (level.cameraPositionYAxis + 800 >= sparkPosition.Y && sparkPosition.Y >= level.cameraPositionYAxis)
                    {
                        sparkEffect.Trigger(ref sparkPosition);
                    }
                }
            }

            // A negative distance places the point on the opposite side. Example: position (100,
            // 200) with angle 0 gives (134, 200) here and (66, 200) for pos2.
            Vector2 pos1 = RotatedPosition(this.position, this.angle, 34);
            Vector3 baseSparkPosition1 = new Vector3(pos1.X, pos1.Y, 0);

            if (level.cameraPositionXAxis + 1300 >= baseSparkPosition1.X && baseSparkPosition1.X >= level.cameraPositionXAxis)
            {
                if (level.cameraPositionYAxis + 800 >= baseSparkPosition1.Y && baseSparkPosition1.Y >= level.cameraPositionYAxis)
                {
                    baseSpark.Trigger(ref baseSparkPosition1);
                }
            }

            Vector2 pos2 = RotatedPosition(this.position, this.angle, -34);
            Vector3 baseSparkPosition2 = new Vector3(pos2.X, pos2.Y, 0);

            if (level.cameraPositionXAxis + 1300 >= baseSparkPosition2.X && baseSparkPosition2.X >= level.cameraPositionXAxis)
            {
                if (level.cameraPositionYAxis + 800 >= baseSparkPosition2.Y && baseSparkPosition2.Y >= level.cameraPositionYAxis)
                {
                    baseSpark.Trigger(ref baseSparkPosition2);
                }
            }

            // Subtracting a quarter turn lines these two points up with the third and fourth
            // beams.
            Vector2 pos3 = RotatedPosition(this.position, this.angle - 1.5708f, 34);
            Vector3 baseSparkPosition3 = new Vector3(pos3.X, pos3.Y, 0);

            if (level.cameraPositionXAxis + 1300 >= baseSparkPosition3.X && baseSparkPosition3.X >= level.cameraPositionXAxis)
            {
                if (level.cameraPositionYAxis + 800 >= baseSparkPosition3.Y && baseSparkPosition3.Y >= level.cameraPositionYAxis)
                {
                    baseSpark.Trigger(ref baseSparkPosition3);
                }
            }

            Vector2 pos4 = RotatedPosition(this.position, this.angle - 1.5708f, -34);
            Vector3 baseSparkPosition4 = new Vector3(pos4.X, pos4.Y, 0);

            if (level.cameraPositionXAxis + 1300 >= baseSparkPosition4.X && baseSparkPosition4.X >= level.cameraPositionXAxis)
            {
                if (level.cameraPositionYAxis + 800 >= baseSparkPosition4.Y && baseSparkPosition4.Y >= level.cameraPositionYAxis)
                {
                    baseSpark.Trigger(ref baseSparkPosition4);
                }
            }
        }

        /// <summary>
        /// Same as the quad routine, limited to the two beams and the two base points along angle.
        /// </summary>
        public void UpdateDoubleParticles(ParticleEffect baseSpark, ParticleEffect sparkEffect)
        {
            if (collisionPointA != Vector2.Zero && laser1HitClosest == true)
            {
                Vector3 sparkPosition = new Vector3(ConvertUnits.ToDisplayUnits(collisionPointA.X), ConvertUnits.ToDisplayUnits(collisionPointA.Y), 0);

                if (level.cameraPositionXAxis + 1300 >= sparkPosition.X && sparkPosition.X >= level.cameraPositionXAxis)
                {
                    if (level.cameraPositionYAxis + 800 >= sparkPosition.Y && sparkPosition.Y >= level.cameraPositionYAxis)
                    {
                        sparkEffect.Trigger(ref sparkPosition);
                    }
                }
            }

            if (collisionPointB != Vector2.Zero && laser2HitClosest == true)
            {
                Vector3 sparkPosition = new Vector3(ConvertUnits.ToDisplayUnits(collisionPointB.X), ConvertUnits.ToDisplayUnits(collisionPointB.Y), 0);

                if (level.cameraPositionXAxis + 1300 >= sparkPosition.X && sparkPosition.X >= level.cameraPositionXAxis)
                {
                    if (level.cameraPositionYAxis + 800 >= sparkPosition.Y && sparkPosition.Y >= level.cameraPositionYAxis)
                    {
                        sparkEffect.Trigger(ref sparkPosition);
                    }
                }
            }

            Vector2 pos1 = RotatedPosition(this.position, this.angle, 34);
            Vector3 baseSparkPosition1 = new Vector3(pos1.X, pos1.Y, 0);

            if (level.cameraPositionXAxis + 1300 >= baseSparkPosition1.X && baseSparkPosition1.X >= level.cameraPositionXAxis)
            {
                if (level.cameraPositionYAxis + 800 >= baseSparkPosition1.Y && baseSparkPosition1.Y >= level.cameraPositionYAxis)
                {
                    baseSpark.Trigger(ref baseSparkPosition1);
                }
            }

            Vector2 pos2 = RotatedPosition(this.position, this.angle, -34);
            Vector3 baseSparkPosition2 = new Vector3(pos2.X, pos2.Y, 0);

            if (level.cameraPositionXAxis + 1300 >= baseSparkPosition2.X && baseSparkPosition2.X >= level.cameraPositionXAxis)
            {
                if (level.cameraPositionYAxis + 800 >= baseSparkPosition2.Y && baseSparkPosition2.Y >= level.cameraPositionYAxis)
                {
                    baseSpark.Trigger(ref baseSparkPosition2);
                }
            }
        }

        /// <summary>
        /// The base spark sits 34 pixels from the emitter along the beam direction of each type,
        /// using the same angles as DrawSingleMovingLaser.
        /// </summary>
        public void UpdateSingleMovingParticles(ParticleEffect baseSpark, ParticleEffect sparkEffect)
        {
            if (collisionPointA != Vector2.Zero && laser1HitClosest == true)
            {
                Vector3 sparkPosition = new Vector3(ConvertUnits.ToDisplayUnits(collisionPointA.X), ConvertUnits.ToDisplayUnits(collisionPointA.Y), 0);

                if (level.cameraPositionXAxis + 1300 >= sparkPosition.X && sparkPosition.X >= level.cameraPositionXAxis)
                {
                    if (level.cameraPositionYAxis + 800 >= sparkPosition.Y && sparkPosition.Y >= level.cameraPositionYAxis)
                    {
                        sparkEffect.Trigger(ref sparkPosition);
                    }
                }
            }

            if (type == 2)
            {
                Vector2 pos = RotatedPosition(this.position, 1.5708f, 34);
                Vector3 baseSparkPosition = new Vector3(pos, 0);

                if (level.cameraPositionXAxis + 1300 >= baseSparkPosition.X && baseSparkPosition.X >= level.cameraPositionXAxis)
                {
                    if (level.cameraPositionYAxis + 800 >= baseSparkPosition.Y && baseSparkPosition.Y >= level.cameraPositionYAxis)
                    {
                        baseSpark.Trigger(ref baseSparkPosition);
                    }
                }
            }
            else if (type == 6)
            {
                Vector2 pos = RotatedPosition(this.position, 0, 34);
                Vector3 baseSparkPosition = new Vector3(pos, 0);

                if (level.cameraPositionXAxis + 1300 >= baseSparkPosition.X && baseSparkPosition.X >= level.cameraPositionXAxis)
                {
                    if (level.cameraPositionYAxis + 800 >= baseSparkPosition.Y && baseSparkPosition.Y >= level.cameraPositionYAxis)
                    {
                        baseSpark.Trigger(ref baseSparkPosition);
                    }
                }
            }
            else if (type == 7)
            {
                Vector2 pos = RotatedPosition(this.position, 3.14159f, 34);
                Vector3 baseSparkPosition = new Vector3(pos, 0);

                if (level.cameraPositionXAxis + 1300 >= baseSparkPosition.X && baseSparkPosition.X >= level.cameraPositionXAxis)
                {
                    if (level.cameraPositionYAxis + 800 >= baseSparkPosition.Y && baseSparkPosition.Y >= level.cameraPositionYAxis)
                    {
                        baseSpark.Trigger(ref baseSparkPosition);
                    }
                }
            }
            else if (type == 8)
            {
                Vector2 pos = RotatedPosition(this.position, -1.5708f, 34);
                Vector3 baseSparkPosition = new Vector3(pos, 0);

                if (level.cameraPositionXAxis + 1300 >= baseSparkPosition.X && baseSparkPosition.X >= level.cameraPositionXAxis)
                {
                    if (level.cameraPositionYAxis + 800 >= baseSparkPosition.Y && baseSparkPosition.Y >= level.cameraPositionYAxis)
                    {
                        baseSpark.Trigger(ref baseSparkPosition);
                    }
                }
            }
        }

        /// <summary>
        /// A dark static laser emits no particles at all. While it is lit, the base spark sits 34
        /// pixels along the beam direction: 0 for type 4, π for type 5, and π/2 for type 3.
        /// </summary>
        public void UpdateSingleStaticParticles(ParticleEffect baseSpark, ParticleEffect sparkEffect)
        {
            if (this.isOn)
            {
                if (collisionPointA != Vector2.Zero && laser1HitClosest == true)
                {
                    Vector3 sparkPosition = new Vector3(ConvertUnits.ToDisplayUnits(collisionPointA.X), ConvertUnits.ToDisplayUnits(collisionPointA.Y), 0);

                    if (level.cameraPositionXAxis + 1300 >= sparkPosition.X && sparkPosition.X >= level.cameraPositionXAxis)
                    {
                        if (level.cameraPositionYAxis + 800 >= sparkPosition.Y && sparkPosition.Y >= level.cameraPositionYAxis)
                        {
                            sparkEffect.Trigger(ref sparkPosition);
                        }
                    }
                }

                if (type == 4)
                {
                    Vector2 pos = RotatedPosition(this.position, 0, 34);
                    Vector3 baseSparkPosition = new Vector3(pos, 0);

                    if (level.cameraPositionXAxis + 1300 >= baseSparkPosition.X && baseSparkPosition.X >= level.cameraPositionXAxis)
                    {
                        if (level.cameraPositionYAxis + 800 >= baseSparkPosition.Y && baseSparkPosition.Y >= level.cameraPositionYAxis)
                        {
                            baseSpark.Trigger(ref baseSparkPosition);
                        }
                    }
                }
                else if (type == 5)
                {
                    Vector2 pos = RotatedPosition(this.position, 3.14159f, 34);
                    Vector3 baseSparkPosition = new Vector3(pos, 0);

                    if (level.cameraPositionXAxis + 1300 >= baseSparkPosition.X && baseSparkPosition.X >= level.cameraPositionXAxis)
                    {
                        if (level.cameraPositionYAxis + 800 >= baseSparkPosition.Y && baseSparkPosition.Y >= level.cameraPositionYAxis)
                        {
                            baseSpark.Trigger(ref baseSparkPosition);
                        }
                    }
                }
                else
                {
                    Vector2 pos = RotatedPosition(this.position, 1.5708f, 34);
                    Vector3 baseSparkPosition = new Vector3(pos, 0);

                    if (level.cameraPositionXAxis + 1300 >= baseSparkPosition.X && baseSparkPosition.X >= level.cameraPositionXAxis)
                    {
                        if (level.cameraPositionYAxis + 800 >= baseSparkPosition.Y && baseSparkPosition.Y >= level.cameraPositionYAxis)
                        {
                            baseSpark.Trigger(ref baseSparkPosition);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a ball at each impact point of the latest update; types outside 0 to 8 draw
        /// nothing.
        /// </summary>
        public void DrawBGBall(SpriteBatch spriteBatch)
        {
            if (type == 0)
            {
                DrawQuadBalls(spriteBatch);
            }
            else if (type == 1)
            {
                DrawDoubleBalls(spriteBatch);
            }
            else if (type == 2 || type == 3 || type == 4 || type == 5 || type == 6 || type == 7 || type == 8)
            {
                DrawSingleBalls(spriteBatch);
            }
        }

        /// <summary>
        /// Each ball is centred on its converted collision point, and only rays whose hit flag is
        /// set get one.
        /// </summary>
        public void DrawQuadBalls(SpriteBatch spriteBatch)
        {
            if (collisionPointA != Vector2.Zero && laser1HitClosest == true)
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)ConvertUnits.ToDisplayUnits(collisionPointA.X), (int)ConvertUnits.ToDisplayUnits(collisionPointA.Y), laserBgBall.Width, laserBgBall.Height), laserBgBall, Color.White, 0, new Vector2(laserBgBall.Width / 2, laserBgBall.Height / 2), SpriteEffects.None, 0f);
            }

            if (collisionPointB != Vector2.Zero && laser2HitClosest == true)
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)ConvertUnits.ToDisplayUnits(collisionPointB.X), (int)ConvertUnits.ToDisplayUnits(collisionPointB.Y), laserBgBall.Width, laserBgBall.Height), laserBgBall, Color.White, 0, new Vector2(laserBgBall.Width / 2, laserBgBall.Height / 2), SpriteEffects.None, 0f);
            }

            if (collisionPointC != Vector2.Zero && laser3HitClosest == true)
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)ConvertUnits.ToDisplayUnits(collisionPointC.X), (int)ConvertUnits.ToDisplayUnits(collisionPointC.Y), laserBgBall.Width, laserBgBall.Height), laserBgBall, Color.White, 0, new Vector2(laserBgBall.Width / 2, laserBgBall.Height / 2), SpriteEffects.None, 0f);
            }

            if (collisionPointD != Vector2.Zero && laser4HitClosest == true)
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)ConvertUnits.ToDisplayUnits(collisionPointD.X), (int)ConvertUnits.ToDisplayUnits(collisionPointD.Y), laserBgBall.Width, laserBgBall.Height), laserBgBall, Color.White, 0, new Vector2(laserBgBall.Width / 2, laserBgBall.Height / 2), SpriteEffects.None, 0f);
            }
        }

        public void DrawDoubleBalls(SpriteBatch spriteBatch)
        {
            if (collisionPointA != Vector2.Zero && laser1HitClosest == true)
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)ConvertUnits.ToDisplayUnits(collisionPointA.X), (int)ConvertUnits.ToDisplayUnits(collisionPointA.Y), laserBgBall.Width, laserBgBall.Height), laserBgBall, Color.White, 0, new Vector2(laserBgBall.Width / 2, laserBgBall.Height / 2), SpriteEffects.None, 0f);
            }

            if (collisionPointB != Vector2.Zero && laser2HitClosest == true)
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)ConvertUnits.ToDisplayUnits(collisionPointB.X), (int)ConvertUnits.ToDisplayUnits(collisionPointB.Y), laserBgBall.Width, laserBgBall.Height), laserBgBall, Color.White, 0, new Vector2(laserBgBall.Width / 2, laserBgBall.Height / 2), SpriteEffects.None, 0f);
            }
        }

        public void DrawSingleBalls(SpriteBatch spriteBatch)
        {
            if (collisionPointA != Vector2.Zero && laser1HitClosest == true)
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, new Rectangle((int)ConvertUnits.ToDisplayUnits(collisionPointA.X), (int)ConvertUnits.ToDisplayUnits(collisionPointA.Y), laserBgBall.Width, laserBgBall.Height), laserBgBall, Color.White, 0, new Vector2(laserBgBall.Width / 2, laserBgBall.Height / 2), SpriteEffects.None, 0f);
            }
        }

        /// <summary>
        /// Stretches a beam strip from begin to end. The rectangle starts at begin with the beam's
        /// length (truncated to whole pixels) as its width, and the origin (0, 16) anchors the
        /// strip at begin and centres it across the beam's thickness.
        /// </summary>
        public void DrawLine(SpriteBatch spriteBatch, Vector2 begin, Vector2 end, Color color, int width)
        {
            Rectangle r = new Rectangle((int)begin.X, (int)begin.Y, (int)(end - begin).Length(), laserBeam.Height);
            // Dotting the normalized begin minus end with -UnitX gives the cosine of the beam's
            // angle from +X, and Acos returns it in the range 0 to π. When end is higher on
            // screen, 2π minus that value turns the strip upward. Example: end straight above
            // begin gives π/2, then 3π/2. begin and end must differ, because normalizing a zero
            // vector gives NaN.
            Vector2 v = Vector2.Normalize(begin - end);
            float angle = (float)Math.Acos(Vector2.Dot(v, -Vector2.UnitX));
            if (begin.Y > end.Y) angle = MathHelper.TwoPi - angle;

            // Shows laserBeam in the first half of each 150 ms flicker cycle (timer at 75 ms or
            // more) and laserBeamOn in the second half.
            if (flickerTime >= TimeSpan.FromMilliseconds(75))
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, r, laserBeam, color, angle, new Vector2(0, laserBeam.Height / 2), SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(GlobalAssets.tileSheet, r, laserBeamOn, color, angle, new Vector2(0, laserBeam.Height / 2), SpriteEffects.None, 0);
            }
            
        }

        /// <summary>
        /// Returns the point at distance along rotation from position. Example: (100, 200),
        /// rotation 0 and distance 34 give (134, 200); rotation 1.5708 gives about (100, 234).
        /// </summary>
        public Vector2 RotatedPosition(Vector2 position, float rotation, float distance)
        {
            float x = (float)Math.Cos(rotation) * distance + position.X;
            float y = (float)Math.Sin(rotation) * distance + position.Y;

            return new Vector2(x, y);
        }
    }
}
