using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Android.Content;
using Android.App;
using Android.Gms.Common;
using Android.Util;
using Android.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Views.InputMethods;
using Android.Gms.Analytics;

namespace OCD
{
	/// <summary>
	/// Menu screen where the player picks tilt or button controls; the left device demo rocks on a
	/// loop, and the matching on-screen button lights while it is tilted.
	/// </summary>
	internal class ControlsScreen : GameScreen
	{
		Rectangle select1Position;
		Rectangle select2Position;

		RenderTarget2D screenTarget;
		float deviceRotation;
		bool buttonLDemo;
		bool buttonRDemo;
		bool touchSelect1;
		bool touchSelect2;
		bool pressedHelp;

		bool wasTouchingSelect1;
		bool wasTouchingSelect2;
		bool clickInSelect1;
		bool clickInSelect2;

		/// <summary>
		/// pressedHelp is only passed on to the TutorialScreen opened by either select button.
		/// </summary>
		public ControlsScreen (bool pressedHelp)
		{
			// Only taps are enabled, but HandleInput reads raw touch state, so gestures are not
			// used for selection.
			EnabledGestures = GestureType.Tap;
			this.pressedHelp = pressedHelp;

			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0);
		}

		TouchCollection touchCollection;
		TouchLocationState previousTouch;
		TimeSpan elapsedTimer;

		Color TransitionColor;

		#region Rectangles
		Rectangle titleRect;
		#endregion

		#region Textures
		Vector2 titleOrigin;
		Vector2 deviceHandsPos;
		Vector2 deviceHandsOrigin;
		Vector2 select1TouchPos;
		Vector2 select2TouchPos;
		#endregion

		public override void LoadContent ()
		{
			ContentManager content = ScreenManager.Game.Content;

			ScreenManager.crtEffect.twitchTime = TimeSpan.FromSeconds(5);

			// Everything is drawn at a fixed 1280x768 into this target, then copied to the shared
			// target through the rgbSplit effect.
			screenTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);

			titleRect = new Rectangle(Global.halfScreenWidth, 93, GlobalAssets.controls.Width, GlobalAssets.controls.Height);
			titleOrigin = new Vector2(GlobalAssets.controls.Width / 2, GlobalAssets.controls.Height / 2);

			deviceHandsPos = new Vector2 (362, 400);
			// The Y origin of 126 is the pivot the hands rotate around; the button device at 918
			// uses the same origin so both devices line up.
			deviceHandsOrigin = new Vector2 (GlobalAssets.deviceHands.Width / 2, 126 );

