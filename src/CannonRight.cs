/*
 * Runs one right-facing cannon in a level. It fires a bullet every two seconds from a pool of ten
 * and moves each live bullet right by a fixed step. A bullet ends on touching a living player,
 * which kills the player, on entering an impassable tile, or after ten seconds. The constructor
 * stores the level and position, then LoadContent builds the animations, the bullet pool, the
 * bounds and two particle effects. Each frame Update runs timers, fires, picks the cannon frame
 * and calls UpdateBullets; Draw renders and clears the hit animation, and UpdateParticles advances
 * both effects. The hit, hitReset and hitPosition fields are public, so code outside this class
 * can read or change the hit state.
 */
#region Using Statements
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
using ProjectMercury.Renderers;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Controllers;
using Microsoft.Xna.Framework.Storage;
#endregion
namespace OCD
{
    /// <summary>
    /// A cannon that fires bullets to the right.
    /// </summary>
    class CannonRight
    {
        #region Fields

        Level level;
        /// <summary>
        /// Fixed pool of ten bullets, filled once in LoadContent; a bullet is reused by flipping
        /// its alive flag, so no bullets are created after loading.
        /// </summary>
        Bullet[] bullets;
        // time each bullet has been alive, by bullet index
        TimeSpan[] bulletTicks = new TimeSpan[10];
        /// <summary>
        /// Seconds left until the next shot, never below zero; it starts at 1.9 and is reset to 2.0
        /// after each shot.
        /// </summary>
        float fireTime;
        /// <summary>
        /// hitLanded is the five-frame impact animation; blank is what the hit player shows when no
        /// impact is on screen.
        /// </summary>
        Animation hitLanded, blank;
        public AnimationPlayer hit;
        /// <summary>
        /// Counts down from 0.5 seconds after each impact and is clamped at zero; Draw switches the
        /// hit player back to blank at zero, and UpdateBullets emits sparks while it is still at
        /// least 0.3.
        /// </summary>
        public TimeSpan hitReset;
        /// <summary>
        /// Centre of the most recent impact, used both for the hit animation and as the spark
        /// origin.
        /// </summary>
        public Vector2 hitPosition;
        Vector2 position;
        /// <summary>
        /// Collision box relative to the sprite's top-left corner; LoadContent makes it cover the
        /// whole cannon frame.
        /// </summary>
        Rectangle localBounds;
        Animation cannon, cannonFire;
        AnimationPlayer sprite;
        /// <summary>
        /// Muzzle blast of smoke, flames, sparks and a flash, triggered at each shot when the
        /// cannon is on screen.
        /// </summary>
        ParticleEffect explosionEffect;
        /// <summary>
        /// Small spark burst triggered at impact points.
        /// </summary>
        ParticleEffect sparkEffect;
        #endregion

