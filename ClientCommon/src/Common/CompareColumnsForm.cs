/*
 * Hosts one UC_CompareColumns control that fills a fixed dialog owned by the caller's form, and
 * hands it the grid to work on. The constructor must call InitializeComponent first, because that
 * is where the control field is created.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Velvotra.Common
{
	public class CompareColumnsForm : System.Windows.Forms.Form
	{
        private UC_CompareColumns uC_CompareColumns;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CompareColumnsForm(Form ParentForm, System.Windows.Forms.DataGrid dg)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.Owner=ParentForm;
            // Assigned after InitializeComponent, which leaves this property null and the control
            // disabled, so the grid the caller passed is what the control ends up holding.
            uC_CompareColumns.CurrentDataGrid = dg;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

				#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CompareColumnsForm));
            this.uC_CompareColumns = new Velvotra.Common.UC_CompareColumns();
            this.SuspendLayout();
            // 
            // uC_CompareColumns
            // 
            this.uC_CompareColumns.CurrentDataGrid = null;
            this.uC_CompareColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uC_CompareColumns.Enabled = false;
            this.uC_CompareColumns.Location = new System.Drawing.Point(0, 0);
            this.uC_CompareColumns.Name = "uC_CompareColumns";
            this.uC_CompareColumns.Size = new System.Drawing.Size(256, 206);
            this.uC_CompareColumns.TabIndex = 0;
            // 
            // CompareColumnsForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(256, 206);
            this.Controls.Add(this.uC_CompareColumns);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CompareColumnsForm";
            this.ShowInTaskbar = false;
            this.Text = "Сравнение данных";
            this.ResumeLayout(false);

		}

		#endregion
    }
}
