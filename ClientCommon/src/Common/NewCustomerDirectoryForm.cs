/*
 * Shows customer organisations in a details ListView. InitializeComponent ties the list to
 * tableBinder1 under the table name "Customers", and on Load the binder gets Directories.Customers
 * with six labelled columns. The close button just closes the form.
 */
namespace Velvotra.Common
{
    using Velvotra.Controls;
    using Velvotra.Data;
    using Velvotra.Messages;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Lists customer organisations through a TableBinder.
    /// </summary>
    public class NewCustomerDirectoryForm : Form
    {
        private System.ComponentModel.IContainer components;
        private ListView listView1;
        /// <summary>
        /// Links listView1 to the table name "Customers"; rows arrive only once LoadTable runs in
        /// the Load handler.
        /// </summary>
        private TableBinder tableBinder1;
        private Button closeButton;
        private TextBox imageTextBox1;

        public NewCustomerDirectoryForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Load fires after InitializeComponent has called SetBindTable, so the binding exists
        /// before the data is supplied.
        /// </summary>
        private void NewCustomerDirectoryForm_Load(object sender, EventArgs e)
        {
            // The table name "Customers" must match the one given to SetBindTable in
            // InitializeComponent. Each Column pairs a Customer property with its column header.
            this.tableBinder1.LoadTable<Customer>(Velvotra.Common.Directories.Customers, "Customers", new Column[] { new Column("CodeDepartment", "String", "Номер"), new Column("FullName", "String", "Наименование"), new Column("BossName", "String", "Руководитель"), new Column("ActualAddress", "String", "Факт. адрес"), new Column("LegalAddress", "String", "Юр. адрес"), new Column("Phone", "String", "Телефон") });
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit and EndInit bracket the whole setup, so tableBinder1 is initialised with its
        /// binding in place.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.tableBinder1 = new Velvotra.Controls.TableBinder();
            this.closeButton = new System.Windows.Forms.Button();
            this.imageTextBox1 = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.tableBinder1)).BeginInit();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.tableBinder1.SetBindTable(this.listView1, "Customers");
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(12, 79);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(689, 253);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(626, 338);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 1;
            this.closeButton.Text = "Закрыть";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // imageTextBox1
            // 
            this.imageTextBox1.Location = new System.Drawing.Point(483, 53);
            this.imageTextBox1.Name = "imageTextBox1";
            this.imageTextBox1.Size = new System.Drawing.Size(218, 20);
            this.imageTextBox1.TabIndex = 2;
            // 
            // NewCustomerDirectoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(713, 373);
            this.Controls.Add(this.imageTextBox1);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.listView1);
            this.Name = "NewCustomerDirectoryForm";
            this.Text = "NewCustomerDirectoryForm";
            this.Load += new System.EventHandler(this.NewCustomerDirectoryForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tableBinder1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
