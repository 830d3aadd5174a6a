/*
 * Lets an operator choose, for one branch, which properties and which predefined fields
 * (assortment, quantity, unit price) go on a quotation request, then sends the edits to the
 * server. The constructor loads one DataTable from ServerProxyCommon, and RefreshData keys it by
 * Prop_Id, tags the three predefined grid items and fills both lists. Add and Delete change the
 * table's Properties rows at once. The checkbox grid is copied into the table by FillDataTable
 * only when Save runs. Save sends just the changed rows and replaces the table with the server's
 * reply, so every local edit lives only in propDT until then.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Controls;
using static Velvotra.DataSets.CatalogDS;

#endregion

namespace Velvotra.Client.Operator {

    /// <summary>
    /// Форма свойств котировочных заявок
    /// </summary>
    public class RequestPropertiesForm : Form {

        #region Fields (15)

        /// <summary>
        /// Добавить кнопка
        /// </summary>
        private Button buttonAdd;

        /// <summary>
        /// Удалить кнопка
        /// </summary>
        private Button buttonDelete;

        /// <summary>
        /// Id филиала
        /// </summary>
        private int _comp_id;

        /// <summary>
        /// Список свойств
        /// </summary>
        private System.Data.DataTable propDT;

        /// <summary>
        /// Список свойств
        /// </summary>
        private ListView propertiesListView;

        /// <summary>
        /// Информационная надпись
        /// </summary>
        private Label label1;

        /// <summary>
        /// Панель сообщений
        /// </summary>
        private Panel messagePanel;

        /// <summary>
        /// Панель инструментов
        /// </summary>
        private Panel toolBarPanel;

        /// <summary>
        /// Нижняя панель
        /// </summary>
        private Panel bottomPanel;

        /// <summary>
        /// Отмена кнопка
        /// </summary>
        private Button cancelButton;

        /// <summary>
        /// Вкладки
        /// </summary>
        private TabControl tabControlProperties;

        /// <summary>
        /// Первая вкладка
        /// </summary>
        private TabPage tabPage1;

        /// <summary>
        /// Вторая вкладка
        /// </summary>
        private TabPage tabPage2;

        /// <summary>
        /// список типизированных полей
        /// </summary>
        private GlacialList glacialListTypedFields;

        /// <summary>
        /// Сохранить кнопка
        /// </summary>
        private Button saveButton;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Форма RequestPropertiesForm
        /// </summary>
        /// <param name="Comp_Id"> Id филиала </param>
        public RequestPropertiesForm(int Comp_Id) {
            // InitializeComponent must run first, because RefreshData writes Tag on
            // glacialListTypedFields.Items[0..2], and those items exist only after the designer
            // code adds them.
            InitializeComponent();

            // _comp_id is kept because every row added later carries it in its first column, and
            // Save passes it back to the server.
            _comp_id = Comp_Id;
            // If the server returns null, RefreshData exits early and both lists stay empty.
            propDT = ServerProxyCommon.Instance.GetQuotationQueryRequestProperties(_comp_id);

            RefreshData();
        }

        #endregion Constructors

        #region Methods (7)

        // Private Methods (7)

        /// <summary>
        /// Инициализация компонентов
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RequestPropertiesForm));
            GLColumn ColumnName = new GLColumn();
            GLColumn ColumnShow = new GLColumn();
            GLColumn ColumnEdit = new GLColumn();
            GLItem glacialListItem1 = new GLItem();
            GLSubItem glacialListSubItem19 = new GLSubItem();
            GLSubItem glacialListSubItem20 = new GLSubItem();
            GLSubItem glacialListSubItem21 = new GLSubItem();
            GLItem glacialListItem2 = new GLItem();
            GLSubItem glacialListSubItem22 = new GLSubItem();
            GLSubItem glacialListSubItem23 = new GLSubItem();
            GLSubItem glacialListSubItem24 = new GLSubItem();
            GLItem glacialListItem3 = new GLItem();
            GLSubItem glacialListSubItem25 = new GLSubItem();
            GLSubItem glacialListSubItem26 = new GLSubItem();
            GLSubItem glacialListSubItem27 = new GLSubItem();
            this.propertiesListView = new System.Windows.Forms.ListView();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.messagePanel = new System.Windows.Forms.Panel();
            this.toolBarPanel = new System.Windows.Forms.Panel();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tabControlProperties = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.glacialListTypedFields = new Velvotra.Controls.GlacialList();
            this.messagePanel.SuspendLayout();
            this.toolBarPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.tabControlProperties.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            this.propertiesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertiesListView.Location = new System.Drawing.Point(3, 27);
            this.propertiesListView.MultiSelect = false;
            this.propertiesListView.Name = "propertiesListView";
            this.propertiesListView.Size = new System.Drawing.Size(450, 294);
            this.propertiesListView.TabIndex = 0;
            this.propertiesListView.UseCompatibleStateImageBehavior = false;
            this.propertiesListView.View = System.Windows.Forms.View.List;
            this.buttonAdd.ForeColor = System.Drawing.SystemColors.WindowText;
            this.buttonAdd.Image = ((System.Drawing.Image)(resources.GetObject("buttonAdd.Image")));
            this.buttonAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAdd.Location = new System.Drawing.Point(0, 0);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(80, 24);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "Добавить";
            this.buttonAdd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            this.buttonDelete.ForeColor = System.Drawing.SystemColors.WindowText;
            this.buttonDelete.Image = ((System.Drawing.Image)(resources.GetObject("buttonDelete.Image")));
            this.buttonDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDelete.Location = new System.Drawing.Point(80, 0);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(80, 24);
            this.buttonDelete.TabIndex = 2;
            this.buttonDelete.Text = "Удалить";
            this.buttonDelete.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.saveButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.saveButton.Image = ((System.Drawing.Image)(resources.GetObject("saveButton.Image")));
            this.saveButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.saveButton.Location = new System.Drawing.Point(272, 8);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(88, 24);
            this.saveButton.TabIndex = 4;
            this.saveButton.Text = "Сохранить";
            this.saveButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.saveButton.Click += new System.EventHandler(this.buttonSave_Click);
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(458, 18);
            this.label1.TabIndex = 3;
            this.label1.Text = "Данные свойства заполняются участником при подаче котировочной заявки";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.messagePanel.Controls.Add(this.label1);
            this.messagePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.messagePanel.Location = new System.Drawing.Point(0, 0);
            this.messagePanel.Name = "messagePanel";
            this.messagePanel.Padding = new System.Windows.Forms.Padding(3);
            this.messagePanel.Size = new System.Drawing.Size(464, 24);
            this.messagePanel.TabIndex = 5;
            this.toolBarPanel.Controls.Add(this.buttonDelete);
            this.toolBarPanel.Controls.Add(this.buttonAdd);
            this.toolBarPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBarPanel.Location = new System.Drawing.Point(3, 3);
            this.toolBarPanel.Name = "toolBarPanel";
            this.toolBarPanel.Size = new System.Drawing.Size(450, 24);
            this.toolBarPanel.TabIndex = 6;
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Controls.Add(this.saveButton);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 374);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(464, 40);
            this.bottomPanel.TabIndex = 7;
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(368, 8);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(88, 24);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Отмена";
            this.tabControlProperties.Controls.Add(this.tabPage1);
            this.tabControlProperties.Controls.Add(this.tabPage2);
            this.tabControlProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlProperties.Location = new System.Drawing.Point(0, 24);
            this.tabControlProperties.Name = "tabControlProperties";
            this.tabControlProperties.SelectedIndex = 0;
            this.tabControlProperties.Size = new System.Drawing.Size(464, 350);
            this.tabControlProperties.TabIndex = 8;
            this.tabPage1.Controls.Add(this.propertiesListView);
            this.tabPage1.Controls.Add(this.toolBarPanel);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(456, 324);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Свойства";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.tabPage2.Controls.Add(this.glacialListTypedFields);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(456, 324);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Предопределённые поля";
            this.tabPage2.UseVisualStyleBackColor = true;
            this.glacialListTypedFields.AlternateBackground = System.Drawing.Color.DarkGreen;
            this.glacialListTypedFields.BackColor = System.Drawing.SystemColors.ControlLightLight;
            ColumnName.ImageIndex = -1;
            ColumnName.Name = "ColumnName";
            ColumnName.Tag = null;
            ColumnName.Text = "Наименование";
            ColumnName.Width = 240;
            ColumnShow.CheckBoxAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            ColumnShow.CheckBoxes = true;
            ColumnShow.ImageIndex = -1;
            ColumnShow.Name = "ColumnShow";
            ColumnShow.Tag = null;
            ColumnShow.Text = "Отображать";
            ColumnEdit.CheckBoxAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            ColumnEdit.CheckBoxes = true;
            ColumnEdit.ImageIndex = -1;
            ColumnEdit.Name = "ColumnEdit";
            ColumnEdit.Tag = null;
            ColumnEdit.Text = "Редактировать";
            this.glacialListTypedFields.Columns.AddRange(new Velvotra.Controls.GLColumn[] {
            ColumnName,
            ColumnShow,
            ColumnEdit});
            this.glacialListTypedFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.glacialListTypedFields.GridColor = System.Drawing.Color.LightGray;
            this.glacialListTypedFields.GridLines = ((Velvotra.Controls.GLGridLines)(0));
            this.glacialListTypedFields.GridLineStyle = ((Velvotra.Controls.GLGridLineStyles)(2));
            this.glacialListTypedFields.GridTypes = ((Velvotra.Controls.GLGridTypes)(1));
            this.glacialListTypedFields.HeaderHeight = 22;
            this.glacialListTypedFields.HotTrackingColor = System.Drawing.Color.LightGray;
            this.glacialListTypedFields.HoverTime = 1;
            this.glacialListTypedFields.ImageList = null;
            this.glacialListTypedFields.ItemHeight = 17;
            glacialListItem1.BackColor = System.Drawing.Color.White;
            glacialListItem1.ForeColor = System.Drawing.Color.Black;
            glacialListItem1.RowBorderColor = System.Drawing.Color.Black;
            glacialListItem1.RowBorderSize = 0;
            glacialListSubItem19.BackColor = System.Drawing.Color.Empty;
            glacialListSubItem19.Checked = false;
            glacialListSubItem19.ForceText = false;
            glacialListSubItem19.ForeColor = System.Drawing.Color.Black;
            glacialListSubItem19.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glacialListSubItem19.ImageIndex = -1;
            glacialListSubItem19.Text = "Ассортимент";
            glacialListSubItem20.BackColor = System.Drawing.Color.Empty;
            glacialListSubItem20.Checked = false;
            glacialListSubItem20.ForceText = false;
            glacialListSubItem20.ForeColor = System.Drawing.Color.Black;
            glacialListSubItem20.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glacialListSubItem20.ImageIndex = -1;
            glacialListSubItem20.Text = "";
            glacialListSubItem21.BackColor = System.Drawing.Color.Empty;
            glacialListSubItem21.Checked = false;
            glacialListSubItem21.ForceText = false;
            glacialListSubItem21.ForeColor = System.Drawing.Color.Black;
            glacialListSubItem21.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glacialListSubItem21.ImageIndex = -1;
            glacialListSubItem21.Text = "";
            glacialListItem1.SubItems.AddRange(new Velvotra.Controls.GLSubItem[] {
            glacialListSubItem19,
            glacialListSubItem20,
            glacialListSubItem21});
            glacialListItem1.Text = "Ассортимент";
            glacialListItem2.BackColor = System.Drawing.Color.White;
            glacialListItem2.ForeColor = System.Drawing.Color.Black;
            glacialListItem2.RowBorderColor = System.Drawing.Color.Black;
            glacialListItem2.RowBorderSize = 0;
            glacialListSubItem22.BackColor = System.Drawing.Color.Empty;
            glacialListSubItem22.Checked = false;
            glacialListSubItem22.ForceText = false;
            glacialListSubItem22.ForeColor = System.Drawing.Color.Black;
            glacialListSubItem22.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glacialListSubItem22.ImageIndex = -1;
            glacialListSubItem22.Text = "Количество";
            glacialListSubItem23.BackColor = System.Drawing.Color.Empty;
            glacialListSubItem23.Checked = false;
            glacialListSubItem23.ForceText = false;
            glacialListSubItem23.ForeColor = System.Drawing.Color.Black;
            glacialListSubItem23.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glacialListSubItem23.ImageIndex = -1;
            glacialListSubItem23.Text = "";
            glacialListSubItem24.BackColor = System.Drawing.Color.Empty;
            glacialListSubItem24.Checked = false;
            glacialListSubItem24.ForceText = false;
            glacialListSubItem24.ForeColor = System.Drawing.Color.Black;
            glacialListSubItem24.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glacialListSubItem24.ImageIndex = -1;
            glacialListSubItem24.Text = "";
            glacialListItem2.SubItems.AddRange(new Velvotra.Controls.GLSubItem[] {
            glacialListSubItem22,
            glacialListSubItem23,
            glacialListSubItem24});
            glacialListItem2.Text = "Количество";
            glacialListItem3.BackColor = System.Drawing.Color.White;
            glacialListItem3.ForeColor = System.Drawing.Color.Black;
            glacialListItem3.RowBorderColor = System.Drawing.Color.Black;
            glacialListItem3.RowBorderSize = 0;
            glacialListSubItem25.BackColor = System.Drawing.Color.Empty;
            glacialListSubItem25.Checked = false;
            glacialListSubItem25.ForceText = false;
            glacialListSubItem25.ForeColor = System.Drawing.Color.Black;
            glacialListSubItem25.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glacialListSubItem25.ImageIndex = -1;
            glacialListSubItem25.Text = "Цена";
            glacialListSubItem26.BackColor = System.Drawing.Color.Empty;
            glacialListSubItem26.Checked = false;
            glacialListSubItem26.ForceText = false;
            glacialListSubItem26.ForeColor = System.Drawing.Color.Black;
            glacialListSubItem26.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glacialListSubItem26.ImageIndex = -1;
            glacialListSubItem26.Text = "";
            glacialListSubItem27.BackColor = System.Drawing.Color.Empty;
            glacialListSubItem27.Checked = false;
            glacialListSubItem27.ForceText = false;
            glacialListSubItem27.ForeColor = System.Drawing.Color.Black;
            glacialListSubItem27.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glacialListSubItem27.ImageIndex = -1;
            glacialListSubItem27.Text = "";
            glacialListItem3.SubItems.AddRange(new Velvotra.Controls.GLSubItem[] {
            glacialListSubItem25,
            glacialListSubItem26,
            glacialListSubItem27});
            glacialListItem3.Text = "Цена за единицу";
            this.glacialListTypedFields.Items.AddRange(new Velvotra.Controls.GLItem[] {
            glacialListItem1,
            glacialListItem2,
            glacialListItem3});
            this.glacialListTypedFields.Location = new System.Drawing.Point(3, 3);
            this.glacialListTypedFields.Name = "glacialListTypedFields";
            this.glacialListTypedFields.SelectedTextColor = System.Drawing.Color.White;
            this.glacialListTypedFields.SelectionColor = System.Drawing.Color.DarkBlue;
            this.glacialListTypedFields.Size = new System.Drawing.Size(450, 318);
            this.glacialListTypedFields.SuperFlatHeaderColor = System.Drawing.Color.White;
            this.glacialListTypedFields.TabIndex = 0;
            this.AcceptButton = this.saveButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(464, 414);
            this.Controls.Add(this.tabControlProperties);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.messagePanel);
            this.Name = "RequestPropertiesForm";
            this.Text = "Свойства котировочных заявок";
            this.messagePanel.ResumeLayout(false);
            this.toolBarPanel.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.tabControlProperties.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Обновление данных
        /// </summary>
        private void RefreshData() {
            // Without a table there is nothing to key or show. The handlers below also check
            // that propDT is not null.
            if (propDT == null) {
                return;
            }
            if (propDT.PrimaryKey.Length == 0) {
                // Rows.Find needs a primary key. Property rows (int Prop_Id) and predefined field
                // rows ("Nom_Name", "Quantity", "Price") share this Prop_Id key, so the two kinds
                // of row must never have the same key value.
                propDT.PrimaryKey = new System.Data.DataColumn[] { propDT.Columns["Prop_Id"] };
            }
            // These tags must follow the designer's item order: Assortment, Quantity, Unit price.
            // Each tag is the Prop_Id of that field's row.
            glacialListTypedFields.Items[0].Tag = "Nom_Name";
            glacialListTypedFields.Items[1].Tag = "Quantity";
            glacialListTypedFields.Items[2].Tag = "Price";
            FillPropetriesList();
        }

        /// <summary>
        /// Обработчик события нажатия кнопки buttonAdd для добавления свойств
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonAdd_Click (object sender, EventArgs e) {
            if (propDT == null) {
                return;
            }
            // The editor is opened with true and "QuotationQueryRequest". Its SelectedProperties
            // are read only after an OK result, and the using block disposes the dialog once the
            // rows are copied.
            using (PropertyEditorForm form = new PropertyEditorForm(true, "QuotationQueryRequest")) {
                form.ShowDialog(this);
                if (form.DialogResult == DialogResult.OK) {
                    // Example: if the table already holds a Row entry for Prop_Id 7 and the user
                    // picks 7 and 9, only 9 is added.
                    foreach (PropertiesRow prop in form.SelectedProperties) {
                        // This skips properties that are already in the list, so adding a property
                        // twice never creates a duplicate row.
                        if (propDT.Select(string.Format("Prop_Id = '{0}' AND TypeProp = 'Row'", prop["Prop_Id"])).Length == 0) {
                            // New properties start with Show and Editable set to 1. They are sent
                            // to the server only when Save is pressed.
                            propDT.Rows.Add(new object[] {
                                _comp_id,
                                "Properties",
                                prop["Prop_Id"],
                                "Row",
                                1,
                                1,
                                prop["Prop_Name"]
                            });
                        }
                    }
                    // The list is rebuilt from propDT, so the new rows appear with their Prop_Name
                    // text.
                    FillPropetriesList();
                }
            }
        }

        /// <summary>
        /// Заполнить список свойств
        /// </summary>
        private void FillPropetriesList () {
            // The list is rebuilt from scratch, so repeated calls never duplicate items.
            propertiesListView.Items.Clear();
            // Only rows whose TableName is 'Properties' go into this plain list. Predefined field
            // rows, stored with 'Offer_Pos', are shown in the checkbox grid instead.
            foreach (System.Data.DataRow row in propDT.Select("TableName = 'Properties'")) {
                if (row.RowState == System.Data.DataRowState.Deleted) {
                    continue;
                }
                ListViewItem item = new ListViewItem();
                item.Text = row["Prop_Name"].ToString();
                // The Tag keeps the Prop_Id value so that buttonDelete_Click can find the same row
                // again through Rows.Find.
                item.Tag = row["Prop_Id"];
                propertiesListView.Items.Add(item);
            }
            // составные типизированные поля
            foreach (GLItem item in glacialListTypedFields.Items) {
                // A predefined field with no row keeps its current checkboxes.
                System.Data.DataRow row = propDT.Rows.Find(item.Tag);
                if (row == null) {
                    continue;
                }
                // A null Show or Editable value is shown as unchecked.
                item.SubItems[1].Checked = !row.IsNull("Show") && ((bool)row["Show"]);
                item.SubItems[2].Checked = !row.IsNull("Editable") && ((bool)row["Editable"]);
            }
        }

        /// <summary>
        /// Обработчик события нажатия кнопки buttonDelete для удаления свойств
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonDelete_Click (object sender, EventArgs e) {
            // Nothing happens when no item is selected. This also covers a null propDT, because
            // then the list is never filled.
            if (propertiesListView.SelectedItems.Count == 0) {
                return;
            }
            ListViewItem item = propertiesListView.SelectedItems[0];
            // The Tag holds Prop_Id. int.Parse assumes property ids are integers, which matches
            // the key type Find expects here.
            int id = int.Parse(item.Tag.ToString());
            // Find uses the Prop_Id primary key set in RefreshData. A null result means the row is
            // no longer current in the table, and the click is ignored.
            System.Data.DataRow row = propDT.Rows.Find(id);
            if (row == null) {
                return;
            }
            // Delete only marks the row so that GetChanges sends the removal. A row added in this
            // session and not yet saved is removed outright.
            row.Delete();
            // Only the clicked item leaves the list. The server sees the deletion only after Save,
            // so closing with Cancel leaves the server unchanged.
            propertiesListView.Items.Remove(item);
        }

        /// <summary>
        /// Обработчик события нажатия кнопки buttonSave для сохранения списка
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSave_Click (object sender, EventArgs e) {
            // saveButton has DialogResult OK, so on a modal form the form closes after this
            // handler returns, whether or not anything was sent.
            if (propDT == null) {
                return;
            }
            // FillDataTable must run before GetChanges so that checkbox edits in the predefined
            // grid count as changes.
            FillDataTable();
            // GetChanges returns null when nothing was edited, and then no server call is made.
            System.Data.DataTable changes = propDT.GetChanges();
            if (changes != null) {
                // The server's reply replaces the local table. RefreshData must run again to
                // restore the primary key and the item tags.
                propDT = ServerProxyCommon.Instance.SetQuotationQueryRequestProperties(_comp_id, changes);
                // If the server returns null, RefreshData returns at once and the check below
                // skips the refill, so the lists keep what they showed before.
                RefreshData();
                if (propDT != null) {
                    FillPropetriesList();
                }
            }
        }

        /// <summary>
        /// Заполнить Таблицу данных
        /// </summary>
        private void FillDataTable () {
            // Each of the three items maps to a row through its Tag. If Show is checked and there
            // is no row, a Column row is added. If Show is unchecked and there is a row, the row
            // is deleted. If Show is checked and there is a row, only flags that differ are
            // written. Example: Quantity has a row with Show true and Editable false, and the grid
            // has both boxes checked; only Editable is written.
            foreach (GLItem item in glacialListTypedFields.Items) {
                System.Data.DataRow row = propDT.Rows.Find(item.Tag);
                // A predefined field is stored only while Show is checked. Unchecking Show deletes
                // its row and drops its Editable flag too.
                if (row != null && !item.SubItems[1].Checked) {
                    row.Delete();
                }
                // The row is built in the same column order as in buttonAdd_Click: branch, table
                // name, Prop_Id, type, Show, Editable, name.
                if (row == null && item.SubItems[1].Checked) {
                    propDT.Rows.Add(new object[] {
                        _comp_id,
                        "Offer_Pos",
                        item.Tag,
                        "Column",
                        item.SubItems[1].Checked,
                        item.SubItems[2].Checked,
                        string.Empty
                    });
                    // A new row already carries both checkbox values, so the update step below is
                    // skipped.
                    continue;
                }
                // This covers a row that was just deleted and a field that stays hidden.
                if (row == null || !item.SubItems[1].Checked) {
                    continue;
                }
                // Null flags read as false, as in FillPropetriesList. So a null Show under a
                // checked box counts as a difference and is written as true.
                bool show = !row.IsNull("Show") && ((bool)row["Show"]);
                bool edit = !row.IsNull("Editable") && ((bool)row["Editable"]);
                // Write only on a real change. Rewriting the same value marks the row Modified, so
                // it would be sent to the server by GetChanges.
                if (show != item.SubItems[1].Checked) {
                    row["Show"] = item.SubItems[1].Checked;
                }
                if (edit != item.SubItems[2].Checked) {
                    row["Editable"] = item.SubItems[2].Checked;
                }
            }
        }

        #endregion Methods
    }
}
