/*
 * Shows the given journal table in a read-only grid that fills an 800 by 500 form centered on its
 * parent.
 */
using System.Data;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// История изменений карточки соискателя (журнал WebDocJournal), только просмотр.
    /// </summary>
    public class CandidateDetailHistory : Form
    {
        public CandidateDetailHistory(DataTable journal)
        {
            Text = "История изменений";
            Width = 800;
            Height = 500;
            StartPosition = FormStartPosition.CenterParent;
            // The grid binds the passed table as its data source. Rows cannot be added, deleted or
            // edited through it.
            Controls.Add(new DataGridView
            {
                Dock = DockStyle.Fill,
                DataSource = journal,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false
            });
        }
    }
}
