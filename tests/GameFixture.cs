using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;

namespace OCD.Tests
{
    /// <summary>
    /// One running game for the tests in the "Game" collection: a GameStateManagementGame with
    /// its window, graphics device and content, started as the launcher does and advanced by
    /// hand. A graphics device belongs to the thread that made it, so the game lives on a thread
    /// of its own and tests reach it through Run. Needs a display (Xvfb).
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly Thread thread;
        TimeSpan totalTime;

        public GameStateManagementGame Game { get; private set; }
        public ScreenManager ScreenManager { get; private set; }

        public GameFixture()
        {
            thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.Start();

            Run(() =>
            {
                // The songs are opened by paths relative to the program's folder.
                Directory.SetCurrentDirectory(AppContext.BaseDirectory);
                // The activity becomes Game.Activity, which the save component reads at start.
                Game = new GameStateManagementGame(new GooglePlayHelper(new AndroidGameActivity(), null));
                ScreenManager = Game.Components.OfType<ScreenManager>().Single();
                // Creates the device and loads the content, as the first frame of Run does.
                Game.RunOneFrame();
            });
        }

        /// <summary>
        /// Runs action on the game's thread and waits for it; what it throws is thrown here.
        /// </summary>
        public void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            error?.Throw();
        }

        /// <summary>
        /// One frame of the screens, elapsed long: an update, then a draw. Call it inside Run.
        /// </summary>
        public void Step(TimeSpan elapsed)
        {
            totalTime += elapsed;
            GameTime gameTime = new GameTime(totalTime, elapsed);
            ScreenManager.Update(gameTime);
            ScreenManager.Draw(gameTime);
        }

        /// <summary>
        /// Leaves screen alone on the stack, with the extra assets that the loading screen before
        /// the main menu loads. Call it inside Run.
        /// </summary>
        public void ShowAlone(GameScreen screen)
        {
            foreach (GameScreen other in ScreenManager.GetScreens())
            {
                ScreenManager.RemoveScreen(other);
            }
            if (!GlobalAssets.initialisedExtras)
            {
                GlobalAssets.LoadExtraContent(Game.Content);
            }
            ScreenManager.AddScreen(screen, PlayerIndex.One);
        }

        public void Dispose()
        {
            Run(() => Game.Dispose());
            work.CompleteAdding();
            thread.Join();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
