/*
 * Plays the game's sound effects and music-mute state on Android through one shared component.
 * Initialize creates the single instance and adds it to the game's components; the framework then
 * runs LoadContent, which loads five effects into fixed pools of reusable instances, loads two
 * songs and builds a named bank of one instance per sound. The static play methods read that
 * shared state, so Initialize and LoadContent must both run first. Update applies music mute
 * changes and drops finished one-shot instances. A NoAudioHardwareException raised while playing
 * sets SFXDisabled or MusicDisabled, after which the guarded methods return without touching
 * audio.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace OCD
{
    /// <summary>
    /// Derives from DrawableGameComponent so the game loop calls LoadContent and Update on it.
    /// Nearly all state is static and belongs to the one instance held in audioManager.
    /// </summary>
    public class AudioManagerClass : DrawableGameComponent 
    {
        /// <summary>
        /// Private, so only Initialize creates an instance. Resetting both disabled flags here
        /// means a fresh Initialize turns audio back on even after an earlier hardware failure.
        /// </summary>
        private AudioManagerClass(Game game)
            :base(game)
        {
            MusicDisabled = false;
            SFXDisabled = false;
        }

        /// <summary>
        /// Null until Initialize runs. Any static method that reads audioManager before then throws
        /// a NullReferenceException, which the play methods' catch blocks do not handle.
        /// </summary>
        private static AudioManagerClass audioManager;

        /// <summary>
        /// Holds one instance per sound name and stays null until LoadSounds runs. Until then,
        /// PlaySound and the other bank methods fail when they call ContainsKey.
        /// </summary>
        private Dictionary<string, SoundEffectInstance> soundBank;

        /// <summary>
        /// Each row is {asset name, key}. Column 0 is loaded from "Sounds/" and column 1 becomes
        /// the dictionary key.
        /// </summary>
        private string[,] soundNames;
        /// <summary>
        /// Holds instances started by AddSound. Update removes them from the front once they have
        /// stopped, so nothing else needs to track them.
        /// </summary>
        private static Queue<SoundEffectInstance> Sounds;
        /// <summary>
        /// Fixed pools of prebuilt instances. Their sizes (6, 6, 4, 3, 3) cap how many copies of
        /// each effect can sound at once. When every instance in a pool is busy, the request is
        /// dropped without any error.
        /// </summary>
        private static List<SoundEffectInstance> coinInstanceList;
        private static List<SoundEffectInstance> thwompInstanceList;
        private static List<SoundEffectInstance> stampInstanceList;
        private static List<SoundEffectInstance> springInstanceList;
        private static List<SoundEffectInstance> clickInInstanceList;

        /// <summary>
        /// Source effects for the pools, loaded once in LoadContent.
        /// </summary>
        private static SoundEffect collectedSound;
        private static SoundEffect thwompSound;
        private static SoundEffect completeStamp;
        private static SoundEffect springSound;
        private static SoundEffect clickInSound;

        /// <summary>
        /// Loaded in LoadContent; no method in this class plays them.
        /// </summary>
        public static Song levelCompleteSong;
        public static Song gameplaySong;
        /// <summary>
        /// User toggles. bgMusic reaches MediaPlayer only when audioChanged is set. sfx gates the
        /// play methods, except PlayLoopingSound.
        /// </summary>
        public static bool bgMusic = true;
        public static bool sfx = true;

        /// <summary>
        /// A one-shot request that Update consumes. Update turns it into bgMusic = true plus
        /// audioChanged = true.
        /// </summary>
        public static bool restartSong = false;
        public static bool audioChanged = false;

        /// <summary>
        /// Created in Initialize and used only by PlayRandomPitchSound.
        /// </summary>
        public static Random random;

        /// <summary>
        /// Both become true when NoAudioHardwareException is thrown. After that, every guarded
        /// method returns at once. Only the constructor sets them back to false.
        /// </summary>
        public static bool MusicDisabled;
        public static bool SFXDisabled;

        /// <summary>
        /// Set only at the end of LoadSounds. If any bank asset fails to load, it stays false.
        /// </summary>
        private bool isInitialized;

        public static AudioManagerClass Instance { get { return audioManager; } }
        /// <summary>
        /// Reads through audioManager, so calling it before Initialize throws
        /// NullReferenceException.
        /// </summary>
        public static bool IsInitialized { get { return audioManager.isInitialized; } }

        /// <summary>
        /// Must run before any other static member is used. Adding the component to game.Components
        /// is what makes the framework call LoadContent and Update on it.
        /// </summary>
        public static void Initialize(Microsoft.Xna.Framework.Game game)
        {
            audioManager = new AudioManagerClass(game);
            game.Components.Add(audioManager);
            random = new Random();
        }

        protected override void LoadContent()
        {
            // The containers are created before any asset loads. Other load failures, such as a
            // missing asset, are not caught here and propagate to the caller.
            try
            {
                Sounds = new Queue<SoundEffectInstance>(5);
                thwompInstanceList = new List<SoundEffectInstance>(6);
                coinInstanceList = new List<SoundEffectInstance>(6);
                stampInstanceList = new List<SoundEffectInstance>(4);
                springInstanceList = new List<SoundEffectInstance>(3);
                clickInInstanceList = new List<SoundEffectInstance>(3);

                collectedSound = audioManager.Game.Content.Load<SoundEffect>("Sounds/GemCollected");
                thwompSound = audioManager.Game.Content.Load<SoundEffect>("Sounds/ThwompSound");
                completeStamp = audioManager.Game.Content.Load<SoundEffect>("Sounds/CompleteStamp");
                springSound = audioManager.Game.Content.Load<SoundEffect>("Sounds/Spring");
                clickInSound = audioManager.Game.Content.Load<SoundEffect>("Sounds/ClickIn");

                // Each song is built from a path relative to the app's Content folder. The same
                // string serves as both the song's name and its URI.
                levelCompleteSong = Song.FromUri("Content/Sounds/SongComplete.m4a", new Uri("Content/Sounds/SongComplete.m4a", UriKind.Relative));
                gameplaySong = Song.FromUri("Content/Sounds/SongGamePlay.m4a", new Uri("Content/Sounds/SongGamePlay.m4a", UriKind.Relative));
                
                // Instances are created up front so that each play call reuses one instead of
                // allocating a new one per event. The loop counts match the capacities given
                // above.
                for (int i = 0; i < 6; i++)
                {
                    thwompInstanceList.Add(thwompSound.CreateInstance());
                }
                for (int i = 0; i < 6; i++)
                {
                    coinInstanceList.Add(collectedSound.CreateInstance());
                }
                for (int i = 0; i < 4; i++)
                {
                    stampInstanceList.Add(completeStamp.CreateInstance());
                }
                for (int i = 0; i < 3; i++)
                {
                    springInstanceList.Add(springSound.CreateInstance());
                }
                for (int i = 0; i < 3; i++)
                {
                    clickInInstanceList.Add(clickInSound.CreateInstance());
                }
                // Runs only if all pools and songs loaded. After a NoAudioHardwareException it is
                // skipped, so soundBank stays null and only the SFXDisabled guards keep the bank
                // methods from using it.
                LoadSounds();
            }
            catch (NoAudioHardwareException)
            {
                // Both flags are set because the hardware is missing. Music and effects are then
                // switched off for as long as this instance exists.
                MusicDisabled = true;
                SFXDisabled = true;
            }
        }

        /// <summary>
        /// Rebuilds the bank from scratch and replaces any earlier dictionary. Needs audioManager
        /// and its Game content manager. A repeated key in column 1 would make Dictionary.Add throw
        /// ArgumentException, leaving isInitialized false.
        /// </summary>
        public static void LoadSounds()
        {
            string settingPath = "Sounds/";

            audioManager.soundNames = new string[,]
            {
                {"SpikeUp", "SpikeUp"},
                {"MenuBeep", "MenuBeep"},
                {"PlayerJump", "PlayerJump"},
                {"PlayerKilled", "PlayerKilled"},
                {"Buzzsaw", "Buzzsaw"},
                {"PauseStop", "PauseStop"},
                {"PauseGo", "PauseGo"},
                {"PauseStatic", "PauseStatic"},
                {"SongMenu", "SongMenu"},
                {"ClickOut", "ClickOut"},
                {"CompleteSting", "CompleteSting"},
                {"BoneCrunch", "BoneCrunch"}
            };

            audioManager.soundBank = new Dictionary<string, SoundEffectInstance>();

            // GetLength(0) is the row count, which is 12 for the table above. Each row yields one
            // loaded effect and one instance stored under its key.
            for (int i = 0; i < audioManager.soundNames.GetLength(0); i++)
            {
                SoundEffect s = audioManager.Game.Content.Load<SoundEffect>(settingPath + audioManager.soundNames[i, 0]);
                audioManager.soundBank.Add(audioManager.soundNames[i, 1], s.CreateInstance());
            }
            audioManager.isInitialized = true;
        }

        public override void Update(GameTime gameTime)
        {
            // A toggle is applied once per change. For example, setting bgMusic = false and
            // audioChanged = true mutes MediaPlayer on the next Update and clears audioChanged.
            if (!bgMusic && audioChanged)
            {
                MediaPlayer.IsMuted = true;
                audioChanged = false;
            }
            else if (bgMusic && audioChanged)
            {
                MediaPlayer.IsMuted = false;
                audioChanged = false;
            }

            // Only the front of the queue is trimmed, and the loop stops at the first instance
            // still playing. Because i grows while Count shrinks, a frame with four stopped
            // entries removes two; the rest go on later frames.
            if (!SFXDisabled)
            {
                for (int i = 0; i < Sounds.Count; i++)
                {
                    if (Sounds.Peek().State == SoundState.Stopped)
                    {
                        Sounds.Dequeue();
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // This runs after the mute step, so the unmute it requests takes effect on the
            // following Update.
            if (restartSong)
            {
                bgMusic = true;
                audioChanged = true;
                restartSong = false;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Fire-and-forget playback on a new instance, queued so Update can release it after it
        /// stops. This overload does not check sfx. A Pitch of 0 is normal pitch; the range is -1
        /// to 1, one octave down or up.
        /// </summary>
        private static void AddSound(SoundEffect sound)
        {
            if (!SFXDisabled)
            {
                try
                {
                    SoundEffectInstance instance = sound.CreateInstance();
                    instance.Pitch = 0.0f;
                    instance.Play();
                    Sounds.Enqueue(instance);
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Same as the overload above, but plays at the given pitch instead of 0.
        /// </summary>
        private static void AddSound(SoundEffect sound, float pitch)
        {
            if (!SFXDisabled)
            {
                try
                {
                    SoundEffectInstance instance = sound.CreateInstance();
                    instance.Pitch = pitch;
                    instance.Play();
                    Sounds.Enqueue(instance);
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Scans the pool from index 0 and plays the first stopped instance. If all six are busy,
        /// nothing plays. Paused instances count as busy.
        /// </summary>
        public static void CoinSound()
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (sfx)
                    {
                        for (int i = 0; i < coinInstanceList.Count; i++)
                        {
                            if (coinInstanceList[i].State == SoundState.Stopped)
                            {
                                coinInstanceList[i].Pitch = 0.0f;
                                coinInstanceList[i].Play();
                                return;
                            }
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Shares its four-instance pool with NewBestSound. Pitch is reset to 0 because a reused
        /// instance keeps whatever pitch NewBestSound last gave it.
        /// </summary>
        public static void StampSound()
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (sfx)
                    {
                        for (int i = 0; i < stampInstanceList.Count; i++)
                        {
                            if (stampInstanceList[i].State == SoundState.Stopped)
                            {
                                stampInstanceList[i].Pitch = 0.0f;
                                stampInstanceList[i].Play();
                                return;
                            }
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Plays the stamp effect from the shared pool at -0.5, half an octave below normal.
        /// </summary>
        public static void NewBestSound()
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (sfx)
                    {
                        for (int i = 0; i < stampInstanceList.Count; i++)
                        {
                            if (stampInstanceList[i].State == SoundState.Stopped)
                            {
                                stampInstanceList[i].Pitch = -0.5f;
                                stampInstanceList[i].Play();
                                return;
                            }
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// No Pitch is set here. Only this method uses the click pool, so its instances keep their
        /// default pitch. This is also the only method that logs the play-limit case.
        /// </summary>
        public static void ClickInSound()
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (sfx)
                    {
                        for (int i = 0; i < clickInInstanceList.Count; i++)
                        {
                            if (clickInInstanceList[i].State == SoundState.Stopped)
                            {
                                clickInInstanceList[i].Play();
                                return;
                            }
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                    Console.WriteLine("INSTANCE PLAY LIMIT EXCEPTION");
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Like ClickInSound, this uses a pool nothing else touches, so it does not set Pitch.
        /// </summary>
        public static void SpringSound()
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (sfx)
                    {
                        for (int i = 0; i < springInstanceList.Count; i++)
                        {
                            if (springInstanceList[i].State == SoundState.Stopped)
                            {
                                springInstanceList[i].Play();
                                return;
                            }
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Stops every spring instance that is playing and leaves paused ones alone. It is also
        /// gated by sfx, so with sfx off, running springs are not stopped here.
        /// </summary>
        public static void StopSpringSound()
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (sfx)
                    {
                        for (int i = 0; i < springInstanceList.Count; i++)
                        {
                            if (springInstanceList[i].State == SoundState.Playing)
                            {
                                springInstanceList[i].Stop();
                            }
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// The three thwomp methods share one pool of six and differ only in pitch: 0 here, 0.6 in
        /// ThwompSound and 0.30 in ThwompMedSound. Each sets Pitch before Play because a reused
        /// instance keeps the last pitch it was given.
        /// </summary>
        public static void ThwompLargeSound()
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (sfx)
                    {
                        for (int i = 0; i < thwompInstanceList.Count; i++)
                        {
                            if (thwompInstanceList[i].State == SoundState.Stopped)
                            {
                                thwompInstanceList[i].Pitch = 0.0f;
                                thwompInstanceList[i].Play();
                                return;
                            }
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Same pool as ThwompLargeSound, played at 0.6 pitch.
        /// </summary>
        public static void ThwompSound()
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (sfx)
                    {
                        for (int i = 0; i < thwompInstanceList.Count; i++)
                        {
                            if (thwompInstanceList[i].State == SoundState.Stopped)
                            {
                                thwompInstanceList[i].Pitch = 0.6f;
                                thwompInstanceList[i].Play();
                                return;
                            }
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Same pool as ThwompLargeSound, played at 0.30 pitch.
        /// </summary>
        public static void ThwompMedSound()
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (sfx)
                    {
                        for (int i = 0; i < thwompInstanceList.Count; i++)
                        {
                            if (thwompInstanceList[i].State == SoundState.Stopped)
                            {
                                thwompInstanceList[i].Pitch = 0.30f;
                                thwompInstanceList[i].Play();
                                return;
                            }
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Although this is an instance indexer, it reads the bank of the static audioManager.
        /// Unknown names return null instead of throwing. The instance returned is the shared one,
        /// so any change a caller makes carries into later plays.
        /// </summary>
        public SoundEffectInstance this[string soundName]
        {
            get 
            {
                if (audioManager.soundBank.ContainsKey(soundName))
                {
                    return audioManager.soundBank[soundName];
                }
                return null;
            }

        }

        /// <summary>
        /// Replays the single bank instance for this name at normal pitch. Names not in the bank,
        /// or sfx being off, are ignored without error.
        /// </summary>
        public static void PlaySound(string soundName)
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (audioManager.soundBank.ContainsKey(soundName) && sfx)
                    {
                        audioManager.soundBank[soundName].Pitch = 0.0f;
                        audioManager.soundBank[soundName].Play();
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }
        /// <summary>
        /// Sets Pitch on the shared instance and leaves it there, so later calls on this name that
        /// do not reset pitch inherit it.
        /// </summary>
        public static void PlaySoundWithPitch(string soundName, float pitch)
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (audioManager.soundBank.ContainsKey(soundName) && sfx)
                    {
                        audioManager.soundBank[soundName].Pitch = pitch;
                        audioManager.soundBank[soundName].Play();
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        public static void PlayRandomPitchSound(string soundName)
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (audioManager.soundBank.ContainsKey(soundName) && sfx)
                    {
                        // Next(2, 8) returns 2 through 7, so pitch falls between 0.2 and 0.7 and
                        // is never below normal. For example, a draw of 5 gives 5 / 10 = 0.5.
                        float pitchValue = random.Next(2, 8);
                        pitchValue /= 10.0f;
                        audioManager.soundBank[soundName].Pitch = pitchValue;
                        audioManager.soundBank[soundName].Play();
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Plays whether or not sfx is on, unlike PlaySound. IsLooped is set before Play starts,
        /// since the loop flag is taken when playback starts.
        /// PauseResumeMenuSong finds menu music by this flag.
        /// </summary>
        public static void PlayLoopingSound(string soundName)
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (audioManager.soundBank.ContainsKey(soundName))
                    {
                        audioManager.soundBank[soundName].Pitch = 0.0f;
                        // IsLooped stays true on the shared instance afterwards. PlaySound and the
                        // other bank methods never clear it, so later plays of this name loop too.
                        audioManager.soundBank[soundName].IsLooped = true;
                        audioManager.soundBank[soundName].Play();
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Unlike PlaySound, this ignores sfx, so a sound can still be stopped after the user turns
        /// effects off.
        /// </summary>
        public static void StopSound(string soundName)
        {
            if (!SFXDisabled)
            {
                try
                {
                    if (audioManager.soundBank.ContainsKey(soundName))
                    {
                        audioManager.soundBank[soundName].Stop();
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Covers only the named bank. Pool instances and queued AddSound instances keep playing.
        /// </summary>
        public static void StopSounds()
        {
            if (!SFXDisabled)
            {
                try
                {
                    foreach (SoundEffectInstance s in audioManager.soundBank.Values)
                    {
                        if (s.State != SoundState.Stopped)
                        {
                            s.Stop();
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Only the bank is checked, and paused instances count as not playing. Returns false when
        /// SFXDisabled is set or when hardware loss is detected mid-scan.
        /// </summary>
        public static bool AreSoundsPlaying()
        {
            if (!SFXDisabled)
            {
                try
                {
                    foreach (SoundEffectInstance s in audioManager.soundBank.Values)
                    {
                        if (s.State == SoundState.Playing)
                        {
                            return true;
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }

            return false;
        }

        public static void PauseResumeSounds(bool resumeSounds)
        {
            if (!SFXDisabled)
            {
                try
                {
                    // desiredState is the state to look for, not the state to reach. When
                    // resuming, paused instances are resumed; when pausing, playing ones are
                    // paused. Stopped instances are never touched.
                    SoundState desiredState = (resumeSounds ? SoundState.Paused : SoundState.Playing);

                    foreach (SoundEffectInstance s in audioManager.soundBank.Values)
                    {
                        if (s.State == desiredState)
                        {
                            if (resumeSounds)
                            {
                                s.Resume();
                            }
                            else
                            {
                                s.Pause();
                            }
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    SFXDisabled = true;
                }
            }
        }

        /// <summary>
        /// Works like PauseResumeSounds but only on looping bank instances, which PlayLoopingSound
        /// marks. It is guarded and disabled by MusicDisabled rather than SFXDisabled.
        /// </summary>
        public static void PauseResumeMenuSong(bool resumeSounds)
        {
            if (!MusicDisabled)
            {
                try
                {
                    SoundState desiredState = (resumeSounds ? SoundState.Paused : SoundState.Playing);

                    foreach (SoundEffectInstance s in audioManager.soundBank.Values)
                    {
                        if (s.IsLooped && s.State == desiredState)
                        {
                            if (resumeSounds)
                            {
                                s.Resume();
                            }
                            else
                            {
                                s.Pause();
                            }
                        }
                    }
                }
                catch (InstancePlayLimitException e)
                {
                }
                catch (NoAudioHardwareException e)
                {
                    MusicDisabled = true;
                }
            }
        }

        /// <summary>
        /// Builds an Android dialog on Game.Activity with white, centered TextViews as the custom
        /// title and message. OK routes to MusicOffClicked; CANCEL routes to CancelClicked, which
        /// does nothing, so the dialog just closes.
        /// </summary>
        public static void TurnOffMusicRequest()
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Game.Activity);
            TextView message = new TextView(Game.Activity);
            message.Text = "Stop your music and play game music?";
            message.Gravity = GravityFlags.Center;
            message.SetPadding(20, 25, 20, 25);
            message.TextSize = 16f;
            message.SetTextColor(Android.Graphics.Color.White);
            builder.SetView(message);
            builder.SetPositiveButton("OK", MusicOffClicked);
            builder.SetNegativeButton("CANCEL", CancelClicked);

            TextView title = new TextView(Game.Activity);
            title.Text = "MEDIA IS PLAYING!";
            title.Gravity = GravityFlags.Center;
            title.SetPadding(20, 20, 20, 20);
            title.TextSize = 16f;
            title.SetTextColor(Android.Graphics.Color.White);
            builder.SetCustomTitle(title);

            builder.Show();
        }

        static void CancelClicked(object sender, DialogClickEventArgs e)
        {
            //just close it
        }

        /// <summary>
        /// Acts only when MainActivity.audioMan is set, and hands the work to
        /// MainActivity.RequestAudioResources(false).
        /// </summary>
        public static void MusicOffClicked(object sender, DialogClickEventArgs e)
        {
            if (MainActivity.audioMan != null)
            {
                MainActivity.RequestAudioResources(false);
            }
        }
        
        /// <summary>
        /// Allows the sound effect manager to properly free all unmanaged memory.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // When SFXDisabled is true, nothing here runs, including base.Dispose. Only bank
            // instances are disposed; pool and queued instances are not.
            if (!SFXDisabled)
            {
                try
                {
                    // If soundBank is already null, for example on a second Dispose(true), the
                    // foreach throws. The finally block still runs base.Dispose, and the outer
                    // catch discards the exception.
                    try
                    {
                        if (disposing)
                        {
                            //free manageable resources
                            foreach (KeyValuePair<string, SoundEffectInstance> pair in soundBank)
                            {
                                pair.Value.Dispose();
                            }
                            soundBank.Clear();
                            soundBank = null;
                        }
                    }
                    finally
                    {
                        //dispose of unmanaged resources
                        base.Dispose(disposing);
                    }
                }
                catch
                {
                }
            }
        }
    }
}
