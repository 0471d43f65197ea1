using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Controllers;

namespace OCD
{
    class CannonDown
    {
        Level level;

        // The animations
        Animation hitLanded;
        Animation blank;

        // The animation player
        public AnimationPlayer hit;

        // The reset hit timer
        public TimeSpan hitReset;

        // Position of the hit
        public Vector2 hitPosition;

        // The bullets 
        private Bullet[] bullets;

        // time each bullet has been alive, by bullet index
        private TimeSpan[] bulletStopWatch = new TimeSpan[10];

        // time between bullet shots that is depending on the gameTime
        private float fireTime;

        // particle engine
        ParticleEffect explosionEffect;

        // particle engine
        ParticleEffect sparkEffect;

        // Position of the Cannon relative to the upper left side of the level
        private Vector2 position;

        // collosionrectangle
        private Rectangle localBounds;

        // animations of the cannon, for example if the cannon is firing
        Animation cannon;
        Animation cannonFire;
        AnimationPlayer sprite;

        public CannonDown(Level level, Vector2 position)
        {
            this.level = level;
            this.position = position;
            // The first shot comes 1.9 seconds after creation, not a full 2 seconds. 1.9 is also
            // below 1.95, so the first frame shows the idle cannon and not the firing frame.
            this.fireTime = 1.9f;
            this.hitReset = TimeSpan.FromSeconds(0.0f);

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
        /// Gets a rectangle which bounds this layercannon in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // The world rectangle is the cannon position, shifted back by the sprite's origin,
                // plus the local bounds offset. It is rounded so the position snaps to whole
                // pixels.
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        /// <summary>
        /// Loads a particular layercannon and sets up its graphics.
        /// </summary>
        public void LoadContent()
        {
            // Load animated textures.
            cannon = new Animation(Level.content.Load<Texture2D>("Tiles/CannonDown"), 0.1f, false, 1);
            cannonFire = new Animation(Level.content.Load<Texture2D>("Tiles/CannonDownFire"), 0.1f, false, 1);
            sprite.PlayAnimation(cannon);

            // Load hit animation.
            hitLanded = new Animation(Level.content.Load<Texture2D>("Tiles/Hit"), 0.05f, false, 5);
            blank = new Animation(Level.content.Load<Texture2D>("Sprites/Player/Blank"), 0.1f, false, 1);
            hit.PlayAnimation(blank);

            // initialize the bullets of the cannon. Max 10 bullets are possible
            bullets = new Bullet[10];
            for (int i = 0; i < 10; i++ )
            {
                bullets[i] = new Bullet(Level.content.Load<Texture2D>("Tiles/Bullet"));
            }

            // Calculate bounds within texture size.
            int width = (int) (cannon.FrameWidth * 1.0);
            int left = (cannon.FrameWidth - width) / 2;
            int height = (int) (cannon.FrameHeight * 1.0);
            int top = cannon.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
            
            // smthing created for making explosions. These are 4 emitters
            this.explosionEffect = new ParticleEffect();

            // In each emitter, Budget equals ReleaseQuantity. A single burst uses the whole pool,
            // so a new burst can take only particles that have already expired.
            SphereEmitter smoketrail = new SphereEmitter()
            {
                Name = "SmokeTrail",
                Budget = 5,
                Term = 1.0f,

                ReleaseQuantity = 5,
                Enabled = true,

                ReleaseSpeed = new Range(-64f, 64f),

                // motion - 0.5
                ReleaseColour = new ColourRange()
                {
                    Red = new Range(0.5019608f, 0.5019608f),
                    Green = new Range(0.5019608f, 0.5019608f),
                    Blue = new Range(0.5019608f, 0.5019608f),
                },

                ReleaseOpacity = new Range(1.0f, 1.0f),

                ReleaseScale = new Range(12f, 12f),

                ReleaseRotation = new RotationRange()
                {
                    Pitch = new Range(0.0f, 0.0f),
                    Yaw = new Range(0.0f, 0.0f),
                    Roll = new Range(0.0f, 0.0f),
                },

                // texture
                ParticleTextureAssetPath = "Cloud001",

                BlendMode = EmitterBlendMode.Alpha,

                // emitter
                Radius = 1f,
                Radiate = true,
                Shell = true,
            };

            // Smoke fades from 0.1 opacity to nothing while its scale shrinks from 42 to 0 over
            // its one second Term.
            smoketrail.Modifiers.Add(new OpacityInterpolator2 { InitialOpacity = 0.1f, FinalOpacity = 0.0f });

            smoketrail.Modifiers.Add(new ScaleInterpolator2
            {
                InitialScale = 42,
                FinalScale = 0
            });

            smoketrail.Modifiers.Add(new DampingModifier
            {
                DampingCoefficient = 1,
            });

            // The smoke spins slowly around the screen axis, at one radian per second on the Z
            // component.
            smoketrail.Modifiers.Add(new RotationModifier { RotationRate = new Vector3(0.0f, 0.0f, 1.0f) });

            // static
            smoketrail.Modifiers.Add(new ColourInterpolator2
            {
                InitialColour = new Vector3(0.30588236f, 0.25490198f, 0.21176471f),
                FinalColour = new Vector3(0.5019608f, 0.5019608f, 0.5019608f),
            });

            // motion
            smoketrail.Modifiers.Add(new LinearGravityModifier { GravityVector = new Vector3(0.0f, 3.0f, 0.0f), Strength = 30 });     // Damping modifier can be added as well


            // A cooldown of 0.25 seconds ignores any Trigger within that time of the last one. The
            // 2 second firing interval is always longer than this.
            smoketrail.Controllers.Add(new CooldownController { CooldownPeriod = 0.25f });

            SphereEmitter flames = new SphereEmitter
            {
                Name = "Flames",
                Budget = 9,
                Term = 0.5f,

                ReleaseQuantity = 9,
                Enabled = true,

                ReleaseSpeed = new Range(-50f, 50f),

                // motion - 0.5
                ReleaseColour = new ColourRange()
                {
                    Red = new Range(0.8f, 1f),
                    Green = new Range(0.5f, 0.5f),
                    Blue = new Range(0.0f, 0.0f),
                },

                ReleaseOpacity = new Range(1.0f, 1.0f),

                ReleaseScale = new Range(8.0f, 16.0f),

                ReleaseRotation = new RotationRange()
                {
                    Pitch = new Range(0.0f, 0.0f),
                    Yaw = new Range(0.0f, 0.0f),
                    Roll = new Range(-1.471f, 1.471f),
                },

                // texture
                ParticleTextureAssetPath = "Particle004",

                BlendMode = EmitterBlendMode.Add,

                // emitter
                Radius = 1f,
                Radiate = true,
                Shell = true,
            };


            // Flames start at half opacity and fade out over their 0.5 second Term.
            flames.Modifiers.Add(new OpacityInterpolator2 { InitialOpacity = 0.5f, FinalOpacity = 0.0f });

            flames.Modifiers.Add(new DampingModifier
            {
                DampingCoefficient = 1,
            });

            flames.Modifiers.Add(new RotationModifier { RotationRate = new Vector3(0.0f, 0.0f, 1.0f) });


            flames.Controllers.Add(new CooldownController { CooldownPeriod = 0.25f });
            // motion
            flames.Modifiers.Add(new LinearGravityModifier { GravityVector = new Vector3(0.0f, 3.0f, 0.0f), Strength = 25 });     // Damping modifier can be added as well

            PointEmitter sparks = new PointEmitter
            {
                Name = "Sparks",
                Budget = 12,
                Term = 0.375f,

                ReleaseQuantity = 12,
                Enabled = true,

                ReleaseSpeed = new Range(-75, 75),

                // motion - 0.5
                ReleaseColour = new ColourRange()
                {
                    Red = new Range(1, 1),
                    Green = new Range(0.878f, 0.878f),
                    Blue = new Range(0.752f, 0.752f ),
                },

                ReleaseOpacity = new Range(1.0f, 1.0f),

                ReleaseScale = new Range(3.0f, 7.0f),

                ReleaseRotation = new RotationRange()
                {
                    Pitch = new Range(0.0f, 0.0f),
                    Yaw = new Range(0.0f, 0.0f),
                    Roll = new Range(0.0f, 0.0f),
                },

                // texture
                ParticleTextureAssetPath = "Particle005",

                BlendMode = EmitterBlendMode.Add,
            };

            sparks.Modifiers.Add(new OpacityInterpolator2 { InitialOpacity = 1f, FinalOpacity = 0.0f });

            sparks.Modifiers.Add(new DampingModifier
            {
                DampingCoefficient = 2,
            });

            sparks.Controllers.Add(new CooldownController { CooldownPeriod = 0.25f });

            // flash
            PointEmitter flash = new PointEmitter
            {
                Name = "Flash",
                Budget = 1,
                Term = 0.1f,

                ReleaseQuantity = 1,
                Enabled = true,

                ReleaseSpeed = new Range(50, 50),

                // motion - 0.5
                ReleaseColour = new ColourRange()
                {
                    Red = new Range(1.0f, 1.0f),
                    Green = new Range(1.0f, 1.0f),
                    Blue = new Range(1.0f, 1.0f),
                },

                ReleaseOpacity = new Range(0.5f, 0.5f),

                ReleaseScale = new Range(96.0f, 96.0f),

                ReleaseRotation = new RotationRange()
                {
                    Pitch = new Range(0.0f, 0.0f),
                    Yaw = new Range(0.0f, 0.0f),
                    Roll = new Range(0.0f, 0.0f),
                },

                // texture
                ParticleTextureAssetPath = "Particle005",

                BlendMode = EmitterBlendMode.Add,
            };

            // The flash is a single large particle that fades out within 0.1 seconds.
            flash.Modifiers.Add(new OpacityInterpolator2 { InitialOpacity = 1f, FinalOpacity = 0.0f });

            flash.Controllers.Add(new CooldownController { CooldownPeriod = 0.25f });
            this.explosionEffect.Emitters.Add(smoketrail);
            this.explosionEffect.Emitters.Add(flames);
            this.explosionEffect.Emitters.Add(sparks);
            this.explosionEffect.Emitters.Add(flash);

            // Textures are assigned by matching emitter Name, and each emitter is initialised only
            // inside its matching branch. A new emitter added to the effect must get a matching
            // case here, or it stays uninitialised. Sparks and Flash share the Particle005
            // texture.
            foreach (AbstractEmitter pe in explosionEffect.Emitters)
            {
                if (pe.Name == "SmokeTrail")
                {
                    pe.ParticleTexture = Level.content.Load<Texture2D>("Cloud001");
                    pe.Initialise();
                    continue;
                }

                if (pe.Name == "Flames")
                {
                    pe.ParticleTexture = Level.content.Load<Texture2D>("Particle004");
                    pe.Initialise();
                    continue;
                }
                if (pe.Name == "Sparks")
                {
                    pe.ParticleTexture = Level.content.Load<Texture2D>("Particle005");
                    pe.Initialise();
                    continue;
                }
                if (pe.Name == "Flash")
                {
                    pe.ParticleTexture = Level.content.Load<Texture2D>("Particle005");
                    pe.Initialise();
                    continue;
                }
            }

            this.sparkEffect = new ParticleEffect();

            PointEmitter sparky = new PointEmitter
            {
                Name = "Sparks",
                Budget = 5,
                Term = 0.4f,

                ReleaseQuantity = 5,
                Enabled = true,

                ReleaseSpeed = new Range(75, -75),

                // motion - 0.5
                ReleaseColour = new ColourRange()
                {
                    Red = new Range(1, 1),
                    Green = new Range(1, 1),
                    Blue = new Range(1, 1),
                },

                ReleaseOpacity = new Range(0.8f, 0.8f),

                ReleaseScale = new Range(8, 16),


                ReleaseRotation = new RotationRange()
                {
                    Pitch = new Range(0.0f, 0.0f),
                    Yaw = new Range(0.0f, 0.0f),
                    Roll = new Range(0.0f, 0.0f),
                },

                // texture
                ParticleTextureAssetPath = "Particle006",

                BlendMode = EmitterBlendMode.Alpha,
            };

            // motion
            sparky.Modifiers.Add(new LinearGravityModifier { GravityVector = new Vector3(0.0f, -100.0f, 0.0f), Strength = 2 });     // Damping modifier can be added as well

            // static
            sparky.Modifiers.Add(new ColourInterpolator2
            {
                InitialColour = new Vector3(1.0f, 1.0f, 0.75f),
                FinalColour = new Vector3(1.0f, 0.75f, 0.0f),
            });

            // The impact sparks shrink from 30 to 0 over their 0.4 second Term.
            sparky.Modifiers.Add(new ScaleInterpolator2
            {
                InitialScale = 30,
                FinalScale = 0
            });

            sparky.Controllers.Add(new CooldownController { CooldownPeriod = 0.25f });

            this.sparkEffect.Emitters.Add(sparky);

            // The same matching applies to the single spark emitter. Its name has to stay "Sparks"
            // to receive a texture and be initialised.
            foreach (AbstractEmitter pe in sparkEffect.Emitters)
            {
                if (pe.Name == "Sparks")
                {
                    pe.ParticleTexture = Level.content.Load<Texture2D>("Particle006");
                    pe.Initialise();
                    continue;
                }
            }
        }

        /// <summary>
        /// Updates the cannon.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // hitReset counts down by real elapsed time and is held at zero, never negative.
            hitReset -= gameTime.ElapsedGameTime;
            if (hitReset < TimeSpan.Zero)
                hitReset = TimeSpan.Zero;

            // if the bullet is alive, it will check for the progress made after checking if there is a collision with the pixel rectangle or the player [stopwatch - own implementation]
            // if the stopwatch reaches 10 seconds, the bullet will not be alive anymore and disappear
            foreach (Bullet b in bullets)
            {
                if (b.alive)
                {
                    int i = Array.IndexOf(bullets, b);
                    bulletStopWatch[i] += gameTime.ElapsedGameTime;
                    if (bulletStopWatch[i] >= TimeSpan.FromSeconds(10.0))
                    {
                        b.alive = false;
                    }
                }
            }

            // the time between gunshots
            if (fireTime > 0)
            {
                // Clamping at zero means a long frame cannot push the timer below zero. So there
                // is at most one shot per Update, however much time has passed.
                fireTime = Math.Max(0, fireTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
            }
            // if the fireTimer == 0, a bullet will be fired and the fireTimer will be set on 2 seconds
            if (fireTime <= 0)
            {
                FireBullet();
                // The timer resets to 2 even when FireBullet finds no free bullet. The cadence and
                // the muzzle burst stay the same while all 10 bullets are in flight.
                fireTime = 2;

                // The muzzle burst appears 15 pixels above the cannon's position.
                Vector3 explosionPosition = new Vector3(position.X, position.Y - 15, 0);
                // the explosion is only triggered when the cannon is inside the camera view
                if (level.cameraPositionXAxis + 1280 >= explosionPosition.X && explosionPosition.X >= level.cameraPositionXAxis && level.cameraPositionYAxis + 768 >= explosionPosition.Y && explosionPosition.Y >= level.cameraPositionYAxis)
                {
                    explosionEffect.Trigger(ref explosionPosition);
                }
            }
            // if the cannon is about to fire (last 0.05 seconds) or has fired (first 0.05 seconds) it will play the animation of cannon firing. Otherwise it will play the normal cannon animation
            if (fireTime <= 0.05 || fireTime >= 1.95)
            {
                sprite.PlayAnimation(cannonFire);
            }
            else
            {
                sprite.PlayAnimation(cannon);
            }

            UpdateBullets();
        }

        /// <summary>
        /// finds the next available bullet that can be fired and puts it on the right position
        /// </summary>
        private void FireBullet()
        {
            // if there is a bullet available, set the bullet on alive and set the position and velocity 
            foreach (Bullet b in bullets)
            {
                // A bullet is taken only from a slot that is not alive. When all 10 are alive,
                // this shot is skipped.
                if (!b.alive)
                {
                    b.alive = true;
                    bulletStopWatch[Array.IndexOf(bullets, b)] = TimeSpan.Zero;
                    // This centres the bullet on the cannon's X and places it above the cannon's Y
                    // by half a cannon frame plus half a bullet. These are integer halves: with a
                    // 64 pixel frame and an 8 by 8 bullet, it starts at (X - 4, Y - 32 - 4).
                    b.position = new Vector2(position.X - b.sprite.Width / 2, position.Y - cannon.FrameHeight / 2 - b.sprite.Height/2);
                    // The bullet moves 16 pixels straight down per Update, in screen coordinates
                    // where Y grows downward. The step is not scaled by elapsed time, so speed
                    // follows the update rate: at 60 updates a second that is 960 pixels a second.
                    b.velocity = new Vector2(0, 16);

                    break;
                }
            }
        }

        /// <summary>
        /// Update the Bullets
        /// </summary>
        private void UpdateBullets()
        {
            foreach (Bullet b in bullets)
            {
                // if the bullet is fired, check for collision with the player or tiles and take action according to that or update the position with the velocity
                if (b.alive)
                {
                    b.position += b.velocity;

                    Rectangle bulletBound = new Rectangle((int)b.position.X, (int)b.position.Y, b.sprite.Width, b.sprite.Height);
                    // The player is killed only while alive, so a bullet passing a dead player
                    // neither kills again nor stops.
                    if (bulletBound.Intersects(level.Player.BoundingRectangle) && level.Player.isAlive)
                    {
                        level.OnPlayerKilled(Vector2.Zero, 0);
                        // The impact point is horizontally centred on the bullet and two bullet
                        // heights below its top edge.
                        hitPosition = new Vector2((b.position.X + b.sprite.Width / 2) , (b.position.Y + b.sprite.Height * 2));
                        hit.PlayAnimation(hitLanded);
                        // hitReset starts a 0.5 second window. Sparks fire while it is at least
                        // 0.3, so for the first 0.2 seconds. Draw swaps back to the blank
                        // animation once it reaches zero.
                        hitReset = TimeSpan.FromSeconds(0.5);
                        b.alive = false;
                    }

                    // Only a 4 by 4 box around the bullet's centre is tested against tiles. A
                    // bullet that grazes a wall with its edge keeps flying.
                    Rectangle pixelBox = new Rectangle(bulletBound.Center.X - 2, bulletBound.Center.Y - 2, 4, 4);
                    
                    // These convert the pixel box to the range of tile indices it covers. Right
                    // and bottom edges are exclusive, hence ceiling minus one. With 64 pixel tiles
                    // and a box from 126 to 130: left = floor(1.97) = 1, right = ceil(2.03) - 1 = 2.
                    int left = (int)Math.Floor((float)pixelBox.Left / Tile.Width);
                    int right = (int)Math.Ceiling(((float)pixelBox.Right / Tile.Width)) - 1;
                    int top = (int)Math.Floor((float)pixelBox.Top / Tile.Height);
                    int bottom = (int)Math.Ceiling(((float)pixelBox.Bottom / Tile.Height)) - 1;

                    // the bullet stops when it hits an impassable tile
                    for (int y = top; y <= bottom; y++)
                    {
                        for (int x = left; x <= right; x++)
                        {
                            TileCollision collisionTiles = level.GetCollision(x, y);
                        
                            if (collisionTiles == TileCollision.Impassable)
                            {
                                if (bulletBound.Intersects(pixelBox))
                                {
                                    // A tile hit puts the impact at the bullet's top centre. This
                                    // differs from the player hit, which offsets below the bullet.
                                    hitPosition = new Vector2((b.position.X + b.sprite.Width / 2), b.position.Y);
                                    hit.PlayAnimation(hitLanded);
                                    hitReset = TimeSpan.FromSeconds(0.5);
                                    b.alive = false; 
                                }
                            }
                        }
                    }

                }
                // if the bullet hits a wall, the effect will be triggered as long as the emitter (explosionTrigger)
                if (hitReset >= TimeSpan.FromSeconds(0.3) && level.cameraPositionXAxis + 1280 >= hitPosition.X && hitPosition.X >= level.cameraPositionXAxis && level.cameraPositionYAxis + 768 >= hitPosition.Y && hitPosition.Y >= level.cameraPositionYAxis)
                {
                    Vector3 sparkPosition = new Vector3(hitPosition, 0);
                    sparkEffect.Trigger(ref sparkPosition);
                }
            }
        }

        /// <summary>
        /// updates the particle engine
        /// </summary>
        public void UpdateParticles(GameTime gameTime)
        {
            // The particle engine steps in float seconds. Both effects advance by the same delta
            // so their timing matches.
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            this.explosionEffect.Update(deltaTime);

            this.sparkEffect.Update(deltaTime);
        }

        /// <summary>
        /// Draws the cannon.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Bullets are drawn before the cannon, so the cannon sprite covers a bullet at its
            // spawn point.
            foreach (Bullet b in bullets)
            {
                if (b.alive)
                {
                    spriteBatch.Draw(b.sprite, b.position, Color.White);
                }
            }

            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None);
           
            // The hit animation goes back to blank here in Draw, not in Update. The swap happens
            // on the first draw after the 0.5 second window runs out.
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
