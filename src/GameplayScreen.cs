/*
 * Runs one play session through the level sequence. It builds the physics world, particle effects
 * and render targets once, then loads levels one at a time from text files and hands each new
 * Level those shared objects. Each frame, Update formats the stage timer and, while playing, steps
 * physics and the level; it moves on through ChangeLevel once a level's completion timer runs out.
 * HandleInput handles pausing, the pause menu and its sub-dialogs, and restarting after death;
 * SaveComponent.isPlaying is the pause flag that Update, HandleInput and Draw all branch on. Every
 * load, reloads included, goes through LoadNextLevel, which first advances levelIndex, and a
 * reload carries blood state and splats from the old level into the rebuilt one.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Gms.Analytics.HitBuilders;
using Android.Widget;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Com.Appodeal.Ads;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;
using System.Text;
#endregion

namespace OCD
{
	// This screen implements the actual game logic.
	class GameplayScreen : GameScreen
	{
		#region Fields
		/// <summary>
		/// Created in LoadContent only if it is still null, and unloaded as a whole in
		/// UnloadContent. The particle renderer loads its content through this manager.
		/// </summary>
		ContentManager content;
		
		/// <summary>
		/// One Farseer world serves every level this screen loads. LoadNextLevel clears its bodies
		/// and builds the next Level on the same world rather than creating a new one.
		/// </summary>
		World world = null;

		/// <summary>
		/// Delay between a resume and the restart of background music. Update subtracts frame time
		/// from it only while resumeMusic is false, and sets it back to 0.5 s once the music has
		/// been handled.
		/// </summary>
		public TimeSpan resumeTimer = TimeSpan.FromSeconds(0.5f);
		/// <summary>
		/// False means a resume has just happened and the music is waiting for resumeTimer to run
		/// out. Each resume path sets it false, and Update sets it true again when the countdown
		/// ends.
		/// </summary>
		bool resumeMusic = true;
		
		/// <summary>
		/// Orthographic projection of the 1280×768 screen measured in simulation units, set on each
		/// level load. SimView is reset to identity on load and then follows the level camera's
		/// translation on each playing frame.
		/// </summary>
		public Matrix SimProjection;
		public Matrix SimView;
		
		/// <summary>
		/// Index of the level being played. LoadNextLevel increments it before loading, so the
		/// value passed to the constructor is the index just before the first level played: passing
		/// 4 makes LoadContent open Content/Levels/5.txt.
		/// </summary>
		public int levelIndex;
		public Level level;
		/// <summary>
		/// Play time shown by the HUD timer and passed to StageCompleteScreen. Update adds to it
		/// only while the level still has gems and the player is alive; level loads in this class
		/// leave it unchanged, so it keeps growing from one level to the next.
		/// </summary>
		public TimeSpan stageTime = new TimeSpan(0, 0, 0);
		public TimeSpan previousStageTime = TimeSpan.Zero;
		PauseMenuScreen pauseScreen;
		
		/// <summary>
		/// Tap area that toggles pause. LoadContent sets it according to the control mode.
		/// </summary>
		Rectangle pauseRect;
		Rectangle screenRect;
		
		/// <summary>
		/// Built once in CreateParticleEffects and passed to every new Level. LoadNextLevel
		/// terminates each of them before disposing the old level, so no live particles carry over
		/// into the next one.
		/// </summary>
		ProjectMercury.ParticleEffect coinBlingEffect;
		ProjectMercury.ParticleEffect lightSparks;
		ProjectMercury.ParticleEffect sparkEffect;
		ProjectMercury.ParticleEffect baseSpark;
		ProjectMercury.ParticleEffect baseSparkFast;
		ProjectMercury.ParticleEffect playerEffect;
		ProjectMercury.ParticleEffect jumpEffectLeft;
		ProjectMercury.ParticleEffect jumpEffectRight;
		
		/// <summary>
		/// During a reload, these fields hold references to the previous level's entity lists so
		/// that LoadNextLevel can copy each entity's bloodLevel into the rebuilt level. The
		/// constructor sets all of them to null.
		/// </summary>
		public List<FallSpike> fallSpikes = new List<FallSpike>();
		public List<FallSpikeMed> fallSpikesMed = new List<FallSpikeMed>();
		public List<FallSpikeLong> fallSpikesLong = new List<FallSpikeLong>();
		public List<SpikeRoof> spikesRoof = new List<SpikeRoof>();
		public List<Enemy> enemies = new List<Enemy>();
		public List<ChaseEnemy> chaseEnemies = new List<ChaseEnemy>();
		public List<WallEnemy> wallEnemies = new List<WallEnemy>();
		public List<RotatingBuzzsawLarge> rotatingBuzzsawsLarge = new List<RotatingBuzzsawLarge>();
		public List<RotatingBuzzsaw> rotatingBuzzsaws = new List<RotatingBuzzsaw>();
		public List<Buzzsaw> buzzsaws = new List<Buzzsaw>();
		public List<VerticalBuzzsaw> verticalBuzzsaws = new List<VerticalBuzzsaw>();
		public List<AdvancingBuzzsawUp> advancingBuzzsawsUp = new List<AdvancingBuzzsawUp>();
		public List<AdvancingBuzzsaw> advancingBuzzsaws = new List<AdvancingBuzzsaw>();
		public List<AdvancingBuzzsawRight> advancingBuzzsawsRight = new List<AdvancingBuzzsawRight>();

		/// <summary>
		/// Blood particle effects kept from earlier deaths. LoadNextLevel holds at most three of
		/// them and passes the list to every new Level.
		/// </summary>
		public List<ParticleEffect> bloodSplats = new List<ParticleEffect> ();
		
		/// <summary>
		/// Renderer, alpha-test effect and render targets that are handed to Level.Draw and
		/// DrawPauseStatic. All are created during LoadContent and disposed in UnloadContent.
		/// </summary>
		private SpriteBatchRenderer myRenderer;
		private AlphaTestEffect alphaTest;
		private RenderTarget2D metaballTarget;
		private RenderTarget2D lightBuffer;
		private RenderTarget2D screenTarget;
		private RenderTarget2D screenBackTarget;
		private RenderTarget2D finalTarget;
		private RenderTarget2D gaussianTarget1;
		private RenderTarget2D gaussianTarget2;
		private RenderTarget2D pauseTarget;

		/// <summary>
		/// HandleInput captures these and Update passes them to level.Update, so the level sees the
		/// input from the most recent HandleInput call.
		/// </summary>
		KeyboardState keyboardState;
		AccelerometerState accelerometerState;
		TouchCollection touchCollection;
		/// <summary>
		/// State of the touch processed just before. A pause-menu button counts as tapped when the
		/// current touch is Released and this value is Pressed or Moved.
		/// </summary>
		TouchLocationState previousTouch;

		/// <summary>
		/// Deaths across this screen's whole run. ReloadCurrentLevel adds one per restart, and
		/// ChangeLevel hands the total to StageCompleteScreen.
		/// </summary>
		int totalDeaths = 0;
		/// <summary>
		/// Count used to wrap levelIndex in LoadNextLevel: 79 + 1 wraps to 0.
		/// </summary>
		const int numberOfLevels = 80;

		/// <summary>
		/// Timer text rebuilt in place on every Update by resetting Length and appending its parts,
		/// so no new string is created each frame. Draw passes it to the level for display.
		/// </summary>
		public StringBuilderMg noGarbageTime = new StringBuilder(10);
		
		#endregion
		#region Initialization
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public GameplayScreen(int levelIndex)
		{
			// Tap is the only gesture enabled, and the gesture loop at the end of HandleInput
			// reacts to nothing else.
			EnabledGestures = GestureType.Tap;
			SaveComponent.isMenus = false;
			// Zero transition times make this screen appear and leave at once.
			TransitionOnTime = TimeSpan.FromSeconds(0);
			TransitionOffTime = TimeSpan.FromSeconds(0);

			this.levelIndex = levelIndex;

			// The world is left null here; LoadContent creates it only if it is still null.
			world = null;
			
			// Every carry-over list starts as null. This is why the blood copy at the end of
			// LoadNextLevel checks each list for null before reading it, in case no reload has
			// filled it yet.
			spikesRoof = null;
			fallSpikes = null;
			fallSpikesMed = null;
			fallSpikesLong = null;
			enemies = null;
			wallEnemies = null;
			rotatingBuzzsawsLarge = null;
			rotatingBuzzsaws = null;
			buzzsaws = null;
			verticalBuzzsaws = null;
			advancingBuzzsawsUp = null;
			advancingBuzzsaws = null;
			chaseEnemies = null;
			advancingBuzzsawsRight = null;
			
			totalDeaths = 0;
		}
		
		/// <summary>
		/// Load graphics content for the game.
		/// </summary>
		public override void LoadContent()
		{
			if (content == null)
				content = new ContentManager(ScreenManager.Game.Services, "Content");
			
			// Sets twitchTime on the screen manager's shared CRT effect as gameplay starts.
			ScreenManager.crtEffect.twitchTime = TimeSpan.FromSeconds(10);
			
			// The effects must exist before LoadNextLevel runs below, because it passes them to
			// the Level constructor and terminates them on later loads.
			CreateParticleEffects();
			// Made here, once AddScreen has set the ScreenManager the pause screen keeps.
			pauseScreen = new PauseMenuScreen(ScreenManager);
			// This screen updates and draws the pause screen itself in Update and Draw, so the
			// pause screen's content is loaded here by hand.
			pauseScreen.LoadContent();

			// In touch mode the pause target sits at the top left, around where Draw places the
			// pause button at (93, 80). With tilt control a wider 185×60 strip near the bottom
			// left is used instead.
			if (!SaveComponent.isTiltControl)
			{
				pauseRect = new Rectangle(83, 70, 88, 88);
			}
			else
			{
				pauseRect = new Rectangle(95, 674, 185, 60);
			}
			
			// The full-screen targets match the 1280×768 layout that screenRect and the projection
			// below also use.
			pauseTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);
			finalTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);
			metaballTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);
			alphaTest = new AlphaTestEffect(ScreenManager.GraphicsDevice);
			// With AlphaTestEffect's default Greater comparison, only texels whose alpha exceeds
			// 230 out of 255 pass.
			alphaTest.ReferenceAlpha = 230;
			lightBuffer = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);
			screenTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);
			screenBackTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);
			// Maps pixel coordinates to clip space, with y pointing down. The −0.5 translation is
			// the half-pixel shift that lines texels up with pixels.
			alphaTest.Projection = Matrix.CreateTranslation(-0.5f, -0.5f, 0) * Matrix.CreateOrthographicOffCenter(0, 1280, 768, 0, 0, 1);
			
			// The blur targets are a quarter of the screen in each direction (1280 / 4 = 320, 768
			// / 4 = 192). They use the back buffer's format and have no depth buffer.
			gaussianTarget1 = new RenderTarget2D(ScreenManager.GraphicsDevice,
				                                 320, 
				                                 192,
				                                 false,
				                                 ScreenManager.GraphicsDevice.PresentationParameters.BackBufferFormat,
				                                 DepthFormat.None);
			
			gaussianTarget2 = new RenderTarget2D(ScreenManager.GraphicsDevice,
				                                 320,
				                                 192,
				                                 false,
				                                 ScreenManager.GraphicsDevice.PresentationParameters.BackBufferFormat,
				                                 DepthFormat.None);
			
			// Gravity of (0, 8) pulls bodies toward increasing y, which is downward on screen.
			if (world == null)
			{
				world = new World(new Vector2(0, 8));
			}
			
			// Whole-screen rectangle. After a death, a tap anywhere inside it restarts the level.
			screenRect = new Rectangle(0, 0, 1280, 768);
			
			// Passing false clears any stored blood splats. Together with the increment inside
			// LoadNextLevel, this loads the level after the constructor's index.
			LoadNextLevel(false);
		}
		
		/// <summary>
		/// Loads particle effects for the game
		/// </summary>
		public void CreateParticleEffects()
		{
			// The Mercury renderer draws every effect through the game's graphics device service.
			// Its content is loaded at the end of this method, once all emitters are set up.
			myRenderer = new SpriteBatchRenderer
			{
				GraphicsDeviceService = ScreenManager.Game.Services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService
			};

			// The coin effect combines two emitters: gravity-pulled sparks and a short, large
			// flash.
			coinBlingEffect = new ParticleEffect();
			// Each trigger releases 15 sparks from the shell of a radius-5 sphere, each living 1.5
			// s. A budget of 250 allows about 16 full bursts alive at once (250 / 15).
			SphereEmitter sparks = new SphereEmitter
			{
				Name = "Sparks",
				Budget = 250,
				Term = 1.5f,
				ReleaseQuantity = 15,
				Enabled = true,
				ReleaseSpeed = new Range(150, 250),
				ReleaseColour = new ColourRange
				{
					Red = new Range(0.92f, 0.92f),
					Green = new Range(0.92f, 0.92f),
					Blue = new Range(0.4f, 0.4f)
				},
				ReleaseOpacity = new Range(1, 1),
				ReleaseScale = new Range(15, 25),
				ReleaseRotation = new RotationRange
				{
					Pitch = new Range(0, 0),
					Yaw = new Range(0, 0),
					Roll = new Range(0, 0)
				},
				BlendMode = EmitterBlendMode.Alpha,
				Radius = 5,
				Radiate = true,
				Shell = true
			};
			
			// Sparks fade linearly from fully opaque to invisible over their life.
			OpacityInterpolator2 opacityInterpolator1 = new OpacityInterpolator2
			{
				InitialOpacity = 1,
				FinalOpacity = 0
			};
			sparks.Modifiers.Add(opacityInterpolator1);

			// Positive y pulls the sparks downward on screen.
			LinearGravityModifier gravityModifier1 = new LinearGravityModifier
			{
				GravityVector = new Vector3(0, 20, 0),
				Strength = 30
			};
			sparks.Modifiers.Add(gravityModifier1);

			// Each trigger releases three large flashes of scale 64 that live only 0.5 s. A budget
			// of 100 allows many overlapping triggers.
			SphereEmitter bling = new SphereEmitter
			{
				Name = "Bling",
				Budget = 100,
				Term = 0.5f,
				ReleaseQuantity = 3,
				Enabled = true,
				ReleaseSpeed = new Range(-250, 250),
				ReleaseColour = new ColourRange
				{
					Red = new Range(0.95f, 0.95f),
					Green = new Range(0.95f, 0.95f),
					Blue = new Range(0.4f, 0.4f)
				},
				ReleaseOpacity = new Range(1, 1),
				ReleaseScale = new Range(64, 64),
				ReleaseRotation = new RotationRange
				{
					Pitch = new Range(0, 0),
					Yaw = new Range(0, 0),
					Roll = new Range(0, 0)
				},
				BlendMode = EmitterBlendMode.Alpha,
				Radius = 5,
				Radiate = true,
				Shell = true
			};
			// Scale passes through three points: 64 at birth, 100 at the median point of 10% of
			// life, and 0 at the end. The opacity modifier below uses the same median point: 0.8,
			// then 1, then 0.
			ScaleInterpolator3 scaleInterpolator1 = new ScaleInterpolator3
			{
				InitialScale = 64,
				Median = 0.1f,
				MedianScale = 100,
				FinalScale = 0
			};
			bling.Modifiers.Add(scaleInterpolator1);

			OpacityInterpolator3 opacityInterpolator2 = new OpacityInterpolator3
			{
				InitialOpacity = 0.8f,
				Median = 0.1f,
				MedianOpacity = 1,
				FinalOpacity = 0
			};
			bling.Modifiers.Add(opacityInterpolator2);

			coinBlingEffect.Emitters.Add(sparks);
			coinBlingEffect.Emitters.Add(bling);

			// Every emitter gets particle008, but only the one named Sparks is flagged canCollide;
			// the flash keeps its default flags. Initialise runs last for each emitter, after its
			// texture and flags are set.
			foreach (AbstractEmitter emit in coinBlingEffect.Emitters)
			{
				emit.ParticleTexture = GlobalAssets.particle008;
				if (emit.Name == "Sparks")
				{
					emit.canCollide = true;
					emit.isBlood = false;
				}
				
				emit.Initialise();
			}
			
			// LightSparks
			lightSparks = new ParticleEffect();
			// A budget of 20 with 10 particles released per trigger leaves room for only two full
			// bursts alive at once. Particles start half transparent at opacity 0.5.
			PointEmitter lightEmitter = new PointEmitter
			{
				Name = "LightSparks",
				Budget = 20,
				Term = 1f,
				ReleaseQuantity = 10,
				Enabled = true,
				ReleaseSpeed = new Range(100f, 150f),
				ReleaseColour = new ColourRange
				{
					Red = new Range(0, 0),
					Green = new Range(0.92f, 0.92f),
					Blue = new Range(0.92f, 0.92f)
				},
				ReleaseOpacity = new Range(0.5f, 0.5f),
				ReleaseScale = new Range(15, 30),
				ReleaseRotation = new RotationRange
				{
				Pitch = new Range(0, 0),
				Yaw = new Range(0, 0),
				Roll = new Range(0, 0)
				},
				BlendMode = EmitterBlendMode.Alpha
			};
			
			// Fades from the release opacity of 0.5 down to 0 over each particle's life.
			OpacityInterpolator2 lightEmitterOpacity1 = new OpacityInterpolator2
			{
				InitialOpacity = 0.5f,
				FinalOpacity = 0
			};
			lightEmitter.Modifiers.Add(lightEmitterOpacity1);
			
			// Same downward pull as the coin sparks, but with a strength of 20 instead of 30.
			LinearGravityModifier lightEmitterGravity1 = new LinearGravityModifier
			{
				GravityVector = new Vector3(0, 20, 0),
				Strength = 20f
			};
			lightEmitter.Modifiers.Add(lightEmitterGravity1);			
			
			lightSparks.Emitters.Add(lightEmitter);
						
			// The only emitter here is named LightSparks, so it is always flagged canCollide
			// before Initialise.
			foreach (AbstractEmitter emit in lightSparks.Emitters)
			{
				emit.ParticleTexture = GlobalAssets.particle008;
				if (emit.Name == "LightSparks")
				{
					emit.canCollide = true;
					emit.isBlood = false;
				}
				emit.Initialise();
			}
			
			// Spark Effects (For Key)
			sparkEffect = new ParticleEffect();

			// Red sparks, one per trigger, each living 0.35 s. Speeds range from −200 to 200, and
			// unlike the other emitters the rotation ranges span 0 to 1.
			PointEmitter keySparkEmitter = new PointEmitter
			{
				Name = "Sparks",
				Budget = 160,
				Term = 0.35f,
				ReleaseQuantity = 1,
				Enabled = true,
				ReleaseSpeed = new Range(-200, 200),
				ReleaseColour = new ColourRange
				{
				Red = new Range(1, 1),
				Green = new Range(0, 0),
				Blue = new Range(0, 0)
				},
				ReleaseOpacity = new Range(0.8f, 0.8f),
				ReleaseScale = new Range(24,48),
				ReleaseRotation = new RotationRange
				{
				Pitch = new Range(0, 1),
				Yaw = new Range(0,1),
				Roll = new Range(0,1)
				},
				BlendMode = EmitterBlendMode.Alpha
			};
			
			OpacityInterpolator2 keySparkOpacity1 = new OpacityInterpolator2
			{
				InitialOpacity = 0.8f,
				FinalOpacity = 0
			};
			keySparkEmitter.Modifiers.Add(keySparkOpacity1);
			
			// Once this modifier runs, a particle's scale follows 36 down to 0 over its life
			// rather than keeping its release scale of 24–48.
			ScaleInterpolator2 keySparkScale1 = new ScaleInterpolator2
			{
				InitialScale = 36,
				FinalScale = 0
			};
			
			keySparkEmitter.Modifiers.Add(keySparkScale1);
			
			sparkEffect.Emitters.Add(keySparkEmitter);
			
			// Texture, flags and Initialise are applied only to emitters named Sparks. The single
			// emitter in this effect has that name.
			foreach (AbstractEmitter emit in sparkEffect.Emitters)
			{
				if (emit.Name == "Sparks")
				{
					emit.ParticleTexture = GlobalAssets.particle008;
					emit.isBlood = false;
					emit.canCollide = false;
					emit.Initialise();
				}
			}
			
			// Slow Diabolical Sparks
			baseSpark = new ParticleEffect();

			// The slow and fast variants are identical except for Term: 0.35 s here and 0.2 s in
			// the fast one, so fast sparks vanish sooner.
			PointEmitter baseSparkEmitter = new PointEmitter
			{
				Term = 0.35f,
				Budget = 64,
				Name = "Sparks",
				ReleaseQuantity = 1,
				Enabled = true,
				ReleaseSpeed = new Range(-75, 75),
				ReleaseColour = new ColourRange
				{
				Red = new Range(1, 1),
				Green = new Range(0, 0),
				Blue = new Range(0, 0)
				},
				ReleaseOpacity = new Range(0.8f, 0.8f),
				ReleaseScale = new Range(8, 16),
				ReleaseRotation = new RotationRange
				{
				Pitch = new Range(0, 0),
				Yaw = new Range(0, 0),
				Roll = new Range(0, 0)
				},
				BlendMode = EmitterBlendMode.Alpha
			};
			
			// Colour shifts from pure red (1, 0, 0) to pale pink (1, 0.8, 0.8) over each
			// particle's life.
			ColourInterpolator2 colInterpolator = new ColourInterpolator2
			{
				InitialColour = new Vector3(1, 0, 0),
				FinalColour = new Vector3(1, 0.8f, 0.8f)
			};
			
			baseSparkEmitter.Modifiers.Add(colInterpolator);
			
			// Size shrinks from 30 to 0 over each particle's life.
			ScaleInterpolator2 baseScale1 = new ScaleInterpolator2
			{
				InitialScale = 30,
				FinalScale = 0
			};
			
			baseSparkEmitter.Modifiers.Add(baseScale1);
			
			baseSpark.Emitters.Add(baseSparkEmitter);
			
			foreach (AbstractEmitter emit in baseSpark.Emitters)
			{
				if (emit.Name == "Sparks")
				{
					emit.ParticleTexture = GlobalAssets.particle006;
					emit.isBlood = false;
					emit.canCollide = false;
					emit.Initialise();
				}
			}
			
			// Fast Diabolical Sparks
			baseSparkFast = new ParticleEffect();

			// Same settings as baseSpark apart from the 0.2 s life.
			PointEmitter baseSparkFastEmitter = new PointEmitter
			{
				Term = 0.2f,
				Budget = 64,
				Name = "Sparks",
				ReleaseQuantity = 1,
				Enabled = true,
				ReleaseSpeed = new Range(-75, 75),
				ReleaseColour = new ColourRange
				{
					Red = new Range(1, 1),
					Green = new Range(0, 0),
					Blue = new Range(0, 0)
				},
				ReleaseOpacity = new Range(0.8f, 0.8f),
				ReleaseScale = new Range(8, 16),
				ReleaseRotation = new RotationRange
				{
					Pitch = new Range(0, 0),
					Yaw = new Range(0, 0),
					Roll = new Range(0, 0)
				},
				BlendMode = EmitterBlendMode.Alpha
			};

			// Separate modifier instances with the same values as the slow variant, so neither
			// effect shares modifier objects with the other.
			ColourInterpolator2 colInterpolatorF = new ColourInterpolator2
			{
				InitialColour = new Vector3(1, 0, 0),
				FinalColour = new Vector3(1, 0.8f, 0.8f)
			};

			baseSparkFastEmitter.Modifiers.Add(colInterpolatorF);

			ScaleInterpolator2 baseScale1F = new ScaleInterpolator2
			{
				InitialScale = 30,
				FinalScale = 0
			};

			baseSparkFastEmitter.Modifiers.Add(baseScale1F);

			baseSparkFast.Emitters.Add(baseSparkFastEmitter);

			foreach (AbstractEmitter emit in baseSparkFast.Emitters)
			{
				if (emit.Name == "Sparks")
				{
					emit.ParticleTexture = GlobalAssets.particle006;
					emit.isBlood = false;
					emit.canCollide = false;
					emit.Initialise();
				}
			}
			
			// Player trail: five particles per trigger that grow from 0 to 64 and drift slightly
			// upward.
			playerEffect = new ParticleEffect();

			PointEmitter pointEmitter = new PointEmitter
			{
				Name = "Basic Emitter",
				Budget = 250,
				Term = 0.75f,
				ReleaseQuantity = 5,
				Enabled = true,
				ReleaseSpeed = new Range(20, 20),
				ReleaseColour = new ColourRange
				{
					Red = new Range(255, 255),
					Green = new Range(255, 255),
					Blue = new Range(255, 255)
				},
				ReleaseOpacity = new Range(0.4f, 0f),
				ReleaseScale = new Range(0, 0),
				ReleaseRotation = new RotationRange
				{
				Pitch = new Range(0, 0),
				Yaw = new Range(0, 0),
				Roll = new Range(0, 0)
				},
				BlendMode = EmitterBlendMode.Alpha
			};

			ScaleInterpolator2 scaleInterpolator = new ScaleInterpolator2
			{
				InitialScale = 0f,
				FinalScale = 64
			};
			pointEmitter.Modifiers.Add(scaleInterpolator);

			// Opacity runs 0.4 at birth, 0.1 at 40% of life, then 0, so the trail fades quickly at
			// first and then slowly.
			OpacityInterpolator3 opacityInterpolator3 = new OpacityInterpolator3
			{
				InitialOpacity = 0.4f,
				Median = 0.4f,
				MedianOpacity = 0.1f,
				FinalOpacity = 0f
			};
			pointEmitter.Modifiers.Add(opacityInterpolator3);

			// Negative y pulls the particles upward on screen.
			LinearGravityModifier linearGravityModifier = new LinearGravityModifier
			{
				GravityVector = new Vector3(0, -2, 0),
				Strength = 2
			};
			pointEmitter.Modifiers.Add(linearGravityModifier);

			playerEffect.Emitters.Add(pointEmitter);

			foreach (AbstractEmitter emit in playerEffect.Emitters)
			{
				emit.ParticleTexture = GlobalAssets.particle001;
				emit.Initialise();
			}
			
			// The two jump effects mirror each other. They differ in the direction of their
			// sideways gravity and in release opacity.
			jumpEffectRight = new ParticleEffect();
			jumpEffectLeft = new ParticleEffect();

			PointEmitter jumpLeftEmitter = new PointEmitter
			{
				Name = "Basic Emitter",
				Budget = 250,
				Term = 0.75f,
				ReleaseQuantity = 30,
				Enabled = true,
				ReleaseSpeed = new Range(10, 40),
				ReleaseColour = new ColourRange
				{
					Red = new Range(255, 255),
					Green = new Range(255, 255),
					Blue = new Range(255, 255)
				},
				ReleaseOpacity = new Range(0.4f, 0f),
				ReleaseScale = new Range(0, 0),
				ReleaseRotation = new RotationRange
				{
					Pitch = new Range(0, 0),
					Yaw = new Range(0, 0),
					Roll = new Range(0, 0)
				},
				BlendMode = EmitterBlendMode.Alpha
			};

			PointEmitter jumpRightEmitter = new PointEmitter
			{
				Name = "Basic Emitter",
				Budget = 250,
				Term = 0.75f,
				ReleaseQuantity = 30,
				Enabled = true,
				ReleaseSpeed = new Range(10, 40),
				ReleaseColour = new ColourRange
				{
					Red = new Range(255, 255),
					Green = new Range(255, 255),
					Blue = new Range(255, 255)
				},
				ReleaseOpacity = new Range(0f, 0),
				ReleaseScale = new Range(0, 0),
				ReleaseRotation = new RotationRange
				{
					Pitch = new Range(0, 0),
					Yaw = new Range(0, 0),
					Roll = new Range(0, 0)
				},
				BlendMode = EmitterBlendMode.Alpha
			};

			// The same ScaleInterpolator2 instance, and the OpacityInterpolator3 below, are added
			// to both jump emitters, so editing one changes both effects.
			ScaleInterpolator2 scaleInterpolat = new ScaleInterpolator2
			{
				InitialScale = 0f,
				FinalScale = 32
			};
			
			jumpLeftEmitter.Modifiers.Add(scaleInterpolat);
			jumpRightEmitter.Modifiers.Add(scaleInterpolat);

			OpacityInterpolator3 opacityInterpolat = new OpacityInterpolator3
			{
				InitialOpacity = 0f,
				Median = 0.5f,
				MedianOpacity = 0.1f,
				FinalOpacity = 0f
			};
			jumpLeftEmitter.Modifiers.Add(opacityInterpolat);
			jumpRightEmitter.Modifiers.Add(opacityInterpolat);

			// Pulls particles toward negative x, to the left.
			LinearGravityModifier gravityL = new LinearGravityModifier
			{
				GravityVector = new Vector3(-10, 0, 0),
				Strength = 6
			};
			
			jumpLeftEmitter.Modifiers.Add(gravityL);
			
			// Pulls particles toward positive x, to the right.
			LinearGravityModifier gravityR = new LinearGravityModifier
			{
				GravityVector = new Vector3(10, 0, 0),
				Strength = 6
			};
			jumpRightEmitter.Modifiers.Add(gravityR);
			
			// jumpEffectLeft holds jumpLeftEmitter, whose gravity pulls toward negative x.
			// jumpEffectRight holds the emitter pulled toward positive x.
			jumpEffectLeft.Emitters.Add(jumpLeftEmitter);
			jumpEffectRight.Emitters.Add(jumpRightEmitter);

			foreach (AbstractEmitter emit in jumpEffectLeft.Emitters)
			{
				emit.ParticleTexture = GlobalAssets.particle001;
				emit.Initialise();
			}

			foreach (AbstractEmitter emit in jumpEffectRight.Emitters)
			{
				emit.ParticleTexture = GlobalAssets.particle001;
				emit.Initialise();
			}
			
			// Relies on content already being set; LoadContent creates it before calling this
			// method.
			myRenderer.LoadContent(content);
		}
		
		/// <summary>
		/// Unloads the content for the game.
		/// </summary>
		public override void UnloadContent()
		{
			// Unloads every asset loaded through this screen's manager, then disposes the GPU
			// objects created in LoadContent one by one.
			content.Unload();
			myRenderer.Dispose();
			alphaTest.Dispose();
			metaballTarget.Dispose();
			lightBuffer.Dispose();
			screenTarget.Dispose();
			screenBackTarget.Dispose();
			finalTarget.Dispose();
			gaussianTarget1.Dispose();
			gaussianTarget2.Dispose();
			pauseTarget.Dispose();
			
			// level is null only if no level was ever loaded. When one exists, the shared world's
			// bodies are cleared first and then the level is disposed.
			if (level != null)
			{
				world.Clear();
				level.Dispose();
			}
			
			base.UnloadContent();
		}
		#endregion
		
		#region EnableOrDisableFlag
		private void EnableOrDisableFlag(DebugViewFlags flag)
		{
		}
		
		#endregion
		
		#region Update and HandleInput
		
		/// <summary>
		/// Updates the state of the game. This method checks the GameScreen.IsActive
		/// property, so the game will stop updating when the pause menu is active,
		/// or if you tab away to a different application.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			// Resetting Length reuses the buffer. For example, 1 min 5 s 42 ms becomes
			// "01:05.042": minutes padded to two digits, seconds to two, milliseconds to three.
			noGarbageTime.Length = 0;
			// TimeSpan.Minutes is only the 0–59 component, so hours are not shown.
			if (stageTime.Minutes < 10)
			{
				noGarbageTime.Append("0");
				noGarbageTime.Append(stageTime.Minutes);
			}
			else
				noGarbageTime.Append(stageTime.Minutes);

			noGarbageTime.Append(":");

			if (stageTime.Seconds < 10)
			{
				noGarbageTime.Append("0");
				noGarbageTime.Append(stageTime.Seconds);
			}
			else
				noGarbageTime.Append(stageTime.Seconds);

			noGarbageTime.Append(".");

			// Milliseconds are padded to three digits: 7 becomes "007", 42 becomes "042", and 250
			// is appended unchanged.
			if (stageTime.Milliseconds < 10)
			{
				noGarbageTime.Append("0");
				noGarbageTime.Append("0");
				noGarbageTime.Append(stageTime.Milliseconds);
			}
			else if (stageTime.Milliseconds < 100)
			{
				noGarbageTime.Append("0");
				noGarbageTime.Append(stageTime.Milliseconds);
			}
			else if (stageTime.Milliseconds < 1000)
				noGarbageTime.Append(stageTime.Milliseconds);
			
			// While another screen covers this one, no game logic runs, though the timer text
			// above is still rebuilt.
			if (!coveredByOtherScreen)
			{
				// The pause screen is updated on every uncovered frame, playing or paused, with
				// the last accelerometer reading.
				pauseScreen.Update(gameTime, accelerometerState);
				
				if (SaveComponent.isPlaying)
				{
					// After a resume, the countdown runs for 0.5 s, about 30 frames at 60 fps,
					// before music comes back.
					if (!resumeMusic)
					{
						resumeTimer -= gameTime.ElapsedGameTime;
					}
					
					if ((resumeTimer <= TimeSpan.Zero) && !resumeMusic)
					{
						// Music is handled only when it isn't disabled, no custom music is playing
						// and background music is on. A paused player resumes, and a stopped one
						// starts gameplaySong on repeat. InstancePlayLimitException is ignored,
						// while NoAudioHardwareException turns music off for all later checks.
						if (!AudioManagerClass.MusicDisabled)
						{
							try
							{
								if (!MainActivity.isCustomMusicPlaying && AudioManagerClass.bgMusic)
								{
									if (MediaPlayer.State == MediaState.Paused)
									{
										MediaPlayer.Resume();
									}
									else if (MediaPlayer.State != MediaState.Playing)
									{
										MediaPlayer.Play(AudioManagerClass.gameplaySong);
										MediaPlayer.IsRepeating = true;
									}
								}
							}
							catch (InstancePlayLimitException)
							{}
							catch (NoAudioHardwareException)
							{
								AudioManagerClass.MusicDisabled = true;
							}
						}
						
						// Rearms the delay for the next resume and ends this countdown.
						resumeTimer = TimeSpan.FromSeconds(0.5f);
						resumeMusic = true;
					}
					
					// Follows the level camera by converting its pixel translation into simulation
					// units every playing frame.
					SimView = Matrix.CreateTranslation(new Vector3(ConvertUnits.ToSimUnits(level.cameraTransform.Translation.X),
					                                               ConvertUnits.ToSimUnits(level.cameraTransform.Translation.Y),
					                                               0));
					
					if (world != null)
					{
						// The step is capped at 1/30 s. A 100 ms frame advances physics by only
						// about 33 ms, while a 16 ms frame advances it by the full 16 ms.
						world.Step(Math.Min((float)gameTime.ElapsedGameTime.TotalSeconds, (1f / 30f)));
					}
					
					// The level receives the input captured in HandleInput along with the current
					// window orientation.
					level.Update(gameTime, keyboardState, touchCollection, accelerometerState, ScreenManager.Game.Window.CurrentOrientation);
					
					// The timer stops once every gem is collected or the player has died.
					if (level.gems.Count > 0 && level.Player.isAlive)
					{
						stageTime += gameTime.ElapsedGameTime;
					}
					
					// When the level's completion countdown reaches zero, control moves on to
					// ChangeLevel.
					if (level.completedTimer <= TimeSpan.Zero)
					{
						ChangeLevel();
					}
					
				}
				else
				{
					// While paused, only the level's glitch effect advances; physics and the stage
					// timer stand still.
					level.GlitchUpdate(gameTime);
				}
				
			}
		}
		
		/// <summary>
		/// Lets the game respond to player input. Unlike the Update method,
		/// this will only be called when the gameplay screen is active.
		/// </summary>
		public override void HandleInput(InputState input)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			
			// ControllingPlayer.Value throws if no controlling player is set, and it selects which
			// keyboard state is read.
			int controllerIndex = (int)ControllingPlayer.Value;
			keyboardState = input.CurrentKeyboardStates[controllerIndex];
			
			// The accelerometer is polled only with tilt control; otherwise its last state is
			// kept.
			if (SaveComponent.isTiltControl)
			{
				accelerometerState = Accelerometer.GetState();
			}
			
			// The highlight flags are cleared on every call. The touch loop below sets a flag true
			// again only for the button under a touch this frame, so a button lights up only while
			// touched.
			pauseScreen.touchSensMinus = false;
			pauseScreen.touchSensPlus = false;
			
			pauseScreen.touchResume = false;
			pauseScreen.touchMusic = false;
			pauseScreen.touchSFX = false;
			pauseScreen.touchExit = false;
			pauseScreen.touchSensitivity = false;
			pauseScreen.touchCalibration = false;
			
			pauseScreen.touchAccept = false;
			pauseScreen.touchCancel = false;
			
			PlayerIndex playerIndex;
			
			// Paused, and the pause panel's opening time has run out. Back then closes the open
			// sub-dialog, or resumes play if none is open. Otherwise the else branch below handles
			// Back.
			if (!SaveComponent.isPlaying && pauseScreen.pauseStartTime <= TimeSpan.Zero)
			{
				if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
				{
					// Back leaves calibration without changes. Setting pauseDrawWidth to 0 and
					// pauseStartTime to 250 ms restarts the panel opening, and until it runs out
					// this branch and the touch handling below are skipped.
					if (pauseScreen.calibrationActive)
					{
						pauseScreen.pauseDrawWidth = 0;
						pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(250);
						pauseScreen.calibrationActive = false;

						// Any tracker failure is swallowed, so analytics can't interrupt input
						// handling.
						try
						{
							// Analytics screen view
							if (ScreenManager.helper.tracker != null)
							{
								ScreenManager.helper.tracker.SetScreenName("Pause Screen");
								ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
							}
						}
						catch { }
					}
					else if (pauseScreen.sensitivityActive)
					{
						pauseScreen.pauseDrawWidth = 0;
						pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(250);
						// Back discards the pending sensitivity by copying back the saved value.
						pauseScreen.newSensitivity = SaveComponent.sensitivity;
						pauseScreen.sensitivityActive = false;

						try
						{
							// Analytics screen view
							if (ScreenManager.helper.tracker != null)
							{
								ScreenManager.helper.tracker.SetScreenName("Pause Screen");
								ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
							}
						}
						catch { }
					}
					else if (pauseScreen.exitBoxActive)
					{
						pauseScreen.pauseDrawWidth = 0;
						pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(250);
						pauseScreen.exitBoxActive = false;

						try
						{
							// Analytics screen view
							if (ScreenManager.helper.tracker != null)
							{
								ScreenManager.helper.tracker.SetScreenName("Pause Screen");
								ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
							}
						}
						catch { }
					}
					else
					{
						// Resume: plays the sound, stops the static, sets isPlaying and resets the
						// level glitch. Setting resumeMusic to false starts the 0.5 s music
						// countdown in Update.
						AudioManagerClass.PlaySound("PauseGo");
						AudioManagerClass.StopSound("PauseStatic");
						SaveComponent.isPlaying = true;
						level.ResetGlitch();
						resumeMusic = false; 

						try
						{
							// Analytics screen view
							if (ScreenManager.helper.tracker != null)
							{
								// Screen names treat every ten indices as one stage. Indices 0–9
								// map to Stage 1, Level index + 1, so 9 is Level 10. Later stages
								// subtract their base: index 12 is Stage 2, Level 3, and index 65
								// is Stage 7, Level 6.
								if (levelIndex <= 9)
								{
									int levelName = levelIndex + 1;
									ScreenManager.helper.tracker.SetScreenName("Stage 1 - Level " + levelName);
									ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
								}
								if (levelIndex <= 19 && levelIndex > 9)
								{
									int levelName = levelIndex - 9;
									ScreenManager.helper.tracker.SetScreenName("Stage 2 - Level " + levelName);
									ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
								}
								if (levelIndex <= 29 && levelIndex > 19)
								{
									int levelName = levelIndex - 19;
									ScreenManager.helper.tracker.SetScreenName("Stage 3 - Level " + levelName);
									ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
								}
								if (levelIndex <= 39 && levelIndex > 29)
								{
									int levelName = levelIndex - 29;
									ScreenManager.helper.tracker.SetScreenName("Stage 4 - Level " + levelName);
									ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
								}
								if (levelIndex <= 49 && levelIndex > 39)
								{
									int levelName = levelIndex - 39;
									ScreenManager.helper.tracker.SetScreenName("Stage 5 - Level " + levelName);
									ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
								}
								if (levelIndex <= 59 && levelIndex > 49)
								{
									int levelName = levelIndex - 49;
									ScreenManager.helper.tracker.SetScreenName("Stage 6 - Level " + levelName);
									ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
								}
                                if (levelIndex <= 69 && levelIndex > 59)
                                {
                                    int levelName = levelIndex - 59;
                                    ScreenManager.helper.tracker.SetScreenName("Stage 7 - Level " + levelName);
                                    ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
                                }
							}
						}
						catch { }
					}
				}
			}
			else
			{
				// Reached while playing, or while paused with pauseStartTime still positive. With
				// the player alive, Back starts or restarts a pause; with the player dead, Back
				// restarts the level.
				if (level.Player.isAlive)
				{
					if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
					{
						AudioManagerClass.PlaySound("PauseStop");
						pauseScreen.pauseDrawWidth = 0;
						// The 500 ms opening blocks pause-menu input until it has run down.
						pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(500);
						
						if (!AudioManagerClass.MusicDisabled)
						{
							try
							{
								if (!MainActivity.isCustomMusicPlaying && AudioManagerClass.bgMusic)
								{
									// The music is paused and the looping static started only
									// under the same own-music conditions used when resuming.
									if (MediaPlayer.State == MediaState.Playing)
									{
										MediaPlayer.Pause();
									}
									AudioManagerClass.PlayLoopingSound("PauseStatic");
								}
							}
							catch (InstancePlayLimitException)
							{}
							catch (NoAudioHardwareException)
							{
								AudioManagerClass.MusicDisabled = true;
							}
						}
						
						// Clearing isPlaying makes Update skip physics and the timer, and makes
						// Draw show the pause layers.
						SaveComponent.isPlaying = false;

						try
						{
							// Analytics screen view
							if (ScreenManager.helper.tracker != null)
							{
								ScreenManager.helper.tracker.SetScreenName("Pause Screen");
								ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
							}
						}
						catch { }
					}
				}
				else
				{
					if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
					{
						// Stops the spring sound before the reload so it doesn't carry into the
						// restarted level.
						AudioManagerClass.StopSpringSound();
						ReloadCurrentLevel();
					}
				}
			}
			
			// Saved for level.Update on the next Update and for the pause-menu touches below.
			touchCollection = input.TouchState;
			
			// Pause-menu touches are handled only while paused and after the panel's opening time
			// has run out.
			if (!SaveComponent.isPlaying && pauseScreen.pauseStartTime <= TimeSpan.Zero)
			{
				foreach (TouchLocation touchLoc in touchCollection)
				{
					// Maps the raw touch position into the 1280×768 layout using the screen
					// manager's translation and scale. The resulting point is compared against the
					// pause screen's rectangles.
					Vector2 touchPosition = Vector2.Transform(touchCollection[0].Position - ScreenManager.InputTranslate, ScreenManager.InputScale);
					Point touchPoint = new Point((int)touchPosition.X, (int)touchPosition.Y);
					
					// Main pause panel, shown when no sub-dialog is open. Each button gets a
					// highlight flag while the touch lies over it, and acts when the touch is
					// released over it.
					if (!pauseScreen.exitBoxActive && !pauseScreen.sensitivityActive && !pauseScreen.calibrationActive)
					{
						if (pauseScreen.resumeRect.Contains(touchPoint))
						{
							pauseScreen.touchResume = true;
						}
						else
						{
							pauseScreen.touchResume = false;
						}
						// A tap counts when the touch is Released now and the previously processed
						// touch was Pressed or Moved, meaning a finger lifted after contact.
						if (pauseScreen.resumeRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Pressed) ||
						                                                   (touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Moved)))
						{
							AudioManagerClass.PlaySound("PauseGo");
							AudioManagerClass.StopSound("PauseStatic");
							SaveComponent.isPlaying = true;
							level.ResetGlitch();
							resumeMusic = false;

							try
							{
								// Analytics screen view
								if (ScreenManager.helper.tracker != null)
								{
									if (levelIndex <= 9)
									{
										int levelName = levelIndex + 1;
										ScreenManager.helper.tracker.SetScreenName("Stage 1 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
									if (levelIndex <= 19 && levelIndex > 9)
									{
										int levelName = levelIndex - 9;
										ScreenManager.helper.tracker.SetScreenName("Stage 2 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
									if (levelIndex <= 29 && levelIndex > 19)
									{
										int levelName = levelIndex - 19;
										ScreenManager.helper.tracker.SetScreenName("Stage 3 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
									if (levelIndex <= 39 && levelIndex > 29)
									{
										int levelName = levelIndex - 29;
										ScreenManager.helper.tracker.SetScreenName("Stage 4 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
									if (levelIndex <= 49 && levelIndex > 39)
									{
										int levelName = levelIndex - 39;
										ScreenManager.helper.tracker.SetScreenName("Stage 5 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
									if (levelIndex <= 59 && levelIndex > 49)
									{
										int levelName = levelIndex - 49;
										ScreenManager.helper.tracker.SetScreenName("Stage 6 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
									if (levelIndex <= 69 && levelIndex > 59)
									{
										int levelName = levelIndex - 59;
										ScreenManager.helper.tracker.SetScreenName("Stage 7 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
								}
							}
							catch { }
						}
						
						// The music button has three cases. With custom music playing and
						// background music off, it asks for the custom music to stop. With
						// background music on, it turns it off, saves, sets audioChanged and stops
						// the static. Otherwise it turns music on, saves, sets audioChanged and
						// starts the static. With music disabled, a toast is shown instead.
						if (pauseScreen.musicRect.Contains(touchPoint))
						{
							pauseScreen.touchMusic = true;
						}
						else
						{
							pauseScreen.touchMusic = false;
						}
						if (pauseScreen.musicRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                   previousTouch == TouchLocationState.Pressed) ||
						                                                  (touchLoc.State == TouchLocationState.Released &&
						                                                   previousTouch == TouchLocationState.Moved)))
						{
							AudioManagerClass.PlaySound("MenuBeep");
							
							if (!AudioManagerClass.MusicDisabled)
							{
								if (MainActivity.isCustomMusicPlaying && !AudioManagerClass.bgMusic)
								{
									AudioManagerClass.TurnOffMusicRequest();
								}
								else if (AudioManagerClass.bgMusic)
								{
									AudioManagerClass.bgMusic = false;
									SaveComponent.SaveSoundOptions();
									AudioManagerClass.audioChanged = true;
									AudioManagerClass.StopSound("PauseStatic");
								}
								else if (!AudioManagerClass.bgMusic)
								{
									AudioManagerClass.bgMusic = true;
									SaveComponent.SaveSoundOptions();
									AudioManagerClass.audioChanged = true;
									AudioManagerClass.PlayLoopingSound("PauseStatic");
								}
							}
							else
							{
								Toast.MakeText(Microsoft.Xna.Framework.Game.Activity, "AUDIO HARDWARE NOT FOUND", ToastLength.Short).Show();
							}
						}
						
						if (pauseScreen.SFXRect.Contains(touchPoint))
						{
							pauseScreen.touchSFX = true;
						}
						else
						{
							pauseScreen.touchSFX = false;
						}
						if (pauseScreen.SFXRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                 previousTouch == TouchLocationState.Pressed) ||
						                                                (touchLoc.State == TouchLocationState.Released &&
						                                                 previousTouch == TouchLocationState.Moved)))
						{
							// Flips the effects setting and saves it; the beep plays before the
							// flip.
							if (!AudioManagerClass.SFXDisabled)
							{
								AudioManagerClass.PlaySound("MenuBeep");
								AudioManagerClass.sfx = !AudioManagerClass.sfx;
								SaveComponent.SaveSoundOptions();
							}
							else
							{
								Toast.MakeText(Microsoft.Xna.Framework.Game.Activity, "AUDIO HARDWARE NOT FOUND", ToastLength.Short).Show();
							}
						}
						
						if (pauseScreen.exitRect.Contains(touchPoint))
						{
							pauseScreen.touchExit = true;
						}
						else
						{
							pauseScreen.touchExit = false;
						}
						// Opens the exit confirmation, again with a 250 ms opening that blocks
						// input.
						if (pauseScreen.exitRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                  previousTouch == TouchLocationState.Pressed) ||
						                                                 (touchLoc.State == TouchLocationState.Released &&
						                                                  previousTouch == TouchLocationState.Moved)))
						{
							pauseScreen.pauseDrawWidth = 0;
							pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(250);
							AudioManagerClass.PlaySound("MenuBeep");
							pauseScreen.exitBoxActive = true;
						}

						// The sensitivity and calibration buttons respond only with tilt control.
						if (SaveComponent.isTiltControl)
						{
							if (pauseScreen.sensitivityRect.Contains(touchPoint))
							{
								pauseScreen.touchSensitivity = true;
							}
							else
							{
								pauseScreen.touchSensitivity = false;
							}
							if (pauseScreen.sensitivityRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
							                                                        previousTouch == TouchLocationState.Pressed) || 
							                                                       (touchLoc.State == TouchLocationState.Released &&
							                                                        previousTouch == TouchLocationState.Moved)))
							{
								pauseScreen.pauseDrawWidth = 0;
								pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(250);
								AudioManagerClass.PlaySound("MenuBeep");
								pauseScreen.sensitivityActive = true;

								// Analytics screen view
								if (ScreenManager.helper.tracker != null)
								{
									ScreenManager.helper.tracker.SetScreenName("Sensitivity Screen");
									ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
								}
							}
							
							if (pauseScreen.calibrateRect.Contains(touchPoint))
							{
								pauseScreen.touchCalibration = true;
							}
							else
							{
								pauseScreen.touchCalibration = false;
							}
							if (pauseScreen.calibrateRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                         previousTouch == TouchLocationState.Pressed) ||
						                                                        (touchLoc.State == TouchLocationState.Released &&
						                                                         previousTouch == TouchLocationState.Moved)))
							{
								pauseScreen.pauseDrawWidth = 0;
								pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(250);
								AudioManagerClass.PlaySound("MenuBeep");
								pauseScreen.calibrationActive = true;

								// Analytics screen view
								if (ScreenManager.helper.tracker != null)
								{
									ScreenManager.helper.tracker.SetScreenName("Calibration Screen");
									ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
								}
							}
						}
					}
					else if (pauseScreen.exitBoxActive)
					{
						if (pauseScreen.acceptRect.Contains(touchPoint))
						{
							pauseScreen.touchAccept = true;
						}
						else
						{
							pauseScreen.touchAccept = false;
						}
						if (pauseScreen.acceptRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Pressed) ||
						                                                   (touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Moved)))
						{
							AudioManagerClass.PlaySound("MenuBeep");
							AudioManagerClass.StopSound("PauseStatic");

							// Shows an ad unless a purchase has been made. Music is then stopped,
							// not paused, because play is ending.
							if (!MainActivity.hasPurchased)
							{
								Appodeal.Show(MainActivity.adActivity, 1);
							}
							
							if (!AudioManagerClass.MusicDisabled)
							{
								try
								{
									if (!MainActivity.isCustomMusicPlaying && AudioManagerClass.bgMusic)
									{
										MediaPlayer.Stop();
									}
								}
								catch (InstancePlayLimitException)
								{}
								catch (NoAudioHardwareException)
								{
									AudioManagerClass.MusicDisabled = true;
								}
							}
							
							// Index -1 falls in the first bracket as well, so each ten-level block
							// returns to its own page of level select.
							if (levelIndex >= -1 && levelIndex <= 9)
							{
								// The level select page is the block of ten holding levelIndex;
								// for example, index 34 opens page 3. LoadingScreen.Load receives
								// a main menu and that level select page.
								LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(0, true));
							}
							else if (levelIndex > 9 && levelIndex <= 19)
							{
								LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(1, true));
							}
							else if (levelIndex > 19 && levelIndex <= 29)
							{
								LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(2, true));
							}
							else if (levelIndex > 29 && levelIndex <= 39)
							{
								LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(3, true));
							}
							else if (levelIndex > 39 && levelIndex <= 49)
							{
								LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(4, true));
							}
							else if (levelIndex > 49 && levelIndex <= 59)
							{
								LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(5, true));
							}
							else if (levelIndex > 59 && levelIndex <= 69)
							{
								LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(6, true));
							}
							else if (levelIndex > 69 && levelIndex <= 79)
							{
								LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(7, true));
							}

							// Analytics screen view
							if (ScreenManager.helper.tracker != null)
							{
								ScreenManager.helper.tracker.SetScreenName("Stage Select");
								ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
							}
						}
						
						if (pauseScreen.cancelRect.Contains(touchPoint))
						{
							pauseScreen.touchCancel = true;
						}
						else
						{
							pauseScreen.touchCancel = false;
						}
						if (pauseScreen.cancelRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Pressed) ||
						                                                   (touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Moved)))
						{
							pauseScreen.pauseDrawWidth = 0;
							pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(250);
							AudioManagerClass.PlaySound("MenuBeep");
							pauseScreen.exitBoxActive = false;
						}
					}
					else if (pauseScreen.sensitivityActive)
					{
						if (pauseScreen.acceptRect.Contains(touchPoint))
						{
							pauseScreen.touchAccept = true;
						}
						else
						{
							pauseScreen.touchAccept = false;
						}
						if (pauseScreen.acceptRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                   previousTouch == TouchLocationState.Pressed) || 
						                                                  (touchLoc.State == TouchLocationState.Released &&
						                                                   previousTouch == TouchLocationState.Moved)))
						{
							AudioManagerClass.PlaySound("MenuBeep");
							pauseScreen.pauseDrawWidth = 0;
							pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(250);
							SaveComponent.sensitivity = pauseScreen.newSensitivity;
							SaveComponent.SaveSoundOptions();
							pauseScreen.sensitivityActive = false;

							// Analytics screen view
							if (ScreenManager.helper.tracker != null)
							{
								ScreenManager.helper.tracker.SetScreenName("Pause Screen");
								ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
							}
						}
						
						if (pauseScreen.cancelRect.Contains(touchPoint))
						{
							pauseScreen.touchCancel = true;
						}
						else
						{
							pauseScreen.touchCancel = false;
						}
						if (pauseScreen.cancelRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                   previousTouch == TouchLocationState.Pressed) ||
						                                                  (touchLoc.State == TouchLocationState.Released &&
						                                                   previousTouch == TouchLocationState.Moved)))
						{
							pauseScreen.pauseDrawWidth = 0;
							pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(250);
							AudioManagerClass.PlaySound("MenuBeep");
							pauseScreen.newSensitivity = SaveComponent.sensitivity;
							pauseScreen.sensitivityActive = false;

							// Analytics screen view
							if (ScreenManager.helper.tracker != null)
							{
								ScreenManager.helper.tracker.SetScreenName("Pause Screen");
								ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
							}
						}
						
						if (pauseScreen.sensPlus.Contains(touchPoint))
						{
							pauseScreen.touchSensPlus = true;
						}
						else
						{
							pauseScreen.touchSensPlus = false;
						}
						if (pauseScreen.sensPlus.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Pressed) ||
						                                                   (touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Moved)))
						{
							// Plus stops at 5; at the limit, a press neither beeps nor changes
							// anything.
							if (pauseScreen.newSensitivity < 5)
							{
								AudioManagerClass.PlaySound("MenuBeep");
								pauseScreen.newSensitivity++;
							}
						}
						
						if (pauseScreen.sensMinus.Contains(touchPoint))
						{
							pauseScreen.touchSensMinus = true;
						}
						else
						{
							pauseScreen.touchSensMinus = false;
						}
						if (pauseScreen.sensMinus.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Pressed) ||
						                                                   (touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Moved)))
						{
							// Minus stops at 1, so the pending value stays within 1 to 5.
							if (pauseScreen.newSensitivity > 1)
							{
								AudioManagerClass.PlaySound("MenuBeep");
								pauseScreen.newSensitivity--;
							}
						}
					}
					else if (pauseScreen.calibrationActive && !pauseScreen.isCalibrating)
					{
						if (pauseScreen.sensitivityRect.Contains(touchPoint))
						{
							pauseScreen.touchSensitivity = true;
						}
						else
						{
							pauseScreen.touchSensitivity = false;
						}
						if (pauseScreen.sensitivityRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                        previousTouch == TouchLocationState.Pressed) ||
						                                                       (touchLoc.State == TouchLocationState.Released &&
						                                                        previousTouch == TouchLocationState.Moved)))
						{
							pauseScreen.pauseDrawWidth = 0;
							pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(250);
							SaveComponent.accelerometerCalibrationData = Vector3.Zero;
							AudioManagerClass.PlaySound("MenuBeep");
							pauseScreen.calibrationActive = false;

							// Analytics screen view
							if (ScreenManager.helper.tracker != null)
							{
								ScreenManager.helper.tracker.SetScreenName("Pause Screen");
								ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
							}
						}
						
						if (pauseScreen.acceptRect.Contains(touchPoint))
						{
							pauseScreen.touchAccept = true;
						}
						else
						{
							pauseScreen.touchAccept = false;
						}
						if (pauseScreen.acceptRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Pressed) ||
						                                                   (touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Moved)))
						{
							AudioManagerClass.PlaySound("MenuBeep");
							// Accept starts calibrating. While isCalibrating is true, this
							// dialog's buttons stop responding and taps on pauseRect are ignored.
							pauseScreen.isCalibrating = true;
						}
						
						if (pauseScreen.cancelRect.Contains(touchPoint))
						{
							pauseScreen.touchCancel = true;
						}
						else
						{
							pauseScreen.touchCancel = false;
						}
						if (pauseScreen.cancelRect.Contains(touchPoint) && ((touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Pressed) ||
						                                                   (touchLoc.State == TouchLocationState.Released &&
						                                                    previousTouch == TouchLocationState.Moved)))
						{
							pauseScreen.pauseDrawWidth = 0;
							pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(250);
							AudioManagerClass.PlaySound("MenuBeep");
							pauseScreen.calibrationActive = false;

							// Analytics screen view
							if (ScreenManager.helper.tracker != null)
							{
								ScreenManager.helper.tracker.SetScreenName("Pause Screen");
								ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
							}
						}
					}

					// Recorded after each touch, so the next touch processed, this frame or later,
					// is compared against it.
					previousTouch = touchLoc.State;
				}
			}
			
			// Taps are handled whether playing or paused, after the Back and touch handling above.
			foreach (GestureSample gesture in input.Gestures)
			{
				if (gesture.GestureType == GestureType.Tap)
				{
					Point samplePoint = new Point((int)gesture.Position.X, (int)gesture.Position.Y);
					
					if (!level.Player.isAlive)
					{
						// After a death, a tap anywhere restarts the level, but only once
						// deathTimer reaches 1 s, so taps made right after dying are ignored.
						if (screenRect.Contains(samplePoint) && level.deathTimer >= TimeSpan.FromSeconds(1))
						{
							AudioManagerClass.StopSpringSound();
							ReloadCurrentLevel();
						}
					}
					else if (pauseRect.Contains(samplePoint) && !pauseScreen.isCalibrating)
					{
						// Resuming by tap also closes every sub-dialog at once, whereas Back
						// closes only the one that is open.
						if (!SaveComponent.isPlaying)
						{
							AudioManagerClass.PlaySound("PauseGo");
							AudioManagerClass.StopSound("PauseStatic");
							SaveComponent.isPlaying = true;
							pauseScreen.exitBoxActive = false;
							pauseScreen.sensitivityActive = false;
							pauseScreen.calibrationActive = false;
							level.ResetGlitch();
							resumeMusic = false;

							try
							{
								// Analytics screen view
								if (ScreenManager.helper.tracker != null)
								{
									if (levelIndex <= 9)
									{
										int levelName = levelIndex + 1;
										ScreenManager.helper.tracker.SetScreenName("Stage 1 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
									if (levelIndex <= 19 && levelIndex > 9)
									{
										int levelName = levelIndex - 9;
										ScreenManager.helper.tracker.SetScreenName("Stage 2 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
									if (levelIndex <= 29 && levelIndex > 19)
									{
										int levelName = levelIndex - 19;
										ScreenManager.helper.tracker.SetScreenName("Stage 3 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
									if (levelIndex <= 39 && levelIndex > 29)
									{
										int levelName = levelIndex - 29;
										ScreenManager.helper.tracker.SetScreenName("Stage 4 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
									if (levelIndex <= 49 && levelIndex > 39)
									{
										int levelName = levelIndex - 39;
										ScreenManager.helper.tracker.SetScreenName("Stage 5 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
									if (levelIndex <= 59 && levelIndex > 49)
									{
										int levelName = levelIndex - 49;
										ScreenManager.helper.tracker.SetScreenName("Stage 6 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
									if (levelIndex <= 69 && levelIndex > 59)
									{
										int levelName = levelIndex - 59;
										ScreenManager.helper.tracker.SetScreenName("Stage 7 - Level " + levelName);
										ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
									}
								}
							}
							catch { }
						}
						else
						{
							// Pausing by tap follows the same steps as pausing with Back: sound, a
							// 500 ms opening, music paused with static, then isPlaying cleared.
							AudioManagerClass.PlaySound("PauseStop");
							pauseScreen.pauseDrawWidth = 0;
							pauseScreen.pauseStartTime = TimeSpan.FromMilliseconds(500);
							
							if (!AudioManagerClass.MusicDisabled)
							{
								try
								{
									if (!MainActivity.isCustomMusicPlaying && AudioManagerClass.bgMusic)
									{
										if (MediaPlayer.State == MediaState.Playing)
										{
											MediaPlayer.Pause();
										}
										AudioManagerClass.PlayLoopingSound("PauseStatic");
									}
								}
								catch (InstancePlayLimitException)
								{}
								catch (NoAudioHardwareException)
								{
									AudioManagerClass.MusicDisabled = true;
								}
							}
							
							SaveComponent.isPlaying = false;

							try
							{
								// Analytics screen view
								if (ScreenManager.helper.tracker != null)
								{
									ScreenManager.helper.tracker.SetScreenName("Pause Screen");
									ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
								}
							}
							catch { }
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Loads the next level.
		/// </summary>
		private void LoadNextLevel(bool isReloaded)
		{
			// Advances and wraps the index. ReloadCurrentLevel decrements first, so a reload lands
			// on the same index: 0 goes to −1 and then back to 0, and 79 advances to 0.
			levelIndex = (levelIndex + 1) % numberOfLevels;
			
			if (level != null)
			{
				// Ends every live particle in the shared effects so nothing from the old level
				// remains.
				coinBlingEffect.Terminate();
				lightSparks.Terminate();
				sparkEffect.Terminate();
				baseSpark.Terminate();
				baseSparkFast.Terminate();
				playerEffect.Terminate();
				jumpEffectLeft.Terminate();
				jumpEffectRight.Terminate();
				
				// Reload: keeps references to the old level's entity lists, but only the non-empty
				// ones; an empty list leaves the field holding whatever it held before.
				if (isReloaded)
				{
					if (level.spikesRoof.Count != 0)
					{
						spikesRoof = level.spikesRoof;
					}
					if (level.fallspikes.Count != 0)
					{
						fallSpikes = level.fallspikes;
					}
					if (level.fallSpikeMeds.Count != 0)
					{
						fallSpikesMed = level.fallSpikeMeds;
					}
					if (level.fallSpikeLongs.Count != 0)
					{
						fallSpikesLong = level.fallSpikeLongs;
					}
					if (level.wallEnemies.Count != 0)
					{
						wallEnemies = level.wallEnemies;
					}
					if (level.chaseEnemies.Count != 0)
					{
						chaseEnemies = level.chaseEnemies;
					}
					if (level.enemies.Count != 0)
					{
						enemies = level.enemies;
					}
					if (level.rotatingBuzzsawsLarge.Count != 0)
					{
						rotatingBuzzsawsLarge = level.rotatingBuzzsawsLarge;
					}
					if (level.rotatingBuzzsaws.Count != 0)
					{
						rotatingBuzzsaws = level.rotatingBuzzsaws;
					}
					if (level.buzzsaws.Count != 0)
					{
						buzzsaws = level.buzzsaws;
					}
					if (level.verticalBuzzsaws.Count != 0)
					{
						verticalBuzzsaws = level.verticalBuzzsaws;
					}
					if (level.advancingBuzzsawsUp.Count != 0)
					{
						advancingBuzzsawsUp = level.advancingBuzzsawsUp;
					}
					if (level.advancingBuzzsaws.Count != 0)
					{
						advancingBuzzsaws = level.advancingBuzzsaws;
					}
					if (level.advancingBuzzsawsRight.Count != 0)
					{
						advancingBuzzsawsRight = level.advancingBuzzsawsRight;
					}
					
					// Index 25 skips keeping a blood splat.
					if (levelIndex != 25)
					{
						// When three splats are already held, the oldest is removed, so the list
						// never holds more than three after the Add.
						if (bloodSplats.Count >= 3)
						{
							bloodSplats.RemoveAt(0);
						}
						
						// Particles still in motion are set to a fully transparent colour (0, 0,
						// 0, 0), so only particles that had come to rest stay visible in the kept
						// splat.
						foreach (AbstractEmitter emit in level.bloodParticles.Emitters)
						{
							for (int i = 0; i < emit.Particles.Length; i++)
							{
								if (!emit.Particles[i].isStopped)
								{
									emit.Particles[i].Colour = new Vector4(0, 0, 0, 0);
								}
							}
						}
						
						bloodSplats.Add(level.bloodParticles);
					}
				}
				else
				{
					// A fresh level, not a reload, starts with no splats.
					bloodSplats.Clear();
				}
				
				// The old level is disposed and the shared world's bodies are cleared before the
				// new level is built on the same world.
				level.Dispose();
				world.Clear();
			}
			
			// Both files are named by index; index 12 reads Content/Levels/12.txt and
			// Content/BgLayers/12.txt. Both streams close as soon as the Level constructor
			// returns.
			string levelPath = string.Format("Content/Levels/{0}.txt", levelIndex);
			string bgPath = string.Format("Content/BgLayers/{0}.txt", levelIndex);
			
			using (Stream fileStream = TitleContainer.OpenStream(levelPath))
			{
				using (Stream stream = TitleContainer.OpenStream(bgPath))
				{
					level = new Level(fileStream,
					                  stream,
					                  levelIndex,
					                  ScreenManager,
					                  world,
					                  coinBlingEffect,
					                  lightSparks,
					                  sparkEffect,
					                  baseSpark,
					                  baseSparkFast,
					                  playerEffect,
					                  jumpEffectLeft,
					                  jumpEffectRight,
					                  bloodSplats);
				}
			}
			
			// Projection spanning the whole screen in simulation units. SimView stays at identity
			// until the next playing Update sets it from the camera.
			SimProjection = Matrix.CreateOrthographicOffCenter(0f, 
			                                                   ConvertUnits.ToSimUnits(1280),
			                                                   ConvertUnits.ToSimUnits(768),
			                                                   0f, 0f, 1f);
			
			SimView = Matrix.Identity;
			
			level.ScrollCamera(true);

			try
			{
				// Analytics screen view
				if (ScreenManager.helper.tracker != null)
				{
					// Same index-to-stage naming as on resume, sent each time a level loads,
					// reloads included.
					if (levelIndex <= 9)
					{
						int levelName = levelIndex + 1;
						ScreenManager.helper.tracker.SetScreenName("Stage 1 - Level " + levelName);
						ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
					}
					if (levelIndex <= 19 && levelIndex > 9)
					{
						int levelName = levelIndex - 9;
						ScreenManager.helper.tracker.SetScreenName("Stage 2 - Level " + levelName);
						ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
					}
					if (levelIndex <= 29 && levelIndex > 19)
					{
						int levelName = levelIndex - 19;
						ScreenManager.helper.tracker.SetScreenName("Stage 3 - Level " + levelName);
						ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
					}
					if (levelIndex <= 39 && levelIndex > 29)
					{
						int levelName = levelIndex - 29;
						ScreenManager.helper.tracker.SetScreenName("Stage 4 - Level " + levelName);
						ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
					}
					if (levelIndex <= 49 && levelIndex > 39)
					{
						int levelName = levelIndex - 39;
						ScreenManager.helper.tracker.SetScreenName("Stage 5 - Level " + levelName);
						ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
					}
					if (levelIndex <= 59 && levelIndex > 49)
					{
						int levelName = levelIndex - 49;
						ScreenManager.helper.tracker.SetScreenName("Stage 6 - Level " + levelName);
						ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
					}
                    if (levelIndex <= 69 && levelIndex > 59)
                    {
                        int levelName = levelIndex - 59;
                        ScreenManager.helper.tracker.SetScreenName("Stage 7 - Level " + levelName);
                        ScreenManager.helper.tracker.Send(new ScreenViewBuilder().Build());
                    }
				}
			}
			catch { }
			
			// ReSet Enemy Data after Reload/Death
			if (isReloaded)
			{
				// The blood copy pairs entities by position: the i-th entry of the list saved
				// before the death gives its bloodLevel to the i-th entry of the rebuilt level.
				// Each loop runs over the saved list's Count and uses the same index in the new
				// list.
				if (level.spikesRoof.Count != 0)
				{
					if (spikesRoof != null)
					{
						for (int i = 0; i < spikesRoof.Count; i++)
						{
							level.spikesRoof[i].bloodLevel = spikesRoof[i].bloodLevel;
						}
					}
				}
				if (level.fallspikes.Count != 0)
				{
					if (fallSpikes != null)
					{
						for (int i = 0; i < fallSpikes.Count; i++)
						{
							level.fallspikes[i].bloodLevel = fallSpikes[i].bloodLevel;
						}
					}
				}
				if (level.fallSpikeMeds.Count != 0)
				{
					if (fallSpikesMed != null)
					{
						for (int i = 0; i < fallSpikesMed.Count; i++)
						{
							level.fallSpikeMeds[i].bloodLevel = fallSpikesMed[i].bloodLevel;
						}
					}
				}
				if (level.fallSpikeLongs.Count != 0)
				{
					if (fallSpikesLong != null)
					{
						for (int i = 0; i < fallSpikesLong.Count; i++)
						{
							level.fallSpikeLongs[i].bloodLevel = fallSpikesLong[i].bloodLevel;
						}
					}
				}
				if (level.wallEnemies.Count != 0)
				{
					if (wallEnemies != null)
					{
						for (int i = 0; i < wallEnemies.Count; i++)
						{
							level.wallEnemies[i].bloodLevel = wallEnemies[i].bloodLevel;
						}
					}
				}
				if (level.chaseEnemies.Count != 0)
				{
					if (chaseEnemies != null)
					{
						for (int i = 0; i < chaseEnemies.Count; i++)
						{
							level.chaseEnemies[i].bloodLevel = chaseEnemies[i].bloodLevel;
						}
					}
				}
				if (level.enemies.Count != 0)
				{
					if (enemies != null)
					{
						for (int i = 0; i < enemies.Count; i++)
						{
							level.enemies[i].bloodLevel = enemies[i].bloodLevel;
						}
					}
				}
				if (level.rotatingBuzzsawsLarge.Count != 0)
				{
					if (rotatingBuzzsawsLarge != null)
					{
						for (int i = 0; i < rotatingBuzzsawsLarge.Count; i++)
						{
							level.rotatingBuzzsawsLarge[i].bloodLevel = rotatingBuzzsawsLarge[i].bloodLevel;
						}
					}
				}
				if (level.rotatingBuzzsaws.Count != 0)
				{
					if (rotatingBuzzsaws != null)
					{
						for (int i = 0; i < rotatingBuzzsaws.Count; i++)
						{
							level.rotatingBuzzsaws[i].bloodLevel = rotatingBuzzsaws[i].bloodLevel;
						}
					}
				}
				if (level.buzzsaws.Count != 0)
				{
					if (buzzsaws != null)
					{
						for (int i = 0; i < buzzsaws.Count; i++)
						{
							level.buzzsaws[i].bloodLevel = buzzsaws[i].bloodLevel;
						}
					}
				}
				if (level.verticalBuzzsaws.Count != 0)
				{
					if (verticalBuzzsaws != null)
					{
						for (int i = 0; i < verticalBuzzsaws.Count; i++)
						{
							level.verticalBuzzsaws[i].bloodLevel = verticalBuzzsaws[i].bloodLevel;
						}
					}
				}
				if (level.advancingBuzzsawsUp.Count != 0)
				{
					if (advancingBuzzsawsUp != null)
					{
						for (int i = 0; i < advancingBuzzsawsUp.Count; i++)
						{
							level.advancingBuzzsawsUp[i].bloodLevel = advancingBuzzsawsUp[i].bloodLevel;
						}
					}
				}
				if (level.advancingBuzzsaws.Count != 0)
				{
					if (advancingBuzzsaws != null)
					{
						for (int i = 0; i < advancingBuzzsaws.Count; i++)
						{
							level.advancingBuzzsaws[i].bloodLevel = advancingBuzzsaws[i].bloodLevel;
						}
					}
				}
				if (level.advancingBuzzsawsRight.Count != 0)
				{
					if (advancingBuzzsawsRight != null)
					{
						for (int i = 0; i < advancingBuzzsawsRight.Count; i++)
						{
							level.advancingBuzzsawsRight[i].bloodLevel = advancingBuzzsawsRight[i].bloodLevel;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Reloads the stage after death
		/// </summary>
		private void ReloadCurrentLevel()
		{
			// Counts a death and reloads the same index with carry-over. The decrement here plus
			// the increment in LoadNextLevel leaves the index unchanged: 12 goes to 11 and then
			// back to 12.
			AudioManagerClass.PlaySound("MenuBeep");
			levelIndex--;
			totalDeaths++;
			LoadNextLevel(true);
		}
		
		private void ChangeLevel()
		{
			// At the last index of each block of ten (9, 19, … 79), the stage completion screen is
			// added with that index, the accumulated time and the death count, and no level is
			// loaded. Any other index loads the next level with splats cleared: finishing index 14
			// loads 15, while finishing 19 shows completion.
			if (levelIndex == 79)
			{
				AudioManagerClass.PlaySound("CompleteSting");
				ScreenManager.AddScreen(new StageCompleteScreen(79, stageTime, totalDeaths), ControllingPlayer);
			}
			else if (levelIndex == 69)
			{
				AudioManagerClass.PlaySound("CompleteSting");
				ScreenManager.AddScreen(new StageCompleteScreen(69, stageTime, totalDeaths), ControllingPlayer);
			}
			else if (levelIndex == 59)
			{
				AudioManagerClass.PlaySound("CompleteSting");
				ScreenManager.AddScreen(new StageCompleteScreen(59, stageTime, totalDeaths), ControllingPlayer);
			}
			else if (levelIndex == 49)
			{
				AudioManagerClass.PlaySound("CompleteSting");
				ScreenManager.AddScreen(new StageCompleteScreen(49, stageTime, totalDeaths), ControllingPlayer);
			}
			else if (levelIndex == 39)
			{
				AudioManagerClass.PlaySound("CompleteSting");
				ScreenManager.AddScreen(new StageCompleteScreen(39, stageTime, totalDeaths), ControllingPlayer);
			}
			else if (levelIndex == 29)
			{
				AudioManagerClass.PlaySound("CompleteSting");
				ScreenManager.AddScreen(new StageCompleteScreen(29, stageTime, totalDeaths), ControllingPlayer);
			}
			else if (levelIndex == 19)
			{
				AudioManagerClass.PlaySound("CompleteSting");
				ScreenManager.AddScreen(new StageCompleteScreen(19, stageTime, totalDeaths), ControllingPlayer);
			}
			else if (levelIndex == 9)
			{
				AudioManagerClass.PlaySound("CompleteSting");
				ScreenManager.AddScreen(new StageCompleteScreen(9, stageTime, totalDeaths), ControllingPlayer);
			}
			else
			{
				LoadNextLevel(false);
			}
		}
		#endregion
		
		#region Draw
		
		/// <summary>
		/// Draws the gameplay screen.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			// The full level render through the shared targets runs only while playing; when
			// paused, the level is drawn through DrawPauseStatic below.
			if (SaveComponent.isPlaying)
			{
				level.Draw(gameTime, ScreenManager.SpriteBatch, myRenderer, alphaTest, metaballTarget, lightBuffer, screenTarget, screenBackTarget, finalTarget, gaussianTarget1, gaussianTarget2);
			}
			
			// Touch mode draws the on-screen controls: the bar, a pressed image over jump, left or
			// right while the player reports touching it, and the pause button.
			if (!SaveComponent.isTiltControl)
			{
				ScreenManager.SpriteBatch.Begin();
				
				// Anchors the bar to the bottom edge: y is 768 minus its height.
				ScreenManager.SpriteBatch.Draw(GlobalAssets.buttonHud, new Vector2(0, 768 - GlobalAssets.buttonHud.Height), Color.White);
				if (level.Player.isTouchingJump)
				{
					ScreenManager.SpriteBatch.Draw(GlobalAssets.jumpButton, new Vector2(895, 653), Color.White);
				}
				
				if (level.Player.isTouchingLeftRect)
				{
					ScreenManager.SpriteBatch.Draw(GlobalAssets.leftButton, new Vector2(114, 653), Color.White);
				}
				
				if (level.Player.isTouchingRightRect)
				{
					ScreenManager.SpriteBatch.Draw(GlobalAssets.rightButton, new Vector2(260, 653), Color.White);
				}
				
				ScreenManager.SpriteBatch.Draw(GlobalAssets.pauseButton, new Vector2(93, 80), Color.White);
				
				ScreenManager.SpriteBatch.End();
			}
			
			if (SaveComponent.isPlaying)
			{
				// While playing, the timer text and the level's other strings are drawn after the
				// HUD.
				level.DrawStrings(ScreenManager.SpriteBatch, gameTime, noGarbageTime);
			}
			
			// Pause layers are drawn in order: the level's paused frame using finalTarget and
			// pauseTarget, then the CRT static, then the pause menu. Each is drawn over the
			// previous one and over the HUD.
			if (!SaveComponent.isPlaying)
			{
				level.DrawPauseStatic(ScreenManager.SpriteBatch, gameTime, noGarbageTime, finalTarget, pauseTarget);
				
				ScreenManager.crtEffect.DrawStatic(ScreenManager.SpriteBatch, true);
				
				pauseScreen.Draw(gameTime, ScreenManager.SpriteBatch);
			}
		}
		#endregion
	}
}
