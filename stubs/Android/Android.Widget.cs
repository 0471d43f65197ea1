// Stands in for Xamarin.Android's Android.Views, Android.Widget and Android.Graphics, which exist only on Android.
using System;
using Android.Content;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        Center = 17
    }

    public enum TextAlignment
    {
        Center = 4
    }

    public class View
    {
        public View(Context context) { }

        public TextAlignment TextAlignment { get; set; }

        public void SetPadding(int left, int top, int right, int bottom) { }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get; set; }
        public GravityFlags Gravity { get; set; }
        public float TextSize { get; set; }

        public void SetTextColor(Android.Graphics.Color color) { }
    }

    public enum ToastLength
    {
        Short = 0
    }

    /// <summary>
    /// A short message over the app; here it is printed.
    /// </summary>
    public class Toast
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            Console.WriteLine("Toast: " + text);
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public int Argb;

        public static Color White { get { return new Color { Argb = -1 }; } }
    }
}
