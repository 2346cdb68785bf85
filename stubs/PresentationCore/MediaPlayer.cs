// Stands in for System.Windows.Media.MediaPlayer of WPF's PresentationCore, which Mono lacks: the player's music,
// ambience, voice and video sound keep their state here (source, volume, position, playing) but make no sound.
using System;

namespace System.Windows.Media
{
    public class MediaPlayer
    {
        public Uri Source { get; private set; }
        public double Volume { get; set; } = 0.5;
        public TimeSpan Position { get; set; }
        public bool IsPlaying { get; private set; }

        public event EventHandler MediaEnded;

        public void Open(Uri source)
        {
            Source = source;
            Position = TimeSpan.Zero;
        }

        public void Play() => IsPlaying = Source != null;

        public void Stop()
        {
            IsPlaying = false;
            Position = TimeSpan.Zero;
        }

        public void Close()
        {
            Stop();
            Source = null;
        }
    }
}
