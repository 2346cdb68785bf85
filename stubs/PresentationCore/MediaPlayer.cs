// Stands in for System.Windows.Media.MediaPlayer of WPF's PresentationCore, which Mono lacks: the player's music,
// ambience, voice and video sound keep their state here (source, volume, position, playing) but make no sound.
// As WPF's, it raises MediaEnded once the media's playing time has passed after Play(); that time is read with
// OpenCvSharp (frame count / fps, as stubs/Emgu.CV reads the video), so media that OpenCV cannot read never ends.
using System;
using System.Threading;

namespace System.Windows.Media
{
    public class MediaPlayer
    {
        private TimeSpan length;
        private Timer ending;

        public Uri Source { get; private set; }
        public double Volume { get; set; } = 0.5;
        public TimeSpan Position { get; set; }
        public bool IsPlaying { get; private set; }

        public event EventHandler MediaEnded;

        public void Open(Uri source)
        {
            ending?.Dispose();
            Source = source;
            Position = TimeSpan.Zero;
            using (var capture = new OpenCvSharp.VideoCapture(source.LocalPath))
                length = capture.Fps > 0 ? TimeSpan.FromSeconds(capture.FrameCount / capture.Fps) : TimeSpan.Zero;
        }

        public void Play()
        {
            IsPlaying = Source != null;
            ending?.Dispose();
            if (IsPlaying && length > Position)
                ending = new Timer(_ => { IsPlaying = false; MediaEnded?.Invoke(this, EventArgs.Empty); }, null, length - Position, Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            ending?.Dispose();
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
