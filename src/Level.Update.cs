/*
 * Builds cannon and camera objects from level cells, answers tile-grid queries, releases level
 * content and runs the level's per-frame world update. Each loader turns its cell into a passable
 * blank tile and adds a positioned object to a level list; the Update* calls made from Update
 * later drive those lists. While SaveComponent.sleep is set, Update holds the world still until a
 * short countdown ends, then kills the player with a shockwave and a camera shake. Otherwise it
 * runs effects and the camera, then one of three branches: dead player (blood bursts from body
 * stumps), exit reached (completion countdown) or normal play (ramp flags, player input, moving
 * tiles). Hazards and enemies update whenever the exit has not been reached, whether the player is
 * alive or dead.
 */
using System;
using System.Timers;
using Android;
using Android.OS;
using Android.App;
using Android.Util;
using Android.Text;
using Android.Runtime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Renderers;

namespace OCD
{
	/// <summary>
	/// A uniform grid of tiles with collections of gems and enemies.
	/// The level owns the player and controls the game's win and lose
	/// conditions as well as scoring.
	/// </summary>
	partial class Level : IDisposable
	{
        /// <summary>
        /// Places a downward cannon object in the cell and leaves the cell itself as a passable
        /// blank tile, so the cannon never blocks movement through its cell.
        /// </summary>
        Tile LoadCannonDownTile(int x, int y)
        {
            // A downward cannon is anchored at the bottom centre of its cell. A cell at (2, 1)
            // gives (160, 96).
            Vector2 bottomCenter = GetBounds(x, y).GetBottomCenter();
            // The cannon is kept in cannonDowns, which UpdateCannonDownTiles drives each frame
            // from Update.
            cannonDowns.Add(new CannonDown(this, bottomCenter));

            // A passable blank tile means collision for this cell comes only from the cannon
            // object, never from the tile grid that GetCollision reads.
            return new Tile(TileCollision.Passable, BlankTile);
        }

