/*
 * Static helpers for script code: a text input dialog, window mode switching, ending the process,
 * and video playback. Video playback shares its state through IVal. A WPF MediaPlayer plays the
 * sound, while an Emgu CV VideoCapture grabs frames in the background into IVal.VoideoBitmap,
 * alongside a game-sized ISprite with a very high Z. Video objects are torn down under a lock on
 * IVal.BOX, both when a new video starts and when the sound ends. The end of the audio therefore
 * decides when the picture objects are released.
 */
using System;
using System.Security;
using OpenTK.Graphics.OpenGL;
using Emgu.CV;
using System.Windows;
using System.Windows.Media;
using System.Security.AccessControl;
using Emgu.CV.CvEnum;

namespace belroLor.js
{
    public class JFuc
    {
        /// <summary>
        /// 输入文本
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="msg">提示信息</param>
        /// <param name="text">默认的文本</param>
        /// <returns>输入的文本</returns>
        public static string InputText(string title,string msg,string text)
        {
            IWInput input = new IWInput(title,msg,text);
            // ShowDialog blocks until the dialog closes, so inputText holds the final text.
            input.ShowDialog();
            return input.inputText;
        }

        /**
         * 窗口状态
         * @param type 0 普通窗口 1 全屏
         */
        public static void WindowStatus(int type)
        {
            // Values other than 0 and 1 leave the window state unchanged.
            if(type == 0)
            {
                IVal.mainGame.WindowState = OpenTK.WindowState.Normal;
            }else if(type == 1)
            {
                IVal.mainGame.WindowState = OpenTK.WindowState.Fullscreen;
            }
        }

        /**
         * 关闭游戏
         */
        public static void GameClose()
        {
            System.Diagnostics.Process gameClose = System.Diagnostics.Process.GetCurrentProcess();
            // Kill ends the process at once, so no normal shutdown code runs after it.
            gameClose.Kill();
        }

        /**
         * 播放视频
         * @param path 路径
         * @param type 视频类型(0透明 1不透明)
         */
        public static void PlayVoid(string path,int volume,int type)
        {
            try
            {
                // The player and its end handler are created together. The end handler nulls the
                // player, so the next call builds a new one.
                if(IVal.VoideoSound == null)
                {
                    IVal.VoideoSound = new MediaPlayer();
                    IVal.VoideoSound.MediaEnded += new EventHandler(VoideoSound_MediaEnded);
                }
                IVal.VoideoSound.Open(new Uri(IVal.BasePath + path));
                // Volume is a percentage. Dividing by 100.0 maps 50 to 0.5 without integer
                // truncation.
                IVal.VoideoSound.Volume = volume / 100.0;
                // Any previous capture and sprite are released under the same lock the end handler
                // uses.
                lock (IVal.BOX)
                {
                    if (IVal.VideoCapture != null)
                    {
                        IVal.VideoCapture.Stop();
                        IVal.VideoCapture.Dispose();
                    }
                    if (IVal.Voideo != null)
                    {
                        IVal.Voideo.dispose();
                        IVal.Voideo = null;
                    }
                    IVal.VideoCapture = null;
                }
                IVal.VideoCapture = new VideoCapture(IVal.BasePath + path);
                IVal.VideoCapture.SetCaptureProperty(CapProp.FrameHeight, IVal.GHeight);
                IVal.VideoCapture.SetCaptureProperty(CapProp.FrameWidth, IVal.GWidth);
                // The rounded frame rate, for example 29.97 becomes 30, drives the handler's
                // per-frame delay.
                double fps = Math.Round( IVal.VideoCapture.GetCaptureProperty(CapProp.Fps));
                double length = IVal.VideoCapture.GetCaptureProperty(CapProp.FrameCount);
                IVal.Voideo = new ISprite(IVal.GWidth, IVal.GHeight, 0, 0, 0, 0);
                IVal.Voideo.Z = 999999999;
                // The handler is attached before Start so that grabbed frames are received from
                // the beginning.
                IVal.VideoCapture.ImageGrabbed += VideoCapture_ImageGrabbed;
                IVal.VoideoMat = new Mat();
                IVal.VideoCapture.Start();
                // The tag holds fps, frame count, type, and a fourth slot starting at 0. The frame
                // handler reads index 0.
                IVal.Voideo.tag = new double[] { fps,length,type,0 };
                IVal.VoideoSound.Play();
            }catch(NullReferenceException e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Runs when the audio finishes and releases the player, capture, frame Mat and sprite
        /// together.
        /// </summary>
        private static void VoideoSound_MediaEnded(object sender, EventArgs e)
        {
            lock (IVal.BOX)
            {
                IVal.VoideoSound.Close();
                IVal.VoideoSound = null;
                IVal.VideoCapture.Stop();
                IVal.VideoCapture.Dispose();
                IVal.VoideoMat = null;
                IVal.VideoCapture = null;
                IVal.Voideo.dispose();
                IVal.Voideo = null;
            }
        }

        private static void VideoCapture_ImageGrabbed(object sender, EventArgs e)
        {
            // Checks that the capture still exists and has a native handle, since the end handler
            // may have disposed it.
            if (IVal.VideoCapture != null && IVal.VideoCapture.Ptr != IntPtr.Zero)
            {
                IVal.VideoCapture.Retrieve(IVal.VoideoMat);
                IVal.VoideoBitmap = IVal.VoideoMat.Bitmap;
                double[] data = IVal.Voideo.tag as double[];
                // Sleeps about one frame interval less 3 ms. At 30 fps, (int)(1000/30) = 33, so
                // the sleep is 30 ms.
                System.Threading.Thread.Sleep((int)(1000 / data[0]) - 3);
            }
        }
    }
}
