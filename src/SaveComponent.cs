/*
 * Keeps game-wide settings, per-stage best times, achievements and UI state in static fields, and
 * persists parts of them to plain text files with one value per line. Initialize must run once at
 * startup: it creates the single GameComponent instance, registers it with the game, then
 * FirstLoad sets defaults and overwrites them from each save file that exists. Each Save method
 * rewrites one whole file in the exact line order FirstLoad reads it, so both sides must change
 * together. Other code, such as AnimationPlayer.Draw, reads the static state flags directly.
 */
using System;
using System.IO;
using OCD;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

using Android;
using Android.App;
using Android.Net;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.Util;
using Math = Java.Lang.Math;
using Android.Provider;

namespace OCD
{
	/// <summary>
	/// A game component for loading/saving the first play state.
	/// </summary>

	public class SaveComponent : GameComponent
    {
        /// <summary>
        /// The single instance, null until Initialize runs; the private constructor keeps other
        /// code from creating more.
        /// </summary>
        private static SaveComponent saveComponent = null;
		private bool isInitialized = false;

        // PRIVATE
        private SaveComponent(Game game) : base(game)
        {
        }

        // PROPERITIES
        public static SaveComponent Instance
        {
            get { return saveComponent; }
        }

        /// <summary>
        /// Dereferences the instance, so reading it before Initialize throws
        /// NullReferenceException; it turns true only after every existing save file has parsed.
        /// </summary>
        public static bool IsInitialized
        {
            get { return saveComponent.isInitialized; }
        }

        /// <summary>
        /// AnimationPlayer.Draw advances frames during play only while this is true; when false,
        /// frames advance only with isControlScreen set.
        /// </summary>
        public static bool isPlaying;

        public static bool isAlive;
        
        /// <summary>
        /// While true during play, AnimationPlayer.Draw stops adding elapsed time, which freezes
        /// animations.
        /// </summary>
        public static bool sleep = false;

        public static bool firstPlay = true;

		public static bool reachedExit = false;

        /// <summary>
        /// Read by AnimationPlayer.Draw during level select: 0 animates MenuCoin, 3 animates
        /// MenuLaser, and 4 plays SpikeUp forward.
        /// </summary>
        public static int iCurrent;

        public static bool isRated;

        // Scores
        public static TimeSpan
            // Stage 1
            stage1ABest,

            // Stage 2
            stage2ABest,

            // Stage 3
            stage3ABest,

            //stage 4
            stage4ABest,

        // Stage 5
        stage5ABest,

        // Stage 6
        stage6ABest,

        // Stage 7
        stage7ABest,

    // Stage 8
    stage8ABest;

    // Options
    public static int sensitivity = 3;

        public static Vector3 accelerometerCalibrationData = Vector3.Zero;

        /// <summary>
        /// Lets animations run outside play, and makes the scaled Draw overload centre its origin.
        /// </summary>
        public static bool isControlScreen;

        /// <summary>
        /// Turns on the per-name menu animation rules in AnimationPlayer.Draw.
        /// </summary>
        public static bool isLevelSelect;

        public static bool loginCancelled = false;

        // Achievements
        // TRIALS
        public static int subjectNumber;

        // COIN ACHIEVEMENTS
        public static bool collectOrDie,
            sawLoser,
            thwomperStomper,
            readBetweenLasers,
            ninjaPlus,
            oneOfMany;

        // TILT ACHIEVEMENTS
        public static bool tiltSucks,
            magicTrick,
            starringContest,
            lasersAreRed;

        // GENERAL LEVEL ACHIEVEMENT
        public static bool OCDachieve,
            lookBeforeLeap,
            biteTheBullet,
            havingABlast,
            platformingNotPay,
            allStars;

        // Rules Break Achievements

        public static bool killedByCannon,
            killedByHunterKiller,
            killedByRocket;

        public static string buildNumber;

        public static bool isMenus;

        public static bool adIsPlaying;

        public static bool switchSong;

        public static bool useInterstitialInstead;

        public static bool isTiltControl;

