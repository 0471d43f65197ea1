using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Android.Gms.Analytics;
using Android.Widget;

namespace OCD
{
    /// <summary>
    /// Shown over the level select when a player without the premium pack picks a stage. Buy
    /// asks the billing connection for the premium pack, Play Free starts the stage as it is, and
    /// Back returns to the level select. It is a popup: the level select stays visible, dimmed,
    /// underneath. If the purchase comes through while it is open, the stage starts.
    /// </summary>
    class ChooseScreen : GameScreen
    {
        int stage;
        RenderTarget2D screenTarget;
        Color TransitionColor;

        Rectangle buyRect, freeRect, backPosition, titleRect;
        Vector2 buyPos, buyOrigin, freePos, freeOrigin, orPos, tipPos, titleOrigin, backTouchPos;

        TouchCollection touchCollection;
        TouchLocationState previousTouch;
        bool touchBuy, wasTouchingBuy, clickInBuy;
        bool touchFree, wasTouchingFree, clickInFree;
        bool touchBack, wasTouchingBack, clickInBack;

        /// <summary>
        /// stage is the stage picked on the level select, 1 to 5.
        /// </summary>
        public ChooseScreen(int stage)
        {
            this.stage = stage;
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0);
        }

        public override void LoadContent()
        {
            ScreenManager.crtEffect.twitchTime = TimeSpan.FromSeconds(8.0);

            // The title sits where the level select's title is, tilted the same way.
            titleRect = new Rectangle(640, 93, GlobalAssets.liteVersion.Width, GlobalAssets.liteVersion.Height);
            titleOrigin = new Vector2(GlobalAssets.liteVersion.Width / 2, GlobalAssets.liteVersion.Height / 2);

            // Buy on the left and Play Free on the right of the centred "or", 40 pixels apart, all
            // centred on y 360. The buttons are drawn about their centres so they can shrink when
            // pressed.
            orPos = new Vector2(640 - GlobalAssets.chooseOr.Width / 2, 360 - GlobalAssets.chooseOr.Height / 2);
            buyOrigin = new Vector2(GlobalAssets.buyPremium.Width / 2, GlobalAssets.buyPremium.Height / 2);
            buyPos = new Vector2(orPos.X - 40 - buyOrigin.X, 360);
            buyRect = new Rectangle((int)(buyPos.X - buyOrigin.X), (int)(buyPos.Y - buyOrigin.Y), GlobalAssets.buyPremium.Width, GlobalAssets.buyPremium.Height);
            freeOrigin = new Vector2(GlobalAssets.playFree.Width / 2, GlobalAssets.playFree.Height / 2);
            freePos = new Vector2(orPos.X + GlobalAssets.chooseOr.Width + 40 + freeOrigin.X, 360);
            freeRect = new Rectangle((int)(freePos.X - freeOrigin.X), (int)(freePos.Y - freeOrigin.Y), GlobalAssets.playFree.Width, GlobalAssets.playFree.Height);

            // The tip is centred 30 pixels under the taller button.
            tipPos = new Vector2(640 - GlobalAssets.premiumTip.Width / 2, 360 + Math.Max(buyOrigin.Y, freeOrigin.Y) + 30);

            // The back button is where the level select has its own.
            backPosition = new Rectangle(100, 625, GlobalAssets.backButton.Width, GlobalAssets.backButton.Height);
            backTouchPos = new Vector2(backPosition.X + 4, backPosition.Y + 4);

            screenTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, 1280, 768);

