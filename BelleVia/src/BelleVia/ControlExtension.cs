/*
 * Adds a ShowBorder extension method for Windows Forms controls that turns the native window
 * border on or off through coredll.dll. It reads the control's current style word, sets or clears
 * the border bit, and writes the word back. It then calls SetWindowPos with flags that keep size,
 * position, z-order and activation unchanged. Only SWP_FRAMECHANGED does real work there: it makes
 * the window recompute its frame so the new style shows.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BelleVia
{
    public static class ControlExtension
    {
        /// <summary>
        /// Index that makes GetWindowLong and SetWindowLong work on the window's style word.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_BORDER = 0x00800000; // WindowStyles - Border

        /// <summary>
        /// Flag bits for SetWindowPos's uFlags argument; they are OR-ed together, so each is a
        /// distinct power of two.
        /// </summary>
        public static uint SWP_NOSIZE = 0x0001;
        public static uint SWP_NOMOVE = 0x0002;
        public static uint SWP_NOZORDER = 0x0004;
        public static uint SWP_NOREDRAW = 0x0008;
        public static uint SWP_NOACTIVATE = 0x0010;
        public static uint SWP_FRAMECHANGED = 0x0020;

        [DllImport("coredll.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("coredll.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        private static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("coredll.dll", EntryPoint = "SetWindowPos")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy,
            uint uFlags);

        public static void ShowBorder(this Control control, bool value)
        {
            // GetWindowLong returns an IntPtr here, so the style is narrowed to int before the bit
            // is changed.
            int wndStyle = (int)GetWindowLong(control.Handle, GWL_STYLE);
            if (value)
            {
                wndStyle |= WS_BORDER;
            }
            else
            {
                wndStyle = (int)GetWindowLong(control.Handle, GWL_STYLE);
                wndStyle &= ~WS_BORDER;
            }

            SetWindowLong(control.Handle, GWL_STYLE, wndStyle);
            // Changes to the style word take effect on screen only once SetWindowPos runs with
            // SWP_FRAMECHANGED. Because of SWP_NOSIZE and SWP_NOMOVE, the coordinates and the size
            // passed here are ignored.
            SetWindowPos(control.Handle, IntPtr.Zero, 0, 0, control.Width, control.Height,
                SWP_NOSIZE | SWP_NOACTIVATE | SWP_NOMOVE | SWP_NOZORDER | SWP_FRAMECHANGED);
        }
    }
}
