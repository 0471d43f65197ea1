/*
 * Runs per-frame level logic for particles, a screen glitch effect, and the level's moving tiles
 * and hazards. PerformParticleCollision walks one emitter's particles. It pushes each particle out
 * of advancing buzzsaw walls and out of solid or ramp tiles along the axis of smaller overlap,
 * then caps its falling speed. GlitchUpdate moves a random static height, a fading flash and a
 * bank of counters, each climbing toward its own cap at a rate set by elapsed time. The other
 * update methods each walk one tile or spike list and call Update on every entry. They then act on
 * shared level state: they flip movable tiles at reaction blocks, drop fallen tiles, carry the
 * player on travelators, and kill the player on spikes while recording the staring-contest flag.
 */
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using OCD;
using OCD.ParticleSystems;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Renderers;
using System;

#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
#endregion

namespace OCD
{
    partial class Level : IDisposable
    {
        /// <summary>
        /// Resolves collisions for every active particle of the emitter by writing to
        /// emitter.Particles[i] directly; nothing is returned. The tile range and every Intersects
        /// test use particleRect, which is read before any correction. Buzzsaw walls deflect a
        /// particle without marking it stopped, while landing on a tile top zeroes its velocity and
        /// sets isStopped.
        /// </summary>
        public void PerformParticleCollision(AbstractEmitter emitter)
        {
            // Loop through every particle and perform collision detection with all tiles that exist nearby
            for (var i = 0; i < emitter.Particles.Length; i++)
            {
                // Particle State Check
                if (!emitter.Particles[i].isActive)
                {
                    // Inactive slots in the particle array are skipped, so neither collision nor
                    // the speed cap touches them.
                    continue;
                }

                // Ensure all particles in motion are not stationary
                if (emitter.Particles[i].Velocity != Vector3.Zero && emitter.Particles[i].isStopped)
                {
                    // isStopped is set only when a particle lands on a tile top below. Clearing it
                    // here once any velocity component is non-zero keeps the flag from sticking to
                    // a particle that has started moving again.
                    emitter.Particles[i].isStopped = false;
                }

                // Initialization
                var particle = emitter.Particles[i];
                var particleRect = particle.boundingBox;

                // Figure out what tile the particle is overlapping
                int leftTile = (int)Math.Floor((float)particleRect.Left / Tile.Width);
                // Maps the box to the inclusive range of tile columns it covers. Right is an
                // exclusive edge, hence Ceiling minus one: with a tile width of 40, Left 35 and
                // Right 80 give leftTile 0 and rightTile 2 - 1 = 1, so an edge lying exactly on a
                // tile border does not pull in the next column. Negative coordinates floor to
                // negative indices, which go to GetCollision unchanged.
                int rightTile = (int)Math.Ceiling((float)particleRect.Right / Tile.Width) - 1;
                int topTile = (int)Math.Floor((float)particleRect.Top / Tile.Height);
                // Rows follow the same rule using Tile.Height, so a box with Top 40 and Bottom 80
                // over 40-pixel tiles covers only row 1.
                int bottomTile = (int)Math.Ceiling((float)particleRect.Bottom / Tile.Height) - 1;

                // Each advancing buzzsaw carries a wallRect that particles bounce off. This list,
                // the Right list and the Up list are handled by matching code. A particle touching
                // several walls is corrected once per wall, in list order.
                if (advancingBuzzsaws.Count > 0)
                {
                    for (int k = 0; k < advancingBuzzsaws.Count; k++)
                    {
                        // The test uses the box captured before this particle's corrections, so a
                        // correction by one wall does not stop a later wall from also applying in
                        // the same pass.
                        if (particleRect.Intersects(advancingBuzzsaws[k].wallRect))
                        {
                            Vector2 intersactionDepth = particle.boundingBox.GetIntersectionDepth(advancingBuzzsaws[k].wallRect);
                            // A zero depth means there is no overlap to resolve, and the
                            // correction is skipped.
                            if (intersactionDepth != Vector2.Zero)
                            {
                                // Depths are truncated to whole pixels before the axes are
                                // compared. A depth of (0.6, 5.2) becomes 0 and 5; since 5 is not
                                // less than 0, it goes to the horizontal branch.
                                int absDepthX = Math.Abs((int)intersactionDepth.X);
                                int absDepthY = Math.Abs((int)intersactionDepth.Y);

                                // The axis with the smaller overlap is the one corrected, and a
                                // tie goes to the horizontal branch. For example, a depth of (10,
                                // -3) gives 3 < 10, so only Y changes.
                                if (absDepthY < absDepthX)
                                {
                                    // The sign of Velocity.Y picks a one-pixel nudge added to the
                                    // truncated depth: +1 when not moving up, -1 when moving up.
                                    // With depth Y -3 and a falling particle at Y 100.7, the new Y
                                    // is 100 + (-3 + 1) = 98.
                                    if (emitter.Particles[i].Velocity.Y >= 0.0f)
                                    {
                                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, ((int)emitter.Particles[i].Position.Y + ((int)intersactionDepth.Y + 1)), 0.0f);
                                        // A vertical hit on a wall zeroes Y and Z speed and keeps
                                        // two thirds of the whole-number X speed, so X 7.8 becomes
                                        // 7 / 1.5 ≈ 4.67. isStopped is not set here, unlike a
                                        // landing on a tile top.
                                        emitter.Particles[i].Velocity = new Vector3((int)emitter.Particles[i].Velocity.X / 1.5f, 0, 0);
                                    }
                                    else
                                    {
                                        // When moving up, the nudge is -1 instead: a depth Y of 4
                                        // moves the truncated Y by 4 - 1 = 3.
                                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, ((int)emitter.Particles[i].Position.Y + ((int)intersactionDepth.Y - 1)), 0.0f);
                                        emitter.Particles[i].Velocity = new Vector3((int)emitter.Particles[i].Velocity.X / 1.5f, 0, 0);
                                    }
                                }
                                else
                                {
                                    // A horizontal hit moves position X by the truncated depth
                                    // minus one when X speed is zero or positive, and plus one
                                    // when it is negative. The X speed is reversed and cut to two
                                    // thirds of its whole-number value, and Y speed is kept but
                                    // truncated.
                                    if (emitter.Particles[i].Velocity.X >= 0.0f)
                                    {
                                        emitter.Particles[i].Position = new Vector3(((int)emitter.Particles[i].Position.X + ((int)intersactionDepth.X - 1)), (int)emitter.Particles[i].Position.Y, 0.0f);
                                        // Example: X speed 7.8 and Y speed -2.4 become -7 / 1.5 ≈
                                        // -4.67 and -2.
                                        emitter.Particles[i].Velocity = new Vector3(-(int)emitter.Particles[i].Velocity.X / 1.5f, (int)emitter.Particles[i].Velocity.Y, 0);
                                    }
                                    else
                                    {

                                        emitter.Particles[i].Position = new Vector3(((int)emitter.Particles[i].Position.X + ((int)intersactionDepth.X + 1)), (int)emitter.Particles[i].Position.Y, 0.0f);
                                        emitter.Particles[i].Velocity = new Vector3(-(int)emitter.Particles[i].Velocity.X / 1.5f, (int)emitter.Particles[i].Velocity.Y, 0);
                                    }
                                }
                            }
                        }
                    }
                }

