namespace Velvotra.Common
{
    partial class QuotationQueryOffer_Form
    {
        /// <summary>
        /// Создание и размещение элементов управления формы.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuotationQueryOffer_Form));
            this.labelSent = new System.Windows.Forms.Label();
            this.listOfferPos = new Velvotra.Controls.GlacialList();
            this.buttonAddPos = new System.Windows.Forms.Button();
            this.buttonDeletePos = new System.Windows.Forms.Button();
            this.buttonPrint = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSend = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.panelEdit = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonToggle = new System.Windows.Forms.Button();
            this.panelInformation = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxOfferPrice = new System.Windows.Forms.TextBox();
            this.textBoxCoverName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.labelComp_Name = new System.Windows.Forms.Label();
            this.labelCompCode = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonCandidateCard = new System.Windows.Forms.Button();
            this.panelEdit.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelInformation.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSent
            // 
            this.labelSent.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelSent.Location = new System.Drawing.Point(0, 152);
            this.labelSent.Name = "labelSent";
            this.labelSent.Size = new System.Drawing.Size(840, 24);
            this.labelSent.TabIndex = 0;
            // 
            // listOfferPos
            // 
            this.listOfferPos.AlternateBackground = System.Drawing.Color.DarkGreen;
            this.listOfferPos.AutoHeight = false;
            this.listOfferPos.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.listOfferPos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listOfferPos.GridColor = System.Drawing.Color.LightGray;
            this.listOfferPos.GridLines = Velvotra.Controls.GLGridLines.gridBoth;
            this.listOfferPos.GridLineStyle = Velvotra.Controls.GLGridLineStyles.gridSolid;
            this.listOfferPos.GridTypes = Velvotra.Controls.GLGridTypes.gridOnExists;
            this.listOfferPos.HeaderHeight = 22;
            this.listOfferPos.HotTrackingColor = System.Drawing.Color.LightGray;
            this.listOfferPos.HoverTime = 1;
            this.listOfferPos.ImageList = null;
            this.listOfferPos.ItemHeight = 17;
            this.listOfferPos.Location = new System.Drawing.Point(0, 224);
            this.listOfferPos.Name = "listOfferPos";
            this.listOfferPos.SelectedTextColor = System.Drawing.Color.White;
            this.listOfferPos.SelectionColor = System.Drawing.Color.DarkBlue;
            this.listOfferPos.Size = new System.Drawing.Size(840, 246);
            this.listOfferPos.SuperFlatHeaderColor = System.Drawing.Color.White;
            this.listOfferPos.TabIndex = 1;
            this.listOfferPos.DoubleClick += new System.EventHandler(this.listOfferPos_DoubleClick);
            this.listOfferPos.EmbeddedControlActivating += new Velvotra.Controls.EmbeddedControlEventHandler(this.listOfferPos_EmbeddedControlActivating);
            this.listOfferPos.Resize += new System.EventHandler(this.listOfferPos_Resize);
            // 
            // buttonAddPos
            // 
            this.buttonAddPos.Image = ((System.Drawing.Image)(resources.GetObject("buttonAddPos.Image")));
            this.buttonAddPos.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAddPos.Location = new System.Drawing.Point(8, 4);
            this.buttonAddPos.Name = "buttonAddPos";
            this.buttonAddPos.Size = new System.Drawing.Size(80, 24);
            this.buttonAddPos.TabIndex = 2;
            this.buttonAddPos.Text = "Добавить";
            this.buttonAddPos.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAddPos.Visible = false;
            this.buttonAddPos.Click += new System.EventHandler(this.buttonAddPos_Click);
            // 
            // buttonDeletePos
            // 
            this.buttonDeletePos.Image = ((System.Drawing.Image)(resources.GetObject("buttonDeletePos.Image")));
            this.buttonDeletePos.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDeletePos.Location = new System.Drawing.Point(96, 4);
            this.buttonDeletePos.Name = "buttonDeletePos";
            this.buttonDeletePos.Size = new System.Drawing.Size(80, 24);
            this.buttonDeletePos.TabIndex = 3;
            this.buttonDeletePos.Text = "Удалить";
            this.buttonDeletePos.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonDeletePos.Visible = false;
            this.buttonDeletePos.Click += new System.EventHandler(this.buttonDeletePos_Click);
            // 
            // buttonPrint
            // 
            this.buttonPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonPrint.Image = ((System.Drawing.Image)(resources.GetObject("buttonPrint.Image")));
            this.buttonPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonPrint.Location = new System.Drawing.Point(3, 5);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new System.Drawing.Size(88, 32);
            this.buttonPrint.TabIndex = 5;
            this.buttonPrint.Text = "Печать";
            this.buttonPrint.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.buttonCancel.Location = new System.Drawing.Point(749, 5);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(88, 32);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Закрыть";
            // 
            // buttonSend
            // 
            this.buttonSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSend.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonSend.Image = ((System.Drawing.Image)(resources.GetObject("buttonSend.Image")));
            this.buttonSend.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSend.Location = new System.Drawing.Point(655, 5);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(88, 32);
            this.buttonSend.TabIndex = 5;
            this.buttonSend.Text = "Отправить";
            this.buttonSend.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.Image = ((System.Drawing.Image)(resources.GetObject("buttonSave.Image")));
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSave.Location = new System.Drawing.Point(561, 5);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(88, 32);
            this.buttonSave.TabIndex = 5;
            this.buttonSave.Text = "Сохранить";
            this.buttonSave.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.buttonAddPos);
            this.panelEdit.Controls.Add(this.buttonDeletePos);
            this.panelEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEdit.Location = new System.Drawing.Point(0, 192);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(840, 32);
            this.panelEdit.TabIndex = 6;
            this.panelEdit.Visible = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonToggle);
            this.panel1.Controls.Add(this.buttonCancel);
            this.panel1.Controls.Add(this.buttonSend);
            this.panel1.Controls.Add(this.buttonSave);
            this.panel1.Controls.Add(this.buttonPrint);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 470);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(840, 40);
            this.panel1.TabIndex = 7;
            // 
            // buttonToggle
            // 
            this.buttonToggle.Location = new System.Drawing.Point(447, 5);
            this.buttonToggle.Name = "buttonToggle";
            this.buttonToggle.Size = new System.Drawing.Size(88, 32);
            this.buttonToggle.TabIndex = 6;
            this.buttonToggle.Text = "Переключить";
            this.buttonToggle.UseVisualStyleBackColor = true;
            this.buttonToggle.Click += new System.EventHandler(this.buttonToggle_Click);
            // 
            // panelInformation
            // 
            this.panelInformation.Controls.Add(this.buttonCandidateCard);
            this.panelInformation.Controls.Add(this.label5);
            this.panelInformation.Controls.Add(this.label4);
            this.panelInformation.Controls.Add(this.textBoxOfferPrice);
            this.panelInformation.Controls.Add(this.textBoxCoverName);
            this.panelInformation.Controls.Add(this.label2);
            this.panelInformation.Controls.Add(this.labelComp_Name);
            this.panelInformation.Controls.Add(this.labelCompCode);
            this.panelInformation.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelInformation.Location = new System.Drawing.Point(0, 0);
            this.panelInformation.Name = "panelInformation";
            this.panelInformation.Size = new System.Drawing.Size(840, 152);
            this.panelInformation.TabIndex = 8;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 32);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(152, 23);
            this.label5.TabIndex = 9;
            this.label5.Text = "Наименование котировки";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 120);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(168, 23);
            this.label4.TabIndex = 7;
            this.label4.Text = "Предлагаемая цена контракта";
            // 
            // textBoxOfferPrice
            // 
            this.textBoxOfferPrice.Location = new System.Drawing.Point(184, 120);
            this.textBoxOfferPrice.Name = "textBoxOfferPrice";
            this.textBoxOfferPrice.Size = new System.Drawing.Size(176, 20);
            this.textBoxOfferPrice.TabIndex = 6;
            this.textBoxOfferPrice.Leave += new System.EventHandler(this.textBoxOfferPrice_Leave);
            this.textBoxOfferPrice.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxOfferPrice_KeyPress);
            this.textBoxOfferPrice.Enter += new System.EventHandler(this.textBoxOfferPrice_Enter);
            // 
            // textBoxCoverName
            // 
            this.textBoxCoverName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCoverName.Location = new System.Drawing.Point(184, 64);
            this.textBoxCoverName.Multiline = true;
            this.textBoxCoverName.Name = "textBoxCoverName";
            this.textBoxCoverName.Size = new System.Drawing.Size(648, 40);
            this.textBoxCoverName.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(160, 23);
            this.label2.TabIndex = 4;
            this.label2.Text = "Предмет запроса котировок";
            // 
            // labelComp_Name
            // 
            this.labelComp_Name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelComp_Name.Location = new System.Drawing.Point(184, 32);
            this.labelComp_Name.Name = "labelComp_Name";
            this.labelComp_Name.Size = new System.Drawing.Size(567, 32);
            this.labelComp_Name.TabIndex = 3;
            // 
            // labelCompCode
            // 
            this.labelCompCode.Location = new System.Drawing.Point(8, 8);
            this.labelCompCode.Name = "labelCompCode";
            this.labelCompCode.Size = new System.Drawing.Size(718, 24);
            this.labelCompCode.TabIndex = 2;
            this.labelCompCode.Text = "Котировочная заявка на №";
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(0, 176);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(840, 16);
            this.label1.TabIndex = 9;
            this.label1.Text = "Позиции котировочной заявки";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonCandidateCard
            // 
            this.buttonCandidateCard.Location = new System.Drawing.Point(757, 8);
            this.buttonCandidateCard.Name = "buttonCandidateCard";
            this.buttonCandidateCard.Size = new System.Drawing.Size(75, 47);
            this.buttonCandidateCard.TabIndex = 10;
            this.buttonCandidateCard.Text = "Карточка участника";
            this.buttonCandidateCard.UseVisualStyleBackColor = true;
            this.buttonCandidateCard.Click += new System.EventHandler(this.buttonCandidateCard_Click);
            // 
            // QuotationQueryOffer_Form
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(840, 510);
            this.Controls.Add(this.listOfferPos);
            this.Controls.Add(this.panelEdit);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelSent);
            this.Controls.Add(this.panelInformation);
            this.Name = "QuotationQueryOffer_Form";
            this.Text = "Котировочная заявка";
            this.panelEdit.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panelInformation.ResumeLayout(false);
            this.panelInformation.PerformLayout();
            this.ResumeLayout(false);
        }

        private Velvotra.Controls.GlacialList listOfferPos;
        private System.Windows.Forms.Button buttonAddPos;
        private System.Windows.Forms.Button buttonDeletePos;
        private System.Windows.Forms.Button buttonPrint;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonSend;
        private System.Windows.Forms.Panel panelEdit;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelSent;
        private System.Windows.Forms.Panel panelInformation;
        private System.Windows.Forms.Label labelCompCode;
        private System.Windows.Forms.Label labelComp_Name;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxCoverName;
        private System.Windows.Forms.TextBox textBoxOfferPrice;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button buttonToggle;
        private System.Windows.Forms.Button buttonCandidateCard;
    }
}
