using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Android.Content;

namespace OCD
{
    /// <summary>
    /// Holds the stack of screens. Each frame it reads the input, updates every screen from the
    /// top down, gives the input to the top screen that is on, and draws the visible screens from
    /// the bottom up. The screens draw into renderTarget, a 1280x768 picture that is then scaled
    /// to fit the back buffer, centred, through the CRT effect. It also keeps what the screens
    /// share: the SpriteBatch, the Google Play helper and the pre-built HUD texts.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();
        InputState input = new InputState();
        bool isInitialized;
        // Where renderTarget lands on the back buffer.
        Rectangle presentRect;

        public GooglePlayHelper helper;
        public CrtEffect crtEffect = new CrtEffect();

        /// <summary>
        /// The 1280x768 picture every screen draws into. It keeps its contents when another
        /// target is bound in between, so a screen can draw into it, use a target of its own and
        /// come back.
        /// </summary>
        public RenderTarget2D renderTarget;

        /// <summary>
        /// The offset of the picture on the back buffer, to subtract from a raw touch position.
        /// </summary>
        public Vector2 InputTranslate;

        /// <summary>
        /// Scales a touch position, after InputTranslate is subtracted, into 1280x768 layout
        /// space.
        /// </summary>
        public Matrix InputScale = Matrix.Identity;

        // Captions of the level's security camera, picked by the level's last digit.
        public StringBuilderMg cam1 = Text("CAM 01"), cam2 = Text("CAM 02"), cam3 = Text("CAM 03"),
            cam4 = Text("CAM 04"), cam5 = Text("CAM 05"), cam6 = Text("CAM 06"), cam7 = Text("CAM 07"),
            cam8 = Text("CAM 08"), cam9 = Text("CAM 09"), cam10 = Text("CAM 10");
        public StringBuilderMg pauseString = Text("PAUSE"), resumeString = Text("RESUME"), retryString = Text("RETRY");

        /// <summary>
        /// Refilled by the level on each death with "#0007  DECEASED" and the like.
        /// </summary>
        public StringBuilderMg deceasedString = new StringBuilderMg(20);

        public SpriteBatch SpriteBatch { get; private set; }

        public ScreenManager(Game game, GooglePlayHelper helper)
            : base(game)
        {
            this.helper = helper;
        }

        static StringBuilderMg Text(string text)
        {
            StringBuilderMg builder = new StringBuilderMg(text.Length);
            builder.Append(text);
            return builder;
        }

        public override void Initialize()
        {
            // The base loads the content, so the screens added before this point are loaded
            // there.
            base.Initialize();

            isInitialized = true;
        }

        /// <summary>
        /// Loads the shared assets first, because every screen's LoadContent uses them.
        /// </summary>
        protected override void LoadContent()
        {
            if (!GlobalAssets.initialised)
            {
                GlobalAssets.LoadContent(Game.Content);
            }

            SpriteBatch = new SpriteBatch(GraphicsDevice);
            renderTarget = new RenderTarget2D(GraphicsDevice, 1280, 768, false, SurfaceFormat.Color,
                DepthFormat.None, 0, RenderTargetUsage.PreserveContents);

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Fit the 1280x768 picture into the back buffer, keeping its shape.
            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            float scale = Math.Min(pp.BackBufferWidth / 1280f, pp.BackBufferHeight / 768f);
            int width = (int)(1280 * scale);
            int height = (int)(768 * scale);
            presentRect = new Rectangle((pp.BackBufferWidth - width) / 2, (pp.BackBufferHeight - height) / 2, width, height);
            InputTranslate = new Vector2(presentRect.X, presentRect.Y);
            InputScale = Matrix.CreateScale(1280f / width);

            input.Update(InputTranslate, InputScale);
            crtEffect.Update(gameTime);

            // Screens may add or remove screens while they update, so a copy is walked.
            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    // The first screen that is on gets the input; the ones below do not.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    // Anything but a popup covers the screens below it.
                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the visible screens into renderTarget, then presents it on the back buffer.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.SetRenderTarget(renderTarget);
            GraphicsDevice.Clear(Color.Black);

            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    screen.Draw(gameTime);
                }
            }

            GraphicsDevice.SetRenderTarget(null);
            GraphicsDevice.Clear(Color.Black);
            crtEffect.Draw(SpriteBatch, renderTarget, presentRect);
        }

        /// <summary>
        /// Puts the screen on top, loading it first if the manager is already running, and
        /// switches the TouchPanel to its gestures.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);

            TouchPanel.EnabledGestures = screen.EnabledGestures;
        }

        /// <summary>
        /// Takes the screen off the stack at once and unloads it. Removing a screen that is not
        /// on the stack does nothing, so a screen is never unloaded twice.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (!screens.Contains(screen))
            {
                return;
            }

            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screensToUpdate.Remove(screen);

            if (screens.Count > 0)
            {
                TouchPanel.EnabledGestures = screens[screens.Count - 1].EnabledGestures;
            }
        }

        /// <summary>
        /// A copy of the stack, bottom first, that stays valid while screens are removed.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Opens the game's store page so the player can rate it: the store app first, the web
        /// page if no app takes it. Once a page has opened, the player counts as having rated.
        /// </summary>
        public void RateGame()
        {
            string package = Microsoft.Xna.Framework.Game.Activity.ApplicationContext.PackageName;
            try
            {
                Microsoft.Xna.Framework.Game.Activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + package)));
            }
            catch
            {
                try
                {
                    Microsoft.Xna.Framework.Game.Activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + package)));
                }
                catch
                {
                    return;
                }
            }

            SaveComponent.isRated = true;
            SaveComponent.SaveSoundOptions();
        }
    }
}
