// The name is the one Level.PauseStatic.cs uses.
#pragma warning disable CS8981
namespace ScreenManagerLibrary
{
    /// <summary>
    /// Rows of the three glitch bands in the pause picture (Level.DrawPauseStatic). The first band
    /// is 50 rows from Top10, the second runs 120 rows from Top0 (40 glitching, 80 plain), the
    /// third 40 rows from Top7 with the static bar under it, so Top10 + 50 &lt;= Top0,
    /// Top0 + 120 &lt;= Top7 and Top7 + 40 &lt;= 748.
    /// </summary>
    public static class lockaxis
    {
        public const int Top10 = 150;
        public const int Top0 = 400;
        public const int Top7 = 520;
    }
}
