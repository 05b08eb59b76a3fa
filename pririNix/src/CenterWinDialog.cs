/*
 * Centers the next standard dialog window (class "#32770") shown on the current thread over an
 * owner form. The constructor queues findDialog on the owner's message queue, so it runs once the
 * dialog's modal loop is pumping messages. findDialog enumerates the thread's windows, and
 * centeringDialog moves the first matching one and stops the enumeration. If none is found, the
 * search is re-queued for up to ten attempts, and Dispose stops any pending attempt.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace pririNix
{
    public class CenterWinDialog : IDisposable
    {
        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(
            int dwThreadId,
            EnumWindowsCallback lpfn, IntPtr lParam);

        private delegate bool EnumWindowsCallback(IntPtr hWnd, IntPtr lp);

        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();

        [DllImport("user32.dll")]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder buf, int len);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out WindowRect lpRect);

        [DllImport("user32.dll")]
        private static extern bool MoveWindow(
            IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        private struct WindowRect
        {
            public int Left, Top, Right, Bottom;
        }

        // ----- locals

        // owner window
        private Form mOwner;

        // preferred retries
        private int retryCount;

        public CenterWinDialog(Form owner)
        {
            mOwner = owner;
            // BeginInvoke returns immediately, so the search runs only after the caller has gone
            // on to show the dialog.
            owner.BeginInvoke(new MethodInvoker(findDialog));
        }

        private void findDialog()
        {
            // A negative count means Dispose has run, so pending queued calls do nothing.
            if (retryCount < 0)
            {
                return;
            }

            // at this point, the dialog can not found,
            // so retry
            EnumWindowsCallback checkProc = new EnumWindowsCallback(centeringDialog);

            // EnumThreadWindows returns true only if every callback returned true, meaning no
            // dialog was found. The count starts at 0, so the search runs at most ten times.
            if (EnumThreadWindows(GetCurrentThreadId(), checkProc, IntPtr.Zero))
            {
                if (++retryCount < 10)
                {
                    mOwner.BeginInvoke(new MethodInvoker(findDialog));
                }
            }
        }

        private bool centeringDialog(IntPtr hWnd, IntPtr lp)
        {
            // only "#32770" class (not is no-static msgbox) is target
            StringBuilder buf = new StringBuilder(260);
            GetClassName(hWnd, buf, buf.Capacity);
            // Returning true skips this window and lets the enumeration continue.
            if (buf.ToString() != "#32770")
            {
                return true;
            }

            // size of owner window
            Rectangle rectDlg = new Rectangle(mOwner.Location, mOwner.Size);

            // size of msgbox
            WindowRect rectMsgbox;

            GetWindowRect(hWnd, out rectMsgbox);

            // move msgbox
            MoveWindow(hWnd,
                rectDlg.Left + (rectDlg.Width - (rectMsgbox.Right - rectMsgbox.Left)) / 2,
                rectDlg.Top + (rectDlg.Height - (rectMsgbox.Bottom - rectMsgbox.Top)) / 2,
                rectMsgbox.Right - rectMsgbox.Left,
                rectMsgbox.Bottom - rectMsgbox.Top,
                true
            );

            // finished
            return false;
        }

        public void Dispose()
        {
            // Setting -1 makes any still-queued findDialog return at once.
            retryCount = -1;
        }
    }
}
