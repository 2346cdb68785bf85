/*
 * Wraps an icon handle made from a Bitmap in a SafeHandle, so WPF can build a Cursor from it and
 * DestroyIcon runs when the handle is released.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;

namespace GarneLix.other
{
    partial class BitmapCursor : SafeHandle
    {

        [DllImport("user32", EntryPoint = "DestroyIcon")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// The base value -1 marks the handle invalid until it is replaced by the icon handle from
        /// GetHicon.
        /// </summary>
        private BitmapCursor(Bitmap cursorBitmap) : base(new IntPtr(-1), true)
        {
            handle = cursorBitmap.GetHicon();
        }

        public static Cursor CreateBmpCursor(Bitmap cursorBitmap)
        {
            BitmapCursor bmpCursor = new BitmapCursor(cursorBitmap);
            return CursorInteropHelper.Create(bmpCursor);
        }

        public override bool IsInvalid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return handle == new IntPtr(-1); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool ReleaseHandle()
        {
            bool ret = DestroyIcon(this.handle);
            // Resetting to -1 makes IsInvalid report true once the icon has been destroyed.
            handle = new IntPtr(-1);
            return ret;
        }
    }

}
