/*
 * Shows a table's rows in a DirectoryListControl that fills the window, with OK and Cancel on a
 * panel along the bottom edge. The caller attaches add, edit and delete handlers through the Set
 * methods and reads SelectedRow after the dialog closes. IsDialog turns the window into a
 * view-only one by hiding OK and renaming Cancel, so it then always closes with
 * DialogResult.Cancel.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Окно справочника: список строк таблицы (DirectoryListControl) и кнопки OK / Отмена.
    /// Вызывающий задаёт обработчики добавления, изменения и удаления и читает выбранную строку (SelectedRow).
    /// </summary>
    public class DirectoryListForm : Form
    {
        private readonly DirectoryListControl _listControl;
        private readonly Button _btnOk;
        private readonly Button _btnCancel;

        public DirectoryListForm(DataTable table, DataGridTableStyle style)
        {
            _listControl = new DirectoryListControl(table, style) { Dock = DockStyle.Fill };
            _btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            _btnCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            bottom.Controls.Add(_btnOk);
            bottom.Controls.Add(_btnCancel);
            // Both positions come from the panel's width at construction. The Top|Right anchor
            // keeps that distance to the right edge once docking stretches the panel. Cancel sits
            // rightmost, and OK sits 8 pixels to its left.
            _btnCancel.Location = new Point(bottom.Width - _btnCancel.Width - 8, 6);
            _btnOk.Location = new Point(_btnCancel.Left - _btnOk.Width - 8, 6);
            // The fill control is added before the bottom panel so that docking gives the panel
            // its strip first and the list takes the rest of the client area.
            Controls.Add(_listControl);
            Controls.Add(bottom);
            // Enter presses OK and Esc presses Cancel. Each button's DialogResult closes a modal
            // window with that result.
            AcceptButton = _btnOk;
            CancelButton = _btnCancel;
            ClientSize = new Size(640, 420);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        public DirectoryListControl ListControl
        {
            get { return _listControl; }
        }

        /// <summary>Надпись кнопки подтверждения.</summary>
        public string AcceptButtonText
        {
            get { return _btnOk.Text; }
            set { _btnOk.Text = value; }
        }

        /// <summary>false — окно только для просмотра: без кнопки подтверждения, закрывается с Cancel.</summary>
        public bool IsDialog
        {
            get { return _btnOk.Visible; }
            set
            {
                _btnOk.Visible = value;
                // Without OK the only button closes the window, so its caption changes from cancel
                // to close.
                _btnCancel.Text = value ? "Отмена" : "Закрыть";
            }
        }

        /// <summary>Строка под курсором списка; null, если список пуст.</summary>
        public DataRow SelectedRow
        {
            get { return _listControl.SelectedRow; }
        }

        /// <summary>
        /// Handlers are attached with +=, so calling this twice attaches the same handler twice.
        /// UpdateButtons is called afterwards so the list control can take the new handler into
        /// account.
        /// </summary>
        public void SetAddItemEvent(DirectoryListEventHandler handler)
        {
            _listControl.AddItem += handler;
            _listControl.UpdateButtons();
        }

        public void SetEditItemEvent(DirectoryListEventHandler handler)
        {
            _listControl.EditItem += handler;
            _listControl.UpdateButtons();
        }

        public void SetDeleteItemEvent(DirectoryListEventHandler handler)
        {
            _listControl.DeleteItem += handler;
            _listControl.UpdateButtons();
        }
    }
}
