/*
 * Builds and runs the stage-select screen: a paged set of eight stage panels, a title, back,
 * leaderboard and help buttons, and a spark particle effect. LoadContent creates the
 * PageFlipControl, the shared spark effect and renderer, the button rectangles and one
 * LevelDescriptionPanel per LevelInfo, and UnloadContent disposes what LoadContent created. Each
 * frame HandleInput first checks taps on the panels, which start the current page's stage or open
 * another screen, and then tests the first raw touch against each button to play click sounds and
 * act on release. Update feeds the spark effect, and Draw renders everything into an offscreen
 * target, then draws that target through an RGB split effect. SaveComponent.isLevelSelect is set
 * on construction and cleared before this screen exits or opens the controls or gameplay screens.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using OCD.Controls;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Renderers;
using ProjectMercury.Modifiers;
using Android.Net;
using Android.Gms.Analytics;
using Android.Gms.Games;
using Android.Gms.Common;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content;

namespace OCD
{
    /// <summary>
    /// Screen with a single root control, a PageFlipControl holding the stage panels. The fields
    /// below hold the per-frame touch state of each button, the layout rectangles computed in
    /// LoadContent, and the spark effect that every panel shares.
    /// </summary>
    class LevelSelectScreen : SingleControlScreen
    {

        //The current page you are on
        //====================================================
        public int iCurrent;
        //====================================================
        //The back button
        //====================================================
        Rectangle backPosition;
        //====================================================
        //Leaderboard button
        //====================================================
        Rectangle leaderboardPosition;
        //====================================================
        //Help button
        //====================================================
        Rectangle helpPosition;
        //====================================================
        //The touches and clicks on back button
        //====================================================
        bool touchBack; bool wasTouchingBack; bool clickInBack;
        //====================================================
        //The touches and clicks of leaderboard button
        //====================================================
        bool touchLeaderboard;
        /// <summary>
        /// Holds touchLeaderboard from the previous frame. HandleInput copies it first, so it can
        /// tell a finger entering the button from one leaving it.
        /// </summary>
        bool wasTouchingLeaderboard;
        /// <summary>
        /// Set once the press sound has played for the current hover over the leaderboard button,
        /// so that sound plays only once per entry. It is cleared when the finger leaves the button
        /// or releases it.
        /// </summary>
        bool clickInLeaderboard;
        //====================================================
        //The touches and clicks of help button
        //====================================================
        bool helpTouch;
        /// <summary>
        /// Holds helpTouch from the previous frame, copied at the start of HandleInput.
        /// </summary>
        bool wasTouchingHelp;
        /// <summary>
        /// Keeps the help press sound from repeating while the finger stays on the button.
        /// </summary>
        bool clickInHelp;
        //====================================================
        //Touch
        TouchCollection touchCollection;
        /// <summary>
        /// State of the first touch on the last frame that had any touches. A release counts as a
        /// button press only if this was Pressed or Moved.
        /// </summary>
        TouchLocationState previousTouch;
        //====================================================
        //The transition colour
        public Color TransitionColor;
        //Particle effects for particles
        ParticleEffect baseSpark;
        //The Spritebatch renderer
        public SpriteBatchRenderer myRenderer;
        //====================================================
        //Positions for when screen is touched
        Vector2 backTouchPos;
        /// <summary>
        /// Top-left corners for the pressed-button sprites, each 4 pixels right of and below its
        /// button rectangle. They are set in LoadContent from the finished rectangles.
        /// </summary>
        Vector2 leaderboardTouchPos;
        Vector2 helpTouchPos;
        //====================================================
        //The "Stage Select" title
        Rectangle titleRect;
        /// <summary>
        /// Centre of the title texture, used as the rotation origin so the title turns about its
        /// middle and titleRect's position marks that middle.
        /// </summary>
        Vector2 titleOrigin;
        //====================================================
        //The info that will be displayed on the level desrcripiton panels
        LevelInfo[] LevelInfos = new[] {
            new LevelInfo
            {
                // Field initializers run when the screen object is constructed, so each title and
                // best time is read from GlobalAssets and SaveComponent at that moment and not
                // when a panel is drawn. The array order is the order in which panels are added to
                // the PageFlipControl. HandleInput branches on CurrentPage values 0 to 7, one for
                // each entry here.
                stageNo = 1,
                StageTitle = GlobalAssets.stageTitle1,
                originalStageTime = SaveComponent.stage1ABest,
            },
            new LevelInfo
            {
                stageNo = 2,
                StageTitle = GlobalAssets.stageTitle2,
                originalStageTime = SaveComponent.stage2ABest,
            },
            new LevelInfo
            {
                stageNo = 3,
                StageTitle = GlobalAssets.stageTitle3,
                originalStageTime = SaveComponent.stage3ABest,
            },
            new LevelInfo
            {
                stageNo = 4,
                StageTitle = GlobalAssets.stageTitle4,
                originalStageTime = SaveComponent.stage4ABest,
            },
            new LevelInfo
            {
                stageNo = 5,
                StageTitle = GlobalAssets.stageTitle5,
                originalStageTime = SaveComponent.stage5ABest,
            },
            new LevelInfo
            {
                stageNo = 6,
                StageTitle = GlobalAssets.stageTitle6,
                originalStageTime = SaveComponent.stage6ABest,
            },
            new LevelInfo
            {
                stageNo = 7,
                StageTitle = GlobalAssets.stageTitle7,
                originalStageTime = SaveComponent.stage7ABest,
            },

            new LevelInfo
            {
                stageNo = 8,
                StageTitle = GlobalAssets.stageTitle8,
                originalStageTime = SaveComponent.stage7ABest,
            },
        };

        /// <summary>
        /// Takes the page index, which is kept in iCurrent and passed to the PageFlipControl in
        /// LoadContent. The transition argument is not read.
        /// </summary>
        public LevelSelectScreen(int iCurrent, bool transition)
        {
            // Fades in over half a second and has no off-transition time, so an exit takes effect
            // at once.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
            // Tells other code that stage select is open. The exit, help, controls and gameplay
            // paths in HandleInput set it back to false.
            SaveComponent.isLevelSelect = true;
            this.iCurrent = iCurrent;
        }
        /// <summary>
        /// Must run before Update, Draw or UnloadContent, because they use the renderer, spark
        /// effect, screen target, rectangles and draw positions created here.
        /// </summary>
        public override void LoadContent()
        {
            // HandleInput reads only Tap gestures, to pick a stage. The other enabled types are
            // not examined in this class.
            EnabledGestures = GestureType.DoubleTap | GestureType.FreeDrag | GestureType.Tap | GestureType.Hold;

            ContentManager content = ScreenManager.Game.Content;

            ScreenManager.crtEffect.twitchTime = TimeSpan.FromSeconds(8.0);

            // Created before the loop further down adds the panels as its children, and it
            // receives the page index given to the constructor.
            RootControl = new PageFlipControl(iCurrent);

            // A single renderer, built from the game's graphics device service, is shared with
            // every panel. UnloadContent disposes it.
            this.myRenderer = new SpriteBatchRenderer
            {
                GraphicsDeviceService = (IGraphicsDeviceService)ScreenManager.Game.Services.GetService(typeof(IGraphicsDeviceService))
            };
            myRenderer.LoadContent(content);

            // The three buttons share one row at y 625 and take the size of their textures. Back
            // sits at x 100, help at x 1020, and the leaderboard button is centred on x 640: a
            // 200-pixel-wide texture, for example, gives X = 640 - 100 = 540.
            leaderboardPosition = new Rectangle(640 - GlobalAssets.leaderboardButton.Width / 2, 625, GlobalAssets.leaderboardButton.Width, GlobalAssets.leaderboardButton.Height);
            helpPosition = new Rectangle(1020, 625, GlobalAssets.helpButton.Width, GlobalAssets.helpButton.Height);
            backPosition = new Rectangle(100, 625, GlobalAssets.backButton.Width, GlobalAssets.backButton.Height);

            //Render target that this screen is rendered to
            //and then post processed
            screenTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);

            // One spark effect is built here and passed to every panel, and Update both triggers
            // and advances it. Budget caps the emitter at 32 live particles, each lasting 0.35
            // seconds, with one particle released per trigger, in a speed range of -75 to 75 and
            // drawn with additive blending.
            baseSpark = new ParticleEffect();

            //Baseparticle file with a PointEmitter for Sparks
            PointEmitter baseEmitter = new PointEmitter
            {
                Name = "Sparks",
                ReleaseQuantity = 1,
                Enabled = true,
                Term = 0.35f,
                Budget = 32,
                ReleaseSpeed = new Range(-75, 75),
                ReleaseColour = new ColourRange { Red = new Range(1f, 1f), Green = new Range(0f, 0f), Blue = new Range(0f, 0f) },
                ReleaseOpacity = new Range(0.8f, 0.8f),
                ReleaseScale = new Range(8, 16),
                ReleaseRotation = new RotationRange
                {
                    Pitch = new Range(0, 0),
                    Yaw = new Range(0, 0),
                    Roll = new Range(0, 0)
                },
                BlendMode = EmitterBlendMode.Add,
            };
            //Modifier to interpolate the colour from red to pink
            ColourInterpolator2 basecol = new ColourInterpolator2();
            // Over each particle's life its colour moves from pure red (1, 0, 0) to a pale pink
            // (1, 0.8, 0.8).
            basecol.InitialColour = new Vector3(1, 0, 0);
            basecol.FinalColour = new Vector3(1, 0.8f, 0.8f);
            baseEmitter.Modifiers.Add(basecol);
            //Modifier to interpolate the scale from 30 to 0
            ProjectMercury.Modifiers.ScaleInterpolator2 baseScale = new ProjectMercury.Modifiers.ScaleInterpolator2();
            // The scale interpolator takes each particle from 30 at birth down to 0 at the end of
            // its term, so sparks shrink to nothing.
            baseScale.InitialScale = 30f;
            baseScale.FinalScale = 0f;
            baseEmitter.Modifiers.Add(baseScale);
            //Adds it to the baseparticleEffect file
            baseSpark.Emitters.Add(baseEmitter);

            //Goes through all the effects of the baseparticle file
            foreach (AbstractEmitter emitter in baseSpark.Emitters)
            {
                //When the emitter is one that has been spawned from the menu spawner
                if (emitter.Name == "Sparks")
                {
                    //Resets the texture as new
                    emitter.ParticleTexture = GlobalAssets.particle006;
                    emitter.canCollide = false;
                    emitter.isBlood = false;
                    // The emitter just built is the only one in the effect, so the name check
                    // matches it alone. Initialise runs only after its texture and flags are set.
                    emitter.Initialise();
                }
            }

            //Create a new panel for each level info that is in the LevelInfos list
            foreach (var info in LevelInfos)
            {
                // Each panel gets the content manager, its own LevelInfo, and the shared spark
                // effect and renderer, in the array's order.
                RootControl.AddChild(new LevelDescriptionPanel(content, info, baseSpark, myRenderer));
            }

            backTouchPos = new Vector2(backPosition.X + 4, backPosition.Y + 4);
            leaderboardTouchPos = new Vector2(leaderboardPosition.X + 4, leaderboardPosition.Y + 4);
            helpTouchPos = new Vector2(helpPosition.X + 4, helpPosition.Y + 4);

            // titleRect's X and Y mark the title's centre, because Draw rotates it by -0.05
            // radians around titleOrigin, which is half the texture size. A 400 by 100 texture,
            // for example, gets an origin of (200, 50) and is centred on (640, 93).
            titleRect = new Rectangle(640, 93, GlobalAssets.stageSelect.Width, GlobalAssets.stageSelect.Height);
            titleOrigin = new Vector2(GlobalAssets.stageSelect.Width / 2, GlobalAssets.stageSelect.Height / 2);

            // Called last, once RootControl and all of its panels exist.
            base.LoadContent();
        }

        /// <summary>
        /// Disposes the renderer and render target created in LoadContent, so LoadContent must have
        /// run first, then lets the base class unload.
        /// </summary>
        public override void UnloadContent()
        {
            myRenderer.Dispose();
            screenTarget.Dispose();
            
            base.UnloadContent();
        }
        /// <summary>
        /// While the screen is active, each frame runs three stages in order: the gamepad Back
        /// button, panel taps read from gestures, then the first raw touch tested against the three
        /// buttons. A panel hit returns at once, so on that frame the button checks and
        /// base.HandleInput do not run.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Last frame's touch flags are saved and the current ones cleared before anything
            // else. If the screen is not active or no touch is down, the flags stay false and Draw
            // shows the plain button textures.
            wasTouchingBack = touchBack;
            touchBack = false;

            wasTouchingLeaderboard = touchLeaderboard;
            touchLeaderboard = false;

            wasTouchingHelp = helpTouch;
            helpTouch = false;

            //If the screen is active and ready for input
            if (ScreenState == ScreenState.Active)
            {
                //Detect the gamepad back button
                PlayerIndex playerIndex;
                // The gamepad Back button leaves the screen like the on-screen back button. Like
                // that path, it clears SaveComponent.isLevelSelect here.
                if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
                {
                    //Exit it
                    ExitScreen();
                    SaveComponent.isLevelSelect = false;

                    //Track
                    try
                    {
                        // Every analytics call here sits in a try with an empty catch and checks
                        // the tracker for null first. A missing or failing tracker therefore never
                        // stops the navigation that has already started.
                        if (ScreenManager.helper.tracker != null)
                        {
                            ScreenManager.helper.tracker.SetScreenName("Main Menu");
                            ScreenManager.helper.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                        }
                    }

                    //Ignore if not
                    catch { }
                }

                // For each of the eight LevelInfo entries, every Tap gesture of this frame is
                // tested against that entry's panelRect, and the first hit acts and returns. The
                // action depends on CurrentPage and not on which entry was hit, so a tap on any
                // panel rectangle starts the stage of the page being shown.
                foreach (var level in LevelInfos)
                {
                    foreach (GestureSample sample in input.Gestures)
                    {
                        if (sample.GestureType == GestureType.Tap)
                        {
                            // The gesture position is truncated to whole pixels so it can be
                            // tested with Rectangle.Contains.
                            Point touch = new Point((int)sample.Position.X, (int)sample.Position.Y);
                            if (level.panelRect.Contains(touch))
                            {
                                #region GOTO LEVEL

                                // Page 0 alone checks SaveComponent.firstPlay: a first-time player
                                // gets ControlsScreen(false) instead of the stage, while the help
                                // button passes true.
                                if (PageFlipControl.tracker.CurrentPage == 0)
                                {
                                    AudioManagerClass.ClickInSound();

                                    //If first ever time playing, check the controls first
                                    if (SaveComponent.firstPlay)
                                    {
                                    //Track the controls scren
                                    try
                                    {
                                        if (ScreenManager.helper.tracker != null)
                                        {
                                            ScreenManager.helper.tracker.SetScreenName("Control Screen");
                                            ScreenManager.helper.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                                         }
                                    }

                                    //Ignore if not
                                    catch { }

                                    // The flag is cleared before the controls screen is added on
                                    // top of this one.
                                    SaveComponent.isLevelSelect = false;
                                        ScreenManager.AddScreen(new ControlsScreen(false), ControllingPlayer);
                                    }
                                    else
                                    {
                                        //If not purchased the game,
                                        //take user to the choose screen to choose the
                                        //different methods of continuing
                                        if (!MainActivity.hasPurchased)
                                        {
                                            // Without a purchase, a ChooseScreen is added on top
                                            // with the page index plus one, here 1. This screen is
                                            // not exited, and isLevelSelect stays true.
                                            ScreenManager.AddScreen(new ChooseScreen(1), PlayerIndex.One);
                                        }
                                        //Otherwise, go to the level no matter what level it is
                                        else
                                        {
                                            SaveComponent.isLevelSelect = false;
                                            AudioManagerClass.StopSound("SongMenu");
                                            // With a purchase, the path clears the flag, stops the
                                            // menu song and loads GameplayScreen and
                                            // GetReadyScreen with the same argument, which is -1
                                            // for page 0.
                                            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new GameplayScreen(-1), new GetReadyScreen(-1) });
                                        }
                                    }
                                }
                                // Pages 1 to 4 repeat the purchase check without the first-play
                                // check. ChooseScreen gets 2 to 5, and the argument shared by both
                                // gameplay screens steps by 10 per page: 9, 19, 29 and 39.
                                if (PageFlipControl.tracker.CurrentPage == 1)
                                {
                                    //Same thing as level 1

                                    AudioManagerClass.ClickInSound();
                                    if (!MainActivity.hasPurchased)
                                    {
                                        ScreenManager.AddScreen(new ChooseScreen(2), PlayerIndex.One);
                                    }
                                    else
                                    {
                                        SaveComponent.isLevelSelect = false;
                                        AudioManagerClass.StopSound("SongMenu");
                                        LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new GameplayScreen(9), new GetReadyScreen(9) });
                                    }
                                }
                                if (PageFlipControl.tracker.CurrentPage == 2)
                                {
                                    //Same thing as level 1

                                    AudioManagerClass.ClickInSound();
                                    if (!MainActivity.hasPurchased)
                                    {
                                        ScreenManager.AddScreen(new ChooseScreen(3), PlayerIndex.One);
                                    }
                                    else
                                    {
                                        SaveComponent.isLevelSelect = false;
                                        AudioManagerClass.StopSound("SongMenu");
                                        LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new GameplayScreen(19), new GetReadyScreen(19) });
                                    }
                                }
                                if (PageFlipControl.tracker.CurrentPage == 3)
                                {
                                    //Same thing as level 1

                                    AudioManagerClass.ClickInSound();
                                    if (!MainActivity.hasPurchased)
                                    {
                                        ScreenManager.AddScreen(new ChooseScreen(4), PlayerIndex.One);
                                    }
                                    else
                                    {
                                        SaveComponent.isLevelSelect = false;
                                        AudioManagerClass.StopSound("SongMenu");
                                        LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new GameplayScreen(29), new GetReadyScreen(29) });
                                    }
                                }
                                if (PageFlipControl.tracker.CurrentPage == 4)
                                {
                                    //Same thing as level 1

                                    AudioManagerClass.ClickInSound();
                                    if (!MainActivity.hasPurchased)
                                    {
                                        ScreenManager.AddScreen(new ChooseScreen(5), PlayerIndex.One);
                                    }
                                    else
                                    {
                                        SaveComponent.isLevelSelect = false;
                                        AudioManagerClass.StopSound("SongMenu");
                                        LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new GameplayScreen(39), new GetReadyScreen(39) });

                                    }
                                }
                                //Story which isnt in the game yet
                                if(PageFlipControl.tracker.CurrentPage == 5)
                                {

                                }
                                //COMING SOON LEVELS
                                if (PageFlipControl.tracker.CurrentPage == 6)
                                {

                                }
                                if (PageFlipControl.tracker.CurrentPage == 7)
                                {

                                }
                                // Returning after the first hit stops further entries or gestures
                                // from running the action a second time in the same frame.
                                return;
                                #endregion
                            }
                        }
                    }
                }

                // Only the first touch point drives the buttons, and any other fingers are
                // ignored.
                touchCollection = input.TouchState;

                if (touchCollection.Count != 0)
                {
                    // Go through each point tapped on screen
                    // and compare it to each of the rectangles
                    // for the gameplay screen.
                    // if it contains the point or if the collision rect
                    // contains the point of the reimbursed rect

                    Vector2 touch = Vector2.Transform(touchCollection[0].Position - ScreenManager.InputTranslate, ScreenManager.InputScale);
                    // The raw position, shifted by ScreenManager.InputTranslate and transformed by
                    // ScreenManager.InputScale into the coordinate space of the button rectangles,
                    // is truncated to a Point here.
                    Point touchPoint = new Point((int)touch.X, (int)touch.Y);
                    
                    #region BACK
                    // Hover state for this frame. While it is true, Draw shows the pressed
                    // texture.
                    if (backPosition.Contains(touchPoint))
                    {
                        touchBack = true;
                    }
                    else
                    {
                        touchBack = false;
                    }

                    // Sliding off the button (true last frame, false now) plays the release sound
                    // and re-arms the press sound. Sliding on plays the press sound once, guarded
                    // by clickInBack.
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
                    // A press counts only when the first touch is reported Released inside the
                    // button and the last seen state was Pressed or Moved. For example, press,
                    // drag within the button and lift gives Pressed, Moved, Released and exits the
                    // screen, while lifting after sliding off does nothing.
                    if ((backPosition.Contains(touchPoint) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed) || (backPosition.Contains(touchPoint) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved))
                    {
                        ExitScreen();
                        clickInBack = false;
                        SaveComponent.isLevelSelect = false;

                        //Track the screen
                        try
                        {
                            if (ScreenManager.helper.tracker != null)
                            {
                                ScreenManager.helper.tracker.SetScreenName("Main Menu");
                                ScreenManager.helper.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                            }
                        }

                        //Ignore if not
                        catch { }
                    }
                    #endregion

                    #region LEADERBOARD
                    // The leaderboard button follows the same hover, sound and release rules as
                    // the back button.
                    if (leaderboardPosition.Contains(touchPoint))
                    {
                        touchLeaderboard = true;
                    }
                    else
                    {
                        touchLeaderboard = false;
                    }

                    if (wasTouchingLeaderboard && !touchLeaderboard)
                    {
                        AudioManagerClass.PlaySound("ClickOut");
                        clickInLeaderboard = false;
                    }
                    if (touchLeaderboard && !clickInLeaderboard)
                    {
                        AudioManagerClass.ClickInSound();
                        clickInLeaderboard = true;
                    }
                    if ((leaderboardPosition.Contains(touchPoint) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed) || (leaderboardPosition.Contains(touchPoint) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved))
                    {
                        // On release the device's active network is checked first. If there is
                        // none, or it is not connected, only a short toast is shown and Play
                        // services are not queried.
                        clickInLeaderboard = false;

                        //Get the info of the network
                        NetworkInfo activeConnection = MainActivity.connectivityManager.ActiveNetworkInfo;

                        //If the player does have a network connection
                        if (activeConnection != null && activeConnection.IsConnected)
                        {

                            GoogleApiAvailability googleApiAvailability = GoogleApiAvailability.Instance;
                            // Any result other than ConnectionResult.Success, whether Play
                            // services are missing, disabled or out of date, leads to the install
                            // dialog below.
                            int resultCode = googleApiAvailability.IsGooglePlayServicesAvailable(Game.Activity);

                            //Google play services isnt installed
                            if (resultCode != ConnectionResult.Success)
                            {
                                //Create builder to ask to install services
                                AlertDialog.Builder builder = new AlertDialog.Builder(Game.Activity);
                                //Creates custom view
                                TextView view = new TextView(Game.Activity);
                                view.Text = "Install the app to access Leaderboards";
                                view.Gravity = GravityFlags.Center;
                                view.SetPadding(20, 25, 20, 25);
                                view.TextSize = 16;
                                view.SetTextColor(Android.Graphics.Color.White);
                                // For the buttons set next, GET APP runs OkClicked to open the
                                // store listing, and CANCEL runs the empty CancelClicked.
                                builder.SetView(view);

                                //Sets up buttons
                                builder.SetPositiveButton("GET APP", OkClicked);
                                builder.SetNegativeButton("CANCEL", CancelClicked);

                                //Sets title
                                TextView title = new TextView(Game.Activity);
                                title.Text = "GOOGLE PLAY GAMES REQUIRED!";
                                title.Gravity = GravityFlags.Center;
                                title.SetPadding(20, 20, 20, 20);
                                title.TextSize = 16;
                                title.SetTextColor(Android.Graphics.Color.White);
                                builder.SetCustomTitle(title);
                                //To show
                                builder.Show();
                            }

                            //Google play services installed
                            else
                            {
                                // When signed in, pages 0 to 4 each open their stage leaderboard
                                // and any other page shows SaveComponent.NoLeaderboardPopUp, and
                                // in both cases a leaderboard-view event is then sent to
                                // analytics. When not signed in, a sign-in is started and nothing
                                // else happens for this press.
                                if (ScreenManager.helper.signedIn)
                                {
                                    if(PageFlipControl.tracker.CurrentPage == 0)
                                        ScreenManager.helper.ShowLeaderBoardIntentForLeaderboard("LEADERBOARD_ID_STAGE_1");
                                    else if (PageFlipControl.tracker.CurrentPage == 1)
                                        ScreenManager.helper.ShowLeaderBoardIntentForLeaderboard("LEADERBOARD_ID_STAGE_2");
                                    else if (PageFlipControl.tracker.CurrentPage == 2)
                                        ScreenManager.helper.ShowLeaderBoardIntentForLeaderboard("LEADERBOARD_ID_STAGE_3");
                                    else if (PageFlipControl.tracker.CurrentPage == 3)
                                        ScreenManager.helper.ShowLeaderBoardIntentForLeaderboard("LEADERBOARD_ID_STAGE_4");
                                    else if (PageFlipControl.tracker.CurrentPage == 4)
                                        ScreenManager.helper.ShowLeaderBoardIntentForLeaderboard("LEADERBOARD_ID_STAGE_5");
                                    else
                                        SaveComponent.NoLeaderboardPopUp();


                                    try
                                    {
                                        if (ScreenManager.helper.tracker != null)
                                        {
                                            ScreenManager.helper.tracker.Send(new HitBuilders.EventBuilder()
                                            .SetCategory("EVENT")
                                            .SetAction("VIEWED LEADERBOARDS")
                                            .SetLabel("Viewed Google Play Leaderboards")
                                            .Build());
                                        }
                                    }

                                    //Ignore if not
                                    catch { }
                                }
                                else
                                {
                                    ScreenManager.helper.SignIn();
                                }
                            }
                        }
                        else
                        {
                            Toast.MakeText(Game.Activity, "NO INTERNET:\nCheck your network connection", ToastLength.Short).Show();
                        }
                    }
                    #endregion

                    #region HELP
                    // The help button uses the same hover and release rules. On release it clears
                    // isLevelSelect and adds ControlsScreen(true) on top, without exiting this
                    // screen.
                    if (helpPosition.Contains(touchPoint))
                    {
                        helpTouch = true;
                    }
                    else
                    {
                        helpTouch = false;
                    }

                    if (wasTouchingHelp && !helpTouch)
                    {
                        AudioManagerClass.PlaySound("ClickOut");
                        clickInHelp = false;
                    }
                    if (helpTouch && !clickInHelp)
                    {
                        AudioManagerClass.ClickInSound();
                        clickInHelp = true;
                    }
                    if ((helpPosition.Contains(touchPoint) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed) || (helpPosition.Contains(touchPoint) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved))
                    {
                        clickInHelp = false;
                        SaveComponent.isLevelSelect = false;
                        ScreenManager.AddScreen(new ControlsScreen(true),ControllingPlayer);

                        //Track the screen
                        try
                        {
                            if (ScreenManager.helper.tracker != null)
                            {
                                ScreenManager.helper.tracker.SetScreenName("Control Screen");
                                ScreenManager.helper.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                            }
                        }

                        //Ignore if not
                        catch { }
                    }
                    #endregion

                    // This is saved only on frames that have a touch, so a release is always
                    // compared with the state from the last frame that had one.
                    previousTouch = touchCollection[0].State;
                }
            }
            base.HandleInput(input);
        }
        /// <summary>
        /// A shared no-op handler for the install dialog's CANCEL and the error dialog's OK. An
        /// Android AlertDialog closes by itself when one of these buttons is pressed.
        /// </summary>
        private void CancelClicked(object sender, DialogClickEventArgs e)
        {

        }

        //Go to play store listing for google play games download
        private void OkClicked(object sender, DialogClickEventArgs e)
        {
            // Tries the store app's link to the listing first. If starting that activity throws,
            // it tries the same listing as a web address, and if that throws too it shows an error
            // dialog.
            try
            {
                Intent store = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.google.android.play.games"));
                Game.Activity.StartActivity(store);
            }
            catch
            {
                try
                {
                    Intent store = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.google.android.play.games"));
                    Game.Activity.StartActivity(store);
                }
                catch
                {
                    // The error text is set as the dialog's custom title, with a single OK button
                    // wired to the no-op handler.
                    AlertDialog.Builder builderError = new AlertDialog.Builder(Game.Activity);
                    TextView viewError = new TextView(Game.Activity);
                    viewError.Text = "Ooops, the store page couldn't be opened!";
                    builderError.SetPositiveButton("OK", CancelClicked);
                    viewError.Gravity = GravityFlags.Center;
                    viewError.SetPadding(20, 25, 20, 25);
                    viewError.TextSize = 16;
                    viewError.SetTextColor(Android.Graphics.Color.White);
                    builderError.SetCustomTitle(viewError);
                    builderError.Show();
                }
            }
        }

        /// <summary>
        /// TransitionColor is rebuilt from TransitionAlpha every frame, even when the screen is
        /// covered. Sparks are triggered and advanced only while no other screen covers this one,
        /// so the effect pauses under an overlay.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            //Set the transition colour
            TransitionColor = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha);

            //As long as another screeen is not ontop of this one
            if (!coveredByOtherScreen)
            {

                //Sparks will fly off the power levels of each
                if (SaveComponent.iCurrent == 3 && PageFlipControl.tracker.CurrentPageOffset == 0)
                {
                    //Adds sparks to the left hand side power levels
                    Vector3 origin = new Vector3(PageFlipControl.tracker.CurrentPageOffset + 544, 381, 0.0f);
                    // Sparks are emitted only when SaveComponent.iCurrent is 3 and the page offset
                    // is exactly 0. On each such frame four points are triggered, at x 544 and 736
                    // and y 316 and 381 plus the offset, so with the offset at 0 the first point
                    // is (544, 381).
                    Vector3 origin2 = new Vector3(PageFlipControl.tracker.CurrentPageOffset + 544, 316, 0.0f);
                    baseSpark.Trigger(ref origin);
                    baseSpark.Trigger(ref origin2);
                    //Adds sparks to the right hand side power levels
                    Vector3 origin3 = new Vector3(PageFlipControl.tracker.CurrentPageOffset + 736, 381, 0.0f);
                    Vector3 origin4 = new Vector3(PageFlipControl.tracker.CurrentPageOffset + 736, 316, 0.0f);
                    baseSpark.Trigger(ref origin3);
                    baseSpark.Trigger(ref origin4);

                }
                // The effect advances by the frame's elapsed seconds, about 0.0167 at 60 frames
                // per second, so a 0.35-second spark lives for roughly 21 frames.
                float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
                baseSpark.Update(seconds);

            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        /// <summary>
        /// Offscreen 1280 by 768 target, created in LoadContent and disposed in UnloadContent. Draw
        /// renders the whole screen into it before the post-processing pass.
        /// </summary>
        RenderTarget2D screenTarget;
        /// <summary>
        /// Draws in two passes. The first draws the background, buttons, title and
        /// stageSelectTarget into screenTarget, and the second draws screenTarget into
        /// ScreenManager.renderTarget through GlobalAssets.rgbSplit. TransitionColor tints both
        /// passes, so the fade compounds: every sprite is tinted once when drawn and again when the
        /// target is drawn.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            //Render to teh screen target - all in this render target will have post-processing
            ScreenManager.GraphicsDevice.SetRenderTarget(screenTarget);
            // Cleared to transparent so no pixels from the previous frame remain in the target.
            ScreenManager.GraphicsDevice.Clear(Color.Transparent);

            //Spritebatch begin
            ScreenManager.SpriteBatch.Begin();

            //The background
            ScreenManager.SpriteBatch.Draw(GlobalAssets.background, Global.screenSize, TransitionColor);

            //Back button
            if (touchBack)
            {
                // Pressed sprites are drawn at their native size from a point 4 pixels in, while
                // the normal sprites are stretched to fill their rectangle.
                ScreenManager.SpriteBatch.Draw(GlobalAssets.backButtonTouch, backTouchPos, TransitionColor);
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.backButton, backPosition, TransitionColor);
            }

            //leaderboard button
            if (touchLeaderboard)
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.leaderboardButtonTouch, leaderboardTouchPos, TransitionColor);
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.leaderboardButton, leaderboardPosition, TransitionColor);
            }

            //Help button
            if (helpTouch)
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.helpButtonTouch, helpTouchPos, TransitionColor);
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.helpButton, helpPosition, TransitionColor);
            }

            //Title
            ScreenManager.SpriteBatch.Draw(GlobalAssets.stageSelect, titleRect, null, TransitionColor, -0.05f, titleOrigin, SpriteEffects.None, 0f);

            //Stage Select target
            ScreenManager.SpriteBatch.Draw(stageSelectTarget, Vector2.Zero, TransitionColor);

            //Spritebatch end
            ScreenManager.SpriteBatch.End();

            //Render to the render target - all of the previous info goes through the post-processing effect
            ScreenManager.GraphicsDevice.SetRenderTarget(ScreenManager.renderTarget);
            // The main target is cleared too, before the processed image is drawn into it.
            ScreenManager.GraphicsDevice.Clear(Color.Transparent);

            //Spritebatch begin
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, GlobalAssets.rgbSplit, null);

            // This is the only draw in the rgbSplit pass, so the effect applies to the whole
            // first-pass image as one texture.
            ScreenManager.SpriteBatch.Draw(screenTarget, Vector2.Zero, TransitionColor);

            //Spritebatch end
            ScreenManager.SpriteBatch.End();

            // The base draw runs while ScreenManager.renderTarget is still the active target.
            base.Draw(gameTime);
        }
    }
}