        /// <summary>
        /// Must run before anything that touches the instance; calling it again replaces the
        /// instance and adds a second component to game.Components.
        /// </summary>
        public static void Initialize(Game game)
        {
            saveComponent = new SaveComponent(game);
            game.Components.Add(saveComponent);

            FirstLoad();
        }

        /// <summary>
        /// Defaults come first so a missing save file still leaves a usable value, and each file
        /// present overwrites its fields line by line. A file with fewer lines than expected makes
        /// ReadLine return null and Parse throw ArgumentNullException, which escapes Initialize and
        /// leaves isInitialized false.
        /// </summary>
        private static void FirstLoad()
        {
            isRated = false;

            // Each best time is one day until the scores file supplies its value.
            stage1ABest = TimeSpan.FromDays(1.0);
            stage2ABest = TimeSpan.FromDays(1.0);
            stage3ABest = TimeSpan.FromDays(1.0);
            stage4ABest = TimeSpan.FromDays(1.0);
            stage5ABest = TimeSpan.FromDays(1.0);
            stage6ABest = TimeSpan.FromDays(1.0);
            stage7ABest = TimeSpan.FromDays(1.0);
            stage8ABest = TimeSpan.FromDays(1.0);

            isControlScreen = false;

            isLevelSelect = false;
            isMenus = false;

            // Achievements
            subjectNumber = 0;
            collectOrDie = false;
            sawLoser = false;
            thwomperStomper = false;
            readBetweenLasers = false;
            ninjaPlus = false;
            oneOfMany = false;
            tiltSucks = false;
            magicTrick = false;
            starringContest = false;
            lasersAreRed = false;
            OCDachieve = false;
            lookBeforeLeap = false;
            biteTheBullet = false;
            havingABlast = false;
            platformingNotPay = false;
            allStars = false;
            killedByCannon = false;
            killedByHunterKiller = false;
            killedByRocket = false;

            adIsPlaying = false;

            useInterstitialInstead = false;

            switchSong = true;

            isTiltControl = false;

            // Version name of the installed package, read through the Android PackageManager of
            // the running activity.
            buildNumber = Game.Activity.ApplicationContext.PackageManager.GetPackageInfo(Game.Activity.ApplicationContext.PackageName, PackageInfoFlags.None).VersionName;

            // LOAD check - Don't load on activate, otherwise it destroys your best scores
            string appPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            // Build path for load best score data
            string pathLoadScore = System.IO.Path.Combine(appPath, Global.fileName_scores);

            // Does the path (and therefore the file) exist?
            if (System.IO.File.Exists(pathLoadScore))
            {
                // Eight lines in stage order, each in TimeSpan's default text form such as
                // 00:01:23.4500000, which TimeSpan.Parse reads back.
                using (StreamReader reader = new StreamReader(pathLoadScore))
                {
                    stage1ABest = TimeSpan.Parse(reader.ReadLine());
                    stage2ABest = TimeSpan.Parse(reader.ReadLine());
                    stage3ABest = TimeSpan.Parse(reader.ReadLine());
                    stage4ABest = TimeSpan.Parse(reader.ReadLine());
                    stage5ABest = TimeSpan.Parse(reader.ReadLine());
                    stage6ABest = TimeSpan.Parse(reader.ReadLine());
                    stage7ABest = TimeSpan.Parse(reader.ReadLine());
                    stage8ABest = TimeSpan.Parse(reader.ReadLine());
                }
            }

            // Build path for load options data
            string pathLoadOptions = System.IO.Path.Combine(appPath, Global.fileName_options);

            // Does the path (and therefore the file) exist?
            if (System.IO.File.Exists(pathLoadOptions))
            {
                // Six lines in the order SaveSoundOptions writes them; Boolean.Parse accepts the
                // True and False text that WriteLine produces.
                using (StreamReader reader = new StreamReader(pathLoadOptions))
                {
                    AudioManagerClass.bgMusic = Boolean.Parse(reader.ReadLine());
                    AudioManagerClass.sfx = Boolean.Parse(reader.ReadLine());
                    sensitivity = Int32.Parse(reader.ReadLine());
                    firstPlay = Boolean.Parse(reader.ReadLine());
                    isRated = Boolean.Parse(reader.ReadLine());
                    loginCancelled = Boolean.Parse(reader.ReadLine());
                }
            }

            //Build path for subject number
            string pathLoadDeaths = System.IO.Path.Combine(appPath, Global.fileName_deaths);

            if (System.IO.File.Exists(pathLoadDeaths))
            {
                using (StreamReader reader = new StreamReader(pathLoadDeaths))
                {
                    // Single integer line written by SaveSubjectNumber.
                    subjectNumber = Int32.Parse(reader.ReadLine());
                }
            }

            // Build path for load controls
            string pathLoadControls = System.IO.Path.Combine(appPath, Global.fileName_controls);

            if (System.IO.File.Exists(pathLoadControls))
            {
                using (StreamReader reader = new StreamReader(pathLoadControls))
                {
                    // Single True or False line written by SaveControls.
                    isTiltControl = Boolean.Parse(reader.ReadLine());
                }
            }

            // Build path for load achievements
            string pathLoadAchievements = System.IO.Path.Combine(appPath, Global.fileName_achievements);

            // Does the path (and therefore the file) exist?
            if (System.IO.File.Exists(pathLoadAchievements))
            {
                // Nineteen lines in group order, six coin, four tilt, six general and three
                // rules-broken flags, matching SaveAchievements; a flag added to both places makes
                // older files one line short, so their load fails.
                using (StreamReader reader = new StreamReader(pathLoadAchievements))
                {
                    // COIN ACHIEVEMENTS
                    collectOrDie = Boolean.Parse(reader.ReadLine());
                    sawLoser = Boolean.Parse(reader.ReadLine());
                    thwomperStomper = Boolean.Parse(reader.ReadLine());
                    readBetweenLasers = Boolean.Parse(reader.ReadLine());
                    ninjaPlus = Boolean.Parse(reader.ReadLine());
                    oneOfMany = Boolean.Parse(reader.ReadLine());

                    // TILT ACHIEVEMENTS
                    tiltSucks = Boolean.Parse(reader.ReadLine());
                    magicTrick = Boolean.Parse(reader.ReadLine());
                    starringContest = Boolean.Parse(reader.ReadLine());
                    lasersAreRed = Boolean.Parse(reader.ReadLine());

                    // GENERAL LEVEL ACHIEVEMENT
                    OCDachieve = Boolean.Parse(reader.ReadLine());
                    lookBeforeLeap = Boolean.Parse(reader.ReadLine());
                    biteTheBullet = Boolean.Parse(reader.ReadLine());
                    havingABlast = Boolean.Parse(reader.ReadLine());
                    platformingNotPay = Boolean.Parse(reader.ReadLine());
                    allStars = Boolean.Parse(reader.ReadLine());

                    //RULES BROKEN ACHIEVEMENTS
                    killedByCannon = Boolean.Parse(reader.ReadLine());
                    killedByHunterKiller = Boolean.Parse(reader.ReadLine());
                    killedByRocket = Boolean.Parse(reader.ReadLine());
                }
            }

            // We have been initialized.
            saveComponent.isInitialized = true;
        }

