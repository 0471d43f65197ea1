using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace OCD.Tests
{
    [Collection("Game")]
    public class InputTests
    {
        readonly GameFixture fixture;

        public InputTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// The level select alone on the stack, faded in, with the extra assets the loading
        /// screen before the main menu loads. Call it inside Run.
        /// </summary>
        LevelSelectScreen ShowLevelSelect()
        {
            LevelSelectScreen levelSelect = new LevelSelectScreen(0, false);
            fixture.ShowAlone(levelSelect);
            fixture.Step(TimeSpan.FromSeconds(1));
            return levelSelect;
        }

        [Fact]
        public void EscapeIsBackAndATouchOnABackBufferOfAnotherSizeLandsWhereTheLayoutPutsIt()
        {
            fixture.Run(() =>
            {
                // The level select's own Back handling closes it.
                LevelSelectScreen levelSelect = ShowLevelSelect();
                InputState input = new InputState();
                input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Escape);
                levelSelect.HandleInput(input);
                Assert.DoesNotContain(levelSelect, fixture.ScreenManager.GetScreens());
                Assert.False(SaveComponent.isLevelSelect);

                GraphicsDeviceManager graphics = (GraphicsDeviceManager)fixture.Game.Services.GetService(typeof(IGraphicsDeviceManager));
                try
                {
                    // On 800x600 the 1280x768 picture is shrunk by 0.625 to 800x480, 60 pixels
                    // down. A finger on the back button's centre, pressed and lifted, closes it.
                    graphics.PreferredBackBufferWidth = 800;
                    graphics.PreferredBackBufferHeight = 600;
                    graphics.ApplyChanges();
                    levelSelect = ShowLevelSelect();
                    Vector2 button = new Vector2(100 + GlobalAssets.backButton.Width / 2, 625 + GlobalAssets.backButton.Height / 2);
                    foreach (TouchLocationState state in new[] { TouchLocationState.Pressed, TouchLocationState.Released })
                    {
                        input = new InputState();
                        input.TouchState = new TouchCollection(new[] { new TouchLocation(0, state, button * 0.625f + new Vector2(0, 60)) });
                        levelSelect.HandleInput(input);
                    }
                    Assert.DoesNotContain(levelSelect, fixture.ScreenManager.GetScreens());
                }
                finally
                {
                    graphics.PreferredBackBufferWidth = 1280;
                    graphics.PreferredBackBufferHeight = 768;
                    graphics.ApplyChanges();
                    fixture.Step(TimeSpan.FromSeconds(0.1));
                }
            });
        }
    }
}
