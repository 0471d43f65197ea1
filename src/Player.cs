/*
 * Drives one platformer character. Each frame, Update reads keyboard, touch or tilt input in
 * GetInput, then moves the player in ApplyPhysics, which calls DoJump and then HandleCollisions to
 * push the player out of tiles, ramps and moving platforms. Update then picks a sprite animation
 * from a set of state flags. Position is kept in pixels with its Y at the feet, and a static
 * Farseer capsule follows it. Reset builds a disabled ragdoll of jointed Farseer bodies.
 * SetPhysicsPosition enables parts chosen by a death number, breaks joints and flings pieces, and
 * the DrawPhysics methods draw them. The constructor runs LoadContent before Reset, which plays
 * the blank animation LoadContent creates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System;
using System.Collections.Generic;
using System.Linq;

using FarseerPhysics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;


namespace OCD
{
	/// <summary>
	/// Most state lives in plain fields, many of them public so code outside the class can read or
	/// set them. Several flags read here, such as isOnRamp, isOnLeadin, isOnLeadoutLeft,
	/// isOnLeadoutRight and ignoreXCollision, are never set to true anywhere in this class; Reset
	/// and Update only clear some of them.
	/// </summary>
	class Player
	{
		// Animations
		StickmanAnimation idleAnimation;
		/// <summary>
		/// The three idle variants below do not loop and are picked at random after five seconds of
		/// standing still. Update switches back to the looping idleAnimation when a variant reaches
		/// its last frame index: 30, 23 or 37 for 31, 24 or 38 frames.
		/// </summary>
		StickmanAnimation idleAnimation1;
		StickmanAnimation idleAnimation2;
		StickmanAnimation idleAnimation3;
		StickmanAnimation runTransitionAnimation;
		public StickmanAnimation jumpAscending;
		public StickmanAnimation jumpDescending;
		StickmanAnimation jumpPeak;
		StickmanAnimation exitAnimation;
		StickmanAnimation sprinting;
		StickmanAnimation spawn;
		StickmanAnimation blank;
		StickmanAnimation landingIdle;
		StickmanAnimation falling;
		StickmanAnimation runtoIdle;
		/// <summary>
		/// Facing direction, changed only in Draw from the sign of velocity.X. SetPhysicsPosition
		/// reads it to choose the direction of a near-zero launch and to mirror joint limits, so a
		/// ragdoll faces the way the sprite last faced.
		/// </summary>
		SpriteEffects flip;
		public StickmanPlayer sprite;
		/// <summary>
		/// Set by HandleCollisions while the player stands on a moving or falling tile. The
		/// previous frame's value is also kept, so Update can hold back the jump-peak pose while
		/// riding a platform or just after stepping off one, and show the falling animation
		/// instead.
		/// </summary>
		bool onFallingPlat = false, wasOnFallingPlat = false;
		/// <summary>
		/// True while one of the random idle variants owns the sprite; cleared when movement resets
		/// idleTime or when the variant finishes.
		/// </summary>
		bool idling;

		Level level;

		public bool isAlive;

		// Physics state
		Vector2 position;

		/// <summary>
		/// Time spent with velocity exactly zero. Reaching five seconds starts a random idle
		/// variant, and it restarts from zero each time a variant ends.
		/// </summary>
		public TimeSpan idleTime = TimeSpan.Zero;
			
		/// <summary>
		/// Bottom edge of the collision box at the end of the last HandleCollisions. A tile counts
		/// as landed on only if this was at or above the tile's top, which is what makes platforms
		/// one-way.
		/// </summary>
		private float previousBottom;
		/// <summary>
		/// Pixels per second, with positive Y pointing down the screen. Public, so outside code can
		/// write it directly as well as through the Velocity property.
		/// </summary>
		public Vector2 velocity;

		// Constants for controlling horizontal movement
		public const float MoveAcceleration = 6600.0f;
		/// <summary>
		/// With movement at 1 and a 60 Hz frame, each frame adds 6600 / 60 = 110 and drag keeps 85
		/// percent, so speed would settle near 0.85 × 110 / 0.15 ≈ 623. This clamp stops it at 520
		/// first.
		/// </summary>
		public const float MaxRunSpeed = 520.0f;
		public const float GroundDragFactor = 0.85f;
		public const float AirDragFactor = 0.85f;

		// Constants for controlling vertical movement
		public const float MaxJumpTime = 0.38f;
		/// <summary>
		/// Negative because screen Y grows downward. DoJump scales it by 1 - (t /
		/// MaxJumpTime)^JumpControlPower. At t = 1/60 s this gives about -1985 px/s, at t = 0.19 s
		/// about -518, and at t = 0.38 s exactly 0.
		/// </summary>
		public const float JumpLaunchVelocity = -5600.0f;
		/// <summary>
		/// Not a constant because HandleRampCollision raises it while the player runs along a ramp.
		/// Update puts it back to 2500 once the player is off ramps or on a lead-out.
		/// </summary>
		public float GravityAcceleration = 2500.0f;
		public const float MaxFallSpeed = 1000.0f;
		public const float JumpControlPower = 0.14f;
		/// <summary>
		/// Used as the upward clamp of the gravity step in ApplyPhysics. The value DoJump returns
		/// afterwards is not clamped again.
		/// </summary>
		public const float MaxJumpSpeed = 4800.0f;

		/// <summary>
		/// Smoothed input level shared by the tilt, keyboard and touch code in GetInput. Keyboard
		/// and touch step it by 0.025 per frame toward ±1, while tilt steps it by 0.015 toward the
		/// tilt reading.
		/// </summary>
		public float movementScale;
		/// <summary>
		/// Gain set by the tilt sensitivity level (3, 3.5, 4, 5 or 6) before it multiplies
		/// movementScale.
		/// </summary>
		float AccelerometerScale;

		// Input configuration
		public bool isOnGround, isOnRamp;
		/// <summary>
		/// Horizontal input for this frame, from -1 to 1. GetInput sets it and ApplyPhysics turns
		/// it into acceleration. Update zeroes it at the end, so it only has a value on frames that
		/// had input.
		/// </summary>
		public float movement;
		/// <summary>
		/// isJumping is raised by input and lowered only at the end of Update once jumpTime is
		/// zero. wasJumping keeps its value from the last DoJump, so a new jump needs a fresh press
		/// rather than a held button.
		/// </summary>
		public bool isJumping, wasJumping;
		/// <summary>
		/// Seconds into the current jump, where zero means no jump. ApplyPhysics zeroes it whenever
		/// Position.Y did not change in a frame, which ends the jump.
		/// </summary>
		public float jumpTime;
		/// <summary>
		/// Animation state flags for Update's state machine. Each branch there sets the one it
		/// enters and clears the ones it does not want.
		/// </summary>
		public bool isRunning, isWalking, isIdle, isAscending, isDescending, isPeakJump, isLanding;
		public bool isBouncingHigh, isBouncingLow;

		/// <summary>
		/// Counts down from 2.34 s. While it is zero or above, Update plays only the spawn
		/// animation, and GetInput ignores all input until it is zero or below.
		/// </summary>
		public TimeSpan spawnTimer;

		/// <summary>
		/// Time since leaving the ground, reset each grounded frame. DoJump still lets a jump start
		/// during the first 0.06 s of a fall.
		/// </summary>
		public TimeSpan airTime;

		/// <summary>
		/// Polygon copy of the player, used only for ramp separation in HandleRampCollision.
		/// </summary>
		private Shape playerShape;
		/// <summary>
		/// leftTriangle, rightTriangle and the four shallow shapes below are each reused for every
		/// ramp tile of their kind. HandleCollisions moves the matching shape to the tile's corner
		/// before calling HandleRampCollision with it.
		/// </summary>
		private Shape leftTriangle, rightTriangle, topLeftTriangle, topRightTriangle;
		private Shape leftTriangleShallowB, leftTriangleShallowT, RightTriangleShallowB, RightTriangleShallowT;

		// Leadin-Leadout stuff
		public bool isOnLeadin, isOnLeadoutLeft, isOnLeadoutRight;

		/// <summary>
		/// Collision box in pixels inside one sprite frame. BoundingRectangle adds it to the
		/// frame's top-left corner.
		/// </summary>
		Rectangle localBounds;

		/// <summary>
		/// Scratch buffer for HandleRampCollision. The player's axes are copied in first and the
		/// ramp's after them, and the loop tests all seven slots.
		/// </summary>
		Vector2[] axis = new Vector2[7];
		Random rand;
		int randomIdle;
		// Move Right and Left rectangles for Tilt Off Mode
		public Rectangle moveLeftRect;
		public bool isTouchingLeftRect = false;
		public bool isTouchingRightRect = false;
		public bool isTouchingJump = false;
		public Rectangle moveRightRect;
		public Rectangle jumpRectangle;

		//Rectangle for Pausing between levels
		Rectangle pauseRect = new Rectangle(0, 0, 70, 70);
		//Rectangle for Hud
		Rectangle hudRect = new Rectangle(60, 688, 680, 80);

		// Rectangles for Ragdoll Stuff
		Rectangle headImg, neckStumpImg, legStumpImg, leftArmStumpImg, torsoStumpBottomImg, shortTorsoStumpImg, rightArmStumpImg, torsoImg, leftArmTopImg, leftArmBottomImg, leftHandImg, rightArmImg, legTopImg,
		legBottomImg, footImg, headBackImg, torsoTopBackImg, torsoBottomBackImg;

		World world;
		public Body head;
		RevoluteJoint neckJoint;
		public Body torsoTop, torsoBottom;
		RevoluteJoint torsoJoint;
		public Body leftArmTop;
		RevoluteJoint leftArmTopJoint;
		public Body leftArmBottom;
		RevoluteJoint leftArmJoint;
		public Body leftHand;
		RevoluteJoint leftHandJoint;
		public Body rightArmTop;
		RevoluteJoint rightArmTopJoint;
		public Body rightArmBottom;
		RevoluteJoint rightArmJoint;
		public Body rightHand;
		RevoluteJoint rightHandJoint;
		public Body leftLegTop;
		RevoluteJoint leftLegTopJoint;
		public Body leftLegBottom;
		RevoluteJoint leftLegJoint;
		public Body leftFoot;
		RevoluteJoint leftFootJoint;
		public Body rightLegTop;
		RevoluteJoint rightLegTopJoint;
		public Body rightLegBottom;
		RevoluteJoint rightLegJoint;
		public Body rightFoot;
		RevoluteJoint rightFootJoint;
		public Body torsoTopBack;
		public Body torsoBottomBack;
		public Body headBack;
		RevoluteJoint neckJointBack, torsoJointBack, rightArmTopBackJoint, rightLegTopBackJoint;
		// Actual player body for interactions with the environment
		public Body gameplayBody;

		// Secondary body parts for losing
		public Body neckStump;
		RevoluteJoint neckStumpJoint;
		public Body shortTorso;
		RevoluteJoint shortTorsoLeftLegJoint, shortTorsoRightLegJoint, shortTorsoHeadExplode;

		/// <summary>
		/// Chooses which ragdoll variant SetPhysicsPosition builds and which pieces the DrawPhysics
		/// methods draw. Those methods have branches for values 0 to 8.
		/// </summary>
		public int deathType;

		/// <summary>
		/// Raised by the OnCollision handlers that SetPhysicsPosition attaches, once a given piece
		/// touches something it collides with. In this class only Reset lowers them.
		/// </summary>
		public bool stump1BloodSquirt = false;
		public bool stump2BloodSquirt = false;
		public bool stump3BloodSquirt = false;
		public bool stump4BloodSquirt = false;

		/// <summary>
		/// Per-frame push in pixels after leaving the far end of a moving travelator. Update adds
		/// 6, 5, 4, 3, 2 and 1 (21 px over six frames), then restores it to 6. extraVelocityNeg
		/// does the same to the left.
		/// </summary>
		float extraVelocityPos = 6f;
		float extraVelocityNeg = 6f;
		bool useExtraVelNeg;
		bool useExtraVel;
		/// <summary>
		/// When set from outside, HandleCollisions skips the sideways push from static impassable
		/// and top-ramp tiles.
		/// </summary>
		public bool ignoreXCollision;

		/// <summary>
		/// Becomes true on the first key press and stays true. After that, every frame with no left
		/// or right key zeroes movementScale, which also discards the smoothing the tilt code built
		/// up that frame.
		/// </summary>
		bool isUsingKeyboard;
		/// <summary>
		/// State of the last touch processed, kept between frames. A release that follows Pressed
		/// or Moved inside a move button zeroes movementScale.
		/// </summary>
		TouchLocationState previousTouch;

		/// <summary>
		/// level and world are stored before anything else because LoadContent and Reset both use
		/// them. Reset must come after LoadContent because it plays the blank animation created
		/// there.
		/// </summary>
		public Player(Level level, Vector2 position, World world)
		{
			this.level = level;

			this.world = world;

			LoadContent(position);
			Reset(position);
		}

		public Level Level
		{
			get { return level; }
		}

		public bool IsAlive
		{
			get { return isAlive; }
		}

		public Vector2 Position
		{
			get { return position; }
			set { position = value; }
		}

		public Vector2 Velocity
		{
			get { return velocity; }
			set { velocity = value; }
		}

		/// <summary>
		/// Gets whether or not the player's feet are on the ground.
		/// </summary>
		public bool IsOnGround
		{
			get { return isOnGround; }
		}

		/// <summary>
		/// Gets a rectangle which bounds this player in world space.
		/// </summary>
		public Rectangle BoundingRectangle
		{
			get
			{
				// Position marks the bottom centre of a 100 × 100 frame, so subtracting 50 and 100
				// gives the frame's top-left, and localBounds is added to that. At Position (500,
				// 300) this yields left 480, top 220 and size 40 × 80. Right is then 520 and
				// Bottom is 300, the same as Position.Y.
				int left = (int)Math.Round(Position.X - 50.0f) + localBounds.X;
				int top = (int)Math.Round(Position.Y - 100.0f) + localBounds.Y;

				return new Rectangle(left, top, localBounds.Width, localBounds.Height);
			}
		}

		/// <summary>
		/// Loads the player sprite sheet and sounds.
		/// </summary>
		public void LoadContent(Vector2 position)
		{
			// Source for the random idle variant picked in Update.
			rand = new Random();
			spawnTimer = TimeSpan.FromSeconds(2.34f);
			// The counts passed here (6, 8, 3, 17, 31, 24, 38) line up with the last-frame checks
			// in Update: FrameIndex 5, 7, 2, 16, 30, 23 and 37. If one count changes, its matching
			// check there has to change with it.
			landingIdle = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666666666666666f * 1, false, 8, 100, 100, "LandingIdle");
			idleAnimation = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666666666666666f * 1, true, 31, 100, 100, "Idle");
			idleAnimation1 = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666666666666666f * 1, false, 31, 100, 100, "Idle1");
			idleAnimation2 = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666666666666666f * 1, false, 24, 100, 100, "Idle2");
			idleAnimation3 = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666666666666666f * 1, false, 38, 100, 100, "Idle3");
			runTransitionAnimation = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666666666666666f * 0.5f, false, 6, 100, 100, "RunTransition");
			jumpAscending = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.1f, false, 1, 100, 100, "Ascending");
			jumpDescending = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.1f, false, 1, 100, 100, "Descending");
			runtoIdle = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666666666666666f * 0.5f, false, 3, 100, 100, "RunToIdle");
			jumpPeak = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666666666666666f * 0.375f, false, 17, 100, 100, "JumpPeak");
			falling = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666666666666666f * 0.5f, false, 10, 100, 100, "Falling");
			exitAnimation = new StickmanAnimation(GlobalAssets.stickManExitSheet, 0.06666666666666666f * 1, false, 20, 120, 160, "Exit");
			sprinting = new StickmanAnimation(GlobalAssets.stickManSpriteSheet, 0.06666666666666666f * 1, true, 16, 100, 100, "Sprinting");
			spawn = new StickmanAnimation(GlobalAssets.stickManSpawnSheet, 0.06666666666666666f * 1, false, 36, 220, 160, "Spawn");
			// One-frame animation that Reset and OnKilled play to hide the stick figure.
			blank = new StickmanAnimation(GlobalAssets.blankFrame, 0.1f, false, 1, 100, 100, "Blank");

			// Ragdoll Body Part Rectangles (relevant to body part sprite sheet position
			torsoImg = new Rectangle(10, 48, 8, 20);
			// Most of these rectangles are drawn centred on their body, so their width and height
			// also set the pivot. leftArmBottomImg and leftArmTopImg get explicit origins in
			// DrawPhysicsBodies.
			headImg = new Rectangle(28, 0, 20, 20);
			leftArmTopImg = new Rectangle(50, 0, 12, 24);
			leftArmBottomImg = new Rectangle(0, 0, 26, 24);
			leftHandImg = new Rectangle(50, 58, 8, 13);
			rightArmImg = new Rectangle(56, 32, 8, 24);
			legTopImg = new Rectangle(64, 0, 8, 30);
			legBottomImg = new Rectangle(36, 22, 8, 30);
			footImg = new Rectangle(40, 58, 8, 14);
			torsoTopBackImg = new Rectangle(30, 54, 8, 20);
			torsoBottomBackImg = new Rectangle(0, 48, 8, 20);
			headBackImg = new Rectangle(0, 26, 20, 20);
			neckStumpImg = new Rectangle(0, 70, 6, 8);
			legStumpImg = new Rectangle(46, 26, 8, 30);
			leftArmStumpImg = new Rectangle(22, 26, 12, 24);
			torsoStumpBottomImg = new Rectangle(20, 52, 8, 20);
			shortTorsoStumpImg = new Rectangle(60, 58, 8, 12);
			rightArmStumpImg = new Rectangle(66, 32, 8, 24);
			

			// Calculate bounds within texture size.            
			int width = (int)(sprinting.FrameWidth * 0.40);
			// Using the 100 × 100 sprint frame, the box is 40 wide with left 30 (centred), and 80
			// tall with top 20, so its bottom meets the bottom of the frame.
			int left = (sprinting.FrameWidth - width) / 2;
			int height = (int)(sprinting.FrameHeight * 0.80);
			int top = sprinting.FrameHeight - height;
			localBounds = new Rectangle(left, top, width, height);

			// Made into a rectangle
			playerShape = new Shape(new Vector2[] {
				new Vector2(-width, -height),
				new Vector2 (width, -height),
				new Vector2 (width, 0),
				new Vector2 (-width, 0)
			});

			// The vertices run from y = -height to 0 and x = ±width, so the local origin is the
			// middle of the bottom edge. With width 40 and height 80 the polygon is 80 × 80, twice
			// as wide as BoundingRectangle. CanBePushed is true here and false on every ramp,
			// which decides how HandleRampCollision moves the player.
			playerShape.CanBePushed = true;

			// Ramps (non-platform tiles)
			leftTriangle = Shape.CreateLeftTriangle(Tile.Width, Tile.Height);
			// Each ramp shape is marked as unpushable, so the push branch in HandleRampCollision
			// that moves only the player is the one taken.
			leftTriangle.CanBePushed = false;
			rightTriangle = Shape.CreateRightTriangle(Tile.Width, Tile.Height);
			rightTriangle.CanBePushed = false;
			leftTriangleShallowB = Shape.CreateLeftTriangleBS(Tile.Width, Tile.Height);
			leftTriangleShallowB.CanBePushed = false;
			leftTriangleShallowT = Shape.CreateLeftTriangleTS(Tile.Width, Tile.Height);
			leftTriangleShallowT.CanBePushed = false;
			RightTriangleShallowB = Shape.CreateRightTriangleBS(Tile.Width, Tile.Height);
			RightTriangleShallowB.CanBePushed = false;
			RightTriangleShallowT = Shape.CreateRightTriangleTS(Tile.Width, Tile.Height);
			RightTriangleShallowT.CanBePushed = false;

			// Platform ramps
			topLeftTriangle = new Shape(new Vector2[] {
				new Vector2 (0, 0),
				new Vector2 (Tile.Width, 0),
				new Vector2 (0, Tile.Height)
			});
			topLeftTriangle.CanBePushed = false;
			topRightTriangle = new Shape(new Vector2[] {
				new Vector2 (0, 0),
				new Vector2 (Tile.Width, 0),
				new Vector2 (Tile.Width, Tile.Height)
			});
			topRightTriangle.CanBePushed = false;

			// Touch control rectangles when tilt control is off
			if (!SaveComponent.isTiltControl)
			{
				// These are fixed screen coordinates. GetInput compares them with touch points
				// after applying the ScreenManager input translate and scale.
				moveLeftRect = new Rectangle(54, 598, 175, 150);
				moveRightRect = new Rectangle(267, 598, 175, 150);
				jumpRectangle = new Rectangle(844, 598, 350, 150);
			}
		}

		/// <summary>
		/// Resets the player to life.
		/// </summary>
		/// <param name="position">The position to come to life at.</param>
		public void Reset(Vector2 position)
		{
			// Puts the player back into a live, still state and builds the ragdoll. Every call
			// creates a new set of bodies and joints in world. They are all disabled and laid out
			// from position, which is taken as the feet.
			Position = position;
			Velocity = Vector2.Zero;
			isAlive = true;
			// Animation States
			isRunning = false;
			isWalking = false;
			isIdle = false;
			isDescending = false;
			isAscending = false;
			isPeakJump = false;
			isOnRamp = false;
			isLanding = false;
			// Resetting Leadin-Leadout stuff
			isOnLeadin = false;
			isOnLeadoutLeft = false;
			isOnLeadoutRight = false;

			// Resetting Bouncing stuff
			isBouncingHigh = false;
			isBouncingLow = false;

			// Shows nothing until the next Update, where the restarted spawn countdown switches to
			// the spawn animation.
			sprite.PlayAnimation(blank);
			airTime = TimeSpan.Zero;

			stump1BloodSquirt = false;
			stump2BloodSquirt = false;
			stump3BloodSquirt = false;
			stump4BloodSquirt = false;

			// RAGDOLL: Creation of Body Parts
			#region Body Parts
			// HEAD BODY *******************
			head = BodyFactory.CreateCircle(world, ConvertUnits.ToSimUnits(9.5f), 0.02f, null);
			// The head centre is placed 86 px above the feet, and every other part is placed from
			// it: torso top at -70, torso bottom at -54, arm tops at -66, lower arms at -50, hands
			// at -36, leg tops at -33, lower legs at -7, and feet at -18, measured from the leg
			// top. ConvertUnits turns these pixel offsets into simulation units.
			head.UserData = "Head";
			head.BodyType = BodyType.Dynamic;
			head.Restitution = 0.25f;
			head.Friction = 0.45f;
			// Disabled so the body takes no part in the simulation until SetPhysicsPosition
			// enables it.
			head.Enabled = false;
			head.Position = new Vector2(ConvertUnits.ToSimUnits
				(position.X),
				ConvertUnits.ToSimUnits
				(position.Y - 86f));
			// Every ragdoll part is in Cat5 and collides only with Cat2 and Cat4. Since no part
			// lists Cat5 or Cat3, the parts never hit each other or the gameplay body. Continuous
			// collision is turned off against the same two categories.
			head.CollisionCategories = Category.Cat5;
			head.CollidesWith = Category.Cat2
				| Category.Cat4;
			head.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// TORSO BODY ******************
			torsoTop = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(16), ConvertUnits.ToSimUnits
				(2), 0.025f, null);
			torsoTop.UserData = "TorsoTop";
			torsoTop.BodyType = BodyType.Dynamic;
			torsoTop.Restitution = 0.25f;
			torsoTop.Friction = 0.45f;
			torsoTop.Enabled = false;
			torsoTop.Position = new Vector2(head.Position.X, head.Position.Y + ConvertUnits.ToSimUnits(16f));
			torsoTop.CollisionCategories = Category.Cat5;
			torsoTop.CollidesWith = Category.Cat2
				| Category.Cat4;
			torsoTop.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect the head and torso WITH A JOINT

			neckJoint = new RevoluteJoint(head, torsoTop, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(8)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-8)), false);

			// Anchors are local to each body: a point 8 px below the head centre is joined to a
			// point 8 px above the torso-top centre. These limits in radians (-45° to about 14°)
			// are the facing-right set. SetPhysicsPosition replaces them with a mirrored set when
			// flip is horizontal.
			neckJoint.LimitEnabled = true;
			neckJoint.UpperLimit = 0.25f;
			neckJoint.LowerLimit = -MathHelper.PiOver4;

			world.AddJoint(neckJoint);

			// BOTTOM OF TORSO BODY ******************
			torsoBottom = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(16), ConvertUnits.ToSimUnits
				(2), 0.03f, null);
			torsoBottom.UserData = "TorsoBottom";
			torsoBottom.BodyType = BodyType.Dynamic;
			torsoBottom.Restitution = 0.25f;
			torsoBottom.Friction = 0.45f;
			torsoBottom.Enabled = false;
			torsoBottom.Position = new Vector2(torsoTop.Position.X, torsoTop.Position.Y + ConvertUnits.ToSimUnits(16f));
			torsoBottom.CollisionCategories = Category.Cat5;
			torsoBottom.CollidesWith = Category.Cat2
				| Category.Cat4;
			torsoBottom.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect the top and bottom of torso WITH A JOINT

			torsoJoint = new RevoluteJoint(torsoTop, torsoBottom, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(8)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-8)), false);

			// Lets the two torso halves bend only between -45° and about -3°, so the spine folds
			// in one direction.
			torsoJoint.LimitEnabled = true;
			torsoJoint.UpperLimit = -0.05f;
			torsoJoint.LowerLimit = -MathHelper.PiOver4;

			world.AddJoint(torsoJoint);

			// LEFT ARM TOP BODY (SHOULDER) ************
			leftArmTop = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(20), ConvertUnits.ToSimUnits
				(2), 0.03f, null);
			leftArmTop.UserData = "LeftArmTop";
			leftArmTop.BodyType = BodyType.Dynamic;
			leftArmTop.Restitution = 0.25f;
			leftArmTop.Friction = 0.45f;
			leftArmTop.Enabled = false;
			leftArmTop.Position = new Vector2(torsoTop.Position.X, torsoTop.Position.Y + ConvertUnits.ToSimUnits(4f));
			leftArmTop.CollisionCategories = Category.Cat5;
			leftArmTop.CollidesWith = Category.Cat2
				| Category.Cat4;
			leftArmTop.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect the left arm top and torso WITH A JOINT
			leftArmTopJoint = new RevoluteJoint(torsoTop, leftArmTop, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-8)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-10)), false);

			// No limit is enabled, so the upper arm swings freely around the top of the torso-top
			// capsule, 10 px above the arm's own centre. The right arm is attached the same way.
			world.AddJoint(leftArmTopJoint);

			// LEFT ARM BOTTOM BODY (FOREARM)******************
			leftArmBottom = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(20), ConvertUnits.ToSimUnits
				(2), 0.01f, null);
			leftArmBottom.UserData = "LeftArmBottom";
			leftArmBottom.BodyType = BodyType.Dynamic;
			leftArmBottom.Restitution = 0.25f;
			leftArmBottom.Friction = 0.45f;
			leftArmBottom.Enabled = false;
			leftArmBottom.Position = new Vector2(leftArmTop.Position.X, leftArmTop.Position.Y + ConvertUnits.ToSimUnits(16f));
			leftArmBottom.CollisionCategories = Category.Cat5;
			leftArmBottom.CollidesWith = Category.Cat2
				| Category.Cat4;
			leftArmBottom.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect the left arm top and bottom WITH A JOINT
			leftArmJoint = new RevoluteJoint(leftArmTop, leftArmBottom, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(10)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-10)), false);

			leftArmJoint.LimitEnabled = true;
			leftArmJoint.UpperLimit = 0.0f;
			// Elbow range from 0 to -2.61799 rad, about -150°. The facing-left case in
			// SetPhysicsPosition uses 0 to +2.61799.
			leftArmJoint.LowerLimit = -2.61799f;

			world.AddJoint(leftArmJoint);

			// LEFT HAND BODY ***********************
			leftHand = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(10), ConvertUnits.ToSimUnits
				(2), 0.01f, null);
			leftHand.UserData = "LeftHand";
			leftHand.BodyType = BodyType.Dynamic;
			leftHand.Restitution = 0.25f;
			leftHand.Friction = 0.45f;
			leftHand.Enabled = false;
			leftHand.Position = new Vector2(leftArmBottom.Position.X, leftArmBottom.Position.Y + ConvertUnits.ToSimUnits(14f));
			leftHand.CollisionCategories = Category.Cat5;
			leftHand.CollidesWith = Category.Cat2
				| Category.Cat4;
			leftHand.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect the left arm bottom and hand WITH A JOINT
			leftHandJoint = new RevoluteJoint(leftArmBottom, leftHand, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(11)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-4)), false);

			// The wrist bends ±0.5 rad (about ±29°). The range is symmetric, so mirroring leaves
			// it unchanged.
			leftHandJoint.LimitEnabled = true;
			leftHandJoint.UpperLimit = 0.5f;
			leftHandJoint.LowerLimit = -0.5f;

			world.AddJoint(leftHandJoint);

			// RIGHT ARM TOP BODY
			rightArmTop = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(20), ConvertUnits.ToSimUnits
				(2), 0.03f, null);
			rightArmTop.UserData = "RightArmTop";
			rightArmTop.BodyType = BodyType.Dynamic;
			rightArmTop.Restitution = 0.25f;
			rightArmTop.Friction = 0.45f;
			rightArmTop.Enabled = false;
			rightArmTop.Position = new Vector2(torsoTop.Position.X, torsoTop.Position.Y + ConvertUnits.ToSimUnits(4));
			rightArmTop.CollisionCategories = Category.Cat5;
			rightArmTop.CollidesWith = Category.Cat2
				| Category.Cat4;
			rightArmTop.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect the top of the right arm WITH A JOINT
			rightArmTopJoint = new RevoluteJoint(torsoTop, rightArmTop, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-8)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-10)), false);

			world.AddJoint(rightArmTopJoint);

			// RIGHT ARM BOTTOM BODY (FOREARM)******************
			rightArmBottom = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(20), ConvertUnits.ToSimUnits
				(2), 0.01f, null);
			rightArmBottom.UserData = "RightArmBottom";
			rightArmBottom.BodyType = BodyType.Dynamic;
			rightArmBottom.Restitution = 0.25f;
			rightArmBottom.Friction = 0.45f;
			rightArmBottom.Enabled = false;
			rightArmBottom.Position = new Vector2(rightArmTop.Position.X, rightArmTop.Position.Y + ConvertUnits.ToSimUnits(16f));
			rightArmBottom.CollisionCategories = Category.Cat5;
			rightArmBottom.CollidesWith = Category.Cat2
				| Category.Cat4;
			rightArmBottom.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect the right arm and forearm WITH A JOINT
			rightArmJoint = new RevoluteJoint(rightArmTop, rightArmBottom, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(10)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-10)), false);

			rightArmJoint.LimitEnabled = true;
			rightArmJoint.UpperLimit = 0.0f;
			rightArmJoint.LowerLimit = -2.61799f;

			world.AddJoint(rightArmJoint);

			// RIGHT HAND BODY ***********************
			rightHand = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(10), ConvertUnits.ToSimUnits
				(2), 0.01f, null);
			rightHand.UserData = "RightHand";
			rightHand.BodyType = BodyType.Dynamic;
			rightHand.Restitution = 0.25f;
			rightHand.Friction = 0.45f;
			rightHand.Enabled = false;
			rightHand.Position = new Vector2(rightArmBottom.Position.X, rightArmBottom.Position.Y + ConvertUnits.ToSimUnits(14f));
			rightHand.CollisionCategories = Category.Cat5;
			rightHand.CollidesWith = Category.Cat2
				| Category.Cat4;
			rightHand.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect the right forearm and hand WITH A JOINT
			rightHandJoint = new RevoluteJoint(rightArmBottom, rightHand, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(11)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-4)), false);

			rightHandJoint.LimitEnabled = true;
			rightHandJoint.UpperLimit = 0.5f;
			rightHandJoint.LowerLimit = -0.5f;

			world.AddJoint(rightHandJoint);

			// Both Legs

			// LEFT LEG TOP BODY ***************************
			leftLegTop = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(24), ConvertUnits.ToSimUnits
				(2), 0.02f, null);
			leftLegTop.UserData = "LeftLegTop";
			leftLegTop.BodyType = BodyType.Dynamic;
			leftLegTop.Restitution = 0.25f;
			leftLegTop.Friction = 0.45f;
			leftLegTop.Enabled = false;
			// Both leg tops start at the same point, 21 px below the torso bottom, so the left and
			// right legs overlap until the simulation separates them.
			leftLegTop.Position = new Vector2(torsoBottom.Position.X, torsoBottom.Position.Y + ConvertUnits.ToSimUnits(21));
			leftLegTop.CollisionCategories = Category.Cat5;
			leftLegTop.CollidesWith = Category.Cat2
				| Category.Cat4;
			leftLegTop.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect torso and left leg top WITH A JOINT
			leftLegTopJoint = new RevoluteJoint(torsoBottom, leftLegTop, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(8)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-12)), false);

			// Hip range from about -83° to -3° (-1.45 to -0.05 rad). The right hip uses the same
			// range, and both are mirrored for facing left.
			leftLegTopJoint.LimitEnabled = true;
			leftLegTopJoint.UpperLimit = -0.05f;
			leftLegTopJoint.LowerLimit = -1.45f;

			world.AddJoint(leftLegTopJoint);

			// LEFT LEG BOTTOM BODY *****************************
			leftLegBottom = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(24), ConvertUnits.ToSimUnits
				(2), 0.01f, null);
			leftLegBottom.UserData = "LeftLegBottom";
			leftLegBottom.BodyType = BodyType.Dynamic;
			leftLegBottom.Restitution = 0.25f;
			leftLegBottom.Friction = 0.45f;
			leftLegBottom.Enabled = false;
			leftLegBottom.Position = new Vector2(leftLegTop.Position.X, leftLegTop.Position.Y + ConvertUnits.ToSimUnits(26));
			leftLegBottom.CollisionCategories = Category.Cat5;
			leftLegBottom.CollidesWith = Category.Cat2
				| Category.Cat4;
			leftLegBottom.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect top left leg and bottom left leg WITH A JOINT
			leftLegJoint = new RevoluteJoint(leftLegTop, leftLegBottom, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(12)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-12)), false);

			// Knee range from 0.05 to 1.6 rad, which is the opposite sign to the hip, so the leg
			// folds into a bent shape.
			leftLegJoint.LimitEnabled = true;
			leftLegJoint.UpperLimit = 1.6f;
			leftLegJoint.LowerLimit = 0.05f;

			world.AddJoint(leftLegJoint);

			// LEFT FOOT BODY *****************************
			leftFoot = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(6), ConvertUnits.ToSimUnits
				(2), 0.01f, null);
			leftFoot.UserData = "LeftFoot";
			leftFoot.BodyType = BodyType.Dynamic;
			leftFoot.Restitution = 0.25f;
			leftFoot.Friction = 0.45f;
			leftFoot.Enabled = false;
			leftFoot.Position = new Vector2(leftLegBottom.Position.X, leftLegTop.Position.Y + ConvertUnits.ToSimUnits(15));
			leftFoot.CollisionCategories = Category.Cat5;
			leftFoot.CollidesWith = Category.Cat2
				| Category.Cat4;
			leftFoot.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect bottom left leg and foot WITH A JOINT
			leftFootJoint = new RevoluteJoint(leftLegBottom, leftFoot, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(12)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-3)), false);

			// The ankle stays between -1.6 and -0.5 rad, so the foot always sits at an angle to
			// the lower leg.
			leftFootJoint.LimitEnabled = true;
			leftFootJoint.UpperLimit = -0.5f;
			leftFootJoint.LowerLimit = -1.6f;

			world.AddJoint(leftFootJoint);

			// RIGHT LEG TOP BODY ***********************
			rightLegTop = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(24), ConvertUnits.ToSimUnits
				(2), 0.02f, null);
			rightLegTop.UserData = "RightLegTop";
			rightLegTop.BodyType = BodyType.Dynamic;
			rightLegTop.Restitution = 0.25f;
			rightLegTop.Friction = 0.45f;
			rightLegTop.Enabled = false;
			rightLegTop.Position = new Vector2(torsoBottom.Position.X, torsoBottom.Position.Y + ConvertUnits.ToSimUnits(21));
			rightLegTop.CollisionCategories = Category.Cat5;
			rightLegTop.CollidesWith = Category.Cat2
				| Category.Cat4;
			rightLegTop.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect torso and right leg top WITH A JOINT
			rightLegTopJoint = new RevoluteJoint(torsoBottom, rightLegTop, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(8)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-12)), false);

			rightLegTopJoint.LimitEnabled = true;
			rightLegTopJoint.UpperLimit = -0.05f;
			rightLegTopJoint.LowerLimit = -1.45f;

			world.AddJoint(rightLegTopJoint);

			// RIGHT LEG BOTTOM BODY *******************************
			rightLegBottom = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(24), ConvertUnits.ToSimUnits
				(2), 0.01f, null);
			rightLegBottom.UserData = "RightLegBottom";
			rightLegBottom.BodyType = BodyType.Dynamic;
			rightLegBottom.Restitution = 0.25f;
			rightLegBottom.Friction = 0.45f;
			rightLegBottom.Enabled = false;
			rightLegBottom.Position = new Vector2(rightLegTop.Position.X, rightLegTop.Position.Y + ConvertUnits.ToSimUnits(26));
			rightLegBottom.CollisionCategories = Category.Cat5;
			rightLegBottom.CollidesWith = Category.Cat2
				| Category.Cat4;
			rightLegBottom.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect top right leg and bottom right leg WITH A JOINT
			rightLegJoint = new RevoluteJoint(rightLegTop, rightLegBottom, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(12)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-12)), false);

			rightLegJoint.LimitEnabled = true;
			rightLegJoint.UpperLimit = 1.6f;
			rightLegJoint.LowerLimit = 0.05f;

			world.AddJoint(rightLegJoint);

			// RIGHT FOOT BODY *****************************
			rightFoot = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(6), ConvertUnits.ToSimUnits
				(2), 0.01f, null);
			rightFoot.UserData = "RightFoot";
			rightFoot.BodyType = BodyType.Dynamic;
			rightFoot.Restitution = 0.25f;
			rightFoot.Friction = 0.45f;
			rightFoot.Enabled = false;
			rightFoot.Position = new Vector2(rightLegBottom.Position.X, rightLegTop.Position.Y + ConvertUnits.ToSimUnits(15));
			rightFoot.CollisionCategories = Category.Cat5;
			rightFoot.CollidesWith = Category.Cat2
				| Category.Cat4;
			rightFoot.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect bottom right leg and foot WITH A JOINT
			rightFootJoint = new RevoluteJoint(rightLegBottom, rightFoot, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(12)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-3)), false);

			rightFootJoint.LimitEnabled = true;
			rightFootJoint.UpperLimit = -0.5f;
			rightFootJoint.LowerLimit = -1.6f;

			world.AddJoint(rightFootJoint);

			// ****************** BODY DEATH STUFF *************

			// Head When it's Exploding Back
			headBack = BodyFactory.CreateCircle(world, ConvertUnits.ToSimUnits(9.5f), 0.02f, null);
			// headBack, torsoTopBack and torsoBottomBack form a second head and torso used only by
			// death type 1, where the body splits in two. They start where the front pieces start
			// and stay disabled until that variant enables them.
			headBack.UserData = "HeadBack";
			headBack.BodyType = BodyType.Dynamic;
			headBack.Restitution = 0.25f;
			headBack.Friction = 0.45f;
			headBack.Enabled = false;
			headBack.Position = new Vector2(ConvertUnits.ToSimUnits
				(position.X),
				ConvertUnits.ToSimUnits
				(position.Y - 86f));
			headBack.CollisionCategories = Category.Cat5;
			headBack.CollidesWith = Category.Cat2
				| Category.Cat4;
			headBack.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Neck Stump When It's Exploding Forward
			neckStump = BodyFactory.CreateCircle(world, ConvertUnits.ToSimUnits(3f), 0.005f, null);
			// A small stump with a 3 px radius. neckStumpJoint ties it to a point 12 px below the
			// head centre, and its limits of 0 and 0 stop any rotation. The joint is added
			// disabled, and death types 4 and 8 turn it on.
			neckStump.UserData = "NeckStump";
			neckStump.BodyType = BodyType.Dynamic;
			neckStump.Restitution = 0.1f;
			neckStump.Friction = 0.45f;
			neckStump.Enabled = false;
			neckStump.Position = new Vector2(head.Position.X, head.Position.Y + ConvertUnits.ToSimUnits(8f));
			neckStump.CollisionCategories = Category.Cat5;
			neckStump.CollidesWith = Category.Cat2
				| Category.Cat4;
			neckStump.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect neck stump and head WITH A JOINT
			neckStumpJoint = new RevoluteJoint(head, neckStump, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(12)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(0)), false);

			// Equal upper and lower limits make this revolute joint rigid, and
			// shortTorsoHeadExplode below works the same way.
			neckStumpJoint.LimitEnabled = true;
			neckStumpJoint.UpperLimit = 0f;
			neckStumpJoint.LowerLimit = 0f;
			neckStumpJoint.Enabled = false;

			world.AddJoint(neckStumpJoint);

			// TORSOS TOP (Bottom was already created but it's used for both) *****************
			torsoTopBack = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(16), ConvertUnits.ToSimUnits
				(2), 0.025f, null);
			torsoTopBack.UserData = "TorsoTopBack";
			torsoTopBack.BodyType = BodyType.Dynamic;
			torsoTopBack.Restitution = 0.25f;
			torsoTopBack.Friction = 0.45f;
			torsoTopBack.Enabled = false;
			torsoTopBack.Position = new Vector2(head.Position.X, head.Position.Y + ConvertUnits.ToSimUnits(16f));
			torsoTopBack.CollisionCategories = Category.Cat5;
			torsoTopBack.CollidesWith = Category.Cat2
				| Category.Cat4;
			torsoTopBack.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// TORSO BOTTOM FOR BACK EXPLOSIONS
			torsoBottomBack = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(16), ConvertUnits.ToSimUnits
				(2), 0.03f, null);
			torsoBottomBack.UserData = "TorsoBottomBack";
			torsoBottomBack.BodyType = BodyType.Dynamic;
			torsoBottomBack.Restitution = 0.25f;
			torsoBottomBack.Friction = 0.45f;
			torsoBottomBack.Enabled = false;
			torsoBottomBack.Position = new Vector2(torsoTop.Position.X, torsoTop.Position.Y + ConvertUnits.ToSimUnits(16f));
			torsoBottomBack.CollisionCategories = Category.Cat5;
			torsoBottomBack.CollidesWith = Category.Cat2
				| Category.Cat4;
			torsoBottomBack.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// SHORT STUMP FOR HEAD EXPLOSION TOP OF TORSO BODY
			shortTorso = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(8), ConvertUnits.ToSimUnits
				(2), 0.02f, null);
			// An 8 px capsule shared by two variants. Death type 5 hangs both leg tops from it
			// through the two leg joints below. Death type 6 fixes it on top of the torso top
			// through shortTorsoHeadExplode.
			shortTorso.UserData = "ShortTorso";
			shortTorso.BodyType = BodyType.Dynamic;
			shortTorso.Restitution = 0.25f;
			shortTorso.Friction = 0.45f;
			shortTorso.Enabled = false;
			shortTorso.Position = new Vector2(torsoBottom.Position.X, torsoBottom.Position.Y + ConvertUnits.ToSimUnits(8));
			shortTorso.CollisionCategories = Category.Cat5;
			shortTorso.CollidesWith = Category.Cat2
				| Category.Cat4;
			shortTorso.IgnoreCCDWith = Category.Cat2
				| Category.Cat4;

			// Connect short torso and torso top WITH A JOINT
			shortTorsoHeadExplode = new RevoluteJoint(shortTorso, torsoTop, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(4)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-8)), false);

			shortTorsoHeadExplode.LimitEnabled = true;
			shortTorsoHeadExplode.UpperLimit = 0f;
			shortTorsoHeadExplode.LowerLimit = 0f;
			shortTorsoHeadExplode.Enabled = false;

			world.AddJoint(shortTorsoHeadExplode);

			// Connect short torso and left leg top WITH A JOINT
			shortTorsoLeftLegJoint = new RevoluteJoint(shortTorso, leftLegTop, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(4)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-13)), false);

			shortTorsoLeftLegJoint.LimitEnabled = true;
			shortTorsoLeftLegJoint.UpperLimit = -0.05f;
			shortTorsoLeftLegJoint.LowerLimit = -1.45f;
			shortTorsoLeftLegJoint.Enabled = false;

			world.AddJoint(shortTorsoLeftLegJoint);

			// Connect short torso and right leg top WITH A JOINT
			shortTorsoRightLegJoint = new RevoluteJoint(shortTorso, rightLegTop, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(4)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-13)), false);

			shortTorsoRightLegJoint.LimitEnabled = true;
			shortTorsoRightLegJoint.UpperLimit = -0.05f;
			shortTorsoRightLegJoint.LowerLimit = -1.45f;
			shortTorsoRightLegJoint.Enabled = false;

			world.AddJoint(shortTorsoRightLegJoint);

			// JOINTS FOR EXPLOSIONS FROM BACK

			// Connect the head and torso WITH A JOINT

			neckJointBack = new RevoluteJoint(headBack, torsoTopBack, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(8)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-8)), false);

			neckJointBack.LimitEnabled = true;
			neckJointBack.UpperLimit = 0.25f;
			neckJointBack.LowerLimit = -MathHelper.PiOver4;
			neckJointBack.Enabled = false;
			world.AddJoint(neckJointBack);

			// Connect the top and bottom of torso WITH A JOINT
			torsoJointBack = new RevoluteJoint(torsoTopBack, torsoBottomBack, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(8)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-8)), false);

			torsoJointBack.LimitEnabled = true;
			torsoJointBack.UpperLimit = -0.05f;
			torsoJointBack.LowerLimit = -MathHelper.PiOver4;
			torsoJointBack.Enabled = false;
			world.AddJoint(torsoJointBack);

			// THIS IS A REGULAR JOINT AS THE ARM IS NOT DETACHED
			// Connect the top of the right arm WITH A JOINT
			rightArmTopBackJoint = new RevoluteJoint(torsoTopBack, rightArmTop, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-8)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-10)), false);

			// Like the front shoulder, this joint has no limit, so the arm swings freely on the
			// back torso.
			rightArmTopBackJoint.Enabled = false;
			world.AddJoint(rightArmTopBackJoint);

			// Connect torso and right leg top WITH A JOINT
			rightLegTopBackJoint = new RevoluteJoint(torsoBottomBack, rightLegTop, new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(8)), new Vector2
				(ConvertUnits.ToSimUnits(0f),
				ConvertUnits.ToSimUnits(-13)), false);

			rightLegTopBackJoint.LimitEnabled = true;
			rightLegTopBackJoint.UpperLimit = -0.05f;
			rightLegTopBackJoint.LowerLimit = -1.45f;
			rightLegTopBackJoint.Enabled = false;
			world.AddJoint(rightLegTopBackJoint);



			#endregion
			// the actual gameplay body
			gameplayBody = BodyFactory.CreateCapsule(world, ConvertUnits.ToSimUnits
				(60), ConvertUnits.ToSimUnits(18), 0.01f, null);
			// Static capsule in Cat3 that collides only with Cat2. It never moves by itself:
			// Update sets its Position from the pixel position every frame, 47 px above the feet.
			// Sleeping is disallowed, and SetPhysicsPosition disables it when the ragdoll takes
			// over.
			gameplayBody.UserData = "Player";
			gameplayBody.BodyType = BodyType.Static;
			gameplayBody.CollisionCategories = Category.Cat3;
			gameplayBody.CollidesWith = Category.Cat2;
			gameplayBody.SleepingAllowed = false;
			gameplayBody.IgnoreCCDWith = Category.Cat2;
			gameplayBody.Position = new Vector2(ConvertUnits.ToSimUnits
				(position.X),
				ConvertUnits.ToSimUnits
				(position.Y - 47));

			// Restarts the spawn countdown and clears the idle-variant flag, so the next Update
			// begins with the spawn animation.
			spawnTimer = TimeSpan.FromSeconds(2.34f);
			idling = false;
		}

		/// <summary>
		/// Switches from the controlled player to the ragdoll. velocity is assigned straight to
		/// LinearVelocity, death picks the variant, and tiles is the level's tile grid. The order
		/// matters: shared pieces are enabled and placed from position first, then each variant
		/// turns joints on or off and sets velocities, and the facing-left joint limits are applied
		/// last.
		/// </summary>
		public void SetPhysicsPosition(Vector2 velocity, int death, Tile[,] tiles)
		{
			// A near-zero horizontal launch, between -0.5 and 0.5, becomes 0.5 in the facing
			// direction, so the ragdoll never drops with no sideways motion. For example, (0.2,
			// -3) while facing left becomes (-0.5, -3).
			if (velocity.X > -0.5f && velocity.X < 0.5f)
			{
				if (flip == SpriteEffects.FlipHorizontally)
				{
					velocity.X = -0.5f;
				}
				else
				{
					velocity.X = 0.5f;
				}
			}

			// Finds the tiles the collision box overlaps. For instance, if Tile.Width were 40, a
			// box from x 480 to 520 gives leftTile 12 and rightTile ceil(13) - 1 = 12. The -1
			// keeps a box that ends exactly on a tile edge from taking in the next tile.
			Rectangle bounds = BoundingRectangle;

			int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
			int rightTile = (int)Math.Ceiling(((float)bounds.Right / Tile.Width)) - 1;
			int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
			int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / Tile.Height)) - 1;
			for (int y = topTile; y <= bottomTile; ++y)
			{
				for (int x = leftTile; x <= rightTile; ++x)
				{
					TileCollision collision = Level.GetCollision(x, y);
					Rectangle tileBounds = Level.GetBounds(x, y);

					// If this tile is collidable,
					if (collision == TileCollision.Platform)
					{
						// Determine collision depth (with direction) and magnitude.
						Vector2 depth = RectangleExtensions.GetIntersectionDepth(
							 bounds,
							 tileBounds);
						if (depth != Vector2.Zero)
						{
							// For each overlapped platform tile, the whole grid is scanned.
							// Platform tiles on the same row, from 192 px to the left to 256 px to
							// the right, have their polygonShape moved to Cat10. No ragdoll part
							// collides with Cat10, so that stretch of platform no longer stops the
							// pieces.
							for (int i = 0; i < level.Width; i++)
							{
								for (int j = 0; j < level.Height; j++)
								{
									if (tiles[i, j].Position.Y == tileBounds.Y &&
											tiles[i, j].Position.X > tileBounds.X - 192 &&
											tiles[i, j].Position.X < tileBounds.X + 256 &&
											tiles[i, j].polygonShape != null &&
											tiles[i, j].Collision == TileCollision.Platform)
									{
										tiles[i, j].polygonShape.CollisionCategories = Category.Cat10;
									}
								}
							}
						}
					}
				}
			}

			// Stored so the two DrawPhysics methods can pick pieces and images later.
			deathType = death;
			// Making all bodies visible
			if (deathType != 6)
			{
				// Every variant except 6 uses the head. Variant 6 draws the short torso stump in
				// its place.
				head.Enabled = true;
			}

			// Variant 8 places every piece itself, with sideways offsets, so this shared placement
			// is skipped for it.
			if (deathType != 8)
			{
				head.Position = new Vector2(ConvertUnits.ToSimUnits
				(position.X),
				ConvertUnits.ToSimUnits
				(position.Y - 86f));
				torsoTop.Position = new Vector2(head.Position.X, head.Position.Y + ConvertUnits.ToSimUnits(16f));
				torsoTop.Enabled = true;
				torsoBottom.Position = new Vector2(torsoTop.Position.X, torsoTop.Position.Y + ConvertUnits.ToSimUnits(16f));
				torsoBottom.Enabled = true;
				leftArmTop.Position = new Vector2(torsoTop.Position.X, torsoTop.Position.Y + ConvertUnits.ToSimUnits(4f));
				leftArmTop.Enabled = true;
				leftArmBottom.Position = new Vector2(leftArmTop.Position.X, leftArmTop.Position.Y + ConvertUnits.ToSimUnits(16f));
				leftArmBottom.Enabled = true;
				leftHand.Position = new Vector2(leftArmBottom.Position.X, leftArmBottom.Position.Y + ConvertUnits.ToSimUnits(14f));
				leftHand.Enabled = true;
				rightArmTop.Position = new Vector2(torsoTop.Position.X, torsoTop.Position.Y + ConvertUnits.ToSimUnits(4));
				rightArmTop.Enabled = true;
				rightArmBottom.Position = new Vector2(rightArmTop.Position.X, rightArmTop.Position.Y + ConvertUnits.ToSimUnits(16f));
				rightArmBottom.Enabled = true;
				rightHand.Position = new Vector2(rightArmBottom.Position.X, rightArmBottom.Position.Y + ConvertUnits.ToSimUnits(14f));
				rightHand.Enabled = true;
				leftLegTop.Position = new Vector2(torsoBottom.Position.X, torsoBottom.Position.Y + ConvertUnits.ToSimUnits(21));
				leftLegTop.Enabled = true;
				rightLegTop.Position = new Vector2(torsoBottom.Position.X, torsoBottom.Position.Y + ConvertUnits.ToSimUnits(21));
				rightLegTop.Enabled = true;
			}

			// Variants 7 and 8 skip this step. Variant 8 places the lower legs and feet later.
			// Variant 7 does not enable them, and DrawPhysicsBodies draws only stumps on the leg
			// tops for it.
			if (deathType != 7 && deathType != 8)
			{
				leftLegBottom.Position = new Vector2(leftLegTop.Position.X, leftLegTop.Position.Y + ConvertUnits.ToSimUnits(26));
				leftLegBottom.Enabled = true;
				rightLegBottom.Position = new Vector2(rightLegTop.Position.X, rightLegTop.Position.Y + ConvertUnits.ToSimUnits(26));
				rightLegBottom.Enabled = true;
				rightFoot.Position = new Vector2(rightLegBottom.Position.X, rightLegTop.Position.Y + ConvertUnits.ToSimUnits(15));
				rightFoot.Enabled = true;
				leftFoot.Position = new Vector2(leftLegBottom.Position.X, leftLegTop.Position.Y + ConvertUnits.ToSimUnits(15));
				leftFoot.Enabled = true;
			}

			// Variant 0 keeps every joint and throws only the head, so the rest of the body
			// follows through the joints. A leg piece touching something raises stump1BloodSquirt,
			// and a torso piece raises stump2BloodSquirt. Each handler returns true, so the
			// contact still takes place.
			if ((deathType == 0))
			{
				head.LinearVelocity = velocity;
				leftLegTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				leftLegBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				rightLegTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				rightLegBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				torsoBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump2BloodSquirt = true;
					return true;
				};
				torsoTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump2BloodSquirt = true;
					return true;
				};
			}

			// Variant 1 splits the body. The back head and torso are enabled, and the right arm
			// and leg are moved over to them, while the front head, torso and left limbs keep
			// their joints. A downward launch (positive Y) is cut to a quarter vertically for both
			// heads. The front head moves 1.75 times faster sideways, so the halves drift apart.
			if (deathType == 1)
			{
				// Changes joints' states, applies different velocity.
				neckJointBack.Enabled = true;
				torsoJointBack.Enabled = true;
				rightArmTopBackJoint.Enabled = true;
				rightLegTopBackJoint.Enabled = true;
				rightArmTopJoint.Enabled = false;
				rightLegTopJoint.Enabled = false;
				headBack.Position = new Vector2(ConvertUnits.ToSimUnits
				(position.X),
				ConvertUnits.ToSimUnits
				(position.Y - 86f));
				headBack.Enabled = true;
				torsoTopBack.Position = new Vector2(headBack.Position.X, headBack.Position.Y + ConvertUnits.ToSimUnits(16f));
				torsoTopBack.Enabled = true;
				torsoBottomBack.Position = new Vector2(torsoTopBack.Position.X, torsoTopBack.Position.Y + ConvertUnits.ToSimUnits(16f));
				torsoBottomBack.Enabled = true;
				if (velocity.Y > 0)
				{
					headBack.LinearVelocity = new Vector2(velocity.X, velocity.Y / 4);
					head.LinearVelocity = new Vector2(velocity.X * 1.75f, velocity.Y / 4);
				}
				else
				{
					headBack.LinearVelocity = new Vector2(velocity.X, velocity.Y);
					head.LinearVelocity = new Vector2(velocity.X * 1.75f, velocity.Y);
				}
				// When facing left, the back chain gets its mirrored limits here. The shared front
				// joints are mirrored at the end of the method.
				if (flip == SpriteEffects.FlipHorizontally)
				{
					neckJointBack.UpperLimit = MathHelper.PiOver4;
					neckJointBack.LowerLimit = -0.25f;
					torsoJointBack.UpperLimit = MathHelper.PiOver4;
					torsoJointBack.LowerLimit = 0.05f;
					rightLegTopBackJoint.UpperLimit = 1.45f;
					rightLegTopBackJoint.LowerLimit = 0.05f;
				}
				// Each torso piece raises its own flag: front bottom 1, front top 2, back bottom
				// 3, back top 4.
				torsoBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				torsoTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump2BloodSquirt = true;
					return true;
				};
				torsoBottomBack.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump3BloodSquirt = true;
					return true;
				};
				torsoTopBack.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump4BloodSquirt = true;
					return true;
				};
			}

			// Variant 2 frees the left upper arm from the torso. The arm takes the launch velocity
			// and the head takes 1.5 times its X. When the launch points down, both get a quarter
			// of the vertical speed; otherwise the arm gets half of it and the head all of it.
			if (deathType == 2)
			{
				// Changes joints' states, applies different velocity.
				leftArmTopJoint.Enabled = false;
				// When level.isExplosion is set, the whole left arm is first moved down so it
				// starts 5 px below the torso bottom.
				if (level.isExplosion == true)
				{
					leftArmTop.Position = new Vector2(torsoBottom.Position.X, torsoBottom.Position.Y + ConvertUnits.ToSimUnits(5));
					leftArmBottom.Position = new Vector2(leftArmTop.Position.X, leftArmTop.Position.Y + ConvertUnits.ToSimUnits(16f));
					leftHand.Position = new Vector2(leftArmBottom.Position.X, leftArmBottom.Position.Y + ConvertUnits.ToSimUnits(14f));
				}
				leftArmTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				leftArmBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				torsoTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump2BloodSquirt = true;
					return true;
				};
				torsoBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump2BloodSquirt = true;
					return true;
				};
				// This causes the arm to be flung in the direction away from the body, makes it look more random
				if (velocity.Y > 0)
				{
					leftArmTop.LinearVelocity = new Vector2(velocity.X, velocity.Y / 4);
					head.LinearVelocity = new Vector2(velocity.X * 1.5f, velocity.Y / 4);
				}
				else
				{
					leftArmTop.LinearVelocity = new Vector2(velocity.X, velocity.Y / 2);
					head.LinearVelocity = new Vector2(velocity.X * 1.5f, velocity.Y);
				}
			}

			// Variant 3 does the same for the left leg. With level.isExplosion set, the leg chain
			// is moved up so the leg top starts 10 px above the torso bottom. The velocity split
			// matches variant 2.
			if (deathType == 3)
			{
				// Changes joints' states, applies different velocity.
				leftLegTopJoint.Enabled = false;
				if (level.isExplosion == true)
				{
					leftLegTop.Position = new Vector2(torsoBottom.Position.X, torsoBottom.Position.Y - ConvertUnits.ToSimUnits(10));
					leftLegBottom.Position = new Vector2(leftLegTop.Position.X, leftLegTop.Position.Y + ConvertUnits.ToSimUnits(26));
					leftFoot.Position = new Vector2(leftLegBottom.Position.X, leftLegTop.Position.Y + ConvertUnits.ToSimUnits(15));
				}
				leftLegTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				leftLegBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				torsoBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump2BloodSquirt = true;
					return true;
				};
				if (velocity.Y > 0)
				{
					leftLegTop.LinearVelocity = new Vector2(velocity.X, velocity.Y / 4);
					head.LinearVelocity = new Vector2(velocity.X * 1.5f, velocity.Y / 4);
				}
				else
				{
					leftLegTop.LinearVelocity = new Vector2(velocity.X, velocity.Y / 2);
					head.LinearVelocity = new Vector2(velocity.X * 1.5f, velocity.Y);
				}
			}

			// Variant 4 detaches the head: the neck joint goes off and the neck stump is fixed to
			// the head instead. The head gets two thirds of the X speed and the torso top 2.5
			// times it. For example, (3, -4) gives the head (2, -2) and the torso top (7.5, -4).
			if (deathType == 4)
			{
				// Changes joints' states, applies different velocity.
				neckStump.Position = new Vector2(head.Position.X, head.Position.Y + ConvertUnits.ToSimUnits(8f));
				neckJoint.Enabled = false;
				neckStumpJoint.Enabled = true;
				neckStump.Enabled = true;
				head.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				torsoTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump2BloodSquirt = true;
					return true;
				};

				// The vertical part is quartered for both pieces when it points down. When it
				// points up, it is halved for the head and kept for the torso. A zero vertical
				// part is passed on as is.
				if (velocity.Y > 0)
				{
					head.LinearVelocity = new Vector2(velocity.X / 1.5f, velocity.Y / 4);
					torsoTop.LinearVelocity = new Vector2(velocity.X * 2.5f, velocity.Y / 4);
				}
				else if (velocity.Y < 0)
				{
					head.LinearVelocity = new Vector2(velocity.X / 1.5f, velocity.Y / 2);
					torsoTop.LinearVelocity = new Vector2(velocity.X * 2.5f, velocity.Y);
				}
				else
				{
					head.LinearVelocity = new Vector2(velocity.X / 1.5f, velocity.Y);
					torsoTop.LinearVelocity = new Vector2(velocity.X * 2.5f, velocity.Y);
				}
			}

			// Variant 5 cuts both legs from the torso bottom and hangs them from the short torso,
			// placed 21 px below the torso bottom. Facing left mirrors the short torso's leg
			// limits. The head gets 1.5 times the X speed, the short torso gets the launch
			// velocity with Y quartered when it points down, and the left foot gets the full
			// launch velocity.
			if (deathType == 5)
			{
				// Changes joints' states, applies different velocity.
				leftLegTopJoint.Enabled = false;
				rightLegTopJoint.Enabled = false;
				shortTorso.Enabled = true;
				shortTorsoLeftLegJoint.Enabled = true;
				shortTorsoRightLegJoint.Enabled = true;
				shortTorso.Position = new Vector2(torsoBottom.Position.X, torsoBottom.Position.Y + ConvertUnits.ToSimUnits(21));

				if (flip == SpriteEffects.FlipHorizontally)
				{
					shortTorsoLeftLegJoint.UpperLimit = 1.45f;
					shortTorsoLeftLegJoint.LowerLimit = 0.05f;
					shortTorsoRightLegJoint.UpperLimit = 1.45f;
					shortTorsoRightLegJoint.LowerLimit = 0.05f;
				}
				if (velocity.Y > 0)
				{
					head.LinearVelocity = new Vector2(velocity.X * 1.5f, velocity.Y / 4);
					shortTorso.LinearVelocity = new Vector2(velocity.X, velocity.Y / 4);
					leftFoot.LinearVelocity = velocity;
				}
				else
				{
					head.LinearVelocity = new Vector2(velocity.X * 1.5f, velocity.Y);
					shortTorso.LinearVelocity = new Vector2(velocity.X, velocity.Y);
					leftFoot.LinearVelocity = velocity;
				}
				leftLegTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				leftLegBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				rightLegTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				rightLegBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				torsoBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump2BloodSquirt = true;
					return true;
				};
				torsoTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump2BloodSquirt = true;
					return true;
				};
			}

			// Variant 6 leaves the head disabled and turns the neck joint off. The short torso is
			// fixed on top of the torso top as a stump, starting 8 px above its centre. Only the
			// torso top is thrown, at three times the X speed, and every handler raises
			// stump1BloodSquirt.
			if (deathType == 6)
			{
				// Changes joints' states, applies different velocity.
				neckJoint.Enabled = false;
				shortTorso.Enabled = true;
				shortTorsoHeadExplode.Enabled = true;
				shortTorso.Position = new Vector2(torsoTop.Position.X, torsoTop.Position.Y + ConvertUnits.ToSimUnits(-8));

				leftLegBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				rightLegBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				torsoBottom.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				torsoTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				torsoTop.LinearVelocity = new Vector2(velocity.X * 3, velocity.Y);
			}

			// Variant 7 turns off both knee joints; the lower legs and feet were not enabled
			// above. A head contact raises both flags, each leg top raises one flag, and the head
			// takes the whole launch velocity.
			if (deathType == 7)
			{
				// Changes joints' states, applies different velocity.
				leftLegJoint.Enabled = false;
				rightLegJoint.Enabled = false;

				head.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					stump2BloodSquirt = true;
					return true;
				};
				leftLegTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				rightLegTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump2BloodSquirt = true;
					return true;
				};
				head.LinearVelocity = velocity;
			}

			// Variant 8 breaks the body fully apart. The neck, both shoulders and both hips are
			// turned off, and the neck stump is fixed to the head. Each limb starts with a 4 px
			// sideways offset: left limbs to the right of centre, right limbs to the left, and the
			// right arm also 4 px higher, so the pieces start apart. Only the head is given the
			// launch velocity.
			if (deathType == 8)
			{
				// Changes joints' states, applies different velocity.
				neckJoint.Enabled = false;
				head.Position = new Vector2(ConvertUnits.ToSimUnits
				(position.X),
				ConvertUnits.ToSimUnits
				(position.Y - 86f));

				neckStump.Position = new Vector2(head.Position.X, head.Position.Y + ConvertUnits.ToSimUnits(8f));
				neckStumpJoint.Enabled = true;
				neckStump.Enabled = true;
				head.LinearVelocity = velocity;
				torsoTop.Position = new Vector2(head.Position.X, head.Position.Y + ConvertUnits.ToSimUnits(16f));
				torsoTop.Enabled = true;
				torsoBottom.Position = new Vector2(torsoTop.Position.X, torsoTop.Position.Y + ConvertUnits.ToSimUnits(16f));
				torsoBottom.Enabled = true;
				leftArmTopJoint.Enabled = false;
				// This upper-arm placement, and the ones after it, place each lower piece from the
				// piece above, so the order of these lines matters.
				leftArmTop.Position = new Vector2(torsoTop.Position.X + ConvertUnits.ToSimUnits(4f), torsoTop.Position.Y + ConvertUnits.ToSimUnits(4f));
				leftArmTop.Enabled = true;
				leftArmBottom.Position = new Vector2(leftArmTop.Position.X, leftArmTop.Position.Y + ConvertUnits.ToSimUnits(16f));
				leftArmBottom.Enabled = true;
				leftHand.Position = new Vector2(leftArmBottom.Position.X, leftArmBottom.Position.Y + ConvertUnits.ToSimUnits(14f));
				leftHand.Enabled = true;
				rightArmTopJoint.Enabled = false;
				rightArmTop.Position = new Vector2(torsoTop.Position.X - ConvertUnits.ToSimUnits(4f), torsoTop.Position.Y - ConvertUnits.ToSimUnits(4f));
				rightArmTop.Enabled = true;
				rightArmBottom.Position = new Vector2(rightArmTop.Position.X, rightArmTop.Position.Y + ConvertUnits.ToSimUnits(16f));
				rightArmBottom.Enabled = true;
				rightHand.Position = new Vector2(rightArmBottom.Position.X, rightArmBottom.Position.Y + ConvertUnits.ToSimUnits(14f));
				rightHand.Enabled = true;
				leftLegTopJoint.Enabled = false;
				leftLegTop.Position = new Vector2(torsoBottom.Position.X + ConvertUnits.ToSimUnits(4f), torsoBottom.Position.Y + ConvertUnits.ToSimUnits(21));
				leftLegTop.Enabled = true;
				rightLegTopJoint.Enabled = false;
				rightLegTop.Position = new Vector2(torsoBottom.Position.X - ConvertUnits.ToSimUnits(4f), torsoBottom.Position.Y + ConvertUnits.ToSimUnits(21));
				rightLegTop.Enabled = true;
				leftLegBottom.Position = new Vector2(leftLegTop.Position.X, leftLegTop.Position.Y + ConvertUnits.ToSimUnits(26));
				leftLegBottom.Enabled = true;
				rightLegBottom.Position = new Vector2(rightLegTop.Position.X, rightLegTop.Position.Y + ConvertUnits.ToSimUnits(26));
				rightLegBottom.Enabled = true;
				rightFoot.Position = new Vector2(rightLegBottom.Position.X, rightLegTop.Position.Y + ConvertUnits.ToSimUnits(15));
				rightFoot.Enabled = true;
				leftFoot.Position = new Vector2(leftLegBottom.Position.X, leftLegTop.Position.Y + ConvertUnits.ToSimUnits(15));
				leftFoot.Enabled = true;
				rightLegTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump1BloodSquirt = true;
					return true;
				};
				leftArmTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump2BloodSquirt = true;
					return true;
				};
				rightArmTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump3BloodSquirt = true;
					return true;
				};
				leftLegTop.OnCollision += (fixtureA, fixtureB, contact) =>
				{
					stump4BloodSquirt = true;
					return true;
				};
			}

			// All body parts face the same direction, joint limits can work the same
			if (flip == SpriteEffects.FlipHorizontally)
			{
				// The shared limits are mirrored when facing left by negating and swapping each
				// range. For example, the elbow's -2.61799..0 becomes 0..2.61799 and the hip's
				// -1.45..-0.05 becomes 0.05..1.45. Only this case is written because Reset always
				// sets the facing-right ranges.
				neckJoint.UpperLimit = MathHelper.PiOver4;
				neckJoint.LowerLimit = -0.25f;
				torsoJoint.UpperLimit = MathHelper.PiOver4;
				torsoJoint.LowerLimit = 0.05f;
				leftArmJoint.UpperLimit = 2.61799f;
				leftArmJoint.LowerLimit = 0f;
				leftHandJoint.UpperLimit = 0.5f;
				leftHandJoint.LowerLimit = -0.5f;
				rightArmJoint.UpperLimit = 2.61799f;
				rightArmJoint.LowerLimit = 0f;
				rightHandJoint.UpperLimit = 0.5f;
				rightHandJoint.LowerLimit = -0.5f;
				leftLegTopJoint.UpperLimit = 1.45f;
				leftLegTopJoint.LowerLimit = 0.05f;
				leftLegJoint.UpperLimit = -0.05f;
				leftLegJoint.LowerLimit = -1.6f;
				leftFootJoint.UpperLimit = 1.6f;
				leftFootJoint.LowerLimit = 0.5f;
				rightLegTopJoint.UpperLimit = 1.45f;
				rightLegTopJoint.LowerLimit = 0.05f;
				rightLegJoint.UpperLimit = -0.05f;
				rightLegJoint.LowerLimit = -1.6f;
				rightFootJoint.UpperLimit = 1.6f;
				rightFootJoint.LowerLimit = 0.5f;
			}
			// Turns off the gameplay capsule so it no longer takes contacts while the ragdoll is
			// shown. Update still moves it each frame.
			gameplayBody.Enabled = false;
		}


		/// <summary>
		/// Updates all particle systems used in the game
		/// </summary>
		/// <param name="gameTime">Game time</param>
		public void UpdateParticles(GameTime gameTime)
		{
			// Advances the level's three particle effects by the frame's seconds. Update does not
			// call this, so the effects advance only when this method is called.
			float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
			level.playerEffect.Update(elapsedTime);
			level.jumpEffectLeft.Update(elapsedTime);
			level.jumpEffectRight.Update(elapsedTime);
		}

		/// <summary>
		/// Handles input, performs physics, and animates the player sprite.
		/// </summary>
		/// <remarks>
		/// We pass in all of the input states so that our game is only polling the hardware
		/// once per frame. We also pass the game's orientation because when using the accelerometer,
		/// we need to reverse our motion when the orientation is in the LandscapeLeft orientation.
		/// </remarks>
		public void Update(
			GameTime gameTime,
			KeyboardState keyboardState,
			TouchCollection touchState,
			AccelerometerState accelState,
			DisplayOrientation orientation, Matrix cameraTransform, ScreenManager ScreenManager)
		{
			// Input comes first so that movement and isJumping are current for ApplyPhysics. The
			// travelator push below is added after physics, so drag and the speed clamp do not
			// touch it, and the gameplay body is synced only after that, to the final position.
			GetInput(keyboardState, touchState, accelState, orientation, ScreenManager);

			ApplyPhysics(gameTime);

			// Applies the shrinking 6, 5, 4, 3, 2, 1 px push that HandleCollisions starts when the
			// player leaves a right-hand travelator end. The block after it does the same to the
			// left.
			if (useExtraVel == true)
			{
				position.X += extraVelocityPos;
				extraVelocityPos -= 1f;

				if (extraVelocityPos <= 0)
				{
					useExtraVel = false;
					extraVelocityPos = 6f;
				}
			}

			if (useExtraVelNeg == true)
			{
				position.X -= extraVelocityNeg;
				extraVelocityNeg -= 1f;

				if (extraVelocityNeg <= 0)
				{
					useExtraVelNeg = false;
					extraVelocityNeg = 6f;
				}
			}

			// Keeps the static capsule 47 px above the feet so that contacts in the physics world
			// follow the pixel-space player.
			if (gameplayBody != null)
			{
				// Runs the player physics position
				gameplayBody.Position = new Vector2(ConvertUnits.ToSimUnits
				(position.X),
				ConvertUnits.ToSimUnits
				(position.Y - 47));
			}

			// Changes gravity back to normal if he wasn't pressed against the edges
			if (GravityAcceleration != 2500.0f && !isOnRamp || GravityAcceleration != 2500.0f && isOnLeadoutLeft || GravityAcceleration != 2500.0f && isOnLeadoutRight)
			{
				// Because && binds tighter than ||, this runs when gravity is raised and the
				// player is either off ramps or on a left or right lead-out. On a ramp without a
				// lead-out, the raised value from HandleRampCollision stays.
				GravityAcceleration = 2500.0f;
			}

			// Whether sitting idle or not. 5 seconds later idle animation.
			if (velocity == Vector2.Zero)
			{
				// Only an exact zero velocity counts as standing still. Any movement clears the
				// timer and the idle-variant flag.
				idleTime += gameTime.ElapsedGameTime;
			}
			else if (idleTime != TimeSpan.Zero)
			{
				idleTime = TimeSpan.Zero;
				idling = false;
			}

			if (idleTime >= TimeSpan.FromSeconds(5))
			{
				// A variant that has reached its last frame (30, 23 or 37 for variants 0, 1 and 2)
				// hands back to the looping idle and restarts the five-second count.
				if (idling == true)
				{
					if ((sprite.FrameIndex >= 30 && randomIdle == 0) || (sprite.FrameIndex >= 23 && randomIdle == 1) || (sprite.FrameIndex >= 37 && randomIdle == 2))
					{
						sprite.PlayAnimation(idleAnimation);
						idleTime = TimeSpan.Zero;
						idling = false;
					}
				}
				// Otherwise, once the frame index reaches 30, the last frame of the 31-frame idle,
				// a variant from 0 to 2 is chosen; the upper bound of Next is exclusive.
				if (sprite.FrameIndex >= 30 && idling == false)
				{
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

			// Modifying the Sprint animation based on velocity
			if (velocity.X != 0)
			{
				// Frame time falls linearly with speed: 0.08 s at rest, 0.0565 s at 260 px/s (half
				// of MaxRunSpeed), and 0.033 s at 520. The run cycle therefore speeds up with the
				// player.
				float velocityPercentage = Math.Abs(velocity.X) / MaxRunSpeed;
				sprinting.FrameTime = 0.08f - (0.047f * velocityPercentage);
			}

			// Animations for player, not changing while he's in the air
			if (spawnTimer >= TimeSpan.Zero)
			{
				// While the countdown is zero or above, only the spawn animation plays. The state
				// machine below is skipped, and airTime is not counted.
				sprite.PlayAnimation(spawn);
				spawnTimer -= gameTime.ElapsedGameTime;
			}
			else
			{

				if (!isOnGround)
				{
					airTime += gameTime.ElapsedGameTime;
				}
				else
				{
					airTime = TimeSpan.Zero;
				}

				if (IsAlive && IsOnGround)
				{
					// Moving on the ground: from idle, the 6-frame RunTransition plays first, and
					// sprinting starts once its frame 5 is reached. From any other grounded state,
					// sprinting starts straight away. Speeds of 0.02 px/s or less count as
					// standing.
					if (System.Math.Abs(Velocity.X) - 0.02f > 0.0f)
					{
						if (isIdle)
						{
							sprite.PlayAnimation(runTransitionAnimation);
							isWalking = true;
							isIdle = false;
							isDescending = false;
							isPeakJump = false;
							isLanding = false;
							isRunning = false;
						}
						else if (isWalking && sprite.FrameIndex >= 5)
						{
							sprite.PlayAnimation(sprinting);
							isRunning = true;
							isWalking = false;
							isIdle = false;
							isDescending = false;
							isPeakJump = false;
							isLanding = false;
						}
						else if (!isWalking)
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
					else if (isDescending || isPeakJump)
					{
						// Stopping while a peak or descending flag is still set means a jump just
						// ended. The 8-frame landing plays, and the next branch moves to idle at
						// frame 7.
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
					else if (isRunning)
					{
						// Stopping from a run asks for the 3-frame RunToIdle on every frame while
						// isRunning is set, and switches to idle once frame 2 is reached.
						sprite.PlayAnimation(runtoIdle);

						//play idle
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
					else if (idling == false)
					{
						// The default standing state, skipped while a random idle variant owns the
						// sprite.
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
				else if (!isOnGround && !isBouncingLow && !isBouncingHigh)
				{
					// Falling faster than 200 px/s and not on a ramp or moving platform. A jump
					// that is still ascending moves to JumpPeak, and a peak that has reached frame
					// 16 (the last of 17) moves to the one-frame descending pose. Walking or
					// running off an edge is caught by the last branch while the fall is still 200
					// px/s or slower.
					if (velocity.Y > 200f && !isOnRamp && !onFallingPlat && !wasOnFallingPlat)
					{
						if (isAscending || isDescending || isPeakJump)
						{
							if (!isPeakJump && !isDescending)
							{
								sprite.PlayAnimation(jumpPeak);
								isPeakJump = true;
								isAscending = false;
							}
							else if (!isDescending && isPeakJump && sprite.FrameIndex >= 16)
							{
								sprite.PlayAnimation(jumpDescending);
								isDescending = true;
								isPeakJump = false;
								isAscending = false;
							}
						}
					}
					else if (velocity.Y < -0.1f && !isOnRamp)
					{
						// Rising: JumpAscending shows for the first 0.1 s of jumpTime and JumpPeak
						// from 0.16 s on, with nothing changed in between. Rising without a jump
						// leaves jumpTime at zero, which falls in the first window.
						if (jumpTime >= 0f && jumpTime < 0.10f)
						{
							sprite.PlayAnimation(jumpAscending);
						}
						if (jumpTime >= 0.16f)
						{
							sprite.PlayAnimation(jumpPeak);
							isPeakJump = true;
						}
						if (!isAscending)
						{
							sprite.PlayAnimation(jumpAscending);
							isAscending = true;
						}
					}
					else if (isRunning && !isOnRamp || isWalking && !isOnRamp || wasOnFallingPlat)
					{
						// Walking or running off an edge, or dropping off a moving platform, shows
						// the falling animation. It also sets isDescending, so the landing branch
						// runs on touchdown.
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

				else if (isBouncingLow)
				{
					// After a bounce, JumpPeak waits until the upward speed has dropped below 50
					// px/s. The bounce flag is then cleared, and the normal air branches take
					// over.
					if (velocity.Y > -50f)
					{
						sprite.PlayAnimation(jumpPeak);
						isBouncingLow = false;
						isPeakJump = true;
					}
				}

				else if (isBouncingHigh)
				{
					if (velocity.Y > -50f)
					{
						sprite.PlayAnimation(jumpPeak);
						isBouncingHigh = false;
						isPeakJump = true;
					}
				}
			}

			// Cleared every frame, so ApplyPhysics only sees input that GetInput reads on the next
			// frame.
			movement = 0.0f;

			// Play Jump Peak Animation when you're in the air cancel jump
			if (jumpTime == 0 && !isBouncingHigh && !isBouncingLow)
			{
				// With no jump in progress, isJumping is dropped. A press that did not start a
				// jump, such as one in mid-air after the 0.06 s grace, is discarded rather than
				// kept for landing. An airborne player not yet at the peak or descending is shown
				// at the peak.
				isJumping = false;
				if (!isOnGround && !isOnRamp && !isPeakJump && !isDescending)
				{
					sprite.PlayAnimation(jumpPeak);
					isPeakJump = true;
					isAscending = false;
				}
			}

		}

		/// <summary>
		/// Reads tilt, then keyboard, then touch. A later source overwrites the movement set by an
		/// earlier one in the same frame. Nothing is read while the spawn countdown is still above
		/// zero.
		/// </summary>
		public void GetInput(KeyboardState keyboardState, TouchCollection touchState, AccelerometerState accelState, DisplayOrientation orientation, ScreenManager ScreenManager)
		{
			// Check for Spawn screen
			if (spawnTimer <= TimeSpan.Zero)
			{
				// Use Accelerometer as the primary movement control
				if (SaveComponent.isTiltControl)
				{
					// Only the Y axis of the accelerometer steers, offset by the saved calibration
					// value.
					Vector3 acceleration = accelState.Acceleration;

					// Calibrating Accelerometer
					acceleration.Y -= SaveComponent.accelerometerCalibrationData.Y;

					// Check for spawn screen
					if (spawnTimer <= TimeSpan.Zero)
					{
						// Accelerometer sensitivity
						if (SaveComponent.sensitivity == 1)
						{
							// Sensitivity based on accelerometer calibration.
							AccelerometerScale = 3f;

							// The five sensitivity levels differ only in dead zone and gain:
							// 0.1/3, 0.075/3.5, 0.05/4, 0.025/5 and 0.01/6. Inside the dead zone,
							// movement stays at zero. Outside it, movementScale steps 0.015 per
							// frame toward -acceleration.Y and is zeroed when its sign disagrees,
							// so reversing the tilt stops the player at once. At level 1 with a
							// reading of -0.2, the scale reaches about 0.2 in 14 frames and
							// movement settles near 0.6.
							if (Math.Abs(acceleration.Y) > 0.1f)
							{
								if (movementScale < -acceleration.Y)
								{
									movementScale += 0.015f;
								}
								else if (movementScale > -acceleration.Y)
								{
									movementScale -= 0.015f;
								}

								if (movementScale > 0 && -acceleration.Y < 0)
								{
									movementScale = 0;
								}
								if (movementScale < 0 && -acceleration.Y > 0)
								{
									movementScale = 0;
								}

								movement = MathHelper.Clamp(movementScale * AccelerometerScale, -1.0f, 1.0f);

								// If the device is flipped, reverse the direction of the movement 
								if (orientation == DisplayOrientation.LandscapeLeft)
								{
									movement = -movement;
								}
							}
						}
						if (SaveComponent.sensitivity == 2)
						{
							// Sensitivity based on accelerometer calibration.
							AccelerometerScale = 3.5f;

							if (Math.Abs(acceleration.Y) > 0.075f)
							{
								if (movementScale < -acceleration.Y)
								{
									movementScale += 0.015f;
								}
								else if (movementScale > -acceleration.Y)
								{
									movementScale -= 0.015f;
								}

								if (movementScale > 0 && -acceleration.Y < 0)
								{
									movementScale = 0;
								}
								if (movementScale < 0 && -acceleration.Y > 0)
								{
									movementScale = 0;
								}

								movement = MathHelper.Clamp(movementScale * AccelerometerScale, -1.0f, 1.0f);

								// If the device is flipped, reverse the direction of the movement 
								if (orientation == DisplayOrientation.LandscapeLeft)
								{
									movement = -movement;
								}
							}
						}
						if (SaveComponent.sensitivity == 3)
						{
							// Sensitivity based on accelerometer calibration.
							AccelerometerScale = 4f;

							if (Math.Abs(acceleration.Y) > 0.05f)
							{
								if (movementScale < -acceleration.Y)
								{
									movementScale += 0.015f;
								}
								else if (movementScale > -acceleration.Y)
								{
									movementScale -= 0.015f;
								}

								if (movementScale > 0 && -acceleration.Y < 0)
								{
									movementScale = 0;
								}
								if (movementScale < 0 && -acceleration.Y > 0)
								{
									movementScale = 0;
								}

								movement = MathHelper.Clamp(movementScale * AccelerometerScale, -1.0f, 1.0f);

								// If the device is flipped, reverse the direction of the movement 
								if (orientation == DisplayOrientation.LandscapeLeft)
								{
									movement = -movement;
								}
							}
						}
						if (SaveComponent.sensitivity == 4)
						{
							// Sensitivity based on accelerometer calibration.
							AccelerometerScale = 5f;

							if (Math.Abs(acceleration.Y) > 0.025f)
							{
								if (movementScale < -acceleration.Y)
								{
									movementScale += 0.015f;
								}
								else if (movementScale > -acceleration.Y)
								{
									movementScale -= 0.015f;
								}

								if (movementScale > 0 && -acceleration.Y < 0)
								{
									movementScale = 0;
								}
								if (movementScale < 0 && -acceleration.Y > 0)
								{
									movementScale = 0;
								}

								movement = MathHelper.Clamp(movementScale * AccelerometerScale, -1.0f, 1.0f);

								// If the device is flipped, reverse the direction of the movement 
								if (orientation == DisplayOrientation.LandscapeLeft)
								{
									movement = -movement;
								}
							}
						}
						if (SaveComponent.sensitivity == 5)
						{
							// Sensitivity based on accelerometer calibration.
							AccelerometerScale = 6f;

							if (Math.Abs(acceleration.Y) > 0.01f)
							{
								if (movementScale < -acceleration.Y)
								{
									movementScale += 0.015f;
								}
								else if (movementScale > -acceleration.Y)
								{
									movementScale -= 0.015f;
								}

								if (movementScale > 0 && -acceleration.Y < 0)
								{
									movementScale = 0;
								}
								if (movementScale < 0 && -acceleration.Y > 0)
								{
									movementScale = 0;
								}

								movement = MathHelper.Clamp(movementScale * AccelerometerScale, -1.0f, 1.0f);

								// If the device is flipped, reverse the direction of the movement 
								if (orientation == DisplayOrientation.LandscapeLeft)
								{
									movement = -movement;
								}
							}
						}
					}
				}
				// Get input from the Keyboard (more for debugging)
				if (keyboardState.IsKeyDown(Keys.Left) || keyboardState.IsKeyDown(Keys.A))
				{
					// Left key: any rightward scale is dropped first, then the scale falls by
					// 0.025 per frame. Multiplied by 4, movement reaches -1 after 10 frames, while
					// movementScale itself keeps falling until it is held at -1. The right key
					// below mirrors this.
					if (movementScale > 0)
					{
						movementScale = 0;
					}
					// Moving Left
					if (movementScale > -1 && movementScale <= 0)
					{
						movementScale -= 0.025f;
					}
					// Stop
					else
					{
						movementScale = -1;
					}
					isTouchingLeftRect = true;
					if (isUsingKeyboard == false)
					{
						isUsingKeyboard = true;
					}
					// Scale * 4
					movement = MathHelper.Clamp(movementScale * 4, -1.0f, 1.0f);
				}
				else if (keyboardState.IsKeyDown(Keys.Right) || keyboardState.IsKeyDown(Keys.D))
				{
					if (movementScale < 0)
					{
						movementScale = 0;
					}
					// Right
					if (movementScale < 1 && movementScale >= 0)
					{
						movementScale += 0.025f;
					}
					// Stop
					else
					{
						movementScale = 1;
					}
					isTouchingRightRect = true;
					if (isUsingKeyboard == false)
					{
						isUsingKeyboard = true;
					}
					// Scale * 4
					movement = MathHelper.Clamp(movementScale * 4, -1.0f, 1.0f);
				}
				// Not Pressing Left or Right
				else if (isUsingKeyboard == true)
				{
					// Once the keyboard has been used, releasing both direction keys zeroes the
					// scale, so the next press ramps up from zero again.
					movementScale = 0;
				}

				// Jumping with keyboard
				if (keyboardState.IsKeyDown(Keys.Space) || keyboardState.IsKeyDown(Keys.Up) || keyboardState.IsKeyDown(Keys.W))
				{
					// Space, Up or W only raise isJumping; DoJump decides whether a jump actually
					// starts.
					if (!isJumping)
					{
						isJumping = true;
					}
					if (isUsingKeyboard == false)
					{
						isUsingKeyboard = true;
					}
				}

				// Touch Controls
				foreach (TouchLocation location in touchState)
				{
					// Touch points are mapped from screen space into the game's coordinates by
					// subtracting ScreenManager.InputTranslate and then applying InputScale. The
					// fixed rectangles in this class are compared in those coordinates.
					Vector2 touchPosition = Vector2.Transform(location.Position - ScreenManager.InputTranslate, ScreenManager.InputScale);
					var touchPoint = new Point((int)touchPosition.X, (int)touchPosition.Y);
					System.Console.Write(touchPoint.ToString());
					// Jump Touch
					if (SaveComponent.isTiltControl == true)
					{
						// In tilt mode, any touch jumps unless it falls on the 70 × 70 pause
						// corner or the HUD strip (x 60 to 740, y 688 to 768).
						if (!isJumping && TouchCollectionExtensions.AnyTouch(touchState) && !pauseRect.Contains(touchPoint) && !hudRect.Contains(touchPoint))
						{
							isJumping = true;
						}
						// Don't want them to be able to jump if the pause button is pressed good for camera debug mode
					}
					else
					{
						// With tilt off, only touches inside jumpRectangle raise isJumping.
						if (jumpRectangle.Contains(touchPoint))
						{
							if (!isJumping)
							{
								isJumping = true;
							}
							isTouchingJump = true;
						}
						// Checking for finger being lifted
						if (moveLeftRect.Contains(touchPoint) && location.State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed ||
							 moveLeftRect.Contains(touchPoint) && location.State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved ||
							moveRightRect.Contains(touchPoint) && location.State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed ||
							moveRightRect.Contains(touchPoint) && location.State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved)
						{
							// A finger lifted inside either move button, after being pressed or
							// moved, zeroes the scale. previousTouch holds the state of the last
							// touch processed, which may belong to another finger.
							movementScale = 0;
						}
						// Opposite of Keyboard controls
						if (moveLeftRect.Contains(touchPoint))
						{
							// Touch steering repeats the keyboard ramp: 0.025 per frame,
							// multiplied by 4 and clamped to -1..1. The right button below mirrors
							// it.
							if (movementScale > 0)
							{
								movementScale = 0;
							}
							if (movementScale > -1 && movementScale <= 0)
							{
								movementScale -= 0.025f;
							}
							else
							{
								movementScale = -1;
							}
							isTouchingLeftRect = true;
							movement = MathHelper.Clamp(movementScale * 4, -1.0f, 1.0f);
						}

						if (moveRightRect.Contains(touchPoint))
						{
							if (movementScale < 0)
							{
								movementScale = 0;
							}
							if (movementScale < 1 && movementScale >= 0)
							{
								movementScale += 0.025f;
							}
							else
							{
								movementScale = 1;
							}
							isTouchingRightRect = true;
							movement = MathHelper.Clamp(movementScale * 4, -1.0f, 1.0f);
						}
						// Saved after every touch, so the next touch in this frame or the next
						// frame compares against it.
						previousTouch = location.State;
					}
				}
			}
		}

		/// <summary>
		/// Updates the player's velocity and position based on input, gravity, etc.
		/// </summary>
		public void ApplyPhysics(GameTime gameTime)
		{
			// Uses the frame's real elapsed seconds, so speeds and accelerations are in pixels per
			// second.
			float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

			// Saved so that a move cancelled by collision or rounding can be detected after
			// HandleCollisions.
			Vector2 previousPosition = Position;

			// Base velocity is a combination of horizontal movement control and
			// acceleration downward due to gravity.
			velocity.X += movement * MoveAcceleration * elapsed;
			// Gravity is added before the jump curve runs, so during the ascent DoJump overwrites
			// this value entirely. The upward clamp is -MaxJumpSpeed, and the
			// downward clamp is MaxFallSpeed (1000).
			velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, -MaxJumpSpeed, MaxFallSpeed);

			velocity.Y = DoJump(velocity.Y, gameTime);

			// Apply pseudo-drag horizontally.

			// Slight drag on ground or in the air
			if (IsOnGround)
			{
				// Drag is applied per frame, not per second. Each frame keeps 85 percent of the
				// horizontal speed, on the ground and in the air alike, so its strength depends on
				// the frame rate.
				velocity.X *= GroundDragFactor;
			}
			else
			{
				velocity.X *= AirDragFactor;
			}

			// Prevent the player from running faster than his top speed.
			velocity.X = MathHelper.Clamp(velocity.X, -MaxRunSpeed, MaxRunSpeed);
			// Apply velocity.
			Position += velocity * elapsed;
			// Rounding to whole pixels keeps BoundingRectangle and the exact-pixel checks in
			// HandleCollisions consistent. A move under half a pixel is lost: 20 px/s at 60 Hz is
			// 0.33 px, which rounds back, so velocity.X is zeroed below.
			Position = new Vector2((int)System.Math.Round(Position.X), (int)System.Math.Round(Position.Y));

			// If the player is now colliding with the level, separate them.
			HandleCollisions();

			// If the collision stopped us from moving, reset the velocity to zero.
			if (Position.X == previousPosition.X)
			{
				// An unchanged X, whether from a wall push or from rounding, zeroes the horizontal
				// speed.
				velocity.X = 0;
			}

			if (Position.Y == previousPosition.Y)
			{
				// An unchanged Y zeroes the vertical speed and jumpTime, which ends any jump. This
				// happens when standing, where gravity moves the player down and the floor pushes
				// him back, or when a collision undoes the vertical move.
				velocity.Y = 0;
				jumpTime = 0;
			}
		}

		/// <summary>
		/// Calculates the Y velocity accounting for jumping and
		/// animates accordingly.
		/// </summary>
		/// <remarks>
		/// During the accent of a jump, the Y velocity is completely
		/// overridden by a power curve. During the decent, gravity takes
		/// over. The jump velocity is controlled by the jumpTime field
		/// which measures time into the accent of the current jump.
		/// </remarks>
		/// <param name="velocityY">
		/// The player's current velocity along the Y axis.
		/// </param>
		/// <returns>
		/// A new Y velocity if beginning or continuing a jump.
		/// Otherwise, the existing Y velocity.
		/// </returns>
		public float DoJump(float velocityY, GameTime gameTime)
		{
			// If the player wants to jump
			if (isJumping)
			{
				// Begin or continue a jump
				if ((!wasJumping && IsOnGround) || jumpTime > 0.0f || airTime <= TimeSpan.FromSeconds(0.06) && airTime > TimeSpan.Zero && !isOnGround && velocity.Y > 0)
				{
					// A jump starts on a fresh press while on the ground, or while falling during
					// the first 0.06 s after leaving the ground. Once jumpTime is above zero it
					// keeps counting until ApplyPhysics zeroes it. The effects, sound and
					// animation below run only on the first frame, while jumpTime is still zero.
					if (jumpTime == 0.0f)
					{
						// Dust bursts 15 px to each side of the feet, plus one at the feet.
						Vector3 jumpParticlePositionLeft = new Vector3(position.X - 15f, position.Y, 0);
						level.jumpEffectLeft.Trigger(ref jumpParticlePositionLeft);
						Vector3 jumpParticlePositionRight = new Vector3(position.X + 15f, position.Y, 0);
						level.jumpEffectRight.Trigger(ref jumpParticlePositionRight);
						Vector3 playerParticlePosition = new Vector3(position.X, position.Y, 0);
						level.playerEffect.Trigger(ref playerParticlePosition);
						// Jump SFX
						AudioManagerClass.PlayRandomPitchSound("PlayerJump");
						// Plays Jump Animation (only once because it's only the start of the jump)
						sprite.PlayAnimation(jumpAscending);
						isAscending = true;
						isIdle = false;
						isRunning = false;
						isWalking = false;
						isDescending = false;
						isPeakJump = false;
					}

					// After MaxJumpTime this keeps growing, but the override below no longer
					// applies, so gravity alone shapes the fall.
					jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
				}

				// If we are in the ascent of the jump
				if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
				{
					// Fully override the vertical velocity with a power curve that gives players more control over the top of the jump
					velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
				}
			}
			else
			{
				// Reset the jump time so we can jump again
				jumpTime = 0.0f;
			}
			// Stored after the jump logic, so the next frame can tell a held button from a new
			// press.
			wasJumping = isJumping;
			return velocityY;
		}

		/// <summary>
		/// Check if the specified axis seperates two shapes.
		/// </summary>
		/// <param name="axis">The axis to test.</param>
		/// <param name="A">The first shape to test against.</param>
		/// <param name="B">The second shape to test against.</param>
		/// <param name="intervalWidth">The distance between each shape's projection points. This is used in later collision tests to create a response vector.</param>
		/// <returns>Whether the specified axis seperates the two shapes.</returns>
		private bool AxisSeperatesShapes(Vector2 axis, Shape A, Shape B,
		  out float intervalWidth)
		{
			// Projects both shapes onto the axis and compares the two intervals.
			float minA, maxA;
			A.ProjectOntoAxis(axis, out minA, out maxA);

			float minB, maxB;
			B.ProjectOntoAxis(axis, out minB, out maxB);

			//If there is no overlap between A and B (the intervals are disconnected)
			//then a separating axis is between the two intervals.
			if (maxB < minA || maxA < minB)
			{
				// A gap between the intervals means this axis separates the shapes, so no push
				// distance is reported.
				intervalWidth = 0;
				return true;
			}

			//Find the minimum amount of movement to move Shape A out of Shape B and return the other shape interval width.
			float distA = maxB - minA;
			// Both distances are non-negative when the intervals overlap, and the smaller is the
			// push. For A on [0, 10] and B on [8, 20], distA is 20 and distB is 2, so 2 is
			// returned.
			float distB = maxA - minB;
			intervalWidth = MathHelper.Min(distA, distB);

			return false;
		}

		/// <summary>
		/// Separating-axis test between playerShape and one ramp triangle. On overlap, the player
		/// is lifted straight up out of the ramp and marked as on the ground. rampType is 1 for the
		/// left ramp shapes and 2 for the right ones. It decides on which side of Position the
		/// player polygon is placed and which direction of motion raises gravity.
		/// </summary>
		private void HandleRampCollision(Shape ramp, int rampType)
		{
			// Simulate platform ramps
			if (rampType == 1)
			{
				// For left ramps the polygon is placed one box width (40 px) left of Position; the
				// end of the method adds the width back when copying the result to Position.
				playerShape.Position = new Vector2(Position.X - BoundingRectangle.Width, Position.Y);

				if (!isOnLeadoutLeft && !isOnLeadin)
				{
					// Moving left faster than 50 px/s over a left ramp raises gravity by 25 for
					// each px/s. At -300 px/s this gives 2500 + 7500 = 10000, which pulls the
					// player down onto the slope harder. Slower, gravity is 2500. Lead-ins and the
					// left lead-out leave gravity alone; right ramps mirror this with rightward
					// speed.
					if (velocity.X < -50f)
					{
						GravityAcceleration = 2500 + (System.Math.Abs(velocity.X) * 25);
					}
					else
					{
						GravityAcceleration = 2500f;
					}
				}
			}
			else if (rampType == 2)
			{
				playerShape.Position = new Vector2((int)Position.X + BoundingRectangle.Width, Position.Y);

				if (!isOnLeadoutRight && !isOnLeadin)
				{
					if (velocity.X > 50f)
					{
						GravityAcceleration = 2500f + (System.Math.Abs(velocity.X) * 25);
					}
					else
					{
						GravityAcceleration = 2500f;
					}
				}
			}

			//combine set of axes we'll use to test for seperation.
			playerShape.Axes.CopyTo(axis, 0);
			// The ramp's axes go after the player's, and every slot is tested below.
			ramp.Axes.CopyTo(axis, playerShape.Axes.Length);

			float intervalWidth = 0;
			float outputAmount = float.MaxValue;
			Vector2 outputResponseVector = Vector2.Zero;
			for (int i = 0; i < axis.Length; i++)
			{
				// If there is no collision
				if (AxisSeperatesShapes(axis[i], ramp, playerShape, out intervalWidth))
					return;

				//widen distance a bit so that narrow shapes don't default to surface collisions.
				intervalWidth *= 1.01f;

				// Any separating axis means no contact, and the method returns early without
				// moving anything. Otherwise the axis with the smallest overlap wins. Comparing
				// squares gives the same order because intervalWidth is never negative here.
				if (intervalWidth * intervalWidth < outputAmount * outputAmount)
				{
					//Override outputs with better overlap values.
					outputAmount = intervalWidth;
					outputResponseVector = axis[i] * outputAmount;
				}
			}

			// If a collision was found,
			// resolve collision by pushing bodies in the direction of the response vector
			if (outputResponseVector != Vector2.Zero)
			{
				// Touching a ramp counts as standing, so jumping and the ground animations work on
				// slopes.
				isOnGround = true;
				//the response vector is oriented: away from A, towards B
				Vector2 response = new Vector2(ramp.Center.X, ramp.Center.Y) - playerShape.Center;
				// The chosen axis is turned, if needed, to point from the player's centre toward
				// the ramp's centre, so subtracting it moves the player away.
				if (Vector2.Dot(response, outputResponseVector) < 0)
				{
					outputResponseVector = -outputResponseVector;
				}

				// A player falling onto a ramp below him loses his vertical speed, so gravity does
				// not keep building up while he stands on the slope.
				if (velocity.Y > 0 && outputResponseVector.Y > 0)
				{
					velocity.Y = 0;
				}

				if (playerShape.CanBePushed && !ramp.CanBePushed)
				{
					// Only the size of the vertical part of the push is used, and it is always
					// applied upward, so this branch never moves the player sideways on a slope.
					playerShape.Position -= new Vector2(0, System.Math.Abs(outputResponseVector.Y));
				}
				else if (!playerShape.CanBePushed && ramp.CanBePushed)
				{
					ramp.Position += outputResponseVector;
				}
				else
				{
					outputResponseVector /= 2;
					playerShape.Position -= outputResponseVector;
					ramp.Position += outputResponseVector;
				}

				if (rampType == 1)
				{
					// Converts the polygon back to Position by undoing the width offset set at the
					// top of the method.
					Position = new Vector2(playerShape.Position.X + BoundingRectangle.Width, playerShape.Position.Y);
				}
				else if (rampType == 2)
				{
					Position = new Vector2(playerShape.Position.X - BoundingRectangle.Width, playerShape.Position.Y);
				}
			}
		}

		/// <summary>
		/// Detects and resolves all collisions between the player and his neighboring
		/// tiles. When a collision is detected, the player is pushed away along one
		/// axis to prevent overlapping. There is some special logic for the Y axis to
		/// handle platforms which behave differently depending on direction of movement.
		/// </summary>
		private void HandleCollisions()
		{
			// Get the player's bounding rectangle and find neighboring tiles.
			Rectangle bounds = BoundingRectangle;
			// Tile range of the collision box, computed once from the box at entry. Pushes made
			// later in this method do not widen or shift this range.
			int leftTile = (int)System.Math.Floor((float)bounds.Left / Tile.Width);
			int rightTile = (int)System.Math.Ceiling(((float)bounds.Right / Tile.Width)) - 1;
			int topTile = (int)System.Math.Floor((float)bounds.Top / Tile.Height);
			int bottomTile = (int)System.Math.Ceiling(((float)bounds.Bottom / Tile.Height)) - 1;

			// The flags are rebuilt from scratch each frame, so anything that does not set them
			// again this frame leaves the player airborne.
			wasOnFallingPlat = onFallingPlat;

			isOnGround = false;
			onFallingPlat = false;

			foreach (MovableTile movable in level.movableTiles)
			{
				movable.PlayerIsOn = false;
				// Horizontal movers carry the player only when his bottom is exactly one pixel
				// below the tile's top and his box lies within one box width of the tile's sides.
				// He is then carried by the tile's Velocity. Once isOnGround is set, including by
				// an earlier tile, later tiles no longer carry him.
				if (!isOnGround)
				{
					// Checking if player is on top of tile
					if (BoundingRectangle.Bottom == movable.BoundingRectangle.Top + 1)
					{
						if (BoundingRectangle.Left >= movable.BoundingRectangle.Left - BoundingRectangle.Width)
						{
							if (BoundingRectangle.Right <= movable.BoundingRectangle.Right + BoundingRectangle.Width)
							{
								movable.PlayerIsOn = true;
								onFallingPlat = true;
								Position += movable.Velocity;
							}
						}
					}
				}
				// Overlap with each moving tile is then resolved like a static tile, and the
				// updated box is passed on to the next test.
				bounds = this.HandleCollision(bounds, movable.Collision, movable.BoundingRectangle);
			}

			foreach (MovableRightTile movableRight in this.Level.movableRightTiles)
			{
				movableRight.PlayerIsOn = false;
				if (!isOnGround)
				{
					// Checking if player is on top of tile
					if (BoundingRectangle.Bottom == movableRight.BoundingRectangle.Top + 1)
					{
						if (BoundingRectangle.Left >= movableRight.BoundingRectangle.Left - BoundingRectangle.Width)
						{
							if (BoundingRectangle.Right <= movableRight.BoundingRectangle.Right + BoundingRectangle.Width)
							{
								movableRight.PlayerIsOn = true;
								onFallingPlat = true;
								Position += movableRight.Velocity;
							}
						}
					}
				}
				bounds = this.HandleCollision(bounds, movableRight.Collision, movableRight.BoundingRectangle);
			}

			foreach (MovableVertical movableVertical in this.Level.movableVerticalTiles)
			{
				// Vertical movers use a 30 px band instead of an exact match: the bottom may sit
				// from the tile's top to 30 px below it. When the mover reverses, meaning
				// prevDirection and Direction differ, the player is nudged 2 px with it.
				movableVertical.PlayerWasOn = movableVertical.PlayerIsOn;
				movableVertical.PlayerIsOn = false;
				// Checking if player is on top of tile
				if (BoundingRectangle.Bottom >= movableVertical.BoundingRectangle.Top)
				{
					if (BoundingRectangle.Left >= movableVertical.BoundingRectangle.Left - BoundingRectangle.Width)
					{
						if (BoundingRectangle.Right <= movableVertical.BoundingRectangle.Right + BoundingRectangle.Width)
						{
							// put the player on top of the moving platform to simulate moving at least the distance the moving platform travelled
							if (BoundingRectangle.Bottom <= movableVertical.BoundingRectangle.Top + 30)
							{
								if (movableVertical.prevDirection == FaceDirection.Right && movableVertical.Direction == FaceDirection.Left)
								{
									position.Y -= 2;
								}
								else if (movableVertical.prevDirection == FaceDirection.Left && movableVertical.Direction == FaceDirection.Right)
								{
									position.Y += 2;
								}
								// Only when not jumping and not rising is the player grounded and
								// carried, by the whole-number part of the mover's Velocity.
								if (jumpTime == 0 && velocity.Y >= 0)
								{
									isOnGround = true;
									movableVertical.PlayerIsOn = true;
									onFallingPlat = true;
									Position += new Vector2((int)movableVertical.Velocity.X, (int)movableVertical.Velocity.Y);
								}
							}
						}
					}
				}
				// Leaving a moving vertical tile sets the vertical speed: 0 when its Direction is
				// Left, otherwise 192 px/s downward.
				if (movableVertical.PlayerWasOn == true && movableVertical.PlayerIsOn == false && movableVertical.isMoving == true)
				{
					if (movableVertical.Direction == FaceDirection.Left)
					{
						velocity.Y = 0;
					}
					else
					{
						velocity.Y = 192f;
					}
				}
				bounds = this.HandleCollision(bounds, movableVertical.Collision, movableVertical.BoundingRectangle);
			}
			foreach (FallingTile fallingTile in this.Level.fallingTiles)
			{
				fallingTile.PlayerWasOn = fallingTile.PlayerIsOn;
				fallingTile.PlayerIsOn = false;
				// Checking if player is on top of tile
				if (BoundingRectangle.Bottom >= fallingTile.BoundingRectangle.Top)
				{
					if (BoundingRectangle.Left >= fallingTile.BoundingRectangle.Left - BoundingRectangle.Width)
					{
						if (BoundingRectangle.Right <= fallingTile.BoundingRectangle.Right + BoundingRectangle.Width)
						{
							// put the player on top of the moving platform to simulate moving at least the distance the moving platform travelled
							if (BoundingRectangle.Bottom <= fallingTile.BoundingRectangle.Top + 30)
							{
								if (jumpTime == 0 && velocity.Y >= 0)
								{
									isOnGround = true;
									fallingTile.PlayerIsOn = true;
									onFallingPlat = true;
									// Falling tiles use the same 30 px band, but carry the player
									// only while he is alive.
									if (isAlive == true)
									{
										Position += fallingTile.Velocity;
									}
								}
							}
						}
					}
				}
				// Stepping off a falling tile makes the player fall at the tile's MoveSpeed at
				// once.
				if (fallingTile.PlayerWasOn == true && fallingTile.PlayerIsOn == false)
				{
					velocity.Y = fallingTile.MoveSpeed;
				}
				bounds = this.HandleCollision(bounds, fallingTile.Collision, fallingTile.BoundingRectangle);
			}
			// For larger and differently shaped falling tile
			foreach (FallingTileLarge fallingTile in this.Level.fallingTilesLarge)
			{
				fallingTile.PlayerWasOn = fallingTile.PlayerIsOn;
				fallingTile.PlayerIsOn = false;
				// Checking if player is on top of tile
				if (BoundingRectangle.Bottom >= fallingTile.BoundingRectangle.Top)
				{
					if (BoundingRectangle.Left >= fallingTile.BoundingRectangle.Left - BoundingRectangle.Width)
					{
						if (BoundingRectangle.Right <= fallingTile.BoundingRectangle.Right + BoundingRectangle.Width)
						{
							// put the player on top of the moving platform to simulate moving at least the distance the moving platform travelled
							if (BoundingRectangle.Bottom <= fallingTile.BoundingRectangle.Top + 30)
							{
								if (jumpTime == 0 && velocity.Y >= 0)
								{
									isOnGround = true;
									fallingTile.PlayerIsOn = true;
									onFallingPlat = true;
									if (isAlive == true)
									{
										Position += fallingTile.Velocity;
									}
								}
							}
						}
					}
				}
				if (fallingTile.PlayerWasOn == true && fallingTile.PlayerIsOn == false)
				{
					velocity.Y = fallingTile.MoveSpeed;
				}
				bounds = this.HandleCollision(bounds, fallingTile.Collision, fallingTile.BoundingRectangle);
			}

			foreach (TravelatorLeft travelator in this.Level.travelatorLeftTiles)
			{
				// Travelator tiles only get their PlayerIsOn flag here, using the exact one-pixel
				// bottom test and a half-width margin on each side. This method does not move the
				// player for them.
				travelator.PlayerIsOn = false;

				// Checking if player is on top of tile
				if (BoundingRectangle.Bottom == travelator.BoundingRectangle.Top + 1)
				{
					if (BoundingRectangle.Left >= travelator.BoundingRectangle.Left - BoundingRectangle.Width / 2)
					{
						if (BoundingRectangle.Right <= travelator.BoundingRectangle.Right + BoundingRectangle.Width / 2)
						{
							travelator.PlayerIsOn = true;
						}
					}
				}
			}
			foreach (TravelatorLeft travelatorEnd in this.Level.travelatorLeftEndLeftTiles)
			{
				travelatorEnd.PlayerWasOn = travelatorEnd.PlayerIsOn;
				travelatorEnd.PlayerIsOn = false;

				// Checking if player is on top of tile
				if (BoundingRectangle.Bottom == travelatorEnd.BoundingRectangle.Top + 1)
				{
					if (BoundingRectangle.Left >= travelatorEnd.BoundingRectangle.Left - (BoundingRectangle.Width))
					{
						if (BoundingRectangle.Right <= travelatorEnd.BoundingRectangle.Right + (BoundingRectangle.Width / 2))
						{
							travelatorEnd.PlayerIsOn = true;
						}
					}
				}
				// Slows down player if they're riding a moving travelator
				if ((!travelatorEnd.PlayerIsOn && travelatorEnd.PlayerWasOn) && travelatorEnd.canFallOff)
				{
					// Leaving a left-hand end tile that allows falling off, once the box is a full
					// width past its left edge, starts the 21 px push to the left that Update
					// applies.
					if (BoundingRectangle.Left <= travelatorEnd.BoundingRectangle.Left - (BoundingRectangle.Width))
					{
						useExtraVelNeg = true;
					}
				}
				if (!useExtraVelNeg)
				{
					// While no push is running, the push size is kept at its starting value of 6
					// px.
					extraVelocityNeg = 6f;
				}
			}
			foreach (TravelatorLeft travelatorEnd in this.Level.travelatorLeftEndRightTiles)
			{
				travelatorEnd.PlayerIsOn = false;

				// Checking if player is on top of tile
				if (BoundingRectangle.Bottom == travelatorEnd.BoundingRectangle.Top + 1)
				{
					if (BoundingRectangle.Left >= travelatorEnd.BoundingRectangle.Left - (BoundingRectangle.Width/2))
					{
						if (BoundingRectangle.Right <= travelatorEnd.BoundingRectangle.Right + (BoundingRectangle.Width))
						{
							travelatorEnd.PlayerIsOn = true;
						}
					}
				}
			}

			foreach (TravelatorRight travelator in this.Level.travelatorRightTiles)
			{
				travelator.PlayerIsOn = false;

				// Checking if player is on top of tile
				if (BoundingRectangle.Bottom == travelator.BoundingRectangle.Top + 1)
				{
					if (BoundingRectangle.Left >= travelator.BoundingRectangle.Left - BoundingRectangle.Width / 2)
					{
						if (BoundingRectangle.Right <= travelator.BoundingRectangle.Right + BoundingRectangle.Width / 2)
						{
							travelator.PlayerIsOn = true;
						}
					}
				}
			}
			foreach (TravelatorRight travelatorEnd in this.Level.travelatorRightEndRightTiles)
			{
				travelatorEnd.PlayerWasOn = travelatorEnd.PlayerIsOn;
				travelatorEnd.PlayerIsOn = false;

				// Checking if player is on top of tile
				if (BoundingRectangle.Bottom == travelatorEnd.BoundingRectangle.Top + 1)
				{
					if (BoundingRectangle.Left >= travelatorEnd.BoundingRectangle.Left - BoundingRectangle.Width / 2)
					{
						if (BoundingRectangle.Right <= travelatorEnd.BoundingRectangle.Right + BoundingRectangle.Width)
						{
							travelatorEnd.PlayerIsOn = true;
						}
					}
				}

				// Speeds up player if they're riding a moving travelator
				if ((!travelatorEnd.PlayerIsOn && travelatorEnd.PlayerWasOn) && travelatorEnd.canFallOff)
				{
					// The right-hand end mirrors this: leaving it a full width past its right edge
					// starts the push to the right.
					if (BoundingRectangle.Right >= travelatorEnd.BoundingRectangle.Right + (BoundingRectangle.Width))
					{
						useExtraVel = true;
					}
				}
				if (!useExtraVel)
				{
					extraVelocityPos = 6f;
				}
			}
			foreach (TravelatorRight travelatorEnd in this.Level.travelatorRightEndLeftTiles)
			{
				travelatorEnd.PlayerIsOn = false;

				// Checking if player is on top of tile
				if (BoundingRectangle.Bottom == travelatorEnd.BoundingRectangle.Top + 1)
				{
					if (BoundingRectangle.Left >= travelatorEnd.BoundingRectangle.Left - (BoundingRectangle.Width))
					{
						if (BoundingRectangle.Right <= travelatorEnd.BoundingRectangle.Right + (BoundingRectangle.Width / 2))
						{
							travelatorEnd.PlayerIsOn = true;
						}
					}
				}
			}

			// Iterate through all the static tiles that the player is touching.
			for (int y = topTile; y <= bottomTile; ++y)
			{
				for (int x = leftTile; x <= rightTile; ++x)
				{
					// If this tile is collidable,
					TileCollision collision = Level.GetCollision(x, y);
					// Passable and Reaction tiles never block the player.
					if (collision != TileCollision.Passable && collision != TileCollision.Reaction)
					{
						// Get the tile's bounding rectangle and determine the amount of overlap between it and the player.
						// Ignoring tiles with "none" collision
						Rectangle tileBounds = Level.GetBounds(x, y);
						if (collision == TileCollision.LeftRamp || collision == TileCollision.RightRamp || collision == TileCollision.RampShallowBottomLeft || collision == TileCollision.RampShallowTopLeft ||
						   collision == TileCollision.RampShallowBottomRight || collision == TileCollision.RampShallowTopRight)
						{
							// On a lead-out, ramps are ignored entirely. Otherwise each ramp tile
							// moves its shape to the tile's top-left corner (x × Tile.Width, y ×
							// Tile.Height) and is resolved by HandleRampCollision, with type 1 for
							// left shapes and type 2 for right ones.
							if (!isOnLeadoutLeft && !isOnLeadoutRight)
							{
								// Ramps have their own physics
								if (collision == TileCollision.LeftRamp)
								{
									leftTriangle.Position = new Vector2(x * Tile.Width, y * Tile.Height);
									HandleRampCollision(leftTriangle, 1);
								}
								if (collision == TileCollision.RightRamp)
								{
									rightTriangle.Position = new Vector2(x * Tile.Width, y * Tile.Height);
									HandleRampCollision(rightTriangle, 2);
								}
								if (collision == TileCollision.RampShallowBottomLeft)
								{
									leftTriangleShallowB.Position = new Vector2(x * Tile.Width, y * Tile.Height);
									HandleRampCollision(leftTriangleShallowB, 1);
								}
								if (collision == TileCollision.RampShallowTopLeft)
								{
									leftTriangleShallowT.Position = new Vector2(x * Tile.Width, y * Tile.Height);
									HandleRampCollision(leftTriangleShallowT, 1);
								}
								if (collision == TileCollision.RampShallowBottomRight)
								{
									RightTriangleShallowB.Position = new Vector2(x * Tile.Width, y * Tile.Height);
									HandleRampCollision(RightTriangleShallowB, 2);
								}
								if (collision == TileCollision.RampShallowTopRight)
								{
									RightTriangleShallowT.Position = new Vector2(x * Tile.Width, y * Tile.Height);
									HandleRampCollision(RightTriangleShallowT, 2);
								}
							}
						}
						else
						{
							// A non-zero depth is treated as an overlap and resolved along one
							// axis only.
							Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
							if (depth != Vector2.Zero)
							{
								float absDepthX = System.Math.Abs(depth.X);
								float absDepthY = System.Math.Abs(depth.Y);

								// Resolve the collision along the shallow axis.
								// When jumping, if the player hits their head on the bottom middle of a tile but doesn't hit their side, do the side collision anyway.
								Vector2 previousPoint = Position;
								// A vertical push is chosen in these cases: when the vertical
								// overlap is the smaller one, or at least 4 px smaller while
								// jumping; for every platform; and for impassable tiles met from
								// above while falling faster than 75 px/s. With depth (-6, -3), on
								// the ground Y wins because 3 ≤ 6, but mid-jump 3 > 6 - 4 = 2, so
								// X wins.
								if (absDepthY <= absDepthX && jumpTime == 0 ||
										absDepthY <= absDepthX - 4 && jumpTime > 0 ||
										collision == TileCollision.Platform ||
										// Now the player won't walk through tiles when moving too fast.
										velocity.Y > 75 && previousBottom <= tileBounds.Top && collision == TileCollision.Impassable)
								{
									// Land
									if (previousBottom <= tileBounds.Top)
									{
										// Ground counts only if last frame's bottom was at or
										// above the tile's top. A platform entered from below or
										// from the side therefore neither catches nor pushes the
										// player.
										isOnGround = true;
									}
									// Determining xVel and yVel of player. Removed collsion on impassable tiles bottom, removes chance of player getting stuck.
									if (collision == TileCollision.Impassable || IsOnGround || collision == TileCollision.LeftTopRamp || collision == TileCollision.RightTopRamp)
									{
										// Other Y collision
										if (!isOnRamp || isOnLeadin || isOnLeadoutLeft || isOnLeadoutRight)
										{
											// While on a ramp, unless also on a lead-in or
											// lead-out, this push is skipped and the ramp code
											// alone sets the height. bounds is refreshed after
											// each push so that later tiles see the corrected box.
											Position = new Vector2(Position.X, Position.Y + depth.Y);
											bounds = BoundingRectangle;
										}
									}
								}
								else if (collision == TileCollision.Impassable || collision == TileCollision.LeftTopRamp || collision == TileCollision.RightTopRamp) // Ignore platforms.
								{
									if (!ignoreXCollision)
									{
										// Sideways pushes come only from impassable and top-ramp
										// tiles, so platforms never block horizontal movement.
										Position = new Vector2(Position.X + depth.X, Position.Y);
										bounds = BoundingRectangle;
									}
								}
							}
						}
					}
				}
			}
			// Save the new bounds bottom.
			previousBottom = bounds.Bottom;
		}

		/// <summary>
		/// Collides the player with the tile specified in parameters
		/// </summary>
		private Rectangle HandleCollision(Rectangle bounds, TileCollision collision, Rectangle tileBounds)
		{
			// Uses the same overlap rule as for static tiles, but with three differences: there is
			// no jump margin, a vertical push is forced when falling faster than 500 px/s with no
			// horizontal speed, and there is no sideways push while on a ramp. The updated box is
			// returned so the caller can chain the tests.
			Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
			if (depth != Vector2.Zero)
			{
				float absDepthX = System.Math.Abs(depth.X);
				float absDepthY = System.Math.Abs(depth.Y);

				// Resolve the collision along the shallow axis.
				if (absDepthY <= absDepthX || collision == TileCollision.Platform || (velocity.Y > 500 && velocity.X == 0))
				{
					// Land
					if (previousBottom <= tileBounds.Top)
					{
						isOnGround = true;
					}
					if (collision == TileCollision.Impassable || IsOnGround)
					{
						// Other Y collision
						Position = new Vector2(Position.X, Position.Y + depth.Y);
						bounds = BoundingRectangle;
					}
				}
				else if (collision == TileCollision.Impassable && !isOnRamp)
				{
					// X collision
					Position = new Vector2(Position.X + depth.X, Position.Y);
					bounds = BoundingRectangle;
				}
			}
			return bounds;
		}

		/// <summary>
		/// Called when the player has been killed.
		/// </summary>
		/// <param name="killedBy">
		/// The enemy who killed the player. This parameter is null if the player was
		/// not killed by an enemy (fell into a hole).
		/// </param>
		public void OnKilled(Enemy killedBy)
		{
			// Marks the player dead, plays the two death sounds, and hides the stick figure with
			// the blank animation.
			isAlive = false;

			AudioManagerClass.PlaySound("PlayerKilled");
			AudioManagerClass.PlaySound("BoneCrunch");

			sprite.PlayAnimation(blank);
		}

		/// <summary>
		/// Called when this player reaches the level's exit.
		/// </summary>
		public void OnReachedExit()
		{
			// Update's state machine calls PlayAnimation on most frames, so the exit animation can
			// be replaced if Update keeps running.
			sprite.PlayAnimation(exitAnimation);
		}

		/// <summary>
		/// Draws the animated player.
		/// </summary>
		public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			// Flip the sprite to face the way we are moving.
			if (Velocity.X < -0.1)
			{
				// A dead zone of ±0.1 px/s keeps the last facing while standing still. flip is
				// also what SetPhysicsPosition reads when building the ragdoll.
				flip = SpriteEffects.FlipHorizontally;
			}
			else if (velocity.X > 0.1)
			{
				flip = SpriteEffects.None;
			}

			sprite.Draw(gameTime, spriteBatch, Position, flip, Color.White);
		}

		public void DrawParticles(SpriteBatch spriteBatch, Matrix cameraTransform, Vector3 cameraPosition, ProjectMercury.Renderers.SpriteBatchRenderer myRenderer)
		{
			// Renders the three level effects that a jump triggers, passing the same camera matrix
			// for all three matrix arguments.
			myRenderer.RenderEffect(level.playerEffect, ref cameraTransform, ref cameraTransform, ref cameraTransform, ref cameraPosition);
			myRenderer.RenderEffect(level.jumpEffectLeft, ref cameraTransform, ref cameraTransform, ref cameraTransform, ref cameraPosition);
			myRenderer.RenderEffect(level.jumpEffectRight, ref cameraTransform, ref cameraTransform, ref cameraTransform, ref cameraPosition);
		}

		/// <summary>
		/// Draws only for death type 1: first the right hand, arm and leg that hang from the back
		/// half, then the back torso pieces and the back head. Each piece is drawn at its body's
		/// position converted to pixels and rotated by the body's angle.
		/// </summary>
		public void DrawPhysicsBackBodies(SpriteBatch spriteBatch)
		{
			//Code to Draw the Body Parts
			if (deathType == 1)
			{
				// Both hands are drawn with the leftHandImg source. Images drawn with flip mirror
				// with the facing, while the others never mirror.
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightHand.Position.X), ConvertUnits.ToDisplayUnits(rightHand.Position.Y)), leftHandImg, Color.White, rightHand.Rotation, new Vector2(leftHandImg.Width / 2, leftHandImg.Height / 2), 1f, flip, 0);
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightArmBottom.Position.X), ConvertUnits.ToDisplayUnits(rightArmBottom.Position.Y)), rightArmImg, Color.White, rightArmBottom.Rotation, new Vector2(rightArmImg.Width / 2, rightArmImg.Height / 2), 1f, SpriteEffects.None, 0);
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightArmTop.Position.X), ConvertUnits.ToDisplayUnits(rightArmTop.Position.Y)), rightArmImg, Color.White, rightArmTop.Rotation, new Vector2(rightArmImg.Width / 2, rightArmImg.Height / 2), 1f, SpriteEffects.None, 0);
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightFoot.Position.X), ConvertUnits.ToDisplayUnits(rightFoot.Position.Y)), footImg, Color.White, rightFoot.Rotation, new Vector2(footImg.Width / 2, footImg.Height / 2), 1f, SpriteEffects.None, 0);
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightLegBottom.Position.X), ConvertUnits.ToDisplayUnits(rightLegBottom.Position.Y)), legBottomImg, Color.White, rightLegBottom.Rotation, new Vector2(legTopImg.Width / 2, legTopImg.Height / 2), 1f, flip, 0);
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightLegTop.Position.X), ConvertUnits.ToDisplayUnits(rightLegTop.Position.Y)), legTopImg, Color.White, rightLegTop.Rotation, new Vector2(legTopImg.Width / 2, legTopImg.Height / 2), 1f, SpriteEffects.None, 0);
				// BACK PART OF BODY

				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(torsoTopBack.Position.X), ConvertUnits.ToDisplayUnits(torsoTopBack.Position.Y)), torsoTopBackImg, Color.White, torsoTopBack.Rotation, new Vector2(torsoTopBackImg.Width / 2, torsoTopBackImg.Height / 2), 1f, flip, 0);
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(torsoBottomBack.Position.X), ConvertUnits.ToDisplayUnits(torsoBottomBack.Position.Y)), torsoBottomBackImg, Color.White, torsoBottomBack.Rotation, new Vector2(torsoBottomBackImg.Width / 2, torsoBottomBackImg.Height / 2), 1f, flip, 0);
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(headBack.Position.X), ConvertUnits.ToDisplayUnits(headBack.Position.Y)), headBackImg, Color.White, headBack.Rotation, new Vector2(headBackImg.Width / 2, headBackImg.Height / 2), 1f, flip, 0);
			}
		}

		/// <summary>
		/// Draws the ragdoll for every death type except the back half of type 1, choosing whole or
		/// stump images by deathType. The draw order sets the overlap: right limbs first, then the
		/// neck stump, head, torso, left leg and left hand, and the upper left arm last so it sits
		/// on top.
		/// </summary>
		public void DrawPhysicsBodies(SpriteBatch spriteBatch)
		{
			// Body Parts for regular death and arms and legs when applicable
			if (deathType != 1)
			{
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightHand.Position.X), ConvertUnits.ToDisplayUnits(rightHand.Position.Y)), leftHandImg, Color.White, rightHand.Rotation, new Vector2(leftHandImg.Width / 2, leftHandImg.Height / 2), 1f, flip, 0);
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightArmBottom.Position.X), ConvertUnits.ToDisplayUnits(rightArmBottom.Position.Y)), rightArmImg, Color.White, rightArmBottom.Rotation, new Vector2(rightArmImg.Width / 2, rightArmImg.Height / 2), 1f, SpriteEffects.None, 0);
				// In type 8 each limb is cut at its root, so the upper right arm, and both leg
				// tops below, use stump images.
				if (deathType != 8)
				{
					spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightArmTop.Position.X), ConvertUnits.ToDisplayUnits(rightArmTop.Position.Y)), rightArmImg, Color.White, rightArmTop.Rotation, new Vector2(rightArmImg.Width / 2, rightArmImg.Height / 2), 1f, SpriteEffects.None, 0);
				}
				else
				{
					spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightArmTop.Position.X), ConvertUnits.ToDisplayUnits(rightArmTop.Position.Y)), rightArmStumpImg, Color.White, rightArmTop.Rotation, new Vector2(rightArmImg.Width / 2, rightArmImg.Height / 2), 1f, SpriteEffects.None, 0);
				}
				// Type 7 draws only the right leg top, as a vertically flipped stump; every other
				// type draws the whole right leg.
				if (deathType == 7)
				{
					spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightLegTop.Position.X), ConvertUnits.ToDisplayUnits(rightLegTop.Position.Y)), legStumpImg, Color.White, rightLegTop.Rotation, new Vector2(legTopImg.Width / 2, legTopImg.Height / 2), 1f, SpriteEffects.FlipVertically, 0);
				}
				else
				{
					spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightFoot.Position.X), ConvertUnits.ToDisplayUnits(rightFoot.Position.Y)), footImg, Color.White, rightFoot.Rotation, new Vector2(footImg.Width / 2, footImg.Height / 2), 1f, SpriteEffects.None, 0);
					spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightLegBottom.Position.X), ConvertUnits.ToDisplayUnits(rightLegBottom.Position.Y)), legBottomImg, Color.White, rightLegBottom.Rotation, new Vector2(legTopImg.Width / 2, legTopImg.Height / 2), 1f, flip, 0);
					if (deathType != 8)
					{
						spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightLegTop.Position.X), ConvertUnits.ToDisplayUnits(rightLegTop.Position.Y)), legTopImg, Color.White, rightLegTop.Rotation, new Vector2(legTopImg.Width / 2, legTopImg.Height / 2), 1f, SpriteEffects.None, 0);
					}
					else
					{
						spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(rightLegTop.Position.X), ConvertUnits.ToDisplayUnits(rightLegTop.Position.Y)), legStumpImg, Color.White, rightLegTop.Rotation, new Vector2(legTopImg.Width / 2, legTopImg.Height / 2), 1f, SpriteEffects.None, 0);
					}
				}
			}
			// Neck Stump when head explosion for sure, draws on top of arms when explosion back for texture reasons
			if (deathType == 4 || deathType == 8)
			{
				// The neck stump is drawn before the head and torso, so those pieces are drawn
				// over it.
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(neckStump.Position.X), ConvertUnits.ToDisplayUnits(neckStump.Position.Y)), neckStumpImg, Color.White, neckStump.Rotation, new Vector2(neckStumpImg.Width / 2, neckStumpImg.Height / 2), 1f, SpriteEffects.None, 0);
			}
			if (deathType != 6)
			{
				// The head is drawn for every type except 6, which replaced it with the short
				// torso stump.
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(head.Position.X), ConvertUnits.ToDisplayUnits(head.Position.Y)), headImg, Color.White, head.Rotation, new Vector2(headImg.Width / 2, headImg.Height / 2), 1f, SpriteEffects.None, 0);
			}
			// Top of Torso if Head Explodes
			if (deathType == 6)
			{
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(shortTorso.Position.X), ConvertUnits.ToDisplayUnits(shortTorso.Position.Y)), shortTorsoStumpImg, Color.White, shortTorso.Rotation, new Vector2(shortTorsoStumpImg.Width / 2, shortTorsoStumpImg.Height / 2), 1f, SpriteEffects.None, 0);
			}
			spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(torsoTop.Position.X), ConvertUnits.ToDisplayUnits(torsoTop.Position.Y)), torsoImg, Color.White, torsoTop.Rotation, new Vector2(torsoImg.Width / 2, torsoImg.Height / 2), 1f, SpriteEffects.None, 0);
			// Bottom of Torso if Leg Explodes
			if (deathType == 5)
			{
				// Type 5 shows a stump on the torso bottom and draws the short torso that now
				// carries both legs.
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(torsoBottom.Position.X), ConvertUnits.ToDisplayUnits(torsoBottom.Position.Y)), torsoStumpBottomImg, Color.White, torsoBottom.Rotation, new Vector2(torsoImg.Width / 2, torsoImg.Height / 2), 1f, SpriteEffects.None, 0);
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(shortTorso.Position.X), ConvertUnits.ToDisplayUnits(shortTorso.Position.Y)), shortTorsoStumpImg, Color.White, shortTorso.Rotation, new Vector2(shortTorsoStumpImg.Width / 2, shortTorsoStumpImg.Height / 2), 1f, SpriteEffects.None, 0);
			}
			// Bottom of Torso if any other death (depending on last condition)
			else if (deathType != 8)
			{
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(torsoBottom.Position.X), ConvertUnits.ToDisplayUnits(torsoBottom.Position.Y)), torsoImg, Color.White, torsoBottom.Rotation, new Vector2(torsoImg.Width / 2, torsoImg.Height / 2), 1f, SpriteEffects.None, 0);
			}
			else
			{
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(torsoBottom.Position.X), ConvertUnits.ToDisplayUnits(torsoBottom.Position.Y)), torsoStumpBottomImg, Color.White, torsoBottom.Rotation, new Vector2(torsoImg.Width / 2, torsoImg.Height / 2), 1f, SpriteEffects.None, 0);
			}
			// Left Leg for every death except for leg explosion
			if (deathType != 3 && deathType != 7)
			{
				// The left leg is drawn here for every type except 3 and 7; type 8 uses the stump
				// image for its leg top.
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftFoot.Position.X), ConvertUnits.ToDisplayUnits(leftFoot.Position.Y)), footImg, Color.White, leftFoot.Rotation, new Vector2(footImg.Width / 2, footImg.Height / 2), 1f, SpriteEffects.None, 0);
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftLegBottom.Position.X), ConvertUnits.ToDisplayUnits(leftLegBottom.Position.Y)), legBottomImg, Color.White, leftLegBottom.Rotation, new Vector2(legTopImg.Width / 2, legTopImg.Height / 2), 1f, flip, 0);
				if (deathType != 8)
				{
					spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftLegTop.Position.X), ConvertUnits.ToDisplayUnits(leftLegTop.Position.Y)), legTopImg, Color.White, leftLegTop.Rotation, new Vector2(legTopImg.Width / 2, legTopImg.Height / 2), 1f, SpriteEffects.None, 0);
				}
				else
				{
					spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftLegTop.Position.X), ConvertUnits.ToDisplayUnits(leftLegTop.Position.Y)), legStumpImg, Color.White, leftLegTop.Rotation, new Vector2(legTopImg.Width / 2, legTopImg.Height / 2), 1f, SpriteEffects.None, 0);
				}
			}
			// Making sure left leg draws in on top of the right another way for explosions, fixes the flipping for that
			if (deathType == 7)
			{
				// Type 7 draws the left leg top as a flipped stump after the right one, so it sits
				// on top.
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftLegTop.Position.X), ConvertUnits.ToDisplayUnits(leftLegTop.Position.Y)), legStumpImg, Color.White, leftLegTop.Rotation, new Vector2(legTopImg.Width / 2, legTopImg.Height / 2), 1f, SpriteEffects.FlipVertically, 0);
			}
			// Drawing the body parts that are always there no matter what their death is (arms)
			spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftHand.Position.X), ConvertUnits.ToDisplayUnits(leftHand.Position.Y)), leftHandImg, Color.White, leftHand.Rotation, new Vector2(leftHandImg.Width / 2, leftHandImg.Height / 2), 1f, flip, 0);
			// (13, 12) is the centre of the 26 × 24 leftArmBottomImg.
			spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftArmBottom.Position.X), ConvertUnits.ToDisplayUnits(leftArmBottom.Position.Y)), leftArmBottomImg, Color.White, leftArmBottom.Rotation, new Vector2(13, 12), 1f, flip, 0);
			// These must be last for the leg explosions to draw over other legs, fixes texture crossovers
			if (deathType == 3)
			{
				// Type 3 draws the detached left leg this late so that it covers the pieces drawn
				// earlier.
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftFoot.Position.X), ConvertUnits.ToDisplayUnits(leftFoot.Position.Y)), footImg, Color.White, leftFoot.Rotation, new Vector2(footImg.Width / 2, footImg.Height / 2), 1f, SpriteEffects.None, 0);
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftLegBottom.Position.X), ConvertUnits.ToDisplayUnits(leftLegBottom.Position.Y)), legBottomImg, Color.White, leftLegBottom.Rotation, new Vector2(legTopImg.Width / 2, legTopImg.Height / 2), 1f, flip, 0);
				spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftLegTop.Position.X), ConvertUnits.ToDisplayUnits(leftLegTop.Position.Y)), legStumpImg, Color.White, leftLegTop.Rotation, new Vector2(legTopImg.Width / 2, legTopImg.Height / 2), 1f, SpriteEffects.None, 0);
			}
			// Upper left arm origin depends on facing direction
			if (flip == SpriteEffects.FlipHorizontally)
			{
				// The upper left arm pivots 8 px from the image's left edge when facing left and 4
				// px when facing right. Types 2 and 8 show it as a stump.
				if (deathType == 2 || deathType == 8)
				{
					spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftArmTop.Position.X), ConvertUnits.ToDisplayUnits(leftArmTop.Position.Y)), leftArmStumpImg, Color.White, leftArmTop.Rotation, new Vector2(8, leftArmTopImg.Height / 2), 1f, flip, 0);
				}
				else
				{
					spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftArmTop.Position.X), ConvertUnits.ToDisplayUnits(leftArmTop.Position.Y)), leftArmTopImg, Color.White, leftArmTop.Rotation, new Vector2(8, leftArmTopImg.Height / 2), 1f, flip, 0);
				}
			}
			else
			{
				if (deathType == 2 || deathType == 8)
				{
					spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftArmTop.Position.X), ConvertUnits.ToDisplayUnits(leftArmTop.Position.Y)), leftArmStumpImg, Color.White, leftArmTop.Rotation, new Vector2(4, leftArmTopImg.Height / 2), 1f, SpriteEffects.None, 0);
				}
				else
				{
					spriteBatch.Draw(GlobalAssets.bodyParts, new Vector2(ConvertUnits.ToDisplayUnits(leftArmTop.Position.X), ConvertUnits.ToDisplayUnits(leftArmTop.Position.Y)), leftArmTopImg, Color.White, leftArmTop.Rotation, new Vector2(4, leftArmTopImg.Height / 2), 1f, SpriteEffects.None, 0);
				}
			}
		}
	}
}
