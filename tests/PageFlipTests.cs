using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using OCD.Controls;
using Xunit;

namespace OCD.Tests
{
    [Collection("Game")]
    public class PageFlipTests
    {
        readonly GameFixture fixture;

        public PageFlipTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A finger put down in the middle of the level select, dragged sideways by dx in two
        /// moves and lifted, handed to the screen as InputState reports it: the raw touches and
        /// a FreeDrag gesture for each move.
        /// </summary>
        static void Drag(GameScreen screen, float dx)
        {
            Vector2 at = new Vector2(640, 300);
            foreach (TouchLocationState state in new[] { TouchLocationState.Pressed, TouchLocationState.Moved, TouchLocationState.Moved, TouchLocationState.Released })
            {
                InputState input = new InputState();
                if (state == TouchLocationState.Moved)
                {
                    at.X += dx / 2;
                    input.Gestures.Add(new GestureSample(GestureType.FreeDrag, TimeSpan.Zero, at, Vector2.Zero, new Vector2(dx / 2, 0), Vector2.Zero));
                }
                input.TouchState = new TouchCollection(new[] { new TouchLocation(0, state, at) });
                screen.HandleInput(input);
            }
        }

        [Fact]
        public void DragPastAQuarterPageTurnsItAndAShortDragSpringsBack()
        {
            fixture.Run(() =>
            {
                LevelSelectScreen levelSelect = new LevelSelectScreen(0, false);
                fixture.ShowAlone(levelSelect);
                fixture.Step(TimeSpan.FromSeconds(1));

                // 300 pixels, short of a quarter of 1280: stage 1 slides back into place.
                Drag(levelSelect, -300);
                Assert.Equal(0, PageFlipControl.tracker.CurrentPage);
                fixture.Step(TimeSpan.FromSeconds(1));
                Assert.Equal(0, PageFlipControl.tracker.CurrentPageOffset);

                // 400 pixels left turns to stage 2, which then slides into place.
                Drag(levelSelect, -400);
                Assert.Equal(1, PageFlipControl.tracker.CurrentPage);
                Assert.Equal(1, SaveComponent.iCurrent);
                fixture.Step(TimeSpan.FromSeconds(1));
                Assert.Equal(0, PageFlipControl.tracker.CurrentPageOffset);

                // Right turns back, but not past the first page.
                Drag(levelSelect, 400);
                fixture.Step(TimeSpan.FromSeconds(1));
                Drag(levelSelect, 400);
                Assert.Equal(0, PageFlipControl.tracker.CurrentPage);
                Assert.Equal(0, SaveComponent.iCurrent);
            });
        }
    }
}
