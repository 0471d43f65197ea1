/*
 * An enemy turret for a tile-based level: it waits out a spawn delay, then fires one pooled bullet
 * about once a second along its barrel toward the player, while a separate eye sprite tracks the
 * player at twice the barrel's turn rate. Update drives the aiming, the fire timer and bullet
 * aging, then calls UpdateBullets. UpdateBullets moves the bullets, kills the player on contact
 * and stops bullets at impassable tiles. Either impact records hitPosition, plays the hit
 * animation and starts the hitReset countdown. LoadContent, which the constructor calls, builds
 * the muzzle particle effect and the impact particle effect; they only advance when
 * UpdateParticles is called. Draw renders the bullets, the barrel texture chosen by isFiring, and
 * the eye.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Controllers;

namespace OCD {
    class RotatingCannon {
        
        /// <summary>
        /// Largest change of barrel angle, in radians, allowed per Update call. TurnToFace applies
        /// it once per call and does not scale it by elapsed time.
        /// </summary>
        const float cannonTurnSpeed = 0.025f;
        const float eyeTurnSpeed = 0.05f;
        
        /// <summary>
        /// hitLanded is the five-frame impact animation; blank is the one-frame idle animation that
        /// hit falls back to once hitReset runs out.
        /// </summary>
        Animation hitLanded;
        Animation blank;
        public AnimationPlayer hit;
        /// <summary>
        /// Counts down in Update and is clamped at zero there. It is set to 0.5 seconds on every
        /// impact. While it is at or above 0.3 seconds, impact sparks may be triggered. Draw
        /// switches hit back to blank when it reaches zero.
        /// </summary>
        public TimeSpan hitReset;

        Texture2D eye;
        
        Texture2D cannonTexture;
        Texture2D cannonFiring;
        /// <summary>
        /// Fixed pool of ten bullets, reused by FireBullet. A bullet's slot index also indexes
        /// bulletAges, so both arrays must keep the same length.
        /// </summary>
        Bullet[] bullets;
        /// <summary>
        /// Seconds each pooled bullet has been alive, matched to bullets by index. Update retires a
        /// bullet at 10 seconds.
        /// </summary>
        TimeSpan[] bulletAges = new TimeSpan[10];
        /// <summary>
        /// True for about 0.05 seconds on either side of each shot. While set, the barrel stops
        /// turning and Draw uses the firing texture.
        /// </summary>
        private bool isFiring;

        /// <summary>
        /// Angles are in radians in screen space, where y points down, so PiOver2 starts the eye
        /// and the barrel pointing straight down.
        /// </summary>
        float eyeAngle = MathHelper.PiOver2;
        /// <summary>
        /// Seconds left until the next shot. Its starting value of 0.05 makes the first shot come
        /// shortly after spawnTime expires; each shot then resets it to 1.
        /// </summary>
        float fireTime;
        /// <summary>
        /// Seconds before the cannon starts its firing cycle at all. The constructor sets it to 3.
        /// </summary>
        float spawnTime;

        /// <summary>
        /// Center of cannonTexture, computed with integer division in LoadContent. It is the
        /// rotation pivot for all three cannon sprites and the offset used by BoundingRectangle.
        /// </summary>
        Vector2 Origin = new Vector2();
        float barrelAngle = MathHelper.PiOver2;

        Vector2 position;
        Rectangle localBounds;

        Level level;

        /// <summary>
        /// World point where the last bullet impact happened, either on the player or on a tile.
        /// The impact sparks are triggered here and the Hit property exposes it.
        /// </summary>
        Vector2 hitPosition;

        ParticleEffect explosionEffect;
        ParticleEffect sparkEffect;
        /// <summary>
        /// Barrel direction scaled by 4, recomputed on every shot. Vector3 is a value type, so the
        /// gravity modifiers keep their own copies and must be reassigned whenever this changes.
        /// </summary>
        Vector3 smokeDirection = new Vector3(0, 0, 0);
        LinearGravityModifier smokeGravity;
        LinearGravityModifier flameGravity;
        LinearGravityModifier sparkGravity;

        public RotatingCannon(Level level, Vector2 position) {
            this.level = level;
            this.position = position;
            this.fireTime = 0.05f;
            this.spawnTime = 3f;
            this.isFiring = false;
            this.hitReset = TimeSpan.FromSeconds(0f);
            LoadContent();
        }

        public Vector2 Position {
            get { return position; }
        }

        /// <summary>
        /// Places localBounds relative to the cannon's top-left corner, which is Position minus
        /// Origin. Example: with a 64x64 texture at (100, 200), Origin is (32, 32) and the
        /// rectangle is 64x64 starting at (68, 168).
        /// </summary>
        public Rectangle BoundingRectangle {
            get {
                int left = (int)Math.Round(Position.X - Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public Level Level {
            get { return level; }
        }

        public Vector2 Hit {
            get { return hitPosition; }
        }

        public void LoadContent() {

            cannonTexture = Level.content.Load<Texture2D>("Tiles/RotatingCannon");
            cannonFiring = Level.content.Load<Texture2D>("Tiles/RotatingCannonFire");

            eye = Level.content.Load<Texture2D>("Tiles/CannonEye");

            hitLanded = new Animation(Level.content.Load<Texture2D>("Tiles/Hit"), 0.1f, false, 5);
            blank = new Animation(Level.content.Load<Texture2D>("Sprites/Player/Blank"), 0.1f, false, 1);
            hit.PlayAnimation(blank);

            // The 1.0 factors make the bounds the whole texture, so left and top are zero. With
            // 0.5 on a 64x64 texture, width would be 32 and left 16, and top would be 32, which
            // keeps the box centered horizontally but aligned to the bottom.
            int width = (int)(cannonTexture.Width * 1.0);
            int left = (cannonTexture.Width - width) / 2;

            int height = (int)(cannonTexture.Height * 1.0);
            int top = (cannonTexture.Height - height);

            localBounds = new Rectangle(left, top, width, height);

            Origin.X = cannonTexture.Width / 2;
            Origin.Y = cannonTexture.Height / 2;

            bullets = new Bullet[10];

            for (int i = 0; i < 10; ++i) {
                bullets[i] = new Bullet(Level.content.Load<Texture2D>("Tiles/Bullet"));
            }

            explosionEffect = new ParticleEffect();
            // Smoke puffs that drift along the barrel through smokeGravity, added after the
            // initializer. Gravity starts at zero because smokeDirection is zero until the first
            // shot.
            SphereEmitter emitter0 = new SphereEmitter() {
                Name = "SmokeTrail",
                Budget = 5,
                Term = 0.75f,
                ReleaseQuantity = 10,
                Enabled = true,
                ReleaseSpeed = new Range(-4.0f * 16, 4.0f * 16),
                ReleaseColour = new ColourRange() { Red = new Range(128f / 255f, 128f / 255f), Green = new Range(128f / 255f, 128f / 255f), Blue = new Range(128f / 255f, 128f / 255f) },
                ReleaseOpacity = new Range(1f, 1f),
                ReleaseScale = new Range(12f, 12f),
                ReleaseRotation = new RotationRange() { Pitch = new Range(0, 0), Yaw = new Range(0, 0), Roll = new Range(0, 0) },
                ParticleTextureAssetPath = "Cloud001",
                BlendMode = EmitterBlendMode.Alpha,
                Radius = 1f,
                Radiate = true,
                Shell = true,
                Modifiers = {
                    new OpacityInterpolator2 { InitialOpacity = 0.1f, FinalOpacity = 0f},
                    new ScaleInterpolator2 { InitialScale = 32f * 1.3125f, FinalScale = 0f },
                    new DampingModifier {DampingCoefficient = 1},
                    new RotationModifier { RotationRate = new Vector3(0, 0, 1f) },
                    new ColourInterpolator2 { InitialColour = new Vector3(78f / 255f, 65f / 255f, 54f / 255f),
                        FinalColour = new Vector3(128f / 255f, 128f / 255f, 128f / 255f) }
                },
                Controllers = {
                    new CooldownController { CooldownPeriod = 0.25f }
                } 
            };
            smokeGravity = new LinearGravityModifier(){GravityVector = smokeDirection, Strength = 16 * 1.875f};
            emitter0.Modifiers.Add(smokeGravity);

            // Short-lived additive flames that also take the barrel direction as gravity, through
            // flameGravity, with a slightly weaker strength than the smoke.
            SphereEmitter emitter1 = new SphereEmitter() {
                Name = "Flames",
                Budget = 9,
                Term = 0.4f,
                ReleaseQuantity = 9,
                Enabled = true,
                ReleaseSpeed = new Range(-3.125f * 16, 3.125f * 16),
                ReleaseColour = new ColourRange() { Red = new Range(204f / 255f, 255f / 255f), Green = new Range(0.5f, 0.5f), Blue = new Range(0f / 255f, 0f / 255f) },
                ReleaseOpacity = new Range(1f, 1f),
                ReleaseScale = new Range(8f, 16f),
                ReleaseRotation = new RotationRange() { Pitch = new Range(0, 0), Yaw = new Range(0, 0), Roll = new Range(-1.471f, 1.471f) },
                ParticleTextureAssetPath = "Particle004",
                BlendMode = EmitterBlendMode.Add,
                Radius = 1f,
                Radiate = true,
                Shell = true,
                Modifiers = {
                    new OpacityInterpolator2 { InitialOpacity = 0.5f, FinalOpacity = 0f},
                    new DampingModifier {DampingCoefficient = 1},
                    new RotationModifier { RotationRate = new Vector3(0, 0, 1f) }
                },
                Controllers = {
                    new CooldownController { CooldownPeriod = 0.25f }
                } 
            };
            flameGravity = new LinearGravityModifier(){GravityVector = smokeDirection, Strength = 16 * 1.5625f };
            emitter1.Modifiers.Add(flameGravity);

            // Fast additive sparks released at speeds between -75 and 75 that fade out and are
            // damped. They are not given a gravity modifier.
            PointEmitter emitter2 = new PointEmitter() {
                Name = "Sparks",
                Budget = 12,
                Term = 0.375f,
                ReleaseQuantity = 12,
                Enabled = true,
                ReleaseSpeed = new Range(-75f, 75f),
                ReleaseColour = new ColourRange() { Red = new Range(255f / 255f, 255f / 255f), Green = new Range(0.878f, 0.878f), Blue = new Range(0.752f, 0.752f) },
                ReleaseOpacity = new Range(1f, 1f),
                ReleaseScale = new Range(3f, 7f),
                ReleaseRotation = new RotationRange() { Pitch = new Range(0, 0), Yaw = new Range(0, 0), Roll = new Range(0, 0) },
                ParticleTextureAssetPath = "Particle005",
                BlendMode = EmitterBlendMode.Add,
                Modifiers = { 
                    new OpacityInterpolator2 { InitialOpacity = 1f, FinalOpacity = 0f},
                    new DampingModifier {DampingCoefficient = 2},
                },
                Controllers = {
                    new CooldownController { CooldownPeriod = 0.25f }
                }
            };

            // One large, brief white particle per trigger, giving the muzzle flash.
            PointEmitter emitter3 = new PointEmitter() {
                Name = "Flash",
                Budget = 2,
                Term = 0.1f,
                ReleaseQuantity = 1,
                Enabled = true,
                ReleaseSpeed = new Range(50f, 50f),
                ReleaseColour = new ColourRange() { Red = new Range(255f / 255f, 255f / 255f), Green = new Range(255f / 255f, 255f / 255f), Blue = new Range(255f / 255f, 255f / 255f) },
                ReleaseOpacity = new Range(0.5f, 0.5f),
                ReleaseScale = new Range(96f, 96f),
                ReleaseRotation = new RotationRange() { Pitch = new Range(0, 0), Yaw = new Range(0, 0), Roll = new Range(0, 0) },
                ParticleTextureAssetPath = "Particle005",
                BlendMode = EmitterBlendMode.Add,
                Modifiers = { 
                    new OpacityInterpolator2 { InitialOpacity = 1f, FinalOpacity = 0f}
                },
                Controllers = {
                    new CooldownController { CooldownPeriod = 0.25f }
                }
            };

            explosionEffect.Emitters.Add(emitter0);
            explosionEffect.Emitters.Add(emitter1);
            explosionEffect.Emitters.Add(emitter2);
            explosionEffect.Emitters.Add(emitter3);

            // Textures are loaded and each emitter is initialised by matching its Name, so
            // renaming an emitter above without renaming it here leaves that emitter without a
            // texture and uninitialised.
            foreach (AbstractEmitter emitter in explosionEffect.Emitters) {
                if (emitter.Name == "SmokeTrail") {
                    emitter.ParticleTexture = Level.content.Load<Texture2D>("Cloud001");
                    emitter.Initialise();

                }
                if (emitter.Name == "Flames") {
                    emitter.ParticleTexture = Level.content.Load<Texture2D>("Particle004");
                    emitter.Initialise();
                }
                if (emitter.Name == "Sparks") {
                    emitter.ParticleTexture = Level.content.Load<Texture2D>("Particle005");
                    emitter.Initialise();
                }
                if (emitter.Name == "Flash") {
                    emitter.ParticleTexture = Level.content.Load<Texture2D>("Particle005");
                    emitter.Initialise();
                }
            }

            sparkEffect = new ParticleEffect();
            // Impact sparks whose gravity modifier is kept in sparkGravity. UpdateBullets points
            // it against the barrel direction when a bullet hits a tile.
            PointEmitter emitter4 = new PointEmitter() {
                Name = "Sparks",
                Budget = 5,
                Term = 0.4f,
                ReleaseQuantity = 5,
                Enabled = true,
                ReleaseSpeed = new Range(75f, -75f),
                ReleaseColour = new ColourRange() { Red = new Range(255f / 255f, 255f / 255f), Green = new Range(255f / 255f, 255f / 255f), Blue = new Range(255f / 255f, 255f / 255f) },
                ReleaseOpacity = new Range(0.8f, 0.8f),
                ReleaseScale = new Range(8f, 16f),
                ReleaseRotation = new RotationRange() { Pitch = new Range(0, 0), Yaw = new Range(0, 0), Roll = new Range(0, 0) },
                ParticleTextureAssetPath = "Particle006",
                BlendMode = EmitterBlendMode.Alpha,
                Modifiers = { 
                    (sparkGravity = new LinearGravityModifier(){GravityVector = -smokeDirection, Strength = 16 * 0.125f}),
                    new ColourInterpolator2 { InitialColour = new Vector3(1f, 1f, 0.75f), FinalColour = new Vector3(1f, 0.75f, 0f) },
                    new ScaleInterpolator2 {InitialScale = 20f * 1.5f, FinalScale = 0f}
                },
                Controllers = {
                    new CooldownController { CooldownPeriod = 0.25f }
                }
            };

            sparkEffect.Emitters.Add(emitter4);

            // Same name-based texture loading and Initialise step as for explosionEffect, applied
            // to the single impact emitter.
            foreach (AbstractEmitter emitter in sparkEffect.Emitters) {
                if (emitter.Name == "Sparks") {
                    emitter.ParticleTexture = Level.content.Load<Texture2D>("Particle006");
                    emitter.Initialise();
                }
            }
        }

        public void Update(GameTime gameTime) {

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            
            // Subtracting first and then clamping keeps hitReset from going negative, so Draw's
            // check against zero and UpdateBullets' 0.3-second spark window see a clean countdown.
            hitReset -= gameTime.ElapsedGameTime;
            if (hitReset < TimeSpan.Zero) {
                hitReset = TimeSpan.Zero;
            }

            // Aims at the player's position raised by half a jump frame. It turns at
            // eyeTurnSpeed, twice the barrel's rate.
            eyeAngle = TurnToFace(Position, new Vector2(level.Player.Position.X, level.Player.Position.Y - level.Player.jumpAscending.FrameHeight / 2), eyeAngle, eyeTurnSpeed);

            // Array.IndexOf finds the slot that holds this bullet object, which keeps its age in
            // bulletAges matched to the right bullet.
            foreach (Bullet bullet in bullets) {
                if (bullet.alive == true) {
                    int index = Array.IndexOf(bullets, bullet);
                    bulletAges[index] += gameTime.ElapsedGameTime;

                    if (bulletAges[index] >= TimeSpan.FromSeconds(10)) {
                        bullet.alive = false;
                    }
                }
            }

            // Holding the barrel still while isFiring is set keeps its angle fixed around each
            // shot. Bullets, smoke and flames all read barrelAngle, so they stay lined up with the
            // drawn barrel.
            if (!isFiring) {
                barrelAngle = TurnToFace(Position, new Vector2(level.Player.Position.X, level.Player.Position.Y - level.Player.BoundingRectangle.Height / 2), barrelAngle, cannonTurnSpeed);
            }

            // On the frame spawnTime reaches zero, the else branch is not taken, so the fire
            // countdown starts one Update later.
            if (spawnTime > 0) {
                spawnTime = Math.Max(0f, spawnTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
            } else {
                spawnTime = 0f;
                if (fireTime >= 0) {
                    fireTime = Math.Max(0f, fireTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                }
                // Fires, resets the one-second cycle, and re-aims the smoke and flame gravity
                // along the barrel.
                if (fireTime <= 0) {
                    FireBullet();
                    fireTime = 1f;
                    smokeDirection = new Vector3((float)Math.Cos(barrelAngle) * 4, (float)Math.Sin(barrelAngle) * 4, 0f);
                    smokeGravity.GravityVector = smokeDirection;
                    flameGravity.GravityVector = smokeDirection;

                    // Muzzle point, 38 pixels out from the cannon center along barrelAngle.
                    Vector3 newPosition = new Vector3((float)Math.Cos(barrelAngle) * 38 + position.X, (float)Math.Sin(barrelAngle) * 38 + position.Y, 0);
                    // Triggers only when the muzzle lies inside the 1280 by 768 area starting at
                    // the camera position, edges included.
                    if ((level.cameraPositionXAxis + 1280 >= newPosition.X) && (newPosition.X >= level.cameraPositionXAxis) &&
                        (level.cameraPositionYAxis + 768 >= newPosition.Y) && (newPosition.Y >= level.cameraPositionYAxis)) {
                        explosionEffect.Trigger(ref newPosition);
                    }
                }
                // Example: just after a shot fireTime is 1, so isFiring is true until fireTime
                // drops below 0.95. It becomes true again once fireTime falls to 0.05 or less
                // before the next shot.
                if ((fireTime <= 0.05) || (fireTime >= 0.95)) {
                    isFiring = true;
                } else {
                    isFiring = false;
                }
            }
            UpdateBullets();
        }

        /// <summary>
        /// Revives the first dead bullet it finds, centered on the cannon. If all ten are alive, no
        /// bullet is fired. The velocity is 16 pixels per UpdateBullets call along barrelAngle and
        /// is not scaled by elapsed time.
        /// </summary>
        void FireBullet() {   //Currently fires one bullet per execution
            foreach (Bullet bullet in bullets) {
                if (!bullet.alive) {
                    bullet.alive = true;
                    bulletAges[Array.IndexOf(bullets, bullet)] = TimeSpan.Zero;
                    bullet.position = new Vector2(Position.X - bullet.sprite.Width / 2, Position.Y - bullet.sprite.Height / 2);
                    bullet.velocity = 16 * new Vector2((float)Math.Cos(barrelAngle), (float)Math.Sin(barrelAngle));
                    return;
                }
            }
        }

        /// <summary>
        /// Called once per Update. Moves each live bullet, tests it against the player and then
        /// against the tile grid, and may trigger impact sparks.
        /// </summary>
        void UpdateBullets() {
            foreach (Bullet bullet in bullets) {
                if (bullet.alive) {
                    bullet.position += bullet.velocity;
                    Rectangle bulletRectangle = new Rectangle((int)bullet.position.X, (int)bullet.position.Y, bullet.sprite.Width, bullet.sprite.Height);
                    // Hits only count while the player is alive, so a dead player is not killed
                    // again. The recorded hit point sits below the bullet, at its center X and two
                    // sprite heights down.
                    if (bulletRectangle.Intersects(level.Player.BoundingRectangle) && (level.Player.isAlive)) {
                        level.OnPlayerKilled(Vector2.Zero, 0);
                        hitPosition = new Vector2(bullet.position.X + bullet.sprite.Width / 2, bullet.position.Y + bullet.sprite.Height * 2);
                        hit.PlayAnimation(hitLanded);
                        hitReset = TimeSpan.FromSeconds(0.5);
                        bullet.alive = false;
                    }
                    // A 4x4 box around the bullet's center is used for the tile test, so the
                    // bullet stops where its middle reaches a wall rather than its edge.
                    Rectangle bulletMiniRectangle = new Rectangle(bulletRectangle.Center.X - (2), bulletRectangle.Center.Y - (2), 4, 4);
                    int leftTile = (int)Math.Floor((float)bulletMiniRectangle.Left / Tile.Width);
                    // Subtracting one after Ceiling gives the last tile column the box actually
                    // enters. Example with tiles 40 wide: a box spanning 48 to 52 gives columns 1
                    // to 1, while one spanning 38 to 42 gives columns 0 to 1.
                    int rightTile = (int)Math.Ceiling(((float)bulletMiniRectangle.Right / Tile.Width)) - 1;
                    int topTile = (int)Math.Floor((float)bulletMiniRectangle.Top / Tile.Height);
                    int bottomTile = (int)Math.Ceiling(((float)bulletMiniRectangle.Bottom / Tile.Height)) - 1;

                    // For each potentially colliding tile,
                    for (int y = topTile; y <= bottomTile; ++y) {
                        for (int x = leftTile; x <= rightTile; ++x) {
                            // If this tile is collidable,
                            TileCollision collision = Level.GetCollision(x, y);
                            if (collision == TileCollision.Impassable && bulletRectangle.Intersects(bulletMiniRectangle)) {
                                hitPosition = new Vector2(bullet.position.X + bullet.sprite.Width / 2, bullet.position.Y + bullet.sprite.Height / 2);
                                // Points the spark gravity opposite the barrel, so the impact
                                // sparks are pushed back toward the cannon.
                                sparkGravity.GravityVector = - smokeDirection * 60;
                                hit.PlayAnimation(hitLanded);
                                hitReset = TimeSpan.FromSeconds(0.5);
                                bullet.alive = false;
                            }
                        }
                    }    


                }
                // Sits inside the per-bullet loop, so it is checked once per bullet slot on each
                // call. It fires only during the first 0.2 seconds after a hit, while hitReset is
                // between 0.5 and 0.3, and only when hitPosition is inside the 1280 by 768 camera
                // area.
                if ((hitReset >= TimeSpan.FromSeconds(0.3)) && (level.cameraPositionXAxis + 1280 >= hitPosition.X) && (hitPosition.X >= level.cameraPositionXAxis) &&
                    (level.cameraPositionYAxis + 768 >= hitPosition.Y) && (hitPosition.Y >= level.cameraPositionYAxis)) {
                    Vector3 effectLocation = new Vector3(hitPosition, 0);
                    sparkEffect.Trigger(ref effectLocation);
                }
            }
        }

        /// <summary>
        /// Used for both the eye and the barrel. Example: with a current angle of 3.0 and a desired
        /// angle of -3.0, the raw difference of -6.0 wraps to about 0.28 and is clamped to the turn
        /// speed. The result turns across pi instead of the long way round.
        /// </summary>
        static float TurnToFace(Vector2 position, Vector2 faceThis,
                        float currentAngle, float turnSpeed) {
            // Consider the vector from the object's position to the target.
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;

            // Compute the absolute angle to the target. This will range from
            // -pi to pi.
            float desiredAngle = (float)Math.Atan2(y, x);

            // Find the difference between the current angle and the desired angle.
            float difference = WrapAngle(desiredAngle - currentAngle);

            // Clamp that difference to the specified turn speed. We do this by
            // first clamping it to [-turnSpeed, turnSpeed]...
            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            // ...and then adding that difference to the current angle.
            return WrapAngle(currentAngle + difference);
        }

        /// <summary>
        /// Brings an angle into the range from -pi to pi. The loops handle values that are several
        /// turns out of range.
        /// </summary>
        static float WrapAngle(float radians) {
            while (radians < -MathHelper.Pi) {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi) {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }
        
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch) {

            // Bullets are drawn unrotated from their top-left position, which is the same point
            // used to build their collision rectangles.
            foreach (Bullet bullet in bullets) {
                if (bullet.alive) {
                    spriteBatch.Draw(bullet.sprite, bullet.position, Color.White);
                }
            }

            if (isFiring) {
                spriteBatch.Draw(cannonFiring, this.Position, null, Color.White, barrelAngle, Origin, 1.0f, SpriteEffects.None, 0);
            }
            if (!isFiring) {
                spriteBatch.Draw(cannonTexture, this.Position, null, Color.White, barrelAngle, Origin, 1.0f, SpriteEffects.None, 0);
            }
            // The eye is rotated about Origin, which is taken from cannonTexture, so its pivot
            // lines up with the barrel's pivot only if the two textures share a center.
            spriteBatch.Draw(eye, new Vector2(position.X, position.Y), null, Color.White, eyeAngle, Origin, 1.0f, SpriteEffects.None, 0);

            // The hit animation is only reset here, so it keeps showing the impact until a Draw
            // call sees hitReset at zero.
            if (hitReset <= TimeSpan.Zero) {
                hit.PlayAnimation(blank);
            }
        }

        /// <summary>
        /// Particle effects age only through this method, separately from Update, so the caller
        /// must invoke it every frame for the muzzle and impact particles to fade out.
        /// </summary>
        public void UpdateParticles(GameTime gameTime) {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            explosionEffect.Update(elapsed);
            sparkEffect.Update(elapsed);
        }

        public void DrawParticles(Matrix cameraTransform, Vector3 cameraPosition) {
        }

        public void DrawSparks(Matrix cameraTransform, Vector3 cameraPosition) {
        }
    }
}
