/*
 * Modal dialog that lists the caller's customers by name in a drop-down list. After it closes, it
 * exposes the chosen customer's id and displayed name, and its OK and Cancel buttons set the
 * dialog result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Velvotra.Client.Operator
{
	public partial class ChooseCustomerFinansForm : Form
	{
		private readonly Dictionary<int, string> _customers = new Dictionary<int, string>();

		/// <summary>
		/// Copied into the prompt label on Load, so set it before the form is shown.
		/// </summary>
		public string SelectionName = "Выберите заказчика";

		public ChooseCustomerFinansForm(Dictionary<int, string> customers)
		{
			this.InitializeComponent();

			this._customers = customers;
			this.FillCustomersList();
		}

		private void FillCustomersList()
		{
			foreach (KeyValuePair<int, string> customer in this._customers)
			{
				this.customerComboBox.Items.Add(customer);
			}
			this.customerComboBox.ValueMember = "Key";
			this.customerComboBox.DisplayMember = "Value";
			// Preselects the first customer, so the dictionary must not be empty or Items[0]
			// throws.
			this.customerComboBox.SelectedItem = this.customerComboBox.Items[0];
		}

		public int CustomerId
		{
			get
			{
				var pair = (KeyValuePair<int, string>)this.customerComboBox.SelectedItem;
				return pair.Key;
			}
		}

		public string CustomerName
		{
			get
			{
				return this.customerComboBox.Text;
			}
		}

		private void ChooseCustomerFinansForm_Load(object sender, EventArgs e)
		{
			this.lSelectionName.Text = this.SelectionName;
		}
	}
}
