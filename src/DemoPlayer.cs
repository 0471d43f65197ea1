/*
 * Simulates and animates a single stickman against one floor rectangle. Update first runs
 * ApplyPhysics, which adds input movement, gravity and a held jump (DoJump), moves the player, and
 * lets HandleCollisions set it onto the floor. Update then picks animations for the shared sprite
 * from boolean state flags plus idle and air timers. The sprite field must be assigned before
 * LoadContent, which builds the animations, bounds and particle effect and then calls Reset; the
 * caller must also set movement and isJumping before each Update, because Update clears movement
 * at the end. Sprinting fires a particle trail that UpdateParticles and DrawParticles advance and
 * render.
 */
using System;
using ProjectMercury;
using ProjectMercury.Renderers;
using ProjectMercury.Emitters;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using OCD;

namespace OCD
{
    class DemoPlayer
    {
        // Animations
        public StickmanAnimation idleAnimation;
        /// <summary>
        /// Non-looping idle variants, chosen at random after five seconds of standing still;
        /// randomIdle values 0, 1 and 2 select idleAnimation1, 2 and 3 in that order.
        /// </summary>
        private StickmanAnimation idleAnimation1;
        private StickmanAnimation idleAnimation2;
        private StickmanAnimation idleAnimation3;
        private StickmanAnimation runTransitionAnimation;
        public StickmanAnimation jumpAscending;
        public StickmanAnimation jumpDescending;
        private StickmanAnimation jumpPeak;
        private StickmanAnimation exitAnimation;
        private StickmanAnimation sprinting;
        public StickmanAnimation spawn;
        private StickmanAnimation landingIdle;
        private StickmanAnimation falling;
        private StickmanAnimation runtoIdle;

        /// <summary>
        /// Keeps the last facing; Draw changes it only when horizontal speed exceeds 0.1, so a
        /// stopped player keeps facing the way it last moved.
        /// </summary>
        public SpriteEffects flip = SpriteEffects.None;
        public StickmanPlayer sprite;


        /// <summary>
        /// Grows only while velocity is exactly zero, and returns to zero as soon as the player
        /// moves.
        /// </summary>
        public TimeSpan idleTime = TimeSpan.Zero;
        /// <summary>
        /// True while a random idle variant plays, so no other variant is chosen and the grounded
        /// fallback in Update does not replace it with the looping idle.
        /// </summary>
        private bool idling = false;

        /// <summary>
        /// While true, Update skips the animation state machine and waits for the sprite to reach
        /// frame 35 before returning to idle.
        /// </summary>
        public bool isSpawning = false;

        /// <summary>
        /// The current position of the player
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        /// <summary>
        /// The only surface HandleCollisions tests against.
        /// </summary>
        ParticleEffect playerEffect;
        Rectangle floor;
        Vector2 position;
        /// <summary>
        /// Bounding-box bottom saved by the previous HandleCollisions call; a landing counts only
        /// if this was at or above the floor top.
        /// </summary>
        float previousBottom;

        /// <summary>
        /// The current velocity of the player
        /// </summary>
        public Vector2 velocity;

        /// <summary>
        /// The gravitational acceleration used to simulate player jump
        /// </summary>
        public float GravityAcceleration = 2500.0f;

        /// <summary>
        /// The acceleration of the particular locatio the player is in. Either the ground or air.
        /// </summary>
        public const float MoveAcceleration = 6600.0f;

        /// <summary>
        /// The maximum run speed allowed
        /// </summary>
        public const float MaxRunSpeed = 520.0f;

        /// <summary>
        /// The deceleration on ground allowed when the player stops moving. This
        /// controls how quickly the player speeds up and slows down when moving.
        /// </summary>
        public const float GroundDragFactor = 0.85f;

        /// <summary>
        /// The deceleration in air allowed when the player stops moving. This
        /// controls how quickly the player speeds up and slows down when moving
        /// in air.
        /// </summary>
        public const float AirDragFactor = 0.85f;

        /// <summary>
        /// The maximum time, in seconds, that the jump button can be held to make
        /// the character jump high. Beyond this time, releasing the jump button no
        /// longer has an effect.
        /// </summary>
        public const float MaxJumpTime = 0.38f;

