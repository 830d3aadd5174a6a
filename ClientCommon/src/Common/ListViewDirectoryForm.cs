/*
 * A view-only window whose GlacialList fills the form. The caller builds the list directly through
 * the exposed Columns and Items collections.
 */
using System.Windows.Forms;
using Velvotra.Controls;

namespace Velvotra.Common
{
    /// <summary>
    /// Окно-справочник для просмотра списка: колонки и строки задает вызывающий.
    /// </summary>
    public class ListViewDirectoryForm : Form
    {
        private readonly GlacialList _list = new GlacialList { Dock = DockStyle.Fill };

        public ListViewDirectoryForm()
        {
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(_list);
        }

        public GLColumnCollection Columns
        {
            get { return _list.Columns; }
        }

        public GLItemCollection Items
        {
            get { return _list.Items; }
        }
    }
}
