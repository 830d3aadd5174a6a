/*
 * Shows one lot position as a header with its name and quantity, above a two-column list of its
 * properties. The data can come from two places. One constructor takes a typed Lot_PosRow and
 * reads the properties from its child rows. The other takes a plain property table plus a position
 * row and filters the table by Lot_Pos_Id. Clicking the quantity link once adds a month-by-month
 * breakdown under it. Double-clicking a property opens it in a read-only text window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Интерфейс внутри Нитки для отображения свойств позиции
    /// </summary>
    public class UC_LotPosProp : System.Windows.Forms.UserControl
    {
        private Panel panel1;
        private Panel panel2;
        private Label label1;
        private Label label2;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private LinkLabel llabLotPosQ;
        private LinkLabel llabLotPosName;

        /// <summary>
        /// Either the typed Lot_PosRow or a plain DataRow. The quantity link handler reads
        /// Quantity1 to Quantity12 from it by column name, so any row passed in needs those columns
        /// for that click to work.
        /// </summary>
        private System.Data.DataRow lotPosRow;
        /// <summary>
        /// Used only by the table-based constructor; it is null when the typed constructor is used.
        /// </summary>
        private System.Data.DataTable posProp;
        private ListView lvProp;
        private ToolTip toolTip1;
        private IContainer components;

        /// <summary>
        /// Интерфейс внутри Нитки для отображения свойств Объема
        /// </summary>
        /// <param name="lotPosRow"></param>
        public UC_LotPosProp(DataSets.CompetitionsDS.Lot_PosRow lotPosRow)
        {
            this.lotPosRow = lotPosRow;
            InitializeComponent();
            this.llabLotPosName.Text = lotPosRow.Node_Name;
            // The "#" placeholders print nothing for zero, so a zero quantity shows as an empty
            // link. For example, 1234.5 shows as 1,234.5 under an en-US culture.
            this.llabLotPosQ.Text = lotPosRow.Quantity.ToString("#,#.######");
            this.FillLVProp();
        }

        /// <summary>
        /// Интерфейс внутри Нитки для отображения свойств объема
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="pos"></param>
        public UC_LotPosProp(System.Data.DataTable prop, System.Data.DataRow pos)
        {
            InitializeComponent();
            this.lotPosRow = pos;
            this.posProp = prop;
            this.llabLotPosName.Text = pos.IsNull("Name_Pos") ? "" : pos["Name_Pos"].ToString();
            // This pattern keeps a leading "0", so zero shows as 0. A DBNull quantity gives an
            // empty link instead of a failed cast.
            this.llabLotPosQ.Text = pos.IsNull("Quantity") ? "" : ((decimal)pos["Quantity"]).ToString("##,##0.######");
            this.FillLVPropByTable();
        }

        /// <summary>
        /// Очищает используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Требуется для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.llabLotPosQ = new System.Windows.Forms.LinkLabel();
            this.llabLotPosName = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lvProp = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.llabLotPosQ);
            this.panel1.Controls.Add(this.llabLotPosName);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(504, 48);
            this.panel1.TabIndex = 0;
            // 
            // llabLotPosQ
            // 
            this.llabLotPosQ.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.llabLotPosQ.Location = new System.Drawing.Point(104, 24);
            this.llabLotPosQ.Name = "llabLotPosQ";
            this.llabLotPosQ.Size = new System.Drawing.Size(392, 16);
            this.llabLotPosQ.TabIndex = 4;
            this.llabLotPosQ.TabStop = true;
            this.llabLotPosQ.Text = "llabLotPosQ";
            this.llabLotPosQ.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llabLotPosQ_LinkClicked);
            // 
            // llabLotPosName
            // 
            this.llabLotPosName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.llabLotPosName.Location = new System.Drawing.Point(104, 8);
            this.llabLotPosName.Name = "llabLotPosName";
            this.llabLotPosName.Size = new System.Drawing.Size(392, 16);
            this.llabLotPosName.TabIndex = 3;
            this.llabLotPosName.TabStop = true;
            this.llabLotPosName.Text = "llabLotPosName";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 16);
            this.label2.TabIndex = 1;
            this.label2.Text = "Количество:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Наименование:";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lvProp);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 48);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(504, 192);
            this.panel2.TabIndex = 1;
            // 
            // lvProp
            // 
            this.lvProp.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvProp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvProp.FullRowSelect = true;
            this.lvProp.GridLines = true;
            this.lvProp.Location = new System.Drawing.Point(0, 0);
            this.lvProp.Name = "lvProp";
            this.lvProp.Size = new System.Drawing.Size(504, 192);
            this.lvProp.TabIndex = 2;
            this.toolTip1.SetToolTip(this.lvProp, "Двойной клик откроет окно просмотра");
            this.lvProp.View = System.Windows.Forms.View.Details;
            this.lvProp.Resize += new System.EventHandler(this.listView1_Resize);
            this.lvProp.DoubleClick += new System.EventHandler(this.lvProp_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Характеристика";
            this.columnHeader1.Width = 250;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Значение";
            this.columnHeader2.Width = 250;
            // 
            // UC_LotPosProp
            // 
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "UC_LotPosProp";
            this.Size = new System.Drawing.Size(504, 240);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Walks the child rows of lotPosRow through the Lot_Pos_To_Lot_Pos_Prop relation. The
        /// property name comes from each child's parent PropertiesRow.
        /// </summary>
        private void FillLVProp()
        {
            // BeginUpdate and EndUpdate stop the list from redrawing after each added item.
            this.lvProp.BeginUpdate();
            this.lvProp.Items.Clear();
            foreach (System.Data.DataRow row in this.lotPosRow.GetChildRows("Lot_Pos_To_Lot_Pos_Prop"))
            {
                DataSets.CompetitionsDS.Lot_Pos_PropRow lotPosPropRow = (DataSets.CompetitionsDS.Lot_Pos_PropRow)row;
                ListViewItem lvi = this.lvProp.Items.Add(lotPosPropRow.PropertiesRow.Prop_Name == null ? "" : lotPosPropRow.PropertiesRow.Prop_Name);
                lvi.SubItems.Add(lotPosPropRow.Prop_Value);
                // Keeps the source property row on the item so other code can reach it from the
                // selection.
                lvi.Tag = lotPosPropRow;
            }
            this.lvProp.EndUpdate();
        }

        private void FillLVPropByTable()
        {
            this.lvProp.Items.Clear();
            // The filter is built as text from the position's Lot_Pos_Id, so the id has to render
            // as a valid DataTable expression literal. The items built here carry no Tag.
            foreach (System.Data.DataRow row in this.posProp.Select("Lot_Pos_Id = " + this.lotPosRow["Lot_Pos_Id"].ToString()))
            {
                ListViewItem lvi = new ListViewItem();
                lvi.Text = row.IsNull("Prop_Name") ? "" : row["Prop_Name"].ToString();
                lvi.SubItems.Add(row.IsNull("Prop_Value") ? "" : row["Prop_Value"].ToString());
                this.lvProp.Items.Add(lvi);
            }
        }

        private void listView1_Resize(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;
            // Splits the client width evenly between the two columns, leaving 2 pixels each. For
            // example, a client width of 504 gives 250 per column, the same as the designer
            // widths.
            this.columnHeader1.Width = ctrl.ClientSize.Width / 2 - 2;
            this.columnHeader2.Width = ctrl.ClientSize.Width / 2 - 2;
        }

        private void llabLotPosQ_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // panel1.Tag marks that the breakdown has already been added. The first click builds
            // it and sets the Tag, so later clicks change nothing.
            if (this.panel1.Tag == null)
            {
                Label lbl1 = new Label();
                // Each month label copies the quantity link's size and sits directly below the one
                // before it. This makes a column of twelve under the quantity.
                lbl1.Size = this.llabLotPosQ.Size;
                lbl1.Location = new Point(this.llabLotPosQ.Left, this.llabLotPosQ.Bottom);
                lbl1.Text = "Январь  - " + this.lotPosRow["Quantity1"].ToString();

                Label lbl2 = new Label();
                lbl2.Size = lbl1.Size;
                lbl2.Location = new Point(lbl1.Left, lbl1.Bottom);
                lbl2.Text = "Февраль - " + this.lotPosRow["Quantity2"].ToString();

                Label lbl3 = new Label();
                lbl3.Size = lbl2.Size;
                lbl3.Location = new Point(lbl2.Left, lbl2.Bottom);
                lbl3.Text = "Март    - " + this.lotPosRow["Quantity3"].ToString();

                Label lbl4 = new Label();
                lbl4.Size = lbl3.Size;
                lbl4.Location = new Point(lbl3.Left, lbl3.Bottom);
                lbl4.Text = "Апрель  - " + this.lotPosRow["Quantity4"].ToString();

                Label lbl5 = new Label();
                lbl5.Size = lbl4.Size;
                lbl5.Location = new Point(lbl4.Left, lbl4.Bottom);
                lbl5.Text = "Май     - " + this.lotPosRow["Quantity5"].ToString();

                Label lbl6 = new Label();
                lbl6.Size = lbl5.Size;
                lbl6.Location = new Point(lbl5.Left, lbl5.Bottom);
                lbl6.Text = "Июнь    - " + this.lotPosRow["Quantity6"].ToString();

                Label lbl7 = new Label();
                lbl7.Size = lbl6.Size;
                lbl7.Location = new Point(lbl6.Left, lbl6.Bottom);
                lbl7.Text = "Июль    - " + this.lotPosRow["Quantity7"].ToString();

                Label lbl8 = new Label();
                lbl8.Size = lbl7.Size;
                lbl8.Location = new Point(lbl7.Left, lbl7.Bottom);
                lbl8.Text = "Август  - " + this.lotPosRow["Quantity8"].ToString();

                Label lbl9 = new Label();
                lbl9.Size = lbl8.Size;
                lbl9.Location = new Point(lbl8.Left, lbl8.Bottom);
                lbl9.Text = "Сентябрь- " + this.lotPosRow["Quantity9"].ToString();

                Label lbl10 = new Label();
                lbl10.Size = lbl9.Size;
                lbl10.Location = new Point(lbl9.Left, lbl9.Bottom);
                lbl10.Text = "Октябрь - " + this.lotPosRow["Quantity10"].ToString();

                Label lbl11 = new Label();
                lbl11.Size = lbl10.Size;
                lbl11.Location = new Point(lbl10.Left, lbl10.Bottom);
                lbl11.Text = "Ноябрь  - " + this.lotPosRow["Quantity11"].ToString();

                Label lbl12 = new Label();
                lbl12.Size = lbl11.Size;
                lbl12.Location = new Point(lbl11.Left, lbl11.Bottom);
                lbl12.Text = "Декабрь - " + this.lotPosRow["Quantity12"].ToString();

                // FindForm must return a form, or this line throws. The form, the control and
                // panel1 all grow by twelve label heights. With the designer's 16-pixel height,
                // that is 192 pixels, enough for the new labels to show inside the header panel.
                FindForm().Height += 12 * lbl1.Height; ;
                Height += 12 * lbl1.Height; ;
                this.panel1.Height += 12 * lbl1.Height;
                this.panel1.Controls.AddRange(new Control[] { lbl1, lbl2, lbl3, lbl4, lbl5, lbl6, lbl7, lbl8, lbl9, lbl10, lbl11, lbl12 });
                this.panel1.Tag = "";
            }
        }


        /// <summary>
        /// Does nothing when no item is selected. Otherwise the first selected item's name and
        /// value, on separate lines, go into a modal text window, which the using block disposes
        /// when it closes.
        /// </summary>
        private void lvProp_DoubleClick(object sender, EventArgs e)
        {
            if (this.lvProp.SelectedItems.Count == 0) return;
            string txt = this.lvProp.SelectedItems[0].SubItems[0].Text + ": \r\n" + this.lvProp.SelectedItems[0].SubItems[1].Text;
            using (TextForm tf = new TextForm())
            {
                tf.ReadOnly = true;
                tf.TextValue = txt;
                tf.ReadOnly = true;
                tf.FormCaption = "Просмотр свойства";
                tf.ShowDialog(this);
            }
        }
    }
}
