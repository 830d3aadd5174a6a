/*
 * Shows the properties of one order position as a read-only grid. The constructor keeps the
 * position row and its property rows, then builds a local five-column DataTable bound through a
 * BindingSource. Load copies each property row into that table and puts the position's Node_Name
 * in the header label. Clicking cell content or the button opens the current cell's text in a
 * read-only TextForm dialog.
 */
using System;
using System.Data;
using System.Windows.Forms;
using static Velvotra.DataSets.OrderDS;

namespace Velvotra.Common
{
	partial class OrderProp : Form
	{
		private Order_PosRow OPR;
		private DataRow[] properties;
		public OrderProp(Order_PosRow opr, DataRow[] pr)
		{
			OPR = opr;
			properties = pr;
			InitializeComponent();
			// With auto-generation off, only the two designer columns appear, matched by
			// DataPropertyName; Prop_Id, Prop_Type and Criteria stay in the table but are not
			// shown.
			dgOrderPosProp.AutoGenerateColumns = false;
			wDT = new System.Data.DataTable("Order_Pos_Prop");
			wDT.Columns.Add("Prop_Id", typeof(int));
			wDT.Columns.Add("Prop_Name", typeof(System.String));
			wDT.Columns.Add("Prop_Type", typeof(System.String));
			wDT.Columns.Add("Prop_Value", typeof(System.String));
			wDT.Columns.Add("Criteria", typeof(System.String));
			wDT.DefaultView.AllowNew = false;
			dgOrderPosProp.DataSource = new BindingSource(wDT, null);
			dgOrderPosProp.Name = wDT.TableName;
		}

		private void OrderPosPropEditForm_Load(object sender, EventArgs e)
		{
			// The typed foreach casts each DataRow, so any element that is not an
			// Order_Pos_PropRow throws InvalidCastException.
			foreach (Order_Pos_PropRow drv in properties)
			{
				DataRow row = wDT.NewRow();
				row["Prop_Id"] = drv.Prop_Id;
				row["Prop_Name"] = drv.Prop_Name;
				row["Prop_Type"] = drv.Prop_Type;

				row["Criteria"] = "";
				row["Prop_Value"] = drv.Prop_Value;
				wDT.Rows.Add(row);
			}
			// Marks the copied rows Unchanged, so the table starts with no pending edits.
			wDT.AcceptChanges();
			wDT.DefaultView.AllowNew = false;
			dgOrderPosProp.DataSource = new System.Windows.Forms.BindingSource(wDT, null);
			label1.Text = OPR.Node_Name;
			dgOrderPosProp.Refresh();
		}

		private void dgOrderPosProp_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Value "as string" yields null for a non-string value such as DBNull, and TextForm
			// then gets null text.
			var fullText = dgOrderPosProp.CurrentCell.Value as string;
			var form = new TextForm { TextValue = fullText, FormCaption = string.Empty, ReadOnly = true };
			form.ShowDialog();
		}

		private void OpenInNew_Click(object sender, EventArgs e)
		{
			var fullText = dgOrderPosProp.CurrentCell.Value as string;
			var form = new TextForm { TextValue = fullText, FormCaption = string.Empty, ReadOnly = true };
			form.ShowDialog();
		}
	}
}
