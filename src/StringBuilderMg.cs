using System.Text;

namespace OCD
{
    /// <summary>
    /// A StringBuilder for text that changes every frame. Numbers are appended digit by digit, so
    /// refilling a label allocates nothing. A StringBuilder converts to it implicitly, and the
    /// wrapper then shares that builder.
    /// </summary>
    public class StringBuilderMg
    {
        private StringBuilder stringBuilder;

        public StringBuilderMg(int capacity)
            : this(new StringBuilder(capacity))
        {
        }

        public StringBuilderMg(StringBuilder stringBuilder)
        {
            this.stringBuilder = stringBuilder;
        }

        public static implicit operator StringBuilderMg(StringBuilder stringBuilder)
        {
            return new StringBuilderMg(stringBuilder);
        }

        /// <summary>
        /// The wrapped builder, for SpriteBatch.DrawString and SpriteFont.MeasureString.
        /// </summary>
        public StringBuilder StringBuilder
        {
            get { return stringBuilder; }
        }

        /// <summary>
        /// Setting 0 empties the text and keeps the capacity.
        /// </summary>
        public int Length
        {
            get { return stringBuilder.Length; }
            set { stringBuilder.Length = value; }
        }

        public void Append(string value)
        {
            stringBuilder.Append(value);
        }

        /// <summary>
        /// Appends the decimal digits of value, with a leading '-' when it is negative.
        /// </summary>
        public void Append(int value)
        {
            // Widened before negating, so int.MinValue has a magnitude too.
            uint magnitude = value < 0 ? (uint)(-(long)value) : (uint)value;
            if (value < 0)
            {
                stringBuilder.Append('-');
            }

            uint divisor = 1;
            while (magnitude / divisor >= 10)
            {
                divisor *= 10;
            }
            while (divisor > 0)
            {
                stringBuilder.Append((char)('0' + magnitude / divisor));
                magnitude %= divisor;
                divisor /= 10;
            }
        }
    }
}
