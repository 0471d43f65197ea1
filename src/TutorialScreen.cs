/*
 * Runs a three-page tutorial screen that animates a scripted demo character, an on-screen device
 * and two coins so each page shows one control: tilting to move, tapping to jump, and collecting
 * coins. Update drives each page from one shared elapsedTimer and movementState, looping the
 * scripted timeline by setting both back to zero. HandleInput moves pageNumber back and forth from
 * the gamepad Back button or touch presses on the back and next rectangles, and resets the shared
 * demo state for the page it lands on. Draw renders the page into a 1280x768 off-screen target and
 * then copies that target to the screen manager's target through the rgbSplit effect. The Sparks
 * emitter of the coin burst is collided against the same floor and right-wall rectangles the demo
 * player walks on.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using ProjectMercury;
using ProjectMercury.Modifiers;
using ProjectMercury.Emitters;
using ProjectMercury.Renderers;

namespace OCD
{
   /// <summary>
   /// A game screen holding one demo player and a set of timers and flags; every page reuses the
   /// same fields, so each page change must put them back to that page's starting values.
   /// </summary>
   class TutorialScreen : GameScreen
   {
      /// <summary>
      /// Vertical offset in pixels added to the hand sprite's Y of 528 on page 2; it moves by 0.5
      /// per update while the tap is animated.
      /// </summary>
      float handOffset = 0f;
      /// <summary>
      /// Current page, kept as a float and compared with exact values 1, 2, 3 and 4; it only
      /// changes by whole steps of 1, so those comparisons hold.
      /// </summary>
      public float pageNumber = 0;
      /// <summary>
      /// True during the 1.5 s to 2.0 s window of page 2, when Draw shows the tapping hand instead
      /// of the open hand.
      /// </summary>
      bool isTapping = false;

      /// <summary>
      /// Hit and draw rectangle of the back button, set in LoadContent from the button texture's
      /// size.
      /// </summary>
      Rectangle backPosition;
      Rectangle nextPosition;

      /// <summary>
      /// Off-screen target the whole page is drawn into before it is copied out through the
      /// rgbSplit effect.
      /// </summary>
      RenderTarget2D screenTarget;

      /// <summary>
      /// Floor and wall rectangles of the demo box; the demo player is built on floor, and spark
      /// particles collide with both.
      /// </summary>
      Rectangle floor;
      Rectangle rightWall;

      /// <summary>
      /// Rotation in radians of the drawn device, kept within about -0.15 to 0.15 by the page
      /// timelines.
      /// </summary>
      float deviceRotation = 0f;

      #region Touch Input

      /// <summary>
      /// Whether the first touch is over the back button this frame; wasTouchingBack holds last
      /// frame's value so leaving the button can be detected.
      /// </summary>
      bool touchBack = false;
      bool wasTouchingBack = false;
      /// <summary>
      /// Whether the click-in sound has played for the current stay on the back button, so it plays
      /// once per entry.
      /// </summary>
      bool clickInBack = false;

      bool touchNext = false;
      bool wasTouchingNext = false;
      bool ClickInNext = false;

      TouchCollection touchCollection;

      /// <summary>
      /// State of the first touch in the previous input pass; a release counts as a press only when
      /// this was Pressed or Moved.
      /// </summary>
      TouchLocationState previousTouch;

      #endregion

      DemoPlayer demoPlayer;
      /// <summary>
      /// Time since the current page timeline started; it can start at -0.5 s on page 2 to hold the
      /// demo back for half a second.
      /// </summary>
      TimeSpan elapsedTimer;
      /// <summary>
      /// Step of the scripted demo: 0 idle, 1 first move, 2 second move; the meaning of each step
      /// differs per page.
      /// </summary>
      int movementState;

      Animation coinSpin;
      AnimationPlayer coinPlayer1;
      AnimationPlayer coinPlayer2;
      /// <summary>
      /// Circles used to detect when the demo player reaches a coin on page 3.
      /// </summary>
      Circle coin1Bounds;
      Circle coin2Bounds;
      Vector2 coin1Position;
      Vector2 coin2Position;
      /// <summary>
      /// Once set, the coin is hidden and cannot trigger its burst again until the page 3 timeline
      /// resets.
      /// </summary>
      bool coin1Collected;
      bool coin2Collected;
      /// <summary>
      /// Draw scale of each coin, grown from 0 to 1 so the coins pop in on page 3.
      /// </summary>
      float coin1Scale;
      float coin2Scale;

      /// <summary>
      /// Set when the tutorial was opened from help; it decides whether the last page shows an exit
      /// or a play button and where finishing leads.
      /// </summary>
      bool pressedHelp;

      /// <summary>
      /// Two-emitter burst fired at a coin's position when the demo player collects it.
      /// </summary>
      public ParticleEffect coinBlingEffect;
      public SpriteBatchRenderer myRenderer;

      Color TransitionColor;

      Rectangle titleRect;
      Vector2 titleOrigin;
      Vector2 demoBoxPos;
      Vector2 tiltDevicePos;
      Vector2 tip1Pos;
      Vector2 deviceHandsPos;
      Vector2 deviceHandsOrigin;
      Vector2 tapToJumpPos;
      Vector2 tip2Pos;
      Vector2 devicePos;
      Vector2 deviceOrigin;
      Vector2 handOrigin;
      Vector2 collectCoinsPos;
      Vector2 tip3Pos;
      Vector2 backTouchPos;
      Vector2 nextTouchPos;

      /// <summary>
      /// True when the device leans right by more than 0.005 rad; Draw uses it to show a pressed
      /// right button on page 3 without tilt control.
      /// </summary>
      bool buttonRDemo;

      /// <summary>
      /// Sets the starting page and the demo box geometry; content-dependent values wait for
      /// LoadContent.
      /// </summary>
      public TutorialScreen(float pageNumber, bool pressedHelp)
      {
         // Only taps are enabled as gestures; the buttons themselves read raw touch state in
         // HandleInput.
         EnabledGestures = GestureType.Tap;
         TransitionOnTime = TimeSpan.FromSeconds(0.5);
         TransitionOffTime = TimeSpan.FromSeconds(0);

         this.pressedHelp = pressedHelp;

         this.pageNumber = pageNumber;

         // Floor spans x 645 to 1145 with its top at y 519, and the right wall spans x 1119 to
         // 1183, overlapping the floor's right end so the box has a closed corner.
         floor = new Rectangle(645, 519, 500, 64);
         rightWall = new Rectangle(1119, 160, 64, 425);

         // The demo player stands on the floor at x 720; the page resets later move it to 720, 740
         // or 890.
         demoPlayer = new DemoPlayer(floor, new Vector2(720, 519));

         SaveComponent.isControlScreen = true;
      }


      /// <summary>
      /// Builds the coin animations, button rectangles, render target and particle effect, then
      /// places every tutorial sprite relative to its texture size.
      /// </summary>
      public override void LoadContent()
      {
         // The game's shared content manager is used, so assets loaded here are not owned by this
         // screen alone.
         ContentManager content = ScreenManager.Game.Content;

         ScreenManager.crtEffect.twitchTime = TimeSpan.FromSeconds(5);

         //animation
         coinSpin = new Animation(GlobalAssets.coinSheet, 0.075f, true, 9);
         coin1Position = new Vector2(895, 465);
         // Collision radius is the frame height divided by 1.7, so a 64-pixel-high frame gives a
         // radius of about 37.6.
         coin1Bounds = new Circle(coin1Position, coinSpin.FrameHeight / 1.7f);
         coinPlayer1.PlayAnimation(coinSpin);

         coin2Position = new Vector2(1055, 465);
         coin2Bounds = new Circle(coin2Position, coinSpin.FrameHeight / 1.7f);
         coinPlayer2.PlayAnimation(coinSpin);


         //static
         backPosition = new Rectangle(100, 625, GlobalAssets.backButton.Width, GlobalAssets.backButton.Height);
         nextPosition = new Rectangle(1020, 625, GlobalAssets.nextButton.Width, GlobalAssets.nextButton.Height);

         // Matches the 1280x768 layout all the hard-coded positions on this screen assume.
         screenTarget = new RenderTarget2D(this.ScreenManager.GraphicsDevice, 1280, 768);

         // The particle renderer takes the graphics device service from the game's service
         // container.
         myRenderer = new SpriteBatchRenderer { GraphicsDeviceService = (IGraphicsDeviceService)ScreenManager.Game.Services.GetService(typeof(IGraphicsDeviceService)) };

         //Particle Effects
         coinBlingEffect = new ParticleEffect();

         // Sparks: 15 particles per trigger, each living 1.5 s, released outward from a 5-pixel
         // sphere shell at 150 to 250 units per second in a yellow tint.
         SphereEmitter sphereSpark = new SphereEmitter
         {
            Name = "Sparks",
            Budget = 250,
            Term = 1.5f,
            ReleaseQuantity = 15,
            Enabled = true,
            ReleaseSpeed = new Range(150f, 250f),
            ReleaseColour = new ColourRange
            {
               Red = new Range(0.92f, 0.92f),
               Green = new Range(0.92f, 0.92f),
               Blue = new Range(0.4f, 0.4f)
            },
            ReleaseOpacity = new Range(1f, 1f),
            ReleaseScale = new Range(15f, 25f),
            ReleaseRotation = new RotationRange
            {
               Pitch = new Range(0, 0),
               Yaw = new Range(0, 0),
               Roll = new Range(0, 0)
            },
            BlendMode = EmitterBlendMode.Add,
            Radius = 5f,
            Radiate = true,
            Shell = true
         };

         // Sparks fade from full opacity to none over their life.
         sphereSpark.Modifiers.Add(new OpacityInterpolator2
         {
            InitialOpacity = 1f,
            FinalOpacity = 0.0f
         });

         // Gravity pulls sparks downward so they fall onto the floor rectangle and can settle
         // there.
         sphereSpark.Modifiers.Add(new LinearGravityModifier
         {
            GravityVector = new Vector3(0f, 20f, 0f),
            Strength = 30f
         });

         // Bling: 3 large glow particles per trigger living 0.5 s, with speeds from -250 to 250 so
         // they can also head inward.
         SphereEmitter sphereGlow = new SphereEmitter
         {
            Name = "Bling",
            Budget = 100,
            Term = 0.5f,
            ReleaseQuantity = 3,
            Enabled = true,
            ReleaseSpeed = new Range(-250f, 250f),
            ReleaseColour = new ColourRange
            {
               Red = new Range(0.95f, 0.95f),
               Green = new Range(0.95f, 0.95f),
               Blue = new Range(0.4f, 0.4f)
            },
            ReleaseOpacity = new Range(1, 1f),
            ReleaseScale = new Range(64f, 64f),
            ReleaseRotation = new RotationRange
            {
               Pitch = new Range(0, 0),
               Yaw = new Range(0, 0),
               Roll = new Range(0, 0)
            },
            BlendMode = EmitterBlendMode.Add,
            Radius = 5f,
            Radiate = true,
            Shell = true
         };

         // The glow swells from 64 to 100 in the first tenth of its life and then shrinks to
         // nothing.
         sphereGlow.Modifiers.Add(new ScaleInterpolator3
         {
            InitialScale = 64f,
            Median = 0.1f,
            MedianScale = 100f,
            FinalScale = 0.0f
         });

         // Glow opacity rises from 0.8 to 1 in the first tenth of its life and then fades out.
         sphereGlow.Modifiers.Add(new OpacityInterpolator3
         {
            InitialOpacity = 0.8f,
            Median = 0.1f,
            MedianOpacity = 1f,
            FinalOpacity = 0.0f
         });

         coinBlingEffect.Emitters.Add(sphereSpark);
         coinBlingEffect.Emitters.Add(sphereGlow);

         // Every emitter gets the same particle texture and must be initialised after its settings
         // are final.
         foreach (AbstractEmitter emitter in coinBlingEffect.Emitters)
         {
            emitter.ParticleTexture = GlobalAssets.particle008;

            // Only the Sparks emitter is marked collidable; Update later limits collision to
            // emitters with this name.
            if (emitter.Name == "Sparks")
            {
               emitter.canCollide = true;
               emitter.isBlood = false;
            }

            emitter.Initialise();
         }

         myRenderer.LoadContent(content);

         // The title is drawn at the top centre around its own middle, so it can be rotated there
         // by Draw.
         titleRect = new Rectangle(640, 93, GlobalAssets.tutorial.Width, GlobalAssets.tutorial.Height);
         titleOrigin = new Vector2(GlobalAssets.tutorial.Width / 2, GlobalAssets.tutorial.Height / 2);

         demoPlayer.LoadContent(content);

         demoBoxPos = new Vector2(629, 144);
         tiltDevicePos = new Vector2(138, 258);
         // The tip images are centred horizontally on the 1280-pixel layout by subtracting half
         // their width from 640.
         tip1Pos = new Vector2(640 - GlobalAssets.tip1.Width / 2, 647);
         deviceHandsPos = new Vector2(362, 400);
         // The device is pivoted at half its width and 126 pixels down, which is the point it
         // rotates around when tilted.
         deviceHandsOrigin = new Vector2(GlobalAssets.deviceHands.Width / 2, 126);
         tapToJumpPos = new Vector2(140, 257);
         tip2Pos = new Vector2(640 - GlobalAssets.tip2.Width / 2, 647);
         devicePos = new Vector2(362, 400);
         deviceOrigin = new Vector2(GlobalAssets.device.Width / 2, 126);
         handOrigin = new Vector2(GlobalAssets.hand.Width / 2, GlobalAssets.hand.Height / 2);
         collectCoinsPos = new Vector2(116, 258);
         tip3Pos = new Vector2(640 - GlobalAssets.tip3.Width / 2, 647);
         // Pressed button images are drawn 4 pixels right and down of the normal button position.
         backTouchPos = new Vector2(backPosition.X + 4, backPosition.Y + 4);
         nextTouchPos = new Vector2(nextPosition.X + 4, nextPosition.Y + 4);

         // Without tilt control the demo player starts in its spawn animation at x 740, the same
         // setup page 3 uses.
         if (!SaveComponent.isTiltControl)
         {
            demoPlayer.jumpTime = 0f;
            demoPlayer.Reset(new Vector2(740, 519));
            demoPlayer.isSpawning = true;
            demoPlayer.sprite.PlayAnimation(demoPlayer.spawn);
         }
      }


      /// <summary>
      /// Only the render target is released here; the other assets come from shared holders.
      /// </summary>
      public override void UnloadContent()
      {
         screenTarget.Dispose();
         base.UnloadContent();
      }

      /// <summary>
      /// Advances the timeline of the current page, fires coin bursts, resolves spark collisions
      /// and then updates the demo player with the movement just chosen.
      /// </summary>
      public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
      {
         base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

         // All sprites are tinted by this grey so the whole page fades in with the screen
         // transition.
         TransitionColor = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha);

         elapsedTimer += gameTime.ElapsedGameTime;

         float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;

         // The particle effect is updated on every page, so a burst started on page 3 keeps
         // running after a page change.
         coinBlingEffect.Update(delta);

         //PAGE 1
         if (pageNumber == 1f)
         {
            //device tilt
            if (elapsedTimer >= TimeSpan.FromSeconds(1.5f) && elapsedTimer < TimeSpan.FromSeconds(2))
            {
               // Each update adds 0.005 rad until 0.15 is reached, so 30 updates bring the device
               // to full right tilt.
               if (deviceRotation < 0.15f)
               {
                  deviceRotation += 0.005f;
               }
               else
               {
                  deviceRotation = 0.15f;
               }
            }

            // From 2.6 s to 4 s the device eases back to level, snapping to exactly 0 when it
            // passes it.
            if (elapsedTimer >= TimeSpan.FromSeconds(2.6f) && elapsedTimer < TimeSpan.FromSeconds(4))
            {
               if (deviceRotation > 0f)
               {
                  deviceRotation -= 0.005f;
               }
               else
               {
                  deviceRotation = 0f;
               }
            }

            // From 4.5 s to 5.5 s the device leans left to -0.15 rad.
            if (elapsedTimer >= TimeSpan.FromSeconds(4.5f) && elapsedTimer < TimeSpan.FromSeconds(5.5f))
            {
               if (deviceRotation > -0.15f)
               {
                  deviceRotation -= 0.005f;
               }
               else
               {
                  deviceRotation = -0.15f;
               }
            }

            // After 5.55 s the device returns to level until the loop restarts at 6.2 s.
            if (elapsedTimer >= TimeSpan.FromSeconds(5.55f))
            {
               if (deviceRotation < 0f)
               {
                  deviceRotation += 0.005f;
               }
               else
               {
                  deviceRotation = 0f;
               }
            }



            // The walking steps start at the same times as the tilts, 1.5 s and 4.5 s, so the
            // player moves in the direction the device leans.
            if (elapsedTimer >= TimeSpan.FromSeconds(1.5f) && movementState == 0)
            {
               movementState = 1;
            }

            if (elapsedTimer >= TimeSpan.FromSeconds(4.5f) && movementState == 1)
            {
               movementState = 2;
            }

            // Resetting both the timer and the step here is what makes page 1 loop.
            if (elapsedTimer >= TimeSpan.FromSeconds(6.2f) && movementState == 2)
            {
               movementState = 0;
               elapsedTimer = TimeSpan.FromSeconds(0);
            }

            if (movementState == 1)
            {
               // Half speed to the right until x passes 1045, near the right wall, then stop.
               if (demoPlayer.Position.X <= 1045)
               {
                  demoPlayer.movement = MathHelper.Clamp(0.5f, -1.0f, 1.0f);
               }
               else
               {
                  demoPlayer.movement = 0f;
               }
            }

            if (movementState == 2)
            {
               // Half speed to the left until x drops below 750, near the starting spot, then
               // stop.
               if (demoPlayer.Position.X >= 750)
               {
                  demoPlayer.movement = MathHelper.Clamp(-0.5f, -1.0f, 1.0f);
               }
               else
               {
                  demoPlayer.movement = 0f;
               }
            }
         }

         //PAGE 2
         if (pageNumber == 2f && elapsedTimer >= TimeSpan.FromSeconds(0))
         {
            // In step 0 the hand rises by 0.5 pixel per update, lifting off before the tap.
            if (movementState == 0)
            {
               handOffset -= 0.5f;
            }

            // In step 1 the hand moves back down, but not while the tap image is shown.
            if (movementState == 1 && !isTapping)
            {
               handOffset += 0.5f;
            }

            if (movementState == 2)
            {
               handOffset = 0f;
            }

            // At 1.5 s the demo player jumps once, in the same frame the tapping hand appears.
            if (elapsedTimer >= TimeSpan.FromSeconds(1.5f) && movementState == 0)
            {
               demoPlayer.isJumping = true;
               movementState = 1;
            }
            // The tap image shows for half a second, from 1.5 s to 2.0 s.
            if (elapsedTimer >= TimeSpan.FromSeconds(1.5f) && elapsedTimer <= TimeSpan.FromSeconds(2.0f))
            {
               isTapping = true;
            }
            else
            {
               isTapping = false;
            }

            if (elapsedTimer >= TimeSpan.FromSeconds(3.5f) && movementState == 1)
            {
               movementState = 2;
            }

            // Page 2 loops every 4 s; the hand offset is cleared in step 2 just before the
            // restart.
            if (elapsedTimer >= TimeSpan.FromSeconds(4.0f) && movementState == 2)
            {
               movementState = 0;
               elapsedTimer = TimeSpan.FromSeconds(0);
            }
         }

         //PAGE 3
         if (pageNumber == 3f)
         {
            // Each coin fires its burst once; the collected flag stops the same overlap from
            // retriggering it on later frames.
            if (coin1Bounds.Intersects(demoPlayer.BoundingRectangle) && !coin1Collected)
            {
               coin1Collected = true;

               Vector3 pos = new Vector3(coin1Position.X, coin1Position.Y, 0);
               coinBlingEffect.Trigger(ref pos);
            }

            if (coin2Bounds.Intersects(demoPlayer.BoundingRectangle) && !coin2Collected)
            {
               coin2Collected = true;

               Vector3 pos = new Vector3(coin2Position.X, coin2Position.Y, 0);
               coinBlingEffect.Trigger(ref pos);
               // Taking the second coin ends the demo run through the player's exit handling.
               demoPlayer.OnReachedExit();
            }

            // The device leans right from 3.5 s for as long as the second coin is still there.
            if (elapsedTimer >= TimeSpan.FromSeconds(3.5f) && !coin2Collected)
            {
               if (deviceRotation < 0.15f)
               {
                  deviceRotation += 0.005f;
               }
               else
               {
                  deviceRotation = 0.15f;
               }
            }

            // After the second coin is taken the device eases back to level.
            if (coin2Collected)
            {
               if (deviceRotation > 0f)
               {
                  deviceRotation -= 0.005f;
               }
               else
               {
                  deviceRotation = 0f;
               }
            }

            // Coin 1 grows by 0.1 per update from 2.5 s and coin 2 from 2.7 s, so they appear one
            // after the other.
            if (elapsedTimer >= TimeSpan.FromSeconds(2.5f))
            {
               if (coin1Scale < 1f)
               {
                  coin1Scale += 0.1f;
               }
               else
               {
                  coin1Scale = 1f;
               }

               if (elapsedTimer >= TimeSpan.FromSeconds(2.7f))
               {
                  if (coin2Scale < 1f)
                  {
                     coin2Scale += 0.1f;
                  }
                  else
                  {
                     coin2Scale = 1f;
                  }
               }
            }

            // The player walks right only while it is left of x 1045 and the second coin is still
            // uncollected.
            if (elapsedTimer >= TimeSpan.FromSeconds(3.5f) && !coin2Collected)
            {
               if (demoPlayer.Position.X <= 1045)
               {
                  demoPlayer.movement = MathHelper.Clamp(0.5f, -1.0f, 1.0f);
               }
            }

            // At 6 s every page 3 value goes back to its start, including coin frames, so the loop
            // begins from the spawn animation again.
            if (elapsedTimer >= TimeSpan.FromSeconds(6))
            {
               demoPlayer.jumpTime = 0f;
               demoPlayer.Reset(new Vector2(740, 519));
               demoPlayer.isSpawning = true;
               demoPlayer.sprite.PlayAnimation(demoPlayer.spawn);
               deviceRotation = 0f;
               coin1Scale = 0f;
               coin2Scale = 0f;
               coin1Collected = false;
               coin2Collected = false;

               coinPlayer1.FrameIndex = 0;
               coinPlayer2.FrameIndex = 0;

               movementState = 0;
               handOffset = 0f;
               isTapping = false;
               demoPlayer.jumpTime = 0f;
               elapsedTimer = TimeSpan.FromSeconds(0);
            }
         }

         // Only live sparks are tested against the floor and wall, which skips the per-particle
         // loop when the effect is idle.
         foreach (AbstractEmitter emitter in coinBlingEffect.Emitters)
         {
            if (emitter.Name == "Sparks")
            {
               if (emitter.ActiveParticlesCount > 0)
               {
                  PerformParticleCollision(emitter);
               }
            }
         }

         // The pressed right button on page 3 follows the device tilt rather than the player's own
         // state.
         if (deviceRotation > 0.005f)
         {
            buttonRDemo = true;
         }
         else
         {
            buttonRDemo = false;
         }

         // Runs last so the player acts on the movement and jump flags set above in the same
         // frame.
         demoPlayer.Update(gameTime);
      }

      /// <summary>
      /// Turns the gamepad Back button and touch presses on the two on-screen buttons into page
      /// changes, playing click sounds as a finger enters or leaves a button.
      /// </summary>
      public override void HandleInput(InputState input)
      {
         PlayerIndex player;

         // The Back button goes one page back; going below page 1 closes the screen.
         if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out player))
         {
            pageNumber -= 1f;

            if (pageNumber == 0)
            {
               ExitScreen();

               try
               {
                  // A screen view is reported to the analytics tracker when one exists; any
                  // failure in sending is ignored.
                  if (ScreenManager.helper.tracker != null)
                  {
                     ScreenManager.helper.tracker.SetScreenName("Control Screen");
                     ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder().Build());
                  }
               }
               catch
               {

               }
            }
            if (pageNumber == 1)
            {
               //reset
               demoPlayer.jumpTime = 0f;
               demoPlayer.Reset(new Vector2(720, 519));
               deviceRotation = 0f;

               movementState = 0;
               handOffset = 0f;

               isTapping = false;

               elapsedTimer = TimeSpan.FromSeconds(0);
            }
            if (pageNumber == 2)
            {
               //reset
               demoPlayer.jumpTime = 0f;
               demoPlayer.Reset(new Vector2(890, 519));
               deviceRotation = 0f;

               movementState = 0;
               handOffset = 0f;

               isTapping = false;

               // Starting page 2 at -0.5 s gives it a short pause before the hand animation
               // begins.
               elapsedTimer = TimeSpan.FromSeconds(-0.5);
            }
         }

         // Keep last frame's hover state before recomputing it, so the button-leave check below
         // can see the change.
         wasTouchingBack = touchBack;
         touchBack = false;

         wasTouchingNext = touchNext;
         touchNext = false;

         touchCollection = input.TouchState;

         // Touches are ignored while the screen is transitioning, and only the first touch point
         // is used.
         if (touchCollection.Count > 0 && ScreenState == ScreenState.Active)
         {
            // The raw touch position is shifted and scaled into the 1280x768 layout space the
            // button rectangles use.
            Vector2 p = Vector2.Transform(touchCollection[0].Position - ScreenManager.InputTranslate, ScreenManager.InputScale);
            Point posOfTouch = new Point((int)p.X, (int)p.Y);

            if (backPosition.Contains(posOfTouch))
            {
               touchBack = true;
            }
            else
            {
               touchBack = false;
            }

            // Sliding off the button plays the click-out sound and re-arms the click-in sound.
            if (wasTouchingBack && !touchBack)
            {
               AudioManagerClass.PlaySound("ClickOut");
               clickInBack = false;
            }

            if (touchBack && !clickInBack)
            {
               AudioManagerClass.ClickInSound();
               clickInBack = true;
            }

            // A press counts only when the finger lifts inside the button after a Pressed or Moved
            // state in the previous pass.
            if (backPosition.Contains(posOfTouch) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed ||
               backPosition.Contains(posOfTouch) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved)
            {
               clickInBack = false;
               pageNumber -= 1f;

               if (pageNumber == 0)
               {
                  ExitScreen();

                  try
                  {
                     if (ScreenManager.helper.tracker != null)
                     {
                        ScreenManager.helper.tracker.SetScreenName("Control Screen");
                        ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder().Build());
                     }
                  }
                  catch
                  {

                  }
               }
               if (pageNumber == 1)
               {
                  //reset
                  demoPlayer.jumpTime = 0f;
                  demoPlayer.Reset(new Vector2(720, 519));
                  deviceRotation = 0f;

                  movementState = 0;
                  handOffset = 0f;

                  isTapping = false;

                  elapsedTimer = TimeSpan.FromSeconds(0);
               }
               // Going back to page 2 without tilt control closes the screen instead of showing
               // the tap page.
               if (pageNumber == 2)
               {
                  if (SaveComponent.isTiltControl)
                  {
                     //reset
                     demoPlayer.jumpTime = 0f;
                     demoPlayer.Reset(new Vector2(890, 519));
                     deviceRotation = 0f;

                     movementState = 0;
                     handOffset = 0f;

                     isTapping = false;

                     elapsedTimer = TimeSpan.FromSeconds(-0.5);
                  }
                  else
                  {
                     ExitScreen();
                  }
               }
            }

            if (nextPosition.Contains(posOfTouch))
            {
               touchNext = true;
            }
            else
            {
               touchNext = false;
            }

            if (wasTouchingNext && !touchNext)
            {
               AudioManagerClass.PlaySound("ClickOut");
               ClickInNext = false;
            }

            if (touchNext && !ClickInNext)
            {
               AudioManagerClass.ClickInSound();
               ClickInNext = true;
            }

            // Same release rule as the back button; the next button advances one page.
            if (nextPosition.Contains(posOfTouch) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed ||
               nextPosition.Contains(posOfTouch) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved)
            {
               pageNumber += 1f;
               ClickInNext = false;

               // Page 4 means the last page was finished, and which way the screen leaves depends
               // on first play and whether help opened it.
               if (pageNumber == 4)
               {
                  if (SaveComponent.firstPlay)
                  {
                     // A first play that did not come from help saves the first-play flag and
                     // loads straight into gameplay with the get-ready screen.
                     if (!pressedHelp)
                     {
                        SaveComponent.isControlScreen = false;

                        AudioManagerClass.StopSound("SongMenu");

                        SaveComponent.firstPlay = false;
                        SaveComponent.SaveSoundOptions();

                        LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new GameplayScreen(-1), new GetReadyScreen(-1) });
                     }
                     else
                     {
                        // A first play opened from help clears the first-play flag and returns to
                        // stage select instead of starting a level.
                        SaveComponent.isControlScreen = false;

                        SaveComponent.isLevelSelect = true;

                        SaveComponent.firstPlay = false;
                        SaveComponent.SaveSoundOptions();

                        ExitScreen();

                        try
                        {
                           if (ScreenManager.helper.tracker != null)
                           {
                              ScreenManager.helper.tracker.SetScreenName("Stage Select");
                              ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder().Build());
                           }
                        }
                        catch
                        {

                        }
                     }
                  }
                  else
                  {
                     SaveComponent.isControlScreen = false;

                     SaveComponent.isLevelSelect = true;

                     ExitScreen();

                     try
                     {
                        if (ScreenManager.helper.tracker != null)
                        {
                           ScreenManager.helper.tracker.SetScreenName("Stage Select");
                           ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder().Build());
                        }
                     }
                     catch
                     {

                     }
                  }
               }
               // Entering page 2 restarts its timeline at -0.5 s with the player moved to x 890.
               if (pageNumber == 2)
               {
                  //reset
                  demoPlayer.jumpTime = 0f;
                  demoPlayer.Reset(new Vector2(890, 519));
                  deviceRotation = 0f;

                  movementState = 0;
                  handOffset = 0f;

                  isTapping = false;
                  demoPlayer.jumpTime = 0f;

                  elapsedTimer = TimeSpan.FromSeconds(-0.5);
               }
               // Entering page 3 restarts the spawn animation and hides both coins by setting
               // their scale to 0.
               if (pageNumber == 3)
               {
                  //reset
                  demoPlayer.jumpTime = 0f;
                  demoPlayer.Reset(new Vector2(740, 519));
                  demoPlayer.isSpawning = true;
                  demoPlayer.sprite.PlayAnimation(demoPlayer.spawn);
                  deviceRotation = 0f;
                  coin1Scale = 0f;
                  coin2Scale = 0f;
                  coin1Collected = false;
                  coin2Collected = false;

                  coinPlayer1.FrameIndex = 0;
                  coinPlayer2.FrameIndex = 0;

                  movementState = 0;
                  handOffset = 0f;

                  isTapping = false;
                  demoPlayer.jumpTime = 0f;

                  elapsedTimer = TimeSpan.FromSeconds(0);
               }
            }

            // Stored only while a touch is present, so it always holds the state of the last seen
            // first touch.
            previousTouch = touchCollection[0].State;
         }
      }


      /// <summary>
      /// Draws the page into screenTarget with one SpriteBatch pass plus the particle renderer,
      /// then copies the result to the screen manager's target through the rgbSplit effect.
      /// </summary>
      public override void Draw(GameTime gameTime)
      {
         #region Draw to Texture

         ScreenManager.GraphicsDevice.SetRenderTarget(screenTarget);
         // Clearing to transparent matters because the target is later drawn on top of the
         // manager's cleared target.
         ScreenManager.GraphicsDevice.Clear(Color.Transparent);

         ScreenManager.SpriteBatch.Begin();

         ScreenManager.SpriteBatch.Draw(GlobalAssets.background, Global.screenSize, TransitionColor);

         // The title sprite is tilted by -0.05 rad around its centre.
         ScreenManager.SpriteBatch.Draw(GlobalAssets.tutorial, titleRect, null, TransitionColor, -0.05f, titleOrigin, SpriteEffects.None, 0);

         ScreenManager.SpriteBatch.Draw(GlobalAssets.demoBox, demoBoxPos, TransitionColor);

         demoPlayer.Draw(gameTime, ScreenManager.SpriteBatch, TransitionColor);

         // Page 1 shows the device held in hands and rotated by the scripted tilt.
         if (pageNumber == 1f)
         {
            ScreenManager.SpriteBatch.Draw(GlobalAssets.tiltDevice, tiltDevicePos, TransitionColor);

            ScreenManager.SpriteBatch.Draw(GlobalAssets.tip1, tip1Pos, TransitionColor);

            ScreenManager.SpriteBatch.Draw(GlobalAssets.deviceHands, deviceHandsPos, null, TransitionColor, deviceRotation, deviceHandsOrigin, 1f, SpriteEffects.None, 0f);
         }

         if (pageNumber == 2f)
         {
            ScreenManager.SpriteBatch.Draw(GlobalAssets.tapToJump, tapToJumpPos, TransitionColor);

            ScreenManager.SpriteBatch.Draw(GlobalAssets.tip2, tip2Pos, TransitionColor);

            // On page 2 the device stays level; only the hand above it moves.
            ScreenManager.SpriteBatch.Draw(GlobalAssets.device, devicePos, null, TransitionColor, 0f, deviceOrigin, 1f, SpriteEffects.None, 0f);

            // The hand and tapping hand share one position and origin, so swapping textures keeps
            // the hand in place.
            if (!isTapping)
            {
               ScreenManager.SpriteBatch.Draw(GlobalAssets.hand, new Vector2((382), (528 + handOffset)), null, TransitionColor, 0f, handOrigin, 1f, SpriteEffects.None, 0f);
            }
            else
            {
               ScreenManager.SpriteBatch.Draw(GlobalAssets.handTap, new Vector2((382), (528 + handOffset)), null, TransitionColor, 0f, handOrigin, 1f, SpriteEffects.None, 0f);
            }
         }

         if (pageNumber == 3f)
         {
            ScreenManager.SpriteBatch.Draw(GlobalAssets.collectCoins, collectCoinsPos, TransitionColor);

            ScreenManager.SpriteBatch.Draw(GlobalAssets.tip3, tip3Pos, TransitionColor);

            // With tilt control page 3 shows the tilting device; otherwise it shows a level device
            // with its on-screen buttons.
            if (SaveComponent.isTiltControl)
            {
               ScreenManager.SpriteBatch.Draw(GlobalAssets.deviceHands, deviceHandsPos, null, TransitionColor, deviceRotation, deviceHandsOrigin, 1f, SpriteEffects.None, 0f);
            }
            else
            {
               ScreenManager.SpriteBatch.Draw(GlobalAssets.device, deviceHandsPos, null, TransitionColor, 0f, deviceHandsOrigin, 1f, SpriteEffects.None, 0f);
               ScreenManager.SpriteBatch.Draw(GlobalAssets.deviceButtons, new Vector2(263, 434), TransitionColor);

               if (buttonRDemo)
               {
                  // The left button image is flipped horizontally to show the right button being
                  // pressed.
                  ScreenManager.SpriteBatch.Draw(GlobalAssets.buttonLeftDemo, new Vector2(306, 435), null, TransitionColor, 0f, Vector2.Zero, new Vector2(1, 1), SpriteEffects.FlipHorizontally, 1f);
               }
            }



            // Collected coins are no longer drawn; their burst takes their place.
            if (!coin1Collected)
            {
               coinPlayer1.Draw(gameTime, ScreenManager.SpriteBatch, coin1Position, SpriteEffects.None, coin1Scale);
            }

            if (!coin2Collected)
            {
               coinPlayer2.Draw(gameTime, ScreenManager.SpriteBatch, coin2Position, SpriteEffects.None, coin2Scale);
            }
         }

         if (touchBack)
         {
            ScreenManager.SpriteBatch.Draw(GlobalAssets.backButtonTouch, backTouchPos, null, TransitionColor);
         }
         else
         {
            ScreenManager.SpriteBatch.Draw(GlobalAssets.backButton, backPosition, TransitionColor);
         }

         // Pages 1 and 2 show a next button; from page 3 on the same rectangle shows exit or play
         // game instead.
         if (pageNumber == 1f || pageNumber == 2f)
         {
            if (touchNext)
            {
               ScreenManager.SpriteBatch.Draw(GlobalAssets.nextButtonTouch, nextTouchPos, null, TransitionColor);
            }
            else
            {
               ScreenManager.SpriteBatch.Draw(GlobalAssets.nextButton, nextPosition, TransitionColor);
            }
         }

         if (pageNumber >= 3f)
         {
            if (pressedHelp)
            {
               if (touchNext)
               {
                  ScreenManager.SpriteBatch.Draw(GlobalAssets.exitButtonTouch, nextTouchPos, null, TransitionColor);
               }
               else
               {
                  ScreenManager.SpriteBatch.Draw(GlobalAssets.exitButton, nextPosition, TransitionColor);
               }
            }
            else
            {
               if (touchNext)
               {
                  ScreenManager.SpriteBatch.Draw(GlobalAssets.playGameButtonTouch, nextTouchPos, null, TransitionColor);
               }
               else
               {
                  ScreenManager.SpriteBatch.Draw(GlobalAssets.playGameButton, nextPosition, TransitionColor);
               }
            }
         }

         ScreenManager.SpriteBatch.End();

         // The coin burst is drawn only on page 3, after the sprite batch has ended, using
         // identity transforms so particles stay in layout coordinates.
         if (pageNumber == 3f)
         {
            Matrix transform = Matrix.Identity;
            Vector3 v3 = Vector3.Zero;

            myRenderer.Transformation = transform;

            myRenderer.RenderEffect(coinBlingEffect, ref transform, ref transform, ref transform, ref v3);

            // If the renderer left its own sprite batch open it is closed here before the render
            // target is switched.
            if (myRenderer.isBatching)
            {
               myRenderer.SpriteBatch.End();
               myRenderer.isBatching = false;
            }
         }
         #endregion
         #region Draw RT

         ScreenManager.GraphicsDevice.SetRenderTarget(ScreenManager.renderTarget);

         ScreenManager.GraphicsDevice.Clear(Color.Transparent);

         // The whole page is drawn once through the rgbSplit effect in a single full-size draw.
         ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, GlobalAssets.rgbSplit, null);

         ScreenManager.SpriteBatch.Draw(screenTarget, Vector2.Zero, Color.White);

         ScreenManager.SpriteBatch.End();

         #endregion
      }

      /// <summary>
      /// Pushes each active particle of the emitter out of the floor and right wall, stopping
      /// particles that land on top and bouncing those that hit a side.
      /// </summary>
      public void PerformParticleCollision(AbstractEmitter emitter)
      {
         for (int i = 0; i < emitter.Particles.Length; i++)
         {

            if (emitter.Particles[i].isActive)
            {
               // A particle given velocity again is no longer treated as resting.
               if (emitter.Particles[i].Velocity != Vector3.Zero && emitter.Particles[i].isStopped)
               {
                  emitter.Particles[i].isStopped = false;
               }

               #region Particles and Platform Collision

               Rectangle particle = emitter.Particles[i].boundingBox;


               // A zero depth means no overlap with the floor, so nothing changes.
               Vector2 depth = RectangleExtensions.GetIntersectionDepth(particle, floor);
               if (depth != Vector2.Zero)
               {
                  float absDepthX = Math.Abs(depth.X);
                  float absDepthY = Math.Abs(depth.Y);

                  // Overlap is resolved along the shallower axis; a depth of (12, 3) is handled as
                  // a vertical hit.
                  if (absDepthY <= absDepthX)
                  {
                     // A falling or resting particle is moved out by the vertical depth plus one
                     // pixel and comes to rest.
                     if (emitter.Particles[i].Velocity.Y >= 0)
                     {
                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, (int)emitter.Particles[i].Position.Y + (int)depth.Y + 1, 0);

                        emitter.Particles[i].Velocity = Vector3.Zero;
                        emitter.Particles[i].isStopped = true;
                     }
                     else
                     {
                        // A rising particle that hits from below is pushed out the other way and
                        // stopped, but not marked as resting.
                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, (int)emitter.Particles[i].Position.Y + (int)depth.Y - 1, 0);

                        emitter.Particles[i].Velocity = Vector3.Zero;
                     }

                  }
                  else
                  {
                     // Side hits move the particle out of the wall and reverse its horizontal
                     // speed at two thirds, so 90 becomes -60.
                     if (emitter.Particles[i].Velocity.X >= 0)
                     {
                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X + (int)depth.X - 1, (int)emitter.Particles[i].Position.Y, 0);
                        emitter.Particles[i].Velocity = new Vector3(-emitter.Particles[i].Velocity.X /1.5f, emitter.Particles[i].Velocity.Y, 0);
                     }
                     else
                     {
                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X + (int)depth.X + 1, (int)emitter.Particles[i].Position.Y, 0);
                        emitter.Particles[i].Velocity = new Vector3(-emitter.Particles[i].Velocity.X /1.5f, emitter.Particles[i].Velocity.Y, 0);
                     }

                  }
               }
               // The right wall uses the same resolution rules as the floor, tested against the
               // particle's box from before the floor step.
               depth = RectangleExtensions.GetIntersectionDepth(particle, rightWall);
               if (depth != Vector2.Zero)
               {
                  float absDepthX = Math.Abs(depth.X);
                  float absDepthY = Math.Abs(depth.Y);

                  if (absDepthY <= absDepthX)
                  {
                     if (emitter.Particles[i].Velocity.Y >= 0)
                     {
                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, (int)emitter.Particles[i].Position.Y + (int)depth.Y + 1, 0);

                        emitter.Particles[i].Velocity = Vector3.Zero;
                        emitter.Particles[i].isStopped = true;
                     }
                     else
                     {
                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X, (int)emitter.Particles[i].Position.Y + (int)depth.Y - 1, 0);

                        emitter.Particles[i].Velocity = Vector3.Zero;
                     }
                  }
                  else
                  {
                     if (emitter.Particles[i].Velocity.X >= 0)
                     {
                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X + (int)depth.X - 1, (int)emitter.Particles[i].Position.Y, 0);
                        emitter.Particles[i].Velocity = new Vector3(-emitter.Particles[i].Velocity.X /1.5f, emitter.Particles[i].Velocity.Y, 0);
                     }
                     else
                     {
                        emitter.Particles[i].Position = new Vector3((int)emitter.Particles[i].Position.X + (int)depth.X + 1, (int)emitter.Particles[i].Position.Y, 0);
                        emitter.Particles[i].Velocity = new Vector3(-emitter.Particles[i].Velocity.X /1.5f, emitter.Particles[i].Velocity.Y, 0);
                     }
                  }
               }

               #endregion

               // Falling speed is capped at 350 so gravity cannot make sparks fast enough to pass
               // through the floor in one step.
               if (emitter.Particles[i].Velocity.Y > 350)
               {
                  emitter.Particles[i].Velocity.Y = 350;
               }
            }
         }
      }

   }
}
