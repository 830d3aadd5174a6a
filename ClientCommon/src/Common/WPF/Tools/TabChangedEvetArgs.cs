/*
 * Event arguments naming the recipient of a tab change and the menu item tied to it. Each
 * constructor fills either the WinForms Recipient or the WPF UC_Recipient and leaves the other
 * null.
 */
using System;
using System.Windows.Forms;

namespace Velvotra.Common.WPF.Tools
{
    public class TabChangedEvetArgs : System.EventArgs
    {
        public Control Recipient { get; private set; }

        public System.Windows.Controls.UserControl UC_Recipient { get; private set; }

        public ToolStripMenuItem MenuItemView { get; private set; }

        public TabChangedEvetArgs(Control recipient, ToolStripMenuItem menuItemView)
        {
            this.Recipient = recipient;
            this.MenuItemView = menuItemView;
        }

        public TabChangedEvetArgs(System.Windows.Controls.UserControl recipient, ToolStripMenuItem menuItemView)
        {
            this.UC_Recipient = recipient;
            this.MenuItemView = menuItemView;
        }
    }
}
