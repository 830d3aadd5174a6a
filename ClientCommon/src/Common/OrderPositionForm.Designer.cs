namespace Velvotra.Common
{
    partial class OrderPositionForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.characteristicsTextBox = new System.Windows.Forms.TextBox();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.quantityTextBox = new System.Windows.Forms.TextBox();
            this.priceTextBox = new System.Windows.Forms.TextBox();
            this.sumTextBox = new System.Windows.Forms.TextBox();
            this.savePositionButton = new System.Windows.Forms.Button();
            this.measureUnitsComboBox = new System.Windows.Forms.ComboBox();
            this.positionPropertiesGrid = new System.Windows.Forms.DataGridView();
            this.positionPropertyNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.positionPropertyValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.browseCatalogButton = new System.Windows.Forms.Button();
            this.savePreviousGroupCheckBox = new System.Windows.Forms.CheckBox();
            this.positionsTabControl = new System.Windows.Forms.TabControl();
            this.characteristicsTabPage = new System.Windows.Forms.TabPage();
            this.characteristicsPanel = new System.Windows.Forms.Panel();
            this.editCharsButton = new System.Windows.Forms.Button();
            this.additionalPropertiesTabPage = new System.Windows.Forms.TabPage();
            this.additionalPropertiesPanel = new System.Windows.Forms.Panel();
            this.editAddtionalPropButton = new System.Windows.Forms.Button();
            this.substantiationsTabPage = new System.Windows.Forms.TabPage();
            this.substantiationLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.editSubstantiationRatesButton = new System.Windows.Forms.Button();
            this.substantiationSourcesListView = new System.Windows.Forms.ListView();
            this.linksColumn = new System.Windows.Forms.ColumnHeader();
            this.substantiationSourcesControlsPanel = new System.Windows.Forms.Panel();
            this.openSourceButton = new System.Windows.Forms.Button();
            this.addSourceButton = new System.Windows.Forms.Button();
            this.deleteSourceButton = new System.Windows.Forms.Button();
            this.substantiationTextPanel = new System.Windows.Forms.Panel();
            this.substantiationTextLabel = new System.Windows.Forms.Label();
            this.substantiationTextBox = new System.Windows.Forms.TextBox();
            this.groupPanel = new System.Windows.Forms.Panel();
            this.groupNameRichTextBox = new System.Windows.Forms.RichTextBox();
            this.posFieldsPanel = new System.Windows.Forms.Panel();
            this.sumLabel = new System.Windows.Forms.Label();
            this.priceLabel = new System.Windows.Forms.Label();
            this.measureUnitsLabel = new System.Windows.Forms.Label();
            this.quantityLabel = new System.Windows.Forms.Label();
            this.posNameLabel = new System.Windows.Forms.Label();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.positionPropertiesGrid)).BeginInit();
            this.positionsTabControl.SuspendLayout();
            this.characteristicsTabPage.SuspendLayout();
            this.characteristicsPanel.SuspendLayout();
            this.additionalPropertiesTabPage.SuspendLayout();
            this.additionalPropertiesPanel.SuspendLayout();
            this.substantiationsTabPage.SuspendLayout();
            this.substantiationLayoutPanel.SuspendLayout();
            this.substantiationSourcesControlsPanel.SuspendLayout();
            this.substantiationTextPanel.SuspendLayout();
            this.groupPanel.SuspendLayout();
            this.posFieldsPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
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
            this.characteristicsTextBox.Size = new System.Drawing.Size(475, 197);
            this.characteristicsTextBox.TabIndex = 4;
            // 
            // nameTextBox
            // 
            this.nameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nameTextBox.Location = new System.Drawing.Point(118, 6);
            this.nameTextBox.MaxLength = 8000;
            this.nameTextBox.Multiline = true;
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(362, 52);
            this.nameTextBox.TabIndex = 1;
            // 
            // quantityTextBox
            // 
            this.quantityTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.quantityTextBox.Location = new System.Drawing.Point(118, 64);
            this.quantityTextBox.Name = "quantityTextBox";
            this.quantityTextBox.Size = new System.Drawing.Size(362, 20);
            this.quantityTextBox.TabIndex = 2;
            this.quantityTextBox.Enter += new System.EventHandler(this.quantityTextBox_Enter);
            this.quantityTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericKeyPress);
            this.quantityTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.quantityTextBox_KeyUp);
            this.quantityTextBox.Leave += new System.EventHandler(this.quantityTextBox_Leave);
            // 
            // priceTextBox
            // 
            this.priceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.priceTextBox.Location = new System.Drawing.Point(118, 117);
            this.priceTextBox.Name = "priceTextBox";
            this.priceTextBox.Size = new System.Drawing.Size(362, 20);
            this.priceTextBox.TabIndex = 4;
            this.priceTextBox.Enter += new System.EventHandler(this.priceTextBox_Enter);
            this.priceTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericKeyPress);
            this.priceTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.priceTextBox_KeyUp);
            this.priceTextBox.Leave += new System.EventHandler(this.priceTextBox_Leave);
            // 
            // sumTextBox
            // 
            this.sumTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sumTextBox.Location = new System.Drawing.Point(118, 143);
            this.sumTextBox.Name = "sumTextBox";
            this.sumTextBox.Size = new System.Drawing.Size(362, 20);
            this.sumTextBox.TabIndex = 5;
            this.sumTextBox.Enter += new System.EventHandler(this.sumTextBox_Enter);
            this.sumTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericKeyPress);
            this.sumTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.sumTextBox_KeyUp);
            this.sumTextBox.Leave += new System.EventHandler(this.sumTextBox_Leave);
            // 
            // savePositionButton
            // 
            this.savePositionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.savePositionButton.Location = new System.Drawing.Point(318, 2);
            this.savePositionButton.Name = "savePositionButton";
            this.savePositionButton.Size = new System.Drawing.Size(87, 23);
            this.savePositionButton.TabIndex = 1;
            this.savePositionButton.Text = "Сохранить";
            this.savePositionButton.UseVisualStyleBackColor = true;
            this.savePositionButton.Click += new System.EventHandler(this.savePositionButton_Click);
            // 
            // measureUnitsComboBox
            // 
            this.measureUnitsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.measureUnitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.measureUnitsComboBox.Location = new System.Drawing.Point(118, 90);
            this.measureUnitsComboBox.Name = "measureUnitsComboBox";
            this.measureUnitsComboBox.Size = new System.Drawing.Size(362, 21);
            this.measureUnitsComboBox.Sorted = true;
            this.measureUnitsComboBox.TabIndex = 3;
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
            this.positionPropertiesGrid.Location = new System.Drawing.Point(0, 0);
            this.positionPropertiesGrid.Name = "positionPropertiesGrid";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.positionPropertiesGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.positionPropertiesGrid.Size = new System.Drawing.Size(475, 197);
            this.positionPropertiesGrid.TabIndex = 6;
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
            // browseCatalogButton
            // 
            this.browseCatalogButton.Location = new System.Drawing.Point(3, 3);
            this.browseCatalogButton.Name = "browseCatalogButton";
            this.browseCatalogButton.Size = new System.Drawing.Size(112, 23);
            this.browseCatalogButton.TabIndex = 1;
            this.browseCatalogButton.Text = "Выбрать группу...";
            this.browseCatalogButton.UseVisualStyleBackColor = true;
            this.browseCatalogButton.Click += new System.EventHandler(this.browseCatalogButton_Click);
            // 
            // savePreviousGroupCheckBox
            // 
            this.savePreviousGroupCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.savePreviousGroupCheckBox.Location = new System.Drawing.Point(392, 0);
            this.savePreviousGroupCheckBox.Name = "savePreviousGroupCheckBox";
            this.savePreviousGroupCheckBox.Size = new System.Drawing.Size(97, 43);
            this.savePreviousGroupCheckBox.TabIndex = 3;
            this.savePreviousGroupCheckBox.Text = "Сохранять выбор группы";
            this.savePreviousGroupCheckBox.UseVisualStyleBackColor = true;
            // 
            // positionsTabControl
            // 
            this.positionsTabControl.Controls.Add(this.characteristicsTabPage);
            this.positionsTabControl.Controls.Add(this.additionalPropertiesTabPage);
            this.positionsTabControl.Controls.Add(this.substantiationsTabPage);
            this.positionsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.positionsTabControl.Location = new System.Drawing.Point(3, 240);
            this.positionsTabControl.Name = "positionsTabControl";
            this.positionsTabControl.SelectedIndex = 0;
            this.positionsTabControl.Size = new System.Drawing.Size(489, 261);
            this.positionsTabControl.TabIndex = 3;
            // 
            // characteristicsTabPage
            // 
            this.characteristicsTabPage.Controls.Add(this.characteristicsPanel);
            this.characteristicsTabPage.Location = new System.Drawing.Point(4, 22);
            this.characteristicsTabPage.Name = "characteristicsTabPage";
            this.characteristicsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.characteristicsTabPage.Size = new System.Drawing.Size(481, 235);
            this.characteristicsTabPage.TabIndex = 0;
            this.characteristicsTabPage.Text = "Требования к товарам (работам, услугам)";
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
            this.characteristicsPanel.Size = new System.Drawing.Size(475, 229);
            this.characteristicsPanel.TabIndex = 6;
            // 
            // editCharsButton
            // 
            this.editCharsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.editCharsButton.Location = new System.Drawing.Point(341, 201);
            this.editCharsButton.Name = "editCharsButton";
            this.editCharsButton.Size = new System.Drawing.Size(131, 23);
            this.editCharsButton.TabIndex = 5;
            this.editCharsButton.Text = "Редактировать в окне";
            this.editCharsButton.UseVisualStyleBackColor = true;
            this.editCharsButton.Click += new System.EventHandler(this.editCharsButton_Click);
            // 
            // additionalPropertiesTabPage
            // 
            this.additionalPropertiesTabPage.Controls.Add(this.additionalPropertiesPanel);
            this.additionalPropertiesTabPage.Location = new System.Drawing.Point(4, 22);
            this.additionalPropertiesTabPage.Name = "additionalPropertiesTabPage";
            this.additionalPropertiesTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.additionalPropertiesTabPage.Size = new System.Drawing.Size(481, 235);
            this.additionalPropertiesTabPage.TabIndex = 1;
            this.additionalPropertiesTabPage.Text = "Дополнительные свойства";
            this.additionalPropertiesTabPage.UseVisualStyleBackColor = true;
            // 
            // additionalPropertiesPanel
            // 
            this.additionalPropertiesPanel.BackColor = System.Drawing.Color.Transparent;
            this.additionalPropertiesPanel.Controls.Add(this.editAddtionalPropButton);
            this.additionalPropertiesPanel.Controls.Add(this.positionPropertiesGrid);
            this.additionalPropertiesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.additionalPropertiesPanel.Location = new System.Drawing.Point(3, 3);
            this.additionalPropertiesPanel.Name = "additionalPropertiesPanel";
            this.additionalPropertiesPanel.Size = new System.Drawing.Size(475, 229);
            this.additionalPropertiesPanel.TabIndex = 8;
            // 
            // editAddtionalPropButton
            // 
            this.editAddtionalPropButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.editAddtionalPropButton.Enabled = false;
            this.editAddtionalPropButton.Location = new System.Drawing.Point(341, 201);
            this.editAddtionalPropButton.Name = "editAddtionalPropButton";
            this.editAddtionalPropButton.Size = new System.Drawing.Size(131, 23);
            this.editAddtionalPropButton.TabIndex = 7;
            this.editAddtionalPropButton.Text = "Редактировать в окне";
            this.editAddtionalPropButton.UseVisualStyleBackColor = true;
            this.editAddtionalPropButton.Click += new System.EventHandler(this.editAddtionalPropButton_Click);
            // 
            // substantiationsTabPage
            // 
            this.substantiationsTabPage.Controls.Add(this.substantiationLayoutPanel);
            this.substantiationsTabPage.Location = new System.Drawing.Point(4, 22);
            this.substantiationsTabPage.Name = "substantiationsTabPage";
            this.substantiationsTabPage.Size = new System.Drawing.Size(481, 235);
            this.substantiationsTabPage.TabIndex = 2;
            this.substantiationsTabPage.Text = "Обоснование цены";
            this.substantiationsTabPage.UseVisualStyleBackColor = true;
            // 
            // substantiationLayoutPanel
            // 
            this.substantiationLayoutPanel.ColumnCount = 2;
            this.substantiationLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.substantiationLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.substantiationLayoutPanel.Controls.Add(this.editSubstantiationRatesButton, 0, 1);
            this.substantiationLayoutPanel.Controls.Add(this.substantiationSourcesListView, 1, 0);
            this.substantiationLayoutPanel.Controls.Add(this.substantiationSourcesControlsPanel, 1, 1);
            this.substantiationLayoutPanel.Controls.Add(this.substantiationTextPanel, 0, 0);
            this.substantiationLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.substantiationLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.substantiationLayoutPanel.Name = "substantiationLayoutPanel";
            this.substantiationLayoutPanel.RowCount = 2;
            this.substantiationLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.substantiationLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.substantiationLayoutPanel.Size = new System.Drawing.Size(481, 235);
            this.substantiationLayoutPanel.TabIndex = 8;
            // 
            // editSubstantiationRatesButton
            // 
            this.editSubstantiationRatesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.editSubstantiationRatesButton.Location = new System.Drawing.Point(106, 209);
            this.editSubstantiationRatesButton.Name = "editSubstantiationRatesButton";
            this.editSubstantiationRatesButton.Size = new System.Drawing.Size(131, 23);
            this.editSubstantiationRatesButton.TabIndex = 9;
            this.editSubstantiationRatesButton.Text = "Редактировать в окне";
            this.editSubstantiationRatesButton.UseVisualStyleBackColor = true;
            this.editSubstantiationRatesButton.Click += new System.EventHandler(this.editSubstantiationRatesButton_Click);
            // 
            // substantiationSourcesListView
            // 
            this.substantiationSourcesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.linksColumn});
            this.substantiationSourcesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.substantiationSourcesListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.substantiationSourcesListView.FullRowSelect = true;
            this.substantiationSourcesListView.GridLines = true;
            this.substantiationSourcesListView.HideSelection = false;
            this.substantiationSourcesListView.Location = new System.Drawing.Point(243, 3);
            this.substantiationSourcesListView.MultiSelect = false;
            this.substantiationSourcesListView.Name = "substantiationSourcesListView";
            this.substantiationSourcesListView.ShowItemToolTips = true;
            this.substantiationSourcesListView.Size = new System.Drawing.Size(235, 198);
            this.substantiationSourcesListView.TabIndex = 10;
            this.substantiationSourcesListView.UseCompatibleStateImageBehavior = false;
            this.substantiationSourcesListView.View = System.Windows.Forms.View.Details;
            this.substantiationSourcesListView.ItemActivate += new System.EventHandler(this.substantiationSourcesListView_ItemActivate);
            this.substantiationSourcesListView.SelectedIndexChanged += new System.EventHandler(this.substantiationSourcesListView_SelectedIndexChanged);
            this.substantiationSourcesListView.SizeChanged += new System.EventHandler(this.substantiationSourcesListView_SizeChanged);
            // 
            // linksColumn
            // 
            this.linksColumn.Text = "Источники";
            this.linksColumn.Width = 231;
            // 
            // substantiationSourcesControlsPanel
            // 
            this.substantiationSourcesControlsPanel.Controls.Add(this.openSourceButton);
            this.substantiationSourcesControlsPanel.Controls.Add(this.addSourceButton);
            this.substantiationSourcesControlsPanel.Controls.Add(this.deleteSourceButton);
            this.substantiationSourcesControlsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.substantiationSourcesControlsPanel.Location = new System.Drawing.Point(243, 207);
            this.substantiationSourcesControlsPanel.Name = "substantiationSourcesControlsPanel";
            this.substantiationSourcesControlsPanel.Size = new System.Drawing.Size(235, 25);
            this.substantiationSourcesControlsPanel.TabIndex = 11;
            // 
            // openSourceButton
            // 
            this.openSourceButton.Enabled = false;
            this.openSourceButton.Image = global::Velvotra.Common.Properties.Resources.folderOpen_16x16;
            this.openSourceButton.Location = new System.Drawing.Point(1, 0);
            this.openSourceButton.Name = "openSourceButton";
            this.openSourceButton.Size = new System.Drawing.Size(26, 25);
            this.openSourceButton.TabIndex = 1;
            this.openSourceButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.openSourceButton.UseVisualStyleBackColor = true;
            this.openSourceButton.Click += new System.EventHandler(this.openSourceButton_Click);
            // 
            // addSourceButton
            // 
            this.addSourceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addSourceButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addSourceButton.Location = new System.Drawing.Point(178, 0);
            this.addSourceButton.Name = "addSourceButton";
            this.addSourceButton.Size = new System.Drawing.Size(26, 25);
            this.addSourceButton.TabIndex = 2;
            this.addSourceButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.addSourceButton.UseVisualStyleBackColor = true;
            this.addSourceButton.Click += new System.EventHandler(this.addSourceButton_Click);
            // 
            // deleteSourceButton
            // 
            this.deleteSourceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteSourceButton.Enabled = false;
            this.deleteSourceButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.deleteSourceButton.Location = new System.Drawing.Point(206, 0);
            this.deleteSourceButton.Name = "deleteSourceButton";
            this.deleteSourceButton.Size = new System.Drawing.Size(26, 25);
            this.deleteSourceButton.TabIndex = 3;
            this.deleteSourceButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.deleteSourceButton.UseVisualStyleBackColor = true;
            this.deleteSourceButton.Click += new System.EventHandler(this.deleteSourceButton_Click);
            // 
            // substantiationTextPanel
            // 
            this.substantiationTextPanel.Controls.Add(this.substantiationTextLabel);
            this.substantiationTextPanel.Controls.Add(this.substantiationTextBox);
            this.substantiationTextPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.substantiationTextPanel.Location = new System.Drawing.Point(3, 3);
            this.substantiationTextPanel.Name = "substantiationTextPanel";
            this.substantiationTextPanel.Size = new System.Drawing.Size(234, 198);
            this.substantiationTextPanel.TabIndex = 8;
            // 
            // substantiationTextLabel
            // 
            this.substantiationTextLabel.AutoSize = true;
            this.substantiationTextLabel.Location = new System.Drawing.Point(0, 0);
            this.substantiationTextLabel.Name = "substantiationTextLabel";
            this.substantiationTextLabel.Size = new System.Drawing.Size(109, 13);
            this.substantiationTextLabel.TabIndex = 2;
            this.substantiationTextLabel.Text = "Текст обоснования:";
            // 
            // substantiationTextBox
            // 
            this.substantiationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.substantiationTextBox.Location = new System.Drawing.Point(0, 19);
            this.substantiationTextBox.MaxLength = 0;
            this.substantiationTextBox.Multiline = true;
            this.substantiationTextBox.Name = "substantiationTextBox";
            this.substantiationTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.substantiationTextBox.Size = new System.Drawing.Size(234, 179);
            this.substantiationTextBox.TabIndex = 8;
            // 
            // groupPanel
            // 
            this.groupPanel.Controls.Add(this.savePreviousGroupCheckBox);
            this.groupPanel.Controls.Add(this.groupNameRichTextBox);
            this.groupPanel.Controls.Add(this.browseCatalogButton);
            this.groupPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupPanel.Location = new System.Drawing.Point(3, 3);
            this.groupPanel.Name = "groupPanel";
            this.groupPanel.Size = new System.Drawing.Size(489, 56);
            this.groupPanel.TabIndex = 0;
            // 
            // groupNameRichTextBox
            // 
            this.groupNameRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupNameRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.groupNameRichTextBox.Location = new System.Drawing.Point(118, 3);
            this.groupNameRichTextBox.MaxLength = 0;
            this.groupNameRichTextBox.Name = "groupNameRichTextBox";
            this.groupNameRichTextBox.ReadOnly = true;
            this.groupNameRichTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.groupNameRichTextBox.Size = new System.Drawing.Size(268, 50);
            this.groupNameRichTextBox.TabIndex = 2;
            this.groupNameRichTextBox.Text = "Группа не выбрана";
            // 
            // posFieldsPanel
            // 
            this.posFieldsPanel.Controls.Add(this.sumLabel);
            this.posFieldsPanel.Controls.Add(this.priceLabel);
            this.posFieldsPanel.Controls.Add(this.measureUnitsLabel);
            this.posFieldsPanel.Controls.Add(this.sumTextBox);
            this.posFieldsPanel.Controls.Add(this.priceTextBox);
            this.posFieldsPanel.Controls.Add(this.quantityTextBox);
            this.posFieldsPanel.Controls.Add(this.measureUnitsComboBox);
            this.posFieldsPanel.Controls.Add(this.quantityLabel);
            this.posFieldsPanel.Controls.Add(this.posNameLabel);
            this.posFieldsPanel.Controls.Add(this.nameTextBox);
            this.posFieldsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.posFieldsPanel.Location = new System.Drawing.Point(3, 65);
            this.posFieldsPanel.Name = "posFieldsPanel";
            this.posFieldsPanel.Size = new System.Drawing.Size(489, 169);
            this.posFieldsPanel.TabIndex = 1;
            // 
            // sumLabel
            // 
            this.sumLabel.AutoSize = true;
            this.sumLabel.Location = new System.Drawing.Point(3, 146);
            this.sumLabel.Name = "sumLabel";
            this.sumLabel.Size = new System.Drawing.Size(86, 13);
            this.sumLabel.TabIndex = 7;
            this.sumLabel.Text = "Сумма позиции";
            // 
            // priceLabel
            // 
            this.priceLabel.AutoSize = true;
            this.priceLabel.Location = new System.Drawing.Point(3, 120);
            this.priceLabel.Name = "priceLabel";
            this.priceLabel.Size = new System.Drawing.Size(92, 13);
            this.priceLabel.TabIndex = 6;
            this.priceLabel.Text = "Цена за единицу";
            // 
            // measureUnitsLabel
            // 
            this.measureUnitsLabel.AutoSize = true;
            this.measureUnitsLabel.Location = new System.Drawing.Point(3, 93);
            this.measureUnitsLabel.Name = "measureUnitsLabel";
            this.measureUnitsLabel.Size = new System.Drawing.Size(109, 13);
            this.measureUnitsLabel.TabIndex = 5;
            this.measureUnitsLabel.Text = "Единица измерения";
            // 
            // quantityLabel
            // 
            this.quantityLabel.AutoSize = true;
            this.quantityLabel.Location = new System.Drawing.Point(3, 67);
            this.quantityLabel.Name = "quantityLabel";
            this.quantityLabel.Size = new System.Drawing.Size(66, 13);
            this.quantityLabel.TabIndex = 2;
            this.quantityLabel.Text = "Количество";
            // 
            // posNameLabel
            // 
            this.posNameLabel.Location = new System.Drawing.Point(3, 9);
            this.posNameLabel.Name = "posNameLabel";
            this.posNameLabel.Size = new System.Drawing.Size(109, 49);
            this.posNameLabel.TabIndex = 0;
            this.posNameLabel.Text = "Наименование позиции";
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Controls.Add(this.savePositionButton);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bottomPanel.Location = new System.Drawing.Point(3, 507);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(489, 28);
            this.bottomPanel.TabIndex = 4;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(411, 2);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Закрыть";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.bottomPanel, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.positionsTabControl, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.groupPanel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.posFieldsPanel, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 4;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(495, 538);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 538);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(495, 22);
            this.statusStrip.TabIndex = 5;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // OrderPositionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(495, 560);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.statusStrip);
            this.MinimumSize = new System.Drawing.Size(433, 531);
            this.Name = "OrderPositionForm";
            this.Text = "Позиция заявки";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OrderPositionAddForm_FormClosed);
            this.Load += new System.EventHandler(this.OrderPositionForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.positionPropertiesGrid)).EndInit();
            this.positionsTabControl.ResumeLayout(false);
            this.characteristicsTabPage.ResumeLayout(false);
            this.characteristicsPanel.ResumeLayout(false);
            this.characteristicsPanel.PerformLayout();
            this.additionalPropertiesTabPage.ResumeLayout(false);
            this.additionalPropertiesPanel.ResumeLayout(false);
            this.substantiationsTabPage.ResumeLayout(false);
            this.substantiationLayoutPanel.ResumeLayout(false);
            this.substantiationSourcesControlsPanel.ResumeLayout(false);
            this.substantiationTextPanel.ResumeLayout(false);
            this.substantiationTextPanel.PerformLayout();
            this.groupPanel.ResumeLayout(false);
            this.posFieldsPanel.ResumeLayout(false);
            this.posFieldsPanel.PerformLayout();
            this.bottomPanel.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.DataGridView positionPropertiesGrid;
        private System.Windows.Forms.TextBox quantityTextBox;
        private System.Windows.Forms.TextBox priceTextBox;
        private System.Windows.Forms.TextBox sumTextBox;
        private System.Windows.Forms.Button browseCatalogButton;
        private System.Windows.Forms.CheckBox savePreviousGroupCheckBox;
        private System.Windows.Forms.TextBox characteristicsTextBox;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Button savePositionButton;
        private System.Windows.Forms.ComboBox measureUnitsComboBox;
        private System.Windows.Forms.Panel groupPanel;
        private System.Windows.Forms.Panel posFieldsPanel;
        private System.Windows.Forms.Label posNameLabel;
        private System.Windows.Forms.Label quantityLabel;
        private System.Windows.Forms.Label priceLabel;
        private System.Windows.Forms.Label measureUnitsLabel;
        private System.Windows.Forms.Label sumLabel;
        private System.Windows.Forms.RichTextBox groupNameRichTextBox;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.TabControl positionsTabControl;
        private System.Windows.Forms.TabPage characteristicsTabPage;
        private System.Windows.Forms.TabPage additionalPropertiesTabPage;
        private System.Windows.Forms.TabPage substantiationsTabPage;
        private System.Windows.Forms.Panel additionalPropertiesPanel;
        private System.Windows.Forms.Button editAddtionalPropButton;
        private System.Windows.Forms.Panel characteristicsPanel;
        private System.Windows.Forms.Button editCharsButton;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.DataGridViewTextBoxColumn positionPropertyNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn positionPropertyValueColumn;
        private System.Windows.Forms.Button editSubstantiationRatesButton;
        private System.Windows.Forms.TableLayoutPanel substantiationLayoutPanel;
        private System.Windows.Forms.ListView substantiationSourcesListView;
        private System.Windows.Forms.ColumnHeader linksColumn;
        private System.Windows.Forms.Panel substantiationSourcesControlsPanel;
        private System.Windows.Forms.Button addSourceButton;
        private System.Windows.Forms.Button deleteSourceButton;
        private System.Windows.Forms.Button openSourceButton;
        private System.Windows.Forms.Panel substantiationTextPanel;
        private System.Windows.Forms.Label substantiationTextLabel;
        private System.Windows.Forms.TextBox substantiationTextBox;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
    }
}
