namespace Velvotra.Common
{
    partial class EditKBK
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
            this.CustomerCode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.FunctionalClassification = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.TargetArticle = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.KOSGU = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.AdditionalClassification = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.CostsType = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.CustomerCodeDescription = new System.Windows.Forms.Label();
            this.FunctionalClassificationDescription = new System.Windows.Forms.Label();
            this.TargetArticleDescription = new System.Windows.Forms.Label();
            this.CostsTypeDescription = new System.Windows.Forms.Label();
            this.KOSGUDescription = new System.Windows.Forms.Label();
            this.AdditionalClassificationDescription = new System.Windows.Forms.Label();
            this.NameText = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.qualifierCodegroupBox = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.KBKText = new System.Windows.Forms.TextBox();
            this.SumText = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.yearUpDown = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.typeBudgetpanel = new System.Windows.Forms.Panel();
            this.label11 = new System.Windows.Forms.Label();
            this.typeBudgetComboBox = new System.Windows.Forms.ComboBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.qualifierCodePanel = new System.Windows.Forms.Panel();
            this.codeText = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.qualifierCodegroupBox.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.yearUpDown)).BeginInit();
            this.typeBudgetpanel.SuspendLayout();
            this.panel3.SuspendLayout();
            this.qualifierCodePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // CustomerCode
            // 
            this.CustomerCode.Location = new System.Drawing.Point(116, 18);
            this.CustomerCode.MaxLength = 3;
            this.CustomerCode.Name = "CustomerCode";
            this.CustomerCode.Size = new System.Drawing.Size(79, 20);
            this.CustomerCode.TabIndex = 0;
            this.CustomerCode.TextChanged += new System.EventHandler(this.CustomerCode_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Ведомство";
            // 
            // FunctionalClassification
            // 
            this.FunctionalClassification.Location = new System.Drawing.Point(116, 44);
            this.FunctionalClassification.MaxLength = 4;
            this.FunctionalClassification.Name = "FunctionalClassification";
            this.FunctionalClassification.Size = new System.Drawing.Size(79, 20);
            this.FunctionalClassification.TabIndex = 1;
            this.FunctionalClassification.TextChanged += new System.EventHandler(this.FunctionalClassification_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(104, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Раздел, подраздел";
            // 
            // TargetArticle
            // 
            this.TargetArticle.Location = new System.Drawing.Point(116, 70);
            this.TargetArticle.MaxLength = 7;
            this.TargetArticle.Name = "TargetArticle";
            this.TargetArticle.Size = new System.Drawing.Size(79, 20);
            this.TargetArticle.TabIndex = 2;
            this.TargetArticle.TextChanged += new System.EventHandler(this.TargetArticle_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 73);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Целевая статья";
            // 
            // KOSGU
            // 
            this.KOSGU.Location = new System.Drawing.Point(116, 121);
            this.KOSGU.MaxLength = 3;
            this.KOSGU.Name = "KOSGU";
            this.KOSGU.Size = new System.Drawing.Size(79, 20);
            this.KOSGU.TabIndex = 4;
            this.KOSGU.TextChanged += new System.EventHandler(this.KOSGU_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 124);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(43, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "КОСГУ";
            // 
            // AdditionalClassification
            // 
            this.AdditionalClassification.Location = new System.Drawing.Point(116, 147);
            this.AdditionalClassification.Name = "AdditionalClassification";
            this.AdditionalClassification.Size = new System.Drawing.Size(79, 20);
            this.AdditionalClassification.TabIndex = 5;
            this.AdditionalClassification.TextChanged += new System.EventHandler(this.AdditionalClassification_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 150);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(46, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Доп.кл.";
            // 
            // bOK
            // 
            this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(395, 8);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(75, 23);
            this.bOK.TabIndex = 0;
            this.bOK.Text = "ОК";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(476, 8);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 1;
            this.bCancel.Text = "Отмена";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // CostsType
            // 
            this.CostsType.Location = new System.Drawing.Point(116, 96);
            this.CostsType.MaxLength = 3;
            this.CostsType.Name = "CostsType";
            this.CostsType.Size = new System.Drawing.Size(79, 20);
            this.CostsType.TabIndex = 3;
            this.CostsType.TextChanged += new System.EventHandler(this.CostsType_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 99);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(70, 13);
            this.label6.TabIndex = 1;
            this.label6.Text = "Вид расхода";
            // 
            // CustomerCodeDescription
            // 
            this.CustomerCodeDescription.Location = new System.Drawing.Point(218, 18);
            this.CustomerCodeDescription.Name = "CustomerCodeDescription";
            this.CustomerCodeDescription.Size = new System.Drawing.Size(324, 20);
            this.CustomerCodeDescription.TabIndex = 3;
            this.CustomerCodeDescription.Text = "(не найдено)";
            this.CustomerCodeDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FunctionalClassificationDescription
            // 
            this.FunctionalClassificationDescription.Location = new System.Drawing.Point(218, 44);
            this.FunctionalClassificationDescription.Name = "FunctionalClassificationDescription";
            this.FunctionalClassificationDescription.Size = new System.Drawing.Size(324, 20);
            this.FunctionalClassificationDescription.TabIndex = 3;
            this.FunctionalClassificationDescription.Text = "(не найдено)";
            this.FunctionalClassificationDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TargetArticleDescription
            // 
            this.TargetArticleDescription.Location = new System.Drawing.Point(218, 70);
            this.TargetArticleDescription.Name = "TargetArticleDescription";
            this.TargetArticleDescription.Size = new System.Drawing.Size(324, 20);
            this.TargetArticleDescription.TabIndex = 3;
            this.TargetArticleDescription.Text = "(не найдено)";
            this.TargetArticleDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CostsTypeDescription
            // 
            this.CostsTypeDescription.Location = new System.Drawing.Point(218, 96);
            this.CostsTypeDescription.Name = "CostsTypeDescription";
            this.CostsTypeDescription.Size = new System.Drawing.Size(324, 20);
            this.CostsTypeDescription.TabIndex = 3;
            this.CostsTypeDescription.Text = "(не найдено)";
            this.CostsTypeDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // KOSGUDescription
            // 
            this.KOSGUDescription.Location = new System.Drawing.Point(218, 121);
            this.KOSGUDescription.Name = "KOSGUDescription";
            this.KOSGUDescription.Size = new System.Drawing.Size(324, 20);
            this.KOSGUDescription.TabIndex = 3;
            this.KOSGUDescription.Text = "(не найдено)";
            this.KOSGUDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AdditionalClassificationDescription
            // 
            this.AdditionalClassificationDescription.Location = new System.Drawing.Point(218, 147);
            this.AdditionalClassificationDescription.Name = "AdditionalClassificationDescription";
            this.AdditionalClassificationDescription.Size = new System.Drawing.Size(324, 20);
            this.AdditionalClassificationDescription.TabIndex = 3;
            this.AdditionalClassificationDescription.Text = "(не найдено)";
            this.AdditionalClassificationDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NameText
            // 
            this.NameText.Location = new System.Drawing.Point(116, 6);
            this.NameText.Name = "NameText";
            this.NameText.Size = new System.Drawing.Size(407, 20);
            this.NameText.TabIndex = 0;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 9);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(83, 13);
            this.label7.TabIndex = 1;
            this.label7.Text = "Наименование";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 35);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(41, 13);
            this.label8.TabIndex = 1;
            this.label8.Text = "Сумма";
            // 
            // qualifierCodegroupBox
            // 
            this.qualifierCodegroupBox.Controls.Add(this.label9);
            this.qualifierCodegroupBox.Controls.Add(this.label1);
            this.qualifierCodegroupBox.Controls.Add(this.KBKText);
            this.qualifierCodegroupBox.Controls.Add(this.CustomerCode);
            this.qualifierCodegroupBox.Controls.Add(this.AdditionalClassificationDescription);
            this.qualifierCodegroupBox.Controls.Add(this.FunctionalClassification);
            this.qualifierCodegroupBox.Controls.Add(this.KOSGUDescription);
            this.qualifierCodegroupBox.Controls.Add(this.TargetArticle);
            this.qualifierCodegroupBox.Controls.Add(this.CostsTypeDescription);
            this.qualifierCodegroupBox.Controls.Add(this.KOSGU);
            this.qualifierCodegroupBox.Controls.Add(this.TargetArticleDescription);
            this.qualifierCodegroupBox.Controls.Add(this.AdditionalClassification);
            this.qualifierCodegroupBox.Controls.Add(this.FunctionalClassificationDescription);
            this.qualifierCodegroupBox.Controls.Add(this.CostsType);
            this.qualifierCodegroupBox.Controls.Add(this.CustomerCodeDescription);
            this.qualifierCodegroupBox.Controls.Add(this.label2);
            this.qualifierCodegroupBox.Controls.Add(this.label3);
            this.qualifierCodegroupBox.Controls.Add(this.label4);
            this.qualifierCodegroupBox.Controls.Add(this.label6);
            this.qualifierCodegroupBox.Controls.Add(this.label5);
            this.qualifierCodegroupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.qualifierCodegroupBox.Location = new System.Drawing.Point(0, 90);
            this.qualifierCodegroupBox.Name = "qualifierCodegroupBox";
            this.qualifierCodegroupBox.Size = new System.Drawing.Size(567, 205);
            this.qualifierCodegroupBox.TabIndex = 2;
            this.qualifierCodegroupBox.TabStop = false;
            this.qualifierCodegroupBox.Text = "Код";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 176);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(28, 13);
            this.label9.TabIndex = 5;
            this.label9.Text = "КБК";
            // 
            // KBKText
            // 
            this.KBKText.Location = new System.Drawing.Point(116, 173);
            this.KBKText.Name = "KBKText";
            this.KBKText.Size = new System.Drawing.Size(407, 20);
            this.KBKText.TabIndex = 6;
            this.KBKText.TextChanged += new System.EventHandler(this.KBKText_TextChanged);
            this.KBKText.Enter += new System.EventHandler(this.KBKText_Enter);
            this.KBKText.Leave += new System.EventHandler(this.KBKText_Leave);
            // 
            // SumText
            // 
            this.SumText.Location = new System.Drawing.Point(116, 32);
            this.SumText.Name = "SumText";
            this.SumText.Size = new System.Drawing.Size(120, 20);
            this.SumText.TabIndex = 1;
            this.SumText.Enter += new System.EventHandler(this.SumText_Enter);
            this.SumText.Leave += new System.EventHandler(this.SumText_Leave);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.yearUpDown);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.SumText);
            this.panel1.Controls.Add(this.NameText);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(567, 60);
            this.panel1.TabIndex = 0;
            // 
            // yearUpDown
            // 
            this.yearUpDown.Location = new System.Drawing.Point(379, 33);
            this.yearUpDown.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.yearUpDown.Name = "yearUpDown";
            this.yearUpDown.Size = new System.Drawing.Size(144, 20);
            this.yearUpDown.TabIndex = 2;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(310, 35);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(25, 13);
            this.label12.TabIndex = 15;
            this.label12.Text = "Год";
            // 
            // typeBudgetpanel
            // 
            this.typeBudgetpanel.Controls.Add(this.label11);
            this.typeBudgetpanel.Controls.Add(this.typeBudgetComboBox);
            this.typeBudgetpanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.typeBudgetpanel.Location = new System.Drawing.Point(0, 60);
            this.typeBudgetpanel.Name = "typeBudgetpanel";
            this.typeBudgetpanel.Size = new System.Drawing.Size(567, 30);
            this.typeBudgetpanel.TabIndex = 1;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 6);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(74, 13);
            this.label11.TabIndex = 13;
            this.label11.Text = "Вид бюджета";
            // 
            // typeBudgetComboBox
            // 
            this.typeBudgetComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.typeBudgetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeBudgetComboBox.Location = new System.Drawing.Point(116, 3);
            this.typeBudgetComboBox.Name = "typeBudgetComboBox";
            this.typeBudgetComboBox.Size = new System.Drawing.Size(407, 21);
            this.typeBudgetComboBox.TabIndex = 0;
            this.typeBudgetComboBox.SelectedValueChanged += new System.EventHandler(this.typeBudgetComboBox_SelectedValueChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.bCancel);
            this.panel3.Controls.Add(this.bOK);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 330);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(567, 40);
            this.panel3.TabIndex = 4;
            // 
            // qualifierCodePanel
            // 
            this.qualifierCodePanel.Controls.Add(this.codeText);
            this.qualifierCodePanel.Controls.Add(this.label10);
            this.qualifierCodePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.qualifierCodePanel.Location = new System.Drawing.Point(0, 295);
            this.qualifierCodePanel.Name = "qualifierCodePanel";
            this.qualifierCodePanel.Size = new System.Drawing.Size(567, 35);
            this.qualifierCodePanel.TabIndex = 3;
            this.qualifierCodePanel.Visible = false;
            // 
            // codeText
            // 
            this.codeText.Location = new System.Drawing.Point(116, 8);
            this.codeText.MaxLength = 20;
            this.codeText.Name = "codeText";
            this.codeText.Size = new System.Drawing.Size(407, 20);
            this.codeText.TabIndex = 0;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 11);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(28, 13);
            this.label10.TabIndex = 8;
            this.label10.Text = "КБК";
            // 
            // EditKBK
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(567, 370);
            this.Controls.Add(this.qualifierCodePanel);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.qualifierCodegroupBox);
            this.Controls.Add(this.typeBudgetpanel);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(583, 39);
            this.Name = "EditKBK";
            this.ShowIcon = false;
            this.Text = "Выбор КБК";
            this.qualifierCodegroupBox.ResumeLayout(false);
            this.qualifierCodegroupBox.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.yearUpDown)).EndInit();
            this.typeBudgetpanel.ResumeLayout(false);
            this.typeBudgetpanel.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.qualifierCodePanel.ResumeLayout(false);
            this.qualifierCodePanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox CustomerCode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox FunctionalClassification;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox TargetArticle;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox KOSGU;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox AdditionalClassification;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.TextBox CostsType;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label CustomerCodeDescription;
        private System.Windows.Forms.Label FunctionalClassificationDescription;
        private System.Windows.Forms.Label TargetArticleDescription;
        private System.Windows.Forms.Label CostsTypeDescription;
        private System.Windows.Forms.Label KOSGUDescription;
        private System.Windows.Forms.Label AdditionalClassificationDescription;
        private System.Windows.Forms.TextBox NameText;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox qualifierCodegroupBox;
        private System.Windows.Forms.TextBox SumText;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox KBKText;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox typeBudgetComboBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel qualifierCodePanel;
        private System.Windows.Forms.TextBox codeText;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown yearUpDown;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Panel typeBudgetpanel;
    }
}
