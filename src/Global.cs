using Microsoft.Xna.Framework;

namespace OCD
{
    /// <summary>
    /// Constants shared by every screen: the 1280x768 virtual screen all drawing is laid out in,
    /// and the names of the five save files SaveComponent keeps in the documents folder.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// The whole virtual screen, the destination for full-screen backgrounds and overlays.
        /// </summary>
        public static readonly Rectangle screenSize = new Rectangle(0, 0, 1280, 768);
        public const int halfScreenWidth = 640;

        // One file per group of saved values; each name must differ from the others.
        public const string fileName_scores = "OCD_scores.txt";
        public const string fileName_options = "OCD_options.txt";
        public const string fileName_deaths = "OCD_deaths.txt";
        public const string fileName_controls = "OCD_controls.txt";
        public const string fileName_achievements = "OCD_achievements.txt";
    }
}
