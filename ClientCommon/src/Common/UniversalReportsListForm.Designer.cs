namespace Velvotra.Common
{
  partial class UniversalReportsListForm
  {
    private System.Windows.Forms.Button bRefresh;
    private System.Windows.Forms.TreeView reportTreeView;
    private System.Windows.Forms.Panel topPanel;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.ImageList imageList1;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button runReportButton;

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UniversalReportsListForm));
      this.bRefresh = new System.Windows.Forms.Button();
      this.runReportButton = new System.Windows.Forms.Button();
      this.reportTreeView = new System.Windows.Forms.TreeView();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.topPanel = new System.Windows.Forms.Panel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.topPanel.SuspendLayout();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // bRefresh
      // 
      this.bRefresh.ForeColor = System.Drawing.SystemColors.WindowText;
      this.bRefresh.Image = ((System.Drawing.Image)(resources.GetObject("bRefresh.Image")));
      this.bRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.bRefresh.Location = new System.Drawing.Point(10, 8);
      this.bRefresh.Name = "bRefresh";
      this.bRefresh.Size = new System.Drawing.Size(80, 27);
      this.bRefresh.TabIndex = 0;
      this.bRefresh.Text = "Обновить";
      this.bRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.bRefresh.Click += new System.EventHandler(this.bRefresh_Click);
      // 
      // runReportButton
      // 
      this.runReportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.runReportButton.ForeColor = System.Drawing.SystemColors.WindowText;
      this.runReportButton.Image = ((System.Drawing.Image)(resources.GetObject("runReportButton.Image")));
      this.runReportButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.runReportButton.Location = new System.Drawing.Point(440, 4);
      this.runReportButton.Name = "runReportButton";
      this.runReportButton.Size = new System.Drawing.Size(88, 32);
      this.runReportButton.TabIndex = 3;
      this.runReportButton.Text = "Запустить отчет";
      this.runReportButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.runReportButton.Click += new System.EventHandler(this.bRun_Click);
      // 
      // reportTreeView
      // 
      this.reportTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.reportTreeView.FullRowSelect = true;
      this.reportTreeView.HideSelection = false;
      this.reportTreeView.ImageIndex = 0;
      this.reportTreeView.ImageList = this.imageList1;
      this.reportTreeView.Location = new System.Drawing.Point(0, 40);
      this.reportTreeView.Name = "reportTreeView";
      this.reportTreeView.SelectedImageIndex = 0;
      this.reportTreeView.Size = new System.Drawing.Size(532, 270);
      this.reportTreeView.TabIndex = 4;
      this.reportTreeView.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.reportTreeView_AfterCollapse);
      this.reportTreeView.DoubleClick += new System.EventHandler(this.reportTreeView_DoubleClick);
      this.reportTreeView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lReports_KeyPress);
      this.reportTreeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.reportTreeView_AfterExpand);
      // 
      // imageList1
      // 
      this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
      this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
      this.imageList1.Images.SetKeyName(0, "");
      this.imageList1.Images.SetKeyName(1, "");
      this.imageList1.Images.SetKeyName(2, "");
      // 
      // topPanel
      // 
      this.topPanel.Controls.Add(this.bRefresh);
      this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.topPanel.Location = new System.Drawing.Point(0, 0);
      this.topPanel.Name = "topPanel";
      this.topPanel.Size = new System.Drawing.Size(532, 40);
      this.topPanel.TabIndex = 5;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.runReportButton);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel1.Location = new System.Drawing.Point(0, 310);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(532, 40);
      this.panel1.TabIndex = 6;
      // 
      // UniversalReportsListForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(532, 350);
      this.Controls.Add(this.reportTreeView);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.topPanel);
      this.MinimumSize = new System.Drawing.Size(540, 380);
      this.Name = "UniversalReportsListForm";
      this.Text = "Универсальная система отчетов";
      this.ShowIcon = false;
      this.Load += new System.EventHandler(this.UniversalReportList_Load);
      this.topPanel.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
