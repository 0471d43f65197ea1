using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace OCD.Controls
{
    /// <summary>
    /// A piece of user interface with children. A control is drawn at its parent's draw offset
    /// plus its Position, and its children are drawn relative to it, in the order they were
    /// added. Updates and input are passed down the tree the same way.
    /// </summary>
    public class Control
    {
        private Vector2 position;
        private Vector2 size;
        private bool sizeValid;
        private List<Control> children = new List<Control>();

        public Control Parent { get; private set; }

        /// <summary>
        /// Offset from the parent's top-left corner.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set
            {
                position = value;
                if (Parent != null)
                {
                    Parent.InvalidateAutoSize();
                }
            }
        }

        /// <summary>
        /// Worked out by ComputeSize when first asked for, and again after InvalidateAutoSize.
        /// </summary>
        public Vector2 Size
        {
            get
            {
                if (!sizeValid)
                {
                    size = ComputeSize();
                    sizeValid = true;
                }
                return size;
            }
        }

        protected int ChildCount
        {
            get { return children.Count; }
        }

        protected Control this[int index]
        {
            get { return children[index]; }
        }

        public void AddChild(Control child)
        {
            children.Add(child);
            child.Parent = this;
            InvalidateAutoSize();
        }

        /// <summary>
        /// Marks the size as out of date, here and in every parent, after a change that can
        /// alter it.
        /// </summary>
        protected void InvalidateAutoSize()
        {
            sizeValid = false;
            if (Parent != null)
            {
                Parent.InvalidateAutoSize();
            }
        }

        /// <summary>
        /// The smallest size that holds every child, measured from this control's top-left
        /// corner.
        /// </summary>
        public virtual Vector2 ComputeSize()
        {
            Vector2 bounds = Vector2.Zero;
            foreach (Control child in children)
            {
                bounds = Vector2.Max(bounds, child.Position + child.Size);
            }
            return bounds;
        }

        public virtual void Update(GameTime gameTime)
        {
            foreach (Control child in children)
            {
                child.Update(gameTime);
            }
        }

        public virtual void HandleInput(InputState input)
        {
            foreach (Control child in children)
            {
                child.HandleInput(input);
            }
        }

        /// <summary>
        /// Draws the children; context.DrawOffset is where this control's top-left corner goes.
        /// The context's SpriteBatch is open.
        /// </summary>
        public virtual void Draw(DrawContext context)
        {
            Vector2 origin = context.DrawOffset;
            foreach (Control child in children)
            {
                context.DrawOffset = origin + child.Position;
                child.Draw(context);
            }
        }
    }
}
