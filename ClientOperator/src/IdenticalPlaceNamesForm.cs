/*
 * Picker that fetches the place-name groups from the server once while it is being constructed,
 * lists them as "[code] name" and rebuilds the list on each change of the filter text. The caller
 * reads SelectedIdenticalPlaceNames after the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Velvotra.Client.Operator
{
	public partial class IdenticalPlaceNamesForm : Form
	{
		private List<Velvotra.Messages.Entities.Plan.Plan2014.IdenticalPlaceNames> _identicalPlaceNames = new List<Velvotra.Messages.Entities.Plan.Plan2014.IdenticalPlaceNames>();

		public IdenticalPlaceNamesForm()
		{
			InitializeComponent();
			var normIdenticalPlaceNames = Velvotra.Common.ServerProxyCommon.Instance.GetIdenticalPlaceNames();
			this._identicalPlaceNames.Clear();
			this._identicalPlaceNames.AddRange(normIdenticalPlaceNames);
			this.RefreshIdenticalPlaceNamesList();
		}

		private void RefreshIdenticalPlaceNamesList()
		{
			this.lvIdenticalPlaceNames.Items.Clear();

			// Name matches ignore case and code matches do not, so filter "ab" keeps name "Abc"
			// but not code "AB1". An empty filter keeps every item.
			foreach (Velvotra.Messages.Entities.Plan.Plan2014.IdenticalPlaceNames p in this._identicalPlaceNames.Where(p => p.Name.ToLower().Contains(this.filterTextBox.Text.ToLower()) || p.LocalCode.Contains(this.filterTextBox.Text)))
			{
				var platot = new ListViewItem(string.Format("[{0}] {1}", p.LocalCode, p.Name));
				platot.Tag = p;
				this.lvIdenticalPlaceNames.Items.Add(platot);
			}
		}

		public Velvotra.Messages.Entities.Plan.Plan2014.IdenticalPlaceNames SelectedIdenticalPlaceNames
		{
			get
			{
				if (this.lvIdenticalPlaceNames.SelectedItems == null || this.lvIdenticalPlaceNames.SelectedItems.Count == 0)
				{
					// Null when nothing is selected; MultiSelect is off, so at most one item can
					// be selected.
					return null;
				}

				return (Velvotra.Messages.Entities.Plan.Plan2014.IdenticalPlaceNames)this.lvIdenticalPlaceNames.SelectedItems[0].Tag;
			}
		}

		private void filterTextBox_TextChanged(object sender, EventArgs e)
		{
			this.RefreshIdenticalPlaceNamesList();
		}

		private void clearFilterButton_Click(object sender, EventArgs e)
		{
			// Clearing raises TextChanged, which restores the full list.
			this.filterTextBox.Clear();
		}
	}
}