        #region Properties
        public Level Level
        {
            get
            {
                return level;
            }
        }
        public Vector2 Position
        {
            get
            {
                return position;
            }
        }
        public Rectangle BoundingRectangle
        {
            get
            {
                // The sprite's top-left corner is Position minus the sprite origin, rounded to
                // whole pixels, and localBounds is then offset from it. With Position (100,200),
                // origin (16,32) and localBounds (0,0,32,32) the result is (84,168,32,32).
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }
        #endregion

        #region Initialization

        /// <summary>
        /// LoadContent runs inside the constructor, so the level's content manager must already be
        /// usable when a cannon is created.
        /// </summary>
        public CannonRight(Level level, Vector2 position)
        {
            this.level = level;
            this.position = position;
            // The first shot comes 1.9 seconds after creation; later shots come every 2.0 seconds.
            fireTime = 1.9f;
            hitReset = TimeSpan.FromSeconds(0.0);
            LoadContent();
        }

        public void LoadContent()
        {
            cannon = new Animation(Level.content.Load<Texture2D>("Tiles/CannonRight"), 0.1f, false, 1);
            cannonFire = new Animation(Level.content.Load<Texture2D>("Tiles/CannonRightFire"), 0.1f, false, 1);
            // The cannon animation must be loaded before localBounds is computed below, because
            // the bounds are taken from its frame size.
            sprite.PlayAnimation(cannon);

            hitLanded = new Animation(Level.content.Load<Texture2D>("Tiles/Hit"), 0.1f, false, 5);
            blank = new Animation(Level.content.Load<Texture2D>("Sprites/Player/Blank"), 0.1f, false, 1);
            // The hit player starts on the blank animation, so nothing shows until a bullet lands.
            hit.PlayAnimation(blank);

            // Create a new set of bullets, all of which are initially inactive
            bullets = new Bullet[10];
     
            for (int i = 0; i < bullets.Length; ++i)
            {
                bullets[i] = new Bullet( Level.content.Load<Texture2D>("Tiles/Bullet") );
            }
            // The 1.0 factors keep the full frame, so left and top come out as zero: a 32x32 frame
            // gives bounds (0,0,32,32).
            int width = (int)(cannon.FrameWidth * 1.0);
            int left = (cannon.FrameWidth - width) / 2;
            int height = (int)(cannon.FrameHeight * 1.0);
            int top = cannon.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);

            explosionEffect = new ParticleEffect();

            // Smoke puff: five particles released at once, each living one second, that
            // darken-tinted, grow from scale 42 toward zero and drift right under a small gravity.
            SphereEmitter smoke = new SphereEmitter
            {
                Name = "SmokeTrail",
                Budget = 5,
                Term = 1,
                ReleaseQuantity = 5,
                Enabled = true,
                ReleaseSpeed = new Range(-64.0f, 64.0f),
                ReleaseColour = new ColourRange
                {
                    Red = new Range(128f / 255f, 128f / 255f),
                    Green = new Range(128f / 255f, 128f / 255f),
                    Blue = new Range(128f / 255f, 128f / 255f),
                },
                ReleaseOpacity = new Range(1.0f, 1.0f),
                ReleaseScale = new Range(12f, 12f),
                ReleaseRotation = new RotationRange
                {
                    Pitch = new Range(0, 0),
                    Yaw = new Range(0, 0),
                    Roll = new Range(0, 0),
                },
                ParticleTextureAssetPath = "Cloud001",
                BlendMode = EmitterBlendMode.Alpha,

                Radius = 1,
                Radiate = true,
                Shell = true,
                Modifiers = 
                {
                    new OpacityInterpolator2 { InitialOpacity = 0.1f, FinalOpacity = 0 },
                        new ScaleInterpolator2 { InitialScale = 42, FinalScale = 0 },
                        new DampingModifier { DampingCoefficient = 1 },
                        new RotationModifier { RotationRate = new Vector3(0, 0, 1) },
                        new ColourInterpolator2
                        {
                            InitialColour = new Vector3(78f/255f,65f/255f,54f/255f),
                            FinalColour = new Vector3(128f/255f,128f/255f,128f/255f),
                        },
                        new LinearGravityModifier { GravityVector = new Vector3(3, 0, 0), Strength = 30 },
                },
                Controllers = 
                {
                    new CooldownController
                    {
                        CooldownPeriod= 0.25f,
                    }
                }
            };

            // Flames: nine additive particles in orange-red tones living half a second, fading
            // from half opacity and pushed right like the smoke.
            SphereEmitter flames = new SphereEmitter
            {
                Name = "Flames",
                Budget = 9,
                Term = 0.5f,
                ReleaseQuantity = 9,
                Enabled = true,
                ReleaseSpeed = new Range(-50.0f, 50.0f),
                ReleaseColour = new ColourRange
                {
                    Red = new Range(204f / 255f, 255f / 255f),
                    Green = new Range(0.5f, 0.5f),
                    Blue = new Range(0f / 255f, 0f / 255f),
                },
                ReleaseOpacity = new Range(1.0f, 1.0f),
                ReleaseScale = new Range(8f, 16f),
                ReleaseRotation = new RotationRange
                {
                    Pitch = new Range(0, 0),
                    Yaw = new Range(0, 0),
                    Roll = new Range(-1.471f, 1.471f),
                },
                ParticleTextureAssetPath = "Particle004",
                BlendMode = EmitterBlendMode.Add,

                Radius = 1,
                Radiate = true,
                Shell = true,
                Modifiers = 
                {
                    new OpacityInterpolator2 { InitialOpacity = 0.5f, FinalOpacity = 0 },
                    new DampingModifier { DampingCoefficient = 1 },
                    new RotationModifier { RotationRate = new Vector3(0, 0, 1) },
                    new LinearGravityModifier { GravityVector = new Vector3(3, 0, 0), Strength = 25 },
                },
                Controllers = 
                {
                    new CooldownController
                    {
                        CooldownPeriod= 0.25f,
                    }
                }
            };

            // Sparks: twelve small additive particles living 0.375 seconds, released from a single
            // point and damped twice as hard as the smoke.
            PointEmitter sparks = new PointEmitter
            {
                Name = "Sparks",
                Budget = 12,
                Term = 0.375f,
                ReleaseQuantity = 12,
                Enabled = true,
                ReleaseSpeed = new Range(-75, 75),
                ReleaseColour = new ColourRange
                {
                    Red = new Range(255f / 255f, 255f / 255f),
                    Green = new Range(0.878f, 0.878f),
                    Blue = new Range(0.752f, 0.752f),
                },
                ReleaseOpacity = new Range(1f, 1f),
                ReleaseScale = new Range(3f, 7f),
                ReleaseRotation = new RotationRange
                {
                    Pitch = new Range(0, 0),
                    Yaw = new Range(0, 0),
                    Roll = new Range(0, 0),
                },
                ParticleTextureAssetPath = "Particle005",
                BlendMode = EmitterBlendMode.Add,

                Modifiers = 
                {
                    new OpacityInterpolator2 { InitialOpacity = 1f, FinalOpacity = 0f },
                    new DampingModifier { DampingCoefficient = 2, },
                },
                Controllers = 
                {
                    new CooldownController
                    {
                        CooldownPeriod= 0.25f,
                    }
                }
            };

            // Flash: a single large, half-opaque white particle that lasts a tenth of a second.
            PointEmitter flash = new PointEmitter
            {
                Name = "Flash",
                Budget = 1,
                Term = 0.1f,
                ReleaseQuantity = 1,
                Enabled = true,
                ReleaseSpeed = new Range(50, 50),
                ReleaseColour = new ColourRange
                {
                    Red = new Range(255f / 255f, 255f / 255f),
                    Green = new Range(255f / 255f, 255f / 255f),
                    Blue = new Range(255f / 255f, 255f / 255f),
                },
                ReleaseOpacity = new Range(0.5f, 0.5f),
                ReleaseScale = new Range(96f, 96f),
                ReleaseRotation = new RotationRange
                {
                    Pitch = new Range(0, 0),
                    Yaw = new Range(0, 0),
                    Roll = new Range(0, 0),
                },
                ParticleTextureAssetPath = "Particle005",
                BlendMode = EmitterBlendMode.Add,

                Modifiers = 
                {
                    new OpacityInterpolator2 { InitialOpacity = 1f, FinalOpacity = 0f },
                },
                Controllers = 
                {
                    new CooldownController
                    {
                        CooldownPeriod= 0.25f,
                    }
                }
            };

            // All four emitters share one effect, so a single Trigger call in Update releases them
            // together at the same position.
            explosionEffect.Emitters.Add(smoke);
            explosionEffect.Emitters.Add(flames);
            explosionEffect.Emitters.Add(sparks);
            explosionEffect.Emitters.Add(flash);
            // Textures are matched to emitters by name before Initialise is called; an emitter
            // whose name matched none of these checks would be left without a texture or
            // initialisation.
            foreach (AbstractEmitter e in explosionEffect.Emitters)
            {
                if (e.Name == "SmokeTrail")
                {
                    e.ParticleTexture = Level.content.Load<Texture2D>("Cloud001");
                    e.Initialise();
                }
                if (e.Name == "Flames")
                {
                    e.ParticleTexture = Level.content.Load<Texture2D>("Particle004");
                    e.Initialise();
                }
                if (e.Name == "Sparks")
                {
                    e.ParticleTexture = Level.content.Load<Texture2D>("Particle005");
                    e.Initialise();
                }
                if (e.Name == "Flash")
                {
                    e.ParticleTexture = Level.content.Load<Texture2D>("Particle005");
                    e.Initialise();
                }
            }
            // Kept as its own effect so impacts can be triggered at hitPosition independently of
            // the muzzle blast.
            sparkEffect = new ParticleEffect();
            PointEmitter spark = new PointEmitter
            {
                Name = "Sparks",
                Budget = 5,
                Term = 0.4f,
                ReleaseQuantity = 5,
                Enabled = true,
                ReleaseSpeed = new Range(75, -75),
                ReleaseColour = new ColourRange
                {
                    Red = new Range(255f / 255f, 255f / 255f),
                    Green = new Range(255f / 255f, 255f / 255f),
                    Blue = new Range(255f / 255f, 255f / 255f),
                },
                ReleaseOpacity = new Range(0.8f, 0.8f),
                ReleaseScale = new Range(8f, 16f),
                ReleaseRotation = new RotationRange
                {
                    Pitch = new Range(0, 0),
                    Yaw = new Range(0, 0),
                    Roll = new Range(0, 0),
                },
                ParticleTextureAssetPath = "Particle006",
                BlendMode = EmitterBlendMode.Alpha,
                Modifiers =
                {
                    new LinearGravityModifier { GravityVector = new Vector3 (-100, 0, 0), Strength = 2 },
                    new ColourInterpolator2
                    {
                        InitialColour = new Vector3(1f, 1f, 0.75f),
                        FinalColour = new Vector3(1f, 0.75f, 0f),
                    },
                    new ScaleInterpolator2 { InitialScale = 30, FinalScale = 0 },
                },
                Controllers =
                {
                    new CooldownController
                    {
                        CooldownPeriod= 0.25f,
                    }
                }

            };

            // The name check below must match this emitter's Name for it to get its texture and be
            // initialised.
            sparkEffect.Emitters.Add(spark);
            foreach (AbstractEmitter e in sparkEffect.Emitters)
            {
                if (e.Name == "Sparks")
                {
                    e.ParticleTexture = Level.content.Load<Texture2D>("Particle006");
                    e.Initialise();
                }
            }
        }