		/// <summary>
		/// StreamWriter on a path creates the file or replaces its contents, so every call rewrites
		/// all eight times, not just one stage.
		/// </summary>
		public static void SaveStageTimes()
		{
            string appPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string pathOfFile = System.IO.Path.Combine(appPath, Global.fileName_scores);

            // Let's start the writing
            using (StreamWriter writer = new StreamWriter(pathOfFile))
            {
                writer.WriteLine(stage1ABest);
                writer.WriteLine(stage2ABest);
                writer.WriteLine(stage3ABest);
                writer.WriteLine(stage4ABest);
                writer.WriteLine(stage5ABest);
                writer.WriteLine(stage6ABest);
                writer.WriteLine(stage7ABest);
                writer.WriteLine(stage8ABest);
            }
        }

        public static void SaveSoundOptions()
        {
            string appPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string pathOfFile = System.IO.Path.Combine(appPath, Global.fileName_options);

            // Let's start the writing
            using (StreamWriter writer = new StreamWriter(pathOfFile))
            {
                // Values are matched to fields by line position only, so this order must stay in
                // step with the options block in FirstLoad.
                writer.WriteLine(AudioManagerClass.bgMusic);
                writer.WriteLine(AudioManagerClass.sfx);
                writer.WriteLine(sensitivity);
                writer.WriteLine(firstPlay);
                writer.WriteLine(isRated);
                writer.WriteLine(loginCancelled);
            }
        }

