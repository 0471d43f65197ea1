using Microsoft.Xna.Framework;

namespace OCD.Controls
{
    /// <summary>
    /// Shows its children as pages side by side, each 1280 pixels wide, and flips between them by
    /// dragging. Each child is laid out in screen coordinates for when its page is current. The
    /// tracker is shared, so other code can read the current page and how far it is moved.
    /// </summary>
    public class PageFlipControl : PanelControl
    {
        // The level select's eight pages.
        const int PageCount = 8;

        public static PageFlipTracker tracker;

        public PageFlipControl(int startPage)
        {
            tracker = new PageFlipTracker(startPage, PageCount);
        }

        public override void Update(GameTime gameTime)
        {
            tracker.Update(gameTime);
            base.Update(gameTime);
        }

        public override void HandleInput(InputState input)
        {
            tracker.HandleInput(input);
            base.HandleInput(input);
        }

        /// <summary>
        /// Draws the pages that are on screen: the current one and, while it is moved, the
        /// neighbour coming in.
        /// </summary>
        public override void Draw(DrawContext context)
        {
            Vector2 origin = context.DrawOffset;
            for (int i = 0; i < ChildCount; i++)
            {
                float x = (i - tracker.CurrentPage) * PageFlipTracker.PageWidth + tracker.CurrentPageOffset;
                if (x > -PageFlipTracker.PageWidth && x < PageFlipTracker.PageWidth)
                {
                    context.DrawOffset = origin + this[i].Position + new Vector2(x, 0);
                    this[i].Draw(context);
                }
            }
        }
    }
}
