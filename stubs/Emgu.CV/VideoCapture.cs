// Replaces Emgu.CV.VideoCapture of Emgu.CV (not served here): a video file opened by OpenCvSharp, grabbed on its own
// thread after Start(), raising ImageGrabbed for each frame until Stop() or the end of the file.
using System;
using System.IO;
using System.Threading;
using Emgu.CV.CvEnum;

namespace Emgu.CV
{
    public class VideoCapture : IDisposable
    {
        private OpenCvSharp.VideoCapture capture;
        private Thread grabber;
        private volatile bool grabbing;

        public event EventHandler ImageGrabbed;

        public VideoCapture(string fileName)
        {
            // The player's paths are <base>\movie\x.avi: off Windows their separators become the system's for OpenCV.
            capture = new OpenCvSharp.VideoCapture(fileName.Replace('\\', Path.DirectorySeparatorChar));
        }

        public IntPtr Ptr => capture == null || capture.IsDisposed ? IntPtr.Zero : capture.CvPtr;

        public bool SetCaptureProperty(CapProp property, double value) => capture.Set((OpenCvSharp.VideoCaptureProperties)property, value);

        public double GetCaptureProperty(CapProp property) => capture.Get((OpenCvSharp.VideoCaptureProperties)property);

        public bool Retrieve(Mat image) => capture.Retrieve(image.mat);

        public void Start()
        {
            grabbing = true;
            grabber = new Thread(() =>
            {
                while (grabbing && capture.Grab()) ImageGrabbed?.Invoke(this, EventArgs.Empty);
            }) { IsBackground = true };
            grabber.Start();
        }

        public void Stop()
        {
            grabbing = false;
        }

        public void Dispose()
        {
            grabbing = false;
            grabber?.Join();
            capture?.Dispose();
        }
    }
}