        /// <summary>
        /// The launch velocity of jump
        /// </summary>
        public const float JumpLaunchVelocity = -5600.0f;

        /// <summary>
        /// The maximum vertical velocity allowed while descending
        /// </summary>
        public const float MaxFallSpeed = 1000.0f;

        /// <summary>
        /// Ascending velocity
        /// </summary>
        public const float JumpControlPower = 0.14f;

        /// <summary>
        /// The maximum vertical velocity allowed while ascending
        /// </summary>
        public const float MaxJumpSpeed = 4800.0f;

        /// <summary>
        /// Gets whether or not the player's feet are on the ground.
        /// </summary>
        public bool isOnGround;

        /// <summary>
        /// Current user movement input.value
        /// </summary>
        public float movement;

        /// <summary>
        /// The action state of the player
        /// </summary>
        // Jumping state
        public bool isJumping = false;
        /// <summary>
        /// isJumping as seen by the previous DoJump call, so a jump from the ground starts only on
        /// the frame the button goes from released to held.
        /// </summary>
        public bool wasJumping;
        /// <summary>
        /// Seconds since the current jump started; zero means no jump in progress. DoJump clears it
        /// on release, and ApplyPhysics clears it whenever vertical position does not change.
        /// </summary>
        public float jumpTime = 0.0f;

        // Speed state checks
        public bool isRunning;
        public bool isWalking;
        public bool isIdle;
        // Airborne state checks
        public bool isAscending;
        public bool isDescending;
        public bool isPeakJump;
        public bool isLanding;
        /// <summary>
        /// Time spent off the ground, cleared on touching it; DoJump uses it to allow a jump in the
        /// first 0.06 s after leaving the floor while falling.
        /// </summary>
        public TimeSpan airTime;

        /// <summary>
        /// Set by OnReachedExit and cleared only by Reset; while true, Update leaves the exit
        /// animation playing.
        /// </summary>
        public bool reachedExit;

        /// <summary>
        /// Constructors the player
        /// </summary>
        /// <param name="floor"></param>
        /// <param name="position"></param>
        public DemoPlayer(Rectangle floor, Vector2 position)
        {
            // Only stores state; nothing can be drawn or updated until LoadContent has built the
            // animations and bounds.
            this.floor = floor;
            this.position = position;
        }


        /// <summary>
        /// The player's velocity
        /// </summary>
        public Vector2 Velocity
        {
            get {return velocity; }
            set{ velocity = value; }
        }

        /// <summary>
        /// Gets whether or not the player is on the ground
        /// </summary>
        public bool IsOnGround
        {
            get { return isOnGround; }
        }

        #region Animation

