/*
 * Lets the user pick an attribute template for one competition type. The constructor fetches all
 * templates from the server and marks rows of other types as deleted. It binds the remaining rows
 * to a drop-down list and enables the accept button only if any remain. TemplateID then gives the
 * chosen id.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Velvotra.Common;

namespace Velvotra.Client.Operator
{
    public class SelectTemplateForm : Form
    {
        DataSet dataSet;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbTemplate;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public SelectTemplateForm(int CompType)
        {
            InitializeComponent();

            dataSet = ServerProxyCommon.Instance.GetTemplates();
            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                // Equals on the boxed column value matches only when it is an Int32 equal to
                // CompType, so a column of another numeric type would delete every row.
                if (!row["Competition_Type"].Equals(CompType))
                    row.Delete();
            }

            cbTemplate.DisplayMember = "Template_Name";
            cbTemplate.ValueMember = "Template_Id";
            cbTemplate.DataSource = dataSet.Tables["Template"];
            // Deleted rows drop out of the default view, so this count is the number of matching
            // templates.
            bOK.Enabled = dataSet.Tables["Template"].DefaultView.Count > 0;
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

        /// <summary>
        /// Unboxes the Template_Id of the selected row, which needs that column to hold Int32
        /// values.
        /// </summary>
        public int TemplateID
        {
            // This needs a selected template; when no template matches CompType the list is empty
            // and the accept button is disabled.
            get { return (int)cbTemplate.SelectedValue; }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.cbTemplate = new System.Windows.Forms.ComboBox();
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(280, 48);
            this.label1.TabIndex = 0;
            this.label1.Text = "Данные торги не имеют атрибутов. Выберите шаблон из списка для создания перечня необходимых атрибутов.";
            // 
            // cbTemplate
            // 
            this.cbTemplate.AllowDrop = true;
            this.cbTemplate.DisplayMember = "Template_Id";
            this.cbTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTemplate.Location = new System.Drawing.Point(56, 64);
            this.cbTemplate.Name = "cbTemplate";
            this.cbTemplate.Size = new System.Drawing.Size(184, 21);
            this.cbTemplate.TabIndex = 1;
            this.cbTemplate.ValueMember = "Template_Id";
            // 
            // bOK
            // 
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(144, 96);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(72, 24);
            this.bOK.TabIndex = 2;
            this.bOK.Text = "Принять";
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(72, 96);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(64, 24);
            this.bCancel.TabIndex = 3;
            this.bCancel.Text = "Отмена";
            // 
            // SelectTemplateForm
            // 
            this.AcceptButton = this.bOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(292, 126);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.cbTemplate);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SelectTemplateForm";
            this.Text = "Выбор шаблона для торгов";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
