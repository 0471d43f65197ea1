/*
 * Runs a fixed cannon that fires bullets straight up at a steady interval and calls the level's
 * player-killed handler when a bullet touches a live player. Update counts down fireTime. When it
 * runs out, Update calls FireBullet to take a free slot from a ten-slot bullet pool, and then
 * UpdateBullets moves each live bullet and tests it against the player and impassable tiles. A hit
 * records hitPosition, starts the hit animation and sets hitReset. UpdateBullets reads hitReset to
 * emit sparks, and Draw reads it to switch hit back to blank. LoadContent builds the bullets,
 * animations and both particle effects, so the constructor calls it before anything else runs;
 * UpdateParticles advances the effects apart from Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Controllers;

namespace OCD
{
    class CannonUp
    {
        /// <summary>
        /// Source of content loading, camera position, the player and tile collision for everything
        /// below.
        /// </summary>
        Level level;

        /// <summary>
        /// Five-frame impact animation played by hit whenever a bullet lands on the player or a
        /// wall.
        /// </summary>
        private Animation hitLanded;
        /// <summary>
        /// Single-frame animation that hit falls back to once hitReset reaches zero.
        /// </summary>
        private Animation blank;
        /// <summary>
        /// Public so the impact animation can be used outside this class; this class only switches
        /// which animation it plays and never draws it.
        /// </summary>
        public AnimationPlayer hit;
        /// <summary>
        /// Seconds left in the current impact: set to 0.5 on a hit, sparks fire while it is at
        /// least 0.3, and hit returns to blank at zero.
        /// </summary>
        public TimeSpan hitReset = TimeSpan.FromSeconds(0.0);
        /// <summary>
        /// Where the last impact happened, used for the spark burst and exposed publicly.
        /// </summary>
        public Vector2 hitPosition;

        /// <summary>
        /// Fixed pool of ten bullets. A slot is reused once its alive flag is false.
        /// </summary>
        Bullet[] bullets;
        /// <summary>
        /// Parallel to bullets: slot i holds how long bullets[i] has been alive.
        /// </summary>
        TimeSpan[] bulletLifetimes;

        /// <summary>
        /// Seconds until the next shot. It starts at 1.9 and is reset to 2.0 after each shot.
        /// </summary>
        float fireTime;

        /// <summary>
        /// Four-emitter burst triggered at the muzzle on every shot.
        /// </summary>
        ParticleEffect explosionEffect;
        /// <summary>
        /// Small spark burst triggered at hitPosition shortly after an impact.
        /// </summary>
        ParticleEffect sparkEffect;

        private Vector2 position;

        /// <summary>
        /// Collision box relative to the sprite's top-left corner, set in LoadContent.
        /// </summary>
        private Rectangle localBounds;
        public Rectangle BoundingRectangle
        {
            get
            {
                // Converts the cannon's origin-relative Position to the sprite's top-left corner,
                // rounding to whole pixels before adding the local offset.
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        private Animation cannon;
        private Animation cannonFire;
        /// <summary>
        /// Shows either the idle cannon or the firing frame, chosen each Update from fireTime.
        /// </summary>
        private AnimationPlayer sprite;

        public CannonUp(Level level, Vector2 position)
        {
            this.level = level;
            this.position = position;
            // 1.9 rather than 2.0 delays the first shot by 1.9 s. Because 1.9 is below 1.95, the
            // firing frame is not shown at startup.
            fireTime = 1.9f;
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

        /// <summary>
        /// Loads the cannon, bullet and hit sprites and builds the particle effects.
        /// </summary>
        public void LoadContent()
        {
            cannon = new Animation(Level.content.Load<Texture2D>("Tiles/CannonUp"), 0.1f, false, 1);
            cannonFire = new Animation(Level.content.Load<Texture2D>("Tiles/CannonUpFire"), 0.1f, false, 1);
            sprite.PlayAnimation(cannon);

            hitLanded = new Animation(Level.content.Load<Texture2D>("Tiles/Hit"), 0.1f, false, 5);
            blank = new Animation(Level.content.Load<Texture2D>("Sprites/Player/Blank"), 0.1f, false, 1);
            hit.PlayAnimation(blank);

            // Every slot gets its own Bullet object, all loaded from the same texture asset.
            bullets = new Bullet[10];
            bulletLifetimes = new TimeSpan[10];
            for (int i = 0; i < 10; i++)
            {
                bullets[i] = new Bullet(Level.content.Load<Texture2D>("Tiles/Bullet"));
            }

            // Calculate bounds within texture size.            
            int width = (int)(cannon.FrameWidth * 1.0);
            // With the 1.0 factors, width and height equal the frame size, so x and y are 0 and
            // localBounds covers the whole frame. A smaller factor would centre the box
            // horizontally and keep it bottom-aligned.
            int x = (cannon.FrameWidth - width) / 2;
            int height = (int)(cannon.FrameHeight * 1.0);
            int y = cannon.FrameHeight - height;
            localBounds = new Rectangle(x, y, width, height);

            // The smoke, flames, sparks and flash emitters below all go into this one effect, so a
            // single Trigger releases all four together.
            explosionEffect = new ParticleEffect();

            // Smoke: five particles living one second that shrink from scale 42 to 0 and fade out.
            SphereEmitter SmokeTrail = new SphereEmitter();
            SmokeTrail.Name = @"SmokeTrail";
            SmokeTrail.Budget = 5;
            SmokeTrail.Term = 1.0f;
            SmokeTrail.ReleaseQuantity = 5;
            SmokeTrail.Enabled = true;
            SmokeTrail.ReleaseSpeed = new Range(-64.0f, 64.0f);
            SmokeTrail.ReleaseColour = new ColourRange() { Red = new Range(0.5019608f, 0.5019608f), Green = new Range(0.5019608f, 0.5019608f), Blue = new Range(0.5019608f, 0.5019608f) };
            SmokeTrail.ReleaseOpacity = new Range(1.0f, 1.0f);
            SmokeTrail.ReleaseScale = new Range(12.0f, 12.0f);
            SmokeTrail.ReleaseRotation = new RotationRange() { Pitch = new Range(0.0f, 0.0f), Yaw = new Range(0.0f, 0.0f), Roll = new Range(0.0f, 0.0f) };
            SmokeTrail.ParticleTextureAssetPath = @"Cloud001";
            SmokeTrail.BlendMode = EmitterBlendMode.Alpha;
            SmokeTrail.Radius = 1.0f;
            SmokeTrail.Radiate = true;
            SmokeTrail.Shell = true;

            OpacityInterpolator2 SmokeTrailOpacity = new OpacityInterpolator2();
            SmokeTrailOpacity.InitialOpacity = 0.1f;
            SmokeTrailOpacity.FinalOpacity = 0.0f;
            SmokeTrail.Modifiers.Add(SmokeTrailOpacity);

            ScaleInterpolator2 SmokeTrailScale = new ScaleInterpolator2();
            SmokeTrailScale.InitialScale = 42.0f;
            SmokeTrailScale.FinalScale = 0.0f;
            SmokeTrail.Modifiers.Add(SmokeTrailScale);

            DampingModifier SmokeTrailMotion = new DampingModifier();
            SmokeTrailMotion.DampingCoefficient = 1.0f;
            SmokeTrail.Modifiers.Add(SmokeTrailMotion);

            RotationModifier SmokeTrailRotation = new RotationModifier();
            SmokeTrailRotation.RotationRate = new Vector3(0.0f, 0.0f, 1.0f);
            SmokeTrail.Modifiers.Add(SmokeTrailRotation);

            ColourInterpolator2 SmokeTrailColour = new ColourInterpolator2();
            SmokeTrailColour.InitialColour = new Vector3(0.3058824f, 0.254902f, 0.2117647f);
            SmokeTrailColour.FinalColour = new Vector3(0.5019608f, 0.5019608f, 0.5019608f);
            SmokeTrail.Modifiers.Add(SmokeTrailColour);

            LinearGravityModifier SmokeTrailGravity = new LinearGravityModifier();
            // A negative Y gravity vector pushes the smoke toward the top of the screen.
            SmokeTrailGravity.GravityVector = new Vector3(0.0f, -3.0f, 0.0f);
            SmokeTrailGravity.Strength = 30.0f;
            SmokeTrail.Modifiers.Add(SmokeTrailGravity);

            // Every emitter in both effects carries a CooldownController with a 0.25 s period.
            CooldownController SmokeTrailCooldownController = new CooldownController();
            SmokeTrailCooldownController.CooldownPeriod = 0.25f;
            SmokeTrail.Controllers.Add(SmokeTrailCooldownController);

            // Flames: nine additive particles living half a second, also drifting toward negative
            // Y.
            SphereEmitter sphereEmitter1 = new SphereEmitter();
            sphereEmitter1.Name = @"Flames";
            sphereEmitter1.Budget = 9;
            sphereEmitter1.Term = 0.5f;
            sphereEmitter1.ReleaseQuantity = 9;
            sphereEmitter1.Enabled = true;
            sphereEmitter1.ReleaseSpeed = new Range(-50.0f, 50.0f);
            sphereEmitter1.ReleaseColour = new ColourRange() { Red = new Range(0.8f, 1.0f), Green = new Range(0.5f, 0.5f), Blue = new Range(0.0f, 0.0f) };
            sphereEmitter1.ReleaseOpacity = new Range(1.0f, 1.0f);
            sphereEmitter1.ReleaseScale = new Range(8.0f, 16.0f);
            sphereEmitter1.ReleaseRotation = new RotationRange() { Pitch = new Range(0.0f, 0.0f), Yaw = new Range(0.0f, 0.0f), Roll = new Range(-1.471f, 1.471f) };
            sphereEmitter1.ParticleTextureAssetPath = @"Particle004";
            sphereEmitter1.BlendMode = EmitterBlendMode.Add;
            sphereEmitter1.Radius = 1.0f;
            sphereEmitter1.Radiate = true;
            sphereEmitter1.Shell = true;

            OpacityInterpolator2 opacityInterpolator21 = new OpacityInterpolator2();
            opacityInterpolator21.InitialOpacity = 0.5f;
            opacityInterpolator21.FinalOpacity = 0.0f;
            sphereEmitter1.Modifiers.Add(opacityInterpolator21);

            DampingModifier dampingModifier1 = new DampingModifier();
            dampingModifier1.DampingCoefficient = 1.0f;
            sphereEmitter1.Modifiers.Add(dampingModifier1);

            RotationModifier rotationModifier1 = new RotationModifier();
            rotationModifier1.RotationRate = new Vector3(0.0f, 0.0f, 1.0f);
            sphereEmitter1.Modifiers.Add(rotationModifier1);

            CooldownController cooldownController2 = new CooldownController();
            cooldownController2.CooldownPeriod = 0.25f;
            sphereEmitter1.Controllers.Add(cooldownController2);

            LinearGravityModifier linearGravityModifier1 = new LinearGravityModifier();
            linearGravityModifier1.GravityVector = new Vector3(0.0f, -3.0f, 0.0f);
            linearGravityModifier1.Strength = 25.0f;
            sphereEmitter1.Modifiers.Add(linearGravityModifier1);

            // Sparks: twelve small additive particles living 0.375 s, slowed by a stronger damping
            // coefficient of 2.
            PointEmitter pointEmitter2 = new PointEmitter();
            pointEmitter2.Name = @"Sparks";
            pointEmitter2.Budget = 12;
            pointEmitter2.Term = 0.375f;
            pointEmitter2.ReleaseQuantity = 12;
            pointEmitter2.Enabled = true;
            pointEmitter2.ReleaseSpeed = new Range(-75.0f, 75.0f);
            pointEmitter2.ReleaseColour = new ColourRange() { Red = new Range(1.0f, 1.0f), Green = new Range(0.878f, 0.878f), Blue = new Range(0.752f, 0.752f) };
            pointEmitter2.ReleaseOpacity = new Range(1.0f, 1.0f);
            pointEmitter2.ReleaseScale = new Range(3.0f, 7.0f);
            pointEmitter2.ReleaseRotation = new RotationRange() { Pitch = new Range(0.0f, 0.0f), Yaw = new Range(0.0f, 0.0f), Roll = new Range(0.0f, 0.0f) };
            pointEmitter2.ParticleTextureAssetPath = @"Particle005";
            pointEmitter2.BlendMode = EmitterBlendMode.Add;

            OpacityInterpolator2 opacityInterpolator23 = new OpacityInterpolator2();
            opacityInterpolator23.InitialOpacity = 1.0f;
            opacityInterpolator23.FinalOpacity = 0.0f;
            pointEmitter2.Modifiers.Add(opacityInterpolator23);

            DampingModifier dampingModifier2 = new DampingModifier();
            dampingModifier2.DampingCoefficient = 2.0f;
            pointEmitter2.Modifiers.Add(dampingModifier2);

            CooldownController cooldownController3 = new CooldownController();
            cooldownController3.CooldownPeriod = 0.25f;
            pointEmitter2.Controllers.Add(cooldownController3);

            // Flash: one large, short-lived particle at scale 96 and 0.1 s term.
            PointEmitter ExplosionFlash = new PointEmitter();
            ExplosionFlash.Name = @"Flash";
            ExplosionFlash.Budget = 1;
            ExplosionFlash.Term = 0.1f;
            ExplosionFlash.ReleaseQuantity = 1;
            ExplosionFlash.Enabled = true;
            ExplosionFlash.ReleaseSpeed = new Range(50.0f, 50.0f);
            ExplosionFlash.ReleaseColour = new ColourRange() { Red = new Range(1.0f, 1.0f), Green = new Range(1.0f, 1.0f), Blue = new Range(1.0f, 1.0f) };
            ExplosionFlash.ReleaseOpacity = new Range(0.5f, 0.5f);
            ExplosionFlash.ReleaseScale = new Range(96.0f, 96.0f);
            ExplosionFlash.ReleaseRotation = new RotationRange() { Pitch = new Range(0.0f, 0.0f), Yaw = new Range(0.0f, 0.0f), Roll = new Range(0.0f, 0.0f) };
            ExplosionFlash.ParticleTextureAssetPath = @"Particle005";
            ExplosionFlash.BlendMode = EmitterBlendMode.Add;

            OpacityInterpolator2 ExplosionFlashOpacity = new OpacityInterpolator2();
            ExplosionFlashOpacity.InitialOpacity = 1.0f;
            ExplosionFlashOpacity.FinalOpacity = 0.0f;
            ExplosionFlash.Modifiers.Add(ExplosionFlashOpacity);

            CooldownController cooldownController8 = new CooldownController();
            cooldownController8.CooldownPeriod = 0.25f;
            ExplosionFlash.Controllers.Add(cooldownController8);

            explosionEffect.Emitters.Add(SmokeTrail);
            explosionEffect.Emitters.Add(sphereEmitter1);
            explosionEffect.Emitters.Add(pointEmitter2);
            explosionEffect.Emitters.Add(ExplosionFlash);

            // Load explosion sprites.
            foreach (AbstractEmitter e1 in explosionEffect.Emitters)
            {
                // Each emitter gets the texture matching its Name and is then initialised. An
                // emitter whose Name is not one of these four would get neither step.
                if (e1.Name == @"SmokeTrail")
                {
                    e1.ParticleTexture = Level.content.Load<Texture2D>(@"Cloud001");

                    e1.Initialise();

                    continue;
                }
                else if (e1.Name == @"Flames")
                {
                    e1.ParticleTexture = Level.content.Load<Texture2D>(@"Particle004");

                    e1.Initialise();

                    continue;
                }
                else if (e1.Name == @"Sparks")
                {
                    e1.ParticleTexture = Level.content.Load<Texture2D>(@"Particle005");

                    e1.Initialise();

                    continue;
                }
                else if (e1.Name == @"Flash")
                {
                    e1.ParticleTexture = Level.content.Load<Texture2D>(@"Particle005");

                    e1.Initialise();

                    continue;
                }
            }

            // Single-emitter effect used for the impact sparks.
            sparkEffect = new ProjectMercury.ParticleEffect();

            PointEmitter pointEmitter1 = new PointEmitter();
            pointEmitter1.Name = @"Sparks";
            pointEmitter1.Budget = 5;
            pointEmitter1.Term = 0.4f;
            pointEmitter1.ReleaseQuantity = 5;
            pointEmitter1.Enabled = true;
            pointEmitter1.ReleaseSpeed = new Range(75.0f, -75.0f);
            pointEmitter1.ReleaseColour = new ColourRange() { Red = new Range(1.0f, 1.0f), Green = new Range(1.0f, 1.0f), Blue = new Range(1.0f, 1.0f) };
            pointEmitter1.ReleaseOpacity = new Range(0.8f, 0.8f);
            pointEmitter1.ReleaseScale = new Range(8.0f, 16.0f);
            pointEmitter1.ReleaseRotation = new RotationRange() { Pitch = new Range(0.0f, 0.0f), Yaw = new Range(0.0f, 0.0f), Roll = new Range(0.0f, 0.0f) };
            pointEmitter1.ParticleTextureAssetPath = @"Particle006";
            pointEmitter1.BlendMode = EmitterBlendMode.Alpha;

            LinearGravityModifier linearGravityModifier2 = new LinearGravityModifier();
            // Positive Y gravity pulls these sparks down the screen, unlike the explosion
            // particles.
            linearGravityModifier2.GravityVector = new Vector3(0.0f, 100.0f, 0.0f);
            linearGravityModifier2.Strength = 2.0f;
            pointEmitter1.Modifiers.Add(linearGravityModifier2);

            ColourInterpolator2 colourInterpolator21 = new ColourInterpolator2();
            colourInterpolator21.InitialColour = new Vector3(1.0f, 1.0f, 0.75f);
            colourInterpolator21.FinalColour = new Vector3(1.0f, 0.75f, 0.0f);
            pointEmitter1.Modifiers.Add(colourInterpolator21);

            ScaleInterpolator2 scaleInterpolator21 = new ScaleInterpolator2();
            // The spark particles shrink from 30 to 0 while their colour fades toward orange.
            scaleInterpolator21.InitialScale = 30.0f;
            scaleInterpolator21.FinalScale = 0.0f;
            pointEmitter1.Modifiers.Add(scaleInterpolator21);

            CooldownController cooldownController1 = new CooldownController();
            cooldownController1.CooldownPeriod = 0.25f;
            pointEmitter1.Controllers.Add(cooldownController1);

            sparkEffect.Emitters.Add(pointEmitter1);

            foreach (AbstractEmitter e1 in sparkEffect.Emitters)
            {
                // Same name-based texture loading and Initialise as above, for the one spark
                // emitter.
                if (e1.Name == @"Sparks")
                {
                    e1.ParticleTexture = Level.content.Load<Texture2D>(@"Particle006");

                    e1.Initialise();

                    continue;
                }
            }
        }

        public void Update(GameTime gameTime)
        {
            // Clamped at zero so the checks in UpdateBullets and Draw see exactly zero once an
            // impact ends.
            hitReset -= gameTime.ElapsedGameTime;
            if (hitReset < TimeSpan.Zero)
                hitReset = TimeSpan.Zero;

            for (int i = 0; i < bullets.Length; i++)
            {
                Bullet b = bullets[i];
                if (b.alive)
                {
                    // Lifetimes only grow while a bullet is alive; FireBullet resets them to zero
                    // on reuse.
                    bulletLifetimes[i] += gameTime.ElapsedGameTime;
                    // Retires a bullet after 10000 s alive. Otherwise a bullet ends only by
                    // hitting the player or an impassable tile.
                    if (bulletLifetimes[i] >= TimeSpan.FromSeconds(10000.0))
                    {
                        b.alive = false;
                    }
                }
            }

            if (fireTime > 0.0f)
            {
                // Max keeps fireTime from going negative. For example, 0.01 left with a 0.016 s
                // frame gives 0, which fires in the check below.
                fireTime = Math.Max(0.0f, fireTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
            }

            if (fireTime <= 0.0f)
            {
                FireBullet();
                // After the first shot, shots come every 2.0 s of game time.
                fireTime = 2.0f;

                // The explosion appears 35 pixels above the cannon's position.
                Vector3 position = new Vector3(this.position.X, this.position.Y - 35.0f, 0);
                // Triggers only when the point lies inside a 1280x768 window whose top-left is the
                // camera position. For example, with camera X at 1000, a point at X 2200 passes
                // because 2200 <= 2280, while one at X 2300 does not.
                if ((level.cameraPositionXAxis + 1280.0f >= position.X) && (position.X >= level.cameraPositionXAxis) && (level.cameraPositionYAxis + 768.0f >= position.Y) && (position.Y >= level.cameraPositionYAxis))
                {
                    explosionEffect.Trigger(ref position);
                }
            }

            // The firing frame shows for the first 0.05 s after a shot (2.0 down to 1.95) and the
            // last 0.05 s before the next one.
            if (fireTime <= 0.05f || fireTime >= 1.95f)
            {
                sprite.PlayAnimation(cannonFire);
            }
            else
            {
                sprite.PlayAnimation(cannon);
            }

            // Runs after any new shot so a fresh bullet moves and is collision-tested on the same
            // frame.
            UpdateBullets();
        }

        /// <summary>
        /// Uses the first slot whose bullet is not alive. If all ten are alive, no bullet is fired,
        /// but Update still resets fireTime and triggers the explosion.
        /// </summary>
        private void FireBullet()
        {
            // Find an inactive bullet and shoot it.
            foreach (Bullet b in bullets)
            {
                if (!b.alive)
                {
                    b.alive = true;
                    // Finds this bullet's slot so its lifetime restarts from zero.
                    bulletLifetimes[Array.IndexOf(bullets, b)] = TimeSpan.Zero;
                    // Places the bullet's centre on the cannon's X and half a frame height above
                    // its Y, using integer division. For example, position (300,500), frame height
                    // 64 and an 8x8 bullet give (296,464).
                    b.position = new Vector2(this.position.X - b.sprite.Width / 2, this.position.Y - cannon.FrameHeight / 2 - b.sprite.Height / 2);
                    // UpdateBullets subtracts this velocity, so a bullet rises 16 pixels per
                    // Update call regardless of elapsed time.
                    b.velocity = new Vector2(0.0f, 16.0f);

                    return;
                }
            }
        }

        /// <summary>
        /// Moves live bullets, resolves player and tile hits, and emits impact sparks while an
        /// impact is recent.
        /// </summary>
        private void UpdateBullets()
        {
            foreach (Bullet b in bullets)
            {
                if (b.alive)
                {
                    b.position -= b.velocity;

                    // Bullet position is its top-left corner, matching how Draw places the
                    // texture.
                    Rectangle rectB = new Rectangle((int)b.position.X, (int)b.position.Y, b.sprite.Width, b.sprite.Height);

                    // Only a live player can be hit. The bullet is also retired, freeing its slot.
                    if (rectB.Intersects(level.Player.BoundingRectangle) && level.Player.isAlive)
                    {
                        // Logic for when the player gets hit.
                        level.OnPlayerKilled(Vector2.Zero, 0);
                        // The impact point is centred horizontally and one bullet height below the
                        // bullet's bottom edge.
                        hitPosition = new Vector2(b.position.X + b.sprite.Width / 2, b.position.Y + b.sprite.Height * 2);
                        hit.PlayAnimation(hitLanded);
                        hitReset = TimeSpan.FromSeconds(0.5);
                        b.alive = false;
                    }

                    // Find the bounds of the bullet.

                    Rectangle bounds = new Rectangle(rectB.Center.X - 2, rectB.Center.Y - 2, 4, 4);

                    // Converts the 4x4 box around the bullet's centre to an inclusive range of
                    // tile indices. Taking Ceiling minus one keeps an edge on a tile boundary from
                    // counting the next tile. For example, with a tile width of 40, a box from 98
                    // to 102 gives tiles 2 to 2, and one from 118 to 122 gives 2 to 3.
                    int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
                    int rightTile = (int)Math.Ceiling((float)bounds.Right / Tile.Width) - 1;
                    int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
                    int bottomTile = (int)Math.Ceiling((float)bounds.Bottom / Tile.Height) - 1;
                    // Check collisions against impassable tiles.
                    for (int y = topTile; y <= bottomTile; ++y)
                    {
                        for (int x = leftTile; x <= rightTile; ++x)
                        {
                            // Each tile the box overlaps is checked, so a box straddling a corner
                            // checks up to four tiles.
                            TileCollision collision = Level.GetCollision(x, y);
                            if (collision == TileCollision.Impassable)
                            {
                                // bounds is built around rectB's centre, so this holds for any
                                // bullet sprite with nonzero size. The bullet ends on the first
                                // impassable tile its centre box touches.
                                if (rectB.Intersects(bounds))
                                {
                                    // Unlike the player hit, the impact point here is the bullet's
                                    // bottom-centre.
                                    hitPosition = new Vector2(b.position.X + b.sprite.Width / 2, b.position.Y + b.sprite.Height);
                                    hit.PlayAnimation(hitLanded);
                                    hitReset = TimeSpan.FromSeconds(0.5);
                                    b.alive = false;
                                }
                            }
                        }
                    }
                }

                // Sits inside the bullet loop, so it runs once per slot on every call. It covers
                // the first 0.2 s of an impact, while hitReset falls from 0.5 to 0.3.
                if (hitReset >= TimeSpan.FromSeconds(.3))
                {
                    // Same 1280x768 camera-window test as the muzzle explosion, applied to the
                    // impact point.
                    if ((level.cameraPositionXAxis + 1280.0f >= hitPosition.X) && (hitPosition.X >= level.cameraPositionXAxis) && (level.cameraPositionYAxis + 768.0f >= hitPosition.Y) && (hitPosition.Y >= level.cameraPositionYAxis))
                    {
                        Vector3 position = new Vector3(hitPosition, 0);
                        sparkEffect.Trigger(ref position);
                    }
                }
            }
        }

        /// <summary>
        /// Advances both effects by elapsed seconds, separately from the cannon and bullet logic in
        /// Update.
        /// </summary>
        public void UpdateParticles(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            explosionEffect.Update(elapsed);
            sparkEffect.Update(elapsed);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (Bullet b in bullets)
            {
                if (b.alive)
                {
                    // Only live bullets are drawn, with their positions used as top-left corners.
                    spriteBatch.Draw(b.sprite, b.position, Color.White);
                }
            }

            // Draw that sprite.
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);

            // Because Update clamps hitReset at zero, this switch happens on the first Draw after
            // the 0.5 s impact has passed.
            if (hitReset <= TimeSpan.Zero)
            {
                hit.PlayAnimation(blank);
            }

        }

        public void DrawParticles(Matrix cameraTransform, Vector3 cameraPosition)
        {
        }

        public void DrawSparks(Matrix cameraTransform, Vector3 cameraPosition)
        {
        }
    }
}
