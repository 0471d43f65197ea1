namespace OCD
{
    /// <summary>
    /// Enum describes the set of mouse buttons.
    /// </summary>
    public enum MouseButtons
    {
        /// <summary>
        /// Values follow declaration order, starting at 0.
        /// </summary>
        LeftButton,
        MiddleButton,
        RightButton,
        ExtraButton1,
        ExtraButton2,
    }
}