        /// <summary>
        /// Writes the single flag FirstLoad reads back into isTiltControl.
        /// </summary>
        public static void SaveControls()
        {
            string appPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string pathOfFile = System.IO.Path.Combine(appPath, Global.fileName_controls);

            // Let's start the writing
            using (StreamWriter writer = new StreamWriter(pathOfFile))
            {
                writer.WriteLine(isTiltControl);
            }
        }

        /// <summary>
        /// Writes subjectNumber to the file named by Global.fileName_deaths, which FirstLoad reads
        /// back.
        /// </summary>
        public static void SaveSubjectNumber()
        {
            string appPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string pathOfFile = System.IO.Path.Combine(appPath, Global.fileName_deaths);

            // Let's start the writing
            using (StreamWriter writer = new StreamWriter(pathOfFile))
            {
                writer.WriteLine(subjectNumber);
            }
        }

        /// <summary>
        /// Rewrites all nineteen flags at once; the group order here is the order FirstLoad
        /// expects.
        /// </summary>
        public static void SaveAchievements()
        {
            string appPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string pathOfFile = System.IO.Path.Combine(appPath, Global.fileName_achievements);

            // Let's start the writing
            using (StreamWriter writer = new StreamWriter(pathOfFile))
            {
                // COIN ACHIEVEMENTS
                writer.WriteLine(collectOrDie);
                writer.WriteLine(sawLoser);
                writer.WriteLine(thwomperStomper);
                writer.WriteLine(readBetweenLasers);
                writer.WriteLine(ninjaPlus);
                writer.WriteLine(oneOfMany);

                // TILT ACHIEVEMENTS
                writer.WriteLine(tiltSucks);
                writer.WriteLine(magicTrick);
                writer.WriteLine(starringContest);
                writer.WriteLine(lasersAreRed);

                // GENERAL LEVEL ACHIEVEMENT
                writer.WriteLine(OCDachieve);
                writer.WriteLine(lookBeforeLeap);
                writer.WriteLine(biteTheBullet);
                writer.WriteLine(havingABlast);
                writer.WriteLine(platformingNotPay);
                writer.WriteLine(allStars);

                // RULES BROKEN ACHIEVEMENTS
                writer.WriteLine(killedByCannon);
                writer.WriteLine(killedByHunterKiller);
                writer.WriteLine(killedByRocket);
            }
        }

        /// <summary>
        /// Builds an alert on the game's activity whose title and message are centred white
        /// TextViews instead of the default dialog text, with a single OK button.
        /// </summary>
        public static void NoLeaderboardPopUp()
        {
            Android.App.AlertDialog.Builder alert =
                new Android.App.AlertDialog.Builder(Game.Activity);
            Android.Widget.TextView messageView = new Android.Widget.TextView(Game.Activity);
            messageView.Text = "Please select another stage for leaderboards.";
            messageView.Gravity = Android.Views.GravityFlags.Center;
            messageView.SetPadding(20, 25, 20, 25);
            messageView.TextSize = 16;
            messageView.SetTextColor(Android.Graphics.Color.White);
            alert.SetView(messageView);
            alert.SetPositiveButton("OK", OkClicked);

            Android.Widget.TextView tvTitle = new Android.Widget.TextView(Game.Activity);
            tvTitle.Text = "COMING SOON!";
            tvTitle.Gravity = Android.Views.GravityFlags.Center;
            tvTitle.SetPadding(20, 20, 20, 20);
            tvTitle.TextSize = 16;
            tvTitle.SetTextColor(Android.Graphics.Color.White);
            alert.SetCustomTitle(tvTitle);

            alert.Show();
        }

        /// <summary>
        /// Empty handler: an AlertDialog button closes the dialog by itself, so OK needs no extra
        /// work.
        /// </summary>
        private static void OkClicked(object sender, DialogClickEventArgs e)
        {

        }
    }
}
