using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace OCD.Tests
{
    [Collection("Game")]
    public class StageCompleteTests
    {
        static readonly TimeSpan Frame = TimeSpan.FromSeconds(1.0 / 30);

        readonly GameFixture fixture;
        TimeSpan clock;

        public StageCompleteTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        void Update(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                clock += Frame;
                fixture.ScreenManager.Update(new GameTime(clock, Frame));
            }
        }

        /// <summary>
        /// Plays level 9, the last of stage 1, taking its gems with the stage clock at time when
        /// the last goes, until the stage complete screen opens on it; then clears the stack.
        /// </summary>
        void CompleteStage1(TimeSpan time)
        {
            ScreenManager manager = fixture.ScreenManager;
            GameplayScreen gameplay = new GameplayScreen(8);
            fixture.ShowAlone(gameplay);
            SaveComponent.isPlaying = true;
            Level level = gameplay.level;
            while (level.gems.Count > 0)
            {
                if (level.gems.Count == 1)
                {
                    gameplay.stageTime = time;
                }
                level.Player.Position = level.gems[0].Position + new Vector2(40, 0);
                Update(1);
            }
            for (int i = 0; i < 100 && !(manager.GetScreens().Last() is StageCompleteScreen); i++)
            {
                Update(1);
            }
            Assert.Equal(time, Assert.IsType<StageCompleteScreen>(manager.GetScreens().Last()).stageTime);
            foreach (GameScreen screen in manager.GetScreens())
            {
                manager.RemoveScreen(screen);
            }
        }

        [Fact]
        public void OnlyAFasterTimeIsANewBestAndAchievementsAreSentOnlyWhenSignedIn()
        {
            fixture.Run(() =>
            {
                TextWriter console = Console.Out;
                StringWriter sent = new StringWriter();
                using (TempSaveFolder folder = new TempSaveFolder())
                {
                    try
                    {
                        Console.SetOut(sent);
                        SaveComponent.stage1ABest = TimeSpan.FromDays(1);
                        SaveComponent.collectOrDie = SaveComponent.OCDachieve = SaveComponent.ninjaPlus = false;

                        // Signed out, as a player who cancelled signing in is at start: 2:10
                        // without dying gives two stars (three need 2:00), the first best, and
                        // the stage's and Ninja Plus's flags kept only here.
                        SaveComponent.loginCancelled = true;
                        fixture.ScreenManager.helper.Initialize();
                        CompleteStage1(TimeSpan.FromSeconds(130));
                        Assert.Equal(TimeSpan.FromSeconds(130), SaveComponent.stage1ABest);
                        Assert.True(SaveComponent.collectOrDie);
                        Assert.True(SaveComponent.ninjaPlus);
                        Assert.False(SaveComponent.OCDachieve);
                        Assert.DoesNotContain("Play Games", sent.ToString());

                        // Signed in: 2:20 is slower and no new best; 2:00 is, with all stars,
                        // which unlocks OCD. Each run's score goes to the stage's leaderboard.
                        fixture.ScreenManager.helper.SignIn();
                        CompleteStage1(TimeSpan.FromSeconds(140));
                        Assert.Equal(TimeSpan.FromSeconds(130), SaveComponent.stage1ABest);
                        Assert.False(SaveComponent.OCDachieve);
                        CompleteStage1(TimeSpan.FromSeconds(120));
                        Assert.Equal(TimeSpan.FromSeconds(120), SaveComponent.stage1ABest);
                        Assert.True(SaveComponent.OCDachieve);
                        Assert.Contains("achievement unlocked ACHIEVEMENT_OCD_ID", sent.ToString());
                        Assert.DoesNotContain("ACHIEVEMENT_COLLECT_OR_DIE_ID", sent.ToString());
                        Assert.Contains("score 140000 submitted to LEADERBOARD_TUTORIAL_ID", sent.ToString());
                        Assert.Contains("score 120000 submitted to LEADERBOARD_TUTORIAL_ID", sent.ToString());

                        // The next start reads the best time and the flags back.
                        folder.Load(fixture.Game);
                        Assert.Equal(TimeSpan.FromSeconds(120), SaveComponent.stage1ABest);
                        Assert.True(SaveComponent.collectOrDie && SaveComponent.ninjaPlus && SaveComponent.OCDachieve);
                    }
                    finally
                    {
                        Console.SetOut(console);
                        fixture.ScreenManager.helper.Stop();
                    }
                }
            });
        }

        [Fact]
        public void Stages6And7OpenTheirResultsWithATitleAndRecordTheirBest()
        {
            fixture.Run(() =>
            {
                using (TempSaveFolder folder = new TempSaveFolder())
                {
                    SaveComponent.stage6ABest = SaveComponent.stage7ABest = TimeSpan.FromDays(1);
                    foreach (int levelIndex in new[] { 59, 69 })
                    {
                        fixture.ShowAlone(new StageCompleteScreen(levelIndex, TimeSpan.FromSeconds(40), 3));
                        fixture.Step(Frame);
                    }
                    Assert.Equal(TimeSpan.FromSeconds(40), SaveComponent.stage6ABest);
                    Assert.Equal(TimeSpan.FromSeconds(40), SaveComponent.stage7ABest);
                }
            });
        }
    }
}
