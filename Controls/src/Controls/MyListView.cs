/*
 * A ListView subclass whose only change in behavior is clearing one window-style bit when its
 * native handle is created; everything else defers to the base control. The remaining members are
 * private Win32 message numbers, scroll-bar request codes and native struct layouts.
 */
using System;
using System.Windows.Forms;

namespace Velvotra.Controls
{
    internal class MyListView : ListView
    {
        private const int LVS_OWNERDRAWFIXED = 0x400;
        private const int WM_PAINT = 0xF;
        private const int LVM_FIRST = 0x1000;
        /// <summary>
        /// LVM_FIRST is the base of the list-view message range, so this evaluates to 0x1000 + 20 =
        /// 0x1014.
        /// </summary>
        private const int LVM_SCROLL = LVM_FIRST + 20;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // Starting from the base parameters keeps every style ListView already sets, so
                // only the one bit below changes.
                CreateParams cp = base.CreateParams;
                // Clearing LVS_OWNERDRAWFIXED from the window style keeps the native list painting
                // its own rows, as no WM_DRAWITEM handling exists here; the style
                // is read only when the handle is created.
                cp.Style &= ~LVS_OWNERDRAWFIXED;
                return cp;
            }
        }

        private struct RECT
        {
            public long left;
            public long top;
            public long right;
            public long bottom;
        }

        private const int WM_NOTIFY = 0x4E;

        /// <summary>
        /// Mirrors the header that begins a WM_NOTIFY payload; the default sequential struct layout
        /// keeps the fields in this declared order in memory.
        /// </summary>
        private struct NMHDR
        {
            public IntPtr hwndFrom;
            public int idFrom;
            public int code;
        }

        private const int WM_DRAWITEM = 0x2B;
        private const int WM_NCHITTEST = 0x84;
        private const int WM_SETCURSOR = 0x20;
        private const int WM_NCMOUSEMOVE = 0xA0;
        private const int WM_NCMOUSELEAVE = 0x2A2;
        private const int WM_MOUSEACTIVATE = 0x21;
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int WM_SYSCOMMAND = 0x112;
        private const int WM_HSCROLL = 0x114;
        private const int WM_CAPTURECHANGED = 0x215;
        private const int WM_CANCELMODE = 0x1F;
        /// <summary>
        /// Paired names share values because the same request codes serve vertical and horizontal
        /// scrolling, e.g. SB_LINEUP and SB_LINELEFT are both 0.
        /// </summary>
        private const int SB_LINEUP = 0;
        private const int SB_LINELEFT = 0;
        private const int SB_LINEDOWN = 1;
        private const int SB_LINERIGHT = 1;
        private const int SB_PAGEUP = 2;
        private const int SB_PAGELEFT = 2;
        private const int SB_PAGEDOWN = 3;
        private const int SB_PAGERIGHT = 3;
        private const int SB_THUMBPOSITION = 4;
        private const int SB_THUMBTRACK = 5;
        private const int SB_TOP = 6;
        private const int SB_LEFT = 6;
        private const int SB_BOTTOM = 7;
        private const int SB_RIGHT = 7;
        private const int SB_ENDSCROLL = 8;
    }
}
