using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace OCD.Tests
{
    [Collection("Game")]
    public class PauseTests
    {
        static readonly TimeSpan Frame = TimeSpan.FromSeconds(1.0 / 30);

        readonly GameFixture fixture;
        TimeSpan clock;

        public PauseTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        void Update(double seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 30); i++)
            {
                clock += Frame;
                fixture.ScreenManager.Update(new GameTime(clock, Frame));
            }
        }

        static void PressEscape(GameScreen screen)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Escape);
            screen.HandleInput(input);
        }

        /// <summary>
        /// A finger put down on a point of the 1280x768 layout and lifted there.
        /// </summary>
        static void Tap(GameScreen screen, int x, int y)
        {
            foreach (TouchLocationState state in new[] { TouchLocationState.Pressed, TouchLocationState.Released })
            {
                InputState input = new InputState();
                input.TouchState = new TouchCollection(new[] { new TouchLocation(0, state, new Vector2(x, y)) });
                screen.HandleInput(input);
            }
        }

        [Fact]
        public void PauseStopsTheClockItsSoundButtonsSaveTheOptionsAndResumeRunsItAgain()
        {
            fixture.Run(() =>
            {
                using (TempSaveFolder folder = new TempSaveFolder())
                {
                    GameplayScreen gameplay = new GameplayScreen(-1);
                    fixture.ShowAlone(gameplay);
                    SaveComponent.isPlaying = true;
                    AudioManagerClass.bgMusic = true;
                    AudioManagerClass.sfx = true;
                    Update(0.5);

                    // Back pauses; pressed again at once, before the menu has opened, it does
                    // nothing.
                    PressEscape(gameplay);
                    Assert.False(SaveComponent.isPlaying);
                    PressEscape(gameplay);
                    Assert.False(SaveComponent.isPlaying);
                    TimeSpan stageTime = gameplay.stageTime;
                    Update(1);
                    Assert.Equal(stageTime, gameplay.stageTime);

                    // The music and sound halves of the menu's row at y = 304 each turn theirs
                    // off and save it for the next start.
                    int row = 304 + GlobalAssets.pauseMusicOnTouch.Height / 2;
                    Tap(gameplay, 900, row);
                    AudioManagerClass.bgMusic = true;
                    folder.Load(fixture.Game);
                    Assert.False(AudioManagerClass.bgMusic);
                    Tap(gameplay, 1030, row);
                    AudioManagerClass.sfx = true;
                    folder.Load(fixture.Game);
                    Assert.False(AudioManagerClass.sfx);

                    // Back resumes, and the clock runs on from where it stopped.
                    PressEscape(gameplay);
                    Assert.True(SaveComponent.isPlaying);
                    Update(0.5);
                    Assert.True(gameplay.stageTime > stageTime);
                }
            });
        }
    }
}
