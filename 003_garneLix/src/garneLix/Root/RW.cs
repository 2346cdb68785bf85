using System;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Windows.Media.Animation;

namespace GarneLix.Root
{
    public class RW
    {
        #region 移动窗口

        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool GetCursorPos(out POINT pt);
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern bool SendMessage(nint hwnd, int wMsg, int wParam, int lParam);

        #endregion
        public static Dictionary<nint, Window> cacheWindows = new Dictionary<nint, Window>();

        #region 窗体做弹窗时响应相关内容

        /// <summary>
        /// 给弹窗用的
        /// </summary>
        /// <param name="win"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DialogWinBack(Window win)
        {
            var handle = new WindowInteropHelper(win).Handle;
            cacheWindows.Add(handle, win);
            var source = HwndSource.FromHwnd(handle);
            source.AddHook(MainWindowProc);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static nint MainWindowProc(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
        {
            if (msg == 0x0047)
            {
                var win = cacheWindows[hwnd];
                if (win.Tag == null)
                {
                    win.Tag = "1";
                    return IntPtr.Zero;
                }
                POINT p;
                GetCursorPos(out p);
                if (p.x >= win.Left && p.y >= win.Top && p.x <= win.Left + win.Width && p.y <= win.Top + win.Height)
                {
                    //在窗体内部的
                }
                else
                {
                    //在窗体外部的
                    DoubleAnimationUsingKeyFrames fa = new DoubleAnimationUsingKeyFrames();
                    fa.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
                    fa.KeyFrames.Add(new LinearDoubleKeyFrame(0.6, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.2))));
                    fa.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.4))));
                    fa.KeyFrames.Add(new LinearDoubleKeyFrame(0.6, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.6))));
                    fa.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.8))));
                    win.BeginAnimation(Window.OpacityProperty, fa);
                }
            }
            if (msg == 0x0082)
            {
                cacheWindows.Remove(hwnd);
            }

            return IntPtr.Zero;
        }

        #endregion

        #region 系统处理事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MoveTheWinDown(Window win)
        {
            RW.ReleaseCapture();
            RW.SendMessage(new WindowInteropHelper(win).Handle, RW.WM_SYSCOMMAND, RW.SC_MOVE + RW.HTCAPTION, 0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseMainWin(Window win)
        {
            if (RV.SteamInit)
            {
                Steamworks.SteamAPI.Shutdown();
            }

            Application.Current.Shutdown();

        }

        #endregion

        #region 窗体设置处理



        //修复窗体最大化
        /// <summary>
        /// 修复并优化任何WPF窗口的全屏行为（正确地避免遮蔽任务栏）。
        /// </summary>
        /// <param name="wpfWindow">目标WPF窗口。</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RepairWpfWindowFullScreenBehavior(
            Window wpfWindow)
        {
            if (wpfWindow == null)
            {
                return;
            }
            if (wpfWindow.WindowState == WindowState.Maximized)
            {
                wpfWindow.WindowState = WindowState.Normal;
                wpfWindow.Loaded += delegate
                {
                    wpfWindow.WindowState = WindowState.Maximized;
                };
            }
            wpfWindow.SourceInitialized += delegate
            {
                IntPtr value = new WindowInteropHelper(wpfWindow).Handle;
                HwndSource hwndSource = HwndSource.FromHwnd(value);
                if (hwndSource != null)
                {
                    hwndSource.AddHook(new HwndSourceHook(WindowProc));
                }
            };
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IntPtr WindowProc(
            IntPtr hwnd,
            int msg,
            IntPtr wParam,
            IntPtr lParam,
            ref bool handled)
        {
            switch (msg)
            {

                case 0x0024: /* WM_GETMINMAXINFO */
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }

            return (IntPtr)0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(
                lParam, typeof(MINMAXINFO)
            );

            /* 调整最大化尺寸和位置 */

            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            if (monitor != IntPtr.Zero)
            {
                RECT workArea;
                RECT monitorArea;
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                workArea = monitorInfo.rcWork;
                monitorArea = monitorInfo.rcMonitor;

                mmi.ptMaxPosition.x = Math.Abs(workArea.left - monitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(workArea.top - monitorArea.top);

                mmi.ptMaxSize.x = Math.Abs(workArea.right - workArea.left);
                mmi.ptMaxSize.y = Math.Abs(workArea.bottom - workArea.top);
            }

            Marshal.StructureToPtr(mmi, lParam, true);
        }

        /// <summary>
        /// 结构体
        /// </summary>
        internal struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };

        /// <summary>
        /// 坐标
        /// </summary>
        public struct POINT
        {
            public int x;
            public int y;


            [MethodImpl(MethodImplOptions.NoInlining)]
            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal class MONITORINFO
        {
            public int cbSize;

            public RECT rcMonitor;

            public RECT rcWork;

            public int dwFlags;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MONITORINFO()
            {
                this.cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            }
        }

        /// <summary>
        /// 有点大小
        /// </summary>
        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public static readonly RECT Empty = new RECT();

            public int Width
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return Math.Abs(this.right - this.left); }  // Abs needed for BIDI OS
            }

            public int Height
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return this.bottom - this.top; }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }

            public bool IsEmpty
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // BUGBUG : On Bidi OS (hebrew arabic) left > right
                    return left >= right || top >= bottom;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string ToString()
            {
                if (this == Empty)
                {
                    return "RECT {Empty}";
                }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override bool Equals(object obj)
            {
                if (!(obj is RECT))
                {
                    return false;
                }
                return (this == (RECT)obj);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override Int32 GetHashCode()
            {
                return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static bool operator ==(RECT rect1, RECT rect2)
            {
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }

        }// end of struct RECT

        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        /// <summary>
        /// Returns the nearest monitor to the passed in WPF window.
        /// </summary>
        /// <param name="handle">The WPF window.</param>
        /// <param name="flags">
        /// Determines the function's return value if the window does not intersect any display monitor.
        /// Possible values:
        ///     MONITOR_DEFAULTTONULL    0x00000000
        ///     MONITOR_DEFAULTTOPRIMARY 0x00000001
        ///     MONITOR_DEFAULTTONEAREST 0x00000002
        /// </param>
        /// <returns>
        /// A handle to the nearest display monitor that intersects the window. 
        /// If the window does not intersect any display monitors, the return value depends on the value of <paramref name="flags"/>.
        /// </returns>
        [DllImport("user32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        #endregion

    }
}
