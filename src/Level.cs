/*
 * Sets up one playable level. The constructor stores the shared screen manager and physics world
 * and resets the level's timers. It then loads the foreground and background tile streams and
 * builds the effects, blend state, blur and physics bodies that the rest of the class reads from
 * these fields. Each kind of hazard, enemy, moving platform and cannon has its own typed list, so
 * a new kind of object needs its own list. Per-level choices are made by comparing levelIndex with
 * literal values: the camera caption, the invisible wall frames and the offsetLevel flag. The
 * order of steps in the constructor matters: the camera start point is read from player after the
 * tile streams are loaded, and the caption width is measured only after camString has been chosen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FarseerPhysics;
using FarseerPhysics.Common.PhysicsLogic;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;

namespace OCD
{
    partial class Level : IDisposable
    {
        // Physical structure of the level.
        public ContentManager content;
        /// <summary>
        /// Foreground tile grid. bgtiles holds a separate background layer, which the constructor
        /// loads from its own stream after the foreground.
        /// </summary>
        private Tile[,] tiles;
        private Tile[,] bgtiles;
        public SimpleExplosion explosion;
        /// <summary>
        /// There is one list per object type and every list starts empty when a Level is created,
        /// so a type that never appears in a level leaves its list empty rather than null.
        /// </summary>
        public List<PipeTile> pipeTiles = new List<PipeTile>();
        public List<HangingChain> hangingChains = new List<HangingChain>();
        public List<CeilingLight> ceilingLights = new List<CeilingLight>();
        public List<Gem> gems = new List<Gem>();
        public List<FallSpike> fallspikes = new List<FallSpike>();
        public List<FallSpikeMed> fallSpikeMeds = new List<FallSpikeMed>();
        public List<FallSpikeLong> fallSpikeLongs = new List<FallSpikeLong>();
        public List<RetractSpike> retractSpikes = new List<RetractSpike>();
        public List<RaycastLaser> raycastLasers = new List<RaycastLaser>();
        public List<Buzzsaw> buzzsaws = new List<Buzzsaw>();
        public List<RotatingBuzzsaw> rotatingBuzzsaws = new List<RotatingBuzzsaw>();
        public List<RotatingBuzzsawLarge> rotatingBuzzsawsLarge = new List<RotatingBuzzsawLarge>();
        public List<VerticalBuzzsaw> verticalBuzzsaws = new List<VerticalBuzzsaw>();
        public List<AdvancingBuzzsaw> advancingBuzzsaws = new List<AdvancingBuzzsaw>();
        public List<AdvancingBuzzsawUp> advancingBuzzsawsUp = new List<AdvancingBuzzsawUp>();
        public List<AdvancingBuzzsawRight> advancingBuzzsawsRight = new List<AdvancingBuzzsawRight>();

        /// <summary>
        /// Ordinary and high bounce blocks share the BounceBlock type, so only the list an entry
        /// sits in tells the two kinds apart.
        /// </summary>
        public List<BounceBlock> bouncingBlocks = new List<BounceBlock>();
        public List<BounceBlock> bouncingHighBlocks = new List<BounceBlock>();
        public List<Enemy> enemies = new List<Enemy>();
        public List<ChaseEnemy> chaseEnemies = new List<ChaseEnemy>();
        public List<WallEnemy> wallEnemies = new List<WallEnemy>();

        List<Spike> spikes = new List<Spike>();
        public List<SpikeRoof> spikesRoof = new List<SpikeRoof>();

        public List<MovableTile> movableTiles = new List<MovableTile>();
        public List<MovableRightTile> movableRightTiles = new List<MovableRightTile>();
        public List<MovableVertical> movableVerticalTiles = new List<MovableVertical>();
        public List<TravelatorLeft> travelatorLeftTiles = new List<TravelatorLeft>();
        /// <summary>
        /// Travelator middle pieces and each end piece are kept in separate lists of the same type,
        /// so one belt in each direction is spread over three lists.
        /// </summary>
        public List<TravelatorLeft> travelatorLeftEndLeftTiles = new List<TravelatorLeft>();
        public List<TravelatorLeft> travelatorLeftEndRightTiles = new List<TravelatorLeft>();
        public List<TravelatorRight> travelatorRightTiles = new List<TravelatorRight>();
        public List<TravelatorRight> travelatorRightEndRightTiles = new List<TravelatorRight>();
        public List<TravelatorRight> travelatorRightEndLeftTiles = new List<TravelatorRight>();

        public List<ReactionBlock> reactionBlocks = new List<ReactionBlock>();
        public List<FallingTile> fallingTiles = new List<FallingTile>();
        public List<FallingTileLarge> fallingTilesLarge = new List<FallingTileLarge>();

        public List<CannonLeft> cannonLefts = new List<CannonLeft>();
        public List<CannonRight> cannonRights = new List<CannonRight>();
        public List<CannonUp> cannonUps = new List<CannonUp>();
        public List<CannonDown> cannonDowns = new List<CannonDown>();
        List<CCTV> cctvs = new List<CCTV>();
        public List<RotatingCannon> rotatingCannons = new List<RotatingCannon>();

        /// <summary>
        /// Plain screen-space rectangles rather than physics bodies, one list for each ramp shape.
        /// </summary>
        List<Rectangle> RampCollisionBoxes = new List<Rectangle>();
        List<Rectangle> LeadInCollisionBoxes = new List<Rectangle>();
        List<Rectangle> LeadOutLeftCollisionBoxes = new List<Rectangle>();
        List<Rectangle> LeadOutRightCollisionBoxes = new List<Rectangle>();

        /// <summary>
        /// The constructor replaces this list with the caller's list by reference, so the level and
        /// its caller then share one list object.
        /// </summary>
        public List<ParticleEffect> oldBloodSplats = new List<ParticleEffect>();
        public ParticleEffect coinBlingEffect;
        public ParticleEffect bloodParticles;
        public ParticleEffect lightSparks;
        public ParticleEffect sparkEffect;
        public ParticleEffect baseSpark;
        public ParticleEffect baseSparkFast;
        public ParticleEffect playerEffect;
        public ParticleEffect jumpEffectLeft;
        public ParticleEffect jumpEffectRight;
        /// <summary>
        /// Four separate counters with no array, so code that handles them must name each one.
        /// </summary>
        public int stump1BloodCount;
        public int stump2BloodCount;
        public int stump3BloodCount;
        public int stump4BloodCount;

        private int screenLeft;
        private int screenRight;
        private int screenTop;
        private int screenBottom;

        private Player player;

        private World world;

        Vector2 start;

        /// <summary>
        /// The fixed seed makes this generator give the same sequence on every run, unlike
        /// deathRandom, pauseRandom and randomCam, which are seeded from the clock.
        /// </summary>
        private Random random = new Random(354668);
        /// <summary>
        /// Created fresh in each constructor call without a seed, so its values differ from one
        /// level instance to the next.
        /// </summary>
        public Random deathRandom;

        //camera element
        public float cameraPositionXAxis;
        public float cameraPositionYAxis;

        private bool reachedExit;

        /// <summary>
        /// All three timers are set again in the constructor, so a new Level starts with deathTimer
        /// at zero, activeBounce at 0.2 s and completedTimer at 2.2 s.
        /// </summary>
        public TimeSpan deathTimer;
        public TimeSpan activeBounce;
        public TimeSpan completedTimer;

        private Color ambientLight;
        private float flashBrightness = 1f;
        private float staticHeight = 250;

        public ScreenManager screenManager;

        /// <summary>
        /// Filled in by the constructor as a multiply blend, so it is only usable after
        /// construction.
        /// </summary>
        BlendState multiplyBlend;

        GaussianBlur gaussianBlur;

        Vector2 camStringWidth;

        public int levelIndex;

        Matrix matrix;
        Vector3 cameraPosition;
        public Matrix cameraTransform;

        #region Static Effects
        /// <summary>
        /// Fifty-five separate glitch floats plus four flicker brightness values hold the state of
        /// the static effect; staticX and staticWidth go with them.
        /// </summary>
        float pauseFlicker;
        float glitch1;
        float glitch2;
        float glitch3;
        float glitch4;
        float glitch5;
        float glitch6;
        float glitch7;
        float glitch8;
        float glitch9;
        float glitch10;
        float glitch11;
        float glitch12;
        float glitch13;
        float glitch14;
        float glitch15;
        float glitch16;
        float glitch17;
        float glitch18;
        float glitch19;
        float glitch20;
        float glitch21;
        float glitch22;
        float glitch23;
        float glitch24;
        float glitch25;
        float glitch26;
        float glitch27;
        float glitch28;
        float glitch29;
        float glitch30;
        float glitch31;
        float glitch32;
        float glitch33;
        float glitch34;
        float glitch35;
        float glitch36;
        float glitch37;
        float glitch38;
        float glitch39;
        float glitch40;
        float glitch41;
        float glitch42;
        float glitch43;
        float glitch44;
        float glitch45;
        float glitch46;
        float glitch47;
        float glitch48;
        float glitch49;
        float glitch50;
        float glitch51;
        float glitch52;
        float glitch53;
        float glitch54;
        float glitch55;
        float flickerBrightness1;
        float flickerBrightness2;
        float flickerBrightness3;
        float flickerBrightness4;
        Random pauseRandom = new Random();
        float staticX;
        float staticWidth;
        #endregion

        #region Camera Shake
        /// <summary>
        /// Shake offsets are drawn from randomCam. camShakeTimer starts at 250 ms and shakeAmount
        /// at 5, and both are public so other code can change them.
        /// </summary>
        float camShakeX;
        float camShakeY;
        Random randomCam = new Random();
        public TimeSpan camShakeTimer = TimeSpan.FromMilliseconds(250);
        public int shakeAmount = 5;
        public bool shakeCam;
        #endregion

        /// <summary>
        /// Public 50 ms span, set once here and not reset by the constructor.
        /// </summary>
        public TimeSpan sleepTime = TimeSpan.FromMilliseconds(50);

        #region Shock Wave            
        /// <summary>
        /// Shock-wave state: shockWaveActive turns it on, shockWaveX and shockWaveY give its
        /// origin, and shockWavelapsed holds elapsed time.
        /// </summary>
        float shockWavelapsed;
        public bool shockWaveActive;
        public float shockWaveX;
        public float shockWaveY;
        #endregion

        StringBuilderMg camString;

        Texture2D gaussianTex;

        /// <summary>
        /// Created only for some level indices and null for every other level. For level 25
        /// wallFrameLeft is a horizontal strip, and for level 34 it is a second right-hand segment.
        /// </summary>
        Body wallFrameRight;
        Body wallFrameLeft;

        float deceasedTextDistance;
        Vector2 deceasedStringSize;

        public bool isExplosion;

        #region Level Source Rectangles
        /// <summary>
        /// Every source rectangle is one 64 by 48 cell of a sprite sheet.
        /// </summary>
        Rectangle Background0 = new Rectangle(0, 0, 64, 48);
        Rectangle Background1 = new Rectangle(64, 0, 64, 48);
        Rectangle Background2 = new Rectangle(0, 48, 64, 48);



        Rectangle BlankTile = new Rectangle(64, 48, 64, 48);
        /// <summary>
        /// Floor0 matches Background0, RampLeft matches Background1 and SawRailCenter matches
        /// RampRight, so which image each one cuts depends only on the texture it is drawn with.
        /// </summary>
        Rectangle Floor0 = new Rectangle(0, 0, 64, 48);
        Rectangle Platform0 = new Rectangle(192, 0, 64, 48);
        Rectangle RampLeft = new Rectangle(64, 0, 64, 48);
        Rectangle RampRight = new Rectangle(128, 0, 64, 48);

        Rectangle RampShallowLeftBottom = new Rectangle(256, 0, 64, 48);
        Rectangle RampShallowLeftTop = new Rectangle(384, 0, 64, 48);
        Rectangle RampShallowRightBottom = new Rectangle(320, 0, 64, 48);
        Rectangle RampShallowRightTop = new Rectangle(448, 0, 64, 48);

        Rectangle SawPin = new Rectangle(0, 144, 64, 48);
        Rectangle SawRailCenter = new Rectangle(128, 0, 64, 48);
        Rectangle SawRailTop = new Rectangle(192, 0, 64, 48);
        Rectangle SawRailBottom = new Rectangle(128, 48, 64, 48);
        Rectangle SawRailCenterHori = new Rectangle(192, 48, 64, 48);
        Rectangle SawRailLeft = new Rectangle(192, 96, 64, 48);
        Rectangle SawRailRight = new Rectangle(128, 96, 64, 48);
        #endregion

        private bool needToSaveAchievements;

        /// <summary>
        /// False unless levelIndex is in the fixed list at the end of the constructor.
        /// </summary>
        bool offsetLevel;

        /// <summary>
        /// Constructs a new level.
        /// </summary>
        /// <param name="fileStream">
        /// A stream containing the tile data.
        /// </param>
        public Level(Stream fileStream, Stream backgroundStream, int levelIndex, ScreenManager screenManager, World world, ParticleEffect coinBlingEffect, ParticleEffect lightSparks, ParticleEffect sparkEffect, ParticleEffect baseSpark, ParticleEffect baseSparkFast, ParticleEffect playerEffect, ParticleEffect jumpEffectLeft, ParticleEffect jumpEffectRight, System.Collections.Generic.List<ParticleEffect> bloodSplats)
        {
            // The world must be assigned before the wall frames and the explosion below are
            // created in it.
            this.screenManager = screenManager;
            this.world = world;

            this.levelIndex = levelIndex;

            deathRandom = new Random();

            // A static flag, so this reset affects all code that reads SaveComponent, not just
            // this instance.
            SaveComponent.reachedExit = false;


            // Create a new content manager to load content used just by this level.
            if (content == null)
                content = new ContentManager(screenManager.Game.Services, "Content");

            isExplosion = false;

            deathTimer = TimeSpan.Zero;
            // These values match the field defaults described above, so every level starts its
            // bounce and completion timers from the same point.
            activeBounce = TimeSpan.FromSeconds(.2);
            completedTimer = TimeSpan.FromSeconds(2.2);

            // Foreground tiles are loaded before the background. The camera start read further
            // down uses player.Position, so player must be set by this loading step; a null player
            // there throws NullReferenceException.
            LoadTiles(fileStream);
            LoadBackground(backgroundStream);

            this.coinBlingEffect = coinBlingEffect;
            this.lightSparks = lightSparks;
            this.sparkEffect = sparkEffect;
            this.baseSpark = baseSpark;
            this.baseSparkFast = baseSparkFast;
            this.playerEffect = playerEffect;
            this.jumpEffectLeft = jumpEffectLeft;
            this.jumpEffectRight = jumpEffectRight;


            // Unlike the other effects, which the caller passes in, the blood effect is built anew
            // for each level.
            bloodParticles = new ParticleEffect();
            // At most 150 particles exist at once (Budget), 5 are released per trigger, and Term
            // set to float.MaxValue keeps each particle alive for as long as a float allows.
            SphereEmitter emitterBlood = new SphereEmitter()
            {
                Name = "Blood",
                Budget = 150,
                Term = float.MaxValue,
                ReleaseQuantity = 5,

                // Emitter runs.
                Enabled = true,
                // Particles are released at a speed between 50 and 300 units a second.
                ReleaseSpeed = new Range(50f, 300f),
                // Particles are released in a single shade of red.
                ReleaseColour = new ColourRange()
                {
                    Red = new Range(0.85f, 0.85f),
                    Green = new Range(0f, 0f),
                    Blue = new Range(0f, 0f)
                },
                // The particles are opaque.
                ReleaseOpacity = new Range(1, 1),
                // The particles are released at a scale between 30 and 50.
                ReleaseScale = new Range(30, 50),
                // The particles are not rotated.
                ReleaseRotation = new RotationRange()
                {
                    Pitch = new Range(0f, 0f),
                    Yaw = new Range(0f, 0f),
                    Roll = new Range(0f, 0f)
                },
                BlendMode = EmitterBlendMode.Subtract,
                Radius = 10,
                Radiate = true,
                Shell = true
            };

            // Add some modifying forces to the emitter, a gravity vector so that the particles are bounced around
            // nicely and some damping to slow the particles, rather than keeping them at a constant speed.
            emitterBlood.Modifiers.Add(new LinearGravityModifier()
            {
                GravityVector = new Vector3(0f, 20f, 0f),
                Strength = 30f
            });
            emitterBlood.Modifiers.Add(new DampingModifier()
            {
                DampingCoefficient = .5f,
            });
            // Only this one emitter is added, so the loop below runs once.
            bloodParticles.Emitters.Add(emitterBlood);
            // Initialise all the emitters.
            foreach (AbstractEmitter e in bloodParticles.Emitters)
            {
                // Texture and the collision and blood flags are matched by emitter name and
                // applied before Initialise, so an emitter with any other name would be added but
                // never initialised here.
                if (e.Name == "Blood")
                {
                    e.ParticleTexture = GlobalAssets.particle007;
                    e.canCollide = true;
                    e.isBlood = true;
                    e.Initialise();
                }
            }
            // The caller's list is kept as it is, with no copy, so splats added through either
            // reference are seen by both.
            this.oldBloodSplats = bloodSplats;

            // Source times destination plus destination times zero leaves source times
            // destination. For example, a source of 0.6 drawn over a destination of 0.5 gives 0.3,
            // so this blend can only darken.
            multiplyBlend = new BlendState();
            multiplyBlend.ColorBlendFunction = BlendFunction.Add;
            multiplyBlend.ColorSourceBlend = Blend.DestinationColor;
            multiplyBlend.ColorDestinationBlend = Blend.Zero;

            // Neutral grey at 60 percent on each colour channel, fully opaque.
            ambientLight = new Color(.6f, .6f, .6f, 1);

            gaussianBlur = new GaussianBlur(content, screenManager.GraphicsDevice);

            // Picks the caption by the last digit of levelIndex for 0 to 69, with -1 sharing cam1
            // with the multiples of ten. For example, index 23 ends in 3 and gets cam4. Any other
            // index matches no branch and leaves camString null.
            if (levelIndex == -1 || levelIndex == 0 || levelIndex == 10 || levelIndex == 20 || levelIndex == 30 || levelIndex == 40 || levelIndex == 50 || levelIndex == 60)
            {
                camString = screenManager.cam1;
            }
            if (levelIndex == 1 || levelIndex == 11 || levelIndex == 21 || levelIndex == 31 || levelIndex == 41 || levelIndex == 51 || levelIndex == 61)
            {
                camString = screenManager.cam2;
            }
            if (levelIndex == 2 || levelIndex == 12 || levelIndex == 22 || levelIndex == 32 || levelIndex == 42 || levelIndex == 52 || levelIndex == 62)
            {
                camString = screenManager.cam3;
            }
            if (levelIndex == 3 || levelIndex == 13 || levelIndex == 23 || levelIndex == 33 || levelIndex == 43 || levelIndex == 53 || levelIndex == 63)
            {
                camString = screenManager.cam4;
            }
            if (levelIndex == 4 || levelIndex == 14 || levelIndex == 24 || levelIndex == 34 || levelIndex == 44 || levelIndex == 54 || levelIndex == 64)
            {
                camString = screenManager.cam5;
            }
            if (levelIndex == 5 || levelIndex == 15 || levelIndex == 25 || levelIndex == 35 || levelIndex == 45 || levelIndex == 55 || levelIndex == 65)
            {
                camString = screenManager.cam6;
            }
            if (levelIndex == 6 || levelIndex == 16 || levelIndex == 26 || levelIndex == 36 || levelIndex == 46 || levelIndex == 56 || levelIndex == 66)
            {
                camString = screenManager.cam7;
            }
            if (levelIndex == 7 || levelIndex == 17 || levelIndex == 27 || levelIndex == 37 || levelIndex == 47 || levelIndex == 57 || levelIndex == 67)
            {
                camString = screenManager.cam8;
            }
            if (levelIndex == 8 || levelIndex == 18 || levelIndex == 28 || levelIndex == 38 || levelIndex == 48 || levelIndex == 58 || levelIndex == 68)
            {
                camString = screenManager.cam9;
            }
            if (levelIndex == 9 || levelIndex == 19 || levelIndex == 29 || levelIndex == 39 || levelIndex == 49 || levelIndex == 59 || levelIndex == 69)
            {
                camString = screenManager.cam10;
            }

            // The width is measured once here, and only when a caption was chosen; otherwise
            // camStringWidth stays at its default zero vector.
            if (camString != null)
            {
                camStringWidth = GlobalAssets.whiteRabbit.MeasureString(camString.StringBuilder);
            }
            //Camera Inits
            cameraPosition = new Vector3(player.Position, 0f);

            //collision boxes
            #region wall frame

            #region level 10
            if (levelIndex == 10)
            {
                // CreateRectangle centres the shape on the body position, so this 64 by 864 pixel
                // wall at (1312, 432) covers x 1280 to 1344 and y 0 to 864. Pixel values go
                // through ToSimUnits because the world works in simulation units.
                wallFrameRight = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(864), 0.1f);
                wallFrameRight.Position = new Vector2(ConvertUnits.ToSimUnits(1408 - 96), ConvertUnits.ToSimUnits(432));
                // Each wall is in Cat4 and collides only with Cat5. Farseer needs both fixtures to
                // accept each other's category, so the walls block only Cat5 fixtures that also
                // accept Cat4.
                wallFrameRight.CollisionCategories = Category.Cat4;
                wallFrameRight.CollidesWith = Category.Cat5;
            } 
            #endregion

            #region level 16 20 30 35 39 40
            else if (levelIndex == 16 || levelIndex == 20 || levelIndex == 30 || levelIndex == 35 || levelIndex == 39 || levelIndex == 40)
            {
                // 672 pixels tall centred at y 360, so the wall spans y 24 to 696.
                wallFrameRight = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(672), 0.1f);
                wallFrameRight.Position = new Vector2(ConvertUnits.ToSimUnits(1312), ConvertUnits.ToSimUnits(360));
                wallFrameRight.CollisionCategories = Category.Cat4;
                wallFrameRight.CollidesWith = Category.Cat5;
            } 
            #endregion

            #region level 17
            else if (levelIndex == 17)
            {
                // 1152 tall centred at 600, so it spans y 24 to 1176.
                wallFrameRight = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(1152), 0.1f);
                wallFrameRight.Position = new Vector2(ConvertUnits.ToSimUnits(1312), ConvertUnits.ToSimUnits(600));
                wallFrameRight.CollisionCategories = Category.Cat4;
                wallFrameRight.CollidesWith = Category.Cat5;
            } 
            #endregion

            #region level 19
            else if (levelIndex == 19)
            {
                wallFrameRight = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(1344), 0.1f);
                // This level has walls on both sides. The right wall, centred 32 pixels further
                // left, covers x 1248 to 1312, and the left wall covers x -32 to 32. Both span y
                // 24 to 1368.
                wallFrameRight.Position = new Vector2(ConvertUnits.ToSimUnits(1312 - 32), ConvertUnits.ToSimUnits(696));
                wallFrameRight.CollisionCategories = Category.Cat4;
                wallFrameRight.CollidesWith = Category.Cat5;

                wallFrameLeft = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(1344), 0.1f);
                wallFrameLeft.Position = new Vector2(ConvertUnits.ToSimUnits(0), ConvertUnits.ToSimUnits(696));
                wallFrameLeft.CollisionCategories = Category.Cat4;
                wallFrameLeft.CollidesWith = Category.Cat5;
            } 
            #endregion

            #region level 22
            else if (levelIndex == 22)
            {
                // 1104 tall centred at 696, so it spans y 144 to 1248 and leaves the top 144
                // pixels open.
                wallFrameRight = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(1104), 0.1f);
                wallFrameRight.Position = new Vector2(ConvertUnits.ToSimUnits(1312), ConvertUnits.ToSimUnits(696));
                wallFrameRight.CollisionCategories = Category.Cat4;
                wallFrameRight.CollidesWith = Category.Cat5;
            } 
            #endregion

            #region level 25
            else if (levelIndex == 25)
            {
                // 2160 tall centred at 1080, so the right wall spans y 0 to 2160.
                wallFrameRight = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(2160), 0.1f);
                wallFrameRight.Position = new Vector2(ConvertUnits.ToSimUnits(1312), ConvertUnits.ToSimUnits(1080));
                wallFrameRight.CollisionCategories = Category.Cat4;
                wallFrameRight.CollidesWith = Category.Cat5;

                // Despite its name, this body is a 1280 by 48 horizontal strip centred at (640,
                // 0), covering x 0 to 1280 and y -24 to 24 along the top edge.
                wallFrameLeft = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(1280), ConvertUnits.ToSimUnits(48), 0.1f);
                wallFrameLeft.Position = new Vector2(ConvertUnits.ToSimUnits(0.5f * 1280), ConvertUnits.ToSimUnits(0));
                wallFrameLeft.CollisionCategories = Category.Cat4;
                wallFrameLeft.CollidesWith = Category.Cat5;
            } 
            #endregion

            #region level 34
            else if (levelIndex == 34)
            {
                // 576 tall centred at 456, so it spans y 168 to 744.
                wallFrameRight = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(576), 0.1f);
                wallFrameRight.Position = new Vector2(ConvertUnits.ToSimUnits(1312), ConvertUnits.ToSimUnits(456));
                wallFrameRight.CollisionCategories = Category.Cat4;
                wallFrameRight.CollidesWith = Category.Cat5;

                // Also placed at x 1312, so it forms a second right-hand segment spanning y 1272
                // to 1992, with an open gap between 744 and 1272.
                wallFrameLeft = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(720), 0.1f);
                wallFrameLeft.Position = new Vector2(ConvertUnits.ToSimUnits(1312), ConvertUnits.ToSimUnits(1632));
                wallFrameLeft.CollisionCategories = Category.Cat4;
                wallFrameLeft.CollidesWith = Category.Cat5;
            } 
            #endregion

            #region level 37
            else if (levelIndex == 37)
            {
                // Same size and position as the levels 16, 20, 30, 35, 39 and 40 branch, kept as
                // its own branch.
                wallFrameRight = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(672), 0.1f);
                wallFrameRight.Position = new Vector2(ConvertUnits.ToSimUnits(1312), ConvertUnits.ToSimUnits(360));
                wallFrameRight.CollisionCategories = Category.Cat4;
                wallFrameRight.CollidesWith = Category.Cat5;
            } 
            #endregion

            #region level 38
            else if (levelIndex == 38)
            {
                // 1248 tall centred at 648, so it spans y 24 to 1272.
                wallFrameRight = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(1248), 0.1f);
                wallFrameRight.Position = new Vector2(ConvertUnits.ToSimUnits(1312), ConvertUnits.ToSimUnits(648));
                wallFrameRight.CollisionCategories = Category.Cat4;
                wallFrameRight.CollidesWith = Category.Cat5;
            } 
            #endregion

            #region level 41
            else if (levelIndex == 41)
            {
                // 1296 tall centred at 672, so it spans y 24 to 1320.
                wallFrameRight = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(1296), 0.1f);
                wallFrameRight.Position = new Vector2(ConvertUnits.ToSimUnits(1312), ConvertUnits.ToSimUnits(672));
                wallFrameRight.CollisionCategories = Category.Cat4;
                wallFrameRight.CollidesWith = Category.Cat5;
            } 
            #endregion

            #region level 43
            else if (levelIndex == 43)
            {
                // 1392 tall centred at 720, so it spans y 24 to 1416.
                wallFrameRight = BodyFactory.CreateRectangle(world, ConvertUnits.ToSimUnits(64), ConvertUnits.ToSimUnits(1392), 0.1f);
                wallFrameRight.Position = new Vector2(ConvertUnits.ToSimUnits(1312), ConvertUnits.ToSimUnits(720));
                wallFrameRight.CollisionCategories = Category.Cat4;
                wallFrameRight.CollidesWith = Category.Cat5;
            } 
            #endregion

            #endregion

            // The explosion acts only on fixtures in Cat5, the same category that the wall frames
            // accept.
            explosion = new SimpleExplosion(world);
            explosion.EnabledOnCategories = Category.Cat5;

            //offset
            if (levelIndex == 10 || levelIndex == 15 || levelIndex == 16 || levelIndex == 17 || levelIndex == 20 || levelIndex == 22 || levelIndex == 25 || levelIndex == 30 || levelIndex == 34 || levelIndex == 35 || levelIndex == 36 || levelIndex == 38 || levelIndex == 39 || levelIndex == 40 || levelIndex == 41 || levelIndex == 43)
            {
                // This list adds levels 15 and 36, which get no wall frame, and leaves out levels
                // 19 and 37, which do have one; the two per-level lists are therefore independent.
                offsetLevel = true;
            }
        }
    }
}
