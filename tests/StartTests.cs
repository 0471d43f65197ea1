using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace OCD.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Starts the program as the launcher does, with a new save folder whose options say
        /// whether the player cancelled sign-in, and gives what it printed before the ads are set
        /// up, which MainActivity.OnCreate does once the game is built. Needs a display (Xvfb).
        /// </summary>
        static string StartUntilAds(bool loginCancelled)
        {
            string home = Directory.CreateTempSubdirectory().FullName;
            try
            {
                string documents = Directory.CreateDirectory(Path.Combine(home, "Documents")).FullName;
                // Music, sfx, sensitivity, first play, rated and sign-in cancelled, as
                // SaveSoundOptions writes them.
                File.WriteAllLines(Path.Combine(documents, Global.fileName_options),
                    new[] { "True", "True", "3", "False", "False", loginCancelled.ToString() });

                ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "OCD.dll"));
                start.RedirectStandardOutput = true;
                start.Environment["HOME"] = home;
                using (Process game = Process.Start(start))
                {
                    StringBuilder printed = new StringBuilder();
                    string line;
                    while ((line = game.StandardOutput.ReadLine()) != null && !line.StartsWith("Appodeal"))
                    {
                        printed.AppendLine(line);
                    }
                    game.Kill(true);
                    game.WaitForExit();
                    return printed.ToString();
                }
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void TheGameSignsInAtStartUnlessTheSavesSayThePlayerCancelledSignIn()
        {
            Assert.Contains("Play Games: signed in", StartUntilAds(false));
            Assert.DoesNotContain("Play Games: signed in", StartUntilAds(true));
        }
    }
}
