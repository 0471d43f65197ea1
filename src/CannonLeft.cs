/*
 * A stationary cannon fires bullets to the left on a fixed timer, kills the player on contact and
 * shows hit and particle effects. The constructor stores the level and position and calls
 * LoadContent, which builds the animations, a pool of ten bullets and two particle effects. Each
 * frame, Update counts down the firing timer, ages and recycles pooled bullets, triggers the
 * muzzle explosion when it is on screen and picks the cannon frame, then moves the bullets through
 * UpdateBullets. UpdateBullets sets hitReset and hitPosition on a hit, Update counts hitReset
 * down, and Draw blanks the hit animation once it expires.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;
using ProjectMercury.Controllers;

namespace OCD
{
    class CannonLeft
    {
        /// <summary>
        /// hitLanded plays at the spot where a bullet struck; blank is shown the rest of the time.
        /// </summary>
        Animation hitLanded; Animation blank;
        public AnimationPlayer hit;
        /// <summary>
        /// Seconds left on the hit display: set to 0.5 on each hit, reduced by elapsed time at the
        /// start of Update and clamped at zero. Sparks fire while it is at least 0.3, and Draw
        /// switches hit back to blank once it reaches zero.
        /// </summary>
        public TimeSpan hitReset;
        /// <summary>
        /// Centre of the bullet that made the most recent hit, on the player or on a wall.
        /// </summary>
        public Vector2 hitPosition;

        Level level;
        /// <summary>
        /// A reused pool of ten bullets. A bullet's slot here is also its slot in bulletTimeAlive,
        /// found with Array.IndexOf, so both arrays must keep the same length.
        /// </summary>
        Bullet[] bullets;
        // time each bullet has been alive, by bullet index
        TimeSpan[] bulletTimeAlive = new TimeSpan[10];
        /// <summary>
        /// Seconds until the next shot. It starts at 1.9, so the first shot comes slightly sooner
        /// than the 2.0-second interval used after each shot.
        /// </summary>
        float fireTime;
        Vector2 position;
        /// <summary>
        /// Hit box offset from the sprite's top-left corner, computed in LoadContent from the idle
        /// frame size.
        /// </summary>
        Rectangle localBounds;

        /// <summary>
        /// Smoke, flames, sparks and flash, played together at the muzzle on each shot.
        /// </summary>
        ParticleEffect explosionEffect;

        /// <summary>
        /// Sparks played where a bullet has hit something.
        /// </summary>
        ParticleEffect sparkEffect;

        /// <summary>
        /// Animations for fire.
        /// </summary>
        Animation cannon;
        Animation cannonFire;

        /// <summary>
        /// Animation playing for currently fired cannon.
        /// </summary>
        AnimationPlayer sprite;

        public Level Level
        {
            get { return level; }
        }

        public Vector2 Position
        {
            get { return position; }
        }

        public Rectangle BoundingRectangle
        {
            get
            {
                // The hit box comes from the position less the animation origin, plus the local
                // offset. For example, position (320, 448), origin (32, 64) and local bounds (0,
                // 0, 64, 64) give the rectangle (288, 384, 64, 64).
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        public CannonLeft(Level level, Vector2 position)
        {
            this.level = level;
            this.position = position;
            fireTime = 1.9f;
            hitReset = TimeSpan.FromSeconds(0);
            // Content loads here, so every animation, bullet and effect exists as soon as the
            // constructor returns.
            LoadContent();
        }

        public void LoadContent()
        {
            cannon = new Animation(level.content.Load<Texture2D>("Tiles/CannonLeft"), 0.1f, false, 1);
            cannonFire = new Animation(level.content.Load<Texture2D>("Tiles/CannonLeftFire"), 0.1f, false, 1);
            sprite.PlayAnimation(cannon);

            hitLanded = new Animation(level.content.Load<Texture2D>("Tiles/Hit"), 0.1f, false, 5);
            blank = new Animation(level.content.Load<Texture2D>("Sprites/Player/Blank"), 0.1f, false, 1);
            // hit starts on the blank animation, so nothing shows at a hit spot until the first
            // impact.
            hit.PlayAnimation(blank);
            
            bullets = new Bullet[10];
            for (int i = 0; i < 10; i++)
            {
                bullets[i] = new Bullet(level.content.Load<Texture2D>("Tiles/Bullet"));
            }

            // Calculate bounds within texture size.            
            int width = (int)(cannon.FrameWidth * 1.00);
            // With the 1.00 factor above, width and height equal the frame size, so left and top
            // come out as 0 and the box covers the whole frame. A smaller factor would centre the
            // box horizontally and align it to the frame's bottom edge.
            int left = (cannon.FrameWidth - width) / 2;
            int height = (int)(cannon.FrameHeight * 1.00);
            int top = cannon.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);


            // All four emitters added below go off together whenever explosionEffect is triggered.
            explosionEffect = new ParticleEffect();

            // Five grey smoke puffs leave a sphere shell. They fade and shrink to nothing, and the
            // gravity vector pulls them toward negative x.
            SphereEmitter emitter = new SphereEmitter()
            { Name = "SmokeTrail", Budget = 5, Term = 1.0f, ReleaseQuantity = 5, Enabled = true, ReleaseSpeed = new Range(-64, 64), ReleaseColour = new ColourRange() { Red = new Range(0.5019608f, 0.5019608f), Blue = new Range(0.5019608f, 0.5019608f), Green = new Range(0.5019608f, 0.5019608f) }, ReleaseOpacity = new Range(1, 1), ReleaseScale = new Range(12, 12), ReleaseRotation = new RotationRange() { Pitch = new Range(0, 0), Roll = new Range(0, 0), Yaw = new Range(0, 0) }, ParticleTextureAssetPath = "Cloud001", BlendMode = EmitterBlendMode.Alpha, Radius = 1, Radiate = true, Shell = true };
            { emitter.Modifiers.Add(new OpacityInterpolator2() { InitialOpacity = 0.1f, FinalOpacity = 0.0f }); }
            { emitter.Modifiers.Add(new ScaleInterpolator2() { InitialScale = 42.0f, FinalScale = 0.0f }); }
            { emitter.Modifiers.Add(new DampingModifier() { DampingCoefficient = 1.0f }); }
            { emitter.Modifiers.Add(new RotationModifier() { RotationRate = new Vector3(0, 0, 1.0f) }); }
            { emitter.Modifiers.Add(new ColourInterpolator2() { InitialColour = new Vector3(0.30588236f, 0.25490198f, 0.21176471f), FinalColour = new Vector3(0.5019608f, 0.5019608f, 0.5019608f) }); }
            { emitter.Modifiers.Add(new LinearGravityModifier() { GravityVector = new Vector3(-3, 0, 0), Strength = 30.0f }); }
            { emitter.Controllers.Add(new CooldownController() { CooldownPeriod = 0.25f }); }
            // Nine additive orange-red flame particles live for half a second and also drift
            // toward negative x.
            SphereEmitter secondaryEmitter = new SphereEmitter()
            { Name = "Flames", Budget = 9, Term = 0.5f, ReleaseQuantity = 9, Enabled = true, ReleaseSpeed = new Range(-50, 50), ReleaseColour = new ColourRange() { Red = new Range(0.8f, 1.0f), Blue = new Range(0, 0), Green = new Range(0.5f, 0.5f) }, ReleaseOpacity = new Range(1, 1), ReleaseScale = new Range(8, 16), ReleaseRotation = new RotationRange() { Pitch = new Range(0, 0), Roll = new Range(-1.471f, 1.471f), Yaw = new Range(0, 0) }, ParticleTextureAssetPath = "Particle004", BlendMode = EmitterBlendMode.Add, Radius = 1, Radiate = true, Shell = true };
            { secondaryEmitter.Modifiers.Add(new OpacityInterpolator2() { InitialOpacity = 0.5f, FinalOpacity = 0.0f }); }
            { secondaryEmitter.Modifiers.Add(new DampingModifier() { DampingCoefficient = 1.0f }); }
            { secondaryEmitter.Modifiers.Add(new RotationModifier() { RotationRate = new Vector3(0, 0, 1.0f) }); }
            { secondaryEmitter.Controllers.Add(new CooldownController() { CooldownPeriod = 0.25f }); }
            { secondaryEmitter.Modifiers.Add(new LinearGravityModifier() { GravityVector = new Vector3(-3, 0, 0), Strength = 25.0f }); }
            // Twelve small additive sparks, damped twice as strongly as the smoke.
            PointEmitter finalEmitter = new PointEmitter()
            { Name = "Sparks", Budget = 12, Term = 0.375f, ReleaseQuantity = 12, Enabled = true, ReleaseSpeed = new Range(-75, 75), ReleaseColour = new ColourRange() { Red = new Range(1.0f, 1.0f), Blue = new Range(0.752f, 0.752f), Green = new Range(0.878f, 0.878f) }, ReleaseOpacity = new Range(1, 1), ReleaseScale = new Range(3, 7), ReleaseRotation = new RotationRange() { Pitch = new Range(0, 0), Roll = new Range(0, 0), Yaw = new Range(0, 0) }, ParticleTextureAssetPath = "Particle005", BlendMode = EmitterBlendMode.Add };
            { finalEmitter.Modifiers.Add(new OpacityInterpolator2() { InitialOpacity = 1.0f, FinalOpacity = 0.0f }); }
            { finalEmitter.Modifiers.Add(new DampingModifier() { DampingCoefficient = 2.0f }); }
            { finalEmitter.Controllers.Add(new CooldownController() { CooldownPeriod = 0.25f }); }
            // One large white flash that lasts a tenth of a second.
            PointEmitter flashEmitter = new PointEmitter()
            { Name = "Flash", Budget = 1, Term = 0.1f, ReleaseQuantity = 1, Enabled = true, ReleaseSpeed = new Range(50, 50), ReleaseColour = new ColourRange() { Red = new Range(1.0f, 1.0f), Blue = new Range(1.0f, 1.0f), Green = new Range(1.0f, 1.0f) }, ReleaseOpacity = new Range(0.5f, 0.5f), ReleaseScale = new Range(96, 96), ReleaseRotation = new RotationRange() { Pitch = new Range(0, 0), Roll = new Range(0, 0), Yaw = new Range(0, 0) }, ParticleTextureAssetPath = "Particle005", BlendMode = EmitterBlendMode.Add };
            { flashEmitter.Modifiers.Add(new OpacityInterpolator2() { InitialOpacity = 1.0f, FinalOpacity = 0.0f }); }
            { flashEmitter.Controllers.Add(new CooldownController() { CooldownPeriod = 0.25f }); }
            { explosionEffect.Emitters.Add(emitter); }
            { explosionEffect.Emitters.Add(secondaryEmitter); }
            { explosionEffect.Emitters.Add(finalEmitter); }
            { explosionEffect.Emitters.Add(flashEmitter); }

            // Each emitter's texture is loaded and Initialise is called, matched by the emitter's
            // name. Renaming an emitter above means changing the matching string here, or that
            // emitter gets no texture and no initialisation.
            foreach (AbstractEmitter particleEmitter in explosionEffect.Emitters)
            {
                if (particleEmitter.Name == "SmokeTrail")
                {
                    particleEmitter.ParticleTexture = level.content.Load<Texture2D>("Cloud001");
                    particleEmitter.Initialise();
                }
                if (particleEmitter.Name == "Flames")
                {
                    particleEmitter.ParticleTexture = level.content.Load<Texture2D>("Particle004");
                    particleEmitter.Initialise();
                }
                if (particleEmitter.Name == "Sparks")
                {
                    particleEmitter.ParticleTexture = level.content.Load<Texture2D>("Particle005");
                    particleEmitter.Initialise();
                }
                if (particleEmitter.Name == "Flash")
                {
                    particleEmitter.ParticleTexture = level.content.Load<Texture2D>("Particle005");
                    particleEmitter.Initialise();
                }
            }


            sparkEffect = new ParticleEffect();

            // Five sparks shrink from scale 30 to 0 while shifting from pale yellow to orange. The
            // gravity vector pulls them toward positive x.
            PointEmitter sparkEmitter = new PointEmitter()
            { Name = "Sparks", Budget = 5, Term = 0.4f, ReleaseQuantity = 5, Enabled = true, ReleaseSpeed = new Range(75, -75), ReleaseColour = new ColourRange() { Red = new Range(1.0f, 1.0f), Blue = new Range(1.0f, 1.0f), Green = new Range(1.0f, 1.0f) }, ReleaseOpacity = new Range(0.8f, 0.8f), ReleaseScale = new Range(8, 16), ReleaseRotation = new RotationRange() { Pitch = new Range(0, 0), Roll = new Range(0, 0), Yaw = new Range(0, 0) }, ParticleTextureAssetPath = "Particle006", BlendMode = EmitterBlendMode.Alpha };
            { sparkEmitter.Modifiers.Add(new LinearGravityModifier() { GravityVector = new Vector3(100, 0, 0), Strength = 2.0f }); }
            { sparkEmitter.Modifiers.Add(new ColourInterpolator2() { InitialColour = new Vector3(1.0f, 1.0f, 0.75f), FinalColour = new Vector3(1.0f, 0.75f, 0.0f) }); }
            { sparkEmitter.Modifiers.Add(new ScaleInterpolator2() { InitialScale = 30.0f, FinalScale = 0.0f }); }
            { sparkEmitter.Controllers.Add(new CooldownController() { CooldownPeriod = 0.25f }); }

            { sparkEffect.Emitters.Add(sparkEmitter); }

            // Same name-matched texture loading and initialisation as for the explosion emitters.
            foreach (AbstractEmitter particleEmitter in sparkEffect.Emitters)
            {
                if (particleEmitter.Name == "Sparks")
                {
                    particleEmitter.ParticleTexture = level.content.Load<Texture2D>("Particle006");
                    particleEmitter.Initialise();
                }
            }
        }

        public void Update(GameTime gameTime)
        {
            
            hitReset -= gameTime.ElapsedGameTime;
            if (hitReset < TimeSpan.Zero) hitReset = TimeSpan.Zero;

            //Update Bullets
            foreach (Bullet bullet in bullets)
            {
                if (bullet.alive)
                {
                    // The bullet's slot number selects its age entry, which relies on each bullet
                    // appearing only once in the pool.
                    int i = Array.IndexOf(bullets, bullet);
                    bulletTimeAlive[i] += gameTime.ElapsedGameTime;
                    // Bullets that never hit anything are retired after 10 seconds. With one shot
                    // every 2 seconds, the timer alone never fills all ten slots.
                    if (bulletTimeAlive[i] >= TimeSpan.FromSeconds(10.0f))
                    {
                        bullet.alive = false;
                    }
                }
            }


            //FireBullets
            if (fireTime > 0)
                fireTime = Math.Max(0.0f, fireTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

            // Firing resets the timer to 2.0 and triggers the explosion even if FireBullet finds
            // no free slot. Any overshoot past zero is discarded, because the clamp above holds
            // the timer at 0.
            if (fireTime <= 0.0f)
            {
                FireBullet();
                fireTime = 2.0f;

                // The muzzle point sits 2 pixels left of and 24 pixels above the cannon position.
                // It is built as a Vector3 because Trigger takes one by reference.
                Vector3 position = new Vector3(this.position.X - 2, this.position.Y - 24, 0f);

                // The explosion only triggers when the muzzle point lies inside a 1280 by 768 area
                // starting at the camera position, edges included.
                if (((level.cameraPositionXAxis + 1280) >= position.X) && (position.X >= (level.cameraPositionXAxis))
                    && ((level.cameraPositionYAxis + 768) >= position.Y) && (position.Y >= (level.cameraPositionYAxis)))
                {

                    explosionEffect.Trigger(ref position);
                }

            }

            // The firing frame shows just before and just after a shot. The timer equals exactly
            // 2.0 on the firing update itself, so that update shows the idle frame. At 60 updates
            // per second, the next update reads about 1.983 and shows the fire frame, as does one
            // reading of about 0.033 before the next shot.
            if ((fireTime > 0.0f && fireTime <= 0.05f) || (fireTime < 2.0f && fireTime >= 1.95f))
            {
                sprite.PlayAnimation(cannonFire);
            }
            else
            {
                sprite.PlayAnimation(cannon);
            }
            
            // Bullets move after firing, so a new bullet already travels one step in the update it
            // was fired.
            UpdateBullets();
        }

        private void FireBullet()
        {
            foreach (Bullet bullet in bullets)
            {
                // The first free slot is used, and the break limits each call to a single bullet.
                if (!bullet.alive)
                {
                    bullet.alive = true;
                    bulletTimeAlive[Array.IndexOf(bullets, bullet)] = TimeSpan.Zero;
                    // This centres the bullet horizontally on the idle frame and half a frame
                    // above the cannon position. For example, a 64 by 64 frame at (200, 300) and
                    // an 8 by 8 bullet give (228, 264).
                    bullet.position = new Vector2(this.position.X + cannon.FrameWidth / 2 - bullet.sprite.Width / 2, this.position.Y - cannon.FrameHeight / 2 - bullet.sprite.Height / 2);
                    // The velocity is positive but UpdateBullets subtracts it, so bullets travel
                    // left.
                    bullet.velocity = new Vector2(16.0f, 0.0f);                    
                    break;
                }
            }
        }

        private void UpdateBullets()
        {
            foreach(Bullet bullet in bullets)
                if (bullet.alive)
                {

                    // Each bullet moves a fixed 16 pixels per update, not scaled by elapsed time,
                    // so its speed follows the update rate.
                    bullet.position -= bullet.velocity;

                    Rectangle bulletRectangle = new Rectangle((int)bullet.position.X, (int)bullet.position.Y, bullet.sprite.Width, bullet.sprite.Height);

                    // The isAlive check stops a bullet from killing a player who is already dead.
                    if (bulletRectangle.Intersects(this.level.Player.BoundingRectangle) && this.level.Player.isAlive)
                    {
                        this.level.OnPlayerKilled(Vector2.Zero, 0);
                        hitPosition = new Vector2(bullet.position.X + bullet.sprite.Width / 2, bullet.position.Y + bullet.sprite.Height / 2);
                        hit.PlayAnimation(hitLanded);
                        hitReset = TimeSpan.FromSeconds(0.5f);
                        bullet.alive = false;
                    }
                    // A 4 by 4 box around the bullet's centre is what gets tested against the tile
                    // grid.
                    Rectangle headBounds = new Rectangle(bulletRectangle.Center.X - 2, bulletRectangle.Center.Y - 2, 4, 4);
                    // Tile indices covering the 4x4 head box. With 64-pixel tiles and a box
                    // spanning x 126 to 130, left = floor(1.97) = 1 and right = ceil(2.03) - 1 = 2,
                    // so both tiles are tested. The -1 stops a box that ends exactly on a tile
                    // edge from reaching into the next tile.
                    int leftTile = (int)Math.Floor((float)headBounds.Left / Tile.Width);
                    int rightTile = (int)Math.Ceiling(((float)headBounds.Right / Tile.Width)) - 1;
                    int topTile = (int)Math.Floor((float)headBounds.Top / Tile.Height);
                    int bottomTile = (int)Math.Ceiling(((float)headBounds.Bottom / Tile.Height)) - 1;

                    for (int y = topTile; y <= bottomTile; ++y)
                    {
                        for (int x = leftTile; x <= rightTile; ++x)
                        {
                            // An impassable tile under the head box retires the bullet and records
                            // its centre as the hit position.
                            TileCollision collision = Level.GetCollision(x, y);
                            if (collision == TileCollision.Impassable && bulletRectangle.Intersects(headBounds))
                            {
                                hitPosition = new Vector2(bullet.position.X + bullet.sprite.Width / 2, bullet.position.Y + bullet.sprite.Height / 2);
                                hit.PlayAnimation(hitLanded);
                                hitReset = TimeSpan.FromSeconds(0.5f);
                                bullet.alive = false;
                            }
                        }
                    }

                    

                }

            // hitReset starts at 0.5 and falls each update, so sparks are triggered on every
            // update during roughly the first 0.2 seconds after the latest hit. They are triggered
            // only when the hit point lies within the 1280 by 768 view.
            if (hitReset >= TimeSpan.FromSeconds(0.3f) && ((level.cameraPositionXAxis + 1280) >= hitPosition.X) && (hitPosition.X >= (level.cameraPositionXAxis))
                && ((level.cameraPositionYAxis + 768) >= hitPosition.Y) && (hitPosition.Y >= (level.cameraPositionYAxis)))
            {
                Vector3 spawnWorldPosition = new Vector3(hitPosition, 0.0f);

                sparkEffect.Trigger(ref spawnWorldPosition);
            }
        }


        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {

            // Live bullets are drawn untinted at their stored top-left position.
            foreach (Bullet bullet in bullets)
                if (bullet.alive)
                {
                    spriteBatch.Draw(bullet.sprite, bullet.position, Color.White);
                }

            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);
            // The hit animation is reset to blank here, once the 0.5-second timer set on a hit has
            // run out. This method does not draw hit.
            if (hitReset <= TimeSpan.Zero)
            {
                hit.PlayAnimation(blank);
            }
        }

        public void UpdateParticles(GameTime gameTime)
        {
            // Both effects advance by the same elapsed seconds. This must run every frame for
            // triggered particles to move, fade and expire.
            float elapsedGameTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            explosionEffect.Update(elapsedGameTime);
            
            sparkEffect.Update(elapsedGameTime);
        }

        public void DrawParticles(Matrix cameraTransform, Vector3 cameraPosition)
        {
        }

        public void DrawSparks(Matrix cameraTransform, Vector3 cameraPosition)
        {
        }

    }
}
