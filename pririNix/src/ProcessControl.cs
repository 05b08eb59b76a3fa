/*
 * Wraps user32 so callers can handle another process's windows through plain int handles.
 * GetWindowPos makes two independent native reads, the window's current rectangle and its
 * placement, and each read fills only its own out values, so one can succeed while the other
 * fails. SetWindowPos casts its ints to the native types and passes them on, dropping the native
 * result.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace pririNix
{
    /// <summary>
    /// Reads, renames and places another process's window through user32.
    /// </summary>
    public class ProcessControl
    {
        /// <summary>
        /// showCmd values of a window placement.
        /// </summary>
        public enum WNDSTATE
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3
        }

        [DllImport("user32.dll")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, ref WindowPlacement lpwndpl);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out WindowRect lpRect);

        [DllImport("user32.dll")]
        public static extern bool SetWindowText(IntPtr hWnd, string text);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(
            IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        /// <summary>
        /// Field order matches the native RECT: left, top, right, bottom.
        /// </summary>
        private struct WindowRect
        {
            public int Left, Top, Right, Bottom;
        }

        /// <summary>
        /// Laid out like the native WINDOWPLACEMENT, with Point in place of POINT because both are
        /// two ints.
        /// </summary>
        private struct WindowPlacement
        {
            public int Length;
            public int Flags;
            public int ShowCmd;
            public Point MinPosition;
            public Point MaxPosition;
            public WindowRect NormalPosition;
        }

        /// <summary>
        /// left, top: where the window is now. point, size, state: its normal (restored) place
        /// and its show state. A call that fails leaves its values as they were.
        /// </summary>
        public static void GetWindowPos(int hWnd, ref int left, ref int top, ref Point point, ref Size size, ref WNDSTATE state)
        {
            WindowRect rect;
            if (GetWindowRect((IntPtr)hWnd, out rect))
            {
                left = rect.Left;
                top = rect.Top;
            }

            WindowPlacement placement = new WindowPlacement();
            // The native call expects Length to hold the struct's size before it fills the rest.
            placement.Length = Marshal.SizeOf(placement);
            if (GetWindowPlacement((IntPtr)hWnd, ref placement))
            {
                point = new Point(placement.NormalPosition.Left, placement.NormalPosition.Top);
                // Width and height come from the edges: a normal rect from 100,50 to 900,650 gives
                // 800 x 600.
                size = new Size(
                    placement.NormalPosition.Right - placement.NormalPosition.Left,
                    placement.NormalPosition.Bottom - placement.NormalPosition.Top);
                // ShowCmd is cast as it comes, so a value outside 0-3 gives an unnamed WNDSTATE.
                state = (WNDSTATE)placement.ShowCmd;
            }
        }

        public static void SetWindowPos(int hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int flags)
        {
            SetWindowPos((IntPtr)hWnd, (IntPtr)hWndInsertAfter, x, y, cx, cy, (uint)flags);
        }
    }
}
