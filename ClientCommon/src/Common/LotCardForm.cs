/*
 * Shows a read-only card for one lot: its number, name, starting price, optional step limits,
 * customers, positions, contract terms and, for some competitions, a drill-down list of evaluation
 * criteria. The caller builds the form with a lot id and calls RefreshData, which fetches one data
 * set through the server proxy and sets the currency format from its Competition row. The Load
 * handler then runs FillForm once, which fills the labels and lists from that data set and removes
 * the tabs that have no content. The UseDoubleClickInCard parameter decides how rows open: either
 * by double-click alone, or through an embedded LinkLabel per row whose click selects that row and
 * calls the same double-click handler. The criteria list shows one level at a time, and
 * FillListCriteria rebuilds it on every step down or back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using Velvotra.Controls;


namespace Velvotra.Common
{
    /// <summary>
    /// Card for one lot. RefreshData must return true before the form is shown, because the Load
    /// handler reads lotDS and fails on a null data set.
    /// </summary>
    public class LotCardForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds the server's data set for the lot, replaced by each RefreshData call. FillForm and
        /// every handler read its Lot, Customer, Lot_Pos, Lot_Pos_Prop, Lot_Head, Lot_Criteria and
        /// Competition tables by name.
        /// </summary>
        DataSet lotDS;
        /// <summary>
        /// Passed to GetLotCard, so it must be set before RefreshData runs.
        /// </summary>
        int lot_id;
        /// <summary>
        /// Every "C" format on this form uses this provider: the lot sum and both step limits.
        /// </summary>
        System.Globalization.NumberFormatInfo _currencyFormatProvider;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TabControl tabControlMain;
        private System.Windows.Forms.TabPage tabPageLot_Head;
        private System.Windows.Forms.TabPage tabPageLotPos;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderEnum;
        private System.Windows.Forms.ColumnHeader columnHeaderQuantity;
        private ListViewEx lvLotPos;
        private ListViewEx lvLot_Head;
        private System.Windows.Forms.ColumnHeader columnHeaderHeadName;
        private System.Windows.Forms.ColumnHeader columnHeaderHeadValue;
        private System.Windows.Forms.Label lLotNumer;
        private System.Windows.Forms.Label lLotName;
        private System.Windows.Forms.Label LLotSum;
        private System.Windows.Forms.Panel panelHead;
        private ListViewEx lvCustomers;
        private System.Windows.Forms.TabPage tabPageCriteria;
        private System.Windows.Forms.ColumnHeader columnHeaderCriteriaName;
        private System.Windows.Forms.ColumnHeader columnHeaderCriteriaValue;
        private ListViewEx lvLotCriteria;
        private System.Windows.Forms.ImageList imageListCriteria;
        private System.Windows.Forms.ColumnHeader columnHeaderCustomer;
        private Panel lotStepLimitsPanel;
        private Label label2;
        private Label lotStepLimitsLabel;
        private ColumnHeader columnHeaderCriteriaEnum;
        /// <summary>
        /// Stays -1 until a Competition row is read. Only type 3 keeps the criteria tab.
        /// </summary>
        private int _competitionType = -1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Used by the designer and by the public constructor. Alone it leaves lot_id at 0 and the
        /// currency format null.
        /// </summary>
        protected LotCardForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// The chained constructor builds the controls first, so this body only stores the id and
        /// prepares the format.
        /// </summary>
        public LotCardForm(int lotId)
            : this()
        {
            lot_id = lotId;
            // CurrentInfo is read-only, so RefreshData could not set the currency symbol and
            // digits on it without this clone. The clone also keeps this form's changes away from
            // the rest of the application.
            _currencyFormatProvider = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base form disposes its child controls, so only the component container needs
            // explicit disposal here.
            base.Dispose(disposing);
        }


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LotCardForm));
            this.label1 = new System.Windows.Forms.Label();
            this.lLotNumer = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lLotName = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.LLotSum = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.tabPageLot_Head = new System.Windows.Forms.TabPage();
            this.lvLot_Head = new ListViewEx();
            this.columnHeaderHeadName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderHeadValue = new System.Windows.Forms.ColumnHeader();
            this.tabPageLotPos = new System.Windows.Forms.TabPage();
            this.lvLotPos = new ListViewEx();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderEnum = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderQuantity = new System.Windows.Forms.ColumnHeader();
            this.tabPageCriteria = new System.Windows.Forms.TabPage();
            this.lvLotCriteria = new ListViewEx();
            this.columnHeaderCriteriaName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCriteriaValue = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCriteriaEnum = new System.Windows.Forms.ColumnHeader();
            this.imageListCriteria = new System.Windows.Forms.ImageList(this.components);
            this.panelHead = new System.Windows.Forms.Panel();
            this.lvCustomers = new ListViewEx();
            this.columnHeaderCustomer = new System.Windows.Forms.ColumnHeader();
            this.lotStepLimitsPanel = new System.Windows.Forms.Panel();
            this.lotStepLimitsLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tabControlMain.SuspendLayout();
            this.tabPageLot_Head.SuspendLayout();
            this.tabPageLotPos.SuspendLayout();
            this.tabPageCriteria.SuspendLayout();
            this.panelHead.SuspendLayout();
            this.lotStepLimitsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(152, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "Номер лота";
            // 
            // lLotNumer
            // 
            this.lLotNumer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lLotNumer.Location = new System.Drawing.Point(168, 8);
            this.lLotNumer.Name = "lLotNumer";
            this.lLotNumer.Size = new System.Drawing.Size(544, 23);
            this.lLotNumer.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label3.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label3.Location = new System.Drawing.Point(8, 32);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(152, 23);
            this.label3.TabIndex = 2;
            this.label3.Text = "Наименование лота";
            // 
            // lLotName
            // 
            this.lLotName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lLotName.Location = new System.Drawing.Point(168, 32);
            this.lLotName.Name = "lLotName";
            this.lLotName.Size = new System.Drawing.Size(544, 32);
            this.lLotName.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label5.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label5.Location = new System.Drawing.Point(8, 56);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(152, 40);
            this.label5.TabIndex = 4;
            this.label5.Text = "Начальная (максимальная) цена контракта";
            // 
            // LLotSum
            // 
            this.LLotSum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LLotSum.Location = new System.Drawing.Point(168, 64);
            this.LLotSum.Name = "LLotSum";
            this.LLotSum.Size = new System.Drawing.Size(544, 23);
            this.LLotSum.TabIndex = 5;
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label8.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label8.Location = new System.Drawing.Point(8, 104);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(88, 23);
            this.label8.TabIndex = 12;
            this.label8.Text = "Заказчики";
            // 
            // tabControlMain
            // 
            this.tabControlMain.Controls.Add(this.tabPageLot_Head);
            this.tabControlMain.Controls.Add(this.tabPageLotPos);
            this.tabControlMain.Controls.Add(this.tabPageCriteria);
            this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlMain.Location = new System.Drawing.Point(0, 200);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(720, 254);
            this.tabControlMain.TabIndex = 14;
            // 
            // tabPageLot_Head
            // 
            this.tabPageLot_Head.Controls.Add(this.lvLot_Head);
            this.tabPageLot_Head.Location = new System.Drawing.Point(4, 22);
            this.tabPageLot_Head.Name = "tabPageLot_Head";
            this.tabPageLot_Head.Size = new System.Drawing.Size(712, 228);
            this.tabPageLot_Head.TabIndex = 0;
            this.tabPageLot_Head.Text = "Условия контракта";
            // 
            // lvLot_Head
            // 
            this.lvLot_Head.BackColor = System.Drawing.SystemColors.Window;
            this.lvLot_Head.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderHeadName,
            this.columnHeaderHeadValue});
            this.lvLot_Head.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvLot_Head.FullRowSelect = true;
            this.lvLot_Head.GridLines = true;
            this.lvLot_Head.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvLot_Head.Location = new System.Drawing.Point(0, 0);
            this.lvLot_Head.Name = "lvLot_Head";
            this.lvLot_Head.Size = new System.Drawing.Size(712, 228);
            this.lvLot_Head.TabIndex = 0;
            this.lvLot_Head.UseCompatibleStateImageBehavior = false;
            this.lvLot_Head.View = System.Windows.Forms.View.Details;
            this.lvLot_Head.Resize += new System.EventHandler(this.lvLot_Head_Resize);
            this.lvLot_Head.DoubleClick += new System.EventHandler(this.lvLot_Head_DoubleClick);
            // 
            // columnHeaderHeadName
            // 
            this.columnHeaderHeadName.Text = "";
            this.columnHeaderHeadName.Width = 354;
            // 
            // columnHeaderHeadValue
            // 
            this.columnHeaderHeadValue.Text = "";
            this.columnHeaderHeadValue.Width = 354;
            // 
            // tabPageLotPos
            // 
            this.tabPageLotPos.Controls.Add(this.lvLotPos);
            this.tabPageLotPos.Location = new System.Drawing.Point(4, 22);
            this.tabPageLotPos.Name = "tabPageLotPos";
            this.tabPageLotPos.Size = new System.Drawing.Size(712, 228);
            this.tabPageLotPos.TabIndex = 1;
            this.tabPageLotPos.Text = "Позиции лота";
            // 
            // lvLotPos
            // 
            this.lvLotPos.BackColor = System.Drawing.SystemColors.Window;
            this.lvLotPos.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderEnum,
            this.columnHeaderQuantity});
            this.lvLotPos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvLotPos.FullRowSelect = true;
            this.lvLotPos.GridLines = true;
            this.lvLotPos.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvLotPos.Location = new System.Drawing.Point(0, 0);
            this.lvLotPos.Name = "lvLotPos";
            this.lvLotPos.Size = new System.Drawing.Size(712, 228);
            this.lvLotPos.TabIndex = 0;
            this.lvLotPos.UseCompatibleStateImageBehavior = false;
            this.lvLotPos.View = System.Windows.Forms.View.Details;
            this.lvLotPos.Resize += new System.EventHandler(this.lvLotPos_Resize);
            this.lvLotPos.DoubleClick += new System.EventHandler(this.lvLotPos_DoubleClick);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Наименование";
            this.columnHeaderName.Width = 525;
            // 
            // columnHeaderEnum
            // 
            this.columnHeaderEnum.Text = "Ед. измерения";
            this.columnHeaderEnum.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeaderEnum.Width = 100;
            // 
            // columnHeaderQuantity
            // 
            this.columnHeaderQuantity.Text = "Кол-во";
            this.columnHeaderQuantity.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeaderQuantity.Width = 80;
            // 
            // tabPageCriteria
            // 
            this.tabPageCriteria.Controls.Add(this.lvLotCriteria);
            this.tabPageCriteria.Location = new System.Drawing.Point(4, 22);
            this.tabPageCriteria.Name = "tabPageCriteria";
            this.tabPageCriteria.Size = new System.Drawing.Size(712, 228);
            this.tabPageCriteria.TabIndex = 2;
            this.tabPageCriteria.Text = "Критерии оценки";
            // 
            // lvLotCriteria
            // 
            this.lvLotCriteria.BackColor = System.Drawing.SystemColors.Window;
            this.lvLotCriteria.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCriteriaName,
            this.columnHeaderCriteriaValue,
            this.columnHeaderCriteriaEnum});
            this.lvLotCriteria.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvLotCriteria.FullRowSelect = true;
            this.lvLotCriteria.GridLines = true;
            this.lvLotCriteria.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvLotCriteria.LargeImageList = this.imageListCriteria;
            this.lvLotCriteria.Location = new System.Drawing.Point(0, 0);
            this.lvLotCriteria.Name = "lvLotCriteria";
            this.lvLotCriteria.Size = new System.Drawing.Size(712, 228);
            this.lvLotCriteria.SmallImageList = this.imageListCriteria;
            this.lvLotCriteria.StateImageList = this.imageListCriteria;
            this.lvLotCriteria.TabIndex = 0;
            this.lvLotCriteria.UseCompatibleStateImageBehavior = false;
            this.lvLotCriteria.View = System.Windows.Forms.View.Details;
            this.lvLotCriteria.Resize += new System.EventHandler(this.lvLotCriteria_Resize);
            this.lvLotCriteria.DoubleClick += new System.EventHandler(this.lvLotCriteria_DoubleClick);
            this.lvLotCriteria.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvLotCriteria_KeyPress);
            // 
            // columnHeaderCriteriaName
            // 
            this.columnHeaderCriteriaName.Text = "Критерий";
            this.columnHeaderCriteriaName.Width = 354;
            // 
            // columnHeaderCriteriaValue
            // 
            this.columnHeaderCriteriaValue.Text = "Значимость";
            this.columnHeaderCriteriaValue.Width = 354;
            // 
            // columnHeaderCriteriaEnum
            // 
            this.columnHeaderCriteriaEnum.Text = "Ед. изм.";
            // 
            // imageListCriteria
            // 
            this.imageListCriteria.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCriteria.ImageStream")));
            this.imageListCriteria.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCriteria.Images.SetKeyName(0, "");
            this.imageListCriteria.Images.SetKeyName(1, "");
            this.imageListCriteria.Images.SetKeyName(2, "");
            // 
            // panelHead
            // 
            this.panelHead.Controls.Add(this.lvCustomers);
            this.panelHead.Controls.Add(this.label5);
            this.panelHead.Controls.Add(this.label3);
            this.panelHead.Controls.Add(this.lLotName);
            this.panelHead.Controls.Add(this.label8);
            this.panelHead.Controls.Add(this.label1);
            this.panelHead.Controls.Add(this.lLotNumer);
            this.panelHead.Controls.Add(this.LLotSum);
            this.panelHead.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHead.Location = new System.Drawing.Point(0, 0);
            this.panelHead.Name = "panelHead";
            this.panelHead.Size = new System.Drawing.Size(720, 160);
            this.panelHead.TabIndex = 15;
            // 
            // lvCustomers
            // 
            this.lvCustomers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvCustomers.BackColor = System.Drawing.SystemColors.Control;
            this.lvCustomers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvCustomers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCustomer});
            this.lvCustomers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvCustomers.Location = new System.Drawing.Point(168, 104);
            this.lvCustomers.Name = "lvCustomers";
            this.lvCustomers.Size = new System.Drawing.Size(544, 48);
            this.lvCustomers.TabIndex = 14;
            this.lvCustomers.UseCompatibleStateImageBehavior = false;
            this.lvCustomers.View = System.Windows.Forms.View.Details;
            this.lvCustomers.Resize += new System.EventHandler(this.lvCustomers_Resize);
            this.lvCustomers.DoubleClick += new System.EventHandler(this.lvCustomers_DoubleClick);
            // 
            // columnHeaderCustomer
            // 
            this.columnHeaderCustomer.Width = 544;
            // 
            // lotStepLimitsPanel
            // 
            this.lotStepLimitsPanel.Controls.Add(this.lotStepLimitsLabel);
            this.lotStepLimitsPanel.Controls.Add(this.label2);
            this.lotStepLimitsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.lotStepLimitsPanel.Location = new System.Drawing.Point(0, 160);
            this.lotStepLimitsPanel.Name = "lotStepLimitsPanel";
            this.lotStepLimitsPanel.Size = new System.Drawing.Size(720, 40);
            this.lotStepLimitsPanel.TabIndex = 1;
            this.lotStepLimitsPanel.Visible = false;
            // 
            // lotStepLimitsLabel
            // 
            this.lotStepLimitsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lotStepLimitsLabel.Location = new System.Drawing.Point(168, 8);
            this.lotStepLimitsLabel.Name = "lotStepLimitsLabel";
            this.lotStepLimitsLabel.Size = new System.Drawing.Size(544, 24);
            this.lotStepLimitsLabel.TabIndex = 16;
            this.lotStepLimitsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label2.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label2.Location = new System.Drawing.Point(8, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(152, 24);
            this.label2.TabIndex = 15;
            this.label2.Text = "Максимальный \\ минимальный шаг лота";
            // 
            // LotCardForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(720, 454);
            this.Controls.Add(this.tabControlMain);
            this.Controls.Add(this.lotStepLimitsPanel);
            this.Controls.Add(this.panelHead);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LotCardForm";
            this.Text = "Карточка лота";
            this.Load += new System.EventHandler(this.LotCardForm_Load);
            this.tabControlMain.ResumeLayout(false);
            this.tabPageLot_Head.ResumeLayout(false);
            this.tabPageLotPos.ResumeLayout(false);
            this.tabPageCriteria.ResumeLayout(false);
            this.panelHead.ResumeLayout(false);
            this.lotStepLimitsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        public bool RefreshData()
        {
            // Returns false only when the proxy gives no data set. A missing or empty Competition
            // table still returns true, which leaves _competitionType at -1 and the culture's own
            // currency format.
            lotDS = ServerProxyCommon.Instance.GetLotCard(lot_id);
            if (lotDS != null)
            {
                if (lotDS.Tables.Contains("Competition") && lotDS.Tables["Competition"].Rows.Count > 0)
                {
                    // CompType is unboxed straight to int, so that column must hold a non-null
                    // int, or an InvalidCastException is thrown.
                    _competitionType = (int)lotDS.Tables["Competition"].Rows[0]["CompType"];

                    //valuta
                    if (!lotDS.Tables["Competition"].Rows[0].IsNull("MeasureUnit"))
                    {
                        // The digit count is read only when a unit is present. For example, with
                        // MeasureDecimals = 0, 1234.56 shows as 1,235 plus the symbol.
                        _currencyFormatProvider.CurrencySymbol = (string)lotDS.Tables["Competition"].Rows[0]["MeasureUnit"];
                        // MeasureDecimals is unboxed to int with no null check, so it must be
                        // filled whenever MeasureUnit is.
                        _currencyFormatProvider.CurrencyDecimalDigits = (int)lotDS.Tables["Competition"].Rows[0]["MeasureDecimals"];
                        _currencyFormatProvider.NumberDecimalDigits = (int)lotDS.Tables["Competition"].Rows[0]["MeasureDecimals"];
                    }
                }
                return true;
            }
            else
                return false;

        }


        private void FillForm()
        {
            // The step panel starts hidden in the designer. It is docked at the top, so when shown
            // it sits between the head panel and the tabs.
            if (Parameters.Instance["CustomLotStep"])
                lotStepLimitsPanel.Visible = true;

            // With no Lot row, customers, positions, terms and criteria stay empty and all tabs
            // remain.
            if (lotDS.Tables["Lot"].Rows.Count == 0) return;
            // Only the first Lot row is shown, and any further rows are ignored.
            DataRow row = lotDS.Tables["Lot"].Rows[0];
            lLotNumer.Text = row["Lot_Numer"].ToString();
            lLotName.Text = row["Lot_Name"].ToString();
            // A null sum leaves the label blank rather than showing zero in the lot's currency.
            LLotSum.Text = row.IsNull("Lot_Sum") ? string.Empty : ((decimal)row["Lot_Sum"]).ToString("C", _currencyFormatProvider);

            // Shown whenever either step limit is null.
            lotStepLimitsLabel.Text = "(недоступна)";
            // Both limits must be present. If only one is set, the label keeps the unavailable
            // text.
            if (!row.IsNull("Max_Step") && !row.IsNull("Min_Step"))
                lotStepLimitsLabel.Text = string.Format("{0} \\ {1}", ((decimal)row["Max_Step"]).ToString("C", _currencyFormatProvider), 
                    ((decimal)row["Min_Step"]).ToString("C", _currencyFormatProvider));

            // y counts the embedded links. Within one loop either every row gets a link or none
            // does, so y always equals the item index. The ll*_Click handlers rely on this to
            // select the matching item.
            int y = 0;
            foreach (DataRow customer_row in lotDS.Tables["Customer"].Rows)
            {
                ListViewItem item = new ListViewItem();
                // The boxed Cust_Id stays in the Tag, and the customer double-click handler
                // unboxes it to int.
                item.Tag = customer_row["Cust_Id"];
                item.Text = customer_row["FullName"].ToString();
                lvCustomers.Items.Add(item);

                // Links are added only with Customer View permission. The double-click handler
                // checks that permission again, because it also runs without links.
                if (Security.PermissionSet.LocalPermissions["Customer", "View"] && !Parameters.Instance["UseDoubleClickInCard"])
                {
                    LinkLabel label = new LinkLabel();
                    label.Text = customer_row.IsNull("FullName") ? "" : customer_row["FullName"].ToString();
                    label.Click += new System.EventHandler(this.llcust_Click);
                    label.Tag = y;
                    // The link covers column 0 of row y and shows the same name as the item
                    // beneath it.
                    lvCustomers.AddEmbeddedControl(label, 0, y);
                    y++;
                }
            }
            if (!Parameters.Instance["UseDoubleClickInCard"])
            {
                // The three lists share this pattern: full-row selection is turned off only when
                // links are embedded.
                lvCustomers.FullRowSelect = false;
            }

            // A single customer needs one row. For example, the list goes from 48 to 24 and the
            // head panel from 160 to 132, so the step panel below moves up.
            if (lotDS.Tables["Customer"].Rows.Count == 1)
            {
                lvCustomers.Height = 24;
                panelHead.Height -= 28;
            }

            y = 0;
            foreach (DataRow posRow in lotDS.Tables["Lot_Pos"].Rows)
            {
                ListViewItem item = new ListViewItem();
                // The whole DataRow is kept, so the position pop-up can pass it to UC_LotPosProp
                // along with the Lot_Pos_Prop table.
                item.Tag = posRow;
                item.Text = posRow["Name_Pos"].ToString();
                // The second column sits under the unit header and holds Prop_Value as text.
                item.SubItems.Add(posRow["Prop_Value"].ToString());
                // Quantity is cast without a null check, so every position row must carry one. For
                // example, 1234.567 shows as 1,234.57 and 0 shows as 0.
                item.SubItems.Add(((decimal)posRow["Quantity"]).ToString("##,##0.##"));
                lvLotPos.Items.Add(item);

                // Position links, unlike customer links, do not check any permission.
                if (!Parameters.Instance["UseDoubleClickInCard"])
                {
                    LinkLabel label = new LinkLabel();
                    label.Text = posRow.IsNull("Name_Pos") ? "" : posRow["Name_Pos"].ToString();
                    label.Click += new System.EventHandler(this.llpos_Click);
                    label.Tag = y;
                    lvLotPos.AddEmbeddedControl(label, 0, y);
                    y++;
                }
            }
            if (!Parameters.Instance["UseDoubleClickInCard"])
            {
                lvLotPos.FullRowSelect = false;
            }
            y = 0;
            // With no term rows, the terms tab is removed rather than left empty.
            if (lotDS.Tables["Lot_Head"].Rows.Count > 0)
            {

                foreach (DataRow headRow in lotDS.Tables["Lot_Head"].Rows)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = headRow["Name"].ToString();

                    // A unit is appended only for rows flagged as Criteria that also have an Enum.
                    // Otherwise the value is followed by a trailing space.
                    string _enum = headRow.IsNull("Enum") || !(bool)headRow["Criteria"] ? string.Empty : headRow["Enum"].ToString();
                    // If Criteria is true and Enum is "days", a value of 10 shows as "10 days".
                    // Criteria is read only when Enum is not null, so it must then be a non-null
                    // bool.
                    item.SubItems.Add(string.Format("{0} {1}", headRow["Attrib_TextValue"], _enum));
                    lvLot_Head.Items.Add(item);

                    if (!Parameters.Instance["UseDoubleClickInCard"])
                    {
                        LinkLabel label = new LinkLabel();
                        label.Text = headRow.IsNull("Name") ? "" : headRow["Name"].ToString();
                        label.Click += new System.EventHandler(this.llhead_Click);
                        label.Tag = y;
                        lvLot_Head.AddEmbeddedControl(label, 0, y);
                        y++;
                    }
                }
            }
            else
            {
                // After removal, index 0 is the positions tab.
                tabControlMain.TabPages.Remove(tabPageLot_Head);
                tabControlMain.SelectedIndex = 0;
            }

            if (_competitionType == 3)
            {
                // Id 0 is the top level, so the first view has no back entry.
                FillListCriteria(0);
            }
            else
            {
                // This removal is independent of the terms tab. Both can go, leaving only the
                // positions tab.
                tabControlMain.TabPages.Remove(tabPageCriteria);
            }
        }

        private void lvLotPos_Resize(object sender, EventArgs e)
        {
            // The sender is always lvLotPos, the only control wired to this handler.
            Control control = sender as Control;
            // The name column takes the rest of the width. For example, a client width of 712
            // gives 712 - 100 - 80 - 1 = 531.
            columnHeaderName.Width = control.ClientSize.Width - columnHeaderEnum.Width - columnHeaderQuantity.Width - 1;
        }

        private void lvLot_Head_Resize(object sender, EventArgs e)
        {
            Control control = sender as Control;
            // For example, a client width of 712 gives 354 per column, the designer width.
            columnHeaderHeadValue.Width = control.ClientSize.Width / 2 - 2;
            columnHeaderHeadName.Width = control.ClientSize.Width / 2 - 2;
        }

        private void lvLot_Head_DoubleClick(object sender, EventArgs e)
        {
            // Nothing opens when the click lands without a selection.
            if (lvLot_Head.SelectedItems.Count == 0) return;

            // The pop-up shows "Name:", a line break, then the value with its unit.
            string proptext = lvLot_Head.SelectedItems[0].SubItems[0].Text + ": \r\n" + lvLot_Head.SelectedItems[0].SubItems[1].Text;
            TextBox textBox = new TextBox();
            textBox.Text = proptext;
            textBox.ReadOnly = true;
            textBox.Multiline = true;
            textBox.Size = new System.Drawing.Size(500, 400);
            // Selecting an empty range at 0 puts the caret at the start, so the text is not shown
            // highlighted when the box gets focus.
            textBox.Select(0, 0);
            // The using block disposes the pop-up once its modal dialog closes.
            using (PopupForm frm = new PopupForm("Требование по лоту", textBox))
            {
                frm.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                frm.bOkText = "Закрыть";
                frm.ShowDialog();
            }

        }

        private void lvLotPos_DoubleClick(object sender, EventArgs e)
        {
            if (lvLotPos.SelectedItems.Count == 0) return;
            
            // The Lot row supplies the pop-up title.
            if (lotDS.Tables["Lot"].Rows.Count == 0) return;
            DataRow lot = lotDS.Tables["Lot"].Rows[0];

            // Each item's Tag was set to its Lot_Pos row in FillForm, so this cast holds for every
            // item.
            DataRow lotpos = (DataRow)lvLotPos.SelectedItems[0].Tag;
            UC_LotPosProp prop = new UC_LotPosProp(lotDS.Tables["Lot_Pos_Prop"], lotpos);
            prop.Dock = DockStyle.Fill;
            using (PopupForm frm = new PopupForm("Свойство позиции лота №" + lot["Lot_Numer"]?.ToString() + " " + lot["Lot_Name"]?.ToString(), prop))
            {
                frm.FormBorderStyle = FormBorderStyle.Sizable;
                // Passing this form as owner keeps the pop-up above the card while it is open.
                frm.ShowDialog(this);
            }

        }


        private void lvCustomers_DoubleClick(object sender, EventArgs e)
        {
            if (lvCustomers.SelectedItems.Count == 0) return;

            // This check also applies to double-clicks, and to link clicks that come through
            // llcust_Click.
            if (!Security.PermissionSet.LocalPermissions["Customer", "View"]) return;

            // The Tag holds the boxed Cust_Id, which must be an int for this unboxing to succeed.
            using (NewCustomerDetailForm form = new NewCustomerDetailForm((int)lvCustomers.SelectedItems[0].Tag))
            {
                // The details open read-only unless Edit permission is held.
                form.ReadOnly = !Security.PermissionSet.LocalPermissions["Customer", "Edit"];
                form.ShowDialog();
            }

        }

        /// <summary>
        /// Lists the criteria whose Parent equals the given id, and 0 lists the top level. Image 1
        /// marks the back entry, 0 a criterion with children, and 2 a leaf.
        /// </summary>
        private void FillListCriteria(int parent)
        {
            // Clearing first means the list never mixes levels. Each call shows the back entry, if
            // any, then the direct children of parent.
            lvLotCriteria.Items.Clear();
            if (parent != 0)
            {
                ListViewItem back = new ListViewItem();
                back.Text = "<Назад>";
                back.ImageIndex = 1;
                // The back entry carries the id of the level being shown. Going back looks up that
                // row and reopens its own Parent.
                back.Tag = parent;
                lvLotCriteria.Items.Add(back);
            }
            // The filter is a DataTable expression built from the int parent, for example
            // "[Parent] = 7".
            DataRow[] criteriaRows = lotDS.Tables["Lot_Criteria"].Select("[Parent] = " + parent) ;

            foreach (DataRow row in criteriaRows)
            {
                // Fields of a deleted row cannot be read for its current version, so such rows are
                // skipped.
                if (row.RowState == DataRowState.Deleted) continue;

                ListViewItem item = new ListViewItem();

                item.Text = row.IsNull("Criteria_Name") ? string.Empty : row["Criteria_Name"].ToString();
                item.SubItems.Add(row.IsNull("Weighting_Factor") ? string.Empty : ((decimal)row["Weighting_Factor"]).ToString("##,##0.##"));

                item.SubItems.Add(row.IsNull("Enum") ? string.Empty : (string)row["Enum"]);

                // Children are found by matching Parent to this row's Lot_Head_Id. A row with id 7
                // and two rows whose Parent is 7 gets image 0 and can be opened.
                DataRow[] subitems = lotDS.Tables["Lot_Criteria"].Select(string.Format("[Parent] = {0}",row["Lot_Head_Id"]));
                item.ImageIndex = (subitems.Length == 0 ) ? 2 : 0;

                // The DataRow kept here lets the double-click handler read Lot_Head_Id to open the
                // next level.
                item.Tag = row;

                lvLotCriteria.Items.Add(item);

            }

            // Selecting the first entry lets Enter act at once, since the key handler works on the
            // selection.
            if (lvLotCriteria.Items.Count > 0) lvLotCriteria.Items[0].Selected = true;

        }

        private void lvLotCriteria_DoubleClick(object sender, EventArgs e)
        {
            // An empty list, which is possible at the top level, ignores the click.
            if (lvLotCriteria.Items.Count == 0) return;

            // The back entry is recognised by being first, selected and carrying the back text. A
            // criterion with that same name in first place would be treated the same way.
            if (lvLotCriteria.Items[0].Selected && lvLotCriteria.Items[0].Text == "<Назад>")
            {
                // For example, while showing the children of 7, the back Tag is 7. Row 7's Parent,
                // say 0, is then reopened as the top level.
                int lot_head_id = (int)lvLotCriteria.Items[0].Tag;
                DataRow[] curRow = lotDS.Tables["Lot_Criteria"].Select("[Lot_Head_Id] = " + lot_head_id);

                // If the row for the back id is not found, the list stays as it is.
                if (curRow.Length > 0)
                {
                    int parent =(int)curRow[0]["Parent"];
                    this.FillListCriteria(parent);
                    return;
                }
            }
            else
            {
                // Every selected entry with children is opened in turn, so with several selected
                // the last one processed is the one shown.
                foreach (ListViewItem item in lvLotCriteria.Items)
                {
                    // Only entries with children drill down, and leaves ignore double-click.
                    if (item.Selected && item.Tag != null && item.ImageIndex == 0)
                    {
                        DataRow row = (DataRow)item.Tag;
                        this.FillListCriteria((int)row["Lot_Head_Id"]);
                    }
                }
            }
        }

        private void lvLotCriteria_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter reuses the double-click handler, which ignores its sender and arguments.
            if (e.KeyChar == '\r')
                lvLotCriteria_DoubleClick(null, null);
        }


        private void llcust_Click(object sender, EventArgs e)
        {
            // The link's Tag is the index of its item; see the counter in FillForm.
            lvCustomers.SelectedItems.Clear();
            // The sender must be one of the LinkLabels built in FillForm, since its Tag is unboxed
            // as an int index.
            lvCustomers.Items[(int)(sender as LinkLabel).Tag].Selected = true;
            lvCustomers_DoubleClick(null, null);
        }

        private void lvCustomers_Resize(object sender, EventArgs e)
        {
            Control control = sender as Control;
            // Three pixels are held back from the client width, so a width of 544 gives a
            // 541-pixel column.
            columnHeaderCustomer.Width = control.ClientSize.Width - 3;
        }

        private void llpos_Click(object sender, EventArgs e)
        {
            lvLotPos.SelectedItems.Clear();
            // Uses the same index scheme as the customer links. The position pop-up also needs a
            // Lot row, or nothing opens.
            lvLotPos.Items[(int)(sender as LinkLabel).Tag].Selected = true;
            lvLotPos_DoubleClick(null, null);
        }

        private void llhead_Click(object sender, EventArgs e)
        {
            lvLot_Head.SelectedItems.Clear();
            // The selected terms item then feeds the text pop-up through its first two columns.
            lvLot_Head.Items[(int)(sender as LinkLabel).Tag].Selected = true;
            lvLot_Head_DoubleClick(null, null);
        }

        private void LotCardForm_Load(object sender, EventArgs e)
        {
            // FillForm runs only here, so the form is filled once per showing and later
            // RefreshData calls do not update the lists.
            FillForm();
        }

        private void lvLotCriteria_Resize(object sender, EventArgs e)
        {
            // This uses the outer Width, and the name column is resized only while the remainder
            // stays positive.
            int w = lvLotCriteria.Width - columnHeaderCriteriaValue.Width - columnHeaderCriteriaEnum.Width;
            if (w > 0)
                columnHeaderCriteriaName.Width = w;
        }
    }
}