        /// <summary>
        /// Same pattern as the downward cannon: the object is anchored at the cell's bottom centre,
        /// stored in cannonRights and updated by UpdateCannonRightTiles.
        /// </summary>
        Tile LoadCannonRightTile(int x, int y)
        {
            // Anchored at the bottom centre, exactly as the downward cannon is, not at the middle
            // of the cell.
            Vector2 bottomCenter = GetBounds(x, y).GetBottomCenter();
            cannonRights.Add(new CannonRight(this, bottomCenter));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        /// <summary>
        /// Unlike the fixed cannons, the rotating cannon is anchored at the cell's centre point,
        /// not its bottom edge.
        /// </summary>
        Tile LoadRotatingCannonTile(int x, int y)
        {
            // Rectangle.Center holds integer coordinates (X + Width / 2, Y + Height / 2), so for
            // an odd tile size the anchor is rounded down by half a pixel.
            Point centerBasterd = GetBounds(x, y).Center;
            // The Point is copied into a Vector2 because the cannon constructor takes a Vector2
            // position.
            rotatingCannons.Add(new RotatingCannon(this, new Vector2(centerBasterd.X, centerBasterd.Y)));

            return new Tile(TileCollision.Passable, BlankTile);
        }

        /// <summary>
        /// Places a camera object at the cell centre; type is passed through unchanged to the CCTV
        /// constructor, which decides what it means.
        /// </summary>
        Tile LoadCCTVTile(int x, int y, int type)
        {
            Point centerBasterd = GetBounds(x, y).Center;
            // Stored in cctvs, which UpdateCCTV drives in both the exit-reached branch and the
            // normal hazard pass of Update.
            cctvs.Add(new CCTV(this, new Vector2(centerBasterd.X, centerBasterd.Y), type));
            
            // The cell itself stays passable, so only the CCTV object has any effect in play.
            return new Tile(TileCollision.Passable, BlankTile);
        }
        
		#region IDisposable

                /// <summary>
        /// Unloads the level content.
        /// </summary>
        public void Dispose()
		{
            // Each of these lists is iterated without a null check, so they must already exist
            // (even if empty) before Dispose is called, or foreach throws.
            foreach (CeilingLight ceilingLight in ceilingLights) ceilingLight.Dispose();
            foreach (HangingChain hangingChain in hangingChains) hangingChain.Dispose();
            foreach (FallingTile fallingTile in fallingTiles) fallingTile.Dispose();

            {
                // Every cell of the 2-D grid is disposed, including the blank passable tiles the
                // loaders above return.
                foreach (Tile tile in tiles)
                    tile.Dispose();
            }
            // The wall frames are null-checked because a level may have none; the lists above get
            // no such check.
            if (wallFrameRight != null)
                wallFrameRight.Dispose();
            if (wallFrameLeft != null)
                wallFrameLeft.Dispose();
        }

        #endregion

        #region Bounds and collision

        /// <summary>
        /// Gets the collision mode of the tile at a particular location.
        /// This method handles tiles outside of the levels boundries by making it
        /// impossible to escape past the left or right edges, but allowing things
        /// to jump beyond the top of the level and fall off the bottom.
        /// </summary>
        public TileCollision GetCollision(int x, int y)
        {
            // Prevent escaping past the level ends.
            if (x < 0 || x >= Width)
                return TileCollision.Impassable;
            // Allow jumping past the level top and falling through the bottom.
            if (y < 0 || y >= Height)
                return TileCollision.Passable;

            // Both indices are inside the grid by this point, because every out-of-range x or y
            // has already returned above, so this lookup cannot throw.
            return tiles[x, y].Collision;
        }

        /// <summary>
        /// Gets the bounding rectangle of a tile in world space.
        /// </summary>        
        public Rectangle GetBounds(int x, int y)
        {
            // Cells are packed edge to edge from the world origin, so cell (3, 0) starts at x = 3
            // * Tile.Width, y = 0 and is one tile wide and high.
            return new Rectangle(x * Tile.Width, y * Tile.Height, Tile.Width, Tile.Height);
        }

        /// <summary>
        /// Width of level measured in tiles.
        /// </summary>
        public int Width
        {
            // The grid is indexed [x, y], so dimension 0 counts columns.
            get { return tiles.GetLength(0); }
        }

        /// <summary>
        /// Height of the level measured in tiles.
        /// </summary>
        public int Height
        {
            // Dimension 1 counts rows, matching the y index used in GetCollision and GetBounds.
            get { return tiles.GetLength(1); }
        }
        #endregion

        #region Update

        /// <summary>
        /// Updates all objects in the world, performs collision between them,
        /// and handles the player's death and the level exit.
        /// </summary>
        public void Update(GameTime gameTime, KeyboardState keyboardState, TouchCollection touchState, AccelerometerState accelState, DisplayOrientation orientation)
        {
            // The death caption slides in only after the player has been dead for 0.6 s;
            // deathTimer grows only in the dead branch below, so it stays put while alive.
            if (deathTimer >= TimeSpan.FromSeconds(.6f))
            {
                // The offset grows 38 per frame, so from 0 it reaches 380 in ten frames.
                if (deceasedTextDistance < 380)
                {
                    deceasedTextDistance += 38;
                }
                else
                {
                    // Clamps to exactly 380 once reached, and also pins any larger starting value
                    // back to 380.
                    deceasedTextDistance = 380;
                }
            }

            // Mirrors the player's alive state into SaveComponent every frame, including frames
            // spent in the sleep branch.
            SaveComponent.isAlive = player.isAlive;

            // These static touch flags are cleared at the start of every frame, so a touch seen
            // last frame is not reused; they stay false on frames where Player.Update is not
            // called.
            Player.isTouchingLeftRect = false;
            Player.isTouchingRightRect = false;
            Player.isTouchingJump = false;

            // When sleep is set, everything in this block is skipped and only the countdown in the
            // else branch runs, so the world stays frozen for that time.
            if (!SaveComponent.sleep)
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                coinBlingEffect.Update(elapsed);
                bloodParticles.Update(elapsed);

			    // Shockwave distortion: displacement rises by .001 per frame for the first 0.25 s,
			    // then falls by .001 per frame, and never drops below .00075.
			    if (shockWaveActive)
			    {
				    shockWavelapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
				    // The change is per frame, not per second; at 60 updates per second the rise
				    // lasts about 15 frames, adding about .015.
				    if (shockWavelapsed <= 0.25f)
				    {
					    screenManager.crtEffect.displacement += .001f;
				    }
				    else
				    {
					    screenManager.crtEffect.displacement -= .001f;

                        if (screenManager.crtEffect.displacement <= .00075)
                        {
                            screenManager.crtEffect.displacement = .00075f;
                        }
				    }

                    // After 1.5 s the effect ends and displacement goes back to its resting value
                    // of .00075, whatever it had reached.
                    if (shockWavelapsed >= 1.5f)
				    {
					    shockWaveActive = false;
                        shockWavelapsed = 0;
					    screenManager.crtEffect.displacement = .00075f;
				    }
                }

                // Blood particles are tested for collision only while the player is dead; sparks
                // and light sparks below are tested every unfrozen frame.
                if (!player.isAlive)
                {
                    foreach (var emitter in bloodParticles.Emitters)
                    {
                        // Collision runs only for emitters with the matching name and at least one
                        // live particle, so idle emitters cost nothing.
                        if (emitter.Name == "Blood" && emitter.ActiveParticlesCount > 0)
                            PerformParticleCollision(emitter);
                    }
                }

                foreach (var emitter in coinBlingEffect.Emitters)
			    {
				    if (emitter.Name == "Sparks" && emitter.ActiveParticlesCount > 0)
                        PerformParticleCollision(emitter);
                }
                
                foreach (var emitter in lightSparks.Emitters)
                {
                    if (emitter.Name == "LightSparks" && emitter.ActiveParticlesCount > 0)
                        PerformParticleCollision(emitter);
                }

                // Level index 70 gets a constant shake: Random.Next excludes its upper bound, so
                // each offset is picked from -2 to 1 every frame.
                if (levelIndex == 70)
                {
                    // This also sets shakeAmount to 2 for the shakeCam block just below, so on
                    // this level any timed shake uses amplitude 2 instead of the amount it was
                    // started with.
                    shakeAmount = 2;
                    camShakeX = randomCam.Next(-shakeAmount, shakeAmount);
                    camShakeY = randomCam.Next(-shakeAmount, shakeAmount);
                }

                // A timed shake re-randomises the offsets every frame until camShakeTimer runs
                // out.
                if (shakeCam)
                {
                    camShakeX = randomCam.Next(-shakeAmount, shakeAmount);
                    camShakeY = randomCam.Next(-shakeAmount, shakeAmount);

                    camShakeTimer -= gameTime.ElapsedGameTime;
                    if (camShakeTimer <= TimeSpan.Zero)
                    {
                        // The timer is put back to 250 ms as the default length for the next
                        // shake; the sleep branch sets 500 ms when it starts one.
                        camShakeTimer = TimeSpan.FromMilliseconds(250);

                        shakeCam = false;
                        camShakeX = 0;
                        camShakeY = 0;
                    }
                }

                // The camera scrolls before the transform is built, so this frame's transform uses
                // the camera position from this frame.
                ScrollCamera(false);

                // Translates the world by the negated camera position plus the shake offset;
                // Player.Update receives this matrix below.
                cameraTransform = Matrix.CreateTranslation(-cameraPositionXAxis + camShakeX, -cameraPositionYAxis + camShakeY, 0);

                // Player particles advance every unfrozen frame, whatever the player's state.
                Player.UpdateParticles(gameTime);   
                if (!Player.IsAlive)
			    {
                    // deathTimer grows only while the player is dead and the world is not frozen;
                    // the caption slide and the stump bursts both key off it.
                    deathTimer += gameTime.ElapsedGameTime;

                    // The centre burst keeps firing while fewer than 100 blood particles are
                    // alive, keeping a steady spray going after death.
                    if (bloodParticles.ActiveParticlesCount < 100)
                    {                        
                        Vector3 basterdPosition = new Vector3(player.BoundingRectangle.Center.X, player.BoundingRectangle.Center.Y, 0);
                        bloodParticles.Trigger(ref basterdPosition);
                    }

                    // Each deathType has its own set of stumps, burst points and particle caps,
                    // and all of them wait until 0.25 s after death. A stump fires only when its
                    // squirt flag is set and its running count is under its cap; the flag is then
                    // cleared, so each time the flag is set gives one burst.
                    if (player.deathType == 0 && deathTimer >= TimeSpan.FromSeconds(.25))
			        {
                        if (stump1BloodCount < 25 && player.stump1BloodSquirt)
                        {
                            // b records the live count before the trigger, so the count added
                            // below is the net number of particles this burst added.
                            int b = bloodParticles.ActiveParticlesCount;
                            // The burst point is found in simulation units from the body's
                            // position, its rotation plus about π/2, and a pixel distance
                            // converted with ToSimUnits; the result is converted back to display
                            // units for the emitter.
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.torsoTop.Position, player.torsoTop.Rotation + 1.5708f, ConvertUnits.ToSimUnits(-4))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            // For example, 40 live particles before and 52 after adds 12; once the
                            // total reaches the cap of 25, no more bursts fire from this stump.
                            stump1BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump1BloodSquirt = false;
                        }

                        if (stump2BloodCount < 25 && player.stump2BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.torsoBottom.Position, player.torsoBottom.Rotation + 1.5708f, ConvertUnits.ToSimUnits(7))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump2BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump2BloodSquirt = false;
                        }
			        }

			        // This death type has four stumps; its bursts come straight from body
			        // positions, with no rotated offset.
			        if (player.deathType == 1 && deathTimer >= TimeSpan.FromSeconds(.25))
			        {
				        if (stump1BloodCount < 10 && player.stump1BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            // Fired at the body's position itself, not at a point offset from it.
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(player.torsoBottom.Position), 0);
                            bloodParticles.Trigger(ref basterdPosition);
                            stump1BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump1BloodSquirt = false;
                        }

                        if (stump2BloodCount < 15 && player.stump2BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(player.torsoTop.Position), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump2BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump2BloodSquirt = false;
                        }

                        if (stump3BloodCount < 10 && player.stump3BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(player.torsoBottomBack.Position), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump3BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump3BloodSquirt = false;
                        }

                        if (stump4BloodCount < 15 && player.stump4BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(player.torsoTopBack.Position), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump4BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump4BloodSquirt = false;
                        }
			        }