                // Runs the same resolution as the wall loop above for the right-moving buzzsaw
                // list. Here the depth terms are added without inner parentheses, which gives the
                // same sums.
                if (advancingBuzzsawsRight.Count > 0)
                {
                    for (int k = 0; k < advancingBuzzsawsRight.Count; k++)
                    {
                        if (particleRect.Intersects(advancingBuzzsawsRight[k].wallRect))
                        {
                            // The depth is measured against the same wall that passed the
                            // Intersects test, so the branch choice matches the wall actually
                            // touched.
                            Vector2 intersactionDepth = particle.boundingBox.GetIntersectionDepth(advancingBuzzsawsRight[k].wallRect);
                            if (intersactionDepth != Vector2.Zero)
                            {
                                int absDepthX = Math.Abs((int)intersactionDepth.X);
                                int absDepthY = Math.Abs((int)intersactionDepth.Y);

                                if (absDepthY < absDepthX)
                                {
                                    if (emitter.Particles[i].Velocity.Y >= 0.0f)
                                    {
                                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, ((int)emitter.Particles[i].Position.Y + (int)intersactionDepth.Y + 1), 0.0f);
                                        emitter.Particles[i].Velocity = new Vector3((int)emitter.Particles[i].Velocity.X / 1.5f, 0, 0);
                                    }
                                    else
                                    {
                                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, ((int)emitter.Particles[i].Position.Y + (int)intersactionDepth.Y - 1), 0.0f);
                                        emitter.Particles[i].Velocity = new Vector3((int)emitter.Particles[i].Velocity.X / 1.5f, 0, 0);
                                    }
                                }
                                else
                                {
                                    if (emitter.Particles[i].Velocity.X >= 0.0f)
                                    {
                                        emitter.Particles[i].Position = new Vector3(((int)emitter.Particles[i].Position.X + (int)intersactionDepth.X - 1), (int)emitter.Particles[i].Position.Y, 0.0f);
                                        emitter.Particles[i].Velocity = new Vector3(-(int)emitter.Particles[i].Velocity.X / 1.5f, (int)emitter.Particles[i].Velocity.Y, 0);
                                    }
                                    else
                                    {

                                        emitter.Particles[i].Position = new Vector3(((int)emitter.Particles[i].Position.X + (int)intersactionDepth.X + 1), (int)emitter.Particles[i].Position.Y, 0.0f);
                                        emitter.Particles[i].Velocity = new Vector3(-(int)emitter.Particles[i].Velocity.X / 1.5f, (int)emitter.Particles[i].Velocity.Y, 0);
                                    }
                                }
                            }
                        }
                    }
                }

                // Runs the same resolution again for the upward-moving buzzsaw list, with
                // identical nudges and damping.
                if (advancingBuzzsawsUp.Count > 0)
                {
                    for (int k = 0; k < advancingBuzzsawsUp.Count; k++)
                    {
                        if (particleRect.Intersects(advancingBuzzsawsUp[k].wallRect))
                        {
                            Vector2 intersactionDepth = particle.boundingBox.GetIntersectionDepth(advancingBuzzsawsUp[k].wallRect);
                            if (intersactionDepth != Vector2.Zero)
                            {
                                int absDepthX = Math.Abs((int)intersactionDepth.X);
                                int absDepthY = Math.Abs((int)intersactionDepth.Y);

                                if (absDepthY < absDepthX)
                                {
                                    if (emitter.Particles[i].Velocity.Y >= 0.0f)
                                    {
                                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, ((int)emitter.Particles[i].Position.Y + (int)intersactionDepth.Y + 1), 0.0f);
                                        emitter.Particles[i].Velocity = new Vector3((int)emitter.Particles[i].Velocity.X / 1.5f, 0, 0);
                                    }
                                    else
                                    {
                                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, ((int)emitter.Particles[i].Position.Y + (int)intersactionDepth.Y - 1), 0.0f);
                                        emitter.Particles[i].Velocity = new Vector3((int)emitter.Particles[i].Velocity.X / 1.5f, 0, 0);
                                    }
                                }
                                else
                                {
                                    if (emitter.Particles[i].Velocity.X >= 0.0f)
                                    {
                                        emitter.Particles[i].Position = new Vector3(((int)emitter.Particles[i].Position.X + (int)intersactionDepth.X - 1), (int)emitter.Particles[i].Position.Y, 0.0f);
                                        emitter.Particles[i].Velocity = new Vector3(-(int)emitter.Particles[i].Velocity.X / 1.5f, (int)emitter.Particles[i].Velocity.Y, 0);
                                    }
                                    else
                                    {

                                        emitter.Particles[i].Position = new Vector3(((int)emitter.Particles[i].Position.X + (int)intersactionDepth.X + 1), (int)emitter.Particles[i].Position.Y, 0.0f);
                                        emitter.Particles[i].Velocity = new Vector3(-(int)emitter.Particles[i].Velocity.X / 1.5f, (int)emitter.Particles[i].Velocity.Y, 0);
                                    }
                                }
                            }
                        }
                    }
                }


                // Each tile in the covered range is tested in row-major order. A particle
                // overlapping several blocking tiles can be corrected more than once in one pass.
                for (int y = topTile; y <= bottomTile; ++y)
                {
                    for (int x = leftTile; x <= rightTile; ++x)
                    {
                        // Collision Detection
                        TileCollision collision = this.GetCollision(x, y);
                        // Passable and Reaction tiles never block particles. Reaction tiles only
                        // matter to movable tiles.
                        if (collision == TileCollision.Passable || collision == TileCollision.Reaction)
                        {
                            continue;
                        }

                        // Ramp and roof-ramp tiles are not tested as whole squares. Each such tile
                        // holds a list of smaller rectangles in particleHillCollisions, and a
                        // particle is resolved against every one it overlaps. A tile of these
                        // kinds whose list is empty lets particles pass straight through.
                        if (collision == TileCollision.LeftRamp ||
                            collision == TileCollision.RightRamp ||
                            collision == TileCollision.LeftTopRamp ||
                            collision == TileCollision.RightTopRamp ||
                            collision == TileCollision.RampShallowBottomLeft ||
                            collision == TileCollision.RampShallowTopLeft ||
                            collision == TileCollision.RampShallowBottomRight ||
                            collision == TileCollision.RampShallowTopRight || collision == TileCollision.RoofRampShallowTopRight || collision == TileCollision.RoofRampShallowBottomRight || collision == TileCollision.RoofRampShallowBottomLeft || collision == TileCollision.RoofRampShallowTopLeft)
                        {
                            for (int b = 0; b < tiles[x, y].particleHillCollisions.Count; b++)
                            {
                                // Each step rectangle is tested against the box captured before
                                // corrections, so several steps of one ramp can each push the
                                // particle in the same pass.
                                if (tiles[x, y].particleHillCollisions[b].Intersects(particleRect))
                                {
                                    // Determine collision depth (with direction) and magnitude
                                    Vector2 intersection = particle.boundingBox.GetIntersectionDepth(tiles[x, y].particleHillCollisions[b]);

                                    if (intersection != Vector2.Zero)
                                    {
                                        // Unlike the buzzsaw walls, the axis choice here uses the
                                        // exact float depths; only the position update truncates
                                        // them. A depth of (0.6, 5.2) therefore takes the vertical
                                        // branch here.
                                        float absDepthX = Math.Abs(intersection.X);
                                        float absDepthY = Math.Abs(intersection.Y);

                                        if (absDepthY < absDepthX)
                                        {
                                            // Landing on a ramp step while not moving up zeroes
                                            // all velocity and marks the particle stopped. Hitting
                                            // one from below also zeroes velocity but leaves
                                            // isStopped false.
                                            if (emitter.Particles[i].Velocity.Y >= 0.0f)
                                            {
                                                emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, ((int)emitter.Particles[i].Position.Y + ((int)intersection.Y + 1)), 0.0f);
                                                emitter.Particles[i].Velocity = Vector3.Zero;
                                                emitter.Particles[i].isStopped = true;
                                            }
                                            else
                                            {
                                                emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, ((int)emitter.Particles[i].Position.Y + ((int)intersection.Y - 1)), 0.0f);
                                                emitter.Particles[i].Velocity = Vector3.Zero;
                                            }
                                        }
                                        else
                                        {
                                            if (emitter.Particles[i].Velocity.X >= 0.0f)
                                            {
                                                emitter.Particles[i].Position = new Vector3(((int)emitter.Particles[i].Position.X + ((int)intersection.X - 1)), (int)emitter.Particles[i].Position.Y, 0.0f);
                                                // A side hit reverses X and keeps two thirds of it
                                                // without truncation, leaving Y as it was, so X 6
                                                // becomes -4.
                                                emitter.Particles[i].Velocity = new Vector3(-emitter.Particles[i].Velocity.X / 1.5f, emitter.Particles[i].Velocity.Y, 0);
                                            }
                                            else
                                            {

                                                emitter.Particles[i].Position = new Vector3(((int)emitter.Particles[i].Position.X + ((int)intersection.X + 1)), (int)emitter.Particles[i].Position.Y, 0.0f);
                                                emitter.Particles[i].Velocity = new Vector3(-emitter.Particles[i].Velocity.X / 1.5f, emitter.Particles[i].Velocity.Y, 0);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Determine collision depth (with direction) and magnitude
                            Rectangle tileBounds = this.GetBounds(x, y);
                            // Every other blocking kind is tested against the full tile bounds
                            // from GetBounds. The responses match the ramp steps: stop on top,
                            // zero velocity when hit from below, and a damped bounce on the sides.
                            Vector2 intersection = particle.boundingBox.GetIntersectionDepth(tileBounds);

                            if (intersection != Vector2.Zero)
                            {
                                float absDepthX = Math.Abs(intersection.X);
                                float absDepthY = Math.Abs(intersection.Y);

                                if (absDepthY < absDepthX)
                                {
                                    // Example: a falling particle at Y 200.4 with depth Y -5.5
                                    // moves to 200 + (-5 + 1) = 196, then comes to rest with
                                    // isStopped set.
                                    if (emitter.Particles[i].Velocity.Y >= 0.0f)
                                    {
                                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, ((int)emitter.Particles[i].Position.Y + ((int)intersection.Y + 1)), 0.0f);
                                        emitter.Particles[i].Velocity = Vector3.Zero;
                                        emitter.Particles[i].isStopped = true;
                                    }
                                    else
                                    {
                                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, ((int)emitter.Particles[i].Position.Y + ((int)intersection.Y - 1)), 0.0f);
                                        // A hit from below zeroes velocity without setting
                                        // isStopped, so the check near the top of the loop has
                                        // nothing to clear on a later pass.
                                        emitter.Particles[i].Velocity = Vector3.Zero;
                                    }
                                }
                                else
                                {
                                    if (emitter.Particles[i].Velocity.X >= 0.0f)
                                    {
                                        emitter.Particles[i].Position = new Vector3(((int)emitter.Particles[i].Position.X + ((int)intersection.X - 1)), (int)emitter.Particles[i].Position.Y, 0.0f);
                                        emitter.Particles[i].Velocity = new Vector3(-emitter.Particles[i].Velocity.X / 1.5f, emitter.Particles[i].Velocity.Y, 0);
                                    }
                                    else
                                    {
                                        emitter.Particles[i].Position = new Vector3(((int)emitter.Particles[i].Position.X + ((int)intersection.X + 1)), (int)emitter.Particles[i].Position.Y, 0.0f);
                                        emitter.Particles[i].Velocity = new Vector3(-emitter.Particles[i].Velocity.X / 1.5f, emitter.Particles[i].Velocity.Y, 0);
                                    }
                                }
                            }
                        }
                    }

                    // Downward speed is capped at 350 after each tile row, so 420 becomes 350,
                    // while upward speed of any size is left alone. The cap sits inside the row
                    // loop, so a box covering no rows (topTile above bottomTile, as with a
                    // zero-height box on a tile border) is not capped.
                    if (emitter.Particles[i].Velocity.Y > 350)
                    {
                        emitter.Particles[i].Velocity.Y = 350;
                    }
                }
            }
        }

        /// <summary>
        /// Updates glitch values
        /// </summary>
        /// <param name="gameTime"></param>
        public void GlitchUpdate(GameTime gameTime)
        {
            // Both rates scale with frame time. At about 16.7 ms per frame, amountToAdd is about
            // 4.17 and flashFadeAmount about 0.033, so a flash at 1.0 fades to its 0.10 floor in
            // roughly 450 ms.
            float amountToAdd = (float)gameTime.ElapsedGameTime.TotalMilliseconds / 4;
            float flashFadeAmount = (float)gameTime.ElapsedGameTime.TotalMilliseconds / 500;
            // staticHeight shrinks while it is above 150. Once it is at or below 150, it is
            // replaced by a random whole value from 10 to 149. That value is again at most 150, so
            // it is re-rolled on every later call unless it is set above 150 again.
            if (staticHeight > 150)
            {
                staticHeight -= amountToAdd;
            }
            else
            {
                staticHeight = pauseRandom.Next(10, 150);
            }


            // flashBrightness decays linearly toward a floor of 0.10. Any value at or under 0.10
            // is reset to exactly 0.10, so this method never leaves it lower.
            if (flashBrightness > 0.10f)
            {
                flashBrightness -= flashFadeAmount;
            }
            else
            {
                flashBrightness = 0.10f;
            }

            // Each glitch counter rises by amountToAdd until it reaches its own cap and is then
            // pinned there. A step can overshoot for one call: glitch1 at 1.5 plus 4.17 becomes
            // 5.67, and the next call, finding it not below 2, sets it to 2. This method lowers a
            // counter only by this pinning.
            if (glitch1 < 2)
            {
                glitch1 += amountToAdd;
            }
            else
            {
                glitch1 = 2;
            }

            // All counters climb at the same rate of one unit per 4 ms, so from 0 a cap of 4 is
            // reached after 16 ms and a cap of 70 after 280 ms.
            if (glitch2 < 4)
            {
                glitch2 += amountToAdd;
            }
            else
            {
                glitch2 = 4;
            }

            if (glitch3 < 5)
            {
                glitch3 += amountToAdd;
            }
            else
            {
                glitch3 = 5;
            }

            if (glitch4 < 6)
            {
                glitch4 += amountToAdd;
            }
            else
            {
                glitch4 = 6;
            }

            if (glitch5 < 8)
            {
                glitch5 += amountToAdd;
            }
            else
            {
                glitch5 = 8;
            }

            if (glitch6 < 11)
            {
                glitch6 += amountToAdd;
            }
            else
            {
                glitch6 = 11;
            }

            if (glitch7 < 13)
            {
                glitch7 += amountToAdd;
            }
            else
            {
                glitch7 = 13;
            }

            if (glitch8 < 14)
            {
                glitch8 += amountToAdd;
            }
            else
            {
                glitch8 = 14;
            }

            if (glitch9 < 17)
            {
                glitch9 += amountToAdd;
            }
            else
            {
                glitch9 = 17;
            }

            if (glitch10 < 20)
            {
                glitch10 += amountToAdd;
            }
            else
            {
                glitch10 = 20;
            }

            if (glitch11 < 23)
            {
                glitch11 += amountToAdd;
            }
            else
            {
                glitch11 = 23;
            }

            if (glitch12 < 28)
            {
                glitch12 += amountToAdd;
            }
            else
            {
                glitch12 = 28;
            }

            if (glitch13 < 29)
            {
                glitch13 += amountToAdd;
            }
            else
            {
                glitch13 = 29;
            }

            if (glitch14 < 30)
            {
                glitch14 += amountToAdd;
            }
            else
            {
                glitch14 = 30;
            }

            if (glitch15 < 33)
            {
                glitch15 += amountToAdd;
            }
            else
            {
                glitch15 = 33;
            }

            if (glitch16 < 34)
            {
                glitch16 += amountToAdd;
            }
            else
            {
                glitch16 = 34;
            }

            if (glitch17 < 42)
            {
                glitch17 += amountToAdd;
            }
            else
            {
                glitch17 = 42;
            }

            if (glitch18 < 45)
            {
                glitch18 += amountToAdd;
            }
            else
            {
                glitch18 = 45;
            }

            if (glitch19 < 48)
            {
                glitch19 += amountToAdd;
            }
            else
            {
                glitch19 = 48;
            }

            if (glitch20 < 50)
            {
                glitch20 += amountToAdd;
            }
            else
            {
                glitch20 = 50;
            }

            if (glitch21 < 55)
            {
                glitch21 += amountToAdd;
            }
            else
            {
                glitch21 = 55;
            }

            if (glitch22 < 60)
            {
                glitch22 += amountToAdd;
            }
            else
            {
                glitch22 = 60;
            }

            if (glitch23 < 65)
            {
                glitch23 += amountToAdd;
            }
            else
            {
                glitch23 = 65;
            }

            if (glitch24 < 68)
            {
                glitch24 += amountToAdd;
            }
            else
            {
                glitch24 = 68;
            }
            // glitch25 closes the first run of counters, whose caps rise from 2 at glitch1 to 70
            // here.
            if (glitch25 < 70)
            {
                glitch25 += amountToAdd;
            }
            else
            {
                glitch25 = 70;
            }


            // glitch26 to glitch45 form a second run with caps rising from 3 to 47.
            if (glitch26 < 3)
            {
                glitch26 += amountToAdd;
            }
            else
            {
                glitch26 = 3;
            }

            if (glitch27 < 4)
            {
                glitch27 += amountToAdd;
            }
            else
            {
                glitch27 = 4;
            }

            if (glitch28 < 5)
            {
                glitch28 += amountToAdd;
            }
            else
            {
                glitch28 = 5;
            }

            if (glitch29 < 7)
            {
                glitch29 += amountToAdd;
            }
            else
            {
                glitch29 = 7;
            }

            if (glitch30 < 8)
            {
                glitch30 += amountToAdd;
            }
            else
            {
                glitch30 = 8;
            }

            if (glitch31 < 11)
            {
                glitch31 += amountToAdd;
            }
            else
            {
                glitch31 = 11;
            }

            if (glitch32 < 12)
            {
                glitch32 += amountToAdd;
            }
            else
            {
                glitch32 = 12;
            }

            if (glitch33 < 15)
            {
                glitch33 += amountToAdd;
            }
            else
            {
                glitch33 = 15;
            }

            if (glitch34 < 17)
            {
                glitch34 += amountToAdd;
            }
            else
            {
                glitch34 = 17;
            }

            if (glitch35 < 20)
            {
                glitch35 += amountToAdd;
            }
            else
            {
                glitch35 = 20;
            }

            if (glitch36 < 21)
            {
                glitch36 += amountToAdd;
            }
            else
            {
                glitch36 = 21;
            }

            if (glitch37 < 24)
            {
                glitch37 += amountToAdd;
            }
            else
            {
                glitch37 = 24;
            }

            if (glitch38 < 29)
            {
                glitch38 += amountToAdd;
            }
            else
            {
                glitch38 = 29;
            }

            if (glitch39 < 30)
            {
                glitch39 += amountToAdd;
            }
            else
            {
                glitch39 = 30;
            }

            if (glitch40 < 33)
            {
                glitch40 += amountToAdd;
            }
            else
            {
                glitch40 = 33;
            }

            if (glitch41 < 37)
            {
                glitch41 += amountToAdd;
            }
            else
            {
                glitch41 = 37;
            }

            if (glitch42 < 40)
            {
                glitch42 += amountToAdd;
            }
            else
            {
                glitch42 = 40;
            }

            if (glitch43 < 42)
            {
                glitch43 += amountToAdd;
            }
            else
            {
                glitch43 = 42;
            }

            if (glitch44 < 45)
            {
                glitch44 += amountToAdd;
            }
            else
            {
                glitch44 = 45;
            }

            if (glitch45 < 47)
            {
                glitch45 += amountToAdd;
            }
            else
            {
                glitch45 = 47;
            }

            // glitch46 to glitch55 form a third run with caps rising from 2 to 28.
            if (glitch46 < 2)
            {
                glitch46 += amountToAdd;
            }
            else
            {
                glitch46 = 2;
            }

            if (glitch47 < 4)
            {
                glitch47 += amountToAdd;
            }
            else
            {
                glitch47 = 4;
            }

            if (glitch48 < 5)
            {
                glitch48 += amountToAdd;
            }
            else
            {
                glitch48 = 5;
            }

            if (glitch49 < 7)
            {
                glitch49 += amountToAdd;
            }
            else
            {
                glitch49 = 7;
            }

            if (glitch50 < 9)
            {
                glitch50 += amountToAdd;
            }
            else
            {
                glitch50 = 9;
            }

            if (glitch51 < 11)
            {
                glitch51 += amountToAdd;
            }
            else
            {
                glitch51 = 11;
            }

            if (glitch52 < 14)
            {
                glitch52 += amountToAdd;
            }
            else
            {
                glitch52 = 14;
            }

            if (glitch53 < 19)
            {
                glitch53 += amountToAdd;
            }
            else
            {
                glitch53 = 19;
            }

            if (glitch54 < 24)
            {
                glitch54 += amountToAdd;
            }
            else
            {
                glitch54 = 24;
            }

            if (glitch55 < 28)
            {
                glitch55 += amountToAdd;
            }
            else
            {
                glitch55 = 28;
            }


        }


        /// <summary>
        /// Updates each horizontal movable tile, then reverses it when its bounding rectangle
        /// overlaps any reaction block. The reversal negates the enum's integer value, so it relies
        /// on FaceDirection's two directions being numeric opposites. Each overlapping block flips
        /// the tile once, so overlapping two blocks in the same call leaves its direction
        /// unchanged.
        /// </summary>
        private void UpdateMovableTiles(GameTime gameTime)
        {
            for (int i = 0; i < movableTiles.Count; i++)
            {
                movableTiles[i].Update(gameTime);
                for (int j = 0; j < reactionBlocks.Count; j++)
                {
                    if (movableTiles[i].BoundingRectangle.Intersects(reactionBlocks[j].BoundingRectangle))
                    {
                        movableTiles[i].Direction = (FaceDirection)(-(int)movableTiles[i].Direction);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same update-then-reverse pass for the separate movableRightTiles list, checked
        /// against the same reactionBlocks.
        /// </summary>
        private void UpdateMovableRightTile(GameTime gameTime)
        {
            for (int i = 0; i < movableRightTiles.Count; i++)
            {
                movableRightTiles[i].Update(gameTime);
                for (int j = 0; j < reactionBlocks.Count; j++)
                {
                    if (movableRightTiles[i].BoundingRectangle.Intersects(reactionBlocks[j].BoundingRectangle))
                    {
                        movableRightTiles[i].Direction = (FaceDirection)(-(int)movableRightTiles[i].Direction);
                    }
                }
            }
        }

        /// <summary>
        /// Vertical movable tiles are only updated; no reaction block check is made for them here.
        /// </summary>
        private void UpdateMovableVerticalTiles(GameTime gameTime)
        {
            for (int i = 0; i < movableVerticalTiles.Count; i++)
            {
                movableVerticalTiles[i].Update(gameTime);
            }
        }

        /// <summary>
        /// Falling tiles are removed once their top edge reaches the level's bottom, Height rows
        /// times Tile.Height pixels. RemoveAt(i--) steps the index back so the tile that slides
        /// into slot i is not skipped: removing index 2 of 5 makes the old index 3 the next one
        /// visited.
        /// </summary>
        private void UpdateFallingTiles(GameTime gameTime)
        {
            for (int i = 0; i < fallingTiles.Count; i++)
            {
                fallingTiles[i].Update(gameTime);

                if (fallingTiles[i].BoundingRectangle.Top >= Height * Tile.Height)
                {
                    this.fallingTiles.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// Applies the same bottom-edge removal, with the same index step-back, to the large
        /// falling tiles.
        /// </summary>
        private void UpdateFallingTilesLarge(GameTime gameTime)
        {
            for (int i = 0; i < fallingTilesLarge.Count; i++)
            {
                fallingTilesLarge[i].Update(gameTime);

                if (fallingTilesLarge[i].BoundingRectangle.Top >= Height * Tile.Height)
                {
                    this.fallingTilesLarge.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// While the player is on a left travelator, the tile's Velocity is subtracted from the
        /// player's position, which moves them left for a positive X. The offset is applied once
        /// per call and is not scaled by gameTime here.
        /// </summary>
        private void UpdateTravelatorLeftTiles(GameTime gameTime)
        {
            for (int i = 0; i < travelatorLeftTiles.Count; i++)
            {
                travelatorLeftTiles[i].Update(gameTime);
                if (travelatorLeftTiles[i].PlayerIsOn)
                {
                    player.Position -= travelatorLeftTiles[i].Velocity;
                }
            }
        }
        /// <summary>
        /// The left end piece of a left travelator tapers its pull as the player moves in from the
        /// tile's right edge, unless canFallOff is set. When the player's right edge is at or
        /// beyond the tile's right edge, or canFallOff is true, the full Velocity, both components,
        /// is subtracted.
        /// </summary>
        private void UpdateTravelatorLeftEndLeftTiles(GameTime gameTime)
        {
            for (int i = 0; i < travelatorLeftEndLeftTiles.Count; i++)
            {
                travelatorLeftEndLeftTiles[i].Update(gameTime);
                if (travelatorLeftEndLeftTiles[i].PlayerIsOn)
                {
                    float distanceToEnd = travelatorLeftEndLeftTiles[i].BoundingRectangle.Right - player.BoundingRectangle.Right;
                    if (distanceToEnd > 0 && !travelatorLeftEndLeftTiles[i].canFallOff)
                    {
                        // Only X moves in this branch. With Velocity.X 3, a distance of 20 gives 3
                        // - 2 = 1; a distance of 25 gives 0.5, which is kept; 26 gives 0.4, which
                        // drops to 0. Larger distances go negative and also become 0, so the
                        // player is never pushed back.
                        float val = travelatorLeftEndLeftTiles[i].Velocity.X - distanceToEnd / 10;

                        if (val < 0.5f)
                        {
                            val = 0;
                        }


                        player.Position -= new Vector2(val, 0);
                    }
                    else
                    {
                        player.Position -= travelatorLeftEndLeftTiles[i].Velocity;
                    }
                }
            }
        }
        /// <summary>
        /// The right end piece of a left travelator applies the full pull with no tapering.
        /// </summary>
        private void UpdateTravelatorLeftEndRightTiles(GameTime gameTime)
        {
            for (int i = 0; i < travelatorLeftEndRightTiles.Count; i++)
            {
                travelatorLeftEndRightTiles[i].Update(gameTime);
                if (travelatorLeftEndRightTiles[i].PlayerIsOn)
                {
                    player.Position -= travelatorLeftEndRightTiles[i].Velocity;
                }
            }
        }

        /// <summary>
        /// Right travelators add Velocity to the player's position, moving them right for a
        /// positive X, once per call.
        /// </summary>
        private void UpdateTravelatorRightTiles(GameTime gameTime)
        {
            for (int i = 0; i < travelatorRightTiles.Count; i++)
            {
                travelatorRightTiles[i].Update(gameTime);
                if (travelatorRightTiles[i].PlayerIsOn)
                {
                    player.Position += travelatorRightTiles[i].Velocity;
                }
            }
        }
        /// <summary>
        /// Mirrors the left-end taper for right travelators. Distance is the player's left edge
        /// minus the tile's left edge, so the pull weakens as the player moves further into the end
        /// piece.
        /// </summary>
        private void UpdateTravelatorRightEndRightTiles(GameTime gameTime)
        {
            for (int i = 0; i < travelatorRightEndRightTiles.Count; i++)
            {
                travelatorRightEndRightTiles[i].Update(gameTime);
                if (travelatorRightEndRightTiles[i].PlayerIsOn)
                {
                    float distanceToEnd = player.BoundingRectangle.Left - travelatorRightEndRightTiles[i].BoundingRectangle.Left;
                    if (distanceToEnd > 0 && !travelatorRightEndRightTiles[i].canFallOff)
                    {
                        // With Velocity.X 3, a distance of 10 gives 3 - 1 = 2 pixels of push to
                        // the right, and any result under 0.5 becomes 0.
                        float val = travelatorRightEndRightTiles[i].Velocity.X - distanceToEnd / 10;

                        if (val < 0.5f)
                        {
                            val = 0;
                        }

                        player.Position += new Vector2(val, 0);
                    }
                    else
                    {
                        player.Position += travelatorRightEndRightTiles[i].Velocity;
                    }
                }
            }
        }
        /// <summary>
        /// The left end piece of a right travelator applies the full pull with no tapering.
        /// </summary>
        private void UpdateTravelatorRightEndLeftTiles(GameTime gameTime)
        {
            for (int i = 0; i < travelatorRightEndLeftTiles.Count; i++)
            {
                travelatorRightEndLeftTiles[i].Update(gameTime);
                if (travelatorRightEndLeftTiles[i].PlayerIsOn)
                {
                    player.Position += travelatorRightEndLeftTiles[i].Velocity;
                }
            }
        }

        /// <summary>
        /// Updates each small falling spike. If a spike's kill rectangle overlaps the player while
        /// isAlive is true, the player is killed and an explosion is placed on them.
        /// </summary>
        private void UpdateFallSpike(GameTime gameTime)
        {
            for (int i = 0; i < fallspikes.Count; i++)
            {
                fallspikes[i].Update(gameTime);
                if (fallspikes[i].KillRectangle.Intersects(this.Player.BoundingRectangle) && this.Player.isAlive)
                {
                    // Any secrets found?
                    if (!SaveComponent.starringContest)
                    {
                        // This block runs only on a spike death while starringContest is false.
                        // The achievement unlock is sent only when signed in, but the flag and
                        // needToSaveAchievements are set either way.
                        if (screenManager.helper.signedIn)
                        {
                            screenManager.helper.UnlockAchievement("YOUR_STARING_CONTEST_ACHIEVEMENT_ID");
                        }
                        // Analytics failures are swallowed by the empty catch, so they cannot
                        // interrupt the kill handling that follows.
                        try
                        {
                            if (screenManager.helper.tracker != null)
                            {
                                screenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder().SetCategory("EVENT").SetAction("ACHIEVEMENT").SetLabel("Staring Contest").Build());
                            }
                        }
                        catch
                        {
                        }
                        SaveComponent.starringContest = true;
                        needToSaveAchievements = true;
                    }
                    // The player is killed before the explosion is placed at the player's
                    // bounding-box center. That point is shifted 2 pixels left and converted with
                    // ConvertUnits.ToSimUnits.
                    this.OnPlayerKilled(Vector2.Zero, 8);
                    explosion.Activate(new Vector2(ConvertUnits.ToSimUnits(player.BoundingRectangle.Center.X - 2), ConvertUnits.ToSimUnits(player.BoundingRectangle.Center.Y)), 0.25f, 0.00135f, 0.00135f);
                    // bloodLevel rises by one per kill on this spike, up to 1 for this kind.
                    if (fallspikes[i].bloodLevel < 1)
                    {
                        fallspikes[i].bloodLevel++;
                    }
                }
            }
        }
        /// <summary>
        /// Long spikes get the same update and kill handling, plus a sound and camera-shake
        /// reaction.
        /// </summary>
        private void UpdateFallSpikeLongs(GameTime gameTime)
        {
            for (int i = 0; i < fallSpikeLongs.Count; i++)
            {
                fallSpikeLongs[i].Update(gameTime);
                // This test reads the first long spike in the list. When both its flags are set,
                // the large thwomp sound plays and the shake amount is set to 9, either starting a
                // shake or, if one is running, adding 250 ms to camShakeTimer. Clearing
                // faultySound makes this fire at most once per call, even though the loop visits
                // every spike.
                if (fallSpikeLongs[0].isFaulty && fallSpikeLongs[0].faultySound)
                {
                    AudioManagerClass.ThwompLargeSound();
                    if (!shakeCam)
                    {
                        shakeCam = true;
                        shakeAmount = 9;
                    }
                    else
                    {
                        camShakeTimer += TimeSpan.FromMilliseconds(250);
                        shakeAmount = 9;
                    }
                    fallSpikeLongs[0].faultySound = false;
                }

                if (fallSpikeLongs[i].KillRectangle.Intersects(this.Player.BoundingRectangle) &&
                    this.Player.isAlive)
                {
                    // Any secrets found?
                    if (!SaveComponent.starringContest)
                    {
                        if (screenManager.helper.signedIn)
                        {
                            screenManager.helper.UnlockAchievement("YOUR_STARING_CONTEST_ACHIEVEMENT_ID");
                        }
                        try
                        {
                            if (screenManager.helper.tracker != null)
                            {
                                screenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder().SetCategory("EVENT").SetAction("ACHIEVEMENT").SetLabel("Staring Contest").Build());
                            }
                        }
                        catch
                        {
                        }
                        SaveComponent.starringContest = true;
                        needToSaveAchievements = true;
                    }
                    this.OnPlayerKilled(Vector2.Zero, 8);
                    explosion.Activate(new Vector2(ConvertUnits.ToSimUnits(player.BoundingRectangle.Center.X - 2), ConvertUnits.ToSimUnits(player.BoundingRectangle.Center.Y)), 0.25f, 0.00135f, 0.00135f);
                    // Long spikes hold up to 2 blood levels, one more than small spikes.
                    if (fallSpikeLongs[i].bloodLevel < 2)
                    {
                        fallSpikeLongs[i].bloodLevel++;
                    }
                }
            }
        }

        /// <summary>
        /// Medium spikes use the same kill, achievement and explosion handling, with bloodLevel
        /// capped at 2 and no sound or shake.
        /// </summary>
        private void UpdateFallSpikeMeds(GameTime gameTime)
        {
            for (int i = 0; i < fallSpikeMeds.Count; i++)
            {
                fallSpikeMeds[i].Update(gameTime);
                if (fallSpikeMeds[i].KillRectangle.Intersects(this.Player.BoundingRectangle) &&
                    this.Player.isAlive)
                {
                    // Any secrets found?
                    if (!SaveComponent.starringContest)
                    {
                        if (screenManager.helper.signedIn)
                        {
                            screenManager.helper.UnlockAchievement("YOUR_STARING_CONTEST_ACHIEVEMENT_ID");
                        }
                        try
                        {
                            if (screenManager.helper.tracker != null)
                            {
                                screenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder().SetCategory("EVENT").SetAction("ACHIEVEMENT").SetLabel("Staring Contest").Build());
                            }
                        }
                        catch
                        {
                        }
                        SaveComponent.starringContest = true;
                        needToSaveAchievements = true;
                    }
                    this.OnPlayerKilled(Vector2.Zero, 8);
                    explosion.Activate(new Vector2(ConvertUnits.ToSimUnits(player.BoundingRectangle.Center.X - 2), ConvertUnits.ToSimUnits(player.BoundingRectangle.Center.Y)), 0.25f, 0.00135f, 0.00135f);
                    if (fallSpikeMeds[i].bloodLevel < 2)
                    {
                        fallSpikeMeds[i].bloodLevel++;
                    }
                }
            }
        }
    }
}
