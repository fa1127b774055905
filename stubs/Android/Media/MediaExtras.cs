// Stands in for Android.Media's AudioAttributes.Builder, AudioContentType, AudioUsageKind and MediaPlayer
// (Mono.Android). The stand-in phone has no speaker: a started player plays nothing.
using Android.Content;

namespace Android.Media
{
    public sealed partial class AudioAttributes
    {
        AudioAttributes(AudioContentType contentType, AudioUsageKind usage)
        {
            ContentType = contentType;
            Usage = usage;
        }

        internal AudioContentType ContentType { get; }

        internal AudioUsageKind Usage { get; }

        /// <summary>
        /// Builds AudioAttributes.
        /// </summary>
        public class Builder : Java.Lang.Object
        {
            AudioContentType _contentType;
            AudioUsageKind _usage;

            public Builder()
            {
            }

            public Builder SetContentType(AudioContentType contentType)
            {
                _contentType = contentType;
                return this;
            }

            public Builder SetUsage(AudioUsageKind usage)
            {
                _usage = usage;
                return this;
            }

            public AudioAttributes Build()
            {
                return new AudioAttributes(_contentType, _usage);
            }
        }
    }

    /// <summary>
    /// What a sound is.
    /// </summary>
    public enum AudioContentType
    {
        Unknown = 0,
        Sonification = 4
    }

    /// <summary>
    /// What a sound is played for.
    /// </summary>
    public enum AudioUsageKind
    {
        Unknown = 0,
        Notification = 5
    }

    /// <summary>
    /// Plays a sound file.
    /// </summary>
    public class MediaPlayer : Java.Lang.Object
    {
        MediaPlayer()
        {
        }

        /// <summary>
        /// A player for a raw resource (res/raw), ready to start.
        /// </summary>
        public static MediaPlayer Create(Context context, int resid)
        {
            return new MediaPlayer();
        }

        /// <summary>
        /// Starts playing; there is no speaker, so nothing is heard.
        /// </summary>
        public void Start()
        {
        }
    }
}
