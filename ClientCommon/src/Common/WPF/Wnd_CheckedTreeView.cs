/*
 * Builds a check-box tree dialog entirely in code from a DataTable with Id, ParentId and Name
 * columns. The tree starts at rows whose ParentId is DBNull and recurses by Id. Every check box is
 * also kept in one flat list in tree order. That list enforces single choice and produces the
 * comma-joined Ids and names the caller reads after OK. Setting SelectedItemsIds after
 * construction pre-checks boxes by Id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common
{
    /// <summary>
    /// Выбор значений из дерева с галочками: строки data - Id, ParentId (DBNull - корень), Name.
    /// SelectedItemsIds / SelectedItemsNames - отмеченные Id и имена через запятую.
    /// </summary>
    public class Wnd_CheckedTreeView : Window
    {
        private readonly bool _multiChoose;
        private readonly List<CheckBox> _boxes = new List<CheckBox>();

        public Wnd_CheckedTreeView(DataTable data, bool multiChoose)
        {
            _multiChoose = multiChoose;
            Width = 400;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var tree = new TreeView();
            // Matching uses object.Equals on the boxed values, so an Id and a ParentId of
            // different numeric types never match.
            AddNodes(tree.Items, data, DBNull.Value);
            var ok = new Button { Content = "OK", Width = 80, Margin = new Thickness(4), IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right };
            // Setting DialogResult closes the dialog when it was opened with ShowDialog; IsDefault
            // also triggers OK on Enter.
            ok.Click += (s, e) => DialogResult = true;
            var panel = new DockPanel();
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(tree);
            Content = panel;
        }

        private void AddNodes(ItemCollection items, DataTable data, object parentId)
        {
            // Each level rescans every row. Rows whose ParentId leads to no root are never shown.
            foreach (DataRow row in data.Rows.Cast<DataRow>().Where(r => r["ParentId"].Equals(parentId)))
            {
                // Tag holds the Id as text, which SelectedItemsIds compares and returns.
                var box = new CheckBox { Content = row["Name"].ToString(), Tag = row["Id"].ToString() };
                box.Checked += OnChecked;
                _boxes.Add(box);
                var node = new TreeViewItem { Header = box };
                AddNodes(node.Items, data, row["Id"]);
                items.Add(node);
            }
        }

        /// <summary>
        /// Only checking is handled, so unchecking a box never touches the others. Clearing the
        /// rest raises no Checked events, so the handler does not recurse.
        /// </summary>
        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // Без множественного выбора отмечен только один элемент.
            if (!_multiChoose)
                foreach (var box in _boxes.Where(b => b != sender))
                    box.IsChecked = false;
        }

        private IEnumerable<CheckBox> Checked
        {
            get { return _boxes.Where(b => b.IsChecked == true); }
        }

        public string SelectedItemsIds
        {
            // Order follows the flat list, which is tree order, and nothing checked gives an empty
            // string.
            get { return string.Join(",", Checked.Select(b => (string)b.Tag)); }
            set
            {
                // Ids are trimmed, so "1, 2" checks 1 and 2. In single-choice mode each check
                // clears the others, so only the last matching box in tree order stays checked.
                var ids = value.Split(',').Select(s => s.Trim()).ToList();
                foreach (var box in _boxes)
                    box.IsChecked = ids.Contains((string)box.Tag);
            }
        }

        public string SelectedItemsNames
        {
            get { return string.Join(",", Checked.Select(b => (string)b.Content)); }
        }
    }
}
