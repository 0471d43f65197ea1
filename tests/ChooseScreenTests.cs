using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xamarin.InAppBilling;
using Xunit;

namespace OCD.Tests
{
    [Collection("Game")]
    public class ChooseScreenTests
    {
        const string PremiumPack = "collectordiepremium";
        static readonly TimeSpan Frame = TimeSpan.FromSeconds(0.1);

        readonly GameFixture fixture;

        public ChooseScreenTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// The activity the store returns to: MainActivity, whose result handling reads the
        /// purchases again.
        /// </summary>
        class StoreActivity : MainActivity
        {
            public void ReturnFromStore(Result result)
            {
                OnActivityResult(0, result, null);
            }
        }

        /// <summary>
        /// Billing as MainActivity.OnCreate sets it up: a connection with the key the builder
        /// gives, connected, and the premium pack from the store's inventory. The player starts
        /// unpaid; a failed purchase is reported to onError.
        /// </summary>
        static StoreActivity ConnectBilling(Action<string> onError)
        {
            StoreActivity activity = new StoreActivity();
            MainActivity.hasPurchased = false;
            MainActivity.billingConnection = new InAppBillingServiceConnection(activity, new PublicKeyBuilder().CreateKey(2, 1, 0, 3));
            MainActivity.billingConnection.OnConnected += () =>
            {
                MainActivity.billingConnection.BillingHandler.OnProductPurchasedError += (code, sku) => onError(sku);
            };
            MainActivity.billingConnection.Connect();
            MainActivity.products = MainActivity.billingConnection.BillingHandler
                .QueryInventoryAsync(new List<string> { PremiumPack }, ItemType.Product).Result;
            return activity;
        }

        /// <summary>
        /// The level select alone on the stack at the page, faded in, with the extra assets the
        /// loading screen before the main menu loads. Call it inside Run.
        /// </summary>
        LevelSelectScreen ShowLevelSelect(int page)
        {
            // Past the controls screen a first play shows.
            SaveComponent.firstPlay = false;
            LevelSelectScreen levelSelect = new LevelSelectScreen(page, false);
            fixture.ShowAlone(levelSelect);
            fixture.Step(TimeSpan.FromSeconds(1));
            return levelSelect;
        }

        /// <summary>
        /// A finger put down at a point of the 1280x768 layout and lifted there, handed to the
        /// screen as InputState reports it: a pressed touch, then a released one with a tap.
        /// </summary>
        void Tap(GameScreen screen, float x, float y)
        {
            ScreenManager manager = fixture.ScreenManager;
            Vector2 raw = Vector2.Transform(new Vector2(x, y), Matrix.Invert(manager.InputScale)) + manager.InputTranslate;
            foreach (TouchLocationState state in new[] { TouchLocationState.Pressed, TouchLocationState.Released })
            {
                InputState input = new InputState();
                input.TouchState = new TouchCollection(new[] { new TouchLocation(0, state, raw) });
                if (state == TouchLocationState.Released)
                {
                    input.Gestures.Add(new GestureSample(GestureType.Tap, TimeSpan.Zero, new Vector2(x, y), Vector2.Zero, Vector2.Zero, Vector2.Zero));
                }
                screen.HandleInput(input);
            }
        }

        /// <summary>
        /// Taps the stage panel, in the middle of the level select.
        /// </summary>
        void TapStage(LevelSelectScreen levelSelect)
        {
            Tap(levelSelect, 640, 380);
        }

        /// <summary>
        /// Steps until the level is loaded under its countdown; fails after 10 s of game time.
        /// </summary>
        GameplayScreen StepUntilPlaying()
        {
            for (int i = 0; i < 100; i++)
            {
                GameScreen[] screens = fixture.ScreenManager.GetScreens();
                if (screens.Select(s => s.GetType()).SequenceEqual(new[] { typeof(GameplayScreen), typeof(GetReadyScreen) }))
                {
                    return (GameplayScreen)screens[0];
                }
                fixture.Step(Frame);
            }
            throw new Exception("No level started");
        }

        [Fact]
        public void NotBoughtPlayerChoosesAndPlayFreeStartsTheStagesFirstLevel()
        {
            fixture.Run(() =>
            {
                MainActivity.hasPurchased = false;
                for (int page = 0; page < 5; page++)
                {
                    TapStage(ShowLevelSelect(page));
                    ChooseScreen choose = Assert.IsType<ChooseScreen>(fixture.ScreenManager.GetScreens().Last());
                    fixture.Step(TimeSpan.FromSeconds(1));

                    // Play Free is right of the centred "or".
                    Tap(choose, 640 + GlobalAssets.chooseOr.Width / 2 + 40 + GlobalAssets.playFree.Width / 2, 360);
                    Assert.Equal(page * 10, StepUntilPlaying().levelIndex);
                }
            });
        }

        [Fact]
        public void BuyingThePremiumPackFailsAndLeavesThePlayerUnpaid()
        {
            fixture.Run(() =>
            {
                string failed = null;
                StoreActivity activity = ConnectBilling(sku => failed = sku);
                TapStage(ShowLevelSelect(0));
                ChooseScreen choose = Assert.IsType<ChooseScreen>(fixture.ScreenManager.GetScreens().Last());
                fixture.Step(TimeSpan.FromSeconds(1));

                // Buy is left of the centred "or".
                Tap(choose, 640 - GlobalAssets.chooseOr.Width / 2 - 40 - GlobalAssets.buyPremium.Width / 2, 360);
                activity.ReturnFromStore(Result.Canceled);
                fixture.Step(TimeSpan.FromSeconds(1));

                Assert.Equal(PremiumPack, failed);
                Assert.False(MainActivity.hasPurchased);
                Assert.Same(choose, fixture.ScreenManager.GetScreens().Last());
            });
        }

        [Fact]
        public void BoughtPremiumPackStartsTheStageWithoutChoosing()
        {
            fixture.Run(() =>
            {
                try
                {
                    StoreActivity activity = ConnectBilling(sku => { });
                    MainActivity.billingConnection.BillingHandler.AddPurchase(PremiumPack);
                    activity.ReturnFromStore(Result.Ok);
                    Assert.True(MainActivity.hasPurchased);

                    TapStage(ShowLevelSelect(3));
                    Assert.DoesNotContain(fixture.ScreenManager.GetScreens(), s => s is ChooseScreen);
                    Assert.Equal(30, StepUntilPlaying().levelIndex);
                }
                finally
                {
                    MainActivity.hasPurchased = false;
                    MainActivity.iAPwasBought = false;
                }
            });
        }
    }
}
