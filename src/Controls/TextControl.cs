/*
 * Draws a single run of text with a sprite font, taken from a plain string or, when no string is
 * set, from a shared StringBuilderMg. Changing the text or font calls InvalidateAutoSize so that
 * the size is measured again through ComputeSize.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OCD.Controls
{
    public class TextControl : Control
    {
        private SpriteFont font;
        private string text;
		/// <summary>
		/// Used only while text is null; the constructor that takes a builder leaves text unset, so
		/// Draw reads this builder instead.
		/// </summary>
		private StringBuilderMg stringBuilder;

		public Color Color;

		public TextControl()
            : this(string.Empty, null, Color.White, Vector2.Zero)
        {
        }

        public TextControl(string text, SpriteFont font)
            : this(text, font, Color.White, Vector2.Zero)
        {
        }

        public TextControl(string text, SpriteFont font, Color color)
            : this(text, font, color, Vector2.Zero)
        {
        }

		public TextControl(string text, SpriteFont font, Color color, Vector2 position)
        {
            this.text = text;
            this.font = font;

            Position = position;
            Color = color;
        }

		public TextControl(StringBuilderMg stringBuilder, SpriteFont font, Color color, Vector2 position)
		{
			this.stringBuilder = stringBuilder;
			this.font = font;

			Position = position;
			Color = color;
		}

        public string Text
        {
            get { return text; }
            set 
            { 
                // Skipping equal values avoids invalidating the auto-size when nothing changed.
                if (text != value)
                {
                    text = value;

                    InvalidateAutoSize();
                }
            }
        }

        public SpriteFont Font
        {
            get { return font; }
            set 
            { 
                if (font != value)
                {
                    font = value;

                    InvalidateAutoSize();
                }
            }
        }

        public override void Draw(DrawContext context)
        {
            base.Draw(context);
			// A null string is what selects the builder path, so assigning null to Text switches
			// drawing to stringBuilder.
			if (text == null)
			{
				// The draw offset is cast to int, which drops its fraction so glyphs land on whole
				// pixels; e.g. 10.7 becomes 10.
				context.SpriteBatch.DrawString(
					font,
					stringBuilder.StringBuilder,
					new Vector2((int)context.DrawOffset.X, (int)context.DrawOffset.Y), 
					Color);
			}
			else
			{
				context.SpriteBatch.DrawString(
					font,
					Text,
					new Vector2((int)context.DrawOffset.X, (int)context.DrawOffset.Y),
					Color);
			}
		}

        public override Vector2 ComputeSize()
        {
            if (text != null)
            {
                return font.MeasureString(Text);
            }

            return Vector2.Zero;
        }
    }
}
