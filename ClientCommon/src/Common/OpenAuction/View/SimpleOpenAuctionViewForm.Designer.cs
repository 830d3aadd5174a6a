using System;
using System.ComponentModel;
using System.Windows.Forms;
using Velvotra.Messages.OpenAuction;
using Velvotra.Messages.Tools;

namespace Velvotra.Common.OpenAuction.View
{
    public class SimpleOpenAuctionViewForm : Form, IOpenAuctionViewForm
    {
        /// <summary>
        /// Occurs when form is closed.
        /// </summary>
        public event EventHandler ClosedForm;
        /// <summary>
        /// Handles the Closed event of the SimpleOpenAuctionViewForm control.
        /// Raises ClosedForm evet.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void SimpleOpenAuctionViewForm_Closed(object sender, EventArgs e)
        {
            if (ClosedForm != null)
                ClosedForm(this, EventArgs.Empty);
        }        
        private RadioButton[] _lotSteps;
        private Label[] _lotStepProcentes;
        private TabPage tabpMainInfo;
        private Label lblStartPrice;
        public TextBox tbStartPrice;
        private Label customerLabel;
        private Label openAuctionLabel;
        private Label competitionNameLabel;
        private Label competitionNumberLabel;
        private Panel losStepsPanel;
        private RadioButton lotStepRadioButton01;
        private RadioButton lotStepRadioButton02;
        private RadioButton lotStepRadioButton03;
        private RadioButton lotStepRadioButton04;
        private RadioButton lotStepRadioButton05;
        private RadioButton lotStepRadioButton06;
        private RadioButton lotStepRadioButton07;
        private RadioButton lotStepRadioButton08;
        private RadioButton lotStepRadioButton09;
        private RadioButton lotStepRadioButton10;
        private Label lotStepProcLabel10;
        private Label lotStepProcLabel09;
        private Label lotStepProcLabel08;
        private Label lotStepProcLabel07;
        private Label lotStepProcLabel06;
        private Label lotStepProcLabel05;
        private Label lotStepProcLabel04;
        private Label lotStepProcLabel03;
        private Label lotStepProcLabel02;
        private Label lotStepProcLabel01;
        private Label lotNameLabel;
        private Label lotNumberLabel;
        private Label customerNameLabel;
        private OpenAuctionInfoUserControl openAuctionInfo;
        private Panel titlePanel;
        private Panel lotInfoPanel;
        private Panel messagePanel;
        private Label upMessageLabel;
        private Panel candidatesPanel;
        private ListView candidateAccessingListView;
        private ColumnHeader cardNumberColumnHeader;
        private ColumnHeader candidateNameColumnHeader;
        private Label candidatesLabel;
        private Splitter candidatesSplitter;
        private Label lotClosedLabel;
        public Panel pnlBestOffer;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblBestOffer;
        public System.Windows.Forms.TextBox tbBestOfferCandCard;
        public System.Windows.Forms.TextBox tbBestOfferSum;
        public System.Windows.Forms.TextBox tbBestOfferCandName;
        public Panel pnlExBestOffer;
        public System.Windows.Forms.TextBox tbExBestOfferSum;
        public System.Windows.Forms.TextBox tbExBestOfferCandCard;
        public System.Windows.Forms.TextBox tbExBestOfferCandName;
        private System.Windows.Forms.Label lblExLastOffer;
        private Label label3;
        private Label label4;
        private Panel currentOfferPanel;
        private Label lblLotStep;
        public TextBox tbCurrentOfferPrice;
        public System.Windows.Forms.TextBox tbLotStepProc;
        public System.Windows.Forms.TextBox tbLotStep;
        private Label LblSum_Lot;
        private Panel mainOfferPanel;
        private Panel mainPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleOpenAuctionViewForm"/> class.
        /// </summary>
        public SimpleOpenAuctionViewForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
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
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SimpleOpenAuctionViewForm));
            this.losStepsPanel = new System.Windows.Forms.Panel();
            this.lotStepProcLabel10 = new System.Windows.Forms.Label();
            this.lotStepRadioButton10 = new System.Windows.Forms.RadioButton();
            this.lotStepProcLabel09 = new System.Windows.Forms.Label();
            this.lotStepRadioButton09 = new System.Windows.Forms.RadioButton();
            this.lotStepProcLabel08 = new System.Windows.Forms.Label();
            this.lotStepRadioButton08 = new System.Windows.Forms.RadioButton();
            this.lotStepProcLabel07 = new System.Windows.Forms.Label();
            this.lotStepRadioButton07 = new System.Windows.Forms.RadioButton();
            this.lotStepProcLabel06 = new System.Windows.Forms.Label();
            this.lotStepRadioButton06 = new System.Windows.Forms.RadioButton();
            this.lotStepProcLabel05 = new System.Windows.Forms.Label();
            this.lotStepRadioButton05 = new System.Windows.Forms.RadioButton();
            this.lotStepProcLabel04 = new System.Windows.Forms.Label();
            this.lotStepRadioButton04 = new System.Windows.Forms.RadioButton();
            this.lotStepProcLabel03 = new System.Windows.Forms.Label();
            this.lotStepRadioButton03 = new System.Windows.Forms.RadioButton();
            this.lotStepProcLabel02 = new System.Windows.Forms.Label();
            this.lotStepRadioButton02 = new System.Windows.Forms.RadioButton();
            this.lotStepProcLabel01 = new System.Windows.Forms.Label();
            this.lotStepRadioButton01 = new System.Windows.Forms.RadioButton();
            this.lblStartPrice = new System.Windows.Forms.Label();
            this.tbStartPrice = new System.Windows.Forms.TextBox();
            this.tabpMainInfo = new System.Windows.Forms.TabPage();
            this.lotNumberLabel = new System.Windows.Forms.Label();
            this.titlePanel = new System.Windows.Forms.Panel();
            this.competitionNumberLabel = new System.Windows.Forms.Label();
            this.competitionNameLabel = new System.Windows.Forms.Label();
            this.openAuctionLabel = new System.Windows.Forms.Label();
            this.customerNameLabel = new System.Windows.Forms.Label();
            this.lotNameLabel = new System.Windows.Forms.Label();
            this.customerLabel = new System.Windows.Forms.Label();
            this.lotInfoPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.currentOfferPanel = new System.Windows.Forms.Panel();
            this.lblLotStep = new System.Windows.Forms.Label();
            this.tbCurrentOfferPrice = new System.Windows.Forms.TextBox();
            this.tbLotStepProc = new System.Windows.Forms.TextBox();
            this.tbLotStep = new System.Windows.Forms.TextBox();
            this.LblSum_Lot = new System.Windows.Forms.Label();
            this.pnlExBestOffer = new System.Windows.Forms.Panel();
            this.tbExBestOfferSum = new System.Windows.Forms.TextBox();
            this.tbExBestOfferCandCard = new System.Windows.Forms.TextBox();
            this.tbExBestOfferCandName = new System.Windows.Forms.TextBox();
            this.lblExLastOffer = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.pnlBestOffer = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblBestOffer = new System.Windows.Forms.Label();
            this.tbBestOfferCandCard = new System.Windows.Forms.TextBox();
            this.tbBestOfferSum = new System.Windows.Forms.TextBox();
            this.tbBestOfferCandName = new System.Windows.Forms.TextBox();
            this.lotClosedLabel = new System.Windows.Forms.Label();
            this.messagePanel = new System.Windows.Forms.Panel();
            this.upMessageLabel = new System.Windows.Forms.Label();
            this.candidatesPanel = new System.Windows.Forms.Panel();
            this.candidateAccessingListView = new System.Windows.Forms.ListView();
            this.cardNumberColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.candidateNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.candidatesLabel = new System.Windows.Forms.Label();
            this.candidatesSplitter = new System.Windows.Forms.Splitter();
            this.mainOfferPanel = new System.Windows.Forms.Panel();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.openAuctionInfo = new OpenAuctionInfoUserControl();
            this.losStepsPanel.SuspendLayout();
            this.titlePanel.SuspendLayout();
            this.lotInfoPanel.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.currentOfferPanel.SuspendLayout();
            this.pnlExBestOffer.SuspendLayout();
            this.pnlBestOffer.SuspendLayout();
            this.messagePanel.SuspendLayout();
            this.candidatesPanel.SuspendLayout();
            this.mainOfferPanel.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // losStepsPanel
            // 
            this.losStepsPanel.Controls.Add(this.lotStepProcLabel10);
            this.losStepsPanel.Controls.Add(this.lotStepRadioButton10);
            this.losStepsPanel.Controls.Add(this.lotStepProcLabel09);
            this.losStepsPanel.Controls.Add(this.lotStepRadioButton09);
            this.losStepsPanel.Controls.Add(this.lotStepProcLabel08);
            this.losStepsPanel.Controls.Add(this.lotStepRadioButton08);
            this.losStepsPanel.Controls.Add(this.lotStepProcLabel07);
            this.losStepsPanel.Controls.Add(this.lotStepRadioButton07);
            this.losStepsPanel.Controls.Add(this.lotStepProcLabel06);
            this.losStepsPanel.Controls.Add(this.lotStepRadioButton06);
            this.losStepsPanel.Controls.Add(this.lotStepProcLabel05);
            this.losStepsPanel.Controls.Add(this.lotStepRadioButton05);
            this.losStepsPanel.Controls.Add(this.lotStepProcLabel04);
            this.losStepsPanel.Controls.Add(this.lotStepRadioButton04);
            this.losStepsPanel.Controls.Add(this.lotStepProcLabel03);
            this.losStepsPanel.Controls.Add(this.lotStepRadioButton03);
            this.losStepsPanel.Controls.Add(this.lotStepProcLabel02);
            this.losStepsPanel.Controls.Add(this.lotStepRadioButton02);
            this.losStepsPanel.Controls.Add(this.lotStepProcLabel01);
            this.losStepsPanel.Controls.Add(this.lotStepRadioButton01);
            this.losStepsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.losStepsPanel.Location = new System.Drawing.Point(0, 650);
            this.losStepsPanel.Name = "losStepsPanel";
            this.losStepsPanel.Size = new System.Drawing.Size(1016, 84);
            this.losStepsPanel.TabIndex = 59;
            // 
            // lotStepProcLabel10
            // 
            this.lotStepProcLabel10.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepProcLabel10.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lotStepProcLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepProcLabel10.Location = new System.Drawing.Point(792, 56);
            this.lotStepProcLabel10.Name = "lotStepProcLabel10";
            this.lotStepProcLabel10.Size = new System.Drawing.Size(64, 16);
            this.lotStepProcLabel10.TabIndex = 19;
            this.lotStepProcLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lotStepRadioButton10
            // 
            this.lotStepRadioButton10.AutoCheck = false;
            this.lotStepRadioButton10.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepRadioButton10.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lotStepRadioButton10.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lotStepRadioButton10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepRadioButton10.Location = new System.Drawing.Point(792, 8);
            this.lotStepRadioButton10.Name = "lotStepRadioButton10";
            this.lotStepRadioButton10.Size = new System.Drawing.Size(64, 49);
            this.lotStepRadioButton10.TabIndex = 18;
            this.lotStepRadioButton10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lotStepRadioButton10.UseVisualStyleBackColor = false;
            // 
            // lotStepProcLabel09
            // 
            this.lotStepProcLabel09.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepProcLabel09.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lotStepProcLabel09.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepProcLabel09.Location = new System.Drawing.Point(720, 56);
            this.lotStepProcLabel09.Name = "lotStepProcLabel09";
            this.lotStepProcLabel09.Size = new System.Drawing.Size(64, 16);
            this.lotStepProcLabel09.TabIndex = 17;
            this.lotStepProcLabel09.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lotStepRadioButton09
            // 
            this.lotStepRadioButton09.AutoCheck = false;
            this.lotStepRadioButton09.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepRadioButton09.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lotStepRadioButton09.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lotStepRadioButton09.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepRadioButton09.Location = new System.Drawing.Point(720, 7);
            this.lotStepRadioButton09.Name = "lotStepRadioButton09";
            this.lotStepRadioButton09.Size = new System.Drawing.Size(64, 49);
            this.lotStepRadioButton09.TabIndex = 16;
            this.lotStepRadioButton09.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lotStepRadioButton09.UseVisualStyleBackColor = false;
            // 
            // lotStepProcLabel08
            // 
            this.lotStepProcLabel08.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepProcLabel08.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lotStepProcLabel08.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepProcLabel08.Location = new System.Drawing.Point(648, 56);
            this.lotStepProcLabel08.Name = "lotStepProcLabel08";
            this.lotStepProcLabel08.Size = new System.Drawing.Size(64, 16);
            this.lotStepProcLabel08.TabIndex = 15;
            this.lotStepProcLabel08.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lotStepRadioButton08
            // 
            this.lotStepRadioButton08.AutoCheck = false;
            this.lotStepRadioButton08.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepRadioButton08.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lotStepRadioButton08.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lotStepRadioButton08.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepRadioButton08.Location = new System.Drawing.Point(648, 8);
            this.lotStepRadioButton08.Name = "lotStepRadioButton08";
            this.lotStepRadioButton08.Size = new System.Drawing.Size(64, 49);
            this.lotStepRadioButton08.TabIndex = 14;
            this.lotStepRadioButton08.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lotStepRadioButton08.UseVisualStyleBackColor = false;
            // 
            // lotStepProcLabel07
            // 
            this.lotStepProcLabel07.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepProcLabel07.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lotStepProcLabel07.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepProcLabel07.Location = new System.Drawing.Point(576, 56);
            this.lotStepProcLabel07.Name = "lotStepProcLabel07";
            this.lotStepProcLabel07.Size = new System.Drawing.Size(64, 16);
            this.lotStepProcLabel07.TabIndex = 13;
            this.lotStepProcLabel07.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lotStepRadioButton07
            // 
            this.lotStepRadioButton07.AutoCheck = false;
            this.lotStepRadioButton07.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepRadioButton07.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lotStepRadioButton07.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lotStepRadioButton07.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepRadioButton07.Location = new System.Drawing.Point(576, 7);
            this.lotStepRadioButton07.Name = "lotStepRadioButton07";
            this.lotStepRadioButton07.Size = new System.Drawing.Size(64, 49);
            this.lotStepRadioButton07.TabIndex = 12;
            this.lotStepRadioButton07.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lotStepRadioButton07.UseVisualStyleBackColor = false;
            // 
            // lotStepProcLabel06
            // 
            this.lotStepProcLabel06.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepProcLabel06.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lotStepProcLabel06.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepProcLabel06.Location = new System.Drawing.Point(504, 56);
            this.lotStepProcLabel06.Name = "lotStepProcLabel06";
            this.lotStepProcLabel06.Size = new System.Drawing.Size(64, 16);
            this.lotStepProcLabel06.TabIndex = 11;
            this.lotStepProcLabel06.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lotStepRadioButton06
            // 
            this.lotStepRadioButton06.AutoCheck = false;
            this.lotStepRadioButton06.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepRadioButton06.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lotStepRadioButton06.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lotStepRadioButton06.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepRadioButton06.Location = new System.Drawing.Point(504, 8);
            this.lotStepRadioButton06.Name = "lotStepRadioButton06";
            this.lotStepRadioButton06.Size = new System.Drawing.Size(64, 49);
            this.lotStepRadioButton06.TabIndex = 10;
            this.lotStepRadioButton06.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lotStepRadioButton06.UseVisualStyleBackColor = false;
            // 
            // lotStepProcLabel05
            // 
            this.lotStepProcLabel05.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepProcLabel05.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lotStepProcLabel05.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepProcLabel05.Location = new System.Drawing.Point(432, 56);
            this.lotStepProcLabel05.Name = "lotStepProcLabel05";
            this.lotStepProcLabel05.Size = new System.Drawing.Size(64, 16);
            this.lotStepProcLabel05.TabIndex = 9;
            this.lotStepProcLabel05.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lotStepRadioButton05
            // 
            this.lotStepRadioButton05.AutoCheck = false;
            this.lotStepRadioButton05.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepRadioButton05.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lotStepRadioButton05.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lotStepRadioButton05.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepRadioButton05.Location = new System.Drawing.Point(432, 7);
            this.lotStepRadioButton05.Name = "lotStepRadioButton05";
            this.lotStepRadioButton05.Size = new System.Drawing.Size(64, 49);
            this.lotStepRadioButton05.TabIndex = 8;
            this.lotStepRadioButton05.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lotStepRadioButton05.UseVisualStyleBackColor = false;
            // 
            // lotStepProcLabel04
            // 
            this.lotStepProcLabel04.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepProcLabel04.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lotStepProcLabel04.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepProcLabel04.Location = new System.Drawing.Point(360, 56);
            this.lotStepProcLabel04.Name = "lotStepProcLabel04";
            this.lotStepProcLabel04.Size = new System.Drawing.Size(64, 16);
            this.lotStepProcLabel04.TabIndex = 7;
            this.lotStepProcLabel04.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lotStepRadioButton04
            // 
            this.lotStepRadioButton04.AutoCheck = false;
            this.lotStepRadioButton04.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepRadioButton04.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lotStepRadioButton04.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lotStepRadioButton04.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepRadioButton04.Location = new System.Drawing.Point(360, 8);
            this.lotStepRadioButton04.Name = "lotStepRadioButton04";
            this.lotStepRadioButton04.Size = new System.Drawing.Size(64, 49);
            this.lotStepRadioButton04.TabIndex = 6;
            this.lotStepRadioButton04.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lotStepRadioButton04.UseVisualStyleBackColor = false;
            // 
            // lotStepProcLabel03
            // 
            this.lotStepProcLabel03.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepProcLabel03.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lotStepProcLabel03.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepProcLabel03.Location = new System.Drawing.Point(288, 56);
            this.lotStepProcLabel03.Name = "lotStepProcLabel03";
            this.lotStepProcLabel03.Size = new System.Drawing.Size(64, 16);
            this.lotStepProcLabel03.TabIndex = 5;
            this.lotStepProcLabel03.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lotStepRadioButton03
            // 
            this.lotStepRadioButton03.AutoCheck = false;
            this.lotStepRadioButton03.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepRadioButton03.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lotStepRadioButton03.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lotStepRadioButton03.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepRadioButton03.Location = new System.Drawing.Point(288, 8);
            this.lotStepRadioButton03.Name = "lotStepRadioButton03";
            this.lotStepRadioButton03.Size = new System.Drawing.Size(64, 49);
            this.lotStepRadioButton03.TabIndex = 4;
            this.lotStepRadioButton03.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lotStepRadioButton03.UseVisualStyleBackColor = false;
            // 
            // lotStepProcLabel02
            // 
            this.lotStepProcLabel02.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepProcLabel02.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lotStepProcLabel02.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepProcLabel02.Location = new System.Drawing.Point(216, 56);
            this.lotStepProcLabel02.Name = "lotStepProcLabel02";
            this.lotStepProcLabel02.Size = new System.Drawing.Size(64, 16);
            this.lotStepProcLabel02.TabIndex = 3;
            this.lotStepProcLabel02.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lotStepRadioButton02
            // 
            this.lotStepRadioButton02.AutoCheck = false;
            this.lotStepRadioButton02.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepRadioButton02.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lotStepRadioButton02.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lotStepRadioButton02.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepRadioButton02.Location = new System.Drawing.Point(216, 8);
            this.lotStepRadioButton02.Name = "lotStepRadioButton02";
            this.lotStepRadioButton02.Size = new System.Drawing.Size(64, 49);
            this.lotStepRadioButton02.TabIndex = 2;
            this.lotStepRadioButton02.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lotStepRadioButton02.UseVisualStyleBackColor = false;
            // 
            // lotStepProcLabel01
            // 
            this.lotStepProcLabel01.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepProcLabel01.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lotStepProcLabel01.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepProcLabel01.Location = new System.Drawing.Point(144, 56);
            this.lotStepProcLabel01.Name = "lotStepProcLabel01";
            this.lotStepProcLabel01.Size = new System.Drawing.Size(64, 16);
            this.lotStepProcLabel01.TabIndex = 1;
            this.lotStepProcLabel01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lotStepProcLabel01.Click += new EventHandler(this.lotStepProcLabel01_Click);
            // 
            // lotStepRadioButton01
            // 
            this.lotStepRadioButton01.AutoCheck = false;
            this.lotStepRadioButton01.BackColor = System.Drawing.SystemColors.Window;
            this.lotStepRadioButton01.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lotStepRadioButton01.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lotStepRadioButton01.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotStepRadioButton01.Location = new System.Drawing.Point(144, 8);
            this.lotStepRadioButton01.Name = "lotStepRadioButton01";
            this.lotStepRadioButton01.Size = new System.Drawing.Size(64, 49);
            this.lotStepRadioButton01.TabIndex = 0;
            this.lotStepRadioButton01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lotStepRadioButton01.UseVisualStyleBackColor = false;
            // 
            // lblStartPrice
            // 
            this.lblStartPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblStartPrice.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblStartPrice.Location = new System.Drawing.Point(8, 136);
            this.lblStartPrice.Name = "lblStartPrice";
            this.lblStartPrice.Size = new System.Drawing.Size(392, 32);
            this.lblStartPrice.TabIndex = 18;
            this.lblStartPrice.Text = "Начальная (максимальная) цена контракта";
            this.lblStartPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbStartPrice
            // 
            this.tbStartPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbStartPrice.BackColor = System.Drawing.SystemColors.Window;
            this.tbStartPrice.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbStartPrice.Location = new System.Drawing.Point(408, 136);
            this.tbStartPrice.Name = "tbStartPrice";
            this.tbStartPrice.ReadOnly = true;
            this.tbStartPrice.Size = new System.Drawing.Size(312, 29);
            this.tbStartPrice.TabIndex = 12;
            // 
            // tabpMainInfo
            // 
            this.tabpMainInfo.Location = new System.Drawing.Point(4, 22);
            this.tabpMainInfo.Name = "tabpMainInfo";
            this.tabpMainInfo.Size = new System.Drawing.Size(192, 74);
            this.tabpMainInfo.TabIndex = 0;
            this.tabpMainInfo.Text = "Торги";
            // 
            // lotNumberLabel
            // 
            this.lotNumberLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotNumberLabel.Location = new System.Drawing.Point(8, 8);
            this.lotNumberLabel.Name = "lotNumberLabel";
            this.lotNumberLabel.Size = new System.Drawing.Size(112, 56);
            this.lotNumberLabel.TabIndex = 30;
            this.lotNumberLabel.Text = "Лот №:";
            this.lotNumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // titlePanel
            // 
            this.titlePanel.Controls.Add(this.competitionNumberLabel);
            this.titlePanel.Controls.Add(this.competitionNameLabel);
            this.titlePanel.Controls.Add(this.openAuctionLabel);
            this.titlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.titlePanel.Location = new System.Drawing.Point(0, 0);
            this.titlePanel.Name = "titlePanel";
            this.titlePanel.Size = new System.Drawing.Size(1016, 104);
            this.titlePanel.TabIndex = 57;
            // 
            // competitionNumberLabel
            // 
            this.competitionNumberLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.competitionNumberLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.competitionNumberLabel.Location = new System.Drawing.Point(16, 72);
            this.competitionNumberLabel.Name = "competitionNumberLabel";
            this.competitionNumberLabel.Size = new System.Drawing.Size(992, 24);
            this.competitionNumberLabel.TabIndex = 61;
            this.competitionNumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // competitionNameLabel
            // 
            this.competitionNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.competitionNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.competitionNameLabel.Location = new System.Drawing.Point(16, 32);
            this.competitionNameLabel.Name = "competitionNameLabel";
            this.competitionNameLabel.Size = new System.Drawing.Size(992, 40);
            this.competitionNameLabel.TabIndex = 60;
            this.competitionNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // openAuctionLabel
            // 
            this.openAuctionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.openAuctionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.openAuctionLabel.Location = new System.Drawing.Point(16, 8);
            this.openAuctionLabel.Name = "openAuctionLabel";
            this.openAuctionLabel.Size = new System.Drawing.Size(992, 24);
            this.openAuctionLabel.TabIndex = 59;
            this.openAuctionLabel.Text = "Открытый аукцион";
            this.openAuctionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // customerNameLabel
            // 
            this.customerNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customerNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.customerNameLabel.Location = new System.Drawing.Point(128, 72);
            this.customerNameLabel.Name = "customerNameLabel";
            this.customerNameLabel.Size = new System.Drawing.Size(592, 56);
            this.customerNameLabel.TabIndex = 64;
            this.customerNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lotNameLabel
            // 
            this.lotNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lotNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotNameLabel.Location = new System.Drawing.Point(128, 8);
            this.lotNameLabel.Name = "lotNameLabel";
            this.lotNameLabel.Size = new System.Drawing.Size(592, 56);
            this.lotNameLabel.TabIndex = 63;
            this.lotNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // customerLabel
            // 
            this.customerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.customerLabel.Location = new System.Drawing.Point(8, 72);
            this.customerLabel.Name = "customerLabel";
            this.customerLabel.Size = new System.Drawing.Size(112, 56);
            this.customerLabel.TabIndex = 57;
            this.customerLabel.Text = "Заказчик";
            this.customerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lotInfoPanel
            // 
            this.lotInfoPanel.Controls.Add(this.tbStartPrice);
            this.lotInfoPanel.Controls.Add(this.lblStartPrice);
            this.lotInfoPanel.Controls.Add(this.customerLabel);
            this.lotInfoPanel.Controls.Add(this.lotNumberLabel);
            this.lotInfoPanel.Controls.Add(this.customerNameLabel);
            this.lotInfoPanel.Controls.Add(this.lotNameLabel);
            this.lotInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.lotInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.lotInfoPanel.Name = "lotInfoPanel";
            this.lotInfoPanel.Size = new System.Drawing.Size(728, 168);
            this.lotInfoPanel.TabIndex = 58;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.currentOfferPanel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.pnlExBestOffer, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.pnlBestOffer, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.lotClosedLabel, 0, 3);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 4;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(728, 314);
            this.tableLayoutPanel.TabIndex = 65;
            // 
            // currentOfferPanel
            // 
            this.currentOfferPanel.Controls.Add(this.lblLotStep);
            this.currentOfferPanel.Controls.Add(this.tbCurrentOfferPrice);
            this.currentOfferPanel.Controls.Add(this.tbLotStepProc);
            this.currentOfferPanel.Controls.Add(this.tbLotStep);
            this.currentOfferPanel.Controls.Add(this.LblSum_Lot);
            this.currentOfferPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.currentOfferPanel.Location = new System.Drawing.Point(3, 3);
            this.currentOfferPanel.Name = "currentOfferPanel";
            this.currentOfferPanel.Size = new System.Drawing.Size(722, 80);
            this.currentOfferPanel.TabIndex = 60;
            // 
            // lblLotStep
            // 
            this.lblLotStep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLotStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblLotStep.Location = new System.Drawing.Point(426, 12);
            this.lblLotStep.Name = "lblLotStep";
            this.lblLotStep.Size = new System.Drawing.Size(96, 24);
            this.lblLotStep.TabIndex = 19;
            this.lblLotStep.Text = "Шаг лота";
            this.lblLotStep.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbCurrentOfferPrice
            // 
            this.tbCurrentOfferPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCurrentOfferPrice.BackColor = System.Drawing.SystemColors.Window;
            this.tbCurrentOfferPrice.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbCurrentOfferPrice.ForeColor = System.Drawing.Color.Red;
            this.tbCurrentOfferPrice.Location = new System.Drawing.Point(296, 40);
            this.tbCurrentOfferPrice.Name = "tbCurrentOfferPrice";
            this.tbCurrentOfferPrice.ReadOnly = true;
            this.tbCurrentOfferPrice.Size = new System.Drawing.Size(418, 32);
            this.tbCurrentOfferPrice.TabIndex = 15;
            // 
            // tbLotStepProc
            // 
            this.tbLotStepProc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLotStepProc.BackColor = System.Drawing.SystemColors.Window;
            this.tbLotStepProc.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbLotStepProc.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tbLotStepProc.Location = new System.Drawing.Point(674, 12);
            this.tbLotStepProc.Name = "tbLotStepProc";
            this.tbLotStepProc.ReadOnly = true;
            this.tbLotStepProc.Size = new System.Drawing.Size(40, 23);
            this.tbLotStepProc.TabIndex = 14;
            this.tbLotStepProc.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbLotStep
            // 
            this.tbLotStep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLotStep.BackColor = System.Drawing.SystemColors.Window;
            this.tbLotStep.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbLotStep.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tbLotStep.Location = new System.Drawing.Point(530, 12);
            this.tbLotStep.Name = "tbLotStep";
            this.tbLotStep.ReadOnly = true;
            this.tbLotStep.Size = new System.Drawing.Size(136, 23);
            this.tbLotStep.TabIndex = 13;
            this.tbLotStep.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // LblSum_Lot
            // 
            this.LblSum_Lot.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.LblSum_Lot.Location = new System.Drawing.Point(8, 40);
            this.LblSum_Lot.Name = "LblSum_Lot";
            this.LblSum_Lot.Size = new System.Drawing.Size(280, 32);
            this.LblSum_Lot.TabIndex = 20;
            this.LblSum_Lot.Text = "Предлагаемая цена контракта";
            this.LblSum_Lot.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlExBestOffer
            // 
            this.pnlExBestOffer.Controls.Add(this.tbExBestOfferSum);
            this.pnlExBestOffer.Controls.Add(this.tbExBestOfferCandCard);
            this.pnlExBestOffer.Controls.Add(this.tbExBestOfferCandName);
            this.pnlExBestOffer.Controls.Add(this.lblExLastOffer);
            this.pnlExBestOffer.Controls.Add(this.label3);
            this.pnlExBestOffer.Controls.Add(this.label4);
            this.pnlExBestOffer.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlExBestOffer.Location = new System.Drawing.Point(3, 89);
            this.pnlExBestOffer.Name = "pnlExBestOffer";
            this.pnlExBestOffer.Size = new System.Drawing.Size(722, 96);
            this.pnlExBestOffer.TabIndex = 53;
            this.pnlExBestOffer.Visible = false;
            // 
            // tbExBestOfferSum
            // 
            this.tbExBestOfferSum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbExBestOfferSum.BackColor = System.Drawing.SystemColors.Window;
            this.tbExBestOfferSum.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbExBestOfferSum.Location = new System.Drawing.Point(368, 10);
            this.tbExBestOfferSum.Name = "tbExBestOfferSum";
            this.tbExBestOfferSum.ReadOnly = true;
            this.tbExBestOfferSum.Size = new System.Drawing.Size(528, 29);
            this.tbExBestOfferSum.TabIndex = 54;
            // 
            // tbExBestOfferCandCard
            // 
            this.tbExBestOfferCandCard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbExBestOfferCandCard.BackColor = System.Drawing.SystemColors.Window;
            this.tbExBestOfferCandCard.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbExBestOfferCandCard.Location = new System.Drawing.Point(8, 58);
            this.tbExBestOfferCandCard.Name = "tbExBestOfferCandCard";
            this.tbExBestOfferCandCard.ReadOnly = true;
            this.tbExBestOfferCandCard.Size = new System.Drawing.Size(96, 29);
            this.tbExBestOfferCandCard.TabIndex = 52;
            // 
            // tbExBestOfferCandName
            // 
            this.tbExBestOfferCandName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbExBestOfferCandName.BackColor = System.Drawing.SystemColors.Window;
            this.tbExBestOfferCandName.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbExBestOfferCandName.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tbExBestOfferCandName.Location = new System.Drawing.Point(112, 58);
            this.tbExBestOfferCandName.Name = "tbExBestOfferCandName";
            this.tbExBestOfferCandName.ReadOnly = true;
            this.tbExBestOfferCandName.Size = new System.Drawing.Size(604, 29);
            this.tbExBestOfferCandName.TabIndex = 50;
            // 
            // lblExLastOffer
            // 
            this.lblExLastOffer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblExLastOffer.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblExLastOffer.Location = new System.Drawing.Point(8, 10);
            this.lblExLastOffer.Name = "lblExLastOffer";
            this.lblExLastOffer.Size = new System.Drawing.Size(360, 32);
            this.lblExLastOffer.TabIndex = 45;
            this.lblExLastOffer.Text = "Предпоследнее предложение участника";
            this.lblExLastOffer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label3.Location = new System.Drawing.Point(112, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(144, 15);
            this.label3.TabIndex = 57;
            this.label3.Text = "Наименование участника:";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label4.Location = new System.Drawing.Point(8, 40);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 15);
            this.label4.TabIndex = 56;
            this.label4.Text = "Номер участника:";
            // 
            // pnlBestOffer
            // 
            this.pnlBestOffer.Controls.Add(this.label2);
            this.pnlBestOffer.Controls.Add(this.label1);
            this.pnlBestOffer.Controls.Add(this.lblBestOffer);
            this.pnlBestOffer.Controls.Add(this.tbBestOfferCandCard);
            this.pnlBestOffer.Controls.Add(this.tbBestOfferSum);
            this.pnlBestOffer.Controls.Add(this.tbBestOfferCandName);
            this.pnlBestOffer.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlBestOffer.Location = new System.Drawing.Point(3, 191);
            this.pnlBestOffer.Name = "pnlBestOffer";
            this.pnlBestOffer.Size = new System.Drawing.Size(722, 96);
            this.pnlBestOffer.TabIndex = 56;
            this.pnlBestOffer.Visible = false;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label2.Location = new System.Drawing.Point(112, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(144, 15);
            this.label2.TabIndex = 55;
            this.label2.Text = "Наименование участника:";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(8, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 15);
            this.label1.TabIndex = 54;
            this.label1.Text = "Номер участника:";
            // 
            // lblBestOffer
            // 
            this.lblBestOffer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblBestOffer.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblBestOffer.Location = new System.Drawing.Point(8, 10);
            this.lblBestOffer.Name = "lblBestOffer";
            this.lblBestOffer.Size = new System.Drawing.Size(352, 32);
            this.lblBestOffer.TabIndex = 44;
            this.lblBestOffer.Text = "Последнее предложение участника";
            this.lblBestOffer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbBestOfferCandCard
            // 
            this.tbBestOfferCandCard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbBestOfferCandCard.BackColor = System.Drawing.SystemColors.Window;
            this.tbBestOfferCandCard.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbBestOfferCandCard.Location = new System.Drawing.Point(8, 58);
            this.tbBestOfferCandCard.Name = "tbBestOfferCandCard";
            this.tbBestOfferCandCard.ReadOnly = true;
            this.tbBestOfferCandCard.Size = new System.Drawing.Size(96, 29);
            this.tbBestOfferCandCard.TabIndex = 51;
            // 
            // tbBestOfferSum
            // 
            this.tbBestOfferSum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbBestOfferSum.BackColor = System.Drawing.SystemColors.Window;
            this.tbBestOfferSum.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbBestOfferSum.Location = new System.Drawing.Point(368, 10);
            this.tbBestOfferSum.Name = "tbBestOfferSum";
            this.tbBestOfferSum.ReadOnly = true;
            this.tbBestOfferSum.Size = new System.Drawing.Size(348, 29);
            this.tbBestOfferSum.TabIndex = 53;
            // 
            // tbBestOfferCandName
            // 
            this.tbBestOfferCandName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbBestOfferCandName.BackColor = System.Drawing.SystemColors.Window;
            this.tbBestOfferCandName.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbBestOfferCandName.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tbBestOfferCandName.Location = new System.Drawing.Point(112, 58);
            this.tbBestOfferCandName.Name = "tbBestOfferCandName";
            this.tbBestOfferCandName.ReadOnly = true;
            this.tbBestOfferCandName.Size = new System.Drawing.Size(604, 29);
            this.tbBestOfferCandName.TabIndex = 47;
            // 
            // lotClosedLabel
            // 
            this.lotClosedLabel.BackColor = System.Drawing.SystemColors.Control;
            this.lotClosedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lotClosedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotClosedLabel.ForeColor = System.Drawing.Color.Red;
            this.lotClosedLabel.Location = new System.Drawing.Point(3, 290);
            this.lotClosedLabel.Name = "lotClosedLabel";
            this.lotClosedLabel.Size = new System.Drawing.Size(722, 24);
            this.lotClosedLabel.TabIndex = 58;
            this.lotClosedLabel.Text = "Аукцион по лоту №1 завершен!";
            this.lotClosedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lotClosedLabel.Visible = false;
            // 
            // messagePanel
            // 
            this.messagePanel.Controls.Add(this.upMessageLabel);
            this.messagePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.messagePanel.Location = new System.Drawing.Point(0, 104);
            this.messagePanel.Name = "messagePanel";
            this.messagePanel.Size = new System.Drawing.Size(1016, 64);
            this.messagePanel.TabIndex = 62;
            this.messagePanel.Visible = false;
            // 
            // upMessageLabel
            // 
            this.upMessageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.upMessageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.upMessageLabel.ForeColor = System.Drawing.Color.Green;
            this.upMessageLabel.Location = new System.Drawing.Point(0, 0);
            this.upMessageLabel.Name = "upMessageLabel";
            this.upMessageLabel.Size = new System.Drawing.Size(1016, 64);
            this.upMessageLabel.TabIndex = 0;
            this.upMessageLabel.Text = "Аукцион на повышение";
            this.upMessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // candidatesPanel
            // 
            this.candidatesPanel.Controls.Add(this.candidateAccessingListView);
            this.candidatesPanel.Controls.Add(this.candidatesLabel);
            this.candidatesPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.candidatesPanel.Location = new System.Drawing.Point(0, 168);
            this.candidatesPanel.Name = "candidatesPanel";
            this.candidatesPanel.Size = new System.Drawing.Size(288, 482);
            this.candidatesPanel.TabIndex = 64;
            // 
            // candidateAccessingListView
            // 
            this.candidateAccessingListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cardNumberColumnHeader,
            this.candidateNameColumnHeader});
            this.candidateAccessingListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.candidateAccessingListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.candidateAccessingListView.GridLines = true;
            this.candidateAccessingListView.Location = new System.Drawing.Point(0, 23);
            this.candidateAccessingListView.Name = "candidateAccessingListView";
            this.candidateAccessingListView.Size = new System.Drawing.Size(288, 459);
            this.candidateAccessingListView.TabIndex = 9;
            this.candidateAccessingListView.UseCompatibleStateImageBehavior = false;
            this.candidateAccessingListView.View = System.Windows.Forms.View.Details;
            // 
            // cardNumberColumnHeader
            // 
            this.cardNumberColumnHeader.Text = "Регистрационный номер";
            // 
            // candidateNameColumnHeader
            // 
            this.candidateNameColumnHeader.Text = "Наименование";
            this.candidateNameColumnHeader.Width = 300;
            // 
            // candidatesLabel
            // 
            this.candidatesLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.candidatesLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.candidatesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.candidatesLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.candidatesLabel.Location = new System.Drawing.Point(0, 0);
            this.candidatesLabel.Name = "candidatesLabel";
            this.candidatesLabel.Size = new System.Drawing.Size(288, 23);
            this.candidatesLabel.TabIndex = 8;
            this.candidatesLabel.Text = "Участники по лоту";
            this.candidatesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // candidatesSplitter
            // 
            this.candidatesSplitter.Location = new System.Drawing.Point(288, 168);
            this.candidatesSplitter.Name = "candidatesSplitter";
            this.candidatesSplitter.Size = new System.Drawing.Size(8, 482);
            this.candidatesSplitter.TabIndex = 10;
            this.candidatesSplitter.TabStop = false;
            // 
            // mainOfferPanel
            // 
            this.mainOfferPanel.Controls.Add(this.tableLayoutPanel);
            this.mainOfferPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainOfferPanel.Location = new System.Drawing.Point(0, 168);
            this.mainOfferPanel.Name = "mainOfferPanel";
            this.mainOfferPanel.Size = new System.Drawing.Size(728, 314);
            this.mainOfferPanel.TabIndex = 63;
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.mainOfferPanel);
            this.mainPanel.Controls.Add(this.lotInfoPanel);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(288, 168);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(728, 482);
            this.mainPanel.TabIndex = 62;
            // 
            // openAuctionInfo
            // 
            this.openAuctionInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.openAuctionInfo.IgnoreNotRealizedLots = true;
            this.openAuctionInfo.Location = new System.Drawing.Point(0, 168);
            this.openAuctionInfo.Name = "openAuctionInfo";
            this.openAuctionInfo.NeedResize = true;
            this.openAuctionInfo.Size = new System.Drawing.Size(1016, 482);
            this.openAuctionInfo.TabIndex = 0;
            // 
            // SimpleOpenAuctionViewForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1016, 734);
            this.Controls.Add(this.candidatesSplitter);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.candidatesPanel);
            this.Controls.Add(this.openAuctionInfo);
            this.Controls.Add(this.messagePanel);
            this.Controls.Add(this.titlePanel);
            this.Controls.Add(this.losStepsPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "SimpleOpenAuctionViewForm";
            this.Text = "Открытый аукцион";
            this.Closed += new EventHandler(this.SimpleOpenAuctionViewForm_Closed);
            this.losStepsPanel.ResumeLayout(false);
            this.titlePanel.ResumeLayout(false);
            this.lotInfoPanel.ResumeLayout(false);
            this.lotInfoPanel.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.currentOfferPanel.ResumeLayout(false);
            this.currentOfferPanel.PerformLayout();
            this.pnlExBestOffer.ResumeLayout(false);
            this.pnlExBestOffer.PerformLayout();
            this.pnlBestOffer.ResumeLayout(false);
            this.pnlBestOffer.PerformLayout();
            this.messagePanel.ResumeLayout(false);
            this.candidatesPanel.ResumeLayout(false);
            this.mainOfferPanel.ResumeLayout(false);
            this.mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        public void Init()
        {
            _lotSteps = new RadioButton[10];
            _lotSteps[0] = lotStepRadioButton01;
            _lotSteps[1] = lotStepRadioButton02;
            _lotSteps[2] = lotStepRadioButton03;
            _lotSteps[3] = lotStepRadioButton04;
            _lotSteps[4] = lotStepRadioButton05;
            _lotSteps[5] = lotStepRadioButton06;
            _lotSteps[6] = lotStepRadioButton07;
            _lotSteps[7] = lotStepRadioButton08;
            _lotSteps[8] = lotStepRadioButton09;
            _lotSteps[9] = lotStepRadioButton10;

            _lotStepProcentes = new Label[10];
            _lotStepProcentes[0] = lotStepProcLabel01;
            _lotStepProcentes[1] = lotStepProcLabel02;
            _lotStepProcentes[2] = lotStepProcLabel03;
            _lotStepProcentes[3] = lotStepProcLabel04;
            _lotStepProcentes[4] = lotStepProcLabel05;
            _lotStepProcentes[5] = lotStepProcLabel06;
            _lotStepProcentes[6] = lotStepProcLabel07;
            _lotStepProcentes[7] = lotStepProcLabel08;
            _lotStepProcentes[8] = lotStepProcLabel09;
            _lotStepProcentes[9] = lotStepProcLabel10;
        }


        /// <summary>
        /// Fills the form.
        /// </summary>
        /// <param name="data">The data.</param>
        public void FillForm(OpenAuctionDisplay data)
        {
            bool displayOpenTrade = data.DisplayTradeInfo || data.Lot.IsEmpty;

            this.SuspendLayout();

            competitionNameLabel.Text = data.Competition.Name;
            competitionNumberLabel.Text = data.Competition.Code;

            candidatesSplitter.Visible = !displayOpenTrade;
            mainPanel.Visible = !displayOpenTrade;
            lotInfoPanel.Visible = !displayOpenTrade;
            candidatesPanel.Visible = !displayOpenTrade;
            losStepsPanel.Visible = !displayOpenTrade;

            openAuctionInfo.Visible = displayOpenTrade;
            if (displayOpenTrade)
            {
                openAuctionInfo.FillCustomersByTrade(data.CustomersList);
                openAuctionInfo.FillLotsByTrade(data.LotsList, data.Competition);
                openAuctionInfo.FillCandidatesByTrade(data.CandidatesList);
                openAuctionInfo.NeedResize = false;
            }
            
            candidateAccessingListView.Items.Clear();
            if (!data.Lot.IsEmpty && !displayOpenTrade)
            {
                lotNumberLabel.Text = string.Format("Лот №: {0}", data.Lot.Number);

                lotNameLabel.Text = data.Lot.Name;
                customerNameLabel.Text = data.Lot.HasCustomers 
                    ? data.Lot.GetCustomersString() 
                    : "(не определен)";

                tbStartPrice.Text = data.Lot.StartPrice.ToString("N", data.FormatProvider);
                
                tbLotStep.Text = data.Lot.IsPublic ? string.Empty : data.Lot.CurrentStep.ToString("N", data.FormatProvider);
                tbLotStepProc.Text = data.Lot.IsPublic ? string.Empty : Utils.DecimalToProcentString(data.Lot.CurrentStepPercent, 1);
                tbCurrentOfferPrice.Text = data.Lot.IsPublic ? string.Empty : data.Lot.CurrentPrice.ToString("N", data.FormatProvider);

                if (!data.Lot.BestOffer.IsEmpty)
                {
                    tbBestOfferSum.Text = data.Lot.BestOffer.Price.Value.ToString("N", data.FormatProvider);

                    tbBestOfferCandCard.Text = string.Format("№{0}", data.Lot.BestOffer.Candidate.CardNumber);
                    tbBestOfferCandName.Text = data.Lot.BestOffer.Candidate.Description;
                }

                if (!data.Lot.LastOffer.IsEmpty)
                {
                    tbExBestOfferSum.Text = data.Lot.LastOffer.Price.Value.ToString("N", data.FormatProvider);

                    tbExBestOfferCandCard.Text = string.Format("№{0}", data.Lot.LastOffer.Candidate.CardNumber);
                    tbExBestOfferCandName.Text = data.Lot.LastOffer.Candidate.Description;
                }

                if (data.Lot.IsPublic)
                {
                    lotClosedLabel.Text = string.Format("Аукцион по лоту №{0} завершен!", data.Lot.Number);
                }
                lotClosedLabel.Visible = data.Lot.IsPublic;

                pnlExBestOffer.Visible = !data.Lot.LastOffer.IsEmpty;
                pnlBestOffer.Visible = !data.Lot.BestOffer.IsEmpty;

                if (data.Lot.BestOffer.Price <= 0)
                {
                    messagePanel.Visible = true;
                    upMessageLabel.Text = data.ZeroOfferPriceMessage;
                }
                else
                    messagePanel.Visible = false;

                //Отображаем список претендентов
                PrimaryKeyCollection<Candidate> candidates = new PrimaryKeyCollection<Candidate>();
                foreach (Offer offer in data.Lot.Offers)
                {
                    if (offer.Accepted && offer.Candidate.AcceptedToTrade)
                        candidates.Add(offer.Candidate);
                }
                candidates = candidates.Sort(sortCandidatesByCardNumber);
                foreach (Candidate candidate in candidates)
                {
                    ListViewItem newItem = new ListViewItem(
                        (candidate.CardNumber.HasValue) ? candidate.CardNumber.ToString() : "(не регистрировался)"
                        );
                    newItem.SubItems.Add(candidate.Description);
                    candidateAccessingListView.Items.Add(newItem);
                }

                lblStartPrice.Text = string.Format("Начальная (минимальная) цена договора, {0}", data.Competition.MeasureUnit);
                LblSum_Lot.Text = string.Format("Предлагаемая цена контракта, {0}", data.Competition.MeasureUnit);
                lblExLastOffer.Text = string.Format("Предпоследнее предложение участника, {0}", data.Competition.MeasureUnit);
                lblBestOffer.Text = string.Format("Последнее предложение участника, {0}", data.Competition.MeasureUnit);
                lblLotStep.Text = string.Format("Шаг лота, {0}", data.Competition.MeasureUnit);

                CreateLotStepsTable(
                    data.Lot.StepIndex,
                    data.Lot.GetSteps(),
                    data.Lot.GetStepsPercents(),
                    data.Competition.MeasureUnit,
                    data.Lot.IsPublic);
            }
            else
            {
                lotClosedLabel.Visible = false;
                ClearLotStepsTable();
            }

            this.ResumeLayout(true);
        }

        private int sortCandidatesByCardNumber(Velvotra.Messages.OpenAuction.Candidate x, Velvotra.Messages.OpenAuction.Candidate y)
        {
            if (x.CardNumber == null || y.CardNumber == null)
            {
                if (x.CardNumber == null && y.CardNumber == null)
                    return 0;
                else if (x.CardNumber == null)
                    return y.CardNumber.Value * -1;
                else if (y.CardNumber == null)
                    return x.CardNumber.Value;
            }
            else
                return x.CardNumber.Value - y.CardNumber.Value;
            return 0;
        }


        /// <summary>
        /// Shows the form.
        /// </summary>
        public void ShowForm()
        {
            Show();
        }

        /// <summary>
        /// Closes and disposes the form.
        /// </summary>
        public void CloseForm()
        {
            if (!IsDisposed)
            {
                Close();
                Dispose();
            }
        }
                
        private void CreateLotStepsTable(int currentLotIndex, decimal[] steps, decimal[] procentes, string measureUnit, bool publicLot)
        {
            bool isCurrent = false;
            for (int i = 0; i < steps.Length; i++)
            {
                if (!isCurrent) isCurrent = (currentLotIndex == i);

                _lotSteps[i].Text = string.Format("{0}{1}", steps[i].ToString("N"), measureUnit);
                _lotSteps[i].Checked = false;
                _lotStepProcentes[i].Text = Utils.DecimalToProcentString(procentes[i], 1);
                _lotSteps[i].BackColor = (isCurrent && !publicLot) ? System.Drawing.SystemColors.Window : System.Drawing.SystemColors.ControlDarkDark;
                _lotStepProcentes[i].BackColor = (isCurrent && !publicLot) ? System.Drawing.SystemColors.Window : System.Drawing.SystemColors.ControlDarkDark;
            }
            _lotSteps[currentLotIndex].Checked = !publicLot;
        }
        private void ClearLotStepsTable()
        {
            for (int i = 0; i < _lotSteps.Length; i++)
            {
                _lotSteps[i].Text = string.Empty;
                _lotStepProcentes[i].Text = string.Empty;
            }
        }

        #region Обработчики событий
        
        private void lotStepProcLabel01_Click(object sender, EventArgs e)
        {

        }
        #endregion
    }
}