        #endregion

        #region Update and Draw

        /// <summary>
        /// Counts down to the next shot, fires and moves the bullets.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Runs every frame whether or not a hit happened; the clamp keeps it at zero so the
            // later comparisons stay simple.
            hitReset = hitReset - gameTime.ElapsedGameTime;
            if (hitReset < TimeSpan.Zero) hitReset = TimeSpan.Zero;
            // Expire old bullets.
            foreach (Bullet bullet in bullets)
            {
                if (bullet.alive)
                {
                    // Array.IndexOf matches by reference, which finds this slot because each pool
                    // entry is a separate Bullet object.
                    int i = Array.IndexOf(bullets, bullet);
                    bulletTicks[i] += gameTime.ElapsedGameTime;
                    // After ten seconds alive the bullet is retired and its slot becomes free for
                    // FireBullet. With a shot every two seconds and no collisions, about five
                    // slots are in use at once.
                    if (bulletTicks[i] >= TimeSpan.FromSeconds(10))
                    {
                        bullet.alive = false;
                    }
                }
            }

            if (fireTime > 0f)
            {
                // Subtracts real elapsed seconds and clamps at zero, so a long frame cannot push
                // the timer negative.
                fireTime = Math.Max(0.0f, fireTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
            }

            if (fireTime <= 0.0f)
            {
                // If all ten slots are alive, FireBullet finds no free bullet and this shot is
                // skipped, but the timer and muzzle effect still reset.
                FireBullet();
                fireTime = 2.0f;
                // The blast origin sits 2 pixels right of and 24 pixels above the cannon's
                // position.
                Vector3 cannonPosition = new Vector3(this.position.X + 2, this.position.Y - 24, 0);
                // The effect is only triggered when the point lies inside a 1280 by 768 window
                // whose top-left is the camera position, edges included.
                if (level.cameraPositionXAxis + 1280f >= cannonPosition.X &&
                    cannonPosition.X >= level.cameraPositionXAxis &&
                    level.cameraPositionYAxis + 768f >= cannonPosition.Y &&
                    cannonPosition.Y >= level.cameraPositionYAxis)
                {
                    explosionEffect.Trigger(ref cannonPosition);
                }
            }

             // Shows the firing frame during the last 0.05 seconds before a shot and the first
             // 0.05 seconds after it. After a shot fireTime is 2.0, so the firing frame stays
             // until it drops below 1.95. The opening 1.9-second wait shows the plain cannon until
             // 0.05 remains.
             if (fireTime <= 0.05f || fireTime >= 1.95f)
             {
                 sprite.PlayAnimation(cannonFire);
             }
            else
             {
                 sprite.PlayAnimation(cannon);
            }

            // Bullets move after firing, so a bullet fired this frame takes its first step in the
            // same update.
            UpdateBullets();
        }

