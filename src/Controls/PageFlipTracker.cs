using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace OCD.Controls
{
    /// <summary>
    /// Follows the horizontal drag that flips between pages. While a finger drags, the pages
    /// move with it; when it lifts, a drag of more than a quarter page turns to the neighbouring
    /// page, and the pages then slide until the current one sits exactly in place. The drag comes
    /// from FreeDrag gestures and its end from the raw touches.
    /// </summary>
    public class PageFlipTracker
    {
        public const int PageWidth = 1280;
        // How quickly a released page slides into place, per second.
        const float SettleRate = 12;

        private int pageCount;
        private bool dragging;

        public PageFlipTracker(int currentPage, int pageCount)
        {
            this.pageCount = pageCount;
            SetPage(currentPage);
        }

        public int CurrentPage { get; private set; }

        /// <summary>
        /// How far, in pixels, the current page is drawn right of its resting place; exactly 0
        /// once it has settled.
        /// </summary>
        public float CurrentPageOffset { get; private set; }

        public void HandleInput(InputState input)
        {
            foreach (GestureSample gesture in input.Gestures)
            {
                if (gesture.GestureType == GestureType.FreeDrag)
                {
                    dragging = true;
                    CurrentPageOffset += gesture.Delta.X;
                }
            }

            if (dragging && !IsTouching(input.TouchState))
            {
                dragging = false;
                if (CurrentPageOffset < -PageWidth / 4 && CurrentPage < pageCount - 1)
                {
                    SetPage(CurrentPage + 1);
                    CurrentPageOffset += PageWidth;
                }
                else if (CurrentPageOffset > PageWidth / 4 && CurrentPage > 0)
                {
                    SetPage(CurrentPage - 1);
                    CurrentPageOffset -= PageWidth;
                }
            }
        }

        public void Update(GameTime gameTime)
        {
            if (dragging || CurrentPageOffset == 0)
            {
                return;
            }

            CurrentPageOffset *= (float)Math.Exp(-SettleRate * gameTime.ElapsedGameTime.TotalSeconds);
            if (Math.Abs(CurrentPageOffset) < 0.5f)
            {
                CurrentPageOffset = 0;
            }
        }

        /// <summary>
        /// The page is also the level select's iCurrent, which the menu animations read.
        /// </summary>
        private void SetPage(int page)
        {
            CurrentPage = page;
            SaveComponent.iCurrent = page;
        }

        private static bool IsTouching(TouchCollection touches)
        {
            foreach (TouchLocation touch in touches)
            {
                if (touch.State == TouchLocationState.Pressed || touch.State == TouchLocationState.Moved)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
