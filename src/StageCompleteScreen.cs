/*
 * Grades a finished chapter run and plays its results sequence. LoadContent works out the star
 * count, best time, achievements and leaderboard score once, and saves at most once per kind.
 * Update then runs a timeline measured by startTime: the music starts, stars stamp in one by one
 * with particle bursts, shake and sound, and a new-best badge may follow. HandleInput turns the
 * first touch into hover and tap events on the rate, leaderboard and next buttons, and the next
 * and back paths both leave through saveAndExit. Draw reads the flags and scales that Update and
 * HandleInput set, so it decides nothing itself.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;
using Microsoft.Xna.Framework.Media;
using Android.Net;
using Android.Widget;
using Android.App;
using Android.Content;
using Android.Gms.Common;

namespace OCD
{
    /// <summary>
    /// Results screen for a finished chapter. Works on the chapter-end indices 9, 19, 29, 39, 49,
    /// 59 and 69: LoadContent picks the title (the level select's for 59 and 69), awards stars and
    /// records bests for these, and other indices leave stageTitle null. The scene is drawn into a
    /// 1280x768 target, then copied to the main target through the rgbSplit effect with a small
    /// shake offset.
    /// </summary>
    class StageCompleteScreen : GameScreen
    {
        /// <summary>
        /// Set from the chapter index in LoadContent and never reassigned, so it stays null for any
        /// index outside the handled ones.
        /// </summary>
        Texture2D stageTitle;
        string totalDeathString;
        Vector2 deathStringSize, timeStringSize;
        /// <summary>
        /// The run's total time. It is formatted into timeString, graded into stars and compared
        /// against the saved best for the chapter.
        /// </summary>
        public TimeSpan stageTime;
        string timeString;
        Vector2 timeStringPos, deathStringPos, newBestOrigin;
        Rectangle leaderboardPosition, titleRect;
        int levelIndex;
        RenderTarget2D screenTarget;
        /// <summary>
        /// Time since this screen began updating, added to in Update. Every step of the animation
        /// (music, each star, the new-best badge) is keyed to thresholds on this value.
        /// </summary>
        TimeSpan startTime = TimeSpan.FromSeconds(0);
        TouchCollection touchCollection;
        /// <summary>
        /// State of the first touch on the last frame it was processed. A Released touch counts as
        /// a tap only if this was Pressed or Moved, so a release with no matching press in the
        /// tracked history is ignored.
        /// </summary>
        TouchLocationState previousTouch;
        Rectangle nextPosition, ratePosition;
        Vector2 enjoyingGamePos;
        Color TransitionColor, deathStringColor;
        /// <summary>
        /// For each button, the first flag is this frame's hover, the "was" flag is last frame's
        /// hover, and the clickIn flag records that the click-in sound already played. That stops
        /// the sound from repeating while the finger stays on the button.
        /// </summary>
        bool touchLeaderboard, wasTouchingLeaderboard, clickInLeaderboard;
        bool nextTouch, wasTouchingNext, clickInNext;
        bool touchRate, wasTouchingRate, clickInRate;
        int totalDeaths;
        /// <summary>
        /// One-shot guard so the level-complete song is started at most once, after the 1.5 second
        /// delay.
        /// </summary>
        bool playSong;
        /// <summary>
        /// Either the time needed for the next star or an all-stars message. It is left null for
        /// indices that have no star rules.
        /// </summary>
        string nextStarString;
        Vector2 nextStarStringSize, newBestPos;
        Vector2 totalDeathTexPos;
        Vector2 totalTimePos;
        Vector2 nextStarStringPos;
        Vector2 titleOrigin;
        Vector2 resultPos, stageTitlePos;
        /// <summary>
        /// Stays 0 for indices without star rules, and then no star is drawn or animated because
        /// every star step checks this count.
        /// </summary>
        int stageStars;
        Vector2[] starPos;
        /// <summary>
        /// One entry per star, set once that star has landed and its burst fired. The entries gate
        /// the one-time stamp sound and choose the layer the particles are drawn in.
        /// </summary>
        bool[] particleTriggerBool = { false, false, false };
        bool isNewBest;
        Vector2 starOrigin;
        /// <summary>
        /// Burst centres for the three stars. They match starPos, with a zero Z so they can be
        /// passed to Trigger as a 3D position.
        /// </summary>
        Vector3[] blingPosArray = { new Vector3(530, 381, 0), new Vector3(640, 381, 0), new Vector3(750, 381, 0) };
        bool newBestTrigger;
        bool bestSoundTrigger;
        Random random;
        /// <summary>
        /// Pixel offset applied when the composed frame is copied to the main target.
        /// Random.Next(-3, 3) excludes its upper bound, so each axis ranges from -3 to 2.
        /// </summary>
        int screenShakeX, screenShakeY;
        /// <summary>
        /// Stars and the badge start at five times their size and shrink to 1 in Update, which
        /// gives the stamping effect.
        /// </summary>
        float starOneScale = 5;
        float starTwoScale = 5;
        float starThreeScale = 5;
        float newBestScale = 5;
        ParticleEffect starBlingEffect;
        SpriteBatchRenderer particleRenderer;
        Vector2 leaderboardTouchPos, rateTouchPos, nextTouchPos;

        /// <summary>
        /// Only stores the run data and transition times. All content and grading work waits until
        /// LoadContent.
        /// </summary>
        public StageCompleteScreen(int levelIndex, TimeSpan stageTime, int totalDeaths)
        {
            this.totalDeaths = totalDeaths;
            // Fades in over half a second and leaves instantly. TransitionAlpha, used for
            // TransitionColor in Update, follows this fade.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0);
            this.levelIndex = levelIndex;
            this.stageTime = stageTime;
            // Clears the global playing flag as soon as the results screen is created, before any
            // content is loaded.
            SaveComponent.isPlaying = false;
        }

        public override void LoadContent()
        {

            ContentManager content = ScreenManager.Game.Content;

            // Sets the CRT effect's twitch interval while this screen is up.
            ScreenManager.crtEffect.twitchTime = TimeSpan.FromSeconds(8);

            // Centres the badge and star origins so that scaling in Draw grows and shrinks them
            // around their middles, not their top-left corners.
            newBestOrigin = new Vector2(GlobalAssets.newBest.Width / 2, GlobalAssets.newBest.Height / 2);
            starOrigin = new Vector2(GlobalAssets.starAward.Width / 2, GlobalAssets.starAward.Height / 2);
            // All three buttons sit on the same row at y 625. The leaderboard button is centred on
            // x 640, the middle of the 1280-wide layout.
            leaderboardPosition = new Rectangle(640 - (GlobalAssets.leaderboardButton.Width / 2), 625, GlobalAssets.leaderboardButton.Width, GlobalAssets.leaderboardButton.Height);
            nextPosition = new Rectangle(1020, 625, GlobalAssets.nextButton.Width, GlobalAssets.nextButton.Height);
            ratePosition = new Rectangle(100, 625, GlobalAssets.rateButton.Width, GlobalAssets.rateButton.Height);
            // Only the Minutes component is used, so hours are dropped. For example, 2 minutes 5.3
            // seconds gives "02:05.300".
            timeString = stageTime.Minutes.ToString("00") + ":" + stageTime.Seconds.ToString("00") + "." + stageTime.Milliseconds.ToString("000");
            // Measured here and used further down to centre the time horizontally.
            timeStringSize = GlobalAssets.whiteRabbit.MeasureString(timeString);


            //SET UP CONFETTI
            starBlingEffect = new ParticleEffect();

            particleRenderer = new SpriteBatchRenderer();
            // The particle renderer needs the game's graphics device service before its
            // LoadContent further down can run.
            particleRenderer.GraphicsDeviceService = (IGraphicsDeviceService)ScreenManager.Game.Services.GetService(typeof(IGraphicsDeviceService));


            // First we set up our first emitter, the sparks
            CircleEmitter sparks = new CircleEmitter
            {
                Name = "Sparks",
                Budget = 30,
                Term = 0.4f,
                ReleaseQuantity = 30,
                Enabled = true,
                ReleaseSpeed = new Range(100f, 200f),
                ReleaseColour = new ColourRange
                {
                    Red = new Range(0.92f, 0.92f),
                    Green = new Range(0.92f, 0.92f),
                    Blue = new Range(0.4f, 0.4f),
                },
                ReleaseOpacity = new Range(1.0f, 1.0f),
                ReleaseScale = new Range(15f, 25f),
                ReleaseRotation = new RotationRange
                {
                    Pitch = new Range(0f, 0f),
                    Yaw = new Range(0f, 0f),
                    Roll = new Range(0f, 0f),
                },
                BlendMode = EmitterBlendMode.Add,
                Radius = 20,
                Radiate = true,
                Shell = true,
                ConstrainToPlane = true
            };

            // One interpolator instance is added to both emitters, so both fade from half opacity
            // to nothing over their particle lifetime. Changing its values changes both emitters.
            OpacityInterpolator2 opacityInterpolator = new OpacityInterpolator2();
            opacityInterpolator.InitialOpacity = 0.5f;
            opacityInterpolator.FinalOpacity = 0f;

            sparks.Modifiers.Add(opacityInterpolator);

            //*********bling
            CircleEmitter shell = new CircleEmitter
            {
                Name = "Bling",
                Budget = 12,
                Term = 0.4f,
                ReleaseQuantity = 12,
                Enabled = true,
                ReleaseSpeed = new Range(50f, 100f),
                ReleaseColour = new ColourRange
                {
                    Red = new Range(0.95f, 0.95f),
                    Green = new Range(0.95f, 0.95f),
                    Blue = new Range(0.4f, 0.4f),
                },
                ReleaseOpacity = new Range(1.0f, 1.0f),
                ReleaseScale = new Range(64f, 64f),
                ReleaseRotation = new RotationRange
                {
                    Pitch = new Range(0f, 0f),
                    Yaw = new Range(0f, 0f),
                    Roll = new Range(0f, 0f),
                },
                BlendMode = EmitterBlendMode.Add,
                Radius = 35,
                Radiate = true,
                Shell = true,
                ConstrainToPlane = true
            };

            // Bling particles start at scale 35, reach 70 at one tenth of their life, then shrink
            // to 0. This gives a quick swell followed by a fade-out.
            ScaleInterpolator3 blingScale = new ScaleInterpolator3();
            blingScale.InitialScale = 35;
            blingScale.Median = 0.1f;
            blingScale.MedianScale = 70;
            blingScale.FinalScale = 0;

            shell.Modifiers.Add(blingScale);
            shell.Modifiers.Add(opacityInterpolator);


            // Each Trigger on the effect fires both emitters at the same point, with up to 30
            // sparks and 12 bling particles alive at once per emitter budget.
            starBlingEffect.Emitters.Add(sparks);
            starBlingEffect.Emitters.Add(shell);

            // Assign our texture to all emitters, and initialise them all
            foreach (AbstractEmitter emitter in starBlingEffect.Emitters)
            {
                // Every emitter shares one particle texture. The collision and blood flags are
                // switched off, and Initialise runs only after all settings and modifiers are in
                // place.
                emitter.ParticleTexture = GlobalAssets.particle008;
                emitter.canCollide = false;
                emitter.isBlood = false;
                emitter.Initialise();
            }
            //END CONFETTI
            particleRenderer.LoadContent(content);

            // Stops any background music before the results song, unless the player's own music is
            // playing. A play-limit error is ignored. A no-audio-hardware error disables music for
            // the rest of the session, so later music calls are skipped.
            if (!AudioManagerClass.MusicDisabled)
            {
                try
                {
                    if (!MainActivity.isCustomMusicPlaying)
                    {
                        if (AudioManagerClass.bgMusic)
                        {
                            MediaPlayer.Stop();
                        }
                    }
                }
                catch (InstancePlayLimitException)
                {

                }
                catch (NoAudioHardwareException)
                {
                    AudioManagerClass.MusicDisabled = true;
                }
            }
            

            // Fixed at 1280x768 because every position in this screen is laid out in that space,
            // and the rgbSplit pass in Draw copies this target to the main one.
            screenTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);

            // DECIDE WHAT TITLE TO DRAW

            if (levelIndex == 9)
            {
                // Chapter-end index 9 maps to the first chapter's title, 19 to the second and so
                // on up to 69. Any other index leaves the title unset.
                stageTitle = GlobalAssets.stageTitleC1;
            }
            else if (levelIndex == 19)
            {
                stageTitle = GlobalAssets.stageTitleC2;
            }
            else if (levelIndex == 29)
            {
                stageTitle = GlobalAssets.stageTitleC3;
            }
            else if (levelIndex == 39)
            {
                stageTitle = GlobalAssets.stageTitleC4;
            }
            else if (levelIndex == 49)
            {
                stageTitle = GlobalAssets.stageTitleC5;
            }
            else if (levelIndex == 59)
            {
                stageTitle = GlobalAssets.stageTitle6;
            }
            else if (levelIndex == 69)
            {
                stageTitle = GlobalAssets.stageTitle7;
            }

            // END LEVEL TITLE LOGIC


            bool saveAchieve = false;
            // A run with zero deaths unlocks this achievement on any index, but only the first
            // time, because the saved flag is set afterwards.
            if (totalDeaths == 0 && !SaveComponent.ninjaPlus)
            {
                if (ScreenManager.helper.signedIn)
                {
                    // The unlock is sent only when signed in, yet the saved flag below is set
                    // either way, so a signed-out player will not get this unlock sent later from
                    // here.
                    ScreenManager.helper.UnlockAchievement("ACHIEVEMENT_NINJA_PLUS_ID");
                }

                try
                {
                    // Analytics sends are wrapped in a try with an empty catch, so a failing
                    // tracker never interrupts the grading.
                    if (ScreenManager.helper.tracker != null)
                    {
                        ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder()
                            .SetCategory("EVENT")
                            .SetAction("ACHIEVEMENT")
                            .SetLabel("Ninja Plus")
                            .Build());
                    }
                }
                catch { }

                SaveComponent.ninjaPlus = true;
                saveAchieve = true;
            }
            // Star rules for the first chapter. For example, 150 s is more than 120 and at most
            // 170, so it earns 2 stars with a next target of 2:00. Exactly 170 s also earns 2
            // stars, because the first test is strictly greater.
            if (levelIndex == 9)
            {

                //LEVEL SPECIFIC STAR LOGIC
                if (stageTime > TimeSpan.FromSeconds(170))
                {
                    nextStarString = "NEXT STAR: 02:50.000";
                    stageStars = 1;
                }
                else if (stageTime > TimeSpan.FromSeconds(120) && stageTime <= TimeSpan.FromSeconds(170))
                {
                    nextStarString = "NEXT STAR: 02:00.000";
                    stageStars = 2;
                }
                else if (stageTime <= TimeSpan.FromSeconds(120))
                {
                    nextStarString = "ALL STARS ACHIEVED";
                    stageStars = 3;

                    // Three stars in any chapter with this block unlocks the shared achievement
                    // once. The saved flag keeps later chapters from sending it again.
                    if (!SaveComponent.OCDachieve)
                    {
                        if (ScreenManager.helper.signedIn)
                        {
                            ScreenManager.helper.UnlockAchievement("ACHIEVEMENT_OCD_ID");
                        }

                        try
                        {
                            if (ScreenManager.helper.tracker != null)
                            {
                                ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder()
                                    .SetCategory("EVENT")
                                    .SetAction("ACHIEVEMENT")
                                    .SetLabel("OCD")
                                    .Build());
                            }
                        }
                        catch { }


                        SaveComponent.OCDachieve = true;
                        saveAchieve = true;
                    }
                }

                // Strictly less than, so matching the saved best exactly does not count as a new
                // best and does not show the badge.
                if (stageTime < SaveComponent.stage1ABest)
                {
                    SaveComponent.stage1ABest = stageTime;
                    isNewBest = true;
                }

                if (ScreenManager.helper.signedIn)
                {
                    // The time goes in as whole milliseconds on every signed-in completion, not
                    // only on new bests.
                    ScreenManager.helper.SubmitScore("LEADERBOARD_TUTORIAL_ID", (long)stageTime.TotalMilliseconds);
                }
                
                // Finishing this chapter at any time unlocks its completion achievement once,
                // whatever the star count.
                if (!SaveComponent.collectOrDie)
                {
                    if (ScreenManager.helper.signedIn)
                    {
                        ScreenManager.helper.UnlockAchievement("ACHIEVEMENT_COLLECT_OR_DIE_ID");
                    }
                    try
                    {
                        if (ScreenManager.helper.tracker != null)
                        {
                            ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder()
                                .SetCategory("EVENT")
                                .SetAction("ACHIEVEMENT")
                                .SetLabel("Collect or Die")
                                .Build());
                        }
                    }
                    catch { }
                    SaveComponent.collectOrDie = true;
                    saveAchieve = true;
                }
            }
            // Second chapter thresholds are 190 s and 140 s. For example, 139 s is at most 140, so
            // it earns 3 stars and the all-stars message.
            if (levelIndex == 19)
            {
                //LEVEL SPECIFIC STAR LOGIC
                if (stageTime > TimeSpan.FromSeconds(190))
                {
                    nextStarString = "NEXT STAR: 03:10.000";
                    stageStars = 1;
                }
                else if (stageTime > TimeSpan.FromSeconds(140) && stageTime <= TimeSpan.FromSeconds(190))
                {
                    nextStarString = "NEXT STAR: 02:20.000";
                    stageStars = 2;
                }
                else if (stageTime <= TimeSpan.FromSeconds(140))
                {
                    nextStarString = "ALL STARS ACHIEVED";
                    stageStars = 3;

                    if (!SaveComponent.OCDachieve)
                    {
                        if (ScreenManager.helper.signedIn)
                        {
                            ScreenManager.helper.UnlockAchievement("ACHIEVEMENT_OCD_ID");
                        }
                        try
                        {
                            if (ScreenManager.helper.tracker != null)
                            {
                                ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder()
                                    .SetCategory("EVENT")
                                    .SetAction("ACHIEVEMENT")
                                    .SetLabel("OCD")
                                    .Build());
                            }
                        }
                        catch { }

                        SaveComponent.OCDachieve = true;
                        saveAchieve = true;
                    }
                }

                if (stageTime < SaveComponent.stage2ABest)
                {
                    SaveComponent.stage2ABest = stageTime;
                    isNewBest = true;
                }

                if (ScreenManager.helper.signedIn)
                {
                    ScreenManager.helper.SubmitScore("LEADERBOARD_COMMAND_LOSER_ID", (long)stageTime.TotalMilliseconds);
                }

                if (!SaveComponent.sawLoser)
                {
                    if(ScreenManager.helper.signedIn)
                    {
                        ScreenManager.helper.UnlockAchievement("ACHIEVEMENT_SAW_LOSER_ID");
                    }

                    try
                    {
                        if (ScreenManager.helper.tracker != null)
                        {
                            ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder()
                                .SetCategory("EVENT")
                                .SetAction("ACHIEVEMENT")
                                .SetLabel("Saw Loser")
                                .Build());
                        }
                    }
                    catch { }

                    SaveComponent.sawLoser = true;
                    saveAchieve = true;
                }
            }
            // Third chapter thresholds are 220 s and 175 s.
            if (levelIndex == 29)
            {
                //LEVEL SPECIFIC STAR LOGIC
                if (stageTime > TimeSpan.FromSeconds(220))
                {
                    nextStarString = "NEXT STAR: 03:40.000";
                    stageStars = 1;
                }
                else if (stageTime > TimeSpan.FromSeconds(175) && stageTime <= TimeSpan.FromSeconds(220))
                {
                    nextStarString = "NEXT STAR: 02:55.000";
                    stageStars = 2;
                }
                else if (stageTime <= TimeSpan.FromSeconds(175))
                {
                    nextStarString = "ALL STARS ACHIEVED";
                    stageStars = 3;

                    if (!SaveComponent.OCDachieve)
                    {
                        if (ScreenManager.helper.signedIn)
                        {
                            ScreenManager.helper.UnlockAchievement("ACHIEVEMENT_OCD_ID");
                        }
                        try
                        {
                            if (ScreenManager.helper.tracker != null)
                            {
                                ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder()
                                    .SetCategory("EVENT")
                                    .SetAction("ACHIEVEMENT")
                                    .SetLabel("OCD")
                                    .Build());
                            }
                        }
                        catch { }

                        SaveComponent.OCDachieve = true;
                        saveAchieve = true;
                    }
                }

                // Each chapter has its own saved best field, and this chapter compares and writes
                // only the third one.
                if (stageTime < SaveComponent.stage3ABest)
                {
                    SaveComponent.stage3ABest = stageTime;
                    isNewBest = true;
                }
                
                if (ScreenManager.helper.signedIn)
                {
                    ScreenManager.helper.SubmitScore("LEADERBOARD_THWOMPER_DASH_ID", (long)stageTime.TotalMilliseconds);
                }

                if (!SaveComponent.thwomperStomper)
                {
                    if (ScreenManager.helper.signedIn)
                    {
                        ScreenManager.helper.UnlockAchievement("ACHIEVEMENT_THWOMPER_STOMPER_ID");
                    }

                    try
                    {
                        if (ScreenManager.helper.tracker != null)
                        {
                            ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder()
                                .SetCategory("EVENT")
                                .SetAction("ACHIEVEMENT")
                                .SetLabel("Thwomper Stomper")
                                .Build());
                        }
                    }
                    catch { }

                    SaveComponent.thwomperStomper = true;
                    saveAchieve = true;
                }

            }
            // Fourth chapter thresholds are 295 s and 230 s. For example, 300 s is above 295, so
            // it earns one star with a next target of 4:55.
            if (levelIndex == 39)
            {
                //LEVEL SPECIFIC STAR LOGIC
                if (stageTime > TimeSpan.FromSeconds(295))
                {
                    nextStarString = "NEXT STAR: 04:55.000";
                    stageStars = 1;
                }
                else if (stageTime > TimeSpan.FromSeconds(230) && stageTime <= TimeSpan.FromSeconds(295))
                {
                    nextStarString = "NEXT STAR: 03:50.000";
                    stageStars = 2;
                }
                else if (stageTime <= TimeSpan.FromSeconds(230))
                {
                    nextStarString = "ALL STARS ACHIEVED";
                    stageStars = 3;

                    if (!SaveComponent.OCDachieve)
                    {
                        if (ScreenManager.helper.signedIn)
                        {
                            ScreenManager.helper.UnlockAchievement("ACHIEVEMENT_OCD_ID");
                        }
                        try
                        {
                            if (ScreenManager.helper.tracker != null)
                            {
                                ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder()
                                    .SetCategory("EVENT")
                                    .SetAction("ACHIEVEMENT")
                                    .SetLabel("OCD")
                                    .Build());
                            }
                        }
                        catch { }


                        SaveComponent.OCDachieve = true;
                        saveAchieve = true;
                    }
                }

                if (stageTime < SaveComponent.stage4ABest)
                {
                    SaveComponent.stage4ABest = stageTime;
                    isNewBest = true;
                }

                if (ScreenManager.helper.signedIn)
                {
                    ScreenManager.helper.SubmitScore("LEADERBOARD_ESCAPISM_ID", (long)stageTime.TotalMilliseconds);
                }

                if (!SaveComponent.readBetweenLasers)
                {
                    if (ScreenManager.helper.signedIn)
                    {
                        ScreenManager.helper.UnlockAchievement("ACHIEVEMENT_READ_BETWEEN_THE_LASERS_ID");
                    }

                    try
                    {
                        if (ScreenManager.helper.tracker != null)
                        {
                            ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder()
                                .SetCategory("EVENT")
                                .SetAction("ACHIEVEMENT")
                                .SetLabel("Read Between The Lasers")
                                .Build());
                        }
                    }
                    catch { }

                    SaveComponent.readBetweenLasers = true;
                    saveAchieve = true;
                }
            }
            // Fifth chapter thresholds are 360 s and 300 s. This chapter has no three-star
            // achievement branch, and its leaderboard score is sent after the completion
            // achievement.
            if (levelIndex == 49)
            {
                //LEVEL SPECIFIC STAR LOGIC
                if (stageTime > TimeSpan.FromSeconds(360))
                {
                    nextStarString = "NEXT STAR: 06:00.000";
                    stageStars = 1;
                }
                else if (stageTime > TimeSpan.FromSeconds(300) && stageTime <= TimeSpan.FromSeconds(360))
                {
                    nextStarString = "NEXT STAR: 05:00.000";
                    stageStars = 2;
                }
                else if (stageTime <= TimeSpan.FromSeconds(300))
                {
                    nextStarString = "ALL STARS ACHIEVED";
                    stageStars = 3;
                }

                if (stageTime < SaveComponent.stage5ABest)
                {
                    SaveComponent.stage5ABest = stageTime;
                    isNewBest = true;
                }

                if (!SaveComponent.lookBeforeLeap)
                {
                    if (ScreenManager.helper.signedIn)
                    {
                        ScreenManager.helper.UnlockAchievement("ACHIEVEMENT_LOOK_BEFORE_YOU_LEAP_ID");
                    }

                    try
                    {
                        if (ScreenManager.helper.tracker != null)
                        {
                            ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder()
                                .SetCategory("EVENT")
                                .SetAction("ACHIEVEMENT")
                                .SetLabel("Look Before You Leap")
                                .Build());
                        }
                    }
                    catch { }

                    SaveComponent.lookBeforeLeap = true;
                    saveAchieve = true;
                }

                if (ScreenManager.helper.signedIn)
                {
                    ScreenManager.helper.SubmitScore("LEADERBOARD_MOON_BOUND_ID", (long)stageTime.TotalMilliseconds);
                }
            }

            // The last two chapter indices use the same 45 s and 30 s thresholds. They only grade
            // and track a best time, with no achievement unlock and no leaderboard submission.
            if (levelIndex == 59)
            {
                //LEVEL SPECIFIC STAR LOGIC
                if (stageTime > TimeSpan.FromSeconds(45))
                {
                    nextStarString = "NEXT STAR: 00:45.000";
                    stageStars = 1;
                }
                else if (stageTime > TimeSpan.FromSeconds(30) && stageTime <= TimeSpan.FromSeconds(45))
                {
                    nextStarString = "NEXT STAR: 00:30.000";
                    stageStars = 2;
                }
                else if (stageTime <= TimeSpan.FromSeconds(30))
                {
                    nextStarString = "ALL STARS ACHIEVED";
                    stageStars = 3;
                }

                if (stageTime < SaveComponent.stage6ABest)
                {
                    SaveComponent.stage6ABest = stageTime;
                    isNewBest = true;
                }
            }

            if (levelIndex == 69)
            {

                //LEVEL SPECIFIC STAR LOGIC
                if (stageTime > TimeSpan.FromSeconds(45))
                {
                    nextStarString = "NEXT STAR: 00:45.000";
                    stageStars = 1;
                }
                else if (stageTime > TimeSpan.FromSeconds(30) && stageTime <= TimeSpan.FromSeconds(45))
                {
                    nextStarString = "NEXT STAR: 00:30.000";
                    stageStars = 2;
                }
                else if (stageTime <= TimeSpan.FromSeconds(30))
                {
                    nextStarString = "ALL STARS ACHIEVED";
                    stageStars = 3;
                }

                if (stageTime < SaveComponent.stage7ABest)
                {
                    SaveComponent.stage7ABest = stageTime;
                    isNewBest = true;
                }
            }

            // Saved best times are written once, after all chapter branches have run, and only if
            // a new best was set.
            if (isNewBest)
            {
                SaveComponent.SaveStageTimes();
            }

            // All achievement flags changed above are persisted in one save call.
            if (saveAchieve)
            {
                SaveComponent.SaveAchievements();
                saveAchieve = false;
            }

            // The death count is measured with the font it is drawn in so that it can be centred
            // under its label.
            totalDeathString = totalDeaths.ToString();
            deathStringSize = GlobalAssets.alligators.MeasureString(totalDeathString);
            // For indices without star rules this string is null when measured.
            nextStarStringSize = GlobalAssets.whiteRabbitSmall.MeasureString(nextStarString);

            random = new Random();
            // The three stars are 110 px apart on one row around the 640 centre line.
            starPos = new Vector2[3] { new Vector2(530, 381), new Vector2(640, 381), new Vector2(750, 381) };
            newBestPos = new Vector2(825, 516);

            // Centres the count under the deaths label. If the label were 200 px wide and the text
            // 30 px, x = 123 + 100 - 15 = 208.
            deathStringPos = new Vector2(123 + (GlobalAssets.totalDeathsTex.Width / 2) - (deathStringSize.X / 2), 635);
            deathStringColor = new Color(178, 45, 45);
            totalDeathTexPos = new Vector2(110, 592);
            enjoyingGamePos = new Vector2(100, 510);
            // The touched button sprites are drawn 4 px right and down from the normal position,
            // which makes the button look pressed.
            rateTouchPos = new Vector2(ratePosition.X + 4, ratePosition.Y + 4);
            nextTouchPos = new Vector2(nextPosition.X + 4, nextPosition.Y + 4);
            leaderboardTouchPos = new Vector2(leaderboardPosition.X + 4, leaderboardPosition.Y + 4);
            // The rectangle's X and Y act as the title's centre, because Draw uses titleOrigin
            // (half the texture size) as the rotation origin.
            titleRect = new Rectangle(640, 93, GlobalAssets.completeTitle.Width, GlobalAssets.completeTitle.Height);
            resultPos = new Vector2(640 - (GlobalAssets.resultsBox.Width / 2), 384 - (GlobalAssets.resultsBox.Height / 2));
            // Centres the chapter title 2 px right of the middle line at y 216. This reads
            // stageTitle's width, which is set only for the handled indices.
            stageTitlePos = new Vector2((640 + 2) - (stageTitle.Width / 2), 216);
            totalTimePos = new Vector2(640 - (GlobalAssets.totalTime.Width / 2), 474);
            // Horizontally centres the time using the width measured earlier.
            timeStringPos = new Vector2(640 - timeStringSize.X / 2, 502);
            nextStarStringPos = new Vector2(640 - nextStarStringSize.X / 2, 566);
            titleOrigin = new Vector2(GlobalAssets.completeTitle.Width / 2, GlobalAssets.completeTitle.Height / 2);

            // Records a screen view for the results screen. Any tracker failure is swallowed.
            try
            {
                if (ScreenManager.helper.tracker != null)
                {
                    ScreenManager.helper.tracker.SetScreenName("Complete Screen");

                    ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder()
                                    .Build());
                }
            }
            catch { }
        }

        /// <summary>
        /// Shared exit path for the next button and the back button. It silences audio, may show an
        /// interstitial ad and then loads the menu with the chapter's level select above it.
        /// </summary>
        private void saveAndExit()
        {
            // Sound effects are stopped first. The music stop then uses the same guards and error
            // handling as in LoadContent.
            AudioManagerClass.StopSounds();
            if (!AudioManagerClass.MusicDisabled)
            {
                try
                {
                    if (!MainActivity.isCustomMusicPlaying)
                    {
                        if (AudioManagerClass.bgMusic)
                        {
                            MediaPlayer.Stop();
                        }
                    }
                }
                catch (InstancePlayLimitException)
                {

                }
                catch (NoAudioHardwareException)
                {
                    AudioManagerClass.MusicDisabled = true;
                }
            }
            
            // Shows an interstitial ad on exit unless the player has bought the ad-free purchase.
            if (!MainActivity.hasPurchased)
            {
                Com.Appodeal.Ads.Appodeal.Show(MainActivity.adActivity, Com.Appodeal.Ads.Appodeal.Interstitial);
            }
            // Index 9 returns to level select page 1, 19 to page 2, and so on, which works out to
            // (levelIndex + 1) / 10. Any other index loads no screen here.
            if (levelIndex == 9)
            {
                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new MainMenuScreen(), new LevelSelectScreen(1, true) });
            }
            if (levelIndex == 19)
            {
                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new MainMenuScreen(), new LevelSelectScreen(2, true) });
            }
            if (levelIndex == 29)
            {
                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new MainMenuScreen(), new LevelSelectScreen(3, true) });
            }
            if (levelIndex == 39)
            {
                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new MainMenuScreen(), new LevelSelectScreen(4, true) });
            }
            if (levelIndex == 49)
            {
                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new MainMenuScreen(), new LevelSelectScreen(5, true) });
            }
            if (levelIndex == 59)
            {
                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new MainMenuScreen(), new LevelSelectScreen(6, true) });
            }
            if (levelIndex == 69)
            {
                LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new MainMenuScreen(), new LevelSelectScreen(7, true) });
            }
        }

        /// <summary>
        /// Back is checked first. Touch is then handled for three buttons, each with the same
        /// hover-and-release logic, and base input handling runs last.
        /// </summary>
        public override void HandleInput(InputState input)
        {

              PlayerIndex playerIndex;

              // Back leaves exactly like the next button, including the analytics screen view for
              // the level select.
              if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
              {
                  saveAndExit();
                  SaveComponent.isPlaying = false;

                try
                {
                    if (ScreenManager.helper.tracker != null)
                    {
                        ScreenManager.helper.tracker.SetScreenName("Stage Select");

                        ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder()
                                        .Build());
                    }
                }
                catch { }

            }

            // Last frame's hover is saved and the current flag cleared before input is read. If
            // there is no touch, or the screen is inactive, every button shows unpressed this
            // frame.
            wasTouchingRate = touchRate;
            touchRate = false;

            wasTouchingLeaderboard = touchLeaderboard;
            touchLeaderboard = false;

            wasTouchingNext = nextTouch;
            nextTouch = false;

            touchCollection = input.TouchState;

                // Only the first touch point is used, and only while the screen is fully active,
                // so touches during the fade-in are ignored.
                if (ScreenState == ScreenState.Active && touchCollection.Count != 0)
                {
                    // Converts the raw touch from device pixels into the 1280x768 layout space by
                    // removing the screen offset and applying the input scale, so the button
                    // rectangles can be tested directly.
                    Vector2 touchPosition = Vector2.Transform((touchCollection[0].Position - ScreenManager.InputTranslate),
                                                ScreenManager.InputScale);
                    Point p = new Point((int)touchPosition.X, (int)touchPosition.Y);

                    // The rate button is only live until the player has rated. Afterwards the same
                    // area shows the death count instead.
                    if (!SaveComponent.isRated)
                    {
                        if (ratePosition.Contains(p))
                        {
                            touchRate = true;
                        }
                        else
                        {
                            touchRate = false;
                        }

                        // Leaving the button plays the click-out sound and re-arms the click-in
                        // sound for the next time the finger enters.
                        if (wasTouchingRate && !touchRate)
                        {
                            AudioManagerClass.PlaySound("ClickOut");
                            clickInRate = false;
                        }
                        //Play sound only on Click in
                        if (touchRate && !clickInRate)
                        {
                            // The clickIn flag means the click-in sound plays once per entry, not
                            // on every frame the finger stays on the button.
                            AudioManagerClass.ClickInSound();
                            clickInRate = true;
                        }

                        // A tap is a release inside the button after the previous frame was
                        // Pressed or Moved. Sliding onto the button and lifting there also counts.
                        if (ratePosition.Contains(p) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed || ratePosition.Contains(p) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved)
                        {
                            clickInRate = false;
                            // Opens the rating flow. SaveComponent.isRated is not changed here.
                            ScreenManager.RateGame();
                        try
                        {
                            if (ScreenManager.helper.tracker != null)
                            {
                                ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder()
                                    .SetCategory("EVENT")
                                    .SetAction("CLICKED RATE")
                                    .SetLabel("Clicked Rate Button")
                                    .Build());
                            }
                        }
                        catch { }
                    }
                    }

                    // Hover for the leaderboard button works the same way as the rate button, but
                    // it is always active.
                    if (leaderboardPosition.Contains(p))
                    {
                        touchLeaderboard = true;
                    }
                    else
                    {
                        touchLeaderboard = false;
                    }

                    //Play sound when no longer being touched
                    if (wasTouchingLeaderboard && !touchLeaderboard)
                    {
                        AudioManagerClass.PlaySound("ClickOut");
                        clickInLeaderboard = false;
                    }
                    //Play sound only on Click in
                    if (touchLeaderboard && !clickInLeaderboard)
                    {
                        AudioManagerClass.ClickInSound();
                        clickInLeaderboard = true;
                    }

                    // Tapping the leaderboard checks network access first, then whether Play
                    // services are available, then sign-in, and shows a message if any of these is
                    // missing.
                    if (leaderboardPosition.Contains(p) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed || leaderboardPosition.Contains(p) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved)
                    {
                        clickInLeaderboard = false;
                        // With no active network or no connection, the no-internet toast is shown
                        // instead of any leaderboard action.
                        Android.Net.NetworkInfo activeConnection = MainActivity.connectivityManager.ActiveNetworkInfo;
                        if ((activeConnection != null) && activeConnection.IsConnected)
                        {
                            var gpa = GoogleApiAvailability.Instance;
                            // Any result other than Success for Play services availability leads
                            // to the install prompt instead of the leaderboard.
                            int code = gpa.IsGooglePlayServicesAvailable(Microsoft.Xna.Framework.Game.Activity);

                            if (code != ConnectionResult.Success)
                            {
                                // Builds the install prompt with centred white text views for the
                                // body and the title. GET APP goes to OkClicked and CANCEL to an
                                // empty handler.
                                Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(Microsoft.Xna.Framework.Game.Activity);
                                TextView view = new TextView(Microsoft.Xna.Framework.Game.Activity);
                                view.Text = "Install the app to access Leaderboards";
                                view.Gravity = Android.Views.GravityFlags.Center;
                                view.SetPadding(20, 25, 20, 25);
                                view.TextSize = 16;
                                view.SetTextColor(Android.Graphics.Color.White);
                                dialog.SetView(view);
                                dialog.SetPositiveButton("GET APP", OkClicked);
                                dialog.SetNegativeButton("CANCEL", CancelClicked);
                                TextView title = new TextView(Microsoft.Xna.Framework.Game.Activity);
                                title.Text = "GOOGLE PLAY GAMES REQUIRED!";
                                title.Gravity = Android.Views.GravityFlags.Center;                          
                                title.SetPadding(20, 20, 20, 20);                          
                                title.TextSize = 16;
                                title.SetTextColor(Android.Graphics.Color.White);

                                dialog.SetCustomTitle(title);
                                dialog.Show();
                            }
                            else
                            {
                                // If signed in, the leaderboard for the first five chapters opens.
                                // Otherwise sign-in is started and the tap shows nothing else.
                                if (ScreenManager.helper.signedIn)
                                {
                                    if (levelIndex == 9)
                                    {
                                        ScreenManager.helper.ShowLeaderBoardIntentForLeaderboard("LEADERBOARD_TUTORIAL_ID");
                                    }
                                    else if (levelIndex == 19)
                                    {
                                        ScreenManager.helper.ShowLeaderBoardIntentForLeaderboard("LEADERBOARD_COMMAND_LOSER_ID");
                                    }
                                    else if (levelIndex == 29)
                                    {
                                        ScreenManager.helper.ShowLeaderBoardIntentForLeaderboard("LEADERBOARD_THWOMPER_DASH_ID");
                                    }
                                    else if (levelIndex == 39)
                                    {
                                        ScreenManager.helper.ShowLeaderBoardIntentForLeaderboard("LEADERBOARD_ESCAPISM_ID");
                                    }
                                    else if (levelIndex == 49)
                                    {
                                        ScreenManager.helper.ShowLeaderBoardIntentForLeaderboard("LEADERBOARD_MOON_BOUND_ID");
                                    }
                                    else
                                    {
                                        // Indices without a leaderboard, including the last two
                                        // chapters, show the no-leaderboard popup instead.
                                        SaveComponent.NoLeaderboardPopUp();
                                    }

                                // The viewed-leaderboards event is sent for every signed-in tap,
                                // including taps that only showed the no-leaderboard popup.
                                try
                                {
                                    if (ScreenManager.helper.tracker != null)
                                    {
                                        ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.EventBuilder()
                                                .SetCategory("EVENT")
                                                .SetAction("VIEWED LEADERBOARDS")
                                                .SetLabel("Viewed Google Play Leaderboards")
                                                .Build());
                                    }
                                }
                                catch { }
                            }
                            else
                            {
                                // Starting sign-in does not open the leaderboard afterwards, so
                                // the player must tap again.
                                ScreenManager.helper.SignIn();
                            }
                        }
                        }
                        else
                        {
                            // A short toast, so the screen stays in place and can be tapped again.
                            Toast.MakeText(Microsoft.Xna.Framework.Game.Activity, "NO INTERNET:\nCheck your network connection", ToastLength.Short).Show();
                        }
                    }


                    // Hover and sound handling for the next button, the same as the other two.
                    if (nextPosition.Contains(p))
                    {
                        nextTouch = true;
                    }
                    else
                    {
                        nextTouch = false;
                    }

                    //Play sound when no longer being touched
                    if (wasTouchingNext && !nextTouch)
                    {
                        AudioManagerClass.PlaySound("ClickOut");
                        clickInNext = false;
                    }
                    //Play sound only on Click in
                    if (nextTouch && !clickInNext)
                    {
                        AudioManagerClass.ClickInSound();
                        clickInNext = true;
                    }

                    // A completed tap on next leaves through the same path as the back button.
                    if (nextPosition.Contains(p) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed || nextPosition.Contains(p) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved)
                    {
                        //switch screens back to the level select
                        saveAndExit();
                        clickInNext = false;
                        SaveComponent.isPlaying = false;

                        try
                        {
                            if (ScreenManager.helper.tracker != null)
                            {
                                ScreenManager.helper.tracker.SetScreenName("Stage Select");

                                ScreenManager.helper.tracker.Send(new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder()
                                                .Build());
                            }
                        }
                        catch { }
                    }
                    // Updated only on frames where a touch was processed, so a new press is
                    // compared against the state from the last handled frame.
                    previousTouch = touchCollection[0].State;
                }
            // Base input handling runs after this screen has used the touch data.
            base.HandleInput(input);
        }
        /// <summary>
        /// Handler for the CANCEL button and the OK of the error dialog. Closing the dialog is
        /// enough, so it does nothing.
        /// </summary>
        private void CancelClicked(object sender, DialogClickEventArgs e)
        {
            //do nothing
        }

        /// <summary>
        /// Tries to open the Play Games store page with the store app link first, then with the web
        /// link, and shows an error dialog only if both attempts throw.
        /// </summary>
        private void OkClicked(object sender, DialogClickEventArgs e)
        {
            try
            {
                // The store app link fails on devices without the store app. The catch then falls
                // back to the web address.
                var uri = Android.Net.Uri.Parse("market://details?id=com.google.android.play.games");
                var intent = new Android.Content.Intent(Intent.ActionView, uri);
                Microsoft.Xna.Framework.Game.Activity.StartActivity(intent);
            }
            catch
            {
                try
                {
                    var uri = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.google.android.play.games");
                    var intent = new Android.Content.Intent(Intent.ActionView, uri);
                    Microsoft.Xna.Framework.Game.Activity.StartActivity(intent);
                }
                catch
                {
                    // The message is set as the custom title, and the OK button reuses the empty
                    // cancel handler to close the dialog.
                    Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(Microsoft.Xna.Framework.Game.Activity);
                    TextView view = new TextView(Microsoft.Xna.Framework.Game.Activity);
                    view.Text = "Ooops, the store page couldn't be opened!";
                    dialog.SetPositiveButton("OK", CancelClicked);
                    view.Gravity = Android.Views.GravityFlags.Center;
                    view.SetPadding(20, 25, 20, 25);
                    view.TextSize = 16;
                    view.SetTextColor(Android.Graphics.Color.White);
                    dialog.SetCustomTitle(view);
                    dialog.Show();
                }
            }
        }

        /// <summary>
        /// Frees the render target and particle renderer created in LoadContent. The shared global
        /// assets are not touched.
        /// </summary>
        public override void UnloadContent()
        {
            screenTarget.Dispose();
            particleRenderer.Dispose();
            base.UnloadContent();
        }

        /// <summary>
        /// Base Update runs first so TransitionAlpha is current. The timeline below is then checked
        /// against startTime before this frame's time is added for the music step, and after it for
        /// the stars.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // A grey tint that follows the fade, so all fading elements brighten together during
            // the transition.
            TransitionColor = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha);
            // The results song starts once, just after 1.5 s, when music is enabled and the
            // player's own music is not playing.
            if (!playSong)
            {
                if (startTime > TimeSpan.FromSeconds(1.5f))
                {
                    if (!AudioManagerClass.MusicDisabled)
                    {
                        try
                        {
                            if (!MainActivity.isCustomMusicPlaying)
                            {
                                if (AudioManagerClass.bgMusic)
                                {
                                    MediaPlayer.Play(AudioManagerClass.levelCompleteSong);
                                    MediaPlayer.IsRepeating = true;

                                }
                            }
                        }
                        catch (InstancePlayLimitException)
                        {

                        }
                        catch (NoAudioHardwareException)
                        {
                            AudioManagerClass.MusicDisabled = true;
                        }
                    }
                    
                    // Set even when music is disabled or nothing played, so this block never runs
                    // again.
                    playSong = true;
                }
            }

            // Added after the music check, so on the first frame that check still sees 0.
            startTime += gameTime.ElapsedGameTime;

            // Star 1 starts shrinking at 2.0 s, star 2 at 2.6 s and star 3 at 3.2 s. Each needs
            // the star count to reach it.
            if (startTime >= TimeSpan.FromSeconds(2.0f))
            {
                if (starOneScale > 1)
                {
                    // Shrinks at 12 units per second. From 5 to 1 takes 4 / 12 ≈ 0.33 s, so star 1
                    // lands about 2.33 s in.
                    starOneScale -= (float)gameTime.ElapsedGameTime.TotalSeconds * 12;
                }
                else
                {
                    // The scale is clamped to exactly 1 once it drops to 1 or below. That stops
                    // the shrink overshooting and keeps the star at full size.
                    starOneScale = 1;
                    // From landing until 2.6 s, the burst is triggered again every frame. The
                    // emitter budgets cap how many particles are alive at once, and the shake
                    // offset is re-rolled each frame, which makes the screen jitter.
                    if (startTime <= TimeSpan.FromSeconds(2.6f))
                    {
                        Vector3 position = blingPosArray[0];
                        starBlingEffect.Trigger(ref position);
                        screenShakeX = random.Next(-3, 3);
                        screenShakeY = random.Next(-3, 3);

                        // The stamp sound plays only on the first landed frame. The flag then also
                        // marks the star for layering in Draw.
                        if (!particleTriggerBool[0])
                            AudioManagerClass.StampSound();

                        particleTriggerBool[0] = true;
                    }
                }

                // Star 2 repeats the same steps, with a burst window from landing until 3.2 s.
                if (startTime >= TimeSpan.FromSeconds(2.6f) && stageStars >= 2)
                {
                    if (starTwoScale > 1)
                    {
                        starTwoScale -= (float)gameTime.ElapsedGameTime.TotalSeconds * 12;
                    }
                    else
                    {
                        starTwoScale = 1;
                        if (startTime <= TimeSpan.FromSeconds(3.2f))
                        {
                            Vector3 position = blingPosArray[1];
                            starBlingEffect.Trigger(ref position);
                            screenShakeX = random.Next(-3, 3);
                            screenShakeY = random.Next(-3, 3);

                            if (!particleTriggerBool[1])
                                AudioManagerClass.StampSound();

                            particleTriggerBool[1] = true;
                        }
                    }
                }

                // Star 3 repeats the steps with a burst window from landing until 3.8 s.
                if (startTime >= TimeSpan.FromSeconds(3.2f) && stageStars >= 3)
                {
                    if (starThreeScale > 1)
                    {
                        starThreeScale -= (float)gameTime.ElapsedGameTime.TotalSeconds * 12;
                    }
                    else
                    {
                        starThreeScale = 1;
                        if (startTime <= TimeSpan.FromSeconds(3.8f))
                        {
                            Vector3 position = blingPosArray[2];
                            starBlingEffect.Trigger(ref position);
                            screenShakeX = random.Next(-3, 3);
                            screenShakeY = random.Next(-3, 3);

                            if (!particleTriggerBool[2])
                                AudioManagerClass.StampSound();

                            particleTriggerBool[2] = true;
                        }
                    }
                }
            }

            // The new-best badge starts after the last earned star has landed: 3.3 s for one star,
            // 3.9 s for two and 4.5 s for three. It only appears when this run set a new best.
            if (stageStars == 1 && isNewBest)
            {
                if (startTime >= TimeSpan.FromSeconds(3.3f))
                {
                    newBestTrigger = true;
                }

                // The shake keeps being re-rolled only once the badge has landed and only until
                // 0.6 s after it started. If the badge has not landed by then, it lands without
                // the extra shake.
                if (newBestScale <= 1 && startTime < TimeSpan.FromSeconds(3.9f))
                {
                    screenShakeX = random.Next(-3, 3);
                    screenShakeY = random.Next(-3, 3);
                }
            }

            // The two-star case uses the same badge logic, 0.6 s later than the one-star case.
            if (stageStars == 2 && isNewBest)
            {
                if (startTime >= TimeSpan.FromSeconds(3.9f))
                {
                    newBestTrigger = true;
                }

                if (newBestScale <= 1 && startTime < TimeSpan.FromSeconds(4.5f))
                {
                    screenShakeX = random.Next(-3, 3);
                    screenShakeY = random.Next(-3, 3);
                }
            }
            ///////////
            if (stageStars == 3 && isNewBest && startTime >= TimeSpan.FromSeconds(4.5f))
            {
                // In the three-star case the badge trigger and its shake sit inside one time-gated
                // block. The other cases set the trigger inside a separate time test.
                newBestTrigger = true;

                if (newBestScale <= 1 && startTime < TimeSpan.FromSeconds(5.1f))
                {
                    screenShakeX = random.Next(-3, 3);
                    screenShakeY = random.Next(-3, 3);
                }
            }
            //////////////////
            if (newBestTrigger)
            {
                // Once triggered, the badge shrinks at the same 12 units per second as the stars
                // and is clamped at 1.
                if (newBestScale > 1)
                {
                    newBestScale -= (float)gameTime.ElapsedGameTime.TotalSeconds * 12;
                }
                else
                {
                    newBestScale = 1;
                }

                if (!bestSoundTrigger)
                {
                    // The exact equality works because the shrink branch sets the scale to exactly
                    // 1, so the new-best sound plays once, on the first frame the badge reaches
                    // full size.
                    if (newBestScale == 1)
                    {
                        AudioManagerClass.NewBestSound();
                        bestSoundTrigger = true;
                    }
                }
            }

            // The particle effect advances by the real frame time every frame, even before any
            // burst, so particles move at a steady rate whatever the frame rate.
            float starBlingElapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            starBlingEffect.Update(starBlingElapsedTime);
        }

        /// <summary>
        /// Everything is drawn into screenTarget in separate batches, with particle passes placed
        /// between star layers. The result is then copied to the main target through rgbSplit with
        /// the shake offset.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ///////////////////////////////
            //DRAWS OCD BLING TO GAMEWORLD
            ///////////////////////////////
            Matrix View = Matrix.Identity,
                            Projection = Matrix.Identity;

            // Identity view and projection with a zero offset, so particle positions are used as
            // given, in the same pixel space as the sprites.
            Vector3 DisplacementOffset = Vector3.Zero;

            particleRenderer.Transformation = Matrix.Identity;
            /////////////
            //END
            /////////////

            ScreenManager.GraphicsDevice.SetRenderTarget(screenTarget);
            // Cleared to transparent so nothing from the previous frame stays on the target.
            ScreenManager.GraphicsDevice.Clear(Color.Transparent);

            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null);
            // The background is stretched over Global.screenSize, and the title that follows is
            // tilted by -0.05 radians around its centre. Both use the fade tint.
            ScreenManager.SpriteBatch.Draw(GlobalAssets.background, Global.screenSize, TransitionColor);


            //static
            ScreenManager.SpriteBatch.Draw(GlobalAssets.completeTitle, titleRect, null, TransitionColor, -0.05f, titleOrigin, SpriteEffects.None, 0);
            ScreenManager.SpriteBatch.Draw(GlobalAssets.resultsBox, resultPos, TransitionColor);
            // Draws stageTitle unconditionally, which relies on it having been set for this index.
            ScreenManager.SpriteBatch.Draw(stageTitle, stageTitlePos, TransitionColor);
            ScreenManager.SpriteBatch.Draw(GlobalAssets.totalTime, totalTimePos, TransitionColor);

            // The time and the next-star text use the two sizes of the same font family they were
            // measured with in LoadContent.
            ScreenManager.SpriteBatch.DrawString(GlobalAssets.whiteRabbit, timeString, timeStringPos, TransitionColor);
            ScreenManager.SpriteBatch.DrawString(GlobalAssets.whiteRabbitSmall, nextStarString, nextStarStringPos, TransitionColor);
            //END STATIC
            ScreenManager.SpriteBatch.End();

            // While only star 1 has fired, particles are drawn before star 1, so they sit under
            // it. Once star 2 fires they move to just under star 2, and then to just under star 3.
            // At most one particle pass runs per frame.
            if (particleTriggerBool[0] && !particleTriggerBool[1])
            {
                ///////////////////////
                //RENDER PARTICLES
                //////////////////////

                particleRenderer.RenderEffect(starBlingEffect, ref View, ref Projection, ref View, ref DisplacementOffset);

                ////////////////////
                //END
                ////////////////////
            }

            // Stars are drawn in plain white, so unlike the tinted elements they are not affected
            // by the fade.
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null);
            //star neutral
            if (startTime > TimeSpan.FromSeconds(2.0f))
            {
                if (stageStars >= 1)
                {
                    ScreenManager.SpriteBatch.Draw(GlobalAssets.starAward, starPos[0], null, Color.White, 0, starOrigin, starOneScale, SpriteEffects.None, 1);
                }
            }

            ScreenManager.SpriteBatch.End();

            // Particle pass used while star 2 is the latest to land, placed between the star 1 and
            // star 2 layers.
            if (particleTriggerBool[1] && !particleTriggerBool[2])
            {
                ///////////////////////
                //RENDER PARTICLES
                //////////////////////

                particleRenderer.RenderEffect(starBlingEffect, ref View, ref Projection, ref View, ref DisplacementOffset);

                ////////////////////
                //END
                ////////////////////
            }

            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null);
            //star neutral
            if (startTime > TimeSpan.FromSeconds(2.6f))
            {
                if (stageStars >= 2)
                {
                    ScreenManager.SpriteBatch.Draw(GlobalAssets.starAward, starPos[1], null, Color.White, 0, starOrigin, starTwoScale, SpriteEffects.None, 1);
                }
            }

            ScreenManager.SpriteBatch.End();

            // Once star 3 has landed, particles are drawn between star 2 and star 3 for the rest
            // of the screen's life.
            if (particleTriggerBool[2])
            {
                ///////////////////////
                //RENDER PARTICLES
                //////////////////////

                particleRenderer.RenderEffect(starBlingEffect, ref View, ref Projection, ref View, ref DisplacementOffset);

                ////////////////////
                //END
                ////////////////////
            }

            // Ends the particle renderer's own sprite batch if it is still open, so it does not
            // overlap the next ScreenManager batch.
            if (particleRenderer.isBatching)
            {
                particleRenderer.SpriteBatch.End();
                particleRenderer.isBatching = false;
            }

            // The final batch holds star 3, the buttons, the rate or deaths panel and the new-best
            // badge, so these all draw over the particles.
            ScreenManager.SpriteBatch.Begin();
            //star neutral
            if (startTime > TimeSpan.FromSeconds(3.2f))
            {
                if (stageStars >= 3)
                {
                    ScreenManager.SpriteBatch.Draw(GlobalAssets.starAward, starPos[2], null, Color.White, 0, starOrigin, starThreeScale, SpriteEffects.None, 1);
                }
            }

            // The touched sprite is drawn at its own size at the 4 px offset, while the normal
            // sprite fills its rectangle.
            if (touchLeaderboard)
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.leaderboardButtonTouch, leaderboardTouchPos, TransitionColor);
            }
            else ScreenManager.SpriteBatch.Draw(GlobalAssets.leaderboardButton, leaderboardPosition, TransitionColor);

            if (nextTouch)
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.nextButtonTouch, nextTouchPos, TransitionColor);
            }
            else ScreenManager.SpriteBatch.Draw(GlobalAssets.nextButton, nextPosition, TransitionColor);

            // Before rating, the rate button and its message take the lower-left area. After
            // rating, the death count takes its place.
            if (!SaveComponent.isRated)
            {
                if (touchRate)
                {
                    ScreenManager.SpriteBatch.Draw(GlobalAssets.rateButtonTouch, rateTouchPos, TransitionColor);
                }
                else ScreenManager.SpriteBatch.Draw(GlobalAssets.rateButton, ratePosition, TransitionColor);

                ScreenManager.SpriteBatch.Draw(GlobalAssets.enjoyingGame, enjoyingGamePos, TransitionColor);
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.totalDeathsTex, totalDeathTexPos, TransitionColor);
                // The death count colour is multiplied by TransitionAlpha so it fades with the
                // rest of the scene.
                ScreenManager.SpriteBatch.DrawString(GlobalAssets.alligators, totalDeathString, deathStringPos, deathStringColor * TransitionAlpha);
            }

            if (newBestTrigger)
            {
                // The badge is drawn at 80% opacity and scaled around its centre by newBestScale.
                ScreenManager.SpriteBatch.Draw(GlobalAssets.newBest, newBestPos, null, Color.White * 0.8f, 0, newBestOrigin, newBestScale, SpriteEffects.None, 1);
            }

            ScreenManager.SpriteBatch.End();

            //End draw

            //draw with effect
            ScreenManager.GraphicsDevice.SetRenderTarget(ScreenManager.renderTarget);
            // The main target is cleared before the composed frame is copied onto it through the
            // rgbSplit effect.
            ScreenManager.GraphicsDevice.Clear(Color.Transparent);
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, GlobalAssets.rgbSplit);
            // The shake offset moves the whole composed frame by a few pixels. Outside the burst
            // windows it keeps the last value it was given.
            ScreenManager.SpriteBatch.Draw(screenTarget, new Vector2(screenShakeX, screenShakeY), Color.White);
            ScreenManager.SpriteBatch.End();
        }
    }
}
