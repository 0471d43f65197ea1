/*
 * Runs the game's main menu: it lays out the menu buttons, turns touches into taps on them and
 * draws everything through a post-processing pass. LoadContent works out every rectangle and
 * centre point from texture sizes in a 1280x768 layout, so it must run before HandleInput or Draw,
 * which both read those fields. Each frame, HandleInput maps the first touch into that layout,
 * sets a pressed flag per button with click-in and click-out sounds, and acts when a touch is
 * released inside a button. Draw reads the same flags to shrink or swap the textures of pressed
 * buttons. Taps push other screens, toggle saved sound options, show Android dialogs or launch
 * external apps through intents.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using Android.Gms.Games;
using Android.Gms.Analytics;
using Android.Gms.Common;

using Android;
using Android.App;
using Android.Util;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;

namespace OCD
{
    /// <summary>
    /// Menu screen whose buttons are all hand-placed rectangles rather than menu entries; every
    /// button repeats the same touch, sound and tap pattern in HandleInput and the same pressed or
    /// unpressed choice in Draw.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region fields

        /// <summary>
        /// Hit-test rectangles for taps, and destination rectangles for sprites drawn at their
        /// natural size, all in the 1280x768 layout space that touches are mapped into.
        /// </summary>
        Rectangle playButtonRect, rateRect, creditsRect, achievementRect, titlesPos,
            playBackgroundPos, musicRect, sfxRect, facebookRect, twitterRect, findUsRect,
            achievementTextPos, rateTextPos, creditsTextPos;
        /// <summary>
        /// Each origin is half its texture's size, so drawing at a Pos with its Origin centres the
        /// sprite on Pos, and the pressed scale of 0.9 shrinks it around its middle rather than
        /// toward a corner.
        /// </summary>
        Vector2 playButtonOrigin, playButtonPos, rateOrigin, ratePos, creditsOrigin, creditsPos,
            achievementOrigin, achievementPos, musicOrigin, musicPos, sfxOrigin, sfxPos,
            facebookOrigin, facebookPos, twitterOrigin, twitterPos, playTriangleOrigin, playTrianglePos;

        /// <summary>
        /// Sum of elapsed seconds, passed straight to Draw as the play button's rotation in
        /// radians, so the button turns at one radian per second.
        /// </summary>
        float rotation;
        /// <summary>
        /// True while the first touch lies inside that button on the current frame; HandleInput
        /// clears them all at the start of each call and Draw uses them to pick the pressed look.
        /// </summary>
        bool touchPlay, touchAchievements, touchRate, touchCredits, touchMusic, touchSfx, touchFacebook, touchTwitter;

        /// <summary>
        /// Touches read from InputState on the latest HandleInput call; only element 0 is ever
        /// examined.
        /// </summary>
        TouchCollection touchCollection;
        /// <summary>
        /// State of the first touch on the last frame that had a touch; a release only counts as a
        /// tap when this was Pressed or Moved.
        /// </summary>
        TouchLocationState previousTouch;
	    /// <summary>
	    /// Off-screen target the whole menu is drawn into before the rgbSplit effect pass; created
	    /// in LoadContent and disposed in UnloadContent.
	    /// </summary>
	    RenderTarget2D screenTarget;
        /// <summary>
        /// Text drawn in the corner of the menu, built once in LoadContent from
        /// SaveComponent.buildNumber with a "V" prefix.
        /// </summary>
        string buildNumber;

        /// <summary>
        /// wasTouching* keep the previous frame's touch flag so HandleInput can tell when the
        /// finger slides off a button, and clickIn* record that the click-in sound already played,
        /// so it sounds once per entry instead of every frame.
        /// </summary>
        bool wasTouchingPlay, clickInPlay, wasTouchingAchievements, clickInAchievements, 
            wasTouchingCredits, clickInCredits, wasTouchingRate, clickInRate, wasTouchingMusic, clickInMusic, 
            wasTouchingSfx, clickInSfx, wasTouchingFacebook, clickInFacebook, wasTouchingTwitter, clickInTwitter;

        /// <summary>
        /// Grey tint built from TransitionAlpha and applied to every sprite, so the whole menu
        /// fades in from black during the transition.
        /// </summary>
        Color TransitionColor;
        /// <summary>
        /// The *BackgroundPos values are top-left corners worked out from button centres, and the
        /// *TouchPos values are centres moved 2 px right and down, where the pressed textures are
        /// drawn.
        /// </summary>
        Vector2 buildPos, buildScale, rateBackgroundPos, achieveBackgroundPos, creditsBackgroundPos,
            musicTouchPos, sfxTouchPos, facebookTouchPos, twitterTouchPos;

        #endregion fields

        #region Initialization

        /// <summary>
        /// Sets a half-second fade-in with no fade-out, so leaving the menu is instant, and flags
        /// SaveComponent that a menu is showing.
        /// </summary>
        public MainMenuScreen()
            : base("MAIN MENU")
        {
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0);
            SaveComponent.isMenus = true;
        }


        /// <summary>
        /// Builds the whole layout from texture sizes; every position below depends on GlobalAssets
        /// already holding loaded textures.
        /// </summary>
        public override void LoadContent()
        {
            //save current build number
            buildNumber = "V" + SaveComponent.buildNumber;

            //crt effect details
            this.ScreenManager.crtEffect.twitchTime = TimeSpan.FromSeconds(2);

			// Menu music starts only when the bgMusic option is on and isCustomMusicPlaying is
			// false; otherwise whatever is playing is left alone.
			if (AudioManagerClass.bgMusic && !MainActivity.isCustomMusicPlaying)
			{
				AudioManagerClass.PlayLoopingSound("SongMenu");
			}
            #region position rectangles

            //creating position rectangles
            titlesPos = new Rectangle(640 - GlobalAssets.titles.Width / 2, 90, GlobalAssets.titles.Width, GlobalAssets.titles.Height);
            // Centred horizontally on x 640, half of the 1280-wide layout, with its top at y 280.
            playBackgroundPos = new Rectangle(640 - GlobalAssets.playBackground.Width / 2, 280, 
                GlobalAssets.playBackground.Width, GlobalAssets.playBackground.Height);

            //play
            playButtonOrigin = new Vector2(GlobalAssets.playButton.Width / 2, GlobalAssets.playButton.Height / 2);
            // A fixed 150x150 hit box centred on the play button: x runs 565 to 715 around 640,
            // and the top is the background's vertical centre minus 75, so it centres on the same
            // point as playButtonPos whatever the texture size.
            playButtonRect = new Rectangle(565, 
                (playBackgroundPos.Y + GlobalAssets.playBackground.Height / 2) - 75, 150, 150);
            playButtonPos = new Vector2(640, playBackgroundPos.Y + GlobalAssets.playBackground.Height / 2);
            playTriangleOrigin = new Vector2(GlobalAssets.playTriangle.Width /2, 
                GlobalAssets.playTriangle.Height / 2);
            // The triangle is centred 6 px to the right of the button's centre and, unlike the
            // button, is never rotated.
            playTrianglePos = new Vector2(646, playBackgroundPos.Y + GlobalAssets.playBackground.Height / 2);

            //rate
            rateOrigin = new Vector2(GlobalAssets.rateTexture.Width / 2, GlobalAssets.rateTexture.Height / 2);
            // The rectangle keeps the top-left corner (414, 474) for hit-testing, while ratePos
            // adds the origin to get the centre used for drawing; for a 100x100 texture ratePos
            // would be (464, 524).
            rateRect = new Rectangle(414, 474, GlobalAssets.rateTexture.Width, GlobalAssets.rateTexture.Height);
            ratePos = new Vector2(414 + rateOrigin.X, 474 + rateOrigin.Y);

            //achievements
            achievementOrigin = new Vector2(GlobalAssets.achievementsTexture.Width / 2, GlobalAssets.achievementsTexture.Height / 2);
            // Centred on x 640 by moving the left edge back by half the texture width; the top is
            // y 539.
            achievementRect = new Rectangle(640 - (int)achievementOrigin.X, 539, 
                GlobalAssets.achievementsTexture.Width, GlobalAssets.achievementsTexture.Height);
            achievementPos = new Vector2(640, 539 + achievementOrigin.Y);

            //credits
            creditsOrigin = new Vector2(GlobalAssets.creditsTexture.Width / 2, GlobalAssets.creditsTexture.Height / 2);
            // Same top-left-to-centre pattern as rate, placed at x 750 to the right of the
            // achievements button.
            creditsRect = new Rectangle(750, 474, GlobalAssets.creditsTexture.Width, GlobalAssets.creditsTexture.Height);
            creditsPos = new Vector2(750 + creditsOrigin.X, 474 + creditsOrigin.Y);

            //music
            musicOrigin = new Vector2(GlobalAssets.musicOn.Width / 2, GlobalAssets.musicOn.Height / 2);
            // The music toggle's hit box and centre are sized from the musicOn texture, and the
            // off and touch textures are drawn with the same origin.
            musicRect = new Rectangle(960, 600, GlobalAssets.musicOn.Width, GlobalAssets.musicOn.Height);
            musicPos = new Vector2(960 + musicOrigin.X, 600 + musicOrigin.Y);
            // sfxOrigin is computed here but belongs with the sfx positions below; it must be set
            // before sfxPos uses it.
            sfxOrigin = new Vector2(GlobalAssets.SFXOn.Width / 2, GlobalAssets.SFXOn.Height / 2);

            //sfx
            sfxRect = new Rectangle(1060, 600, GlobalAssets.SFXOn.Width, GlobalAssets.SFXOn.Height);
            // The sfx toggle sits 100 px to the right of the music toggle on the same row at y
            // 600.
            sfxPos = new Vector2(1060 + sfxOrigin.X, 600 + sfxOrigin.Y);

            //facebook & twitter

            findUsRect = new Rectangle(147, 590, GlobalAssets.findUs.Width, GlobalAssets.findUs.Height);
            // The social buttons sit 80 px apart on y 620, just below the findUs label drawn at
            // (147, 590).
            facebookOrigin = new Vector2(GlobalAssets.facebook.Width / 2, GlobalAssets.facebook.Height / 2);
            facebookRect = new Rectangle(150, 620, GlobalAssets.facebook.Width, GlobalAssets.facebook.Height);
            facebookPos = new Vector2(150 + facebookOrigin.X, 620 + facebookOrigin.Y);

            twitterOrigin = new Vector2(GlobalAssets.twitter.Width / 2, GlobalAssets.twitter.Height / 2);
            twitterRect = new Rectangle(230, 620, GlobalAssets.twitter.Width, GlobalAssets.twitter.Height);
            twitterPos = new Vector2(230 + twitterOrigin.X, 620 + twitterOrigin.Y);

            //button above text
            achievementTextPos = new Rectangle((int)achievementPos.X - GlobalAssets.achievementText.Width / 2,
                (int)achievementPos.Y + 80, GlobalAssets.achievementText.Width, GlobalAssets.achievementText.Height);
            // Each label is centred under its button, with its top 80 px below the button's
            // centre.
            rateTextPos = new Rectangle((int)ratePos.X - GlobalAssets.rateText.Width / 2,
                (int)ratePos.Y + 80, GlobalAssets.rateText.Width, GlobalAssets.rateText.Height);
            creditsTextPos = new Rectangle((int)creditsPos.X - GlobalAssets.creditsText.Width / 2,
                (int)creditsPos.Y + 80, GlobalAssets.creditsText.Width, GlobalAssets.creditsText.Height);

            #endregion position rectangles

            // 1280x768, the same size as the layout space, so the second pass in Draw can copy it
            // at (0, 0) without scaling.
            screenTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);

            // The build label is drawn with its top-left corner here at 85% of the font size.
            buildPos = new Vector2(867, 390);
            buildScale = new Vector2(0.85f, 0.85f);

            // The shared button background is centred on each button's centre by taking half its
            // own size off that centre.
            rateBackgroundPos = new Vector2(ratePos.X - GlobalAssets.buttonBackground.Width / 2, ratePos.Y - GlobalAssets.buttonBackground.Height / 2);
            achieveBackgroundPos = new Vector2(achievementPos.X - GlobalAssets.buttonBackground.Width / 2, achievementPos.Y - GlobalAssets.buttonBackground.Height / 2);
            creditsBackgroundPos = new Vector2(creditsPos.X - GlobalAssets.buttonBackground.Width / 2, creditsPos.Y - GlobalAssets.buttonBackground.Height / 2);
            // Pressed textures are drawn 2 px down and right of the normal centre, which together
            // with the swapped texture gives a pushed-in look.
            musicTouchPos = new Vector2(musicPos.X + 2, musicPos.Y + 2);
            sfxTouchPos = new Vector2(sfxPos.X + 2, sfxPos.Y + 2);
            facebookTouchPos = new Vector2(facebookPos.X + 2, facebookPos.Y + 2);
            twitterTouchPos = new Vector2(twitterPos.X + 2, twitterPos.Y + 2);
        }


        

		/// <summary>
		/// Frees the render target created in LoadContent before the base screen unloads.
		/// </summary>
		public override void UnloadContent()
		{
			screenTarget.Dispose();

			base.UnloadContent();
		}
        
        #endregion Initialization


        #region Handle Input

        /// <summary>
        /// Responds to user pressing the Quit Option entry.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Builds a native Android confirmation dialog on the game's activity; OK ends the
            // process through ExitClicked and CANCEL does nothing.
            AlertDialog.Builder exitBuilder = new AlertDialog.Builder(Game.Activity);
            TextView exitTitle = new TextView(Game.Activity);
            exitTitle.Text = "EXIT THE GAME?";
            exitTitle.TextAlignment = TextAlignment.Center;
            exitBuilder.SetPositiveButton("OK", new EventHandler<DialogClickEventArgs>(ExitClicked));
            exitBuilder.SetNegativeButton("CANCEL", new EventHandler<DialogClickEventArgs>(CancelClicked));

            

            // A custom TextView is used as the title so the text can be centred, padded, sized and
            // coloured white.
            exitTitle.Gravity = GravityFlags.Center;
            exitTitle.SetPadding(20, 25, 20, 25);
            exitTitle.TextSize = 16f;
            exitTitle.SetTextColor(Android.Graphics.Color.White);
            exitBuilder.SetCustomTitle(exitTitle);

            // Show returns at once; the game keeps running under the dialog, and the chosen button
            // is handled later by the callbacks.
            exitBuilder.Show();
        }


        /// <summary>
        /// Called every frame; it updates the per-button touch flags that Draw reads and starts
        /// each button's action on a tap.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Back opens the exit dialog, but touch handling below still runs on the same frame.
            if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }

            touchCollection = input.TouchState;

            // Each flag is saved as last frame's value and then cleared, so a flag is true
            // afterwards only if this frame's touch is inside that button.
            wasTouchingPlay = touchPlay;
            touchPlay = false;

            wasTouchingAchievements = touchAchievements;
            touchAchievements = false;

            wasTouchingRate = touchRate;
            touchRate = false;

            wasTouchingCredits = touchCredits;
            touchCredits = false;

            wasTouchingMusic = touchMusic;
            touchMusic = false;

            wasTouchingSfx = touchSfx;
            touchSfx = false;

            wasTouchingFacebook = touchFacebook;
            touchFacebook = false;

            wasTouchingTwitter = touchTwitter;
            touchTwitter = false;


            // With no touches or while the screen isn't active, every flag stays false and
            // previousTouch keeps its old value; the sliding-off check below also never runs in
            // that case.
            if (ScreenState == OCD.ScreenState.Active && touchCollection.Count > 0)
            {
                // The raw touch position is shifted by InputTranslate and then transformed by
                // InputScale into the 1280x768 layout space that all the rectangles use.
                Vector2 touchPos = Vector2.Transform((touchCollection)[0].Position -
                    ScreenManager.InputTranslate, ScreenManager.InputScale);

                Point touchPosition = new Point((int)touchPos.X, (int)touchPos.Y);

                // The same four steps repeat for every button below: set the touch flag, play the
                // click-out sound when leaving, play the click-in sound once on entering, and act
                // on a release inside the rectangle.
                if (playButtonRect.Contains(touchPosition))
                {
                    touchPlay = true;
                }
                else
                {
                    touchPlay = false;
                }

                // The finger moved off the button while still down, so the click-out sound plays
                // and the click-in sound may play again on the next entry.
                if (wasTouchingPlay == true && touchPlay == false)
                {
                    AudioManagerClass.PlaySound("ClickOut");
                    clickInPlay = false;
                }

                // clickInPlay keeps this at one click-in sound per entry while the finger stays on
                // the button.
                if (touchPlay == true && clickInPlay == false)
                {
                    AudioManagerClass.ClickInSound();
                    clickInPlay = true;
                }

                // Because && binds tighter than ||, this is a release inside the rectangle whose
                // previous state was Moved, or one whose previous state was Pressed; the Released
                // state shows up for a single frame, so the action runs once per tap.
                if (playButtonRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
                    && previousTouch == TouchLocationState.Moved ||
                    playButtonRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
                    && previousTouch == TouchLocationState.Pressed)
                {
                    clickInPlay = false;
                    // Pushes the level select screen on top of the menu, with 0 and false passed
                    // to its constructor.
                    ScreenManager.AddScreen(new LevelSelectScreen(0, false), PlayerIndex.One);

                    // Analytics calls are wrapped so that any exception from the tracker is
                    // ignored and cannot escape HandleInput after the screen has already been
                    // added.
                    try
                    {
                        if (this.ScreenManager.helper.tracker != null)
                        {
                            // Set screen name.
                            ScreenManager.helper.tracker.SetScreenName("Stage Select");

                            // Send a screen view.
                            ScreenManager.helper.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                        }
                    }
                    catch
                    {
                    }
                }


                if (achievementRect.Contains(touchPosition))
                {
                    touchAchievements = true;
                }
                else
                {
                    touchAchievements = false;
                }

                if (wasTouchingAchievements == true && touchAchievements == false)
                {
                    AudioManagerClass.PlaySound("ClickOut");
                    clickInAchievements = false;
                }

                if (touchAchievements == true && clickInAchievements == false)
                {
                    AudioManagerClass.ClickInSound();
                    clickInAchievements = true;
                }

                if (achievementRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
                    && previousTouch == TouchLocationState.Moved ||
                    achievementRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
                    && previousTouch == TouchLocationState.Pressed)
                {
                    clickInAchievements = false;

                    // Checks Google Play services before touching the games helper; any result
                    // other than Success leads to the install prompt instead.
                    GoogleApiAvailability googleAPI = GoogleApiAvailability.Instance;
                    int gpCode = googleAPI.IsGooglePlayServicesAvailable(Game.Activity);

                    // The prompt's GET APP button goes to OkClicked, which opens the store page,
                    // and CANCEL does nothing.
                    if (gpCode != ConnectionResult.Success)
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(Game.Activity);
                        TextView alertBody = new TextView(Game.Activity);
                        alertBody.Text = "Install the app to access Achievements";
                        alertBody.Gravity = GravityFlags.Center;
                        alertBody.SetPadding(20, 25, 20, 25);
                        alertBody.TextSize = 16f;
                        alertBody.SetTextColor(Android.Graphics.Color.White);
                        alert.SetView(alertBody);
                        alert.SetPositiveButton("GET APP", new EventHandler<DialogClickEventArgs>(OkClicked));
                        alert.SetNegativeButton("CANCEL", new EventHandler<DialogClickEventArgs>(CancelClicked));
                        TextView alertTitle = new TextView(Game.Activity);
                        alertTitle.Text = "GOOGLE PLAY GAMES REQUIRED!";
                        alertTitle.Gravity = GravityFlags.Center;
                        alertTitle.SetPadding(20, 20, 20, 20);
                        alertTitle.TextSize = 16f;
                        alertTitle.SetTextColor(Android.Graphics.Color.White);
                        alert.SetCustomTitle(alertTitle);
                        alert.Show();
                    }

                    else if (ScreenManager.helper.signedIn)
                    {
                        // Achievements open only when signed in; the first tap while signed out
                        // starts sign-in instead and does not show them.
                        ScreenManager.helper.ShowAchievements();

                        try
                        {
                            if (this.ScreenManager.helper.tracker != null)
                            {
                                // Logs a single analytics event for the achievements view,
                                // ignoring any exception as with the screen views.
                                this.ScreenManager.helper.tracker.Send(new HitBuilders.EventBuilder()
                                    .SetCategory("EVENT")
                                    .SetAction("VIEWED ACHIEVEMENTS")
                                    .SetLabel("Viewed google play achievements")
                                    .Build());
                            }
                        }
                        catch
                        {
                        }
                    }

                    else
                    {
                        ScreenManager.helper.SignIn();
                    }
                }

                if (rateRect.Contains(touchPosition))
                {
                    touchRate = true;
                }
                else
                {
                    touchRate = false;
                }

                if (wasTouchingRate == true && touchRate == false)
                {
                    AudioManagerClass.PlaySound("ClickOut");
                    clickInRate = false;
                }

                if (touchRate == true && clickInRate == false)
                {
                    AudioManagerClass.ClickInSound();
                    clickInRate = true;
                }

                if (rateRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
                    && previousTouch == TouchLocationState.Moved ||
                    rateRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
                    && previousTouch == TouchLocationState.Pressed)
                {
                    clickInRate = false;
                    // Rating is delegated to ScreenManager; nothing here changes the menu state.
                    this.ScreenManager.RateGame();
                }

                if (creditsRect.Contains(touchPosition))
                {
                    touchCredits = true;
                }
                else
                {
                    touchCredits = false;
                }

                if (wasTouchingCredits == true && touchCredits == false)
                {
                    AudioManagerClass.PlaySound("ClickOut");
                    clickInCredits = false;
                }

                if (touchCredits == true && clickInCredits == false)
                {
                    AudioManagerClass.ClickInSound();
                    clickInCredits = true;
                }

                if (creditsRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
                    && previousTouch == TouchLocationState.Moved ||
                    creditsRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
                    && previousTouch == TouchLocationState.Pressed)
                {
                    // Credits are pushed under ControllingPlayer, while the level select above
                    // uses PlayerIndex.One.
                    this.ScreenManager.AddScreen(new CreditsScreen(), ControllingPlayer);

                    clickInCredits = false;

                    try
                    {
                        if (this.ScreenManager.helper.tracker != null)
                        {
                            // Set screen name.
                            ScreenManager.helper.tracker.SetScreenName("Credits Screen");

                            // Send a screen view.
                            ScreenManager.helper.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                        }
                    }
                    catch
                    {
                    }
                }


				if (musicRect.Contains(touchPosition))
				{
					touchMusic = true;
				}
				else
				{
					touchMusic = false;
				}

				if (wasTouchingMusic == true && touchMusic == false)
				{
					AudioManagerClass.PlaySound("ClickOut");
					clickInMusic = false;
				}

				if (touchMusic == true && clickInMusic == false)
				{
					AudioManagerClass.ClickInSound();
					clickInMusic = true;
				}

				if (musicRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
					&& previousTouch == TouchLocationState.Moved ||
					musicRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
					&& previousTouch == TouchLocationState.Pressed)
				{
					clickInMusic = false;

					// Three cases: custom music playing with the option off asks for that music to
					// stop and leaves the option alone; option on turns it off, saves and stops
					// the menu song; option off turns it on, saves and starts the song. For
					// example, with bgMusic true, one tap makes it false and stops "SongMenu".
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

							// audioChanged is set so other code knows the music option changed;
							// this screen only writes it.
							AudioManagerClass.audioChanged = true;

							AudioManagerClass.StopSound("SongMenu");


						}

						else if (!AudioManagerClass.bgMusic)
						{
							AudioManagerClass.bgMusic = true;
							SaveComponent.SaveSoundOptions();

							AudioManagerClass.audioChanged = true;
							AudioManagerClass.PlayLoopingSound("SongMenu");
						}
					}
					else
					{
						// When MusicDisabled is set, the option is not touched and only a short
						// toast is shown.
						Toast.MakeText(Game.Activity, "AUDIO HARDWARE NOT FOUND", ToastLength.Short).Show();
					}
				}


				if (sfxRect.Contains(touchPosition))
				{
					touchSfx = true;
				}
				else
				{
					touchSfx = false;
				}

				if (wasTouchingSfx == true && touchSfx == false)
				{
					AudioManagerClass.PlaySound("ClickOut");
					clickInSfx = false;
				}

				if (touchSfx == true && clickInSfx == false)
				{
					AudioManagerClass.ClickInSound();
					clickInSfx = true;
				}

				if (sfxRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
					&& previousTouch == TouchLocationState.Moved ||
					sfxRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
					&& previousTouch == TouchLocationState.Pressed)
				{
					// Flips the sfx option and saves it; Draw shows the new icon on the next
					// frame.
					if (!AudioManagerClass.SFXDisabled)
					{
						clickInSfx = false;

						AudioManagerClass.sfx = !AudioManagerClass.sfx;
						SaveComponent.SaveSoundOptions();

					}

					else
					{
						Toast.MakeText(Game.Activity, "AUDIO HARDWARE NOT FOUND", ToastLength.Short).Show();
					}
				}

                if (facebookRect.Contains(touchPosition))
                {
                    touchFacebook = true;
                }
                else
                {
                    touchFacebook = false;
                }

                if (wasTouchingFacebook == true && touchFacebook == false)
                {
                    AudioManagerClass.PlaySound("ClickOut");
                    clickInFacebook = false;
                }

                if (touchFacebook == true && clickInFacebook == false)
                {
                    AudioManagerClass.ClickInSound();
                    clickInFacebook = true;
                }

                if (facebookRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
                    && previousTouch == TouchLocationState.Moved ||
                    facebookRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
                    && previousTouch == TouchLocationState.Pressed)
                {
                    clickInFacebook = false;
                    
                    try
                    {
                        // First tries the app's own URI scheme; if StartActivity throws, for
                        // example because no app handles it, the catch opens the web address
                        // instead.
                        Intent facebookIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("fb://page/100000000000000/"));

                        Game.Activity.StartActivity(facebookIntent);
                    }
                    catch
                    {
                        Intent facebookIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://www.facebook.com/100000000000000/"));

                        Game.Activity.StartActivity(facebookIntent);
                    }
                }

                if (twitterRect.Contains(touchPosition))
                {
                    touchTwitter = true;
                }
                else
                {
                    touchTwitter = false;
                }

                if (wasTouchingTwitter == true && touchTwitter == false)
                {
                    AudioManagerClass.PlaySound("ClickOut");
                    clickInTwitter = false;
                }

                if (touchTwitter == true && clickInTwitter == false)
                {
                    AudioManagerClass.ClickInSound();
                    clickInTwitter = true;
                }

                if (twitterRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
                    && previousTouch == TouchLocationState.Moved ||
                    twitterRect.Contains(touchPosition) && touchCollection[0].State == TouchLocationState.Released
                    && previousTouch == TouchLocationState.Pressed)
                {
                    clickInTwitter = false;
                    
                    try
                    {
                        // Same pattern as the Facebook button: app URI first, then the web profile
                        // when starting the app intent throws.
                        Intent twitter = new Intent(Intent.ActionView, Android.Net.Uri.Parse("twitter://user?screen_name=ExampleStudio"));

                        Game.Activity.StartActivity(twitter);
                    }
                    catch
                    {
                        Intent twitter = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://www.twitter.com/ExampleStudio"));

                        Game.Activity.StartActivity(twitter);
                    }
                }



                // Saved last so the next frame's release check compares against this frame's
                // state.
                previousTouch = touchCollection[0].State;
            }
        }

        #endregion Handle Input

		#region Update and Draw

		/// <summary>
		/// Base.Update advances the transition first, so TransitionAlpha is current when the tint
		/// is built.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus,
													   bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The same value for red, green and blue gives a grey tint, from black at the start of
            // the fade to full colour once it ends.
            TransitionColor = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha);

            // Uses elapsed time so the spin speed does not depend on frame rate.
            rotation += (float)(gameTime.ElapsedGameTime.TotalSeconds);
		}
        
		/// <summary>
		/// Two passes: the menu is drawn into screenTarget, and that image is then drawn into
		/// ScreenManager.renderTarget through the rgbSplit effect.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
            //draw everything into a render target for the post proccessing afterward
            ScreenManager.GraphicsDevice.SetRenderTarget(screenTarget);
            // Cleared to transparent so areas with no sprites stay see-through when the image is
            // drawn into the shared target.
            ScreenManager.GraphicsDevice.Clear(Color.Transparent);

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(GlobalAssets.background, Global.screenSize, TransitionColor);
            ScreenManager.SpriteBatch.Draw(GlobalAssets.titles, titlesPos, TransitionColor);
            ScreenManager.SpriteBatch.Draw(GlobalAssets.playBackground, playBackgroundPos, TransitionColor);
            // Only the play button itself rotates; the triangle and shine drawn after it use a
            // rotation of 0, so they stay still on top.
            ScreenManager.SpriteBatch.Draw(GlobalAssets.playButton, playButtonPos, null, TransitionColor,
                rotation, playButtonOrigin, 1.0f, SpriteEffects.None, 0f);

            //background for the items at the bottom of the screen
            ScreenManager.SpriteBatch.Draw(GlobalAssets.buttonBackground, rateBackgroundPos, TransitionColor);
            ScreenManager.SpriteBatch.Draw(GlobalAssets.buttonBackground, achieveBackgroundPos, TransitionColor);
            ScreenManager.SpriteBatch.Draw(GlobalAssets.buttonBackground, creditsBackgroundPos, TransitionColor);

            //if the play button is pressed, make the triangle shrink
            if (!touchPlay)
            {
                // While the play button is touched, the triangle is drawn at 0.9 scale around its
                // centre, giving a pressed look without moving it.
                ScreenManager.SpriteBatch.Draw(GlobalAssets.playTriangle, playTrianglePos, null, TransitionColor,
                    0f, playTriangleOrigin, 1.0f, SpriteEffects.None, 0f);
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.playTriangle, playTrianglePos, null, TransitionColor,
                    0f, playTriangleOrigin, 0.9f, SpriteEffects.None, 0f);
            }

            // The shine is drawn after the triangle with the button's origin and no rotation, so
            // the highlight stays fixed over the spinning button.
            ScreenManager.SpriteBatch.Draw(GlobalAssets.playButtonShine, playButtonPos, null, TransitionColor,
                0f, playButtonOrigin, 1.0f, SpriteEffects.None, 0f);

            //logic to see if the buttons have been pressed. shrinks a little bit
            if (!touchRate)
            {
                // Rate, achievements and credits all use the same pattern: full size normally and
                // 0.9 scale around the centre while touched.
                ScreenManager.SpriteBatch.Draw(GlobalAssets.rateTexture, ratePos, null, TransitionColor,
                    0f, rateOrigin, 1.0f, SpriteEffects.None, 0f);
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.rateTexture, ratePos, null, TransitionColor,
                    0f, rateOrigin, 0.9f, SpriteEffects.None, 0f);
            }

            if (!touchAchievements)
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.achievementsTexture, achievementPos, null, TransitionColor,
                    0f, achievementOrigin, 1.0f, SpriteEffects.None, 0f);
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.achievementsTexture, achievementPos, null, TransitionColor,
                    0f, achievementOrigin, 0.9f, SpriteEffects.None, 0f);
            }

            if (!touchCredits)
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.creditsTexture, creditsPos, null, TransitionColor,
                    0f, creditsOrigin, 1.0f, SpriteEffects.None, 0f);
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.creditsTexture, creditsPos, null, TransitionColor,
                    0f, creditsOrigin, 0.9f, SpriteEffects.None, 0f);
            }

			if (!touchMusic)
			{
				// The music icon shows "on" only when the option is on and music isn't disabled,
				// and "off" otherwise; the touched variants use separate textures at the 2 px
				// offset.
				if (AudioManagerClass.bgMusic && !AudioManagerClass.MusicDisabled)
				{
					ScreenManager.SpriteBatch.Draw(GlobalAssets.musicOn, musicPos, null, TransitionColor,
						0f, musicOrigin, 1.0f, SpriteEffects.None, 0f);
				}
				else
				{
					ScreenManager.SpriteBatch.Draw(GlobalAssets.musicOff, musicPos, null, TransitionColor,
						0f, musicOrigin, 1.0f, SpriteEffects.None, 0f);
				}
			}
			else
			{
				if (AudioManagerClass.bgMusic && !AudioManagerClass.MusicDisabled)
				{
					ScreenManager.SpriteBatch.Draw(GlobalAssets.musicOnTouch, musicTouchPos, null, TransitionColor,
						0f, musicOrigin, 1.0f, SpriteEffects.None, 0f);
				}
				else
				{
					ScreenManager.SpriteBatch.Draw(GlobalAssets.musicOffTouch, musicTouchPos, null, TransitionColor,
						0f, musicOrigin, 1.0f, SpriteEffects.None, 0f);
				}
			}

			if (!touchSfx)
			{
				// Same on/off choice for sfx, using the sfx option and SFXDisabled.
				if (AudioManagerClass.sfx && !AudioManagerClass.SFXDisabled)
				{
					ScreenManager.SpriteBatch.Draw(GlobalAssets.SFXOn, sfxPos, null, TransitionColor,
						0f, sfxOrigin, 1.0f, SpriteEffects.None, 0f);
				}
				else
				{
					ScreenManager.SpriteBatch.Draw(GlobalAssets.SFXOff, sfxPos, null, TransitionColor,
						0f, sfxOrigin, 1.0f, SpriteEffects.None, 0f);
				}
			}
			else
			{
				if (AudioManagerClass.sfx && !AudioManagerClass.SFXDisabled)
				{
					ScreenManager.SpriteBatch.Draw(GlobalAssets.SFXOnTouch, sfxTouchPos, null, TransitionColor,
						0f, sfxOrigin, 1.0f, SpriteEffects.None, 0f);
				}
				else
				{
					ScreenManager.SpriteBatch.Draw(GlobalAssets.SFXOffTouch, sfxTouchPos, null, TransitionColor,
						0f, sfxOrigin, 1.0f, SpriteEffects.None, 0f);
				}
			}

            if (!touchFacebook)
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.facebook, facebookPos, null, TransitionColor,
                    0f, facebookOrigin, 1.0f, SpriteEffects.None, 0f);
            }
            else
            {
                // The touched social buttons swap to their touch textures at the offset position,
                // keeping the normal origin.
                ScreenManager.SpriteBatch.Draw(GlobalAssets.facebookTouch, facebookTouchPos, null, TransitionColor,
                    0f, facebookOrigin, 1.0f, SpriteEffects.None, 0f);
            }

            if (!touchTwitter)
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.twitter, twitterPos, null, TransitionColor,
                    0f, twitterOrigin, 1.0f, SpriteEffects.None, 0f);
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.twitterTouch, twitterTouchPos, null, TransitionColor,
                    0f, twitterOrigin, 1.0f, SpriteEffects.None, 0f);
            }

            ScreenManager.SpriteBatch.Draw(GlobalAssets.findUs, findUsRect, TransitionColor);

            //text at the bottom of the bottom buttons
            ScreenManager.SpriteBatch.Draw(GlobalAssets.rateText, rateTextPos, TransitionColor);
            ScreenManager.SpriteBatch.Draw(GlobalAssets.achievementText, achievementTextPos, TransitionColor);
            ScreenManager.SpriteBatch.Draw(GlobalAssets.creditsText, creditsTextPos, TransitionColor);

            // The build string uses the small font at buildScale with its top-left at buildPos.
            ScreenManager.SpriteBatch.DrawString(GlobalAssets.whiteRabbitSmall, buildNumber,
                buildPos, TransitionColor, 0f, Vector2.Zero, buildScale, SpriteEffects.None, 0f);

            ScreenManager.SpriteBatch.End();

            // Second pass: ScreenManager.renderTarget becomes the target, and the whole menu image
            // is drawn once with rgbSplit as the sprite effect.
            ScreenManager.GraphicsDevice.SetRenderTarget(ScreenManager.renderTarget);
            ScreenManager.GraphicsDevice.Clear(Color.Transparent);
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null,
            null, null, null, GlobalAssets.rgbSplit);
            // Drawn at (0, 0) in white, so the only change to the image comes from the effect.
            ScreenManager.SpriteBatch.Draw(screenTarget, Vector2.Zero, Color.White); //draw the render target with our effects
            ScreenManager.SpriteBatch.End();
		}

		#endregion Update and Draw

        #region AlertDialog Codes

        /// <summary>
        /// Handler for CANCEL and plain OK buttons; the builder's buttons close the dialog by
        /// themselves, so nothing else is needed.
        /// </summary>
        private void CancelClicked(object sender, DialogClickEventArgs e)
        {
            //do nothing
        }

        private void ExitClicked(object sender, DialogClickEventArgs e)
        {
            // Ends the app by killing its own process, with no normal activity shutdown.
            Process.KillProcess(Process.MyPid());
        }

        private void OkClicked(object sender, DialogClickEventArgs e)
        {
            // Tries the store app's market URI first, then the web store page if that throws, and
            // finally shows an error dialog when neither can be opened.
            try
            {
                Intent googlePlayIntent = new Intent(Intent.ActionView,
                    Android.Net.Uri.Parse("market://details?id=com.google.android.play.games"));
                Game.Activity.StartActivity(googlePlayIntent);
            }
            catch
            {
                try
                {
                    Intent googlePlayIntent = new Intent(Intent.ActionView,
                        Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.google.android.play.games"));
                    Game.Activity.StartActivity(googlePlayIntent);
                }
                catch
                {
                    // Last fallback: a dialog whose only OK button uses CancelClicked, so it
                    // simply closes.
                    AlertDialog.Builder alert = new AlertDialog.Builder(Game.Activity);
                    TextView alertTitle = new TextView(Game.Activity);
                    alertTitle.Text = "Ooops, the store page couldn't be opened!";
                    alert.SetPositiveButton("OK", new EventHandler<DialogClickEventArgs>(CancelClicked));
                    alertTitle.Gravity = GravityFlags.Center;
                    alertTitle.SetPadding(20, 25, 20, 25);
                    alertTitle.TextSize = 16f;
                    alertTitle.SetTextColor(Android.Graphics.Color.White);
                    alert.SetCustomTitle(alertTitle);
                    alert.Show();
                }
            }
        }


        #endregion
    }
}
