using System;
using System.Linq;
using Microsoft.Xna.Framework;
using OCD.Controls;
using Xunit;

namespace OCD.Tests
{
    [Collection("Game")]
    public class ScreenStackTests
    {
        static readonly TimeSpan Frame = TimeSpan.FromSeconds(0.1);

        readonly GameFixture fixture;

        public ScreenStackTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Steps until the screens are exactly the given types, bottom first; fails after 10 s of
        /// game time.
        /// </summary>
        GameScreen[] StepUntil(params Type[] types)
        {
            for (int i = 0; i < 100; i++)
            {
                GameScreen[] screens = fixture.ScreenManager.GetScreens();
                if (screens.Select(s => s.GetType()).SequenceEqual(types))
                {
                    return screens;
                }
                fixture.Step(Frame);
            }
            throw new Exception("The screens never became " + string.Join(", ", types.Select(t => t.Name)));
        }

        [Fact]
        public void AddedScreensLoadExitScreenRemovesThemAndLoadReplacesTheStack()
        {
            fixture.Run(() =>
            {
                ScreenManager manager = fixture.ScreenManager;

                // Load exits every screen at once and puts the loading screen alone on the stack;
                // once it has shown for a while, it gives way to the screens it was given.
                LoadingScreen.Load(manager, true, PlayerIndex.One, new MainMenuScreen());
                Assert.IsType<LoadingScreen>(Assert.Single(manager.GetScreens()));
                GameScreen menu = StepUntil(typeof(MainMenuScreen))[0];
                Assert.Equal(PlayerIndex.One, menu.ControllingPlayer);

                // An added screen is loaded at once, goes on top and covers the menu.
                manager.AddScreen(new LevelSelectScreen(2, false), PlayerIndex.One);
                Assert.Equal(2, PageFlipControl.tracker.CurrentPage);
                Assert.Equal(2, SaveComponent.iCurrent);
                GameScreen levelSelect = StepUntil(typeof(MainMenuScreen), typeof(LevelSelectScreen))[1];
                fixture.Step(TimeSpan.FromSeconds(1));
                Assert.Equal(ScreenState.Active, levelSelect.ScreenState);
                Assert.Equal(ScreenState.Hidden, menu.ScreenState);

                // With no transition off, ExitScreen removes the screen at once and the menu
                // comes back.
                levelSelect.ExitScreen();
                Assert.Same(menu, Assert.Single(manager.GetScreens()));
                fixture.Step(TimeSpan.FromSeconds(1));
                Assert.Equal(ScreenState.Active, menu.ScreenState);

                // Load replaces the whole stack with new screens, in the order given.
                LoadingScreen.Load(manager, true, PlayerIndex.One, new MainMenuScreen(), new LevelSelectScreen(4, true));
                GameScreen[] screens = StepUntil(typeof(MainMenuScreen), typeof(LevelSelectScreen));
                Assert.NotSame(menu, screens[0]);
                Assert.Equal(4, PageFlipControl.tracker.CurrentPage);
            });
        }
    }
}