        /// <summary>
        /// Starts the first dead bullet in the pool and its ten-second timer; later dead slots are
        /// left alone because of the break.
        /// </summary>
        private void FireBullet()
        {
            foreach (Bullet bullet in bullets)
            {
                if (!bullet.alive)
                {
                    //start off in a live state
                    bullet.alive = true;
                    // The lifetime counter for this slot is cleared so the ten-second expiry in
                    // Update counts from this shot.
                    bulletTicks[Array.IndexOf(bullets, bullet)] = TimeSpan.Zero;
                    //position it at the cannon position
                    bullet.position = new Vector2(this.position.X - cannon.FrameWidth / 2 - bullet.sprite.Width / 2,
                        this.position.Y - cannon.FrameHeight / 2 - bullet.sprite.Height / 2);
                    //fixed horizontal speed to the right
                    bullet.velocity = new Vector2(16f, 0f);

                    //stop looking for a free bullet
                    break;
                }
            }
        }

        /// <summary>
        /// Moves every live bullet one step and checks it first against the player and then against
        /// the tiles under its centre. A bullet that hits the player this frame still goes through
        /// the tile check, which can overwrite hitPosition.
        /// </summary>
        private void UpdateBullets()
        {
            foreach (Bullet bullet in bullets)
            {
                if (bullet.alive)
                {
                    //move it according to its velocity
                    bullet.position += bullet.velocity;
                    //a rectangle from the corners of the sprite
                    Rectangle rectangle = new Rectangle((int)bullet.position.X, (int)bullet.position.Y, bullet.sprite.Width, bullet.sprite.Height);
                    // A dead player is ignored, so bullets pass through the player's box during
                    // death.
                    if (rectangle.Intersects(Level.Player.BoundingRectangle) && Level.Player.isAlive)
                    {
                        // Killing the player goes through the level, which receives a zero vector
                        // and zero.
                        level.OnPlayerKilled(Vector2.Zero, 0);
                        // The vertical centre here uses half the impact animation's frame height,
                        // while the wall case below uses half the bullet sprite height.
                        hitPosition = new Vector2(bullet.position.X + bullet.sprite.Width / 2, bullet.position.Y + hitLanded.FrameHeight / 2);
                        hit.PlayAnimation(hitLanded);
                        // 0.5 seconds of hit state: sparks are emitted while at least 0.3 remains,
                        // and the hit player returns to blank when it reaches zero.
                        hitReset = TimeSpan.FromSeconds(0.5);
                        bullet.alive = false;
                    }
                    //create a rectangle for where this bullet is
                    Rectangle spriteBounds = new Rectangle(rectangle.Center.X - 2, rectangle.Center.Y - 2, 4, 4);
                    
                    //hit a wall?
                    //test the tiles this rectangle covers in tile space
                    float left = (float)Math.Floor((float)spriteBounds.Left / Tile.Width);
                    // Rectangle.Right is exclusive, hence ceiling minus one for the last tile
                    // touched. With 40-pixel tiles, left edge 78 and right edge 82, the range runs
                    // from column 1 to column 2.
                    float right = (float)Math.Ceiling(((float)spriteBounds.Right / Tile.Width)) - 1;
                    float top = (float)Math.Floor((float)spriteBounds.Top / Tile.Height);
                    float bottom = (float)Math.Ceiling(((float)spriteBounds.Bottom / Tile.Height)) - 1;

                    // For each potentially colliding tile,
                    for (int y = (int)top; y <= (int)bottom; ++y)
                    {
                        // Every covered tile is tested, and several impassable tiles in one frame
                        // all set the same hit state again.
                        for (int x = (int)left; x <= (int)right; ++x)
                        {
                            // If this tile is collidable,
                            TileCollision collision = Level.GetCollision(x, y);
                            // Only impassable tiles stop a bullet; any other collision kind lets
                            // it pass.
                            if (collision == TileCollision.Impassable && rectangle.Intersects(spriteBounds))
                            {
                                hitPosition = new Vector2(bullet.position.X + bullet.sprite.Width / 2, bullet.position.Y + bullet.sprite.Height / 2);
                                hit.PlayAnimation(hitLanded);
                                hitReset = TimeSpan.FromSeconds(0.5);
                                bullet.alive = false;
                            }
                        }
                    }
                }
                // This check sits inside the loop over the pool, so it runs once for every slot,
                // live or dead, each frame. Sparks are requested during the first 0.2 seconds
                // after a hit.
                if (hitReset >= TimeSpan.FromSeconds(0.3)) //since just hit
                {
                    // Uses the same 1280 by 768 camera-window test as the muzzle blast, so
                    // off-screen impacts make no sparks.
                    if (level.cameraPositionXAxis + 1280f >= hitPosition.X &&
                        hitPosition.X >= level.cameraPositionXAxis &&
                        level.cameraPositionYAxis + 768f >= hitPosition.Y &&
                        hitPosition.Y >= level.cameraPositionYAxis)
                    {    
                        Vector3 hitPositionZ = new Vector3(hitPosition, 0);
                        // The effect takes a Vector3, so the 2D hit point is lifted onto z = 0.
                        sparkEffect.Trigger(ref hitPositionZ);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the cannon and its bullets.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Draw that sprite.
            foreach (Bullet bullet in bullets)
            {
                // Dead bullets keep their last position but are skipped, so they are neither drawn
                // nor collided.
                if (bullet.alive)
                {
                    spriteBatch.Draw(bullet.sprite, bullet.position, Color.White);
                }
            }
            // Bullets are drawn before the cannon, so the cannon sprite covers a freshly fired
            // bullet where they overlap.
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);

            // Clearing the impact animation happens here rather than in Update, so the hit player
            // only returns to blank on frames where Draw is called.
            if (hitReset <= TimeSpan.Zero)
            {
                hit.PlayAnimation(blank);
            }
        }

        /// <summary>
        /// Updates particle effects.
        /// </summary>
        /// <param name="gameTime">Provides current and past game time values.</param>
        public void UpdateParticles(GameTime gameTime)
        {
            // Both effects advance by the frame's elapsed seconds; if this method is not called,
            // their particles stop moving and fading.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            explosionEffect.Update(elapsed);

            sparkEffect.Update(elapsed);
        }


		public void DrawParticles(Matrix cameraTransform, Vector3 cameraPosition)
		{
		}

        public void DrawSparks(Matrix cameraTransform, Vector3 cameraPosition)
        {
        }

        #endregion
    }
}