			select1Position = new Rectangle(366 - GlobalAssets.selectButton.Width / 2, 566, GlobalAssets.selectButton.Width, GlobalAssets.selectButton.Height);
			select2Position = new Rectangle(922 - GlobalAssets.selectButton.Width / 2, 566, GlobalAssets.selectButton.Width, GlobalAssets.selectButton.Height);
			// The pressed sprite is drawn 4 pixels right and down from the button so it appears
			// pushed in.
			select1TouchPos = new Vector2(select1Position.X + 4, select1Position.Y + 4);
			select2TouchPos = new Vector2(select2Position.X + 4, select2Position.Y + 4);
		}

		public override void UnloadContent ()
		{
			screenTarget.Dispose();
			base.UnloadContent ();
		}

		public override void Update (GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update (gameTime, otherScreenHasFocus, coveredByOtherScreen);

			TransitionColor = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha);

			// While another screen covers this one, the demo stays at its start pose, so it
			// replays from the beginning when uncovered.
			if (coveredByOtherScreen)
			{
				if (deviceRotation != 0 || elapsedTimer != TimeSpan.Zero)
				{
					deviceRotation = 0;
					elapsedTimer = TimeSpan.Zero;
				}
			}

			elapsedTimer += gameTime.ElapsedGameTime;

			if (coveredByOtherScreen)
			{
				deviceRotation = 0;
				elapsedTimer = TimeSpan.Zero;
			}

			// Setting isLevelSelect elsewhere closes this screen on the next update.
			if (SaveComponent.isLevelSelect == true)
			{ ExitScreen (); }

			// Demo cycle in seconds: 1.5-2 tilt right, 2.6-4 return, 4.5-5.5 tilt left, 5.55 on
			// return. Each step is 0.005 rad per frame, so at 60 fps 0.15 rad takes 30 frames (0.5
			// s).
			if (elapsedTimer >= TimeSpan.FromSeconds (1.5) && elapsedTimer < TimeSpan.FromSeconds (2))
			{
				if (deviceRotation < 0.15f)
				{ deviceRotation+= 0.005f; }
				else
				{ deviceRotation = 0.15f; }
			}
			if (elapsedTimer >= TimeSpan.FromSeconds (2.6f) && elapsedTimer < TimeSpan.FromSeconds (4))
			{
				if (deviceRotation > 0)
				{ deviceRotation -= 0.005f; }
				else
				{ deviceRotation = 0;}
			}
				if (elapsedTimer >= TimeSpan.FromSeconds (4.5) && elapsedTimer < TimeSpan.FromSeconds (5.5))
			{
				if (deviceRotation > -0.15f)
				{ deviceRotation -= 0.005f; }
				else
				{ deviceRotation = -0.15f; }
			}
			// No upper bound, so this also pulls the rotation back to 0 after the 6-second point
			// until the loop restarts.
			if (elapsedTimer >= TimeSpan.FromSeconds (5.55f))
			{
				if (deviceRotation < 0)
				{ deviceRotation += 0.005f; }
				else
				{ deviceRotation = 0; }
			}


			// The 0.005 dead band keeps a button from lighting for a leftover rotation of one
			// step.
			if (deviceRotation > 0.005f)
			{ buttonRDemo = true; }
			else
			{ buttonRDemo = false; }
			if (deviceRotation < -0.005f)
			{ buttonLDemo = true; }
			else
			{ buttonLDemo = false; }

			// The loop restarts only once the hands are level, so a slow frame rate cannot cut the
			// demo off mid-tilt.
			if (elapsedTimer >= TimeSpan.FromSeconds (6) && deviceRotation == 0)
			{ elapsedTimer = TimeSpan.Zero; }

		}

		public override void HandleInput (InputState input)
		{
			PlayerIndex playerIndex;

			// Back returns to stage select; isLevelSelect is set before ExitScreen so other
			// screens see the flag.
			if (input.IsNewButtonPress (Buttons.Back, this.ControllingPlayer, out playerIndex))
			{ 
				SaveComponent.isControlScreen = false;
				SaveComponent.isLevelSelect = true;
				ExitScreen ();

				// Analytics failures are swallowed so tracking can never break navigation.
				try
				{
					if (ScreenManager.helper.tracker != null)
					{
						// Set screen name.
						ScreenManager.helper.tracker.SetScreenName("Stage Select");

						// Send a screen view.
						ScreenManager.helper.tracker.Send(new  HitBuilders.ScreenViewBuilder().Build());
					}
				}
				catch
				{
				}
			}

			// The previous frame's hover state is saved before it is recomputed, so the code can
			// detect a finger sliding off a button.
			wasTouchingSelect1 = touchSelect1;
			touchSelect1 = false;
			wasTouchingSelect2 = touchSelect2;
			touchSelect2 = false;

			touchCollection = input.TouchState;

			if (touchCollection.Count > 0)
			{
				// Touch is mapped to the 1280x768 space only while the screen is active, so taps
				// during a transition are ignored. previousTouch is still recorded.
				if(ScreenState == ScreenState.Active){
					Vector2 touch = Vector2.Transform(touchCollection[0].Position - ScreenManager.InputTranslate, ScreenManager.InputScale);
					Point p = new Point((int)touch.X, (int)touch.Y);
					if (select1Position.Contains(p))
					{ touchSelect1 = true; }
					else
					{ touchSelect1 = false; }

					// Sliding off the button plays the click-out sound and re-arms the click-in
					// sound.
					if (wasTouchingSelect1 && !touchSelect1)
					{ 
						AudioManagerClass.PlaySound("ClickOut");
						clickInSelect1 = false;
					}
					
					if (touchSelect1 && !clickInSelect1)
					{
						AudioManagerClass.ClickInSound();
						clickInSelect1 = true;
					}

					// A selection counts only when the finger lifts inside the button after a
					// press or move frame, so a release without a prior down frame does not
					// trigger.
					if (select1Position.Contains(p) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved 
						|| select1Position.Contains(p) && touchCollection[0].State == TouchLocationState.Released &&  previousTouch == TouchLocationState.Pressed)
					{
						clickInSelect1 = false;

						SaveComponent.isTiltControl = true;
						SaveComponent.SaveControls();

						// Tilt opens tutorial 1 and buttons open tutorial 3; the choice is saved
						// first so the tutorial sees it.
						ScreenManager.AddScreen(new TutorialScreen (1,pressedHelp), ControllingPlayer);

						try
						{
							if (ScreenManager.helper.tracker != null)
							{
								// Set screen name.
								ScreenManager.helper.tracker.SetScreenName("Help Screen");

								// Send a screen view.
								ScreenManager.helper.tracker.Send(new  HitBuilders.ScreenViewBuilder().Build());
							}
						}
						catch
						{
						}
					}



					if (select2Position.Contains(p))
					{ touchSelect2 = true; }
					else
					{ touchSelect2 = false; }

					if (wasTouchingSelect2 && !touchSelect2)
					{ 
						AudioManagerClass.PlaySound("ClickOut");
						clickInSelect2 = false;
					}

					if (touchSelect2 && !clickInSelect2)
					{
						AudioManagerClass.ClickInSound();
						clickInSelect2 = true;
					}

					if (select2Position.Contains(p) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved 
						|| select2Position.Contains(p) && touchCollection[0].State == TouchLocationState.Released &&  previousTouch == TouchLocationState.Pressed)
					{
						clickInSelect2 = false;

						
						SaveComponent.isTiltControl = false;
						SaveComponent.SaveControls();

						ScreenManager.AddScreen(new TutorialScreen (3,pressedHelp), ControllingPlayer);

						try
						{
							if (ScreenManager.helper.tracker != null)
							{
								// Set screen name.
								ScreenManager.helper.tracker.SetScreenName("Help Screen");

								// Send a screen view.
								ScreenManager.helper.tracker.Send(new  HitBuilders.ScreenViewBuilder().Build());
							}
						}
						catch
						{
						}
					}
				}

				previousTouch = touchCollection[0].State;
			}
		}

		/// <summary>
		/// Draw order matters: the demo buttons go under the hands, and the select buttons are
		/// drawn last.
		/// </summary>
		public override void Draw (GameTime gameTime)
		{
			ScreenManager.GraphicsDevice.SetRenderTarget(screenTarget);
			ScreenManager.GraphicsDevice.Clear(Color.Transparent);

			ScreenManager.SpriteBatch.Begin();

			ScreenManager.SpriteBatch.Draw (GlobalAssets.background, Global.screenSize, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.controls, titleRect, null, TransitionColor, -0.05f, titleOrigin, SpriteEffects.None, 0);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.bloodLine, new Vector2(Global.halfScreenWidth - GlobalAssets.bloodLine.Width / 2, 225), TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.tiltText, new Vector2 (deviceHandsPos.X - GlobalAssets.tiltText.Width / 2, 208), TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.buttonsText, new Vector2 (918 - GlobalAssets.buttonsText.Width / 2, 208), TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.device, new Vector2 (918, deviceHandsPos.Y), null, TransitionColor, 0, deviceHandsOrigin, 1, SpriteEffects.None, 0);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.deviceButtons, new Vector2 (819, 434), TransitionColor);
			//button left
			if (buttonLDemo)
			{ ScreenManager.SpriteBatch.Draw (GlobalAssets.buttonLeftDemo, new Vector2 (824, 435), TransitionColor); }
			//button right
			if (buttonRDemo)
			{ ScreenManager.SpriteBatch.Draw (GlobalAssets.buttonLeftDemo, new Vector2 (862, 435), null, TransitionColor, 0, Vector2.Zero, new Vector2(1, 1), SpriteEffects.FlipHorizontally, 1); }
			ScreenManager.SpriteBatch.Draw (GlobalAssets.deviceHands, deviceHandsPos, null, TransitionColor, deviceRotation, deviceHandsOrigin, 1, SpriteEffects.None, 0);

			if (touchSelect1)
			{ ScreenManager.SpriteBatch.Draw(GlobalAssets.selectButtonTouch, select1TouchPos, TransitionColor); }
			else
			{ ScreenManager.SpriteBatch.Draw(GlobalAssets.selectButton, select1Position, TransitionColor); }
			if (touchSelect2)
			{ ScreenManager.SpriteBatch.Draw(GlobalAssets.selectButtonTouch, select2TouchPos, TransitionColor); }
			else
			{ ScreenManager.SpriteBatch.Draw(GlobalAssets.selectButton, select2Position, TransitionColor); }


			ScreenManager.SpriteBatch.End ();

			ScreenManager.GraphicsDevice.SetRenderTarget(ScreenManager.renderTarget);
			ScreenManager.GraphicsDevice.Clear(Color.Transparent);
			// The finished frame is copied through the rgbSplit effect onto the manager's shared
			// target.
			ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, GlobalAssets.rgbSplit);
			ScreenManager.SpriteBatch.Draw(screenTarget, Vector2.Zero, Color.White);
			ScreenManager.SpriteBatch.End();
		}

	}
}