        public Rectangle BoundingRectangle
        {
            get
            {
                // The sprite frame's top-left is taken as Position minus (50, 100), so Position is
                // the frame's bottom centre. With the bounds from LoadContent (30, 20, 40, 80), a
                // player at (200, 300) gets the rectangle (180, 220, 40, 80), whose bottom is 300.
                // Before LoadContent, localBounds is empty.
                int left = (int)Math.Round(Position.X - 50) + localBounds.X;
                int top = (int)Math.Round(Position.Y - 100) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        Rectangle localBounds;

        Random rand;
        /// <summary>
        /// Index of the idle variant now playing; Update uses it to know which last frame ends that
        /// variant.
        /// </summary>
        int randomIdle;

        /// <summary>
        /// Loads animations that the player will use.
        /// </summary>
        /// <param name="content"></param>
        public void LoadContent(ContentManager content)
        {
            rand = new Random();

            // The fourth argument must stay in step with the FrameIndex thresholds in Update,
            // which wait for the last index, one less than these counts: Idle 31 → 30, Idle2 24 →
            // 23, Idle3 38 → 37, LandingIdle 8 → 7, RunTransition 6 → 5, RunToIdle 3 → 2, JumpPeak
            // 17 → 16, Spawn 36 → 35.
            landingIdle = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666667f, false, 8, 100, 100, "LandingIdle");
            idleAnimation = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666667f, true, 31, 100, 100, "Idle");
            idleAnimation1 = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666667f, false, 31, 100, 100, "Idle1");
            idleAnimation2 = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666667f, false, 24, 100, 100, "Idle2");
            idleAnimation3 = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666667f, false, 38, 100, 100, "Idle3");

            runTransitionAnimation = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.033333335f, false, 6, 100, 100, "RunTransition");
            jumpAscending = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.1f, false, 1, 100, 100, "Ascending");
            jumpDescending = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.1f, false, 1, 100, 100, "Descending");
            runtoIdle = new StickmanAnimation(GlobalAssets.stickManSpriteSheet,  0.033333335f, false, 3, 100, 100, "RunToIdle");
            jumpPeak = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.025f, false, 17, 100, 100, "JumpPeak");
            falling = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.033333335f, false, 10, 100, 100, "Falling");
            exitAnimation = new StickmanAnimation(GlobalAssets.stickManExitSheet, 0.06666667f, false, 20, 120, 160, "Exit");
            sprinting = new StickmanAnimation(GlobalAssets.stickManSpriteSheet,  0.06666667f, true, 16 , 100, 100, "Sprinting");
            spawn = new StickmanAnimation(GlobalAssets.stickManSpawnSheet, 0.06666667f, false, 36, 220, 160, "Spawn");

            // The collision box uses the middle 40% of the sprinting frame's width and its bottom
            // 80% of height; for a 100 × 100 frame that gives (30, 20, 40, 80), aligned with the
            // feet.
            int width = (int)(sprinting.FrameWidth * 0.4);
            int left = (sprinting.FrameWidth - width) / 2;
            int height = (int)(sprinting.FrameHeight * 0.8);
            int top = sprinting.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);

            playerEffect = new ParticleEffect();

            // Up to 250 particles, each living 0.75 s, five released per trigger.
            PointEmitter pointEmitter = new PointEmitter()
            {
                Name = "Basic Emitter",
                Budget = 250,
                Term = 0.75f,
                ReleaseQuantity = 5,
                Enabled = true,
                ReleaseSpeed = new Range(20f, 20f),
                ReleaseColour = new ColourRange() { Red = new Range(255f, 255f), Green = new Range(255f, 255f), Blue = new Range(255f, 255f) },
                ReleaseOpacity = new Range(0.4f, 0f),
                ReleaseScale = new Range(0f, 0f),
                ReleaseRotation = new RotationRange() { Pitch = new Range(0f, 0f), Yaw = new Range(0f, 0f), Roll = new Range(0f, 0f) },
                ParticleTextureAssetPath = "FlowerBurst",
                BlendMode = EmitterBlendMode.Alpha,
            };
            // Particles grow from scale 0 to 64 and fade out. The gravity vector has negative Y,
            // and in this code positive Y is downward (player gravity adds to velocity.Y), so
            // particles drift upward.
            pointEmitter.Modifiers.Add(new ProjectMercury.Modifiers.ScaleInterpolator2 { InitialScale = 0f, FinalScale = 64f });
            pointEmitter.Modifiers.Add(new ProjectMercury.Modifiers.OpacityInterpolator3()
            {
                InitialOpacity = 0.4f,
                Median = 0.4f,
                MedianOpacity = 0.1f,
                FinalOpacity = 0f
            });
            pointEmitter.Modifiers.Add(new ProjectMercury.Modifiers.LinearGravityModifier
            {
                GravityVector = new Vector3(0f, -2f, 0f),
                Strength = 2f,
            });

            playerEffect.Emitters.Add(pointEmitter);

            // Each emitter gets the shared particle texture and is initialised once, after
            // configuration and before the first Trigger.
            foreach (var emitter in playerEffect.Emitters)
            {
                emitter.ParticleTexture = GlobalAssets.particle001;
                emitter.Initialise();
            }

            // Puts the player at the constructor position in the idle state; sprite must already
            // be set, since Reset plays an animation on it.
            Reset(position);

        }

        /// <summary>
        /// Resets the player to life.
        /// </summary>
        /// <param name="position"></param>
        public void Reset(Vector2 position)
        {
            // Returns every state flag and timer to standing idle, so a respawn never carries over
            // a jump, landing or exit.
            sprite.PlayAnimation(idleAnimation);
            Velocity = Vector2.Zero;
            Position = position;
            isRunning = false;
            isWalking = false;
            isIdle = true;
            isDescending = false;
            isAscending = false;
            isPeakJump = false;
            isLanding = false;
            isSpawning = false;
            airTime = TimeSpan.Zero;
            idling = false;
            flip = SpriteEffects.None;
            idleTime = TimeSpan.Zero;
            reachedExit = false;
        }

        #endregion

        #region PlayerUpdate

        /// <summary>
        /// Separate from Update and must be called each frame, or triggered particles neither move
        /// nor expire.
        /// </summary>
        public void UpdateParticles(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            playerEffect.Update(elapsedTime);
        }


        /// <summary>
        /// Updates the player
        /// </summary>
        public void Update(GameTime gameTime)
        {

            // Physics runs every frame, even while the spawn or exit animation holds the state
            // machine.
            ApplyPhysics(gameTime);

            if (!isSpawning && !reachedExit)
            {

                #region Idle

                // An exact zero test works because ApplyPhysics sets a component to zero whenever
                // it yields no whole-pixel move.
                if (velocity == Vector2.Zero)
                {
                    idleTime += gameTime.ElapsedGameTime;
                }
                else
                {
                    // Clearing idling on movement lets the grounded branch below switch to running
                    // animations again.
                    if (idleTime != TimeSpan.Zero)
                    {
                        idleTime = TimeSpan.Zero;
                        idling = false;
                    }
                }

                if (idleTime >= TimeSpan.FromSeconds(5))
                {

                    if (idling == true)
                    {
                        // A variant is over at its last frame: 30 for the 31-frame Idle1, 23 for
                        // Idle2, 37 for Idle3. The player then returns to the looping idle and the
                        // five-second count starts again.
                        if ((sprite.FrameIndex >= 30 && randomIdle == 0) || (sprite.FrameIndex >= 23 && randomIdle == 1) || (sprite.FrameIndex >= 37 && randomIdle == 2))
                        {
                            sprite.PlayAnimation(idleAnimation);
                            idleTime = TimeSpan.Zero;
                            idling = false;
                        }
                    }

                    // A new variant starts only at frame 30, the last of the looping idle, so the
                    // switch happens at a loop boundary.
                    if (sprite.FrameIndex >= 30 && idling == false)
                    {
                        // Next(0, 3) returns 0, 1 or 2, one per variant.
                        randomIdle = rand.Next(0, 3);
                        if (randomIdle == 0)
                        {
                            sprite.PlayAnimation(idleAnimation1);
                        }
                        if (randomIdle == 1)
                        {
                            sprite.PlayAnimation(idleAnimation2);
                        }
                        if (randomIdle == 2)
                        {
                            sprite.PlayAnimation(idleAnimation3);
                        }
                        idling = true;

                    }
                }

                #endregion

                #region Sprinting FX

                // Above 450 of the 520 maximum, each grounded frame emits a burst 15 px to the
                // left of the feet position.
                if (isOnGround == true && Math.Abs(velocity.X) >= 450f)
                {
                    Vector3 pos = new Vector3(position.X - 15f, position.Y, 0);
                    playerEffect.Trigger(ref pos);
                }

                if (velocity.X != 0)
                {
                    // The sprinting frame time shrinks as speed rises: 0.08 s when nearly still,
                    // 0.08 − 0.047 = 0.033 s at 520, and 0.0565 s at 260 (ratio 0.5).
                    float velocityPercentage = Math.Abs(velocity.X) / MaxRunSpeed;
                    sprinting.FrameTime = 0.08f - (0.047f * velocityPercentage);
                }

                #endregion

                #region Air Timing

                if (!isOnGround)
                {
                    airTime += gameTime.ElapsedGameTime;
                }
                else
                {
                    airTime = TimeSpan.Zero;
                }

                #endregion

                #region Animation States - Grounded

                if (IsOnGround)
                {
                    // Grounded horizontal speed above 0.02 counts as moving.
                    if (Math.Abs(Velocity.X) - 0.02f > 0)
                    {
                        // Starting from idle, the six-frame run transition plays first; isWalking
                        // marks that it is in progress.
                        if (isIdle == true)
                        {
                            sprite.PlayAnimation(runTransitionAnimation);
                            isWalking = true;
                            isIdle = false;
                            isDescending = false;
                            isPeakJump = false;
                            isLanding = false;
                            isRunning = false;
                        }
                        else if (isWalking == true && sprite.FrameIndex >= 5)
                        {
                            sprite.PlayAnimation(sprinting);
                            isRunning = true;
                            isWalking = false;
                            isIdle = false;
                            isDescending = false;
                            isPeakJump = false;
                            isLanding = false;
                        }
                        else if (isWalking == false)
                        {
                            sprite.PlayAnimation(sprinting);
                            isRunning = true;
                            isWalking = false;
                            isIdle = false;
                            isDescending = false;
                            isPeakJump = false;
                            isLanding = false;
                        }
                    }
                    else if (isDescending == true || isPeakJump == true)
                    {
                        sprite.PlayAnimation(landingIdle);
                        isIdle = false;
                        isRunning = false;
                        isWalking = false;
                        isDescending = false;
                        isPeakJump = false;
                        isAscending = false;
                        isLanding = true;
                    }
                    else if (isLanding)
                    {

                        // The landing holds until frame 7, the last of its 8, and only then
                        // returns to idle.
                        if (sprite.FrameIndex >= 7)
                        {
                            sprite.PlayAnimation(idleAnimation);
                            isIdle = true;
                            isRunning = false;
                            isWalking = false;
                            isDescending = false;
                            isPeakJump = false;
                            isAscending = false;
                            isLanding = false;
                        }

                    }
                    else if (isRunning == true)
                    {
                        // A runner who has stopped plays the three-frame run-to-idle, reaching
                        // idle at frame 2.
                        sprite.PlayAnimation(runtoIdle);
                        if (sprite.FrameIndex >= 2)
                        {
                            sprite.PlayAnimation(idleAnimation);
                            isIdle = true;
                            isRunning = false;
                            isWalking = false;
                            isDescending = false;
                            isPeakJump = false;
                            isAscending = false;
                            isLanding = false;
                        }
                    }
                    else
                    {
                        // The fallback plays the looping idle unless a random variant is running.
                        if (idling == false)
                        {
                            sprite.PlayAnimation(idleAnimation);
                            isIdle = true;
                            isRunning = false;
                            isWalking = false;
                            isDescending = false;
                            isPeakJump = false;
                            isAscending = false;
                            isLanding = false;
                        }
                    }

                }

                #endregion

                #region Animation States - Airborne

                else 
                {
                    // Falling faster than 200 during a jump first shows the 17-frame peak, then
                    // the descending pose once the peak reaches frame 16.
                    if (velocity.Y > 200.0f)
                    {
                        if (isAscending == true || isDescending == true || isPeakJump == true)
                        {
                            if (isPeakJump == false && isDescending == false)
                            {
                                sprite.PlayAnimation(jumpPeak);
                                isPeakJump = true;
                                isAscending = false;
                            }
                            else if (isDescending == false && isPeakJump == true && sprite.FrameIndex >= 16)
                            {
                                sprite.PlayAnimation(jumpDescending);
                                isDescending = true;
                                isPeakJump = false;
                                isAscending = false;
                            }
                        }
                    }
                    // While rising, the ascending pose shows for the first 0.1 s of the jump and
                    // the peak pose from 0.16 s on. On the first rising frame isAscending is still
                    // false, so the last check wins and the ascending pose plays whatever jumpTime
                    // is.
                    if (velocity.Y < -0.1f)
                    {
                        if (jumpTime >= 0f && jumpTime < 0.1)
                        {
                            sprite.PlayAnimation(jumpAscending);
                        }

                        if (jumpTime >= 0.16f)
                        {
                            sprite.PlayAnimation(jumpPeak);
                            isPeakJump = true;
                        }

                        if (isAscending == false)
                        {
                            sprite.PlayAnimation(jumpAscending);
                            isAscending = true;
                        }
                    }
                    else if (isRunning == true)
                    {
                        sprite.PlayAnimation(falling);
                        isDescending = true;
                        isIdle = false;
                        isRunning = false;
                        isWalking = false;
                        isPeakJump = false;
                        isAscending = false;
                        isLanding = false;
                    }
                }
                #endregion
            }
            else if (sprite.FrameIndex >= 35 && reachedExit == false)
            {
                // Reached only while spawning (not at the exit); frame 35 is the last of the 36
                // spawn frames.
                isSpawning = false;
                sprite.PlayAnimation(idleAnimation);
                isIdle = true;
            }

           

            // Input is used up here, so the caller must set movement again before the next Update.
            movement = 0.0f;

            // if we are in the middle of a jump and the user releases jump, stop applying that vertical velocity while also moving down.
            if (jumpTime == 0f)
            {
                // A jumpTime of zero means the jump was released, never started, or lost vertical
                // motion. Any airborne player not yet at peak or descending is switched to the
                // peak pose, which also covers walking off an edge when not running.
                isJumping = false;
                if (isOnGround == false && isPeakJump == false && isDescending == false)
                {
                    sprite.PlayAnimation(jumpPeak);
                    isPeakJump = true;
                    isAscending = false;
                }
            }
        }

        #endregion

        #region Physics/Movement
        /// <summary>
        /// Physics are applied the player character. This allows us to simulate gravity, and jump/launch against gravity upwards.
        /// </summary>
        public void ApplyPhysics(GameTime gameTime)
        {
            // The order matters: add input and gravity, let DoJump override vertical speed, apply
            // drag and the speed cap, move, round to whole pixels, resolve the floor, then zero
            // any component that did not move.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector2 previousPosition = Position;

            // At 1/60 s per frame with movement 1, this adds 110 before drag. The steady state of
            // v = (v + 110) × 0.85 would be about 623, so the 520 cap is what limits full-speed
            // running.
            velocity.X += movement * MoveAcceleration * elapsed;
            // Gravity adds about 41.7 per frame at 1/60 s; vertical speed is kept between −4800
            // (up) and 1000 (down).
            velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, -MaxJumpSpeed, MaxFallSpeed);

            // While a jump is held within MaxJumpTime, DoJump replaces the vertical speed outright
            // instead of adding to it.
            velocity.Y = DoJump(velocity.Y, gameTime);

            // apply pseudo-drag horizontall if the player is on the ground (ground drag is different in air)
            if (IsOnGround)
                velocity.X *= GroundDragFactor;
            else
                velocity.X *= AirDragFactor;

            velocity.X = MathHelper.Clamp(velocity.X, -MaxRunSpeed, MaxRunSpeed);
            Position += velocity * elapsed;
            // Rounding to whole pixels means a speed worth under half a pixel per frame (below 30
            // at 1/60 s) leaves the position unchanged, and the checks below then set that speed
            // to exactly zero. This is how drag ends in a full stop.
            Position = new Vector2((int)Math.Round(Position.X), (int)Math.Round(Position.Y));

            // If the collision stops us from moving, reset the velocity to zero.
            HandleCollisions();

            if (Position.X == previousPosition.X)
                velocity.X = 0;

            // On the floor, gravity's one-pixel step is undone by the collision push, so Y stays
            // the same and the vertical speed and any jump are cleared. A jump whose apex moves
            // less than half a pixel ends the same way.
            if (Position.Y == previousPosition.Y)
            {
                velocity.Y = 0f;
                jumpTime = 0f;
            }
        }

        /// <summary>
        /// A function used to calculate the jump of the character, and changes the animation states according to the actions performed by the player
        /// </summary>
        public float DoJump(float velocityY, GameTime gameTime)
        {
            // isJumping is set by the caller. A jump starts or continues on a fresh press while
            // grounded, while a jump is already in progress, or within 0.06 s after leaving the
            // floor while falling.
            if (isJumping)
            {
                if (
                    (!wasJumping && IsOnGround) || 
                    (jumpTime > 0f || 
                    (airTime <= TimeSpan.FromSeconds(0.06) && airTime > TimeSpan.Zero && !isOnGround && velocity.Y > 0f)
                    ))
                {
                    // Only the first frame of a jump sets the ascending pose and clears the other
                    // flags.
                    if (jumpTime == 0.0f)
                    {
                        sprite.PlayAnimation(jumpAscending);
                        isAscending = true;
                        isIdle = false;
                        isRunning = false;
                        isWalking = false;
                        isDescending = false;
                        isPeakJump = false;
                    }

                    jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                // With r = jumpTime / 0.38, the speed is −5600 × (1 − r^0.14). At 1/60 s (r ≈
                // 0.044) that gives about −1985; at r = 0.5 about −518; at r = 1 it is 0. After
                // MaxJumpTime, gravity alone acts.
                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
            }
            else
            {
                // Releasing the button clears jumpTime, so holding it again in the air cannot
                // resume the climb.
                jumpTime = 0f;
            }
            wasJumping = isJumping;

            return velocityY;
        }

        /// <summary>
        /// Detects and resolves all player collisions
        /// </summary>
        private void HandleCollisions()
        {
            // isOnGround is recomputed each call and stays false unless one of the landing cases
            // below accepts the overlap.
            isOnGround = false;

            Rectangle bounds = BoundingRectangle;
            Vector2 depth = bounds.GetIntersectionDepth(floor);
            // A zero depth is treated as no overlap with the floor.
            if (depth != Vector2.Zero)
            {
                float absDepthX = Math.Abs(depth.X);
                float absDepthY = Math.Abs(depth.Y);

                // There are three landing cases, and each also needs the previous bottom at or
                // above the floor top, so contact from below or from the side never lands the
                // player. With no jump in progress, vertical overlap must not exceed horizontal.
                // Mid-jump, it must be at least 4 px smaller. Otherwise, falling faster than 75 is
                // enough.
                if (absDepthY <= absDepthX && jumpTime == 0)
                { 
                    if (previousBottom <= floor.Top)
                        isOnGround = true;

                    if (IsOnGround)
                    {
                        // The player is pushed out by the vertical depth, and bounds is refreshed
                        // so previousBottom records the corrected position.
                        Position = new Vector2(Position.X, Position.Y + depth.Y);
                        bounds = BoundingRectangle;
                    }
                }
                else if (absDepthY <= absDepthX - 4 && jumpTime > 0)
                {
                    if (previousBottom <= floor.Top)
                        isOnGround = true;

                    if (IsOnGround)
                    {
                        Position = new Vector2(Position.X, Position.Y + depth.Y);
                        bounds = BoundingRectangle;
                    }
                }
                else if (velocity.Y > 75.0f && previousBottom <= floor.Top)
                {
                    if (previousBottom <= floor.Top)
                        isOnGround = true;

                    if (IsOnGround)
                    {
                        Position = new Vector2(Position.X, Position.Y + depth.Y);
                        bounds = BoundingRectangle;
                    }
                }

            }

            // Saved on every call, landing or not, for the next frame's from-above test.
            previousBottom = bounds.Bottom;
        }

        /// <summary>
        /// Performs a change of animation state when the player reaches up a certain threshold
        /// </summary>
        public void OnReachedExit()
        {
            // Only horizontal speed is stopped; gravity and floor collision still run in Update,
            // and the state machine stays paused until Reset.
            velocity.X = 0.0f;
            reachedExit = true;
            sprite.PlayAnimation(exitAnimation);
        }


        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Color transitionColor)
        {
            // The ±0.1 dead zone keeps the current facing when nearly still.
            if (Velocity.X < -0.1)
            {
                flip = SpriteEffects.FlipHorizontally;
            }
            else if (velocity.X > 0.1)
            {
                flip = SpriteEffects.None;
            }
            sprite.Draw(gameTime, spriteBatch, Position, flip, transitionColor);
        }


        public void DrawParticles(SpriteBatch spriteBatch, Matrix cameraTransform, Vector3 cameraPosition, SpriteBatchRenderer myRenderer)
        {
            // Renders the sprint particles through the supplied renderer, using the camera
            // transform and position given by the caller.
            myRenderer.RenderEffect(playerEffect, ref cameraTransform, ref cameraTransform, ref cameraTransform, ref cameraPosition);
        }

        #endregion

    }
}
