/*
 * Shows a startup splash that fades in a background, a logo, a bar and two images on a 1280x768
 * canvas, then after five seconds of game time opens the main menu through the loading screen.
 * Update advances the timer and builds a gray tint from the transition alpha. Draw first paints
 * the images into a private render target, then copies that target through the shared RGB-split
 * effect into the screen manager's render target. LoadContent must run before Update and Draw,
 * because it creates the content manager, the positions and the target they use.
 */
using System;
using Android.Gms.Analytics.HitBuilders;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace OCD
{
	class SplashScreen : GameScreen
	{
		#region Content
		Texture2D eldeVia;
		Texture2D indianHead;
		Vector2 indianHeadPos;
		Rectangle logoPosition;
		Vector2 barPosition;
		Vector2 eldeViaPos;
		#endregion
		#region Timers
		TimeSpan bootTimer = TimeSpan.Zero;
		#endregion
		#region Variables
		RenderTarget2D screenTarget;
		Color TransitionColor;
		#endregion
		ContentManager content;

		public SplashScreen ()
		{
			TransitionOnTime = TimeSpan.FromSeconds (0.5);
			TransitionOffTime = TimeSpan.FromSeconds (0);
		}

		public override void LoadContent ()
		{
			content = new ContentManager(ScreenManager.Game.Services, "Content");
			eldeVia = content.Load<Texture2D>("EldeVia");
			indianHead = content.Load<Texture2D>("IndianHead");
			// 640 and 384 are half of 1280x768, so each image is centered. For example, a 200-wide
			// symbol starts at x = 640 - 100 = 540, and integer division drops the half pixel for
			// odd sizes.
			logoPosition = new Rectangle(640 - GlobalAssets.testSymbol.Width / 2, 384 - GlobalAssets.testSymbol.Height / 2, GlobalAssets.testSymbol.Width, GlobalAssets.testSymbol.Height);
			barPosition = new Vector2(640 - GlobalAssets.testBar.Width / 2, 384 - GlobalAssets.testBar.Height / 2);
			eldeViaPos = new Vector2(640 - eldeVia.Width / 2, 384 - eldeVia.Height / 2);
			// The head is centered horizontally only; its top stays fixed at y = 124.
			indianHeadPos = new Vector2(640 - indianHead.Width / 2, 124);
			screenTarget = new RenderTarget2D(this.ScreenManager.GraphicsDevice, 1280, 768);
			this.ScreenManager.crtEffect.twitchTime = TimeSpan.FromSeconds (2);
			base.LoadContent ();
		}

		public override void Update (GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update (gameTime, otherScreenHasFocus, coveredByOtherScreen);
			// Using the alpha for all three channels fades the images in from black instead of
			// from transparent.
			TransitionColor = new Color (TransitionAlpha, TransitionAlpha, TransitionAlpha);
			bootTimer += gameTime.ElapsedGameTime;
			if (bootTimer >= TimeSpan.FromMilliseconds (5000)) {
				// Any exception from the analytics tracker is caught and discarded, so the main
				// menu load below still runs.
				try {
					if (ScreenManager.helper.tracker != null) {
						ScreenManager.helper.tracker.SetScreenName ("Main Menu");
						ScreenManager.helper.tracker.Send (new ScreenViewBuilder ().Build ());
					}
				} catch {
				}
				LoadingScreen.Load (ScreenManager, true, PlayerIndex.One, new GameScreen[]{ new MainMenuScreen () });
			}
		}

		public override void UnloadContent ()
		{
			content.Unload ();
			content.Dispose ();
			screenTarget.Dispose ();
			eldeVia.Dispose ();
			indianHead.Dispose ();
			base.UnloadContent ();
		}

		public override void Draw (GameTime gameTime)
		{
			#region RGB
			ScreenManager.GraphicsDevice.SetRenderTarget (screenTarget);
			// This pass targets the private surface; the next pass post-processes it as one
			// texture.
			ScreenManager.GraphicsDevice.Clear (Color.Transparent);
			ScreenManager.SpriteBatch.Begin ();
			ScreenManager.SpriteBatch.Draw (GlobalAssets.background, Global.screenSize, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.testSymbol, logoPosition, TransitionColor);
			ScreenManager.SpriteBatch.Draw (GlobalAssets.testBar, barPosition, TransitionColor);
			ScreenManager.SpriteBatch.Draw (eldeVia, eldeViaPos, TransitionColor);
			ScreenManager.SpriteBatch.Draw (indianHead, indianHeadPos, TransitionColor);
			ScreenManager.SpriteBatch.End ();
			#endregion
			#region CRT
			ScreenManager.GraphicsDevice.SetRenderTarget (ScreenManager.renderTarget);
			ScreenManager.GraphicsDevice.Clear (Color.Black);
			ScreenManager.SpriteBatch.Begin (SpriteSortMode.Deferred, null, null, null, null, GlobalAssets.rgbSplit, null);
			ScreenManager.SpriteBatch.Draw (screenTarget, Vector2.Zero, Color.White);
			ScreenManager.SpriteBatch.End ();
			#endregion
		}
	}
}
