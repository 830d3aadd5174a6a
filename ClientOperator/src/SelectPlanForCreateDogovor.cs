/*
 * A dialog that fetches planning positions from the server, shows them in a read-only grid and
 * lets the user pick one. The constructor builds the controls, then calls RefreshData, which keeps
 * the fetched array in _list and binds the grid to it. The search button, Enter in any of the
 * three search boxes, and the cancel-search button (after clearing the boxes) all call SetFilters.
 * SetFilters rebinds the grid to a filtered copy of _list. The accept handler copies the current
 * row's bound item into SelectedPlan.
 */
using Velvotra.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Velvotra.Client.Operator
{
	public class SelectPlanForCreateDogovor : Form
	{
		/// <summary>
		/// The full fetched set; every filter starts from it. Null until a fetch returns a non-null
		/// array.
		/// </summary>
		private List<Velvotra.Messages.Entities.PlanningDogovor> _list;

		private IContainer components;

		private Panel filtersPanel;

		private GroupBox groupBox2;

		private TextBox numberSearchTextBox;

		private GroupBox groupBox1;

		private TextBox nameSearchTextBox;

		private Button cancelSearchButton;

		private Button searchButton;

		private GroupBox searchGroupBox;

		private Velvotra.Controls.NamedTextBox customerSearchTextBox;

		private Panel controlsPanel;

		private Button cancelButton;

		private Button acceptButton;

		private DataGridView planningView;

		private DataGridViewTextBoxColumn numberColumn;

		private Velvotra.Controls.DataGridViewDateTimePickerColumn ContractDateColumn;

		private DataGridViewTextBoxColumn customerColumn;

		private DataGridViewTextBoxColumn yearColumn;

		private DataGridViewTextBoxColumn nameColumn;

		private DataGridViewTextBoxColumn sumColumn;

		private Velvotra.Controls.DataGridViewDateTimePickerColumn SrokDateColumn;

		/// <summary>
		/// Stays null unless a row was current when "Выбрать" was clicked.
		/// </summary>
		public Velvotra.Messages.Entities.PlanningDogovor SelectedPlan
		{
			get;
			private set;
		}

		public SelectPlanForCreateDogovor()
		{
			// Must run before RefreshData, which sets properties on planningView.
			this.InitializeComponent();
			this.RefreshData();
		}

		private void RefreshData()
		{
			Velvotra.Messages.Entities.PlanningDogovor[] freePlanningPositionsForDogovor = ServerProxyCommon.Instance.GetFreePlanningPositionsForDogovor();
			// On null, _list stays unset and the grid stays empty.
			if (freePlanningPositionsForDogovor != null)
			{
				this._list = new List<Velvotra.Messages.Entities.PlanningDogovor>(freePlanningPositionsForDogovor);
				// With auto-generation off, only the designer columns are shown, each bound
				// through its DataPropertyName.
				this.planningView.AutoGenerateColumns = false;
				this.planningView.DataSource = this._list;
			}
		}

		private void SetFilters()
		{
			// If no data was loaded, searching and clearing the search do nothing.
			if (this._list == null)
			{
				return;
			}
			string customer = this.customerSearchTextBox.Text;
			string name = this.nameSearchTextBox.Text;
			string number = this.numberSearchTextBox.Text;
			// Each search filters the full loaded list rather than the rows on screen, so searches
			// never narrow cumulatively. Matching is case-insensitive substring matching, and an
			// empty box matches every row. A null Name or Number counts as empty text.
			List<Velvotra.Messages.Entities.PlanningDogovor> list = new List<Velvotra.Messages.Entities.PlanningDogovor>(
				from x in this._list
				where x.CustomerName.ToUpper().Contains(customer.ToUpper()) && (string.IsNullOrEmpty(x.Name) ? string.Empty : x.Name).ToUpper().Contains(name.ToUpper()) && (string.IsNullOrEmpty(x.Number) ? string.Empty : x.Number).ToUpper().Contains(number.ToUpper())
				select x);
			// Example: name box "pipe" keeps a row named "Steel Pipe 20", since "STEEL PIPE 20"
			// contains "PIPE". Rebinding replaces the rows and resets the current row; the
			// designer columns stay.
			this.planningView.DataSource = list;
		}

		private void searchButton_Click(object sender, EventArgs e)
		{
			this.SetFilters();
		}

		private void cancelSearchButton_Click(object sender, EventArgs e)
		{
			// With all three boxes empty, every row matches, so the grid is rebound to a copy
			// holding all of _list.
			this.numberSearchTextBox.Text = string.Empty;
			this.customerSearchTextBox.Text = string.Empty;
			this.nameSearchTextBox.Text = string.Empty;
			this.SetFilters();
		}

		private void nameSearchTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// '\r' is the Enter key.
			if (e.KeyChar == '\r')
			{
				this.SetFilters();
			}
		}

		private void customerSearchTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Same Enter check as the name box.
			if (e.KeyChar == '\r')
			{
				this.SetFilters();
			}
		}

		private void numberSearchTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				this.SetFilters();
			}
		}

		private void acceptButton_Click(object sender, EventArgs e)
		{
			// CurrentRow is null when the grid has no rows, for example after a search that
			// matched nothing.
			if (this.planningView.CurrentRow != null)
			{
				// The grid may be bound to a filtered copy, but its items are the same objects as
				// in _list. The button's DialogResult is OK, so the dialog closes after this
				// handler even when no row is current.
				this.SelectedPlan = (Velvotra.Messages.Entities.PlanningDogovor)this.planningView.CurrentRow.DataBoundItem;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The container is disposed only on an explicit Dispose, not from the finalizer path.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: the filter panel is docked to the top, the button panel to the
		/// bottom, and the grid fills the rest. Every column is read-only and bound by
		/// DataPropertyName. The grid is added before the two panels, so it sits in front in
		/// z-order and fills only the space the docked panels leave.
		/// </summary>
		private void InitializeComponent()
		{
			DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
			this.filtersPanel = new Panel();
			this.groupBox2 = new GroupBox();
			this.numberSearchTextBox = new TextBox();
			this.groupBox1 = new GroupBox();
			this.nameSearchTextBox = new TextBox();
			this.cancelSearchButton = new Button();
			this.searchButton = new Button();
			this.searchGroupBox = new GroupBox();
			this.customerSearchTextBox = new Velvotra.Controls.NamedTextBox();
			this.controlsPanel = new Panel();
			this.cancelButton = new Button();
			this.acceptButton = new Button();
			this.planningView = new DataGridView();
			this.numberColumn = new DataGridViewTextBoxColumn();
			this.ContractDateColumn = new Velvotra.Controls.DataGridViewDateTimePickerColumn();
			this.customerColumn = new DataGridViewTextBoxColumn();
			this.yearColumn = new DataGridViewTextBoxColumn();
			this.nameColumn = new DataGridViewTextBoxColumn();
			this.sumColumn = new DataGridViewTextBoxColumn();
			this.SrokDateColumn = new Velvotra.Controls.DataGridViewDateTimePickerColumn();
			this.filtersPanel.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.searchGroupBox.SuspendLayout();
			this.controlsPanel.SuspendLayout();
			((ISupportInitialize)this.planningView).BeginInit();
			base.SuspendLayout();
			this.filtersPanel.Controls.Add(this.groupBox2);
			this.filtersPanel.Controls.Add(this.groupBox1);
			this.filtersPanel.Controls.Add(this.cancelSearchButton);
			this.filtersPanel.Controls.Add(this.searchButton);
			this.filtersPanel.Controls.Add(this.searchGroupBox);
			this.filtersPanel.Dock = DockStyle.Top;
			this.filtersPanel.Location = new Point(0, 0);
			this.filtersPanel.Name = "filtersPanel";
			this.filtersPanel.Size = new System.Drawing.Size(871, 61);
			this.filtersPanel.TabIndex = 1;
			this.groupBox2.Controls.Add(this.numberSearchTextBox);
			this.groupBox2.Location = new Point(3, 3);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(128, 52);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Номер позиции";
			this.numberSearchTextBox.Location = new Point(6, 19);
			this.numberSearchTextBox.Name = "numberSearchTextBox";
			this.numberSearchTextBox.Size = new System.Drawing.Size(116, 20);
			this.numberSearchTextBox.TabIndex = 0;
			this.numberSearchTextBox.KeyPress += new KeyPressEventHandler(this.numberSearchTextBox_KeyPress);
			this.groupBox1.Controls.Add(this.nameSearchTextBox);
			this.groupBox1.Location = new Point(137, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(267, 52);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Наименование позиции";
			this.nameSearchTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.nameSearchTextBox.Location = new Point(6, 20);
			this.nameSearchTextBox.Name = "nameSearchTextBox";
			this.nameSearchTextBox.Size = new System.Drawing.Size(255, 20);
			this.nameSearchTextBox.TabIndex = 0;
			this.nameSearchTextBox.KeyPress += new KeyPressEventHandler(this.nameSearchTextBox_KeyPress);
			this.cancelSearchButton.Image = Velvotra.Client.Operator.Properties.Resources.search_undo_button;
			this.cancelSearchButton.Location = new Point(773, 11);
			this.cancelSearchButton.Name = "cancelSearchButton";
			this.cancelSearchButton.Size = new System.Drawing.Size(89, 43);
			this.cancelSearchButton.TabIndex = 3;
			this.cancelSearchButton.Text = "Отменить поиск";
			this.cancelSearchButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.cancelSearchButton.Click += new EventHandler(this.cancelSearchButton_Click);
			this.searchButton.Image = Velvotra.Client.Operator.Properties.Resources.search_button;
			this.searchButton.Location = new Point(681, 11);
			this.searchButton.Name = "searchButton";
			this.searchButton.Size = new System.Drawing.Size(86, 43);
			this.searchButton.TabIndex = 2;
			this.searchButton.Text = "Найти";
			this.searchButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.searchButton.Click += new EventHandler(this.searchButton_Click);
			this.searchGroupBox.Controls.Add(this.customerSearchTextBox);
			this.searchGroupBox.Location = new Point(410, 3);
			this.searchGroupBox.Name = "searchGroupBox";
			this.searchGroupBox.Size = new System.Drawing.Size(265, 52);
			this.searchGroupBox.TabIndex = 2;
			this.searchGroupBox.TabStop = false;
			this.searchGroupBox.Text = "Поиск по заказчику";
			this.customerSearchTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.customerSearchTextBox.InitialText = "";
			this.customerSearchTextBox.Location = new Point(6, 19);
			this.customerSearchTextBox.Name = "customerSearchTextBox";
			this.customerSearchTextBox.Size = new System.Drawing.Size(250, 20);
			this.customerSearchTextBox.TabIndex = 1;
			this.customerSearchTextBox.KeyPress += new KeyPressEventHandler(this.customerSearchTextBox_KeyPress);
			this.controlsPanel.Controls.Add(this.cancelButton);
			this.controlsPanel.Controls.Add(this.acceptButton);
			this.controlsPanel.Dock = DockStyle.Bottom;
			this.controlsPanel.Location = new Point(0, 468);
			this.controlsPanel.Name = "controlsPanel";
			this.controlsPanel.Size = new System.Drawing.Size(871, 30);
			this.controlsPanel.TabIndex = 6;
			this.cancelButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(793, 6);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Отмена";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.acceptButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.acceptButton.DialogResult = DialogResult.OK;
			this.acceptButton.Location = new Point(712, 6);
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new System.Drawing.Size(75, 23);
			this.acceptButton.TabIndex = 0;
			this.acceptButton.Text = "Выбрать";
			this.acceptButton.UseVisualStyleBackColor = true;
			this.acceptButton.Click += new EventHandler(this.acceptButton_Click);
			this.planningView.AllowUserToAddRows = false;
			this.planningView.AllowUserToDeleteRows = false;
			dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle.BackColor = SystemColors.Control;
			dataGridViewCellStyle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
			dataGridViewCellStyle.ForeColor = SystemColors.WindowText;
			dataGridViewCellStyle.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle.WrapMode = DataGridViewTriState.True;
			this.planningView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
			this.planningView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.planningView.Columns.AddRange(new DataGridViewColumn[]
			{
				this.numberColumn,
				this.ContractDateColumn,
				this.customerColumn,
				this.yearColumn,
				this.nameColumn,
				this.sumColumn,
				this.SrokDateColumn
			});
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = SystemColors.Window;
			dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
			dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
			this.planningView.DefaultCellStyle = dataGridViewCellStyle2;
			this.planningView.Dock = DockStyle.Fill;
			this.planningView.Location = new Point(0, 61);
			this.planningView.Name = "planningView";
			this.planningView.ReadOnly = true;
			this.planningView.Size = new System.Drawing.Size(871, 407);
			this.planningView.TabIndex = 7;
			this.numberColumn.DataPropertyName = "Number";
			this.numberColumn.HeaderText = "Номер";
			this.numberColumn.Name = "numberColumn";
			this.numberColumn.ReadOnly = true;
			this.numberColumn.Width = 60;
			this.ContractDateColumn.DataPropertyName = "ContractDate";
			this.ContractDateColumn.HeaderText = "Дата заключения договора";
			this.ContractDateColumn.Name = "ContractDateColumn";
			this.ContractDateColumn.ReadOnly = true;
			this.customerColumn.DataPropertyName = "CustomerName";
			this.customerColumn.HeaderText = "Заказчик";
			this.customerColumn.Name = "customerColumn";
			this.customerColumn.ReadOnly = true;
			this.yearColumn.DataPropertyName = "Year";
			this.yearColumn.HeaderText = "Год";
			this.yearColumn.Name = "yearColumn";
			this.yearColumn.ReadOnly = true;
			this.yearColumn.Width = 50;
			this.nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.nameColumn.DataPropertyName = "Name";
			this.nameColumn.HeaderText = "Наименование";
			this.nameColumn.Name = "nameColumn";
			this.nameColumn.ReadOnly = true;
			this.sumColumn.DataPropertyName = "Sum";
			dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleRight;
			this.sumColumn.DefaultCellStyle = dataGridViewCellStyle3;
			this.sumColumn.HeaderText = "Сумма";
			this.sumColumn.Name = "sumColumn";
			this.sumColumn.ReadOnly = true;
			this.sumColumn.Width = 150;
			this.SrokDateColumn.DataPropertyName = "SrokDate";
			this.SrokDateColumn.HeaderText = "Срок действия договора";
			this.SrokDateColumn.Name = "SrokDateColumn";
			this.SrokDateColumn.ReadOnly = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(871, 498);
			base.Controls.Add(this.planningView);
			base.Controls.Add(this.controlsPanel);
			base.Controls.Add(this.filtersPanel);
			base.Name = "SelectPlanForCreateDogovor";
			base.ShowIcon = false;
			this.Text = "Выбор планирования для создания договора";
			this.filtersPanel.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.searchGroupBox.ResumeLayout(false);
			this.searchGroupBox.PerformLayout();
			this.controlsPanel.ResumeLayout(false);
			((ISupportInitialize)this.planningView).EndInit();
			base.ResumeLayout(false);
		}
	}
}
