/*
 * Shows planning positions from the server in a read-only grid and lets the user pick one, or
 * several when a multi-order parameter is on. The constructor loads the data and binds the columns
 * first, then fills the placement-type combo, whose initial selection runs the first filter pass.
 * The search button, Enter in the name or customer box, a combo change and cancel-search all
 * rebind the grid through SetFilters. The accept button copies the focused row and the selected
 * rows into SelectedPlan and SelectedPlanList, which the caller reads after the dialog closes with
 * OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Velvotra.Messages;
using Velvotra.Controls;

namespace Velvotra.Common
{
    public class SelectPlanForCreateOrder : Form
    {
        /// <summary>
        /// Full unfiltered list from the server; every filter starts from it, so filters never
        /// stack.
        /// </summary>
        private List<PlanningCompetition> _list;
        /// <summary>
        /// Set only in acceptButton_Click; stays null if the dialog is cancelled or no row is
        /// current at accept time.
        /// </summary>
        public PlanningCompetition SelectedPlan { get; private set; }
        // Выбранные позиции планирования. Для режима "Из позиции планирования нескольких заказов" и "Заявок по позиции плана"
        public List<PlanningCompetition> SelectedPlanList { get; private set; }
        /// <summary>
        /// Maps a trade type name shown in the combo to its Id; the empty name maps to "%", meaning
        /// any type.
        /// </summary>
        SortedList _tradetypesList = new SortedList();

        private IContainer components;
        private Panel filtersPanel;
        private DataGridView planningView;
        private TextBox nameSearchTextBox;
        private GroupBox groupBox1;
        private GroupBox searchGroupBox;
        private Button searchButton;
        private NamedTextBox customerSearchTextBox;
        private Panel controlsPanel;
        private Button cancelButton;
        private Button acceptButton;
        private Button cancelSearchButton;
        private GroupBox groupBox2;
        private TextBox numberSearchTextBox;
        private DataGridViewTextBoxColumn numberColumn;
        private DataGridViewTextBoxColumn planPosNumberColumn;
        private DataGridViewTextBoxColumn customerColumn;
        private DataGridViewTextBoxColumn CodeGRBSColumn;
        private DataGridViewTextBoxColumn yearColumn;
        private DataGridViewDateTimePickerColumn tradeDateColumn;
        private DataGridViewTextBoxColumn nameColumn;
        private DataGridViewTextBoxColumn typeColumn;
        private DataGridViewTextBoxColumn sumColumn;
        private GroupBox groupBox3;
        private ComboBox compTypeComboBox;

        /// <summary>
        /// Both server calls run here, so an exception from either one escapes from the
        /// constructor.
        /// </summary>
        public SelectPlanForCreateOrder()
        {
            InitializeComponent();
            // RefreshData must run before FillTradeTypes: setting the combo's SelectedIndex fires
            // SetFilters, which needs _list loaded and one number column already hidden.
            RefreshData();
            FillTradeTypes();
        }

        private void FillTradeTypes()
        {
            TradeType[] tradetypes = ServerProxyCommon.Instance.GetTradeTypes();
            compTypeComboBox.Items.Clear();
            // The empty key sorts first in the SortedList, so "all types" becomes the first combo
            // item.
            _tradetypesList.Add("", "%");
            foreach (var tt in tradetypes)
            {
                // When two trade types share a name, the first Id is kept and later ones are
                // dropped.
                if (!_tradetypesList.ContainsKey(tt.Name))
                {
                    _tradetypesList.Add(tt.Name, tt.Id);
                }
            }
            _tradetypesList.TrimToSize();
            string[] ss = new string[_tradetypesList.Count];
            _tradetypesList.Keys.CopyTo(ss, 0);
            // Combo items follow the SortedList key order, so a combo index equals the list index.
            compTypeComboBox.Items.AddRange(ss);
            // Selecting the "%" entry raises SelectedIndexChanged, so SetFilters runs here with
            // all boxes empty and the grid is rebound to a full copy of _list.
            var i = _tradetypesList.IndexOfValue("%");
            compTypeComboBox.SelectedIndex = i;
        }

        private void RefreshData()
        {
            // RefreshData is called only from the constructor, so positions are fetched once per
            // form and later server changes are not shown.
            PlanningCompetition[] poss = ServerProxyCommon.Instance.GetFreePlanningPositions();
            _list = new List<PlanningCompetition>(poss);
            // Only the designer columns are shown; the grid gets no extra columns from
            // PlanningCompetition properties.
            planningView.AutoGenerateColumns = false;
            // The first binding is _list itself; SetFilters later replaces it with a new filtered
            // list and leaves _list untouched.
            planningView.DataSource = _list;
            planPosNumberColumn.DataPropertyName = "PlanPosNumber";
            numberColumn.DataPropertyName = "ID";
            customerColumn.DataPropertyName = "CustomerName";
            yearColumn.DataPropertyName = "Year";
            nameColumn.DataPropertyName = "Name";
            typeColumn.DataPropertyName = "CompetitionTypeName";
            sumColumn.DataPropertyName = "Sum";
            CodeGRBSColumn.DataPropertyName = "CodeGRBS";
            tradeDateColumn.DataPropertyName = "TradeDate";
            // При выборе региона "Кемерово" показывать "Номер" позиции плана, иначе "Порядковый номер" позиции планирования
            if (Parameters.Instance.Contains("RegionFeaturesName")
                && Parameters.Instance.GetValue("RegionFeaturesName").ToLower() == "kemerovo")
            {
                // The region name is compared after ToLower, so "Kemerovo" also matches. After
                // this branch exactly one of the two number columns is visible, and SetFilters
                // uses that to choose between ID and plan position number matching.
                numberColumn.Visible = false;
            }
            else
            {
                planPosNumberColumn.Visible = false;
            }

            // With MultiSelect off, GetSelectedPlanList returns at most one item.
            if (Parameters.Instance["CreateOrderFromSeveralPlan"] || Parameters.Instance["CreateSeveralOrderFromSeveralPlan"])
            {   // "Из позиции планирования нескольких заказов" или "Заявки по позиции плана" - разрешить выбор нескольких позиций планирования
                planningView.MultiSelect = true;
                return;
            }
            planningView.MultiSelect = false;
        }

        private void SetFilters()
        {
            // Each text filter is a case-insensitive substring test with ToUpper on both sides,
            // and an empty box matches every row; a row is kept only if all four conditions hold.
            // Example: customer "hosp" keeps a row whose CustomerName is "City Hospital".
            string customer = customerSearchTextBox.Text;
            string name = nameSearchTextBox.Text;
            string number = numberSearchTextBox.Text;

            // The selected combo text is used as the key; the Id is compared as a string with
            // CompetitionType.ToString().
            string compType = _tradetypesList[compTypeComboBox.SelectedItem].ToString();

            int tempId;
            // If the number text is empty or not an integer, the ID filter is off; "12" matches
            // only ID 12.
            bool isNum = int.TryParse(number, out tempId);

            // Only the visible number column filters. A plan position number matches by substring,
            // so "12" also matches "112". A null Name counts as empty.
            List<PlanningCompetition> res = new List<PlanningCompetition>(_list.Where(x => x.CustomerName.ToUpper().Contains(customer.ToUpper())
                && (string.IsNullOrEmpty(x.Name) ? string.Empty : x.Name).ToUpper().Contains(name.ToUpper())
                && ((numberColumn.Visible && (x.ID.Equals(tempId) || !isNum)) || (planPosNumberColumn.Visible && (x.PlanPosNumber.Contains(number) || number == string.Empty)))
                && (compType == "%" || x.CompetitionType.ToString().Equals(compType))
                ));
            // Binding a new list resets the grid's current row and selection.
            planningView.DataSource = res;
        }

        private void searchButton_Click(object sender, EventArgs e)
        {
            // Each call reads all three boxes and the combo afresh, so text typed without pressing
            // Enter takes effect here.
            SetFilters();
        }

        /// <summary>
        /// SelectedPlan comes from the focused row and SelectedPlanList from SelectedRows, read
        /// separately; if filtering left the grid empty, SelectedPlan is null and the list is
        /// empty.
        /// </summary>
        private void acceptButton_Click(object sender, EventArgs e)
        {
            // This runs before the form closes with DialogResult.OK from the button.
            SelectedPlan = planningView.CurrentRow == null ? null : (PlanningCompetition)planningView.CurrentRow.DataBoundItem;
            SelectedPlanList = GetSelectedPlanList();
        }

        /// <summary>
        /// Entries follow the order of the grid's SelectedRows collection, and each is the row's
        /// bound item from whichever list RefreshData or SetFilters bound last.
        /// </summary>
        private List<PlanningCompetition> GetSelectedPlanList()
        {
            List<PlanningCompetition> result = new List<PlanningCompetition>();
            foreach (DataGridViewRow row in planningView.SelectedRows)
            {
                result.Add((PlanningCompetition)row.DataBoundItem);
            }
            return result;
        }


        private void cancelSearchButton_Click(object sender, EventArgs e)
        {
            // After clearing, the grid again shows every row of _list that passes the placement
            // type filter.
            numberSearchTextBox.Text = string.Empty;
            customerSearchTextBox.Text = string.Empty;
            nameSearchTextBox.Text = string.Empty;
            // The placement type choice is kept, so that filter stays on after the text fields are
            // cleared.
            SetFilters();
        }

        private void nameSearchTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyChar 13 is the carriage return sent by Enter; other keys only edit the text.
            if (e.KeyChar == (char)13)
                SetFilters();
        }

        private void customerSearchTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13)
                SetFilters();
        }

        /// <summary>
        /// Fires on the initial selection in FillTradeTypes as well as on user changes, so the grid
        /// refilters as soon as a type is picked.
        /// </summary>
        private void compTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetFilters();
        }

        /// <summary>
        /// The component container is released only when disposing is true, before the base form
        /// releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out filters docked at the top, the grid filling the middle, and OK and Cancel
        /// docked at the bottom. acceptButton has DialogResult.OK, so a modally shown form closes
        /// with OK after its Click handler; CancelButton maps Esc to the cancel button. The grid is
        /// read-only with full-row selection, so SelectedRows holds whole rows.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle sumCellStyle = new DataGridViewCellStyle();
            this.filtersPanel = new Panel();
            this.groupBox2 = new GroupBox();
            this.numberSearchTextBox = new TextBox();
            this.groupBox1 = new GroupBox();
            this.nameSearchTextBox = new TextBox();
            this.cancelSearchButton = new Button();
            this.searchButton = new Button();
            this.searchGroupBox = new GroupBox();
            this.customerSearchTextBox = new NamedTextBox();
            this.planningView = new DataGridView();
            this.numberColumn = new DataGridViewTextBoxColumn();
            this.planPosNumberColumn = new DataGridViewTextBoxColumn();
            this.customerColumn = new DataGridViewTextBoxColumn();
            this.CodeGRBSColumn = new DataGridViewTextBoxColumn();
            this.yearColumn = new DataGridViewTextBoxColumn();
            this.tradeDateColumn = new DataGridViewDateTimePickerColumn();
            this.nameColumn = new DataGridViewTextBoxColumn();
            this.typeColumn = new DataGridViewTextBoxColumn();
            this.sumColumn = new DataGridViewTextBoxColumn();
            this.controlsPanel = new Panel();
            this.cancelButton = new Button();
            this.acceptButton = new Button();
            this.groupBox3 = new GroupBox();
            this.compTypeComboBox = new ComboBox();
            this.filtersPanel.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.searchGroupBox.SuspendLayout();
            ((ISupportInitialize)(this.planningView)).BeginInit();
            this.controlsPanel.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // filtersPanel
            // 
            this.filtersPanel.Controls.Add(this.groupBox3);
            this.filtersPanel.Controls.Add(this.groupBox2);
            this.filtersPanel.Controls.Add(this.groupBox1);
            this.filtersPanel.Controls.Add(this.cancelSearchButton);
            this.filtersPanel.Controls.Add(this.searchGroupBox);
            this.filtersPanel.Controls.Add(this.searchButton);
            this.filtersPanel.Dock = DockStyle.Top;
            this.filtersPanel.Location = new Point(0, 0);
            this.filtersPanel.Name = "filtersPanel";
            this.filtersPanel.Size = new Size(953, 61);
            this.filtersPanel.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.numberSearchTextBox);
            this.groupBox2.Location = new Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(128, 52);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Номер позиции";
            // 
            // numberSearchTextBox
            // 
            this.numberSearchTextBox.Location = new Point(6, 19);
            this.numberSearchTextBox.Name = "numberSearchTextBox";
            this.numberSearchTextBox.Size = new Size(116, 20);
            this.numberSearchTextBox.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.nameSearchTextBox);
            this.groupBox1.Location = new Point(137, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(205, 52);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Наименование позиции";
            // 
            // nameSearchTextBox
            // 
            this.nameSearchTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.nameSearchTextBox.Location = new Point(6, 20);
            this.nameSearchTextBox.Name = "nameSearchTextBox";
            this.nameSearchTextBox.Size = new Size(193, 20);
            this.nameSearchTextBox.TabIndex = 0;
            this.nameSearchTextBox.KeyPress += new KeyPressEventHandler(this.nameSearchTextBox_KeyPress);
            // 
            // cancelSearchButton
            // 
            this.cancelSearchButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cancelSearchButton.Image = Properties.Resources.search_undo_button;
            this.cancelSearchButton.Location = new Point(861, 10);
            this.cancelSearchButton.Name = "cancelSearchButton";
            this.cancelSearchButton.Size = new Size(89, 43);
            this.cancelSearchButton.TabIndex = 5;
            this.cancelSearchButton.Text = "Отменить поиск";
            this.cancelSearchButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.cancelSearchButton.Click += new EventHandler(this.cancelSearchButton_Click);
            // 
            // searchButton
            // 
            this.searchButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.searchButton.Image = Properties.Resources.search_button;
            this.searchButton.Location = new Point(769, 10);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new Size(86, 43);
            this.searchButton.TabIndex = 4;
            this.searchButton.Text = "Найти";
            this.searchButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.searchButton.Click += new EventHandler(this.searchButton_Click);
            // 
            // searchGroupBox
            // 
            this.searchGroupBox.Controls.Add(this.customerSearchTextBox);
            this.searchGroupBox.Location = new Point(348, 3);
            this.searchGroupBox.Name = "searchGroupBox";
            this.searchGroupBox.Size = new Size(205, 52);
            this.searchGroupBox.TabIndex = 2;
            this.searchGroupBox.TabStop = false;
            this.searchGroupBox.Text = "Поиск по заказчику";
            // 
            // customerSearchTextBox
            // 
            this.customerSearchTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.customerSearchTextBox.InitialText = "";
            this.customerSearchTextBox.Location = new Point(6, 19);
            this.customerSearchTextBox.Name = "customerSearchTextBox";
            this.customerSearchTextBox.Size = new Size(190, 20);
            this.customerSearchTextBox.TabIndex = 0;
            this.customerSearchTextBox.KeyPress += new KeyPressEventHandler(this.customerSearchTextBox_KeyPress);
            // 
            // planningView
            // 
            this.planningView.AllowUserToAddRows = false;
            this.planningView.AllowUserToDeleteRows = false;
            this.planningView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.planningView.Columns.AddRange(new DataGridViewColumn[] {
                this.numberColumn,
                this.planPosNumberColumn,
                this.customerColumn,
                this.CodeGRBSColumn,
                this.yearColumn,
                this.tradeDateColumn,
                this.nameColumn,
                this.typeColumn,
                this.sumColumn});
            this.planningView.Dock = DockStyle.Fill;
            this.planningView.Location = new Point(0, 61);
            this.planningView.Name = "planningView";
            this.planningView.ReadOnly = true;
            this.planningView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.planningView.Size = new Size(953, 407);
            this.planningView.TabIndex = 1;
            // 
            // numberColumn
            // 
            this.numberColumn.HeaderText = "Номер";
            this.numberColumn.Name = "numberColumn";
            this.numberColumn.ReadOnly = true;
            this.numberColumn.Width = 60;
            // 
            // planPosNumberColumn
            // 
            this.planPosNumberColumn.HeaderText = "Номер";
            this.planPosNumberColumn.Name = "planPosNumberColumn";
            this.planPosNumberColumn.ReadOnly = true;
            this.planPosNumberColumn.Width = 80;
            // 
            // customerColumn
            // 
            this.customerColumn.HeaderText = "Заказчик";
            this.customerColumn.Name = "customerColumn";
            this.customerColumn.ReadOnly = true;
            // 
            // CodeGRBSColumn
            // 
            this.CodeGRBSColumn.HeaderText = "Код заказчика";
            this.CodeGRBSColumn.Name = "CodeGRBSColumn";
            this.CodeGRBSColumn.ReadOnly = true;
            // 
            // yearColumn
            // 
            this.yearColumn.HeaderText = "Год";
            this.yearColumn.Name = "yearColumn";
            this.yearColumn.ReadOnly = true;
            this.yearColumn.Width = 50;
            // 
            // tradeDateColumn
            // 
            this.tradeDateColumn.HeaderText = "Планируемая дата размещения";
            this.tradeDateColumn.Name = "tradeDateColumn";
            this.tradeDateColumn.ReadOnly = true;
            // 
            // nameColumn
            // 
            this.nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.nameColumn.HeaderText = "Наименование";
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.ReadOnly = true;
            // 
            // typeColumn
            // 
            this.typeColumn.HeaderText = "Вид размещения";
            this.typeColumn.Name = "typeColumn";
            this.typeColumn.ReadOnly = true;
            this.typeColumn.Width = 150;
            // 
            // sumColumn
            // 
            sumCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.sumColumn.DefaultCellStyle = sumCellStyle;
            this.sumColumn.HeaderText = "Сумма";
            this.sumColumn.Name = "sumColumn";
            this.sumColumn.ReadOnly = true;
            this.sumColumn.Width = 150;
            // 
            // controlsPanel
            // 
            this.controlsPanel.Controls.Add(this.cancelButton);
            this.controlsPanel.Controls.Add(this.acceptButton);
            this.controlsPanel.Dock = DockStyle.Bottom;
            this.controlsPanel.Location = new Point(0, 468);
            this.controlsPanel.Name = "controlsPanel";
            this.controlsPanel.Size = new Size(953, 30);
            this.controlsPanel.TabIndex = 2;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(875, 6);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // acceptButton
            // 
            this.acceptButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.acceptButton.DialogResult = DialogResult.OK;
            this.acceptButton.Location = new Point(794, 6);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new Size(75, 23);
            this.acceptButton.TabIndex = 0;
            this.acceptButton.Text = "Выбрать";
            this.acceptButton.UseVisualStyleBackColor = true;
            this.acceptButton.Click += new EventHandler(this.acceptButton_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.compTypeComboBox);
            this.groupBox3.Location = new Point(559, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(205, 52);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Поиск по виду размещения";
            // 
            // compTypeComboBox
            // 
            this.compTypeComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.compTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.compTypeComboBox.DropDownWidth = 250;
            this.compTypeComboBox.Location = new Point(6, 19);
            this.compTypeComboBox.Name = "compTypeComboBox";
            this.compTypeComboBox.Size = new Size(193, 21);
            this.compTypeComboBox.TabIndex = 0;
            this.compTypeComboBox.SelectedIndexChanged += new EventHandler(this.compTypeComboBox_SelectedIndexChanged);
            // 
            // SelectPlanForCreateOrder
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(953, 498);
            this.Controls.Add(this.planningView);
            this.Controls.Add(this.filtersPanel);
            this.Controls.Add(this.controlsPanel);
            this.Name = "SelectPlanForCreateOrder";
            this.ShowIcon = false;
            this.Text = "Выбор планирования для создания заявки";
            this.filtersPanel.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.searchGroupBox.ResumeLayout(false);
            this.searchGroupBox.PerformLayout();
            ((ISupportInitialize)(this.planningView)).EndInit();
            this.controlsPanel.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
