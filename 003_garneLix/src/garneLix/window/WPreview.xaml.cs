using System.Runtime.InteropServices;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using GarneLix;
using GarneLix.Data;
using System.Windows.Shapes;

namespace GarneLix.window
{
    /// <summary>
    /// WPreview.xaml 的交互逻辑
    /// </summary>
    public partial class WPreview : Window
    {
        /// <summary>
        /// The flags that you can set for GetWindowLong with GWL_EXSTYLE
        /// </summary>
        [Flags]
        public enum ExtendedWindowStyles
        {
            WS_EX_TOOLWINDOW = 0x00000080,
        }

        /// <summary>
        /// GetWindowLong
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);
        /// <summary>
        /// special work for 64-bit Environment
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="nIndex"></param>
        /// <param name="dwNewLong"></param>
        /// <returns>if success, previous value is returned. if fail, return value is NULL and the nerror code can be obtained.</returns>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        private static extern IntPtr IntSetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
        /// <summary>
        /// special work for 32-bit or 16-bit environment
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="nIndex"></param>
        /// <param name="dwNewLong"></param>
        /// <returns>if success, previous value is returned. if fail, return value is zero and the nerror code can be obtained.</returns>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        private static extern int IntSetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("kernel32.dll")]
        public static extern void SetLastError(int dwErrorCode);




        /// <summary>
        /// GetWindowLong 的第二个参数
        /// </summary>
        public enum GetWindowLongFields
        {
            /// <summary>
            /// (int)-20
            /// </summary>
            GWL_EXSTYLE = (-20),
        }
        public WPreview()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 设置窗口特性（主要是针对64位环境）
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="nIndex"></param>
        /// <param name="dwNewLong"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            // Zero is also a legal previous value, so a zero result counts as failure only when
            // the last error is nonzero.
            int lastError = 0;
            IntPtr result = IntPtr.Zero;
            // Win32 SetWindowLong doesn't clear error on success
            SetLastError(0);

            // A 4-byte IntPtr means a 32-bit process, where user32 exports only SetWindowLong and
            // not SetWindowLongPtr.
            if (IntPtr.Size == 4)
            {
                // use SetWindowLong
                Int32 tempResult = IntSetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));
                lastError = Marshal.GetLastWin32Error();
                result = new IntPtr(tempResult);
            }
            else
            {
                // use SetWindowLongPtr
                result = IntSetWindowLongPtr(hWnd, nIndex, dwNewLong);
                lastError = Marshal.GetLastWin32Error();
            }

            if ((result == IntPtr.Zero) && (lastError != 0))
            {
                // Not caught here, so a failing call in Window_Loaded propagates out of the
                // handler.
                throw new Win32Exception(lastError);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int IntPtrToInt32(IntPtr intPtr)
        {
            // Keeps the low 32 bits without an OverflowException, even for values outside the int
            // range.
            return unchecked((int)intPtr.ToInt64());
        }


        /// <summary>
        /// 初始化预览窗口，主要是方块资源
        /// </summary>
        /// <param name="block"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void init(DResBaseBlock block)
        {
            // Cleared first so calling init again replaces the nine cells instead of stacking
            // more.
            canvas.Children.Clear();

            // Used only for drawType 1. Each entry is read as column v % 8 and row v / 8, e.g. 34
            // gives column 2, row 4.
            short[] grasssList = { 34, 20, 36, 16, 0, 24, 40, 28, 38 };

            for (int j = 0; j < grasssList.Length; j++)
            {
                Rectangle i = new Rectangle();

                var fill = new ImageBrush();
                fill.ImageSource = block.getBitmapImage();

                fill.ViewboxUnits = BrushMappingMode.Absolute;
                if (block.drawType == 2)
                {
                    // drawType 2 copies the top-left 3x3 tiles in order, e.g. j = 5 takes column
                    // 2, row 1.
                    var x = j % 3;
                    var y = j / 3;
                    var s = Root.RV.NowProject.blockSize;

                    // The viewbox is in pixels, scaled by the project's blockSize.
                    fill.Viewbox = new Rect(s * x, s * y, s, s);
                }
                else if (block.drawType == 1)
                {
                    var x = grasssList[j] % 8;
                    var y = grasssList[j] / 8;
                    var s = Root.RV.NowProject.blockSize;

                    fill.Viewbox = new Rect(s * x, s * y, s, s);
                }
                else
                {
                    fill.Viewbox = DBlock.AutoRectU[block.drawType];
                }


                i.Fill = fill;
                i.Width = 48;
                i.Height = 48;

                i.Tag = this;
                Panel.SetZIndex(i, 10);



                // Nine 48-pixel cells fill a 3x3 grid of 144x144, e.g. j = 4 sits at (48, 48).
                Canvas.SetLeft(i, j % 3 * 48);
                Canvas.SetTop(i, j / 3 * 48);

                canvas.Children.Add(i);
            }

            name.Content = block.name;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper wndHelper = new WindowInteropHelper(this);
            // Runs on Loaded because the window handle exists by then; ORing in the flag keeps the
            // existing extended styles.
            int exStyle = (int)GetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE);
            // A tool window stays off the taskbar and out of Alt+Tab.
            exStyle |= (int)ExtendedWindowStyles.WS_EX_TOOLWINDOW;
            SetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE, (IntPtr)exStyle);
        }
    }
}
