/*
 * A dialog that lists delivery-work kinds from Catalogs.DeliveryWorks as checkboxes and converts
 * between data rows and ticked items. The constructor fills the list. SetDeliveryWorks then ticks
 * items named by incoming rows. After the dialog closes, GetDeliveryWorks reads the ticks back
 * into a new table keyed by the caller's id. The list items are the only state these methods
 * share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Velvotra.Common
{
    public class DeliveryWorksForm : System.Windows.Forms.Form
    {
        public void SetDeliveryWorks(System.Data.DataRow[] deliveryWorks)
        {
            // This only ticks boxes and never clears them, so calling it twice merges both sets.
            // The int unboxing throws if a row's DeliveryWorks value is DBNull or not an Int32.
            foreach (System.Data.DataRow dr in deliveryWorks)
            {
                // Matching is by the integer Tag. Rows whose kind has no item in the list are
                // skipped, and a repeated kind just ticks the same box again.
                System.Windows.Forms.ListViewItem item = lvDeliveryWorks.Items.Cast<System.Windows.Forms.ListViewItem>().Where(x => ((int)dr["DeliveryWorks"] == (int)x.Tag)).FirstOrDefault();
                if (item != null)
                {
                    item.Checked = true;
                }
            }
        }

        public System.Data.DataTable GetDeliveryWorks(int id)
        {
            // Builds one row per ticked item, all carrying the given id. When nothing is ticked
            // the table is returned empty.
            System.Data.DataTable dt = new System.Data.DataTable("WordDocTypeDeliveryWorks");
            // The DeliveryWorks column name matches the one SetDeliveryWorks reads, so rows built
            // here can be passed back to it.
            dt.Columns.Add("WordDocType_Id", System.Type.GetType("System.Int32"));
            dt.Columns.Add("DeliveryWorks", System.Type.GetType("System.Int32"));
            foreach (System.Windows.Forms.ListViewItem item in this.lvDeliveryWorks.Items)
            {
                if (item.Checked)
                {
                    System.Data.DataRow dr = dt.NewRow();
                    dr["WordDocType_Id"] = id;
                    dr["DeliveryWorks"] = (int)item.Tag;
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }

        public DeliveryWorksForm()
        {
            InitializeComponent();
            // The designer items carry string Tags, which the int unboxing in SetDeliveryWorks and
            // GetDeliveryWorks would fail on. They are replaced with catalog items tagged with
            // their integer id.
            lvDeliveryWorks.Items.Clear();
            foreach (Velvotra.Messages.Entities.DeliveryWorks dw in Catalogs.DeliveryWorks)
            {
                // Entries that are no longer actual stay listed, marked with a suffix, so earlier
                // choices can still be shown and ticked.
                lvDeliveryWorks.Items.Add(new System.Windows.Forms.ListViewItem((string)(dw.Name + (dw.Actual ? "" : "(не актуальное)")))
                {
                    Tag = dw.DeliveryWorks_Id
                });
            }
        }
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView lvDeliveryWorks;
        private System.Windows.Forms.ColumnHeader DeliveryWorks;
        private System.Windows.Forms.Button bOk;
		
	    /// <summary>
	    /// The designer container is disposed only on an explicit Dispose, not during finalization.
	    /// The base Form then releases its controls.
	    /// </summary>
	    protected override void Dispose(bool disposing)
	    {
	       if(disposing && components != null) {
	          components.Dispose();
	       }
	       base.Dispose(disposing);
	    }

        #region Windows Form Designer generated code
		
	    /// <summary>
	    /// The OK button carries DialogResult.OK, so clicking it closes a ShowDialog call with that
	    /// result. The list is anchored on all four sides and stretches with the form.
	    /// </summary>
	    private void InitializeComponent()
	    {
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Поставка товара", "(none)");
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("Выполнение работ");
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("Оказание услуг");
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem("Прочее");
            this.lvDeliveryWorks = new System.Windows.Forms.ListView();
            this.DeliveryWorks = new System.Windows.Forms.ColumnHeader();
            this.bOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lvDeliveryWorks
            // 
            this.lvDeliveryWorks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvDeliveryWorks.CheckBoxes = true;
            this.lvDeliveryWorks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.DeliveryWorks});
            this.lvDeliveryWorks.FullRowSelect = true;
            this.lvDeliveryWorks.GridLines = true;
            this.lvDeliveryWorks.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvDeliveryWorks.HideSelection = false;
            listViewItem1.StateImageIndex = 0;
            listViewItem1.Tag = "0";
            listViewItem2.StateImageIndex = 0;
            listViewItem2.Tag = "1";
            listViewItem3.StateImageIndex = 0;
            listViewItem3.Tag = "2";
            listViewItem4.StateImageIndex = 0;
            listViewItem4.Tag = "3";
            this.lvDeliveryWorks.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
                listViewItem1,
                listViewItem2,
                listViewItem3,
                listViewItem4});
            this.lvDeliveryWorks.Location = new System.Drawing.Point(-3, 2);
            this.lvDeliveryWorks.MultiSelect = false;
            this.lvDeliveryWorks.Name = "lvDeliveryWorks";
            this.lvDeliveryWorks.Size = new System.Drawing.Size(386, 110);
            this.lvDeliveryWorks.TabIndex = 3;
            this.lvDeliveryWorks.UseCompatibleStateImageBehavior = false;
            this.lvDeliveryWorks.View = System.Windows.Forms.View.Details;
            // 
            // DeliveryWorks
            // 
            this.DeliveryWorks.Text = "Вид размещения";
            this.DeliveryWorks.Width = 380;
            // 
            // bOk
            // 
            this.bOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOk.Location = new System.Drawing.Point(308, 118);
            this.bOk.Name = "bOk";
            this.bOk.Size = new System.Drawing.Size(75, 23);
            this.bOk.TabIndex = 5;
            this.bOk.Text = "Ок";
            // 
            // DeliveryWorksForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(385, 147);
            this.Controls.Add(this.bOk);
            this.Controls.Add(this.lvDeliveryWorks);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeliveryWorksForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DeliveryWorksForm";
            this.ResumeLayout(false);

        }
		#endregion
	}
}
