namespace Velvotra.Common.Dogovors
{
    partial class DogovorPosForm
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
            this.cancelButton = new System.Windows.Forms.Button();
            this.savePositionButton = new System.Windows.Forms.Button();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.groupTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbHasNumericAmount = new System.Windows.Forms.CheckBox();
            this.datePanel = new System.Windows.Forms.Panel();
            this.datePicker = new Velvotra.Controls.NullableDatePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.bCatalogOkpd = new System.Windows.Forms.Button();
            this.tbFullNameOkpd = new System.Windows.Forms.TextBox();
            this.browseCatalogButton = new System.Windows.Forms.Button();
            this.panel4 = new System.Windows.Forms.Panel();
            this.sumTextBox = new System.Windows.Forms.TextBox();
            this.sumLabel = new System.Windows.Forms.Label();
            this.pQuantity = new System.Windows.Forms.Panel();
            this.quantityLabel = new System.Windows.Forms.Label();
            this.priceTextBox = new System.Windows.Forms.TextBox();
            this.quantityTextBox = new System.Windows.Forms.TextBox();
            this.priceLabel = new System.Windows.Forms.Label();
            this.measureUnitsLabel = new System.Windows.Forms.Label();
            this.measureUnitsComboBox = new System.Windows.Forms.ComboBox();
            this.pCharacteristic = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.tbCharacteristic = new System.Windows.Forms.TextBox();
            this.pOkdpCode = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.datePanel.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.pQuantity.SuspendLayout();
            this.pCharacteristic.SuspendLayout();
            this.pOkdpCode.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(445, 6);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "Закрыть";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // savePositionButton
            // 
            this.savePositionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.savePositionButton.Location = new System.Drawing.Point(352, 6);
            this.savePositionButton.Name = "savePositionButton";
            this.savePositionButton.Size = new System.Drawing.Size(87, 23);
            this.savePositionButton.TabIndex = 7;
            this.savePositionButton.Text = "Сохранить";
            this.savePositionButton.UseVisualStyleBackColor = true;
            this.savePositionButton.Click += new System.EventHandler(this.savePositionButton_Click);
            // 
            // nameTextBox
            // 
            this.nameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.nameTextBox.Location = new System.Drawing.Point(148, 6);
            this.nameTextBox.Multiline = true;
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(372, 51);
            this.nameTextBox.TabIndex = 2;
            // 
            // groupTextBox
            // 
            this.groupTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupTextBox.Location = new System.Drawing.Point(147, 6);
            this.groupTextBox.Multiline = true;
            this.groupTextBox.Name = "groupTextBox";
            this.groupTextBox.ReadOnly = true;
            this.groupTextBox.Size = new System.Drawing.Size(372, 51);
            this.groupTextBox.TabIndex = 1;
            this.groupTextBox.Text = "Группа ОКДП не выбрана";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Наименование позиции";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cbHasNumericAmount);
            this.panel1.Controls.Add(this.nameTextBox);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 122);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(531, 92);
            this.panel1.TabIndex = 0;
            // 
            // cbHasNumericAmount
            // 
            this.cbHasNumericAmount.AutoSize = true;
            this.cbHasNumericAmount.Location = new System.Drawing.Point(0, 60);
            this.cbHasNumericAmount.Margin = new System.Windows.Forms.Padding(10);
            this.cbHasNumericAmount.Name = "cbHasNumericAmount";
            this.cbHasNumericAmount.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.cbHasNumericAmount.Size = new System.Drawing.Size(297, 27);
            this.cbHasNumericAmount.TabIndex = 38;
            this.cbHasNumericAmount.Text = "Возможно определить объем (п.2 ст.42 №44-ФЗ)";
            this.cbHasNumericAmount.UseVisualStyleBackColor = true;
            this.cbHasNumericAmount.Click += new System.EventHandler(this.cbHasNumericAmount_Click);
            // 
            // datePanel
            // 
            this.datePanel.Controls.Add(this.datePicker);
            this.datePanel.Controls.Add(this.label2);
            this.datePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.datePanel.Location = new System.Drawing.Point(0, 321);
            this.datePanel.Name = "datePanel";
            this.datePanel.Size = new System.Drawing.Size(531, 35);
            this.datePanel.TabIndex = 1;
            // 
            // datePicker
            // 
            this.datePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.datePicker.Location = new System.Drawing.Point(148, 8);
            this.datePicker.Name = "datePicker";
            this.datePicker.Padding = new System.Windows.Forms.Padding(3);
            this.datePicker.ReadOnly = false;
            this.datePicker.Size = new System.Drawing.Size(176, 20);
            this.datePicker.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Дата поставки";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.cancelButton);
            this.panel3.Controls.Add(this.savePositionButton);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 493);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(531, 36);
            this.panel3.TabIndex = 9;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.Controls.Add(this.bCatalogOkpd);
            this.panel2.Controls.Add(this.tbFullNameOkpd);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 60);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(531, 62);
            this.panel2.TabIndex = 10;
            // 
            // bCatalogOkpd
            // 
            this.bCatalogOkpd.Location = new System.Drawing.Point(13, 8);
            this.bCatalogOkpd.Name = "bCatalogOkpd";
            this.bCatalogOkpd.Size = new System.Drawing.Size(128, 23);
            this.bCatalogOkpd.TabIndex = 2;
            this.bCatalogOkpd.Text = "Выбрать код ОКПД";
            this.bCatalogOkpd.UseVisualStyleBackColor = true;
            this.bCatalogOkpd.Click += new System.EventHandler(this.bCatalogOkpd_Click);
            // 
            // tbFullNameOkpd
            // 
            this.tbFullNameOkpd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFullNameOkpd.Location = new System.Drawing.Point(147, 8);
            this.tbFullNameOkpd.Multiline = true;
            this.tbFullNameOkpd.Name = "tbFullNameOkpd";
            this.tbFullNameOkpd.ReadOnly = true;
            this.tbFullNameOkpd.Size = new System.Drawing.Size(372, 51);
            this.tbFullNameOkpd.TabIndex = 3;
            this.tbFullNameOkpd.Text = "Группа ОКПД не выбрана";
            // 
            // browseCatalogButton
            // 
            this.browseCatalogButton.Location = new System.Drawing.Point(13, 6);
            this.browseCatalogButton.Name = "browseCatalogButton";
            this.browseCatalogButton.Size = new System.Drawing.Size(128, 23);
            this.browseCatalogButton.TabIndex = 0;
            this.browseCatalogButton.Text = "Выбрать код ОКДП";
            this.browseCatalogButton.UseVisualStyleBackColor = true;
            this.browseCatalogButton.Click += new System.EventHandler(this.browseCatalogButton_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.sumTextBox);
            this.panel4.Controls.Add(this.sumLabel);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 294);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(531, 27);
            this.panel4.TabIndex = 11;
            // 
            // sumTextBox
            // 
            this.sumTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.sumTextBox.Location = new System.Drawing.Point(148, 3);
            this.sumTextBox.Name = "sumTextBox";
            this.sumTextBox.Size = new System.Drawing.Size(372, 20);
            this.sumTextBox.TabIndex = 25;
            this.sumTextBox.Enter += new System.EventHandler(this.sumTextBox_Enter);
            this.sumTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sumTextBox_KeyPress);
            this.sumTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.sumTextBox_KeyUp);
            this.sumTextBox.Leave += new System.EventHandler(this.sumTextBox_Leave);
            // 
            // sumLabel
            // 
            this.sumLabel.AutoSize = true;
            this.sumLabel.Location = new System.Drawing.Point(11, 6);
            this.sumLabel.Name = "sumLabel";
            this.sumLabel.Size = new System.Drawing.Size(86, 13);
            this.sumLabel.TabIndex = 26;
            this.sumLabel.Text = "Сумма позиции";
            // 
            // pQuantity
            // 
            this.pQuantity.Controls.Add(this.quantityLabel);
            this.pQuantity.Controls.Add(this.priceTextBox);
            this.pQuantity.Controls.Add(this.quantityTextBox);
            this.pQuantity.Controls.Add(this.priceLabel);
            this.pQuantity.Controls.Add(this.measureUnitsLabel);
            this.pQuantity.Controls.Add(this.measureUnitsComboBox);
            this.pQuantity.Dock = System.Windows.Forms.DockStyle.Top;
            this.pQuantity.Location = new System.Drawing.Point(0, 214);
            this.pQuantity.Name = "pQuantity";
            this.pQuantity.Size = new System.Drawing.Size(531, 80);
            this.pQuantity.TabIndex = 12;
            // 
            // quantityLabel
            // 
            this.quantityLabel.AutoSize = true;
            this.quantityLabel.Location = new System.Drawing.Point(11, 6);
            this.quantityLabel.Name = "quantityLabel";
            this.quantityLabel.Size = new System.Drawing.Size(66, 13);
            this.quantityLabel.TabIndex = 26;
            this.quantityLabel.Text = "Количество";
            // 
            // priceTextBox
            // 
            this.priceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.priceTextBox.Location = new System.Drawing.Point(148, 56);
            this.priceTextBox.Name = "priceTextBox";
            this.priceTextBox.Size = new System.Drawing.Size(372, 20);
            this.priceTextBox.TabIndex = 25;
            this.priceTextBox.Enter += new System.EventHandler(this.priceTextBox_Enter);
            this.priceTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.priceTextBox_KeyPress);
            this.priceTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.priceTextBox_KeyUp);
            this.priceTextBox.Leave += new System.EventHandler(this.priceTextBox_Leave);
            // 
            // quantityTextBox
            // 
            this.quantityTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.quantityTextBox.Location = new System.Drawing.Point(148, 3);
            this.quantityTextBox.Name = "quantityTextBox";
            this.quantityTextBox.Size = new System.Drawing.Size(372, 20);
            this.quantityTextBox.TabIndex = 23;
            this.quantityTextBox.Enter += new System.EventHandler(this.quantityTextBox_Enter);
            this.quantityTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.quantityTextBox_KeyPress);
            this.quantityTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.quantityTextBox_KeyUp);
            this.quantityTextBox.Leave += new System.EventHandler(this.quantityTextBox_Leave);
            // 
            // priceLabel
            // 
            this.priceLabel.AutoSize = true;
            this.priceLabel.Location = new System.Drawing.Point(11, 59);
            this.priceLabel.Name = "priceLabel";
            this.priceLabel.Size = new System.Drawing.Size(92, 13);
            this.priceLabel.TabIndex = 28;
            this.priceLabel.Text = "Цена за единицу";
            // 
            // measureUnitsLabel
            // 
            this.measureUnitsLabel.AutoSize = true;
            this.measureUnitsLabel.Location = new System.Drawing.Point(11, 34);
            this.measureUnitsLabel.Name = "measureUnitsLabel";
            this.measureUnitsLabel.Size = new System.Drawing.Size(109, 13);
            this.measureUnitsLabel.TabIndex = 27;
            this.measureUnitsLabel.Text = "Единица измерения";
            // 
            // measureUnitsComboBox
            // 
            this.measureUnitsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.measureUnitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.measureUnitsComboBox.Location = new System.Drawing.Point(148, 29);
            this.measureUnitsComboBox.Name = "measureUnitsComboBox";
            this.measureUnitsComboBox.Size = new System.Drawing.Size(372, 21);
            this.measureUnitsComboBox.Sorted = true;
            this.measureUnitsComboBox.TabIndex = 24;
            // 
            // pCharacteristic
            // 
            this.pCharacteristic.Controls.Add(this.label3);
            this.pCharacteristic.Controls.Add(this.tbCharacteristic);
            this.pCharacteristic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pCharacteristic.Location = new System.Drawing.Point(0, 356);
            this.pCharacteristic.Name = "pCharacteristic";
            this.pCharacteristic.Size = new System.Drawing.Size(531, 137);
            this.pCharacteristic.TabIndex = 13;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 5);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(206, 13);
            this.label3.TabIndex = 39;
            this.label3.Text = "Минимально необходимые требования";
            // 
            // tbCharacteristic
            // 
            this.tbCharacteristic.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCharacteristic.Location = new System.Drawing.Point(14, 25);
            this.tbCharacteristic.Multiline = true;
            this.tbCharacteristic.Name = "tbCharacteristic";
            this.tbCharacteristic.Size = new System.Drawing.Size(506, 106);
            this.tbCharacteristic.TabIndex = 3;
            // 
            // pOkdpCode
            // 
            this.pOkdpCode.AutoSize = true;
            this.pOkdpCode.Controls.Add(this.groupTextBox);
            this.pOkdpCode.Controls.Add(this.browseCatalogButton);
            this.pOkdpCode.Dock = System.Windows.Forms.DockStyle.Top;
            this.pOkdpCode.Location = new System.Drawing.Point(0, 0);
            this.pOkdpCode.Name = "pOkdpCode";
            this.pOkdpCode.Size = new System.Drawing.Size(531, 60);
            this.pOkdpCode.TabIndex = 14;
            // 
            // DogovorPosForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(531, 529);
            this.Controls.Add(this.pCharacteristic);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.datePanel);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.pQuantity);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.pOkdpCode);
            this.MinimumSize = new System.Drawing.Size(547, 300);
            this.Name = "DogovorPosForm";
            this.ShowIcon = false;
            this.Text = "Ассортимент";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DogovorPosForm_FormClosed);
            this.Load += new System.EventHandler(this.DogovorPosForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.datePanel.ResumeLayout(false);
            this.datePanel.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.pQuantity.ResumeLayout(false);
            this.pQuantity.PerformLayout();
            this.pCharacteristic.ResumeLayout(false);
            this.pCharacteristic.PerformLayout();
            this.pOkdpCode.ResumeLayout(false);
            this.pOkdpCode.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button savePositionButton;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.TextBox groupTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel datePanel;
        private System.Windows.Forms.Label label2;
        private Velvotra.Controls.NullableDatePicker datePicker;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button bCatalogOkpd;
        private System.Windows.Forms.TextBox tbFullNameOkpd;
        private System.Windows.Forms.Button browseCatalogButton;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.TextBox sumTextBox;
        private System.Windows.Forms.Label sumLabel;
        private System.Windows.Forms.Panel pQuantity;
        private System.Windows.Forms.CheckBox cbHasNumericAmount;
        private System.Windows.Forms.Label quantityLabel;
        private System.Windows.Forms.TextBox priceTextBox;
        private System.Windows.Forms.TextBox quantityTextBox;
        private System.Windows.Forms.Label priceLabel;
        private System.Windows.Forms.Label measureUnitsLabel;
        private System.Windows.Forms.ComboBox measureUnitsComboBox;
        private System.Windows.Forms.Panel pCharacteristic;
        private System.Windows.Forms.TextBox tbCharacteristic;
        private System.Windows.Forms.Panel pOkdpCode;
        private System.Windows.Forms.Label label3;
    }
}
