namespace Velvotra.Common
{
    partial class EditOrderRemark
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditOrderRemark));
            this.userPanel = new System.Windows.Forms.Panel();
            this.userNameLabel = new System.Windows.Forms.Label();
            this.labelUser = new System.Windows.Forms.Label();
            this.datePanel = new System.Windows.Forms.Panel();
            this.dateLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btUseStandardRemarkText = new System.Windows.Forms.Button();
            this.acceptButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.orderStatusPanel = new System.Windows.Forms.Panel();
            this.orderStatusLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbShowActualRemarkTypes = new System.Windows.Forms.CheckBox();
            this.remarkTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.OrderFieldsComboBox = new System.Windows.Forms.ComboBox();
            this.labelOrderField = new System.Windows.Forms.Label();
            this.nmcPanel = new System.Windows.Forms.Panel();
            this.cbFixedNMC = new System.Windows.Forms.CheckBox();
            this.correctedNmcTextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.nmcTextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.toolTipStandardTextEmpty = new System.Windows.Forms.ToolTip(this.components);
            this.fixedPanel = new System.Windows.Forms.Panel();
            this.labelFixedDate = new System.Windows.Forms.Label();
            this.cbUnFixed = new System.Windows.Forms.CheckBox();
            this.cbFixed = new System.Windows.Forms.CheckBox();
            this.belongToPlanPanel = new System.Windows.Forms.Panel();
            this.cbBelongToPlan = new System.Windows.Forms.CheckBox();
            this.OrderFieldsPanel = new System.Windows.Forms.Panel();
            this.goToOrderFieldButton = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.remarkTextBox = new System.Windows.Forms.TextBox();
            this.numberPanel = new System.Windows.Forms.Panel();
            this.tbCheckNumber = new System.Windows.Forms.TextBox();
            this.numberLabel = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.commentTextBox = new System.Windows.Forms.TextBox();
            this.commentPanel = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.userPanel.SuspendLayout();
            this.datePanel.SuspendLayout();
            this.panel3.SuspendLayout();
            this.orderStatusPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.nmcPanel.SuspendLayout();
            this.fixedPanel.SuspendLayout();
            this.belongToPlanPanel.SuspendLayout();
            this.OrderFieldsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.numberPanel.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.commentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // userPanel
            // 
            this.userPanel.Controls.Add(this.userNameLabel);
            this.userPanel.Controls.Add(this.labelUser);
            this.userPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.userPanel.Location = new System.Drawing.Point(0, 0);
            this.userPanel.Name = "userPanel";
            this.userPanel.Size = new System.Drawing.Size(657, 30);
            this.userPanel.TabIndex = 0;
            // 
            // userNameLabel
            // 
            this.userNameLabel.AutoSize = true;
            this.userNameLabel.Location = new System.Drawing.Point(130, 9);
            this.userNameLabel.Name = "userNameLabel";
            this.userNameLabel.Size = new System.Drawing.Size(0, 13);
            this.userNameLabel.TabIndex = 1;
            // 
            // labelUser
            // 
            this.labelUser.AutoSize = true;
            this.labelUser.Location = new System.Drawing.Point(6, 9);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new System.Drawing.Size(80, 13);
            this.labelUser.TabIndex = 0;
            this.labelUser.Text = "Пользователь";
            // 
            // datePanel
            // 
            this.datePanel.Controls.Add(this.dateLabel);
            this.datePanel.Controls.Add(this.label2);
            this.datePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.datePanel.Location = new System.Drawing.Point(0, 30);
            this.datePanel.Name = "datePanel";
            this.datePanel.Size = new System.Drawing.Size(657, 25);
            this.datePanel.TabIndex = 1;
            // 
            // dateLabel
            // 
            this.dateLabel.AutoSize = true;
            this.dateLabel.Location = new System.Drawing.Point(130, 5);
            this.dateLabel.Name = "dateLabel";
            this.dateLabel.Size = new System.Drawing.Size(0, 13);
            this.dateLabel.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 5);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(33, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Дата";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btUseStandardRemarkText);
            this.panel3.Controls.Add(this.acceptButton);
            this.panel3.Controls.Add(this.cancelButton);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 608);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(657, 32);
            this.panel3.TabIndex = 8;
            // 
            // btUseStandardRemarkText
            // 
            this.btUseStandardRemarkText.Location = new System.Drawing.Point(7, 6);
            this.btUseStandardRemarkText.Name = "btUseStandardRemarkText";
            this.btUseStandardRemarkText.Size = new System.Drawing.Size(243, 23);
            this.btUseStandardRemarkText.TabIndex = 2;
            this.btUseStandardRemarkText.Text = "Использовать стандартную формулировку";
            this.btUseStandardRemarkText.UseVisualStyleBackColor = true;
            this.btUseStandardRemarkText.Click += new System.EventHandler(this.btUseStandardRemarkText_Click);
            // 
            // acceptButton
            // 
            this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.acceptButton.Location = new System.Drawing.Point(489, 6);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size(75, 23);
            this.acceptButton.TabIndex = 0;
            this.acceptButton.Text = "Принять";
            this.acceptButton.UseVisualStyleBackColor = true;
            this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(570, 6);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // orderStatusPanel
            // 
            this.orderStatusPanel.Controls.Add(this.orderStatusLabel);
            this.orderStatusPanel.Controls.Add(this.label3);
            this.orderStatusPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.orderStatusPanel.Location = new System.Drawing.Point(0, 55);
            this.orderStatusPanel.Name = "orderStatusPanel";
            this.orderStatusPanel.Size = new System.Drawing.Size(657, 25);
            this.orderStatusPanel.TabIndex = 2;
            // 
            // orderStatusLabel
            // 
            this.orderStatusLabel.AutoSize = true;
            this.orderStatusLabel.Location = new System.Drawing.Point(130, 5);
            this.orderStatusLabel.Name = "orderStatusLabel";
            this.orderStatusLabel.Size = new System.Drawing.Size(0, 13);
            this.orderStatusLabel.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 5);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Статус заявки";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cbShowActualRemarkTypes);
            this.panel1.Controls.Add(this.remarkTypeComboBox);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 80);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(657, 44);
            this.panel1.TabIndex = 3;
            // 
            // cbShowActualRemarkTypes
            // 
            this.cbShowActualRemarkTypes.AutoSize = true;
            this.cbShowActualRemarkTypes.Location = new System.Drawing.Point(10, 24);
            this.cbShowActualRemarkTypes.Name = "cbShowActualRemarkTypes";
            this.cbShowActualRemarkTypes.Size = new System.Drawing.Size(276, 17);
            this.cbShowActualRemarkTypes.TabIndex = 1;
            this.cbShowActualRemarkTypes.Text = "Показывать только актуальные типы замечаний";
            this.cbShowActualRemarkTypes.UseVisualStyleBackColor = true;
            this.cbShowActualRemarkTypes.CheckedChanged += new System.EventHandler(this.cbShowActualRemarkTypes_CheckedChanged);
            // 
            // remarkTypeComboBox
            // 
            this.remarkTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.remarkTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.remarkTypeComboBox.Location = new System.Drawing.Point(133, 2);
            this.remarkTypeComboBox.Name = "remarkTypeComboBox";
            this.remarkTypeComboBox.Size = new System.Drawing.Size(512, 21);
            this.remarkTypeComboBox.TabIndex = 0;
            this.remarkTypeComboBox.SelectedValueChanged += new System.EventHandler(this.remarkTypeComboBox_SelectedValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 5);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(84, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Тип замечания";
            // 
            // OrderFieldsComboBox
            // 
            this.OrderFieldsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OrderFieldsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.OrderFieldsComboBox.FormattingEnabled = true;
            this.OrderFieldsComboBox.Location = new System.Drawing.Point(133, 12);
            this.OrderFieldsComboBox.Name = "OrderFieldsComboBox";
            this.OrderFieldsComboBox.Size = new System.Drawing.Size(408, 21);
            this.OrderFieldsComboBox.TabIndex = 3;
            // 
            // labelOrderField
            // 
            this.labelOrderField.AutoSize = true;
            this.labelOrderField.Location = new System.Drawing.Point(7, 15);
            this.labelOrderField.Name = "labelOrderField";
            this.labelOrderField.Size = new System.Drawing.Size(72, 13);
            this.labelOrderField.TabIndex = 2;
            this.labelOrderField.Text = "Поле заявки";
            // 
            // nmcPanel
            // 
            this.nmcPanel.Controls.Add(this.cbFixedNMC);
            this.nmcPanel.Controls.Add(this.correctedNmcTextBox);
            this.nmcPanel.Controls.Add(this.label6);
            this.nmcPanel.Controls.Add(this.nmcTextBox);
            this.nmcPanel.Controls.Add(this.label5);
            this.nmcPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.nmcPanel.Location = new System.Drawing.Point(0, 124);
            this.nmcPanel.Name = "nmcPanel";
            this.nmcPanel.Size = new System.Drawing.Size(657, 47);
            this.nmcPanel.TabIndex = 4;
            this.nmcPanel.Visible = false;
            // 
            // cbFixedNMC
            // 
            this.cbFixedNMC.AutoSize = true;
            this.cbFixedNMC.Location = new System.Drawing.Point(9, 24);
            this.cbFixedNMC.Name = "cbFixedNMC";
            this.cbFixedNMC.Size = new System.Drawing.Size(114, 17);
            this.cbFixedNMC.TabIndex = 2;
            this.cbFixedNMC.Text = "НМЦ исправлено";
            this.cbFixedNMC.UseVisualStyleBackColor = true;
            // 
            // correctedNmcTextBox
            // 
            this.correctedNmcTextBox.Location = new System.Drawing.Point(470, 2);
            this.correctedNmcTextBox.Name = "correctedNmcTextBox";
            this.correctedNmcTextBox.Size = new System.Drawing.Size(175, 20);
            this.correctedNmcTextBox.TabIndex = 1;
            this.correctedNmcTextBox.Enter += new System.EventHandler(this.correctedNmcTextBox_Enter);
            this.correctedNmcTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.correctedNmcTextBox_KeyPress);
            this.correctedNmcTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.correctedNmcTextBox_KeyUp);
            this.correctedNmcTextBox.Leave += new System.EventHandler(this.correctedNmcTextBox_Leave);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(321, 5);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(143, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Откорректированная НМЦ";
            // 
            // nmcTextBox
            // 
            this.nmcTextBox.Location = new System.Drawing.Point(133, 2);
            this.nmcTextBox.Name = "nmcTextBox";
            this.nmcTextBox.Size = new System.Drawing.Size(175, 20);
            this.nmcTextBox.TabIndex = 0;
            this.nmcTextBox.Enter += new System.EventHandler(this.nmcTextBox_Enter);
            this.nmcTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.nmcTextBox_KeyPress);
            this.nmcTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nmcTextBox_KeyUp);
            this.nmcTextBox.Leave += new System.EventHandler(this.nmcTextBox_Leave);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 5);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(120, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Корректируемая НМЦ";
            // 
            // fixedPanel
            // 
            this.fixedPanel.Controls.Add(this.labelFixedDate);
            this.fixedPanel.Controls.Add(this.cbUnFixed);
            this.fixedPanel.Controls.Add(this.cbFixed);
            this.fixedPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.fixedPanel.Location = new System.Drawing.Point(0, 171);
            this.fixedPanel.Name = "fixedPanel";
            this.fixedPanel.Size = new System.Drawing.Size(657, 25);
            this.fixedPanel.TabIndex = 5;
            this.fixedPanel.Visible = false;
            // 
            // labelFixedDate
            // 
            this.labelFixedDate.AutoSize = true;
            this.labelFixedDate.Location = new System.Drawing.Point(183, 4);
            this.labelFixedDate.Name = "labelFixedDate";
            this.labelFixedDate.Size = new System.Drawing.Size(0, 13);
            this.labelFixedDate.TabIndex = 20;
            // 
            // cbUnFixed
            // 
            this.cbUnFixed.AutoSize = true;
            this.cbUnFixed.Location = new System.Drawing.Point(324, 3);
            this.cbUnFixed.Name = "cbUnFixed";
            this.cbUnFixed.Size = new System.Drawing.Size(216, 17);
            this.cbUnFixed.TabIndex = 1;
            this.cbUnFixed.Text = "Замечание заказчиком не устранено";
            this.cbUnFixed.UseVisualStyleBackColor = true;
            this.cbUnFixed.CheckedChanged += new System.EventHandler(this.cbUnFixed_CheckedChanged);
            // 
            // cbFixed
            // 
            this.cbFixed.AutoSize = true;
            this.cbFixed.Location = new System.Drawing.Point(9, 3);
            this.cbFixed.Name = "cbFixed";
            this.cbFixed.Size = new System.Drawing.Size(145, 17);
            this.cbFixed.TabIndex = 0;
            this.cbFixed.Text = "Замечание исправлено";
            this.cbFixed.UseVisualStyleBackColor = true;
            this.cbFixed.CheckedChanged += new System.EventHandler(this.cbFixed_CheckedChanged);
            // 
            // belongToPlanPanel
            // 
            this.belongToPlanPanel.Controls.Add(this.cbBelongToPlan);
            this.belongToPlanPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.belongToPlanPanel.Location = new System.Drawing.Point(0, 196);
            this.belongToPlanPanel.Name = "belongToPlanPanel";
            this.belongToPlanPanel.Size = new System.Drawing.Size(657, 25);
            this.belongToPlanPanel.TabIndex = 6;
            // 
            // cbBelongToPlan
            // 
            this.cbBelongToPlan.AutoSize = true;
            this.cbBelongToPlan.Location = new System.Drawing.Point(9, 3);
            this.cbBelongToPlan.Name = "cbBelongToPlan";
            this.cbBelongToPlan.Size = new System.Drawing.Size(166, 17);
            this.cbBelongToPlan.TabIndex = 0;
            this.cbBelongToPlan.Text = "Относится к плану-графику";
            this.cbBelongToPlan.UseVisualStyleBackColor = true;
            // 
            // OrderFieldsPanel
            // 
            this.OrderFieldsPanel.Controls.Add(this.goToOrderFieldButton);
            this.OrderFieldsPanel.Controls.Add(this.OrderFieldsComboBox);
            this.OrderFieldsPanel.Controls.Add(this.labelOrderField);
            this.OrderFieldsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.OrderFieldsPanel.Location = new System.Drawing.Point(0, 221);
            this.OrderFieldsPanel.Name = "OrderFieldsPanel";
            this.OrderFieldsPanel.Size = new System.Drawing.Size(657, 41);
            this.OrderFieldsPanel.TabIndex = 3;
            // 
            // goToOrderFieldButton
            // 
            this.goToOrderFieldButton.Location = new System.Drawing.Point(547, 4);
            this.goToOrderFieldButton.Name = "goToOrderFieldButton";
            this.goToOrderFieldButton.Size = new System.Drawing.Size(98, 34);
            this.goToOrderFieldButton.TabIndex = 4;
            this.goToOrderFieldButton.Text = "Перейти к полю заявки";
            this.goToOrderFieldButton.UseVisualStyleBackColor = true;
            this.goToOrderFieldButton.Click += new System.EventHandler(this.goToOrderFieldButton_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 262);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Size = new System.Drawing.Size(657, 346);
            this.splitContainer1.SplitterDistance = 200;
            this.splitContainer1.TabIndex = 9;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.remarkTextBox);
            this.groupBox1.Controls.Add(this.numberPanel);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(657, 200);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Описание";
            // 
            // remarkTextBox
            // 
            this.remarkTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.remarkTextBox.Location = new System.Drawing.Point(3, 40);
            this.remarkTextBox.MaxLength = 640000;
            this.remarkTextBox.Multiline = true;
            this.remarkTextBox.Name = "remarkTextBox";
            this.remarkTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.remarkTextBox.Size = new System.Drawing.Size(651, 157);
            this.remarkTextBox.TabIndex = 0;
            // 
            // numberPanel
            // 
            this.numberPanel.Controls.Add(this.tbCheckNumber);
            this.numberPanel.Controls.Add(this.numberLabel);
            this.numberPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.numberPanel.Location = new System.Drawing.Point(3, 16);
            this.numberPanel.Name = "numberPanel";
            this.numberPanel.Size = new System.Drawing.Size(651, 24);
            this.numberPanel.TabIndex = 1;
            // 
            // tbCheckNumber
            // 
            this.tbCheckNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCheckNumber.Location = new System.Drawing.Point(99, 3);
            this.tbCheckNumber.Name = "tbCheckNumber";
            this.tbCheckNumber.Size = new System.Drawing.Size(534, 20);
            this.tbCheckNumber.TabIndex = 1;
            // 
            // numberLabel
            // 
            this.numberLabel.AutoSize = true;
            this.numberLabel.Location = new System.Drawing.Point(1, 6);
            this.numberLabel.Name = "numberLabel";
            this.numberLabel.Size = new System.Drawing.Size(92, 13);
            this.numberLabel.TabIndex = 0;
            this.numberLabel.Text = "Номер проверки";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.commentTextBox);
            this.groupBox2.Controls.Add(this.commentPanel);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(657, 142);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Мотивированный отказ заказчика от исправления замечания";
            // 
            // commentTextBox
            // 
            this.commentTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commentTextBox.Location = new System.Drawing.Point(3, 16);
            this.commentTextBox.MaxLength = 640000;
            this.commentTextBox.Multiline = true;
            this.commentTextBox.Name = "commentTextBox";
            this.commentTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.commentTextBox.Size = new System.Drawing.Size(651, 91);
            this.commentTextBox.TabIndex = 1;
            // 
            // commentPanel
            // 
            this.commentPanel.Controls.Add(this.button1);
            this.commentPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.commentPanel.Location = new System.Drawing.Point(3, 107);
            this.commentPanel.Name = "commentPanel";
            this.commentPanel.Size = new System.Drawing.Size(651, 32);
            this.commentPanel.TabIndex = 2;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Image = global::Velvotra.Common.Properties.Resources.accept;
            this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.Location = new System.Drawing.Point(6, 6);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(241, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Принять комментарий";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // EditOrderRemark
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(657, 640);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.OrderFieldsPanel);
            this.Controls.Add(this.belongToPlanPanel);
            this.Controls.Add(this.fixedPanel);
            this.Controls.Add(this.nmcPanel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.orderStatusPanel);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.datePanel);
            this.Controls.Add(this.userPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EditOrderRemark";
            this.Text = "Замечание";
            this.userPanel.ResumeLayout(false);
            this.userPanel.PerformLayout();
            this.datePanel.ResumeLayout(false);
            this.datePanel.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.orderStatusPanel.ResumeLayout(false);
            this.orderStatusPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.nmcPanel.ResumeLayout(false);
            this.nmcPanel.PerformLayout();
            this.fixedPanel.ResumeLayout(false);
            this.fixedPanel.PerformLayout();
            this.belongToPlanPanel.ResumeLayout(false);
            this.belongToPlanPanel.PerformLayout();
            this.OrderFieldsPanel.ResumeLayout(false);
            this.OrderFieldsPanel.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.numberPanel.ResumeLayout(false);
            this.numberPanel.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.commentPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel userPanel;
        private System.Windows.Forms.Label labelUser;
        private System.Windows.Forms.Panel datePanel;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label userNameLabel;
        private System.Windows.Forms.Label dateLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button acceptButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Panel orderStatusPanel;
        private System.Windows.Forms.Label orderStatusLabel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox remarkTypeComboBox;
        private System.Windows.Forms.Panel nmcPanel;
        private System.Windows.Forms.TextBox correctedNmcTextBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox nmcTextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btUseStandardRemarkText;
        private System.Windows.Forms.ToolTip toolTipStandardTextEmpty;
        private System.Windows.Forms.CheckBox cbFixedNMC;
        private System.Windows.Forms.CheckBox cbShowActualRemarkTypes;
        private System.Windows.Forms.Panel fixedPanel;
        private System.Windows.Forms.CheckBox cbFixed;
        private System.Windows.Forms.Panel belongToPlanPanel;
        private System.Windows.Forms.CheckBox cbBelongToPlan;
        private System.Windows.Forms.CheckBox cbUnFixed;
        private System.Windows.Forms.ComboBox OrderFieldsComboBox;
        private System.Windows.Forms.Label labelOrderField;
        private System.Windows.Forms.Panel OrderFieldsPanel;
        private System.Windows.Forms.Label labelFixedDate;
        private System.Windows.Forms.Button goToOrderFieldButton;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox remarkTextBox;
        private System.Windows.Forms.Panel numberPanel;
        private System.Windows.Forms.TextBox tbCheckNumber;
        private System.Windows.Forms.Label numberLabel;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox commentTextBox;
        private System.Windows.Forms.Panel commentPanel;
        private System.Windows.Forms.Button button1;
    }
}
