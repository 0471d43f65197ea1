/*
 * Loads the game's shared art, fonts and shader effects through an XNA ContentManager and keeps
 * them in static fields that any screen can read without holding a reference. Loading happens in
 * two stages. LoadContent fetches a small set of backdrop, screen-overlay and effect assets and
 * then sets initialised. LoadExtraContent fetches the rest (player sprites, menus, credits, level
 * select, level tiles, pause, HUD and results art) and then sets initialisedExtras. Every field
 * stays null until the method that assigns it has run, and the two flags let callers check which
 * stage has finished.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace OCD
{
    /// <summary>
    /// All members are static, so the loaded assets are shared across the whole process. Each asset
    /// field is assigned by exactly one of the two loading methods, and the section comments below
    /// do not always match which method that is.
    /// </summary>
    public class GlobalAssets
    {

        // Menu Assets -- Textures
        public static Texture2D background;
        public static Texture2D testSymbol;
        public static Texture2D testBar;
        public static Texture2D standBy;
        public static Texture2D scrollingBar;
        /// <summary>
        /// screenStatic sits with the menu assets but is loaded in the pause region of
        /// LoadExtraContent, so it stays null if only LoadContent has run.
        /// </summary>
        public static Texture2D screenStatic;
        public static Texture2D tv;
        public static Texture2D BgLight;

            // Menu Assets -- Fonts
        public static SpriteFont symTextFont;
        /// <summary>
        /// symTextFont is loaded in LoadContent, but whiteRabbitSmall, whiteRabbit and alligators
        /// are loaded only in LoadExtraContent.
        /// </summary>
        public static SpriteFont whiteRabbitSmall;
        public static SpriteFont whiteRabbit;
        public static SpriteFont alligators;
        // Menu Assets -- Effects
        public static Effect rgbSplit;
        /// <summary>
        /// All three effects are loaded by LoadContent and are available once initialised is true.
        /// </summary>
        public static Effect shockwave;
        public static Effect gaussian;

        // Gameplay Textures
        #region Gameplay Textures
        public static Texture2D coinSheet;
        public static Texture2D blankFrame;
        public static Texture2D stickManSpriteSheet;
        public static Texture2D stickManSpawnSheet;
        public static Texture2D stickManExitSheet;
        public static Texture2D starAward;
        /// <summary>
        /// particle007 is declared separately at the next group but is loaded alongside these in
        /// the level-textures region.
        /// </summary>
        public static Texture2D particle001, particle006, particle008;
        #endregion

        // Main Menu Textures
        #region Main Menu Textures 
        public static Texture2D blank, debug, leaderboardButton, leaderboardButtonTouch, 
                                nextButton, nextButtonTouch, playGameButtonTouch, playGameButton,
                                backButton, backButtonTouch, backgroundSheet;
        /// <summary>
        /// Although declared under the main menu heading, these level sheets, particle007 and the
        /// body-part and chase-enemy textures are loaded in the level-textures region of
        /// LoadExtraContent.
        /// </summary>
        public static Texture2D enemyBackSheet, sawSheet, pipeSheet, tileSheet, particle007;
        public static Texture2D bodyParts;
        public static Texture2D chaseEnemy, chaseEnemyBlood, chaseEnemyHeavyBlood, chaseEnemyEye, chaseEnemyClosedEye;
                                
        // Pause Textures
        public static Texture2D retryPic, pausePic, pausedTextPic, resumePic, subjectDeceased,
                                pauseStaticTop, pauseStaticBottom, resumeTouch, sensitivityTouch, 
                                pauseMusicOnTouch, pauseMusicOffTouch, pauseSFXOnTouch, pauseSFXOffTouch, pauseExitTouch,
                                calibrateTouch, acceptTouch, cancelTouch, calibratingText, calibratingSpin, 
                                sens1, sens2, sens3, sens4, sens5, sensPlusTexTouch, sensMinusTexTouch,
                                settingsTitle, exitTitle, calibrateTitle, sensitivityTitle, calibrateButtonTouch, resetTouch, pauseBox, dotLine;
        // Three Two One
        public static Texture2D getReady, one, two, three;
        #endregion

        // Results menu texture
        public static Texture2D newBest, rateButton, rateButtonTouch,
            completeTitle, resultsBox, enjoyingGame, totalTime, totalDeathsTex,
            stageTitleC1, stageTitleC2, stageTitleC3, stageTitleC4, stageTitleC5;

        // Executioner HUD
        public static Texture2D buttonHud, jumpButton, leftButton, rightButton, pauseButton, resumeButton, bloodLine;

        // Main Menu
       
        public static Texture2D controls, tutorial, tip1, tip2, tip3, demoBox, tiltDevice, device, deviceHands, tapToJump, hand, handTap;
        /// <summary>
        /// lightSheet is read from the Tiles folder and collectCoins from MainMenu, despite sharing
        /// this declaration.
        /// </summary>
        public static Texture2D lightSheet, collectCoins;
        public static Texture2D exitButtonTouch, exitButton, buttonsText, tiltText, deviceButtons, selectButton, selectButtonTouch, 
           gamesButton, gamesButtonTouch, helpButton, helpButtonTouch, buttonLeftDemo, titles, playBackground, findUs, buttonBackground,
           playButtonShine, playButton, playTriangle;
        /// <summary>
        /// Each button here comes as a plain texture and a Touch texture, loaded from matching
        /// asset names. For music and SFX there is also an On and an Off variant, so a toggle needs
        /// four textures.
        /// </summary>
        public static Texture2D creditsTexture, rateTexture, achievementsTexture, musicOnTouch, musicOffTouch, SFXOnTouch, SFXOffTouch,
            musicOn, musicOff, SFXOn, SFXOff, facebook, twitter, facebookTouch, twitterTouch, achievementText, rateText, creditsText;
        /// <summary>
        /// Credits textures are loaded from the Credits folder. The portrait fields take their
        /// names from the field list, not from the asset names they load, so match them by the
        /// assignments in LoadExtraContent.
        /// </summary>
        public static Texture2D creditTitle, vertiBar, horiBar, graham, steve, rich, sifter, bloodHand, thanksTo, darkDemon, programming, levelDesign, music, stickmanArt;

        // Level Select
        public static Texture2D stageSelect, stageSelectBox, noStarsTexture, comingSoonTex, stageWindowTex;
        /// <summary>
        /// stageTitle1 to stageTitle8 load the LSStage assets, which are separate from stageTitleC1
        /// to stageTitleC5. Those load the Stage assets and are declared with the results textures.
        /// </summary>
        public static Texture2D stageTitle1, stageTitle2, stageTitle3, stageTitle4, stageTitle5, stageTitle6, stageTitle7, stageTitle8;
        public static Texture2D menuEnemyTex, menuSawTex, menuLaserTex, menuThwompTex, menuThwompEyeTex;

        // Premium
        public static Texture2D buyPremium, playFree, chooseOr, premiumTip, liteVersion;

        // Loading and initialising
        public static bool initialised = false;
        /// <summary>
        /// initialised and initialisedExtras are set only as the last statement of their loaders.
        /// If any Load call throws first, the flag stays false even though the fields loaded before
        /// the failure are already assigned.
        /// </summary>
        public static bool initialisedExtras = false;

        /// <summary>
        /// The constructor does nothing. Creating an instance loads no assets, and the static
        /// loaders must be called directly.
        /// </summary>
        public GlobalAssets()
        {
        }

        /// <summary>
        /// Asset names are relative to the manager's RootDirectory. Textures and effects need the
        /// graphics device to exist, so call this after the device has been created. The assets
        /// belong to the given ContentManager. Unloading it disposes them while these fields and
        /// the flag still point at them.
        /// </summary>
        public static void LoadContent(ContentManager content)
        {
            // background is read from the LevelSelect folder even though it is grouped with the
            // menu assets.
            background = content.Load<Texture2D>("LevelSelect/BGWall");
            testSymbol = content.Load<Texture2D>("TestSymbol");
            testBar = content.Load<Texture2D>("SymbolBar");
            standBy = content.Load<Texture2D>("PleaseStandBy");
            // Load<T> must be asked for the type the asset was built as. Asking for a SpriteFont
            // from a texture asset, for example, throws.
            symTextFont = content.Load<SpriteFont>("Fonts/Symtext");
            scrollingBar = content.Load<Texture2D>("CrtEffect/ScrollingBar");
            BgLight = content.Load<Texture2D>("CrtEffect/BgLight");
            tv = content.Load<Texture2D>("CrtEffect/TV");

            // These load compiled effect assets. A missing or mismatched effect throws here and
            // leaves initialised false.
            shockwave = content.Load<Effect>("Effects/Shockwave");
            gaussian = content.Load<Effect>("Effects/Gaussian");
            rgbSplit = content.Load<Effect>("Effects/rgbsplit");

            // This runs only after every Load above has returned, so a true value means all the
            // LoadContent fields are set.
            initialised = true;
        }

        /// <summary>
        /// This does not depend on LoadContent, so it can run before or after it. Nothing here
        /// checks initialisedExtras, so a second call repeats every Load. ContentManager caches
        /// assets by name and returns the same instances rather than new copies.
        /// </summary>
        public static void LoadExtraContent(ContentManager content)
        {
            // The player has separate sheets for normal play, the exit sequence and the spawn
            // sequence, plus a blankFrame texture.
            stickManSpriteSheet = content.Load<Texture2D>("Sprites/Player/PlayerGamePlay");
            stickManExitSheet = content.Load<Texture2D>("Sprites/Player/PlayerExit");
            stickManSpawnSheet = content.Load<Texture2D>("Sprites/Player/PlayerSpawn");
            coinSheet = content.Load<Texture2D>("Tiles/CoinSheet");
            blankFrame = content.Load<Texture2D>("Sprites/Player/BlankFrame");
            starAward = content.Load<Texture2D>("LevelSelect/CompleteStar");
            particle001 = content.Load<Texture2D>("Particles/Particle001");
            particle006 = content.Load<Texture2D>("Particles/Particle006");
            particle008 = content.Load<Texture2D>("Particles/Particle008");

            // Menu buttons load as a base texture and a Touch texture from paired asset names, for
            // example MainMenu/Next and MainMenu/NextTouch.
            nextButton = content.Load<Texture2D>("MainMenu/Next"); 
            nextButtonTouch = content.Load<Texture2D>("MainMenu/NextTouch");
            leaderboardButton = content.Load<Texture2D>("MainMenu/LeaderboardButton");
            leaderboardButtonTouch = content.Load<Texture2D>("MainMenu/LeaderboardButtonTouch");
            backButton = content.Load<Texture2D>("MainMenu/BackButton");
            backButtonTouch = content.Load<Texture2D>("MainMenu/BackButtonTouch");
            playGameButton = content.Load<Texture2D>("MainMenu/Play");
            playGameButtonTouch = content.Load<Texture2D>("MainMenu/PlayTouch");

            // The on-screen control textures come from the CrtEffect folder, not from MainMenu.
            buttonHud = content.Load<Texture2D>("CrtEffect/ButtonHud");
            jumpButton = content.Load<Texture2D>("CrtEffect/JumpButton");
            leftButton = content.Load<Texture2D>("CrtEffect/ButtonLeft");
            rightButton = content.Load<Texture2D>("CrtEffect/ButtonRight");
            pauseButton = content.Load<Texture2D>("CrtEffect/PauseButton");
            resumeButton = content.Load<Texture2D>("CrtEffect/ResumeButton");
            
            // blank and debug are loaded from the content root, without a subfolder. The three
            // fonts loaded next complete the font set started by symTextFont in LoadContent.
            blank = content.Load<Texture2D>("blank");
            debug = content.Load<Texture2D>("debug");
            whiteRabbit = content.Load<SpriteFont>("Fonts/WhiteRabbit");
            alligators = content.Load<SpriteFont>("Fonts/Alligators");
            whiteRabbitSmall = content.Load<SpriteFont>("Fonts/WhiteRabbitSmall");
            bloodLine = content.Load<Texture2D>("MainMenu/BloodLine");
            controls = content.Load<Texture2D>("MainMenu/Controls");
            tutorial = content.Load<Texture2D>("MainMenu/Tutorial");
            tip1 = content.Load<Texture2D>("MainMenu/Tip1");
            tip2 = content.Load<Texture2D>("MainMenu/Tip2");
            tip3 = content.Load<Texture2D>("MainMenu/Tip3");
            demoBox = content.Load<Texture2D>("MainMenu/DemoBox");
            tiltDevice = content.Load<Texture2D>("MainMenu/TiltDevice");
            collectCoins = content.Load<Texture2D>("MainMenu/CollectCoins");
            device = content.Load<Texture2D>("MainMenu/Device");
            deviceHands = content.Load<Texture2D>("MainMenu/DeviceHands");
            tapToJump = content.Load<Texture2D>("MainMenu/TapToJump");
            hand = content.Load<Texture2D>("MainMenu/Hand");
            handTap = content.Load<Texture2D>("MainMenu/HandTap");
            // Here too each button pairs a base asset with a Touch asset, and tiltText and
            // buttonsText are read from MainMenu/TiltText and MainMenu/ButtonText.
            exitButton = content.Load<Texture2D>("MainMenu/Exit");
            exitButtonTouch = content.Load<Texture2D>("MainMenu/ExitTouch");
            buttonsText = content.Load<Texture2D>("MainMenu/ButtonText");
            tiltText = content.Load<Texture2D>("MainMenu/TiltText");
            deviceButtons = content.Load<Texture2D>("MainMenu/DeviceButtons");
            selectButton = content.Load<Texture2D>("MainMenu/SelectButton");
            selectButtonTouch = content.Load<Texture2D>("MainMenu/SelectButtonTouch");
            buttonLeftDemo = content.Load<Texture2D>("MainMenu/ButtonLeftDemo");
            titles = content.Load<Texture2D>("MainMenu/Titles");
            playBackground = content.Load<Texture2D>("MainMenu/PlayBackground");
            findUs = content.Load<Texture2D>("MainMenu/FindUs");
            buttonBackground = content.Load<Texture2D>("MainMenu/ButtonBackground");
            playButtonShine = content.Load<Texture2D>("MainMenu/PlayButtonShine");
            playButton = content.Load<Texture2D>("MainMenu/PlayButton");
            playTriangle = content.Load<Texture2D>("MainMenu/PlayTriangle");
            creditsTexture = content.Load<Texture2D>("MainMenu/Credits");
            rateTexture = content.Load<Texture2D>("MainMenu/Rate");
            achievementsTexture = content.Load<Texture2D>("MainMenu/Achievements");
            // The music fields load assets whose names begin with BGM, such as BGMOnTouch feeding
            // musicOnTouch.
            musicOnTouch = content.Load<Texture2D>("MainMenu/BGMOnTouch");
            musicOffTouch = content.Load<Texture2D>("MainMenu/BGMOffTouch");
            SFXOnTouch = content.Load<Texture2D>("MainMenu/SFXOnTouch");
            SFXOffTouch = content.Load<Texture2D>("MainMenu/SFXOffTouch");
            musicOn = content.Load<Texture2D>("MainMenu/BGMOn");
            musicOff = content.Load<Texture2D>("MainMenu/BGMOff");
            SFXOn = content.Load<Texture2D>("MainMenu/SFXOn");
            SFXOff = content.Load<Texture2D>("MainMenu/SFXOff");
            facebook = content.Load<Texture2D>("MainMenu/Facebook");
            twitter = content.Load<Texture2D>("MainMenu/Twitter");
            facebookTouch = content.Load<Texture2D>("MainMenu/FacebookTouch");
            twitterTouch = content.Load<Texture2D>("MainMenu/TwitterTouch");
            achievementText = content.Load<Texture2D>("MainMenu/AchievementText");
            rateText = content.Load<Texture2D>("MainMenu/RateText");
            creditsText = content.Load<Texture2D>("MainMenu/CreditsText");

            // Each credit field maps to one Credits asset. bloodHand loads Credits/Hand, which is
            // a different asset from the MainMenu/Hand loaded into hand.
            creditTitle = content.Load<Texture2D>("Credits/CreditsTitle");
            bloodHand = content.Load<Texture2D>("Credits/Hand");
            graham = content.Load<Texture2D>("Credits/JordanBlake");
            steve = content.Load<Texture2D>("Credits/CaseyReed");
            rich = content.Load<Texture2D>("Credits/MorganHale");
            sifter = content.Load<Texture2D>("Credits/QuietFox");
            darkDemon = content.Load<Texture2D>("Credits/NightOwl");
            programming = content.Load<Texture2D>("Credits/Programming");
            levelDesign = content.Load<Texture2D>("Credits/LevelDesign");
            stickmanArt = content.Load<Texture2D>("Credits/StickmanArt");
            music = content.Load<Texture2D>("Credits/Music");
            thanksTo = content.Load<Texture2D>("Credits/ThanksTo");
            vertiBar = content.Load<Texture2D>("Credits/VertiBar");
            horiBar = content.Load<Texture2D>("Credits/HoriBar");

            // These Games and Help buttons follow the same base and Touch naming used by the other
            // main-menu buttons.
            gamesButton = content.Load<Texture2D>("MainMenu/Games");
            gamesButtonTouch = content.Load<Texture2D>("MainMenu/GamesTouch");
            helpButton = content.Load<Texture2D>("MainMenu/Help");
            helpButtonTouch = content.Load<Texture2D>("MainMenu/HelpTouch");

            #region Level Select Textures
            // The level-select region reads every asset from the LevelSelect folder.
            stageSelect = content.Load<Texture2D>("LevelSelect/StageSelect");
            stageSelectBox = content.Load<Texture2D>("LevelSelect/StageBox");
            noStarsTexture = content.Load<Texture2D>("LevelSelect/EmptyStar");
            comingSoonTex = content.Load<Texture2D>("LevelSelect/ComingSoon");
            stageWindowTex = content.Load<Texture2D>("LevelSelect/LevelWindow");

            // Menu Levels
            menuEnemyTex = content.Load<Texture2D>("LevelSelect/MenuEnemy");
            // The menu saw, laser and thwomp textures complete the set started by menuEnemyTex.
            // The thwomp eye is a separate texture from the thwomp body.
            menuSawTex = content.Load<Texture2D>("LevelSelect/MenuSaw");
            menuLaserTex = content.Load<Texture2D>("LevelSelect/MenuLaser");
            menuThwompTex = content.Load<Texture2D>("LevelSelect/MenuThwomp");
            menuThwompEyeTex = content.Load<Texture2D>("LevelSelect/MenuThwompEye");

                // Stage Titles
            stageTitle1 = content.Load<Texture2D>("LevelSelect/LSStage1Title");
            // Stage titles are numbered fields that load LSStage1Title to LSStage8Title in order.
            // Adding a stage means adding both a field and a load line.
            stageTitle2 = content.Load<Texture2D>("LevelSelect/LSStage2Title");
            stageTitle3 = content.Load<Texture2D>("LevelSelect/LSStage3Title");
            stageTitle4 = content.Load<Texture2D>("LevelSelect/LSStage4Title");
            stageTitle5 = content.Load<Texture2D>("LevelSelect/LSStage5Title");
            stageTitle6 = content.Load<Texture2D>("LevelSelect/LSStage6Title");
            stageTitle7 = content.Load<Texture2D>("LevelSelect/LSStage7Title");
            stageTitle8 = content.Load<Texture2D>("LevelSelect/LSStage8Title");

                // Premium
            buyPremium = content.Load<Texture2D>("LevelSelect/BuyPremium");
            // The premium textures load in the same region as level select and are read from
            // LevelSelect.
            playFree = content.Load<Texture2D>("LevelSelect/PlayFree");
            chooseOr = content.Load<Texture2D>("LevelSelect/ChooseOr");
            premiumTip = content.Load<Texture2D>("LevelSelect/PremiumTip");
            liteVersion = content.Load<Texture2D>("LevelSelect/LiteVersion");

            #endregion

            #region Level Textures
            // The level region loads tile sheets from the Tiles folder. backgroundSheet is
            // declared under the main menu heading but is filled here.
            lightSheet = content.Load<Texture2D>("Tiles/LightSheet");
            backgroundSheet = content.Load<Texture2D>("Tiles/BackgroundSheet");
            tileSheet = content.Load<Texture2D>("Tiles/TileSheet");
            sawSheet = content.Load<Texture2D>("Tiles/SawSheet");
            pipeSheet = content.Load<Texture2D>("Tiles/PipeSheet");
            enemyBackSheet = content.Load<Texture2D>("Tiles/EnemyBackSheet");

            // The countdown digits and the GetReady banner are loaded as four separate textures
            // from the GetReady folder.
            three = content.Load<Texture2D>("GetReady/Three");
            two = content.Load<Texture2D>("GetReady/Two");
            one = content.Load<Texture2D>("GetReady/One");
            getReady = content.Load<Texture2D>("GetReady/GetReady");
            particle007 = content.Load<Texture2D>("Particles/Particle007");

            // bodyParts is read from the player sprite folder, next to the player sheets loaded at
            // the start of this method.
            bodyParts = content.Load<Texture2D>("Sprites/Player/BodyParts");

            // The chase enemy uses five textures: the base, two blood variants, an open eye and a
            // closed eye. chaseEnemyClosedEye loads the asset named ChaseEnemyClosed.
            chaseEnemy = content.Load<Texture2D>("Tiles/ChaseEnemy");
            chaseEnemyBlood = content.Load<Texture2D>("Tiles/ChaseEnemyBlood");
            chaseEnemyHeavyBlood = content.Load<Texture2D>("Tiles/ChaseEnemyHeavyBlood");
            chaseEnemyClosedEye = content.Load<Texture2D>("Tiles/ChaseEnemyClosed");
            chaseEnemyEye = content.Load<Texture2D>("Tiles/ChaseEnemyEye");

            #endregion

            #region Pause textures
            // retryPic loads PauseAssets/ReloadPic, so the field name and asset name differ.
            pausedTextPic = content.Load<Texture2D>("PauseAssets/PausedText");
            pausePic = content.Load<Texture2D>("PauseAssets/PausePic");
            retryPic = content.Load<Texture2D>("PauseAssets/ReloadPic");
            resumePic = content.Load<Texture2D>("PauseAssets/ResumePic");
            subjectDeceased = content.Load<Texture2D>("PauseAssets/SubjectDeceased");
            pauseStaticBottom = content.Load<Texture2D>("PauseAssets/PauseStaticBottom");
            pauseStaticTop = content.Load<Texture2D>("PauseAssets/PauseStaticTop");
            // screenStatic is filled here from the CrtEffect folder, inside the pause region,
            // which is why it is null until LoadExtraContent has run.
            screenStatic = content.Load<Texture2D>("CrtEffect/ScreenStatic");
            calibratingText = content.Load<Texture2D>("PauseAssets/CalibratingText");
            calibratingSpin = content.Load<Texture2D>("PauseAssets/CalibratingSpin");
            pauseBox = content.Load<Texture2D>("PauseAssets/PauseBox");
            settingsTitle = content.Load<Texture2D>("PauseAssets/SettingsTitle");
            exitTitle = content.Load<Texture2D>("PauseAssets/ExitTitle");
            calibrateTitle = content.Load<Texture2D>("PauseAssets/CalibrateTitle");
            sensitivityTitle = content.Load<Texture2D>("PauseAssets/SensitivityTitle");

            // The pause Touch textures are separate assets from the main-menu ones, for example
            // PauseAssets/BGMOnTouch versus MainMenu/BGMOnTouch. pauseExitTouch loads EjectTouch,
            // calibrateTouch loads CalibrationTouch, and calibrateButtonTouch loads
            // CalibrateTouch.
            resumeTouch = content.Load<Texture2D>("PauseAssets/ResumeTouch");
            pauseMusicOnTouch = content.Load<Texture2D>("PauseAssets/BGMOnTouch");
            pauseMusicOffTouch = content.Load<Texture2D>("PauseAssets/BGMOffTouch");
            pauseSFXOnTouch = content.Load<Texture2D>("PauseAssets/SFXOnTouch");
            pauseSFXOffTouch = content.Load<Texture2D>("PauseAssets/SFXOffTouch");
            pauseExitTouch = content.Load<Texture2D>("PauseAssets/EjectTouch");
            calibrateTouch = content.Load<Texture2D>("PauseAssets/CalibrationTouch");
            sensitivityTouch = content.Load<Texture2D>("PauseAssets/SensitivityTouch");
            acceptTouch = content.Load<Texture2D>("PauseAssets/AcceptTouch");
            calibrateButtonTouch = content.Load<Texture2D>("PauseAssets/CalibrateTouch");
            cancelTouch = content.Load<Texture2D>("PauseAssets/CancelTouch");
            resetTouch = content.Load<Texture2D>("PauseAssets/ResetTouch");
            // sens1 to sens5 are five separate textures, loaded from Sens1 to Sens5 in order.
            sens1 = content.Load<Texture2D>("PauseAssets/Sens1");
            sens2 = content.Load<Texture2D>("PauseAssets/Sens2");
            sens3 = content.Load<Texture2D>("PauseAssets/Sens3");
            sens4 = content.Load<Texture2D>("PauseAssets/Sens4");
            sens5 = content.Load<Texture2D>("PauseAssets/Sens5");
            sensPlusTexTouch = content.Load<Texture2D>("PauseAssets/SensPlusTexTouch");
            sensMinusTexTouch = content.Load<Texture2D>("PauseAssets/SensMinusTexTouch");
            dotLine = content.Load<Texture2D>("PauseAssets/DotLine");
            #endregion

            #region Results Textures
            // The results region reads its panels from LevelSelect but takes the rate button pair
            // from MainMenu.
            resultsBox = content.Load<Texture2D>("LevelSelect/ResultsBox");
            completeTitle = content.Load<Texture2D>("LevelSelect/ResultTitle");
            enjoyingGame = content.Load<Texture2D>("LevelSelect/EnjoyingGame");
            totalDeathsTex = content.Load<Texture2D>("LevelSelect/TotalDeaths");
            totalTime = content.Load<Texture2D>("LevelSelect/TotalTime");
            newBest = content.Load<Texture2D>("LevelSelect/NewBest");
            rateButton = content.Load<Texture2D>("MainMenu/RateButton");
            rateButtonTouch = content.Load<Texture2D>("MainMenu/RateButtonTouch");
            #endregion
                // stageTitleC1 to stageTitleC5 load the Stage1Title to Stage5Title assets. They
                // come after the results region, so a failure in an earlier Load leaves them null.
                stageTitleC1 = content.Load<Texture2D>("LevelSelect/Stage1Title");
                stageTitleC2 = content.Load<Texture2D>("LevelSelect/Stage2Title");
                stageTitleC3 = content.Load<Texture2D>("LevelSelect/Stage3Title");
                stageTitleC4 = content.Load<Texture2D>("LevelSelect/Stage4Title");
                stageTitleC5 = content.Load<Texture2D>("LevelSelect/Stage5Title");
            // Setting the flag last means a true value shows that every field assigned in this
            // method has been loaded.
            initialisedExtras = true;
        }
    }
}
