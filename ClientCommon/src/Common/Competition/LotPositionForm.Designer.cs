namespace Velvotra.Common.Competition
{
    partial class LotPositionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.customerPanel = new System.Windows.Forms.Panel();
            this.customerLabel = new System.Windows.Forms.Label();
            this.changeCustomerButton = new System.Windows.Forms.Button();
            this.groupPanel = new System.Windows.Forms.Panel();
            this.groupNameRichTextBox = new System.Windows.Forms.RichTextBox();
            this.browseCatalogButton = new System.Windows.Forms.Button();
            this.mainInformationPanel = new System.Windows.Forms.Panel();
            this.sumLabel = new System.Windows.Forms.Label();
            this.priceLabel = new System.Windows.Forms.Label();
            this.measureUnitsLabel = new System.Windows.Forms.Label();
            this.sumTextBox = new System.Windows.Forms.TextBox();
            this.priceTextBox = new System.Windows.Forms.TextBox();
            this.quantityTextBox = new System.Windows.Forms.TextBox();
            this.measureUnitsComboBox = new System.Windows.Forms.ComboBox();
            this.quantityLabel = new System.Windows.Forms.Label();
            this.posNameLabel = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.savePositionButton = new System.Windows.Forms.Button();
            this.propertiesTabControl = new System.Windows.Forms.TabControl();
            this.characteristicsTabPage = new System.Windows.Forms.TabPage();
            this.characteristicsPanel = new System.Windows.Forms.Panel();
            this.editCharsButton = new System.Windows.Forms.Button();
            this.characteristicsTextBox = new System.Windows.Forms.TextBox();
            this.additionalPropertiesTabPage = new System.Windows.Forms.TabPage();
            this.editAddtionalPropButton = new System.Windows.Forms.Button();
            this.positionPropertiesGrid = new System.Windows.Forms.DataGridView();
            this.positionPropertyNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.positionPropertyValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.browseOKBEDButton = new System.Windows.Forms.Button();
            this.OKBEDrichTextBox = new System.Windows.Forms.RichTextBox();
            this.customerPanel.SuspendLayout();
            this.groupPanel.SuspendLayout();
            this.mainInformationPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.propertiesTabControl.SuspendLayout();
            this.characteristicsTabPage.SuspendLayout();
            this.characteristicsPanel.SuspendLayout();
            this.additionalPropertiesTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.positionPropertiesGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // customerPanel
            // 
            this.customerPanel.Controls.Add(this.customerLabel);
            this.customerPanel.Controls.Add(this.changeCustomerButton);
            this.customerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.customerPanel.Location = new System.Drawing.Point(0, 0);
            this.customerPanel.Name = "customerPanel";
            this.customerPanel.Size = new System.Drawing.Size(571, 40);
            this.customerPanel.TabIndex = 0;
            // 
            // customerLabel
            // 
            this.customerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customerLabel.Location = new System.Drawing.Point(89, 0);
            this.customerLabel.Name = "customerLabel";
            this.customerLabel.Size = new System.Drawing.Size(482, 40);
            this.customerLabel.TabIndex = 1;
            this.customerLabel.Text = "Заказчик не выбран";
            // 
            // changeCustomerButton
            // 
            this.changeCustomerButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.changeCustomerButton.Location = new System.Drawing.Point(0, 0);
            this.changeCustomerButton.Name = "changeCustomerButton";
            this.changeCustomerButton.Size = new System.Drawing.Size(89, 40);
            this.changeCustomerButton.TabIndex = 0;
            this.changeCustomerButton.Text = "Выбрать заказчика";
            this.changeCustomerButton.UseVisualStyleBackColor = true;
            this.changeCustomerButton.Click += new System.EventHandler(this.changeCustomerButton_Click);
            // 
            // groupPanel
            // 
            this.groupPanel.Controls.Add(this.OKBEDrichTextBox);
            this.groupPanel.Controls.Add(this.browseOKBEDButton);
            this.groupPanel.Controls.Add(this.groupNameRichTextBox);
            this.groupPanel.Controls.Add(this.browseCatalogButton);
            this.groupPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupPanel.Location = new System.Drawing.Point(0, 40);
            this.groupPanel.Name = "groupPanel";
            this.groupPanel.Size = new System.Drawing.Size(571, 81);
            this.groupPanel.TabIndex = 1;
            // 
            // groupNameRichTextBox
            // 
            this.groupNameRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.groupNameRichTextBox.Location = new System.Drawing.Point(95, 0);
            this.groupNameRichTextBox.MaxLength = 0;
            this.groupNameRichTextBox.Name = "groupNameRichTextBox";
            this.groupNameRichTextBox.ReadOnly = true;
            this.groupNameRichTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.groupNameRichTextBox.Size = new System.Drawing.Size(476, 40);
            this.groupNameRichTextBox.TabIndex = 4;
            this.groupNameRichTextBox.Text = "Группа не выбрана";
            // 
            // browseCatalogButton
            // 
            this.browseCatalogButton.Location = new System.Drawing.Point(0, 0);
            this.browseCatalogButton.Name = "browseCatalogButton";
            this.browseCatalogButton.Size = new System.Drawing.Size(89, 40);
            this.browseCatalogButton.TabIndex = 6;
            this.browseCatalogButton.Text = "Выбрать группу...";
            this.browseCatalogButton.UseVisualStyleBackColor = true;
            this.browseCatalogButton.Click += new System.EventHandler(this.browseCatalogButton_Click);
            // 
            // mainInformationPanel
            // 
            this.mainInformationPanel.Controls.Add(this.sumLabel);
            this.mainInformationPanel.Controls.Add(this.priceLabel);
            this.mainInformationPanel.Controls.Add(this.measureUnitsLabel);
            this.mainInformationPanel.Controls.Add(this.sumTextBox);
            this.mainInformationPanel.Controls.Add(this.priceTextBox);
            this.mainInformationPanel.Controls.Add(this.quantityTextBox);
            this.mainInformationPanel.Controls.Add(this.measureUnitsComboBox);
            this.mainInformationPanel.Controls.Add(this.quantityLabel);
            this.mainInformationPanel.Controls.Add(this.posNameLabel);
            this.mainInformationPanel.Controls.Add(this.nameTextBox);
            this.mainInformationPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mainInformationPanel.Location = new System.Drawing.Point(0, 121);
            this.mainInformationPanel.Name = "mainInformationPanel";
            this.mainInformationPanel.Size = new System.Drawing.Size(571, 168);
            this.mainInformationPanel.TabIndex = 2;
            // 
            // sumLabel
            // 
            this.sumLabel.AutoSize = true;
            this.sumLabel.Location = new System.Drawing.Point(3, 140);
            this.sumLabel.Name = "sumLabel";
            this.sumLabel.Size = new System.Drawing.Size(86, 13);
            this.sumLabel.TabIndex = 17;
            this.sumLabel.Text = "Сумма позиции";
            // 
            // priceLabel
            // 
            this.priceLabel.AutoSize = true;
            this.priceLabel.Location = new System.Drawing.Point(3, 114);
            this.priceLabel.Name = "priceLabel";
            this.priceLabel.Size = new System.Drawing.Size(92, 13);
            this.priceLabel.TabIndex = 16;
            this.priceLabel.Text = "Цена за единицу";
            // 
            // measureUnitsLabel
            // 
            this.measureUnitsLabel.AutoSize = true;
            this.measureUnitsLabel.Location = new System.Drawing.Point(3, 87);
            this.measureUnitsLabel.Name = "measureUnitsLabel";
            this.measureUnitsLabel.Size = new System.Drawing.Size(109, 13);
            this.measureUnitsLabel.TabIndex = 14;
            this.measureUnitsLabel.Text = "Единица измерения";
            // 
            // sumTextBox
            // 
            this.sumTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sumTextBox.Location = new System.Drawing.Point(118, 137);
            this.sumTextBox.Name = "sumTextBox";
            this.sumTextBox.Size = new System.Drawing.Size(450, 20);
            this.sumTextBox.TabIndex = 15;
            this.sumTextBox.Enter += new System.EventHandler(this.sumTextBox_Enter);
            this.sumTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericKeyPress);
            this.sumTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.sumTextBox_KeyUp);
            this.sumTextBox.Leave += new System.EventHandler(this.sumTextBox_Leave);
            // 
            // priceTextBox
            // 
            this.priceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.priceTextBox.Location = new System.Drawing.Point(118, 111);
            this.priceTextBox.Name = "priceTextBox";
            this.priceTextBox.Size = new System.Drawing.Size(450, 20);
            this.priceTextBox.TabIndex = 13;
            this.priceTextBox.Enter += new System.EventHandler(this.priceTextBox_Enter);
            this.priceTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericKeyPress);
            this.priceTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.priceTextBox_KeyUp);
            this.priceTextBox.Leave += new System.EventHandler(this.priceTextBox_Leave);
            // 
            // quantityTextBox
            // 
            this.quantityTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.quantityTextBox.Location = new System.Drawing.Point(118, 58);
            this.quantityTextBox.Name = "quantityTextBox";
            this.quantityTextBox.Size = new System.Drawing.Size(450, 20);
            this.quantityTextBox.TabIndex = 10;
            this.quantityTextBox.Enter += new System.EventHandler(this.quantityTextBox_Enter);
            this.quantityTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericKeyPress);
            this.quantityTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.quantityTextBox_KeyUp);
            this.quantityTextBox.Leave += new System.EventHandler(this.quantityTextBox_Leave);
            // 
            // measureUnitsComboBox
            // 
            this.measureUnitsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.measureUnitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.measureUnitsComboBox.Location = new System.Drawing.Point(118, 84);
            this.measureUnitsComboBox.Name = "measureUnitsComboBox";
            this.measureUnitsComboBox.Size = new System.Drawing.Size(450, 21);
            this.measureUnitsComboBox.Sorted = true;
            this.measureUnitsComboBox.TabIndex = 12;
            // 
            // quantityLabel
            // 
            this.quantityLabel.AutoSize = true;
            this.quantityLabel.Location = new System.Drawing.Point(3, 61);
            this.quantityLabel.Name = "quantityLabel";
            this.quantityLabel.Size = new System.Drawing.Size(66, 13);
            this.quantityLabel.TabIndex = 11;
            this.quantityLabel.Text = "Количество";
            // 
            // posNameLabel
            // 
            this.posNameLabel.Location = new System.Drawing.Point(3, 3);
            this.posNameLabel.Name = "posNameLabel";
            this.posNameLabel.Size = new System.Drawing.Size(109, 49);
            this.posNameLabel.TabIndex = 8;
            this.posNameLabel.Text = "Наименование позиции";
            // 
            // nameTextBox
            // 
            this.nameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nameTextBox.Location = new System.Drawing.Point(118, 0);
            this.nameTextBox.MaxLength = 8000;
            this.nameTextBox.Multiline = true;
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(450, 52);
            this.nameTextBox.TabIndex = 9;
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Controls.Add(this.savePositionButton);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 567);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(571, 34);
            this.bottomPanel.TabIndex = 3;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(496, 8);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Закрыть";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // savePositionButton
            // 
            this.savePositionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.savePositionButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.savePositionButton.Location = new System.Drawing.Point(403, 8);
            this.savePositionButton.Name = "savePositionButton";
            this.savePositionButton.Size = new System.Drawing.Size(87, 23);
            this.savePositionButton.TabIndex = 3;
            this.savePositionButton.Text = "Сохранить";
            this.savePositionButton.UseVisualStyleBackColor = true;
            this.savePositionButton.Click += new System.EventHandler(this.savePositionButton_Click);
            // 
            // propertiesTabControl
            // 
            this.propertiesTabControl.Controls.Add(this.characteristicsTabPage);
            this.propertiesTabControl.Controls.Add(this.additionalPropertiesTabPage);
            this.propertiesTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertiesTabControl.Location = new System.Drawing.Point(0, 289);
            this.propertiesTabControl.Name = "propertiesTabControl";
            this.propertiesTabControl.SelectedIndex = 0;
            this.propertiesTabControl.Size = new System.Drawing.Size(571, 278);
            this.propertiesTabControl.TabIndex = 4;
            // 
            // characteristicsTabPage
            // 
            this.characteristicsTabPage.Controls.Add(this.characteristicsPanel);
            this.characteristicsTabPage.Location = new System.Drawing.Point(4, 22);
            this.characteristicsTabPage.Name = "characteristicsTabPage";
            this.characteristicsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.characteristicsTabPage.Size = new System.Drawing.Size(563, 252);
            this.characteristicsTabPage.TabIndex = 0;
            this.characteristicsTabPage.Text = "Требования";
            this.characteristicsTabPage.UseVisualStyleBackColor = true;
            // 
            // characteristicsPanel
            // 
            this.characteristicsPanel.BackColor = System.Drawing.Color.Transparent;
            this.characteristicsPanel.Controls.Add(this.editCharsButton);
            this.characteristicsPanel.Controls.Add(this.characteristicsTextBox);
            this.characteristicsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.characteristicsPanel.Location = new System.Drawing.Point(3, 3);
            this.characteristicsPanel.Name = "characteristicsPanel";
            this.characteristicsPanel.Size = new System.Drawing.Size(557, 246);
            this.characteristicsPanel.TabIndex = 7;
            // 
            // editCharsButton
            // 
            this.editCharsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.editCharsButton.Location = new System.Drawing.Point(423, 218);
            this.editCharsButton.Name = "editCharsButton";
            this.editCharsButton.Size = new System.Drawing.Size(131, 23);
            this.editCharsButton.TabIndex = 5;
            this.editCharsButton.Text = "Редактировать в окне";
            this.editCharsButton.UseVisualStyleBackColor = true;
            this.editCharsButton.Click += new System.EventHandler(this.editCharsButton_Click);
            // 
            // characteristicsTextBox
            // 
            this.characteristicsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.characteristicsTextBox.Location = new System.Drawing.Point(0, 0);
            this.characteristicsTextBox.MaxLength = 0;
            this.characteristicsTextBox.Multiline = true;
            this.characteristicsTextBox.Name = "characteristicsTextBox";
            this.characteristicsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.characteristicsTextBox.Size = new System.Drawing.Size(557, 214);
            this.characteristicsTextBox.TabIndex = 4;
            // 
            // additionalPropertiesTabPage
            // 
            this.additionalPropertiesTabPage.Controls.Add(this.editAddtionalPropButton);
            this.additionalPropertiesTabPage.Controls.Add(this.positionPropertiesGrid);
            this.additionalPropertiesTabPage.Location = new System.Drawing.Point(4, 22);
            this.additionalPropertiesTabPage.Name = "additionalPropertiesTabPage";
            this.additionalPropertiesTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.additionalPropertiesTabPage.Size = new System.Drawing.Size(563, 293);
            this.additionalPropertiesTabPage.TabIndex = 1;
            this.additionalPropertiesTabPage.Text = "Дополнительные свойства";
            this.additionalPropertiesTabPage.UseVisualStyleBackColor = true;
            // 
            // editAddtionalPropButton
            // 
            this.editAddtionalPropButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.editAddtionalPropButton.Enabled = false;
            this.editAddtionalPropButton.Location = new System.Drawing.Point(426, 264);
            this.editAddtionalPropButton.Name = "editAddtionalPropButton";
            this.editAddtionalPropButton.Size = new System.Drawing.Size(131, 23);
            this.editAddtionalPropButton.TabIndex = 9;
            this.editAddtionalPropButton.Text = "Редактировать в окне";
            this.editAddtionalPropButton.UseVisualStyleBackColor = true;
            this.editAddtionalPropButton.Click += new System.EventHandler(this.editAddtionalPropButton_Click);
            // 
            // positionPropertiesGrid
            // 
            this.positionPropertiesGrid.AllowUserToAddRows = false;
            this.positionPropertiesGrid.AllowUserToDeleteRows = false;
            this.positionPropertiesGrid.AllowUserToOrderColumns = true;
            this.positionPropertiesGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.positionPropertiesGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.positionPropertiesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.positionPropertiesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.positionPropertyNameColumn,
            this.positionPropertyValueColumn});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.positionPropertiesGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.positionPropertiesGrid.Location = new System.Drawing.Point(-1, 0);
            this.positionPropertiesGrid.Name = "positionPropertiesGrid";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.positionPropertiesGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.positionPropertiesGrid.Size = new System.Drawing.Size(564, 258);
            this.positionPropertiesGrid.TabIndex = 8;
            this.positionPropertiesGrid.CurrentCellChanged += new System.EventHandler(this.positionPropertiesGrid_CurrentCellChanged);
            this.positionPropertiesGrid.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.positionPropertiesGrid_DataBindingComplete);
            // 
            // positionPropertyNameColumn
            // 
            this.positionPropertyNameColumn.DataPropertyName = "Name";
            this.positionPropertyNameColumn.HeaderText = "Свойство";
            this.positionPropertyNameColumn.Name = "positionPropertyNameColumn";
            this.positionPropertyNameColumn.ReadOnly = true;
            this.positionPropertyNameColumn.Width = 200;
            // 
            // positionPropertyValueColumn
            // 
            this.positionPropertyValueColumn.DataPropertyName = "Value";
            this.positionPropertyValueColumn.HeaderText = "Значение";
            this.positionPropertyValueColumn.Name = "positionPropertyValueColumn";
            this.positionPropertyValueColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.positionPropertyValueColumn.Width = 150;
            // 
            // browseOKBEDButton
            // 
            this.browseOKBEDButton.Location = new System.Drawing.Point(0, 41);
            this.browseOKBEDButton.Name = "browseOKBEDButton";
            this.browseOKBEDButton.Size = new System.Drawing.Size(89, 40);
            this.browseOKBEDButton.TabIndex = 7;
            this.browseOKBEDButton.Text = "Выбрать код по ОКВЭД";
            this.browseOKBEDButton.UseVisualStyleBackColor = true;
            this.browseOKBEDButton.Click += new System.EventHandler(this.browseOKBEDButton_Click);
            // 
            // OKBEDrichTextBox
            // 
            this.OKBEDrichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.OKBEDrichTextBox.Location = new System.Drawing.Point(92, 41);
            this.OKBEDrichTextBox.MaxLength = 0;
            this.OKBEDrichTextBox.Name = "OKBEDrichTextBox";
            this.OKBEDrichTextBox.ReadOnly = true;
            this.OKBEDrichTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.OKBEDrichTextBox.Size = new System.Drawing.Size(476, 40);
            this.OKBEDrichTextBox.TabIndex = 8;
            this.OKBEDrichTextBox.Text = "Вид деятельности по ОКВЭД не выбран";
            // 
            // LotPositionForm
            // 
            this.AcceptButton = this.savePositionButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(571, 601);
            this.Controls.Add(this.propertiesTabControl);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.mainInformationPanel);
            this.Controls.Add(this.groupPanel);
            this.Controls.Add(this.customerPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LotPositionForm";
            this.ShowIcon = false;
            this.Text = "Позиция лота";
            this.Load += new System.EventHandler(this.LotPositionForm_Load);
            this.customerPanel.ResumeLayout(false);
            this.groupPanel.ResumeLayout(false);
            this.mainInformationPanel.ResumeLayout(false);
            this.mainInformationPanel.PerformLayout();
            this.bottomPanel.ResumeLayout(false);
            this.propertiesTabControl.ResumeLayout(false);
            this.characteristicsTabPage.ResumeLayout(false);
            this.characteristicsPanel.ResumeLayout(false);
            this.characteristicsPanel.PerformLayout();
            this.additionalPropertiesTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.positionPropertiesGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel customerPanel;
        private System.Windows.Forms.Panel groupPanel;
        private System.Windows.Forms.Panel mainInformationPanel;
        private System.Windows.Forms.Label sumLabel;
        private System.Windows.Forms.Label priceLabel;
        private System.Windows.Forms.Label measureUnitsLabel;
        private System.Windows.Forms.TextBox sumTextBox;
        private System.Windows.Forms.TextBox priceTextBox;
        private System.Windows.Forms.TextBox quantityTextBox;
        private System.Windows.Forms.ComboBox measureUnitsComboBox;
        private System.Windows.Forms.Label quantityLabel;
        private System.Windows.Forms.Label posNameLabel;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button savePositionButton;
        private System.Windows.Forms.TabControl propertiesTabControl;
        private System.Windows.Forms.TabPage characteristicsTabPage;
        private System.Windows.Forms.TabPage additionalPropertiesTabPage;
        private System.Windows.Forms.RichTextBox groupNameRichTextBox;
        private System.Windows.Forms.Button browseCatalogButton;
        private System.Windows.Forms.Panel characteristicsPanel;
        private System.Windows.Forms.Button editCharsButton;
        private System.Windows.Forms.TextBox characteristicsTextBox;
        private System.Windows.Forms.Label customerLabel;
        private System.Windows.Forms.Button changeCustomerButton;
        private System.Windows.Forms.Button editAddtionalPropButton;
        private System.Windows.Forms.DataGridView positionPropertiesGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn positionPropertyNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn positionPropertyValueColumn;
        private System.Windows.Forms.RichTextBox OKBEDrichTextBox;
        private System.Windows.Forms.Button browseOKBEDButton;
    }
}
