/*
 * Runs an in-game pause panel: it holds the hit rectangles and press flags for the panel's
 * buttons, and Update times a slide-in reveal and a three-second tilt calibration. Draw renders
 * one of four panel modes, main settings, exit confirmation, sensitivity or calibration.
 * LoadContent must run after the GlobalAssets textures exist, because it sizes the hit areas from
 * them; after that, Update advances the state and Draw reads it. Apart from calibration ending,
 * the class never sets the touch or mode flags; they are public so the caller can set them.
 * Calibration data and the sensitivity value are shared with other code through static
 * SaveComponent fields.
 */
using Android.Gms.Analytics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace OCD
{
	class PauseMenuScreen
	{
		/// <summary>
		/// Kept so Update can reach the analytics tracker through its helper once calibration
		/// finishes.
		/// </summary>
		ScreenManager screenManager;
		/// <summary>
		/// Top-left corner of the panel on screen. Every hit rectangle and draw position is an
		/// offset from this point, so moving the panel only needs this value changed.
		/// </summary>
		private Vector2 pauseBoxPosition = new Vector2 (815, 180);
		/// <summary>
		/// Width in pixels of the panel revealed so far, from 0 up to 310. It starts at the int
		/// default of 0, so a Draw before any Update draws zero-width strips and nothing appears.
		/// </summary>
		public int pauseDrawWidth;

		/// <summary>
		/// Accept and cancel share their screen areas with calibrate and exit (same Y offsets), so
		/// which button a press means depends on the active mode flag.
		/// </summary>
		public Rectangle acceptRect, cancelRect;
		public Rectangle resumeRect, musicRect, SFXRect, exitRect, calibrateRect, sensitivityRect;
		/// <summary>
		/// The touch flags only choose white (pressed) or gray tint in Draw. The three "Active"
		/// flags pick the panel mode; Draw tests exit first, then sensitivity, then calibration, so
		/// if several are set the earlier one wins.
		/// </summary>
		public bool touchResume, touchMusic, touchSFX, touchExit, touchSensitivity, touchCalibration, touchAccept, touchCancel, exitBoxActive, calibrationActive, sensitivityActive;
		
		/// <summary>
		/// Spinner angle in radians. It is advanced inside Draw rather than Update, so its speed
		/// follows the frame time Draw is given.
		/// </summary>
		private float rotation;
		/// <summary>
		/// While true, Update samples the accelerometer every frame and Draw shows the spinner
		/// instead of the calibration buttons.
		/// </summary>
		public bool isCalibrating = false;
		public Vector3 accelerometerState = Vector3.Zero;
		/// <summary>
		/// Time spent calibrating so far; reset to zero when the three-second run ends so the next
		/// run starts fresh.
		/// </summary>
		public System.TimeSpan calibrationTime = System.TimeSpan.Zero;
		/// <summary>
		/// Delay before the slide-in starts. Update counts it down to zero and holds it there, so
		/// the reveal begins half a second after the panel is created.
		/// </summary>
		public System.TimeSpan pauseStartTime = System.TimeSpan.FromMilliseconds(500.0);
		
		/// <summary>
		/// Small 75 by 52 hit boxes for the minus and plus controls, narrower than the full-width
		/// strips Draw paints for them.
		/// </summary>
		public Rectangle sensPlus, sensMinus;
		/// <summary>
		/// Only its Y is used when drawing the sensitivity digit.
		/// </summary>
		private Vector2 sensPosition;
		public bool touchSensPlus, touchSensMinus;
		/// <summary>
		/// Unit scale, so each sprite is drawn at the size its destination rectangle gives.
		/// </summary>
		private Vector2 scale;
		/// <summary>
		/// Tint for buttons that are not pressed; a pressed button is drawn in plain white so it
		/// looks brighter.
		/// </summary>
		private Color MedGray;
		/// <summary>
		/// Working copy of the sensitivity shown in the sensitivity mode. It is taken from
		/// SaveComponent once, when the panel is built, so later changes to the saved value are not
		/// seen here unless this field is set again.
		/// </summary>
		public int newSensitivity;

		/// <summary>
		/// Copies the saved sensitivity into the working value and keeps the screen manager for
		/// later analytics calls.
		/// </summary>
		public PauseMenuScreen(ScreenManager screenManager)
		{
			newSensitivity = SaveComponent.sensitivity;
			this.screenManager = screenManager;
		}

		// Load the assets and assign them to variables

		public void LoadContent()
		{
			// Button hit areas start 25 px in from the panel's left edge and are 25 px narrower
			// than their textures. For example, resumeRect begins at x = 815 + 25 = 840, y = 180 +
			// 57 = 237. These areas are full size at once, whatever the current reveal width.
			resumeRect = new Rectangle ((int)pauseBoxPosition.X + 25, (int)pauseBoxPosition.Y + 57, GlobalAssets.resumeTouch.Width - 25, GlobalAssets.resumeTouch.Height);
			// Music and SFX share the row at Y + 124 and split it into two 125 px halves: x 840 to
			// 964 for music and 970 to 1094 for SFX.
			musicRect = new Rectangle((int)pauseBoxPosition.X + 25, (int)pauseBoxPosition.Y + 124, 125, GlobalAssets.pauseMusicOnTouch.Height);
			SFXRect = new Rectangle ((int)pauseBoxPosition.X + 155, (int)pauseBoxPosition.Y + 124, 125, GlobalAssets.pauseSFXOnTouch.Height);
			exitRect = new Rectangle((int)pauseBoxPosition.X + 25, (int)pauseBoxPosition.Y + 325, GlobalAssets.pauseExitTouch.Width - 25, GlobalAssets.pauseExitTouch.Height);
			calibrateRect = new Rectangle ((int)pauseBoxPosition.X + 25, (int)pauseBoxPosition.Y + 258, GlobalAssets.calibrateTouch.Width - 25, GlobalAssets.calibrateTouch.Height);
			sensitivityRect = new Rectangle ((int)pauseBoxPosition.X + 25, (int)pauseBoxPosition.Y + 191, GlobalAssets.sensitivityTouch.Width - 25, GlobalAssets.sensitivityTouch.Height);
			// Accept and cancel reuse the calibrate and exit rows (Y + 258 and Y + 325), so the
			// same screen area serves a different button in each mode.
			acceptRect = new Rectangle ((int)pauseBoxPosition.X+25, (int)pauseBoxPosition.Y + 258, GlobalAssets.acceptTouch.Width - 25, GlobalAssets.acceptTouch.Height);
			cancelRect = new Rectangle ((int)pauseBoxPosition.X+25, (int)pauseBoxPosition.Y + 325, GlobalAssets.cancelTouch.Width - 25, GlobalAssets.cancelTouch.Height);

			// Centres a sensitivity digit horizontally in the panel and places it 156 px below the
			// panel's top.
			sensPosition = new Vector2(pauseBoxPosition.X + GlobalAssets.pauseBox.Width/2 - GlobalAssets.sens5.Width/2,pauseBoxPosition.Y + 156);
			// Plus covers x 1015 to 1089 and minus covers x 850 to 924, both at y 338 to 389, on
			// either side of the digit.
			sensPlus = new Rectangle( (int)pauseBoxPosition.X + 200, (int)pauseBoxPosition.Y + 158, 75, 52);
			sensMinus = new Rectangle( (int)pauseBoxPosition.X + 35, (int)pauseBoxPosition.Y + 158, 75, 52);
			scale = new Vector2 (1f, 1f);
			MedGray = new Color (178, 178, 178);
		}

		/// <summary>
		/// Runs once per frame. It advances any running calibration first, then the slide-in reveal
		/// that Draw reads through pauseDrawWidth.
		/// </summary>
		public void Update(GameTime gameTime, AccelerometerState accelState)
		{
			// A calibration run is started by setting isCalibrating from outside. Update only
			// times and ends the run.
			if (isCalibrating) 
			{
				calibrationTime += gameTime.ElapsedGameTime;

				// Still calibrating
				accelerometerState = new Vector3 (accelState.Acceleration.X, accelState.Acceleration.Y, accelState.Acceleration.Z);
				// Each frame overwrites the stored calibration, so the reading from the last frame
				// before the three seconds are up is the one that stays.
				SaveComponent.accelerometerCalibrationData = accelerometerState;
					
				// The check follows the time added this frame, so the run ends on the first frame
				// at or past three seconds. Clearing calibrationActive below returns Draw to the
				// main menu, provided the other mode flags are also clear.
				if (calibrationTime >= System.TimeSpan.FromSeconds (3.0)) 
				{
					isCalibrating = false;
					calibrationActive = false;
					calibrationTime = System.TimeSpan.Zero;
					// Reports a "Pause Screen" view to Google Analytics when the tracker exists.
					// Any exception from the tracker is caught and dropped, so it cannot escape
					// Update.
					try {
						if (screenManager.helper.tracker != null) {
							screenManager.helper.tracker.SetScreenName ("Pause Screen");
							screenManager.helper.tracker.Send (new HitBuilders.ScreenViewBuilder ().Build ());
						}
					} catch {
					}
				}
			}
			// Counts the start delay down and clamps it at zero. After that, every frame goes to
			// the reveal step.
			pauseStartTime -= gameTime.ElapsedGameTime;
			if(pauseStartTime <= System.TimeSpan.Zero)
			{
				pauseStartTime = System.TimeSpan.Zero;
			//Animation
				if(pauseDrawWidth < 310)
				{
					// The cast applies to TotalMilliseconds before the multiply. A 16.67 ms frame
					// becomes 16 and adds 80 px, so the width goes 0, 80, 160, 240, then 320
					// clamped to 310: full in four frames.
					pauseDrawWidth += (int)gameTime.ElapsedGameTime.TotalMilliseconds*5;
					pauseDrawWidth = MathHelper.Clamp(pauseDrawWidth, 0, 310);
				}
				else
				{
					pauseDrawWidth = 310;
				}
			}
		}
		/// <summary>
		/// Draws every element in one Begin/End batch. Each strip is drawn with the same crop:
		/// destination x = panel X + 310 − width and source x = 310 − width. That shows the
		/// rightmost `width` columns of the texture against the panel's right edge at x 1125. With
		/// width 80, texture columns 230 to 309 land at screen x 1045 to 1124, so the panel seems
		/// to slide in leftward. The main menu is drawn when no mode flag is set; otherwise the
		/// matching mode is drawn.
		/// </summary>
		public void Draw (GameTime gameTime, SpriteBatch spriteBatch)
		{
			spriteBatch.Begin();
			//Background
			spriteBatch.Draw (GlobalAssets.pauseBox, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y, pauseDrawWidth, GlobalAssets.pauseBox.Height),
			                   new Rectangle(310-pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.pauseBox.Height), Vector2.Zero, 0f, scale, Color.White, 
			                   SpriteEffects.None, 0f);


			// Main settings mode, with title, music, SFX, resume, the tilt options and exit.
			if(!exitBoxActive && !calibrationActive && !sensitivityActive)
			{
				//Txt
				spriteBatch.Draw (GlobalAssets.settingsTitle, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 18, pauseDrawWidth, GlobalAssets.settingsTitle.Height),
				                  	new Rectangle(310-pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.settingsTitle.Height), Vector2.Zero, 0f, scale, Color.White, 
				                  	SpriteEffects.None, 0f);
				//Music
				if (!(AudioManagerClass.bgMusic)) 
				{
					// With music off the "off" texture is drawn, but its height and source rows
					// come from the "on" texture, so the two textures are expected to be the same
					// height.
					if (touchMusic) 
					{
						spriteBatch.Draw (GlobalAssets.pauseMusicOffTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 124, pauseDrawWidth, GlobalAssets.pauseMusicOnTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.pauseMusicOnTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
						                  SpriteEffects.None, 0f);
					} else 
					{
						spriteBatch.Draw (GlobalAssets.pauseMusicOffTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 124, pauseDrawWidth, GlobalAssets.pauseMusicOnTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.pauseMusicOnTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
						                  SpriteEffects.None, 0f);
					}
				} else 
				{
					if (touchMusic) 
					{
						spriteBatch.Draw (GlobalAssets.pauseMusicOnTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 124, pauseDrawWidth, GlobalAssets.pauseMusicOnTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.pauseMusicOnTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
						                  SpriteEffects.None, 0f);
					} else 
					{
						spriteBatch.Draw (GlobalAssets.pauseMusicOnTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 124, pauseDrawWidth, GlobalAssets.pauseMusicOnTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.pauseMusicOnTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
						                  SpriteEffects.None, 0f);
					}
				}
				//SFX
				if (!(AudioManagerClass.sfx)) 
				{
					if (touchSFX) 
					{
						// SFX is drawn as a full-width strip on the same Y + 124 row as music, so
						// both textures are painted over that row.
						spriteBatch.Draw (GlobalAssets.pauseSFXOffTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 124, pauseDrawWidth, GlobalAssets.pauseSFXOnTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.pauseSFXOnTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
						                  SpriteEffects.None, 0f);
					} else 
					{
						spriteBatch.Draw (GlobalAssets.pauseSFXOffTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 124, pauseDrawWidth, GlobalAssets.pauseSFXOnTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.pauseSFXOnTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
						                  SpriteEffects.None, 0f);
					}
				} else 
				{
					if (touchSFX) 
					{
						spriteBatch.Draw (GlobalAssets.pauseSFXOnTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 124, pauseDrawWidth, GlobalAssets.pauseSFXOnTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.pauseSFXOnTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
						                  SpriteEffects.None, 0f);
					} else 
					{
						spriteBatch.Draw (GlobalAssets.pauseSFXOnTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 124, pauseDrawWidth, GlobalAssets.pauseSFXOnTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.pauseSFXOnTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
						                  SpriteEffects.None, 0f);
					}
				}
				//Resume
				if (touchResume) 
				{
					// Resume is drawn white while touchResume is set and gray otherwise. The other
					// buttons follow the same pattern.
					spriteBatch.Draw (GlobalAssets.resumeTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 57, pauseDrawWidth, GlobalAssets.resumeTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.resumeTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0f);
				} else 
				{
					spriteBatch.Draw (GlobalAssets.resumeTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 57, pauseDrawWidth, GlobalAssets.resumeTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.resumeTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
					                  SpriteEffects.None, 0f);
				}
				//Sens and calib
				if(SaveComponent.isTiltControl)
				{
					//Tilt sensitivity
					if (touchSensitivity) 
					{
						// Only when tilt control is on are the sensitivity and calibrate buttons
						// drawn at Y + 191 and Y + 258. Otherwise a gray dotted line at Y + 198
						// fills that gap.
						spriteBatch.Draw (GlobalAssets.sensitivityTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 191, pauseDrawWidth, GlobalAssets.sensitivityTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.sensitivityTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
						                  SpriteEffects.None, 0f);
					} else 
					{
						spriteBatch.Draw (GlobalAssets.sensitivityTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 191, pauseDrawWidth, GlobalAssets.sensitivityTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.sensitivityTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
						                  SpriteEffects.None, 0f);
					}
					//Tilt calibration
					if (touchCalibration) 
					{
						spriteBatch.Draw (GlobalAssets.calibrateTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 258, pauseDrawWidth, GlobalAssets.calibrateTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.calibrateTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
						                  SpriteEffects.None, 0f);
					} else 
					{
						spriteBatch.Draw (GlobalAssets.calibrateTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 258, pauseDrawWidth, GlobalAssets.calibrateTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.calibrateTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
						                  SpriteEffects.None, 0f);
					}
				}
				else
				{
					// The rows at Y + 191 and Y + 258 get no picture here. Their hit rectangles
					// still exist, so any check against them is left to the caller.
					spriteBatch.Draw (GlobalAssets.dotLine, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 198, pauseDrawWidth, GlobalAssets.dotLine.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.dotLine.Height), Vector2.Zero, 0f, scale, MedGray, 
					                  SpriteEffects.None, 0f);
				}
				//Exit
				if (touchExit) 
				{
					spriteBatch.Draw (GlobalAssets.pauseExitTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 325, pauseDrawWidth, GlobalAssets.pauseExitTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.pauseExitTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0f);
				} else 
				{
					spriteBatch.Draw (GlobalAssets.pauseExitTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 325, pauseDrawWidth, GlobalAssets.pauseExitTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.pauseExitTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
					                  SpriteEffects.None, 0f);
				}
			}
			else if(exitBoxActive)
			{
				//Txt
				spriteBatch.Draw (GlobalAssets.exitTitle, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 18, pauseDrawWidth, GlobalAssets.exitTitle.Height),
				                  	new Rectangle(310-pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.exitTitle.Height), Vector2.Zero, 0f, scale, Color.White, 
				                  	SpriteEffects.None, 0f);
				
				//Accept
				if (touchAccept) 
				{
					// Exit confirmation shows only accept and cancel, on the rows the calibrate
					// and exit buttons use in the main menu.
					spriteBatch.Draw (GlobalAssets.acceptTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 258, pauseDrawWidth, GlobalAssets.acceptTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.acceptTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0f);
				} else 
				{
					spriteBatch.Draw (GlobalAssets.acceptTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 258, pauseDrawWidth, GlobalAssets.acceptTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.acceptTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
					                  SpriteEffects.None, 0f);
				}
				
				//Cancel
				if (touchCancel) 
				{
					spriteBatch.Draw (GlobalAssets.cancelTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 325, pauseDrawWidth, GlobalAssets.cancelTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.cancelTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0f);
				} else 
				{
					spriteBatch.Draw (GlobalAssets.cancelTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 325, pauseDrawWidth, GlobalAssets.cancelTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.cancelTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
					                  SpriteEffects.None, 0f);
				}
				
			}
			else if(sensitivityActive)
			{
				//Txt
				spriteBatch.Draw (GlobalAssets.sensitivityTitle, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 18, pauseDrawWidth, GlobalAssets.sensitivityTitle.Height),
				                  	new Rectangle(310-pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.sensitivityTitle.Height), Vector2.Zero, 0f, scale, Color.White, 
				                  	SpriteEffects.None, 0f);
				
				//Minus
				if (touchSensMinus) 
				{
					// The minus and plus strips are placed at the Y of their small hit boxes but
					// span the full revealed width. Both strips take their height from the minus
					// texture.
					spriteBatch.Draw (GlobalAssets.sensMinusTexTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,sensMinus.Y, pauseDrawWidth, GlobalAssets.sensMinusTexTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.sensMinusTexTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0f);
				} else 
				{
					spriteBatch.Draw (GlobalAssets.sensMinusTexTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,sensMinus.Y, pauseDrawWidth, GlobalAssets.sensMinusTexTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.sensMinusTexTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
					                  SpriteEffects.None, 0f);
				}
				
				//Plus
				if (touchSensPlus) 
				{
					spriteBatch.Draw (GlobalAssets.sensPlusTexTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,sensPlus.Y, pauseDrawWidth, GlobalAssets.sensMinusTexTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.sensMinusTexTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0f);
				} else 
				{
					spriteBatch.Draw (GlobalAssets.sensPlusTexTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,sensPlus.Y, pauseDrawWidth, GlobalAssets.sensMinusTexTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.sensMinusTexTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
					                  SpriteEffects.None, 0f);
				}
				
				//Accept
				if (touchAccept) 
				{
					spriteBatch.Draw (GlobalAssets.acceptTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 258, pauseDrawWidth, GlobalAssets.acceptTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.acceptTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0f);
				} else 
				{
					spriteBatch.Draw (GlobalAssets.acceptTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 258, pauseDrawWidth, GlobalAssets.acceptTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.acceptTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
					                  SpriteEffects.None, 0f);
				}
				
				//Cancel
				if (touchCancel) 
				{
					spriteBatch.Draw (GlobalAssets.cancelTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 325, pauseDrawWidth, GlobalAssets.cancelTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.cancelTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0f);
				} else 
				{
					spriteBatch.Draw (GlobalAssets.cancelTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 325, pauseDrawWidth, GlobalAssets.cancelTouch.Height),
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.cancelTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
					                  SpriteEffects.None, 0f);
				}
				
				//number
				if (newSensitivity == 1)
					spriteBatch.Draw (GlobalAssets.sens1, null, new Rectangle((int)pauseBoxPosition.X + 308 - pauseDrawWidth,(int)sensPosition.Y, pauseDrawWidth, GlobalAssets.sens1.Height), 
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.sens1.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0);
				else if (newSensitivity == 2)
					spriteBatch.Draw (GlobalAssets.sens2, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)sensPosition.Y, pauseDrawWidth, GlobalAssets.sens2.Height), 
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.sens2.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0);
				else if (newSensitivity == 3)
					spriteBatch.Draw (GlobalAssets.sens3, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)sensPosition.Y, pauseDrawWidth, GlobalAssets.sens3.Height), 
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.sens3.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0);
				else if (newSensitivity == 4) 
					spriteBatch.Draw (GlobalAssets.sens4, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)sensPosition.Y, pauseDrawWidth, GlobalAssets.sens4.Height), 
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.sens4.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0);
				else if (newSensitivity == 5)
					spriteBatch.Draw (GlobalAssets.sens5, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)sensPosition.Y, pauseDrawWidth, GlobalAssets.sens5.Height), 
					                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.sens5.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  SpriteEffects.None, 0);
				
			}
			else if(calibrationActive)
			{
				// Before calibration starts, this mode shows reset, calibrate and cancel.
				if(!isCalibrating)
				{

					//Txt
					spriteBatch.Draw (GlobalAssets.calibrateTitle, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 18, pauseDrawWidth, GlobalAssets.calibrateTitle.Height),
					                  	new Rectangle(310-pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.calibrateTitle.Height), Vector2.Zero, 0f, scale, Color.White, 
					                  	SpriteEffects.None, 0f);
					
					//Reset
					if (touchSensitivity) 
					{
						// Reset sits on the sensitivity row (Y + 191) and takes its highlight from
						// touchSensitivity, so that flag means reset while this mode is active.
						spriteBatch.Draw (GlobalAssets.resetTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 191, pauseDrawWidth, GlobalAssets.acceptTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.acceptTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
						                  SpriteEffects.None, 0f);
					} else 
					{
						spriteBatch.Draw (GlobalAssets.resetTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 191, pauseDrawWidth, GlobalAssets.acceptTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.acceptTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
						                  SpriteEffects.None, 0f);
					}
					
					//Accept
					if (touchAccept) 
					{
						// The calibrate button sits on the accept row and is highlighted by
						// touchAccept. Sizes come from the accept texture, so the two textures are
						// expected to match.
						spriteBatch.Draw (GlobalAssets.calibrateButtonTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 258, pauseDrawWidth, GlobalAssets.acceptTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.acceptTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
						                  SpriteEffects.None, 0f);
					} else 
					{
						spriteBatch.Draw (GlobalAssets.calibrateButtonTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 258, pauseDrawWidth, GlobalAssets.acceptTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.acceptTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
						                  SpriteEffects.None, 0f);
					}
					
					//Cancel
					if (touchCancel) 
					{
						spriteBatch.Draw (GlobalAssets.cancelTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 325, pauseDrawWidth, GlobalAssets.cancelTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.cancelTouch.Height), Vector2.Zero, 0f, scale, Color.White, 
						                  SpriteEffects.None, 0f);
					} else 
					{
						spriteBatch.Draw (GlobalAssets.cancelTouch, null, new Rectangle((int)pauseBoxPosition.X + 310 - pauseDrawWidth,(int)pauseBoxPosition.Y + 325, pauseDrawWidth, GlobalAssets.cancelTouch.Height),
						                  new Rectangle(310 - pauseDrawWidth, 0, pauseDrawWidth, GlobalAssets.cancelTouch.Height), Vector2.Zero, 0f, scale, MedGray, 
						                  SpriteEffects.None, 0f);
					}
				}
				
				// During a run the text and spinner replace the buttons. They are drawn at full
				// size without the reveal crop, because calibration can only start once the panel
				// is open.
				if(isCalibrating)
				{
					// Turns at 5 radians per second: one full turn every 2π / 5 ≈ 1.26 s, so about
					// two and a half turns during the three-second run.
					rotation += (float)gameTime.ElapsedGameTime.TotalSeconds * 5f;
					spriteBatch.Draw(GlobalAssets.calibratingText, new Vector2(pauseBoxPosition.X + GlobalAssets.pauseBox.Width/2 - GlobalAssets.calibratingText.Width/2,pauseBoxPosition.Y+160), Color.White);
					// The origin is set to the texture's centre, so the spinner rotates in place
					// around the panel's horizontal centre, 224 px below the panel's top.
					spriteBatch.Draw(GlobalAssets.calibratingSpin, new Vector2(pauseBoxPosition.X + GlobalAssets.pauseBox.Width/2, pauseBoxPosition.Y + 224), null, null,
					                 new Vector2(GlobalAssets.calibratingSpin.Width/2, GlobalAssets.calibratingSpin.Height/2), rotation, new Vector2(1f, 1f), Color.White, SpriteEffects.None, 0f);
				}
				
			}
			// Ends the batch begun at the top of Draw. Each path in Draw only issues draws between
			// these two calls.
			spriteBatch.End();
		}

	}
}
