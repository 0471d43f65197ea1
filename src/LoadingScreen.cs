using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;


namespace OCD
{
    /// <summary>
    ///  The loading screen is mostly used to load content into the game ready for use, but is also used
    ///  to bypass other times in the game when screen transitions have to occur.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        /// <summary>
        /// otherScreensAreGone is set in Draw, not Update. Once set it is never cleared.
        /// </summary>
        bool loadingIsSlow, otherScreensAreGone;
        ContentManager content;
        GameScreen[] screensToLoad;
        //virtual render target for the loading screen
        RenderTarget2D screenTarget;
        //Vector2's for loading images, alpha for transition fades
        Vector2 barPos, loadTexPos, standByPos, stringWidth;
        Color TransitionColor;
        /// <summary>
        /// The wait only counts down after the other screens are gone. It is public so callers can
        /// change the pause before it starts.
        /// </summary>
        public TimeSpan artificialWait = TimeSpan.FromSeconds(1);
        Vector2 stringPos;
        string text = "Loading";

        /// <summary>
        /// The loading screen. Used to load certain amounts of the game's content directly before loading the game screen.
        /// This is used to achieve a smoother level transition, and prevent a hang when the game attempts to load the
        /// StageTransitionScreen content too early.
        /// </summary>
        /// <param name="screenManager">The screen manager.</param>
        /// <param name="loadingIsSlow">Switch to see if loading is slow, operates with the original project</param>
        /// <param name="screensToLoad">Parameters for the screen to load, passed when the new screen is created.</param>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            // The screen fades in over half a second. With an off time of zero, it disappears at
            // once when it is removed.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0);
            // This screen is not serializable, so it is not meant to be restored as part of a
            // saved screen stack.
            this.IsSerializable = false;

