namespace Velvotra.Client.Operator
{
    partial class ImportContractsForm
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

        private void InitializeComponent()
        {
            this.importDogovorsButton = new System.Windows.Forms.Button();
            this.importContractsConfirmMessageButton = new System.Windows.Forms.Button();
            this.exportPerformanceContractsButton = new System.Windows.Forms.Button();
            this.exportPerformanceContractsConfirmMessageButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // importDogovorsButton
            // 
            this.importDogovorsButton.Location = new System.Drawing.Point(3, 12);
            this.importDogovorsButton.Name = "importDogovorsButton";
            this.importDogovorsButton.Size = new System.Drawing.Size(140, 50);
            this.importDogovorsButton.TabIndex = 0;
            this.importDogovorsButton.Text = "Выгрузить\r\nдоговора в 1С";
            this.importDogovorsButton.UseVisualStyleBackColor = true;
            this.importDogovorsButton.Click += new System.EventHandler(this.importDogovorsButton_Click);
            // 
            // importContractsConfirmMessageButton
            // 
            this.importContractsConfirmMessageButton.Location = new System.Drawing.Point(3, 68);
            this.importContractsConfirmMessageButton.Name = "importContractsConfirmMessageButton";
            this.importContractsConfirmMessageButton.Size = new System.Drawing.Size(140, 50);
            this.importContractsConfirmMessageButton.TabIndex = 1;
            this.importContractsConfirmMessageButton.Text = "Загрузить файл\r\nподтверждения\r\nвыгрузки договоров";
            this.importContractsConfirmMessageButton.UseVisualStyleBackColor = true;
            this.importContractsConfirmMessageButton.Click += new System.EventHandler(this.importContractsConfirmMessageButton_Click);
            // 
            // exportPerformanceContractsButton
            // 
            this.exportPerformanceContractsButton.Location = new System.Drawing.Point(3, 124);
            this.exportPerformanceContractsButton.Name = "exportPerformanceContractsButton";
            this.exportPerformanceContractsButton.Size = new System.Drawing.Size(140, 50);
            this.exportPerformanceContractsButton.TabIndex = 2;
            this.exportPerformanceContractsButton.Text = "Загрузить файл\r\nисполнения\r\nдоговоров";
            this.exportPerformanceContractsButton.UseVisualStyleBackColor = true;
            this.exportPerformanceContractsButton.Click += new System.EventHandler(this.exportPerformanceContractsButton_Click);
            // 
            // exportPerformanceContractsConfirmMessageButton
            // 
            this.exportPerformanceContractsConfirmMessageButton.Location = new System.Drawing.Point(3, 180);
            this.exportPerformanceContractsConfirmMessageButton.Name = "exportPerformanceContractsConfirmMessageButton";
            this.exportPerformanceContractsConfirmMessageButton.Size = new System.Drawing.Size(140, 50);
            this.exportPerformanceContractsConfirmMessageButton.TabIndex = 3;
            this.exportPerformanceContractsConfirmMessageButton.Text = "Выгрузить\r\nквитанцию о приеме\r\nисполнения договоров";
            this.exportPerformanceContractsConfirmMessageButton.UseVisualStyleBackColor = true;
            this.exportPerformanceContractsConfirmMessageButton.Click += new System.EventHandler(this.exportPerformanceContractsConfirmMessageButton_Click);
            // 
            // ImportContractsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(147, 244);
            this.Controls.Add(this.exportPerformanceContractsConfirmMessageButton);
            this.Controls.Add(this.exportPerformanceContractsButton);
            this.Controls.Add(this.importContractsConfirmMessageButton);
            this.Controls.Add(this.importDogovorsButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportContractsForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Выгрузка в 1С";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button importDogovorsButton;
        private System.Windows.Forms.Button importContractsConfirmMessageButton;
        private System.Windows.Forms.Button exportPerformanceContractsButton;
        private System.Windows.Forms.Button exportPerformanceContractsConfirmMessageButton;
    }
}
