namespace Velvotra.Common.OpenAuction.View
{
    public partial class OpenAuctionInfoUserControl
    {
        private System.ComponentModel.Container components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        private void InitializeComponent()
        {
            this.customersLabel = new System.Windows.Forms.Label();
            this.lotsLabel = new System.Windows.Forms.Label();
            this.customersByTradeListView = new System.Windows.Forms.ListView();
            this.sequenceNumberColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.customerNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.customerLotsColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.lotsListView = new System.Windows.Forms.ListView();
            this.lotNumberColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.lotNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.lotStartSumColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.candidatesLabel = new System.Windows.Forms.Label();
            this.candidateAccessingListView = new System.Windows.Forms.ListView();
            this.cardNumberColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.candidateNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.acceptedLotsColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.rejectedLotsColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.candidateAccessedPanel = new System.Windows.Forms.Panel();
            this.lotsByTradePanel = new System.Windows.Forms.Panel();
            this.customersByTradePanel = new System.Windows.Forms.Panel();
            this.bottomSplitter = new System.Windows.Forms.Splitter();
            this.candidateAccessedPanel.SuspendLayout();
            this.lotsByTradePanel.SuspendLayout();
            this.customersByTradePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // customersLabel
            // 
            this.customersLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.customersLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.customersLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.customersLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.customersLabel.Location = new System.Drawing.Point(0, 0);
            this.customersLabel.Name = "customersLabel";
            this.customersLabel.Size = new System.Drawing.Size(304, 23);
            this.customersLabel.TabIndex = 1;
            this.customersLabel.Text = "Список заказчиков";
            this.customersLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lotsLabel
            // 
            this.lotsLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lotsLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.lotsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotsLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lotsLabel.Location = new System.Drawing.Point(0, 0);
            this.lotsLabel.Name = "lotsLabel";
            this.lotsLabel.Size = new System.Drawing.Size(304, 23);
            this.lotsLabel.TabIndex = 2;
            this.lotsLabel.Text = "Список лотов";
            this.lotsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // customersByTradeListView
            // 
            this.customersByTradeListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.sequenceNumberColumnHeader,
            this.customerNameColumnHeader,
            this.customerLotsColumnHeader});
            this.customersByTradeListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customersByTradeListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.customersByTradeListView.GridLines = true;
            this.customersByTradeListView.Location = new System.Drawing.Point(0, 23);
            this.customersByTradeListView.Name = "customersByTradeListView";
            this.customersByTradeListView.Size = new System.Drawing.Size(304, 77);
            this.customersByTradeListView.TabIndex = 4;
            this.customersByTradeListView.View = System.Windows.Forms.View.Details;
            // 
            // sequenceNumberColumnHeader
            // 
            this.sequenceNumberColumnHeader.Text = "П/п";
            this.sequenceNumberColumnHeader.Width = 40;
            // 
            // customerNameColumnHeader
            // 
            this.customerNameColumnHeader.Text = "Наименование заказчика";
            this.customerNameColumnHeader.Width = 300;
            // 
            // customerLotsColumnHeader
            // 
            this.customerLotsColumnHeader.Text = "Лоты";
            this.customerLotsColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.customerLotsColumnHeader.Width = 100;
            // 
            // lotsListView
            // 
            this.lotsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.lotNumberColumnHeader,
            this.lotNameColumnHeader,
            this.lotStartSumColumnHeader});
            this.lotsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lotsListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lotsListView.GridLines = true;
            this.lotsListView.Location = new System.Drawing.Point(0, 23);
            this.lotsListView.Name = "lotsListView";
            this.lotsListView.Size = new System.Drawing.Size(304, 77);
            this.lotsListView.TabIndex = 5;
            this.lotsListView.View = System.Windows.Forms.View.Details;
            // 
            // lotNumberColumnHeader
            // 
            this.lotNumberColumnHeader.Text = "Номер";
            // 
            // lotNameColumnHeader
            // 
            this.lotNameColumnHeader.Text = "Наименование";
            this.lotNameColumnHeader.Width = 300;
            // 
            // lotStartSumColumnHeader
            // 
            this.lotStartSumColumnHeader.Text = "Начальная цена контракта";
            this.lotStartSumColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.lotStartSumColumnHeader.Width = 150;
            // 
            // candidatesLabel
            // 
            this.candidatesLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.candidatesLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.candidatesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.candidatesLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.candidatesLabel.Location = new System.Drawing.Point(0, 0);
            this.candidatesLabel.Name = "candidatesLabel";
            this.candidatesLabel.Size = new System.Drawing.Size(304, 23);
            this.candidatesLabel.TabIndex = 6;
            this.candidatesLabel.Text = "Участники, допущенные к торгам";
            this.candidatesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // candidateAccessingListView
            // 
            this.candidateAccessingListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cardNumberColumnHeader,
            this.candidateNameColumnHeader,
            this.acceptedLotsColumnHeader,
            this.rejectedLotsColumnHeader});
            this.candidateAccessingListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.candidateAccessingListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.candidateAccessingListView.GridLines = true;
            this.candidateAccessingListView.Location = new System.Drawing.Point(0, 23);
            this.candidateAccessingListView.Name = "candidateAccessingListView";
            this.candidateAccessingListView.Size = new System.Drawing.Size(304, 89);
            this.candidateAccessingListView.TabIndex = 7;
            this.candidateAccessingListView.View = System.Windows.Forms.View.Details;
            // 
            // cardNumberColumnHeader
            // 
            this.cardNumberColumnHeader.Text = "Регистрационный номер";
            // 
            // candidateNameColumnHeader
            // 
            this.candidateNameColumnHeader.Text = "Наименование участника";
            this.candidateNameColumnHeader.Width = 300;
            // 
            // acceptedLotsColumnHeader
            // 
            this.acceptedLotsColumnHeader.Text = "Допущен по лотам";
            this.acceptedLotsColumnHeader.Width = 120;
            // 
            // rejectedLotsColumnHeader
            // 
            this.rejectedLotsColumnHeader.Text = "Отклонен по лотам";
            this.rejectedLotsColumnHeader.Width = 120;
            // 
            // candidateAccessedPanel
            // 
            this.candidateAccessedPanel.Controls.Add(this.candidateAccessingListView);
            this.candidateAccessedPanel.Controls.Add(this.candidatesLabel);
            this.candidateAccessedPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.candidateAccessedPanel.Location = new System.Drawing.Point(0, 200);
            this.candidateAccessedPanel.Name = "candidateAccessedPanel";
            this.candidateAccessedPanel.Size = new System.Drawing.Size(304, 112);
            this.candidateAccessedPanel.TabIndex = 8;
            // 
            // lotsByTradePanel
            // 
            this.lotsByTradePanel.Controls.Add(this.lotsListView);
            this.lotsByTradePanel.Controls.Add(this.lotsLabel);
            this.lotsByTradePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.lotsByTradePanel.Location = new System.Drawing.Point(0, 100);
            this.lotsByTradePanel.Name = "lotsByTradePanel";
            this.lotsByTradePanel.Size = new System.Drawing.Size(304, 100);
            this.lotsByTradePanel.TabIndex = 9;
            // 
            // customersByTradePanel
            // 
            this.customersByTradePanel.Controls.Add(this.customersByTradeListView);
            this.customersByTradePanel.Controls.Add(this.customersLabel);
            this.customersByTradePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.customersByTradePanel.Location = new System.Drawing.Point(0, 0);
            this.customersByTradePanel.Name = "customersByTradePanel";
            this.customersByTradePanel.Size = new System.Drawing.Size(304, 100);
            this.customersByTradePanel.TabIndex = 10;
            // 
            // bottomSplitter
            // 
            this.bottomSplitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.bottomSplitter.Location = new System.Drawing.Point(0, 200);
            this.bottomSplitter.Name = "bottomSplitter";
            this.bottomSplitter.Size = new System.Drawing.Size(304, 3);
            this.bottomSplitter.TabIndex = 8;
            this.bottomSplitter.TabStop = false;
            // 
            // OpenAuctionInfoUserControl
            // 
            this.Controls.Add(this.bottomSplitter);
            this.Controls.Add(this.candidateAccessedPanel);
            this.Controls.Add(this.lotsByTradePanel);
            this.Controls.Add(this.customersByTradePanel);
            this.Name = "OpenAuctionInfoUserControl";
            this.Size = new System.Drawing.Size(304, 312);
            this.candidateAccessedPanel.ResumeLayout(false);
            this.lotsByTradePanel.ResumeLayout(false);
            this.customersByTradePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Private Fields

        private System.Windows.Forms.ColumnHeader customerNameColumnHeader;
        private System.Windows.Forms.ColumnHeader customerLotsColumnHeader;
        private System.Windows.Forms.ListView customersByTradeListView;
        private System.Windows.Forms.ColumnHeader sequenceNumberColumnHeader;
        private System.Windows.Forms.ListView lotsListView;
        private System.Windows.Forms.ColumnHeader lotNumberColumnHeader;
        private System.Windows.Forms.ColumnHeader lotNameColumnHeader;
        private System.Windows.Forms.ColumnHeader lotStartSumColumnHeader;
        private System.Windows.Forms.ListView candidateAccessingListView;
        private System.Windows.Forms.ColumnHeader cardNumberColumnHeader;
        private System.Windows.Forms.ColumnHeader candidateNameColumnHeader;
        private System.Windows.Forms.ColumnHeader acceptedLotsColumnHeader;
        private System.Windows.Forms.ColumnHeader rejectedLotsColumnHeader;
        private System.Windows.Forms.Panel candidateAccessedPanel;
        private System.Windows.Forms.Panel lotsByTradePanel;
        private System.Windows.Forms.Panel customersByTradePanel;
        private System.Windows.Forms.Splitter bottomSplitter;
        private System.Windows.Forms.Label customersLabel;
        private System.Windows.Forms.Label lotsLabel;
        private System.Windows.Forms.Label candidatesLabel;

        #endregion Private Fields 

    }
}
