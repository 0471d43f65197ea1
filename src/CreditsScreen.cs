using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Diagnostics;
using Android.Views.InputMethods;
using Android.Content;
using Android.App;
using Android.Gms.Common;
using Android.Util;
using Android.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Gms.Analytics;

namespace OCD
{
	/// <summary>
	/// Credits screen with a Back button and a button that opens the publisher's store search. Both
	/// report screen views or events to analytics.
	/// </summary>
	internal class CreditsScreen : GameScreen
	{
		Rectangle backPosition;
		Rectangle gamesPosition;

		#region Rectangles
		Rectangle titleRect;
		#endregion

		#region Textures
		Vector2 titleOrigin;
		Vector2 horiBar1Pos;
		Vector2 horiBar2Pos;
		Vector2 vertiBar1Pos;
		Vector2 vertiBar2Pos;
		Vector2 grahamPos;
		Vector2 stevePos;
		Vector2 richPos;
		Vector2 sifterPos;
		Vector2 thanksPos;
		Vector2 darkDemonPos;
		Vector2 musicPos;
		Vector2 handPos;
		Vector2 programmingPos;
		Vector2 levelDesignPos;
		Vector2 stickmanArtPos;

		Vector2 backPosTouch;
		Vector2 gamesPosTouch;
		#endregion

		Vector2 scale;
		bool touchGames;
		bool wasTouchingGames;
		bool clickInGames;

		RenderTarget2D screenTarget;

		bool touchBack;
		bool wasTouchingBack;
		bool clickInBack;

		public CreditsScreen ()
		{
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0);
		}

