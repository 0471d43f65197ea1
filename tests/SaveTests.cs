using System;
using Xunit;

namespace OCD.Tests
{
    [Collection("Game")]
    public class SaveTests
    {
        readonly GameFixture fixture;

        public SaveTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void WhatTheGameSavesIsReadBackAtTheNextStartAndNoFilesGiveTheDefaults()
        {
            fixture.Run(() =>
            {
                using (TempSaveFolder folder = new TempSaveFolder())
                {
                    // The first start: no files yet.
                    SaveComponent.stage1ABest = TimeSpan.FromSeconds(50);
                    SaveComponent.subjectNumber = 3;
                    SaveComponent.collectOrDie = true;
                    folder.Load(fixture.Game);
                    Assert.Equal(TimeSpan.FromDays(1), SaveComponent.stage1ABest);
                    Assert.Equal(0, SaveComponent.subjectNumber);
                    Assert.False(SaveComponent.collectOrDie);

                    // Each group saved as the game saves it.
                    SaveComponent.stage1ABest = new TimeSpan(0, 0, 1, 23, 456);
                    SaveComponent.stage8ABest = TimeSpan.FromSeconds(62.5);
                    AudioManagerClass.bgMusic = false;
                    AudioManagerClass.sfx = true;
                    SaveComponent.sensitivity = 5;
                    SaveComponent.firstPlay = false;
                    SaveComponent.isRated = true;
                    SaveComponent.loginCancelled = false;
                    SaveComponent.subjectNumber = 42;
                    SaveComponent.isTiltControl = true;
                    SaveComponent.collectOrDie = true;
                    SaveComponent.allStars = true;
                    SaveComponent.killedByRocket = true;
                    SaveComponent.SaveStageTimes();
                    SaveComponent.SaveSoundOptions();
                    SaveComponent.SaveSubjectNumber();
                    SaveComponent.SaveControls();
                    SaveComponent.SaveAchievements();

                    // The next start. The load resets the other groups itself; these it only
                    // reads.
                    AudioManagerClass.bgMusic = true;
                    AudioManagerClass.sfx = false;
                    SaveComponent.sensitivity = 3;
                    SaveComponent.firstPlay = true;
                    SaveComponent.loginCancelled = true;
                    folder.Load(fixture.Game);

                    Assert.Equal(new TimeSpan(0, 0, 1, 23, 456), SaveComponent.stage1ABest);
                    Assert.Equal(TimeSpan.FromDays(1), SaveComponent.stage2ABest);
                    Assert.Equal(TimeSpan.FromSeconds(62.5), SaveComponent.stage8ABest);
                    Assert.False(AudioManagerClass.bgMusic);
                    Assert.True(AudioManagerClass.sfx);
                    Assert.Equal(5, SaveComponent.sensitivity);
                    Assert.False(SaveComponent.firstPlay);
                    Assert.True(SaveComponent.isRated);
                    Assert.False(SaveComponent.loginCancelled);
                    Assert.Equal(42, SaveComponent.subjectNumber);
                    Assert.True(SaveComponent.isTiltControl);
                    Assert.True(SaveComponent.collectOrDie);
                    Assert.False(SaveComponent.sawLoser);
                    Assert.True(SaveComponent.allStars);
                    Assert.False(SaveComponent.killedByHunterKiller);
                    Assert.True(SaveComponent.killedByRocket);
                }
            });
        }
    }
}