			        // Caps here are 35 and 15; the first stump is offset from the left arm.
			        if (player.deathType == 2 && deathTimer >= TimeSpan.FromSeconds(.25))
			        {
				        if (stump1BloodCount < 35 && player.stump1BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.leftArmTop.Position, player.leftArmTop.Rotation + 1.5708f, ConvertUnits.ToSimUnits(-10f))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump1BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump1BloodSquirt = false;
                        }

                        if (stump2BloodCount < 15 && player.stump2BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.torsoTop.Position, player.torsoTop.Rotation + 1.5708f, ConvertUnits.ToSimUnits(-7))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump2BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump2BloodSquirt = false;
                        }
			        }

			        // Same caps as the type above; the first stump is offset from the left leg
			        // instead.
			        if (player.deathType == 3 && deathTimer >= TimeSpan.FromSeconds(.25))
			        {
				        if (stump1BloodCount < 35 && player.stump1BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.leftLegTop.Position, player.leftLegTop.Rotation + 1.5708f, ConvertUnits.ToSimUnits(-12))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump1BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump1BloodSquirt = false;
                        }

				        if (stump2BloodCount < 15 && player.stump2BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.torsoBottom.Position, player.torsoBottom.Rotation + 1.5708f, ConvertUnits.ToSimUnits(7))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump2BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump2BloodSquirt = false;
                        }
			        }

			        // The first stump fires from the neck stump body's own position, with no
			        // offset.
			        if (player.deathType == 4 && deathTimer >= TimeSpan.FromSeconds(.25))
			        {
				        if (stump1BloodCount < 35 && player.stump1BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(player.neckStump.Position), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump1BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump1BloodSquirt = false;
                        }

                        if (stump2BloodCount < 15 && player.stump2BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.torsoTop.Position, player.torsoTop.Rotation + 1.5708f, ConvertUnits.ToSimUnits(-8))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump2BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump2BloodSquirt = false;
                        }
			        }

			        // Both stumps here share a cap of 25.
			        if (player.deathType == 5 && deathTimer >= TimeSpan.FromSeconds(.25))
			        {
				        if (stump1BloodCount < 25 && player.stump1BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.shortTorso.Position, player.shortTorso.Rotation + 1.5708f, ConvertUnits.ToSimUnits(-4))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump1BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump1BloodSquirt = false;
                        }

                        if (stump2BloodCount < 25 && player.stump2BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.torsoBottom.Position, player.torsoBottom.Rotation + 1.5708f, ConvertUnits.ToSimUnits(7))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump2BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump2BloodSquirt = false;
                        }
			        }

                    // Only one stump fires for this type, with the highest cap, 50.
                    if (player.deathType == 6 && deathTimer >= TimeSpan.FromSeconds(.25))
			        {
                        if (stump1BloodCount < 50 && player.stump1BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.shortTorso.Position, player.shortTorso.Rotation + 1.5708f, ConvertUnits.ToSimUnits(-4))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump1BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump1BloodSquirt = false;
                        }
			        }

			        // Both leg stumps use the same offset distance of 13, converted to simulation
			        // units.
			        if (player.deathType == 7 && deathTimer >= TimeSpan.FromSeconds(.25))
			        {
                        if (stump1BloodCount < 25 && player.stump1BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.leftLegTop.Position, player.leftLegTop.Rotation + 1.5708f, ConvertUnits.ToSimUnits(13))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump1BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump1BloodSquirt = false;
                        }
				        if (stump2BloodCount < 25 && player.stump2BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.rightLegTop.Position, player.rightLegTop.Rotation + 1.5708f, ConvertUnits.ToSimUnits(13))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump2BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump2BloodSquirt = false;
                        }
			        }

			        // Four stumps, one on each limb, with caps alternating between 10 and 15.
			        if (player.deathType == 8 && deathTimer >= TimeSpan.FromSeconds(.25))
			        {
                        if (stump1BloodCount < 10 && player.stump1BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.rightLegTop.Position, player.rightLegTop.Rotation + 1.5708f, ConvertUnits.ToSimUnits(13))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump1BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump1BloodSquirt = false;
                        }
				        if (stump2BloodCount < 15 && player.stump2BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.leftArmTop.Position, player.leftArmTop.Rotation + 1.5708f, ConvertUnits.ToSimUnits(-10))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump2BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump2BloodSquirt = false;
                        }
				        if (stump3BloodCount < 10 && player.stump3BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.rightArmTop.Position, player.rightArmTop.Rotation + 1.5708f, ConvertUnits.ToSimUnits(-10))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump3BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump3BloodSquirt = false;
                        }
				        if (stump4BloodCount < 15 && player.stump4BloodSquirt)
                        {
                            int b = bloodParticles.ActiveParticlesCount;
                            Vector3 basterdPosition = new Vector3(ConvertUnits.ToDisplayUnits(RotatedPosition(player.leftLegTop.Position, player.leftLegTop.Rotation + 1.5708f, ConvertUnits.ToSimUnits(13))), 0);
                            bloodParticles.Trigger(ref basterdPosition);

                            stump4BloodCount += bloodParticles.ActiveParticlesCount - b;
                            player.stump4BloodSquirt = false;
                        }
			        }
                }

		        else if (ReachedExit)
		        {
                    // The player's gameplay body is disabled once the exit is reached, so it no
                    // longer takes part in the physics step; the check avoids setting it again
                    // every frame.
                    if (player.gameplayBody.Enabled) player.gameplayBody.Enabled = false;
			        // completedTimer counts down only in this branch and is not clamped here, so
			        // it can go below zero.
			        completedTimer -= gameTime.ElapsedGameTime;

                    // Only these decorative and block updates keep running at the exit; the
                    // player, moving tiles and the hazard pass below are all skipped.
                    UpdateBounceBlock(gameTime);
                    UpdateBounceHighBlock(gameTime);
                    UpdateCeilingLights(gameTime, elapsed);
                    UpdateCCTV(gameTime);
                }
                else
                {
                    // All ramp-related flags are cleared first, then set again from this frame's
                    // overlaps, so leaving a box clears its flag on the very next frame.
                    player.ignoreXCollision = false;
                    player.isOnRamp = false;
                    player.isOnLeadin = false;
                    player.isOnLeadoutLeft = false;
                    player.isOnLeadoutRight = false;

                    // The loops set flags only and never clear them, so overlapping any one box is
                    // enough.
                    for (int i = 0; i < LeadInCollisionBoxes.Count; i++)
                    {
                        if (LeadInCollisionBoxes[i].Intersects(player.BoundingRectangle))
                        {
                            player.isOnLeadin = true;
                        }
                    }

                    for (int i = 0; i < RampCollisionBoxes.Count; i++)
                    {
                        if (RampCollisionBoxes[i].Intersects(player.BoundingRectangle))
                        {
                            player.isOnRamp = true;
                        }
                    }

                    // Any overlap with a left lead-out box turns off horizontal collision, but the
                    // lead-out flag is set only once the player's centre is more than 10 px inside
                    // the box's left edge.
                    for (int i = 0; i < LeadOutLeftCollisionBoxes.Count; i++)
                    {
                        if (LeadOutLeftCollisionBoxes[i].Intersects(player.BoundingRectangle))
                        {
                            player.ignoreXCollision = true;
                            // For example, with the box's left edge at 200 a centre at 205 gives
                            // ignoreXCollision only, while a centre at 215 also sets
                            // isOnLeadoutLeft.
                            if (player.BoundingRectangle.Center.X > LeadOutLeftCollisionBoxes[i].Left + 10)
                                player.isOnLeadoutLeft = true;
                        }
                    }

                    for (int i = 0; i < LeadOutRightCollisionBoxes.Count; i++)
                    {
                        if (LeadOutRightCollisionBoxes[i].Intersects(player.BoundingRectangle))
                        {
                            player.ignoreXCollision = true;
                            // Mirror of the left case: the centre must be more than 10 px inside
                            // the box's right edge.
                            if (player.BoundingRectangle.Center.X < LeadOutRightCollisionBoxes[i].Right - 10)
                                player.isOnLeadoutRight = true;
                        }
                    }

                    // Player.Update runs after the ramp flags are set, so it sees this frame's
                    // values, and it gets the camera transform built above.
                    Player.Update(gameTime, keyboardState, touchState, accelState, orientation, cameraTransform, screenManager);

                    // Advancing saws, movable tiles and travelators move only in normal play; they
                    // stop once the player dies or reaches the exit.
                    UpdateAdvancingBuzzsaws(gameTime);
                    UpdateAdvancingBuzzsawsUp(gameTime);
                    UpdateAdvancingBuzzsawsRight(gameTime);
                    UpdateMovableTiles(gameTime);
                    UpdateMovableRightTile(gameTime);
                    UpdateTravelatorLeftTiles(gameTime);
                    UpdateTravelatorLeftEndLeftTiles(gameTime);
                    UpdateTravelatorLeftEndRightTiles(gameTime);
                    UpdateTravelatorRightTiles(gameTime);
                    UpdateTravelatorRightEndRightTiles(gameTime);
                    UpdateTravelatorRightEndLeftTiles(gameTime);
                }

                // Hazards, gems and enemies update whenever the exit has not been reached, so they
                // keep running after the player dies.
                if (!ReachedExit)
                {
                    UpdateRaycastLaserTiles(gameTime);
                    UpdateBuzzsaws(gameTime);
                    UpdateRotatingBuzzsaws(gameTime);
                    UpdateRotatingBuzzsawsLarge(gameTime);
                    UpdateVerticalBuzzsaws(gameTime);
                    UpdateFallSpike(gameTime);
                    UpdateFallSpikeMeds(gameTime);
                    UpdateFallSpikeLongs(gameTime);
                    UpdateFallingTiles(gameTime);
                    UpdateFallingTilesLarge(gameTime);
                    UpdateGems(gameTime);
                    UpdateRetractSpikeTiles(gameTime);
                    UpdateEnemies(gameTime);
                    UpdateChaseEnemies(gameTime);
                    UpdateWallEnemies(gameTime);
                    UpdateSpikes(gameTime);
                    UpdateSpikesRoof(gameTime);
                    UpdateBounceBlock(gameTime);
                    UpdateBounceHighBlock(gameTime);
                    UpdateCannonLeftTiles(gameTime);
                    UpdateCannonUpTiles(gameTime);
                    UpdateCannonDownTiles(gameTime);
                    UpdateCannonRightTiles(gameTime);
                    UpdateRotatingCannonTiles(gameTime);
                    UpdateCCTV(gameTime);
                    UpdateAdvancingSawsBlade(gameTime);
                    UpdateCeilingLights(gameTime, elapsed);
                    UpdateMovableVerticalTiles(gameTime);

			        // While the player is dead, any torso piece whose Y velocity is below -10 gets
			        // a small +Y impulse every frame, which slows that piece's movement in the -Y
			        // direction a little at a time.
			        if (!Player.IsAlive)
			        {
				        if (player.torsoTop.LinearVelocity.Y < -10)
                        {
                            player.torsoTop.ApplyLinearImpulse(new Vector2(0, 0.0005f));
                        }

				        if (player.torsoBottom.LinearVelocity.Y < -10)
                        {
                            player.torsoBottom.ApplyLinearImpulse(new Vector2(0, 0.0005f));
                        }

				        if (player.torsoTopBack.LinearVelocity.Y < -10)
                        {
                            player.torsoTopBack.ApplyLinearImpulse(new Vector2(0, 0.0005f));
                        }

				        if (player.torsoBottomBack.LinearVelocity.Y < -10)
                        {
                            player.torsoBottomBack.ApplyLinearImpulse(new Vector2(0, 0.0005f));
                        }
			        }

			        // GetCollision lets bodies fall past the bottom row, so this check kills the
			        // player once the bounding box's top edge is at or below the bottom of the
			        // grid. It is tested on every frame that holds, dead or alive.
			        if (Player.BoundingRectangle.Top >= Height * Tile.Height)
                        OnPlayerKilled(Vector2.Zero, 0);
                }

                // Laser particles advance on every unfrozen frame, including at the exit.
                UpdateLaserParticles(elapsed);
		    }
            else
            {
                // Frozen frames only count down sleepTime; nothing else in the world moves.
                sleepTime -= gameTime.ElapsedGameTime;
                if (sleepTime <= TimeSpan.Zero)
                {
                    // Resets the countdown to 50 ms for the next freeze before leaving it.
                    sleepTime = TimeSpan.FromMilliseconds(50);

                    shockWaveActive = true;
                    // The shockwave centre is the player's position relative to the camera divided
                    // by 1280 and 768; a player 640 px right of the camera gives 0.5.
                    shockWaveX = (player.Position.X - cameraPositionXAxis) / 1280f;
                    // The vertical centre is placed 50 px above the player's position before it is
                    // scaled.
                    shockWaveY = (player.Position.Y - 50 - cameraPositionYAxis) / 768f;

                    // The player is killed when the freeze ends, so the death path starts on the
                    // next frame.
                    Player.OnKilled(null);

                    // A 500 ms shake with amplitude 10 starts alongside the shockwave; on level 70
                    // the amplitude is then forced to 2 by the code above.
                    shakeCam = true;
                    shakeAmount = 10;
                    camShakeTimer = TimeSpan.FromMilliseconds(500);

                    // Clearing sleep lets the next frame take the normal path again.
                    SaveComponent.sleep = false;
                }
            }
        }

        /// <summary>
        /// Puts every glitch counter (1 to 55) and every flicker brightness (1 to 4) back to 0,
        /// staticHeight to 250 and flashBrightness to 1.
        /// </summary>
        public void ResetGlitch()
        {
            glitch1 = 0;
            glitch2 = 0;
            glitch3 = 0;
            glitch4 = 0;
            glitch5 = 0;
            glitch6 = 0;
            glitch7 = 0;
            glitch8 = 0;
            glitch9 = 0;
            glitch10 = 0;
            glitch11 = 0;
            glitch12 = 0;
            glitch13 = 0;
            glitch14 = 0;
            glitch15 = 0;
            glitch16 = 0;
            glitch17 = 0;
            glitch18 = 0;
            glitch19 = 0;
            glitch20 = 0;
            glitch21 = 0;
            glitch22 = 0;
            glitch23 = 0;
            glitch24 = 0;
            glitch25 = 0;
            glitch26 = 0;
            glitch27 = 0;
            glitch28 = 0;
            glitch29 = 0;
            glitch30 = 0;
            glitch31 = 0;
            glitch32 = 0;
            glitch33 = 0;
            glitch34 = 0;
            glitch35 = 0;
            glitch36 = 0;
            glitch37 = 0;
            glitch38 = 0;
            glitch39 = 0;
            glitch40 = 0;
            glitch41 = 0;
            glitch42 = 0;
            glitch43 = 0;
            glitch44 = 0;
            glitch45 = 0;
            glitch46 = 0;
            glitch47 = 0;
            glitch48 = 0;
            glitch49 = 0;
            glitch50 = 0;
            glitch51 = 0;
            glitch52 = 0;
            glitch53 = 0;
            glitch54 = 0;
            glitch55 = 0;
            flickerBrightness1 = 0;
            flickerBrightness2 = 0;
            flickerBrightness3 = 0;
            flickerBrightness4 = 0;
            // Unlike the other fields, these two reset to nonzero values.
            staticHeight = 250;
            flashBrightness = 1;
        }

        #endregion
	}
}