            try
            {
                if (ScreenManager.helper.tracker != null)
                {
                    ScreenManager.helper.tracker.SetScreenName("Choose Screen");
                    ScreenManager.helper.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                }
            }
            catch { }
        }

        public override void UnloadContent()
        {
            screenTarget.Dispose();
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Fades in with its alpha rather than from black, so the level select shows through.
            TransitionColor = Color.White * TransitionAlpha;

            // A purchase finished while this screen was open: the player has the full game now.
            if (MainActivity.hasPurchased)
            {
                StartStage();
            }
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
            {
                Close();
                return;
            }

            wasTouchingBuy = touchBuy;
            touchBuy = false;
            wasTouchingFree = touchFree;
            touchFree = false;
            wasTouchingBack = touchBack;
            touchBack = false;

            touchCollection = input.TouchState;

            // Only the first touch is read, and only once the screen has faded in.
            if (ScreenState == ScreenState.Active && touchCollection.Count > 0)
            {
                Vector2 touch = Vector2.Transform(touchCollection[0].Position - ScreenManager.InputTranslate, ScreenManager.InputScale);
                Point touchPoint = new Point((int)touch.X, (int)touch.Y);
                // A button acts when the finger lifts inside it after being down the frame before.
                bool released = touchCollection[0].State == TouchLocationState.Released &&
                    (previousTouch == TouchLocationState.Pressed || previousTouch == TouchLocationState.Moved);

                touchBuy = buyRect.Contains(touchPoint);
                UpdateClick(touchBuy, wasTouchingBuy, ref clickInBuy);
                if (touchBuy && released)
                {
                    clickInBuy = false;
                    BuyPremium();
                }

                touchFree = freeRect.Contains(touchPoint);
                UpdateClick(touchFree, wasTouchingFree, ref clickInFree);
                if (touchFree && released)
                {
                    clickInFree = false;
                    TrackEvent("CLICKED PLAY FREE", "Clicked Play Free Button");
                    StartStage();
                }

                touchBack = backPosition.Contains(touchPoint);
                UpdateClick(touchBack, wasTouchingBack, ref clickInBack);
                if (touchBack && released)
                {
                    clickInBack = false;
                    Close();
                }

                previousTouch = touchCollection[0].State;
            }
        }

        /// <summary>
        /// The click-in sound plays once as the finger enters a button, the click-out sound as it
        /// slides off.
        /// </summary>
        void UpdateClick(bool touching, bool wasTouching, ref bool clickIn)
        {
            if (wasTouching && !touching)
            {
                AudioManagerClass.PlaySound("ClickOut");
                clickIn = false;
            }
            if (touching && !clickIn)
            {
                AudioManagerClass.ClickInSound();
                clickIn = true;
            }
        }

        /// <summary>
        /// Starts the purchase of the premium pack, the product MainActivity asked the store
        /// about. MainActivity reads the result when the store returns and sets hasPurchased.
        /// </summary>
        void BuyPremium()
        {
            TrackEvent("CLICKED BUY PREMIUM", "Clicked Buy Premium Button");

            if (MainActivity.billingConnection != null && MainActivity.billingConnection.Connected &&
                MainActivity.products != null && MainActivity.products.Count > 0)
            {
                MainActivity.billingConnection.BillingHandler.BuyProduct(MainActivity.products[0]);
            }
            else
            {
                Toast.MakeText(Game.Activity, "STORE UNAVAILABLE:\nCheck your network connection", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Loads the first level of the stage, as the level select does for a buyer.
        /// </summary>
        void StartStage()
        {
            SaveComponent.isLevelSelect = false;
            AudioManagerClass.StopSound("SongMenu");
            // Stage 1 starts at level index -1, stage 2 at 9, and so on.
            int levelIndex = (stage - 1) * 10 - 1;
            LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameScreen[] { new GameplayScreen(levelIndex), new GetReadyScreen(levelIndex) });
        }

        /// <summary>
        /// Back to the level select, which is still underneath.
        /// </summary>
        void Close()
        {
            ExitScreen();

            try
            {
                if (ScreenManager.helper.tracker != null)
                {
                    ScreenManager.helper.tracker.SetScreenName("Stage Select");
                    ScreenManager.helper.tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
                }
            }
            catch { }
        }

        void TrackEvent(string action, string label)
        {
            try
            {
                if (ScreenManager.helper.tracker != null)
                {
                    ScreenManager.helper.tracker.Send(new HitBuilders.EventBuilder()
                        .SetCategory("EVENT")
                        .SetAction(action)
                        .SetLabel(label)
                        .Build());
                }
            }
            catch { }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.SetRenderTarget(screenTarget);
            ScreenManager.GraphicsDevice.Clear(Color.Transparent);

            ScreenManager.SpriteBatch.Begin();

            // Dims the level select underneath.
            ScreenManager.SpriteBatch.Draw(GlobalAssets.blank, Global.screenSize, Color.Black * 0.75f * TransitionAlpha);

            ScreenManager.SpriteBatch.Draw(GlobalAssets.liteVersion, titleRect, null, TransitionColor, -0.05f, titleOrigin, SpriteEffects.None, 0f);

            // A touched button shrinks a little.
            ScreenManager.SpriteBatch.Draw(GlobalAssets.buyPremium, buyPos, null, TransitionColor, 0f, buyOrigin, touchBuy ? 0.9f : 1f, SpriteEffects.None, 0f);
            ScreenManager.SpriteBatch.Draw(GlobalAssets.chooseOr, orPos, TransitionColor);
            ScreenManager.SpriteBatch.Draw(GlobalAssets.playFree, freePos, null, TransitionColor, 0f, freeOrigin, touchFree ? 0.9f : 1f, SpriteEffects.None, 0f);
            ScreenManager.SpriteBatch.Draw(GlobalAssets.premiumTip, tipPos, TransitionColor);

            if (touchBack)
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.backButtonTouch, backTouchPos, TransitionColor);
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(GlobalAssets.backButton, backPosition, TransitionColor);
            }

            ScreenManager.SpriteBatch.End();

            // The picture goes over what the level select drew, through the same rgbSplit effect;
            // the manager's target is not cleared.
            ScreenManager.GraphicsDevice.SetRenderTarget(ScreenManager.renderTarget);
            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, GlobalAssets.rgbSplit);
            ScreenManager.SpriteBatch.Draw(screenTarget, Vector2.Zero, Color.White);
            ScreenManager.SpriteBatch.End();
        }
    }
}
