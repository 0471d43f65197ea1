// Stands in for Xamarin.Android's Android.Media audio focus, which exists only on Android.
namespace Android.Media
{
    public enum AudioFocus
    {
        Gain = 1
    }

    public enum AudioFocusRequest
    {
        Failed = 0,
        Granted = 1
    }

    public enum Stream
    {
        Music = 3
    }

    /// <summary>
    /// No other app plays music on this machine, so the game always gets the audio focus.
    /// </summary>
    public class AudioManager
    {
        public interface IOnAudioFocusChangeListener
        {
            void OnAudioFocusChange(AudioFocus focusChange);
        }

        public bool IsMusicActive { get { return false; } }

        public AudioFocusRequest RequestAudioFocus(IOnAudioFocusChangeListener listener, Stream streamType, AudioFocus durationHint)
        {
            System.Console.WriteLine("AudioManager: audio focus " + durationHint + " for " + streamType + " granted");
            return AudioFocusRequest.Granted;
        }
    }
}
