using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

namespace OCD.Tests
{
    /// <summary>
    /// Points the game's save folder, the documents folder ($HOME/Documents here), at a new empty
    /// folder for one test. Disposing it puts back HOME and every value the save files hold, so
    /// neither the real save files nor what other tests read are changed.
    /// </summary>
    sealed class TempSaveFolder : IDisposable
    {
        static readonly FieldInfo[] Saved = typeof(SaveComponent)
            .GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
            .Concat(new[] { typeof(AudioManagerClass).GetField("bgMusic"), typeof(AudioManagerClass).GetField("sfx") })
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .ToArray();

        readonly object[] values = Saved.Select(f => f.GetValue(null)).ToArray();
        readonly string home = Environment.GetEnvironmentVariable("HOME");
        readonly string root = Directory.CreateTempSubdirectory().FullName;

        public TempSaveFolder()
        {
            string documents = Directory.CreateDirectory(Path.Combine(root, "Documents")).FullName;
            Environment.SetEnvironmentVariable("HOME", root);
            Assert.Equal(documents, Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
        }

        /// <summary>
        /// Reads the save files as the next start does, through SaveComponent.Initialize as the
        /// game's constructor calls it, and takes the extra component it adds off the game again.
        /// </summary>
        public void Load(Game game)
        {
            SaveComponent.Initialize(game);
            game.Components.Remove(SaveComponent.Instance);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", home);
            for (int i = 0; i < Saved.Length; i++)
            {
                Saved[i].SetValue(null, values[i]);
            }
            Directory.Delete(root, true);
        }
    }
}
