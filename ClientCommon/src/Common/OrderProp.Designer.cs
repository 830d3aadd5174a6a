using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
	partial class OrderProp
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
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
			this.TopPanel = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.OpenInNew = new System.Windows.Forms.Button();
			this.dgOrderPosProp = new System.Windows.Forms.DataGridView();
			this.Prop_Name = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Prop_Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.TopPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgOrderPosProp)).BeginInit();
			this.SuspendLayout();
			// 
			// TopPanel
			// 
			this.TopPanel.Controls.Add(this.label1);
			this.TopPanel.Controls.Add(this.OpenInNew);
			this.TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.TopPanel.Location = new System.Drawing.Point(0, 0);
			this.TopPanel.Name = "TopPanel";
			this.TopPanel.Size = new System.Drawing.Size(376, 40);
			this.TopPanel.TabIndex = 9;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(234, 40);
			this.label1.TabIndex = 0;
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// OpenInNew
			// 
			this.OpenInNew.Location = new System.Drawing.Point(240, 9);
			this.OpenInNew.Name = "OpenInNew";
			this.OpenInNew.Size = new System.Drawing.Size(130, 23);
			this.OpenInNew.TabIndex = 1;
			this.OpenInNew.Text = "Открыть в новом окне";
			this.OpenInNew.Click += new System.EventHandler(this.OpenInNew_Click);
			// 
			// dgOrderPosProp
			// 
			this.dgOrderPosProp.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Prop_Name,
            this.Prop_Value});
			this.dgOrderPosProp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgOrderPosProp.Location = new System.Drawing.Point(0, 40);
			this.dgOrderPosProp.Name = "dgOrderPosProp";
			this.dgOrderPosProp.Size = new System.Drawing.Size(376, 324);
			this.dgOrderPosProp.TabIndex = 8;
			this.dgOrderPosProp.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgOrderPosProp_CellContentClick);
			// 
			// Prop_Name
			// 
			this.Prop_Name.DataPropertyName = "Prop_Name";
			this.Prop_Name.HeaderText = "Свойство";
			this.Prop_Name.Name = "Prop_Name";
			this.Prop_Name.ReadOnly = true;
			this.Prop_Name.Width = 163;
			// 
			// Prop_Value
			// 
			this.Prop_Value.DataPropertyName = "Prop_Value";
			this.Prop_Value.HeaderText = "Значение";
			this.Prop_Value.Name = "Prop_Value";
			this.Prop_Value.ReadOnly = true;
			this.Prop_Value.Width = 163;
			// 
			// OrderProp
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(376, 364);
			this.Controls.Add(this.dgOrderPosProp);
			this.Controls.Add(this.TopPanel);
			this.Name = "OrderProp";
			this.Text = "Свойства позиции заявки";
			this.Load += new System.EventHandler(this.OrderPosPropEditForm_Load);
			this.TopPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgOrderPosProp)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
		private DataGridView dgOrderPosProp;
		private Panel TopPanel;
		private Label label1;
		private Button OpenInNew;
		private DataTable wDT;
		private DataGridViewTextBoxColumn Prop_Name;
		private DataGridViewTextBoxColumn Prop_Value;
	}
}
