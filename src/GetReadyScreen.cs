/*
 * Shows a pre-level screen with the stage name, a tap target and back and play buttons, then runs
 * a three-second beeping countdown before handing over to the level. The constructor picks the
 * stage label from levelIndex, and LoadContent centres every asset and creates the off-screen
 * render target. HandleInput sets begin from a tap on the centre symbol or a release on the play
 * button, or leaves for the level select through either back control. Once begin is set, Update
 * counts timer down, plays a beep at each whole second and exits at zero. Draw chooses which digit
 * to show from the same timer.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Android.Gms.Analytics;

namespace OCD {
  // Countdown screen shown before a level starts.
  class GetReadyScreen : GameScreen {
    Vector2 preparePos;

    Vector2 barPos;

    Vector2 getReadyPos;

    Vector2 onePos;

    Vector2 twoPos;

    Vector2 threePos;

    Rectangle tapBox;

    /// <summary>
    /// Set once the player commits to the level; it starts the countdown, hides the buttons and
    /// blocks further back or play input.
    /// </summary>
    public bool begin;

    /// <summary>
    /// Counts down from 3 seconds only while begin is true; Update and Draw both compare it against
    /// whole seconds.
    /// </summary>
    public TimeSpan timer = TimeSpan.FromSeconds(3);

    int levelIndex;

    string stageNumber;

    Rectangle backPosition;

    Rectangle playPosition;

    Vector2 stringWidth;

    Vector2 playPosTouch;

    Vector2 backPosTouch;

    RenderTarget2D screenTarget;

    public GetReadyScreen(int levelIndex) {
      EnabledGestures = GestureType.Tap;
      TransitionOnTime = TimeSpan.FromSeconds(0);
      TransitionOffTime = TimeSpan.FromSeconds(0);
      this.levelIndex = levelIndex;
      #region MAKE Selected stage name
      // These check which stage you're currently in, which happens every time you enter this
      // screen.
      if (levelIndex == -1) {
        // Only these seven index values produce a label; any other levelIndex leaves stageNumber
        // at its default.
        stageNumber = "STAGE 1";
      }
      if (levelIndex == 9) {
        stageNumber = "STAGE 2";
      }
      if (levelIndex == 19) {
        stageNumber = "STAGE 3";
      }
      if (levelIndex == 29) {
        stageNumber = "STAGE 4";
      }
      if (levelIndex == 39) {
        stageNumber = "STAGE 5";
      }
      if (levelIndex == 49) {
        stageNumber = "STAGE 6";
      }
      if (levelIndex == 59) {
        stageNumber = "STAGE 7";
      }
      #endregion
    }

    #region NegDrawableLoad and other raw code
    public override void LoadContent() {
      // Centres each texture on the 1280x768 canvas at (640, 384). For example, a 201-pixel-wide
      // texture gives 640 - 100 = 540, because the integer division drops the half pixel.
      ScreenManager.crtEffect.twitchTime = TimeSpan.FromSeconds(2f);
      // Asset positioning.
      preparePos = new Vector2(640 - GlobalAssets.testSymbol.Width / 2, 384 - GlobalAssets.testSymbol.Height / 2);
      barPos = new Vector2(640 - GlobalAssets.testBar.Width / 2, 384 - GlobalAssets.testBar.Height / 2);
      getReadyPos = new Vector2(640 - GlobalAssets.getReady.Width / 2, 384 - GlobalAssets.getReady.Height / 2);
      onePos = new Vector2(640 - GlobalAssets.one.Width / 2, 384 - GlobalAssets.one.Height / 2);
      twoPos = new Vector2(640 - GlobalAssets.two.Width / 2, 384 - GlobalAssets.two.Height / 2);
      threePos = new Vector2(640 - GlobalAssets.three.Width / 2, 384 - GlobalAssets.three.Height / 2);
      // Back button position
      backPosition = new Rectangle(100, 625, GlobalAssets.backButton.Width, GlobalAssets.backButton.Height);
      // Used to keep a slight offset, since the OnTouch version is slightly larger than the
      // backPosition rect.
      backPosTouch = new Vector2(backPosition.X + 4, backPosition.Y + 4);
      // Play Button position
      playPosition = new Rectangle(1020, 625, GlobalAssets.playGameButton.Width, GlobalAssets.playGameButton.Height);
      // Keeps in line with the play button.
      playPosTouch = new Vector2(playPosition.X + 4, playPosition.Y + 4);
      // Start the level when tapped.
      tapBox = new Rectangle(640 - GlobalAssets.testSymbol.Width / 2, 384 - GlobalAssets.testSymbol.Height / 2, GlobalAssets.testSymbol.Width, GlobalAssets.testSymbol.Height);
      // Stup the stage number to be shown on the screen in the selected stage.
      stringWidth = GlobalAssets.symTextFont.MeasureString(stageNumber);
      // Horizontally centres the label by subtracting half its measured width; the vertical
      // position is fixed at 160.
      stringPos = new Vector2(640f - stringWidth.X / 2f, 160f);

      // Make the new screentarget for the main game canvas to be drawn to
      screenTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);

      // Purchased users get the gameplay song here. Unpurchased users get it from the switchSong
      // check in Update instead.
      if (AudioManagerClass.bgMusic && MainActivity.hasPurchased && !AudioManagerClass.MusicDisabled) {
        MediaPlayer.Volume = 1f;
        MediaPlayer.Play(AudioManagerClass.gameplaySong);
        MediaPlayer.IsRepeating = true;
      }


    }

    Vector2 stringPos;

    #region start update (unnecessary)
    public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
      base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
      // With both transition times set to zero, this tint is recomputed every frame from
      // TransitionAlpha and applied to every sprite except the stage label.
      TransitionColor = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha);

      // Starts the looping gameplay song for unpurchased users once no ad is playing. Clearing
      // switchSong afterwards keeps it from restarting on every frame.
      if (!MainActivity.hasPurchased && !SaveComponent.adIsPlaying && AudioManagerClass.bgMusic && SaveComponent.switchSong && !AudioManagerClass.MusicDisabled) {
        MediaPlayer.Volume = 1f;
        MediaPlayer.Play(AudioManagerClass.gameplaySong);
        MediaPlayer.IsRepeating = true;
        SaveComponent.switchSong = false;
      }

      // Simple countdown mechanism to play the level after the user is ready
      if (begin) {
        timer -= gameTime.ElapsedGameTime;
      }
      #region beeps
      // The first beep fires on the frame begin becomes true, because timer is still 3 seconds.
      // Each flag limits its beep to a single play.
      if (timer <= TimeSpan.FromSeconds(3) && begin && !beep1) {
        AudioManagerClass.PlaySoundWithPitch("MenuBeep",0.2f);
        beep1 = true;
      }
      // Needs no begin check, because timer only drops below 3 seconds after begin is set.
      if (timer <= TimeSpan.FromSeconds(2) && !beep2) {
         AudioManagerClass.PlaySoundWithPitch("MenuBeep",0.2f);
        beep2 = true;
      }
      if (timer <= TimeSpan.FromSeconds(1) && !beep3) {
        AudioManagerClass.PlaySoundWithPitch("MenuBeep",0.2f);
        beep3 = true;
      }
      // Also catches a timer that jumps past zero in one long frame, since the test is less than
      // or equal.
      if (timer <= TimeSpan.FromSeconds(0)) {
        SaveComponent.isPlaying = true;
        ExitScreen();
      }
      #endregion
    }
    #endregion
    Color TransitionColor;

    //method UnloadContent
    public override void UnloadContent() {
      // Pairs with the render target created in LoadContent, so LoadContent must have run first.
      screenTarget.Dispose();
      base.UnloadContent();
    }

    bool beep1 = false;
    bool beep2 = false;
    bool beep3 = false;

    #region Misc Declarations and Method Start
    TouchCollection touchCollection;
    TouchLocationState previousTouch;
    bool touchBack = false;
    bool wasTouchingBack = false;
    bool clickInBack;
    bool touchPlay = false;
    bool wasTouchingPlay = false;
    bool clickInPlay;

    public override void HandleInput(InputState input) {

      // Saves last frame's hover state before clearing it. Any frame without a touch therefore
      // leaves both buttons unhighlighted, and the wasTouching values let the code detect the
      // finger sliding off a button.
      wasTouchingBack = touchBack;
      touchBack = false;
      wasTouchingPlay = touchPlay;
      touchPlay = false;

      if (ScreenState == ScreenState.Active) {
        #endregion
        PlayerIndex player;
        // Hardware back button returns to the stage select.
        if (!begin && (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out player))) {
          // The hardware back button opens the stage's own page, as the on-screen back button
          // does; levelIndex 100 opens page 7.
          if (levelIndex == -1) {
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(0, true));
          }
          if (levelIndex == 9) {
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(1, true));
          }
          if (levelIndex == 19) {
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(2, true));
          }
          if (levelIndex == 29) {
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(3, true));
          }
          if (levelIndex == 39) {
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(4, true));
          }
          if (levelIndex == 49) {
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(5, true));
          }
          if (levelIndex == 59) {
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(6, true));
          }
          if (levelIndex == 100) {
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(7, true));
          }
          //analytics
          try {
            if (ScreenManager.helper.tracker != null) {
              ScreenManager.helper.tracker.SetScreenName("Stage Select");
              ScreenManager.helper.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
            }
          } catch {

          }
        }
        // Tap gestures only start the countdown when they land on the central symbol's rectangle.
        // The tap position is used exactly as the gesture reports it.
        foreach (GestureSample sample in input.Gestures) {
          if (sample.GestureType == GestureType.Tap) {
            Point point = new Point((int)sample.Position.X, (int)sample.Position.Y);
            // If the player taps, enter the level
            if (!begin && tapBox.Contains(point)) {
              begin = true;
              // The first successful start clears firstPlay and saves it right away, so it only
              // happens once.
              if (SaveComponent.firstPlay) {
                SaveComponent.firstPlay = false;
                SaveComponent.SaveSoundOptions();
              }
            }
          }
        }
        touchCollection = input.TouchState;
        // Reads only the first touch point, and only before the countdown begins. This prevents
        // leaving the screen mid-countdown.
        if (touchCollection.Count > 0 && !begin) {
          // Needed for touch operation, also works with mouse input (WindowsGL) MAGIC
          Vector2 touchTranslate = Vector2.Transform(touchCollection[0].Position - ScreenManager.InputTranslate, ScreenManager.InputScale);
          // Maps the raw touch position into the 1280x768 layout space used by the button
          // rectangles.
          Point point = new Point((int)touchTranslate.X, (int)touchTranslate.Y);
          if (backPosition.Contains(point)) {
            touchBack = true;

          }
          else {
            touchBack = false;
          }
          // When the finger leaves the back button, the click-out sound plays and clickInBack is
          // cleared, so re-entering the button plays the click-in sound again.
          if (wasTouchingBack && !touchBack) {
            AudioManagerClass.PlaySound("ClickOut");
            clickInBack = false;
          }

          if (touchBack && !clickInBack) {

            AudioManagerClass.ClickInSound();
            clickInBack = true;
          }
          // A press counts only on a release inside the button that follows a Pressed or Moved
          // state on the previous frame. A touch that merely rests on the button does nothing.
          if (((backPosition.Contains(point) && ((touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved) || (touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed)))) == true) {

            clickInBack = false;
            // Back to Level Select
            if (!AudioManagerClass.MusicDisabled) {
              // Stopping the song before returning to the level select is skipped while custom
              // music plays. A missing-audio exception marks music as disabled, which stops later
              // MediaPlayer calls.
              try {
                if (!MainActivity.isCustomMusicPlaying && AudioManagerClass.bgMusic) {
                  MediaPlayer.Stop();
                }
              }
              catch (InstancePlayLimitException) {

              }
              catch (NoAudioHardwareException) {
                AudioManagerClass.MusicDisabled = true;
              }
            }
            // Each case reopens the stage's own level select page, index 0 to 6, on top of a fresh
            // main menu.
            if (levelIndex == -1) {
              LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(0, true));
            }

            if (levelIndex == 9) {
              LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(1, true));
            }

            if (levelIndex == 19) {
              LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(2, true));
            }
            if (levelIndex == 29) {
              LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(3, true));
            }
            if (levelIndex == 39) {
              LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(4, true));
            }
            if (levelIndex == 49) {
              LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(5, true));
            }
            if (levelIndex == 59) {
              LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new MainMenuScreen(), new LevelSelectScreen(6, true));
            }
            //analytics
            try {
              if (ScreenManager.helper.tracker != null) {
                ScreenManager.helper.tracker.SetScreenName("Stage Select");
                ScreenManager.helper.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
              }
            } catch {

            }
          }
          /////Play Button  
          if (playPosition.Contains(point)) {
            touchPlay = true;
          }
          else {
            touchPlay = false;
          }
          // This is how OnTouch is detected.
          if (wasTouchingPlay && !touchPlay) {
            AudioManagerClass.PlaySound("ClickOut");
            clickInPlay = false;
          }
          if (touchPlay && !clickInPlay) {
            clickInPlay = true;
          }

          if (((playPosition.Contains(point) && ((touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved) || (touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed)))) == true) {

            // Starts the same countdown as tapping the centre symbol. The first-play flag is not
            // cleared on this path.
            begin = true;
            clickInPlay = false;
          }
          // Updated only while a touch exists and begin is false. The release test on the next
          // frame compares against this state.
          previousTouch = touchCollection[0].State;
        }
      }
    }


    #region Draw Method

    public override void Draw(GameTime gameTime) {

      // Draws the whole scene into the 1280x768 screenTarget first. The finished image is then
      // composited in a single draw through the rgbSplit effect.
      ScreenManager.GraphicsDevice.SetRenderTarget(screenTarget);
      ScreenManager.GraphicsDevice.Clear(Color.Transparent);
      // draw background
      ScreenManager.SpriteBatch.Begin();
      ScreenManager.SpriteBatch.Draw(GlobalAssets.background, Global.screenSize, TransitionColor);
      // Draw the symbol
      ScreenManager.SpriteBatch.Draw(GlobalAssets.testSymbol, preparePos, TransitionColor);
      // If the user hasn't tapped the screen, draw the bar and getReady text
      if (!begin) {
        ScreenManager.SpriteBatch.Draw(GlobalAssets.testBar, barPos, TransitionColor);
        ScreenManager.SpriteBatch.Draw(GlobalAssets.getReady, getReadyPos, TransitionColor);
      }
      // If in the 3-2 second range, draw 3.
      if (timer >= TimeSpan.FromSeconds(2) && timer <= TimeSpan.FromSeconds(3) && begin) {
        ScreenManager.SpriteBatch.Draw(GlobalAssets.three, threePos, TransitionColor);
      }
      // If in the 2-1 timespan, draw "2"
      if (timer < TimeSpan.FromSeconds(2) && (timer > TimeSpan.FromSeconds(1))) {
        ScreenManager.SpriteBatch.Draw(GlobalAssets.two, twoPos, TransitionColor);
      }
      // If 1 or below, draw the asset for 1.
      if (timer <= TimeSpan.FromSeconds(1)) {
        ScreenManager.SpriteBatch.Draw(GlobalAssets.one, onePos, TransitionColor);
      }
      // The stage name, centered near the top
      ScreenManager.SpriteBatch.DrawString(GlobalAssets.symTextFont, stageNumber, stringPos, Color.Black);
      // If the back button has been touched, draw one "version"
      if (!begin) {
        // The touch variants are drawn at a position offset by 4 pixels from the normal button's
        // top-left corner.
        if (touchBack) {
          ScreenManager.SpriteBatch.Draw(GlobalAssets.backButtonTouch, backPosTouch, TransitionColor);
        }
        // Otherwise, draw the other.
        else {
          ScreenManager.SpriteBatch.Draw(GlobalAssets.backButton, backPosition, TransitionColor);
        }
        // If the play button has been touched, draw one version
        if (touchPlay) {
          ScreenManager.SpriteBatch.Draw(GlobalAssets.playGameButtonTouch, playPosTouch, TransitionColor);
        }
        // Otherwise, draw the other
        else {
          ScreenManager.SpriteBatch.Draw(GlobalAssets.playGameButton, playPosition, TransitionColor);
        }
      }
      ScreenManager.SpriteBatch.End();
      // Switches back to the screen manager's shared target, which is cleared before the
      // composited canvas is drawn onto it.
      ScreenManager.GraphicsDevice.SetRenderTarget(ScreenManager.renderTarget);
      ScreenManager.GraphicsDevice.Clear(Color.Transparent);
      ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred,
        BlendState.AlphaBlend,
        null,
        null,
        null,
        GlobalAssets.rgbSplit);
      ScreenManager.SpriteBatch.Draw(screenTarget, Vector2.Zero, Color.White);
      ScreenManager.SpriteBatch.End();
      #endregion
    }

    #endregion
  }
}
