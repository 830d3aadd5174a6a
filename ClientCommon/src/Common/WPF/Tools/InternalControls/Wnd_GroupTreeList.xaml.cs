/*
 * Dialog for picking one group, and optionally its subgroups. The constructor argument picks the
 * source: null loads identical place names as a flat list, while true or false loads a
 * competition-group table and builds a tree from its Parent column. The search box filters the
 * shown items. The select button writes SelectedItemsIDs, SelectedItemsText and SelectedItemsCode
 * and closes the dialog with a true result.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan.Plan2014;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
	public partial class WndGroupTreeList
	{
        public string SelectedItemsIDs { get; set; }
        public string SelectedItemsText { get; set; }
        public string SelectedItemsCode { get; set; }
        public bool SubGroups { get; set; }
		
        /// <summary>
        /// A null value means flat-list mode using arrData; a non-null value means table mode using
        /// treeData. The search handler branches on this same test.
        /// </summary>
        private bool? _forUse;

        /// <summary>
        /// Shared by filling, search and selection, each of which changes its RowFilter.
        /// </summary>
        private DataView treeData;

        private IdenticalPlaceNames[] arrData;

        public WndGroupTreeList(bool? forUse=null)
	    {
	        _forUse = forUse;
            InitializeComponent();

	        if (!forUse.HasValue)
	        {
                arrData = ServerProxyCommon.Instance.GetIdenticalPlaceNames();
	        }
	        else if (forUse.Value)
            {
                treeData = ServerProxyCommon.Instance.GetCompetitionsGroupsForUse().Tables[0].DefaultView;
	        }
	        else
	        {
                treeData = ServerProxyCommon.Instance.GetCompetitionGroups().Tables[0].DefaultView;
	        }

            // treeData stays null only when forUse is null, so that case gets the flat list.
            if (treeData != null)
	        {
                FillTreeView();
            }
            else
            {
                FillListView();
	        }

            if (tvGroupList.Items.Count > 0 && tvGroupList.Items[0] is TreeViewItem)
                ((TreeViewItem)tvGroupList.Items[0]).IsExpanded = true;
	    }

	    private void FillListView()
	    {
            // In table mode this lists only the rows that pass the current RowFilter, without
            // hierarchy; search uses it to show its matches.
            if (!_forUse.HasValue)
            {
                foreach (var cat in arrData)
                {
                    tvGroupList.Items.Add(new TreeViewItem
                    {
                        Header = string.Format("[{0}] {1}", cat.LocalCode, cat.Name),
                        Tag = cat.Id
                    });
                }
            }
            else
	        {
                foreach (DataRowView cat in treeData)
                {
                    tvGroupList.Items.Add(new TreeViewItem
                    {
                        Header = string.Format("[{0}] {1}", cat["Group_Code"], cat["Group_Name"]),
                        Tag = cat["Competition_Group_Id"]
                    });
                }
	        }
        }

        /// <summary>
        /// Makes text literal inside a DataView LIKE filter. *, %, [ and ] are wrapped in brackets
        /// and single quotes are doubled, so "50%" becomes "50[%]" and "O'Neil" becomes "O''Neil".
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            var sb = new StringBuilder();
            foreach (var ch in value)
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                    sb.Append('[').Append(ch).Append(']');
                else if (ch == '\'')
                    sb.Append("''");
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        private void SearchControl_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty((string)e.NewValue))
            {
	            if (_forUse.HasValue)
	            {
                    // This matches rows whose name contains the text anywhere, and the matches are
                    // then shown as a flat list.
                    treeData.RowFilter = "Group_Name like '%" + EscapeLikeValue(e.NewValue.ToString()) + "%'";
                    tvGroupList.Items.Clear();
                    FillListView();
                }
	            else
	            {
                    // In flat mode the filter is applied to the existing items through their
                    // header text, using case-sensitive Contains.
                    tvGroupList.Items.Filter= item => item is TreeViewItem && (item as TreeViewItem).Header.ToString().Contains(e.NewValue.ToString());
                }
            }
            else
            {
	            if (_forUse.HasValue)
	            {
                    // Clearing the search drops the row filter and rebuilds the full tree.
                    treeData.RowFilter = string.Empty;
                    tvGroupList.Items.Clear();
                    FillTreeView();
                }
	            else
	            {
                    tvGroupList.Items.Filter = null;
	            }
            }
        }

        /// <summary>
        /// Each call adds rows whose Parent equals groupId, starting at 0 for the top level, under
        /// root or at the top when root is null. It then recurses with each row's id. ToTable
        /// copies the filtered view, so an active RowFilter limits the tree, and rows whose parent
        /// chain never reaches 0 never appear.
        /// </summary>
        private void FillTreeView(int groupId = 0, TreeViewItem root = null)
        {
            foreach (DataRow row in treeData.ToTable().Select("[Parent] = " + groupId, "sort, Group_Code, Group_Name ASC"))
            {
                var treeViewItem = new TreeViewItem
                {
                    Header = string.Format("[{0}] {1}", row["Group_Code"], row["Group_Name"]),
                    Tag = row["Competition_Group_Id"]
                };

                if (root == null)
                {
                    tvGroupList.Items.Add(treeViewItem);
                }
                else
                {
                    root.Items.Add(treeViewItem);
                }

                // The id column must hold Int32 values for this cast to succeed.
                FillTreeView((int)row["Competition_Group_Id"], treeViewItem);
            }
        }

        private void btnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Collects every descendant id depth-first, ordered by Group_Code at each level. It reads
        /// treeData.Table, the whole table, so the view's RowFilter does not affect it. For group 1
        /// with children 2 and 3, where 2 has child 4, the result is 2, 4, 3.
        /// </summary>
        private void GetSubGroups(string groupId, List<string> list)
        {
            if (string.IsNullOrEmpty(groupId)) return;
            
            foreach (DataRow row in treeData.Table.Select("[Parent] = " + groupId, "Group_Code ASC"))
            {
                var idGroup = row["Competition_Group_Id"].ToString();
                if (!string.IsNullOrEmpty(idGroup))
                {
                    list.Add(idGroup);
                    GetSubGroups(idGroup, list);
                }
            }
        }

        //Сохранение
        private void btnSelect_OnClick(object sender, RoutedEventArgs e)
        {
            if (tvGroupList.SelectedItem != null && tvGroupList.SelectedValue is TreeViewItem)
            {
                // Tag holds the group id set when the item was built.
                var groupId = (tvGroupList.SelectedValue as TreeViewItem).Tag.ToString();

                if (treeData != null)
                {
                    string ids = null;

                    if (chbWithSubGroups.IsChecked == true)
                    {
                        var list = new List<string>();
                        GetSubGroups(groupId, list);
                        ids = string.Join(",", list);
                    }

                    // This narrows the view to the selected row so that treeData[0] reads its own
                    // name and code; the filter stays set afterwards.
                    treeData.RowFilter = "Competition_Group_Id = " + groupId;

                    if (!string.IsNullOrEmpty(ids))
                    {
                        // For example, selecting 1 with descendants 2 and 4 gives "1,2,4".
                        SelectedItemsIDs = string.Format("{0},{1}", treeData[0]["Competition_Group_Id"], ids);
                    }
                    else
                    {
                        SelectedItemsIDs = treeData[0]["Competition_Group_Id"].ToString();
                    }

                    SelectedItemsText = treeData[0]["Group_Name"].ToString();
                    SelectedItemsCode = treeData[0]["Group_Code"].ToString();
                }
                else
                {
                    // In flat mode the id comes from Tag, the text is the "[code] name" header,
                    // and SelectedItemsCode is left unchanged.
                    SelectedItemsIDs = groupId;
                    SelectedItemsText = (tvGroupList.SelectedValue as TreeViewItem).Header.ToString();
                }

                // DialogResult is set to true before closing so the ShowDialog caller knows to
                // read the selection properties.
                DialogResult = true;
                Close();
                return;
            }

            // With nothing selected, a warning is shown and the dialog stays open.
            DXMessageBox.Show("Выбирите элемент из списка", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
