using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Media;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace OCD.Tests
{
    [Collection("Game")]
    public class AudioTests
    {
        readonly GameFixture fixture;

        public AudioTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// The main menu faded in, alone on the stack, with the menu song started as it starts it.
        /// Call it inside Run.
        /// </summary>
        MainMenuScreen ShowMainMenu()
        {
            MainActivity.isCustomMusicPlaying = false;
            AudioManagerClass.bgMusic = true;
            MainMenuScreen menu = new MainMenuScreen();
            fixture.ShowAlone(menu);
            fixture.Step(TimeSpan.FromSeconds(1));
            return menu;
        }

        [Fact]
        public void TheMenuSongStillPlaysPastItsLengthTheFirstTimeItStarts()
        {
            SoundEffectInstance song = null;
            fixture.Run(() =>
            {
                // As at the first start: never played, so not looped yet.
                Dictionary<string, SoundEffectInstance> soundBank = (Dictionary<string, SoundEffectInstance>)typeof(AudioManagerClass)
                    .GetField("soundBank", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AudioManagerClass.Instance);
                song = soundBank["SongMenu"];
                song.Stop();
                song.IsLooped = false;
                ShowMainMenu();
            });
            // Three times the placeholder's 0.5 s.
            Thread.Sleep(1500);
            fixture.Run(() => Assert.Equal(SoundState.Playing, song.State));
        }

        [Fact]
        public void OkOnMediaIsPlayingFromTheMusicButtonTurnsTheGameMusicBackOn()
        {
            fixture.Run(() =>
            {
                using (new TempSaveFolder())
                {
                    MainMenuScreen menu = ShowMainMenu();
                    // The player's own music plays and the game's is off; the activity has its
                    // audio manager, as OnCreate gives it.
                    MainActivity.audioMan = new AudioManager();
                    MainActivity.isCustomMusicPlaying = true;
                    AudioManagerClass.bgMusic = false;
                    MediaPlayer.IsMuted = true;
                    try
                    {
                        // The music button; the dialog is answered with OK.
                        Vector2 raw = Vector2.Transform(new Vector2(960 + GlobalAssets.musicOn.Width / 2, 600 + GlobalAssets.musicOn.Height / 2),
                            Matrix.Invert(fixture.ScreenManager.InputScale)) + fixture.ScreenManager.InputTranslate;
                        foreach (TouchLocationState state in new[] { TouchLocationState.Pressed, TouchLocationState.Released })
                        {
                            InputState input = new InputState();
                            input.TouchState = new TouchCollection(new[] { new TouchLocation(0, state, raw) });
                            menu.HandleInput(input);
                        }
                        Assert.False(MainActivity.isCustomMusicPlaying);

                        // The audio manager's next two updates turn the music on and unmute it.
                        AudioManagerClass.Instance.Update(new GameTime());
                        AudioManagerClass.Instance.Update(new GameTime());
                        Assert.True(AudioManagerClass.bgMusic);
                        Assert.False(MediaPlayer.IsMuted);
                    }
                    finally
                    {
                        MainActivity.audioMan = null;
                        MediaPlayer.IsMuted = false;
                    }
                }
            });
        }

        [Fact]
        public void AStageStartsWithoutAnAudioDevice()
        {
            fixture.Run(() =>
            {
                // As AudioManagerClass leaves it without a device: music disabled, songs not loaded.
                Song gameplaySong = AudioManagerClass.gameplaySong;
                AudioManagerClass.MusicDisabled = true;
                AudioManagerClass.gameplaySong = null;
                AudioManagerClass.bgMusic = true;
                try
                {
                    // A buyer's song starts as the countdown loads, anyone else's in its update
                    // once switchSong is set.
                    foreach (bool bought in new[] { true, false })
                    {
                        MainActivity.hasPurchased = bought;
                        SaveComponent.adIsPlaying = false;
                        SaveComponent.switchSong = true;
                        LoadingScreen.Load(fixture.ScreenManager, true, PlayerIndex.One, new GameplayScreen(-1), new GetReadyScreen(-1));
                        for (int i = 0; i < 100 && !(fixture.ScreenManager.GetScreens().Last() is GetReadyScreen); i++)
                        {
                            fixture.Step(TimeSpan.FromSeconds(0.1));
                        }
                        fixture.Step(TimeSpan.FromSeconds(0.1));
                        Assert.IsType<GetReadyScreen>(fixture.ScreenManager.GetScreens().Last());
                    }
                }
                finally
                {
                    AudioManagerClass.MusicDisabled = false;
                    AudioManagerClass.gameplaySong = gameplaySong;
                    MainActivity.hasPurchased = false;
                }
            });
        }
    }
}