		public override void LoadContent ()
		{
			// Sets the CRT effect's twitch interval to 5 seconds while this screen is loaded.
			ScreenManager.crtEffect.twitchTime = TimeSpan.FromSeconds(5);

			titleRect = new Rectangle(Global.halfScreenWidth, 122, GlobalAssets.creditTitle.Width, GlobalAssets.creditTitle.Height);
			titleOrigin = new Vector2(GlobalAssets.creditTitle.Width / 2, GlobalAssets.creditTitle.Height / 2);

			handPos = new Vector2(578, 296);

			grahamPos = new Vector2(250, 296);
			stevePos = new Vector2(789, 299);
			richPos = new Vector2(763, 482);
			sifterPos = new Vector2(223, 482);
			darkDemonPos = new Vector2(454, 630);
			programmingPos = new Vector2(241, 246);
			levelDesignPos = new Vector2(757, 247);
			stickmanArtPos = new Vector2(272, 432);
			musicPos = new Vector2(798, 432);
			thanksPos = new Vector2(502, 582);

			vertiBar1Pos = new Vector2(631, 211);
			vertiBar2Pos = new Vector2(631, 472);

			horiBar1Pos = new Vector2(340, 366);
			horiBar2Pos = new Vector2(722, 366);


			backPosition = new Rectangle(100, 625, GlobalAssets.backButton.Width, GlobalAssets.backButton.Height);
			// The pressed sprite is drawn 4 pixels right and down from the button so it appears
			// pushed in.
			backPosTouch = new Vector2(backPosition.X + 4, backPosition.Y + 4);
			gamesPosition = new Rectangle(970, 625, GlobalAssets.gamesButton.Width, GlobalAssets.gamesButton.Height);
			gamesPosTouch = new Vector2(gamesPosition.X + 4, gamesPosition.Y + 4);

			scale = new Vector2(1, 1);

			screenTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);
		}

		public override void HandleInput (InputState input)
		{
			// The previous frame's hover state is kept so the code can detect a finger sliding off
			// a button before it is recomputed.
			wasTouchingBack = touchBack;
			touchBack = false;
			wasTouchingGames = touchGames;
			touchGames = false;

			// All input, including the Back key, is ignored during transitions.
			if(ScreenState == ScreenState.Active)
			{
				PlayerIndex playerIndex;

				if (input.IsNewButtonPress (Buttons.Back, this.ControllingPlayer, out playerIndex))
				{ 
					ExitScreen ();

					try
					{
						if (ScreenManager.helper.tracker != null)
						{
							// Set screen name.
							ScreenManager.helper.tracker.SetScreenName("Main Menu");

							// Send a screen view.
							ScreenManager.helper.tracker.Send(new  HitBuilders.ScreenViewBuilder().Build());
						}
					}
					catch
					{
					}
				}
			

				touchCollection = input.TouchState;

				if (touchCollection.Count > 0)
				{

						// Raw touch position is mapped into the fixed 1280x768 layout before
						// hit-testing.
						Vector2 touch = Vector2.Transform(new Vector2 (touchCollection[0].Position.X, touchCollection[0].Position.Y) - ScreenManager.InputTranslate, ScreenManager.InputScale);
						Point p = new Point((int)touch.X, (int)touch.Y);
						if (backPosition.Contains(p))
						{ touchBack = true; }
						else
						{ touchBack = false; }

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

						// A release counts as a click only when the previous frame was Pressed or
						// Moved inside the button.
						if (backPosition.Contains(p) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved 
							|| backPosition.Contains(p) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed)
						{ 
							ExitScreen ();
							clickInBack = false;

							try
							{
								if (ScreenManager.helper.tracker != null)
								{
									// Set screen name.
									ScreenManager.helper.tracker.SetScreenName("Main Menu");

									// Send a screen view.
									ScreenManager.helper.tracker.Send(new  HitBuilders.ScreenViewBuilder().Build());
								}
							}
							catch
							{
							}
						}

						if (gamesPosition.Contains(p))
						{ touchGames = true; }
						else
						{ touchGames = false; }

						if (wasTouchingGames && !touchGames)
						{ 
							AudioManagerClass.PlaySound("ClickOut");
							clickInGames = false;
						}

						if (touchGames && !clickInGames)
						{
							AudioManagerClass.ClickInSound();
							clickInGames = true;
						}

						if (gamesPosition.Contains(p) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Moved 
							|| gamesPosition.Contains(p) && touchCollection[0].State == TouchLocationState.Released && previousTouch == TouchLocationState.Pressed)
						{ 
							clickInGames = false;

							try
							{
								Android.Net.Uri uri = Android.Net.Uri.Parse("market://search?q=pub:Sample+Game+Studio");
							Intent storeIntent = new Intent(Intent.ActionView, uri);
							Game.Activity.StartActivity(storeIntent);

								// The event is sent only after a successful market launch. If the
								// tracker is null, the failure drops into the web fallback and the
								// store may open a second time.
								ScreenManager.helper.tracker.Send(new HitBuilders.EventBuilder ().SetCategory ("EVENT").SetAction ("VIEWED OTHER GAMES").SetLabel ("Viewed Other Games").Build ());
							}
							catch
							{
							try
							{
								Android.Net.Uri uri = Android.Net.Uri.Parse("http://play.google.com/store/search?q=pub:Sample+Game+Studio");
								Intent storeIntent = new Intent(Intent.ActionView, uri);
								Game.Activity.StartActivity(storeIntent);
							}
							catch
							{ 
							// Last resort when neither link can be opened: a dialog with the
							// message set as its custom title.
							AlertDialog.Builder builder = new AlertDialog.Builder(Game.Activity);

							TextView message = new TextView(Game.Activity);
							message.Text = "Ooops, the store page couldn't be opened!";
							builder.SetPositiveButton ("OK", OkClicked);

							message.Gravity = Android.Views.GravityFlags.Center; 
							message.SetPadding(20, 25, 20, 25); 
							message.TextSize = 16; 
							message.SetTextColor(Android.Graphics.Color.White); 
							builder.SetCustomTitle (message);

							builder.Show ();
							}
							}
						}
					
					// Recorded every touched frame so the next frame can tell a release that
					// follows a press or move.
					previousTouch = touchCollection[0].State;
				}
			}
		}

		public override void UnloadContent ()
		{
			screenTarget.Dispose();
			base.UnloadContent ();
		}

		/// <summary>
		/// The OK button only needs to close the dialog, which Android does by itself.
		/// </summary>
		private void OkClicked(object sender, DialogClickEventArgs e)
		{


		}

		TouchCollection touchCollection;
		TouchLocationState previousTouch;
		Color TransitionColor;

		public override void Update (GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update (gameTime, otherScreenHasFocus, coveredByOtherScreen);

			TransitionColor = new Color (TransitionAlpha, TransitionAlpha, TransitionAlpha);
		}

		public override void Draw (GameTime gameTime)
		{
			ScreenManager.GraphicsDevice.SetRenderTarget(screenTarget);
			ScreenManager.GraphicsDevice.Clear(Color.Transparent);

			ScreenManager.SpriteBatch.Begin();
			ScreenManager.SpriteBatch.Draw (GlobalAssets.background, Global.screenSize, TransitionColor);

			//backButton
			if (touchBack)
			{ ScreenManager.SpriteBatch.Draw(GlobalAssets.backButtonTouch, backPosTouch, TransitionColor); }
			else
			{ ScreenManager.SpriteBatch.Draw(GlobalAssets.backButton, backPosition, TransitionColor); }


			//gamesButton
			if (touchGames)
			{ ScreenManager.SpriteBatch.Draw(GlobalAssets.gamesButtonTouch, gamesPosTouch, TransitionColor); }
			else
			{ ScreenManager.SpriteBatch.Draw(GlobalAssets.gamesButton, gamesPosition, TransitionColor); }

			//bloodHand
			ScreenManager.SpriteBatch.Draw (GlobalAssets.bloodHand, handPos, TransitionColor);

			//names
			ScreenManager.SpriteBatch.Draw (GlobalAssets.graham, grahamPos, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.steve, stevePos, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.sifter, sifterPos, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.rich, richPos, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.darkDemon, darkDemonPos, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.programming, programmingPos, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.levelDesign, levelDesignPos, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.thanksTo, thanksPos, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.stickmanArt, stickmanArtPos, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.music, musicPos, TransitionColor);

			ScreenManager.SpriteBatch.Draw (GlobalAssets.vertiBar, vertiBar1Pos, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.vertiBar, vertiBar2Pos, TransitionColor);

			ScreenManager.SpriteBatch.Draw (GlobalAssets.horiBar, horiBar1Pos, TransitionColor);
			// Flipping horizontally mirrors the second bar so the pair looks symmetric; layer
			// depth has no effect in Deferred mode.
			ScreenManager.SpriteBatch.Draw (GlobalAssets.horiBar, horiBar2Pos, null, TransitionColor, 0, Vector2.Zero, scale, SpriteEffects.FlipHorizontally, 1);


			//title
			ScreenManager.SpriteBatch.Draw (GlobalAssets.creditTitle, titleRect, null, TransitionColor, -0.05f, titleOrigin, SpriteEffects.None, 0);

			ScreenManager.SpriteBatch.End ();

			ScreenManager.GraphicsDevice.SetRenderTarget(ScreenManager.renderTarget);
			ScreenManager.GraphicsDevice.Clear(Color.Transparent);
			ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, GlobalAssets.rgbSplit);
			ScreenManager.SpriteBatch.Draw(screenTarget, Vector2.Zero, Color.White);
			ScreenManager.SpriteBatch.End();

		}




	}

}
