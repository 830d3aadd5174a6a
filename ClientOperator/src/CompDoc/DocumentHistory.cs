/*
 * Shows the event history of one document as a read-only details list, with one row per event
 * giving its time, operator and action. The constructor that takes a table and an id keeps only
 * the table rows for that id, and the last column is stretched to fill the rest of the list's
 * width.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace Velvotra.Client.Operator.CompDoc
{
	/// <summary>
	/// Список событий с текущим документом
	/// </summary>
	public class DocumentHistory : System.Windows.Forms.Form
	{
		private System.Data.DataTable _history;
		private int _id;
		private System.Windows.Forms.ColumnHeader columnTS;
		private System.Windows.Forms.ColumnHeader columnUser;
		private System.Windows.Forms.ColumnHeader columnStatus;
		private System.Windows.Forms.ListView lvHistory;

		/// <summary>
		/// Необходимая переменная конструктора.
		/// </summary>
		private System.ComponentModel.Container components;

        public DocumentHistory()
		{
			//
			// Необходимо для поддержки конструктора форм Windows
			//
			InitializeComponent();
		}

        /// <summary>
        /// Chains to the designer constructor first so that lvHistory exists before FillList adds
        /// rows to it.
        /// </summary>
        public DocumentHistory(DataTable history, int id)
            : this()
        {
            _history = history;
            _id = id;
            FillList();
        }

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Код, автоматически созданный конструктором форм Windows

		/// <summary>
		/// Требуемый метод для поддержки конструктора - не изменяйте 
		/// содержимое данного метода при помощи редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
            this.lvHistory = new System.Windows.Forms.ListView();
            this.columnTS = new System.Windows.Forms.ColumnHeader();
            this.columnUser = new System.Windows.Forms.ColumnHeader();
            this.columnStatus = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lvHistory
            // 
            this.lvHistory.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnTS,
            this.columnUser,
            this.columnStatus});
            this.lvHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvHistory.Location = new System.Drawing.Point(0, 0);
            this.lvHistory.Name = "lvHistory";
            this.lvHistory.Size = new System.Drawing.Size(402, 376);
            this.lvHistory.TabIndex = 0;
            this.lvHistory.View = System.Windows.Forms.View.Details;
            this.lvHistory.Resize += new System.EventHandler(this.lvHistory_Resize);
            // 
            // columnTS
            // 
            this.columnTS.Text = "Дата";
            this.columnTS.Width = 114;
            // 
            // columnUser
            // 
            this.columnUser.Text = "Оператор";
            this.columnUser.Width = 158;
            // 
            // columnStatus
            // 
            this.columnStatus.Text = "Действие";
            this.columnStatus.Width = 126;
            // 
            // DocumentHistory
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(402, 376);
            this.Controls.Add(this.lvHistory);
            this.Name = "DocumentHistory";
            this.Text = "История документа";
            this.ResumeLayout(false);

		}

		#endregion

        private void FillList()
        {
            // The filter is built from the integer id, so id 7 gives "worddoc_id = 7"; the table
            // needs the worddoc_id, TS, User_Name and DocJournalMethod_Text columns.
            foreach (DataRow dr in _history.Select(String.Format("worddoc_id = {0}", _id)))
            {
                ListViewItem item = new ListViewItem(dr["TS"].ToString());
                item.SubItems.Add(dr["User_Name"].ToString());
                item.SubItems.Add(dr["DocJournalMethod_Text"].ToString());
                lvHistory.Items.Add(item);
            }
        }

        private void lvHistory_Resize(object sender, System.EventArgs e)
        {
            Control control = sender as Control;
            // Gives the action column whatever width the other two leave, less one pixel; a client
            // width of 402 gives 402 - 114 - 158 - 1 = 129.
            columnStatus.Width = control.ClientSize.Width - columnTS.Width - columnUser.Width - 1;
        }
	}
}