            // When loading is not slow, no content is loaded and no render target is created. Draw
            // then renders nothing, and UnloadContent sees a null target.
            if (loadingIsSlow)
            {
                content = screenManager.Game.Content;

                //Change CRT Twitch time
                screenManager.crtEffect.twitchTime = TimeSpan.FromSeconds(60);

                //Set positions of bar and "Loading" text
                loadTexPos = new Vector2(640 - GlobalAssets.testSymbol.Width / 2, 384 - GlobalAssets.testSymbol.Height / 2);
                barPos = new Vector2(640 - GlobalAssets.testBar.Width / 2, 384 - GlobalAssets.testBar.Height / 2);
                standByPos = new Vector2(640 - GlobalAssets.standBy.Width / 2, 384 - GlobalAssets.standBy.Height / 2);

                //Screen's size is enough
                screenTarget = new RenderTarget2D(screenManager.GraphicsDevice, 1280, 768);
                stringWidth = GlobalAssets.symTextFont.MeasureString(text);
                stringPos = new Vector2(640 - stringWidth.X / 2, 160);

                // Skipped when the extras flag is already set, so repeated loads do not reload the
                // shared assets.
                if (!GlobalAssets.initialisedExtras)
                {
                    //Start and stop all in the songs, the songs themselves are initialised during the StageTransitionScreen
                    if (AudioManagerClass.MusicDisabled == false)
                    {
                        try
                        {
                            if (!MainActivity.isCustomMusicPlaying && AudioManagerClass.bgMusic)
                            {
                                // Each song is played and immediately paused, so both have been
                                // started once before gameplay needs them.
                                MediaPlayer.Play(AudioManagerClass.levelCompleteSong);
                                MediaPlayer.Pause();
                                MediaPlayer.Play(AudioManagerClass.gameplaySong);
                                MediaPlayer.Pause();
                            }
                        }
                        catch (InstancePlayLimitException)
                        {

                        }
                        catch (NoAudioHardwareException)
                        {
                            // Without audio hardware, music is disabled so later checks of
                            // MusicDisabled skip playback.
                            AudioManagerClass.MusicDisabled = true;
                        }
                    }

                    //load content into instances in the GlobalAssets class, accessable by all classes
                    GlobalAssets.LoadExtraContent(content);
                }
            }
        }

        /// <summary>
        /// Load the screens to be loaded, then set te screen to the new loading screen. We excpect both screens to
        /// load as well, call from Menu Screen.
        /// </summary>
        /// <param name="screenManager">The screen manager.</param>
        /// <param name="loadingIsSlow">Loading is slow, or fast.</param>
        /// <param name="controllingPlayer">The controlling player.</param>
        /// <param name="screensToLoad">The screens to load.</param>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
            {
                // Every existing screen is told to exit before the loader is added. Draw then
                // waits until the loader is the only screen left.
                screen.ExitScreen();
            }

            // Make load screen
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            // The loader is added under the same controlling player that the loaded screens later
            // receive.
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        /// <summary>
        /// Unloads the existing screen target.
        /// </summary>
        public override void UnloadContent()
        {
            // screenTarget is only created on the slow path, so it can be null here.
            if (screenTarget != null)
            {
                screenTarget.Dispose();
            }
            base.UnloadContent();
        }


        /// <summary>
        /// Updates the state of the loading screen.
        /// </summary>
        /// <param name="gameTime">The gametime.</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // TransitionAlpha is applied to all three colour channels, fading the images in from
            // black.
            TransitionColor = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha);

            if (otherScreensAreGone)
            {
                //artificially wait to allow Appodeal to cache the video
                artificialWait -= gameTime.ElapsedGameTime;

                if (artificialWait <= TimeSpan.Zero)
                {
                    // Remove the load screen.
                    ScreenManager.RemoveScreen(this);

                    // If there is a screen for the loader to load, then add it.
                    foreach (GameScreen screen in screensToLoad)
                    {
                        // Null entries in screensToLoad are skipped.
                        if (screen != null)
                        {
                            ScreenManager.AddScreen(screen, ControllingPlayer);
                        }
                    }

                    // Once the load has finished, we use ResetElapsedTime to tell the game's
                    // timing mechanism that we have just finished a very long frame, and that
                    // it should not try to catch up.
                    ScreenManager.Game.ResetElapsedTime();
                }
            }
        }

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough to just test
            // ScreenState == ScreenState.Active: when the screen is covered by a popup
            // this will be updated but not drawn! We must put the load until after
            // the screen has finished drawing itself, which Draw lets us control.
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

            // Drawing takes two passes. The scene is drawn plainly into screenTarget, then drawn
            // onto the manager's render target through the rgbSplit effect.
            if (loadingIsSlow)
            {
                //begin new screenTarget
                ScreenManager.GraphicsDevice.SetRenderTarget(screenTarget);

                //clear
                ScreenManager.GraphicsDevice.Clear(Color.Transparent);

                //draw new image without effect
                ScreenManager.SpriteBatch.Begin();
                ScreenManager.SpriteBatch.Draw(GlobalAssets.background, Global.screenSize, TransitionColor);
                ScreenManager.SpriteBatch.Draw(GlobalAssets.testSymbol, loadTexPos, null, TransitionColor);
                ScreenManager.SpriteBatch.Draw(GlobalAssets.testBar, barPos, null, TransitionColor);
                ScreenManager.SpriteBatch.Draw(GlobalAssets.standBy, standByPos, null, TransitionColor);
                // The "Loading" text uses plain black rather than TransitionColor, so it does not
                // fade in.
                ScreenManager.SpriteBatch.DrawString(GlobalAssets.symTextFont, text, stringPos, Color.Black);
                ScreenManager.SpriteBatch.End();

                //reset the render target
                ScreenManager.GraphicsDevice.SetRenderTarget(ScreenManager.renderTarget);

                //clear window
                ScreenManager.GraphicsDevice.Clear(Color.Transparent);

                //draw screenTarget onto finalTarget
                ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, GlobalAssets.rgbSplit);
                ScreenManager.SpriteBatch.Draw(screenTarget, Vector2.Zero, Color.White);
                ScreenManager.SpriteBatch.End();
            }
        }
    }
}
