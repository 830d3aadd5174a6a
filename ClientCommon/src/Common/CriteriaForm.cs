/*
 * A modal dialog for choosing a criterion type from a supplied table and entering its name, weight
 * in percent, comment and sub-criterion flag. Choosing a type in the combo box looks up that row
 * and fills the name and weight from it, and the user can then edit both. The OK handler validates
 * the selection and the fields, and keeps the dialog open on the first failure. After OK, the
 * caller reads the results through the public properties.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Globalization;

namespace Velvotra.Common
{
	public class CriteriaForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Source rows for the combo box. The table needs Criteria_Id, Criteria_Name and
		/// Weighting_Factor columns, and bOk_Click casts Criteria_Id to int.
		/// </summary>
		private DataTable _criteriaList;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbCriteriaName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbCriteriaComment;
		private System.Windows.Forms.TextBox tbCriteriaValue;
		private System.Windows.Forms.Button bOk;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.ComboBox cbCriteria;
		private System.Windows.Forms.CheckBox chbSubCriteria;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// -1 means no criterion has been assigned. CriteriaForm_Load checks for this value, and
		/// bOk_Click replaces it with the selected id.
		/// </summary>
		private int _criteriaId = -1;
		/// <summary>
		/// Accepts an optional sign and a decimal point, with surrounding spaces. Thousands
		/// separators and exponents are rejected, so " -12.5 " parses but "1,000.5" fails where the
		/// comma is the group separator.
		/// </summary>
		private const NumberStyles ValueStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;

		public CriteriaForm(DataTable CriteriaList)
		{
			InitializeComponent();

			_criteriaList = CriteriaList;

			cbCriteria.DisplayMember = "Criteria_Name";
			cbCriteria.ValueMember = "Criteria_Id";
			// Setting DataSource after DisplayMember and ValueMember lets the binding's
			// SelectedIndexChanged see Criteria_Id values and fill name and weight from the first
			// row.
			cbCriteria.DataSource = _criteriaList;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public string CriteriaName
		{
			get { return tbCriteriaName.Text; }
			set { tbCriteriaName.Text = value; }
		}

		/// <summary>
		/// The getter throws on empty or non-numeric text, so read it only after OK. The setter
		/// formats with the current culture, which matches the parse.
		/// </summary>
		public decimal CriteriaValue
		{
			// Parses with the current culture.
			get { return decimal.Parse(tbCriteriaValue.Text, ValueStyles, NumberFormatInfo.CurrentInfo); }
			set { tbCriteriaValue.Text = value.ToString(); }
		}

		public string CriteriaComment
		{
			get { return tbCriteriaComment.Text; }
			set { tbCriteriaComment.Text = value; }
		}

		public bool SubCriteria
		{
			get { return chbSubCriteria.Checked; }
			set { chbSubCriteria.Checked = value; }
		}

		/// <summary>
		/// Hiding the checkbox does not clear it, so SubCriteria still returns its last state.
		/// </summary>
		public bool AllowSubCriteria
		{
			get { return chbSubCriteria.Visible; }
			set { chbSubCriteria.Visible = value; }
		}

		public int CriteriaId
		{
			get { return _criteriaId; }
			set
			{
				_criteriaId = value;
				// Selecting the row refills name and weight through SelectedIndexChanged, so set
				// CriteriaName and CriteriaValue after CriteriaId to keep their values.
				cbCriteria.SelectedValue = _criteriaId;
			}
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.tbCriteriaName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tbCriteriaValue = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.tbCriteriaComment = new System.Windows.Forms.TextBox();
			this.bOk = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.chbSubCriteria = new System.Windows.Forms.CheckBox();
			this.cbCriteria = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(184, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Наименование критерия";
			// 
			// tbCriteriaName
			// 
			this.tbCriteriaName.Location = new System.Drawing.Point(8, 64);
			this.tbCriteriaName.Name = "tbCriteriaName";
			this.tbCriteriaName.Size = new System.Drawing.Size(192, 20);
			this.tbCriteriaName.TabIndex = 1;
			this.tbCriteriaName.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(216, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "Значимость, %";
			// 
			// tbCriteriaValue
			// 
			this.tbCriteriaValue.Location = new System.Drawing.Point(208, 32);
			this.tbCriteriaValue.Name = "tbCriteriaValue";
			this.tbCriteriaValue.TabIndex = 3;
			this.tbCriteriaValue.Text = "";
			this.tbCriteriaValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbCriteriaValue_KeyPress);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 128);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(304, 23);
			this.label3.TabIndex = 5;
			this.label3.Text = "Комментарий";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tbCriteriaComment
			// 
			this.tbCriteriaComment.Location = new System.Drawing.Point(8, 152);
			this.tbCriteriaComment.Multiline = true;
			this.tbCriteriaComment.Name = "tbCriteriaComment";
			this.tbCriteriaComment.Size = new System.Drawing.Size(304, 80);
			this.tbCriteriaComment.TabIndex = 6;
			this.tbCriteriaComment.Text = "";
			// 
			// bOk
			// 
			this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOk.Location = new System.Drawing.Point(64, 248);
			this.bOk.Name = "bOk";
			this.bOk.TabIndex = 7;
			this.bOk.Text = "OK";
			this.bOk.Click += new System.EventHandler(this.bOk_Click);
			// 
			// bCancel
			// 
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(168, 248);
			this.bCancel.Name = "bCancel";
			this.bCancel.TabIndex = 8;
			this.bCancel.Text = "Отмена";
			// 
			// chbSubCriteria
			// 
			this.chbSubCriteria.Location = new System.Drawing.Point(24, 96);
			this.chbSubCriteria.Name = "chbSubCriteria";
			this.chbSubCriteria.Size = new System.Drawing.Size(272, 24);
			this.chbSubCriteria.TabIndex = 4;
			this.chbSubCriteria.Text = "Подкритерий к выделенному критерию";
			// 
			// cbCriteria
			// 
			this.cbCriteria.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCriteria.Location = new System.Drawing.Point(8, 32);
			this.cbCriteria.Name = "cbCriteria";
			this.cbCriteria.Size = new System.Drawing.Size(192, 21);
			this.cbCriteria.TabIndex = 9;
			this.cbCriteria.SelectedIndexChanged += new System.EventHandler(this.cbCriteria_SelectedIndexChanged);
			// 
			// CriteriaForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(322, 280);
			this.Controls.Add(this.cbCriteria);
			this.Controls.Add(this.chbSubCriteria);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bOk);
			this.Controls.Add(this.tbCriteriaComment);
			this.Controls.Add(this.tbCriteriaValue);
			this.Controls.Add(this.tbCriteriaName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "CriteriaForm";
			this.Text = "Критерий";
			this.Load += new System.EventHandler(this.CriteriaForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Only digits, the current decimal separator and control characters are accepted. Ctrl+V
		/// counts as a control character, so pasted text is not filtered here, which is why
		/// bOk_Click parses the value again.
		/// </summary>
		private void tbCriteriaValue_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			char KeyChar = e.KeyChar;
			// Control characters pass so Backspace still works.
			if (!Char.IsDigit(KeyChar) && KeyChar.ToString() != NumberFormatInfo.CurrentInfo.NumberDecimalSeparator && !Char.IsControl(KeyChar))
				e.Handled = true;
		}

		/// <summary>
		/// The checks run in order: type, name, weight present, then weight numeric. When all pass,
		/// DialogResult stays OK and the dialog closes.
		/// </summary>
		private void bOk_Click(object sender, System.EventArgs e)
		{
			if (cbCriteria.SelectedValue == null)
			{
				MessageBox.Show(this, "Необходимо выбрать тип критерия");
				// bOk carries DialogResult.OK, so resetting to None keeps the dialog open until
				// the fields are filled.
				this.DialogResult = DialogResult.None;
				return;
			}

			if (tbCriteriaName.Text.Trim() == "")
			{
				MessageBox.Show(this, "Необходимо заполнить наименование критерия");
				this.DialogResult = DialogResult.None;
				return;
			}

			if (tbCriteriaValue.Text.Trim() == "")
			{
				MessageBox.Show(this, "Необходимо заполнить значимость критерия");
				this.DialogResult = DialogResult.None;
				return;
			}

			decimal weight;
			if (!decimal.TryParse(tbCriteriaValue.Text, ValueStyles, NumberFormatInfo.CurrentInfo, out weight))
			{
				MessageBox.Show(this, "Значимость критерия должна быть числом");
				this.DialogResult = DialogResult.None;
				return;
			}

			// The id is unboxed to int, which fails if the Criteria_Id column holds another type.
			_criteriaId = (int)cbCriteria.SelectedValue;
		}

		/// <summary>
		/// The lookup uses the row filter, so an id of 5 becomes "Criteria_Id = 5". If no row
		/// matches, both fields are cleared.
		/// </summary>
		private void cbCriteria_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (cbCriteria.SelectedValue == null)
			{
				tbCriteriaName.Text = "";
				tbCriteriaValue.Text = "";
				return;
			}

			DataRow[] FindRow = _criteriaList.Select(string.Format("Criteria_Id = {0}", cbCriteria.SelectedValue));
			tbCriteriaName.Text = FindRow.Length == 0 ? "" : FindRow[0]["Criteria_Name"].ToString();
			tbCriteriaValue.Text = FindRow.Length == 0 ? "" : FindRow[0]["Weighting_Factor"].ToString();
		}

		private void CriteriaForm_Load(object sender, System.EventArgs e)
		{
			// With no id assigned, clear the preselected first row so a new criterion starts with
			// no type chosen. This raises SelectedIndexChanged with a null value, which empties
			// name and weight.
			if (_criteriaId == -1)
				cbCriteria.SelectedIndex = -1;
		}


	}
}
