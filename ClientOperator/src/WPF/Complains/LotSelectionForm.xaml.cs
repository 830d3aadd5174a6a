/*
 * Lets the operator pick one lot from competitions published in a date range. A button click
 * fetches a DataSet with Competition and Lot tables from the server proxy and builds a two-level
 * tree of competition nodes with their lots. OK is enabled only while a lot node is selected. Each
 * tree node keeps its source DataRow in Tag, and both result properties read that row's table name
 * and fields, so a caller reads ResultLotInfo and SelectedLotId after the dialog returns true.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvotra.Common;

namespace Velvotra.Client.Operator.WPF.Complains
{
    /// <summary>
    /// Interaction logic for LotSelectionForm.xaml
    /// </summary>
    public partial class LotSelectionForm
    {
        /// <summary>
        /// Last DataSet returned by a search. It is not reassigned when a date is missing, and
        /// becomes null if the proxy returns null.
        /// </summary>
        public DataSet ds;
        public LotSelectionForm()
        {
            InitializeComponent();
            
            // The default search window is the last month up to today, e.g. opened on 15 March it
            // covers 15 February to 15 March.
            dateStart.SelectedDate = DateTime.Today.AddMonths(-1);
            dateEnd.SelectedDate = DateTime.Today;
        }

        /// <summary>
        /// Two-line text made of the parent competition node's header and the lot node's header. It
        /// is empty when nothing or a competition node is selected.
        /// </summary>
        public string ResultLotInfo
        {
            get
            {
                if ((tv_compList.SelectedItem == null) || ((tv_compList.SelectedItem as TreeViewItem).Tag as DataRow).Table.TableName != "Lot")
                {
                    return string.Empty;
                }

                return string.Format("{0}\r\nЛот № {1}", (((TreeViewItem)(tv_compList.SelectedItem as TreeViewItem).Parent).Header), (tv_compList.SelectedItem as TreeViewItem).Header);
            }
        }

        /// <summary>
        /// Lot_Id of the selected lot row, or -1 when the selection is not a lot.
        /// </summary>
        public int SelectedLotId
        {
            get
            {
                if ((tv_compList.SelectedItem == null) || ((tv_compList.SelectedItem as TreeViewItem).Tag as DataRow).Table.TableName != "Lot")
                {
                    return -1;
                }

                return ((tv_compList.SelectedItem as TreeViewItem).Tag as DataRow).Field<int>("Lot_Id");
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The tree is cleared before any check, so a skipped or empty search leaves it blank
            // instead of showing earlier results.
            tv_compList.Items.Clear();
            // Nothing is searched if either date picker has been cleared. The filter box text is sent as
            // is, including the hint text when untouched.
            if (!dateStart.SelectedDate.HasValue || !dateEnd.SelectedDate.HasValue)
            {
                return;
            }
            ds = ServerProxyCommon.Instance.GetCompetitionsAndLotsForSelection((DateTime)dateStart.SelectedDate, (DateTime)dateEnd.SelectedDate, filtertextbox.Text);
            if (ds == null)
            {
                return;
            }
            if (ds.Tables["Competition"].Rows.Count > 0)
            {
                foreach (DataRow compRow in ds.Tables["Competition"].Rows)
                {
                    var compNodeItem = new TreeViewItem {Tag = compRow};
                    compNodeItem.Header = string.Format("{0}   {1}   {2}   {3}", compRow.Field<DateTime>("DatePublic").ToShortDateString(),compRow.Field<string>("CompCode"),compRow.Field<string>("ReestrNumberOS"),compRow.Field<string>("Comp_Name"));
                    // Lots are matched to their competition by Comp_Id by scanning the whole Lot
                    // table for each competition. A competition with no lots is still added as an
                    // empty node.
                    foreach (DataRow lotRow in ds.Tables["Lot"].Rows)
                    {
                        if (compRow.Field<int>("Comp_Id") == lotRow.Field<int>("Comp_Id"))
                        {
                            var lotNodeItem = new TreeViewItem();
                            // A null Lot_Sum shows as "0". Otherwise the "N" format adds group
                            // separators and two decimals in the current culture, e.g. 1234567.5
                            // becomes 1,234,567.50 under en-US.
                            lotNodeItem.Header = string.Format("{0}   {1}   Сумма лота: {2} руб", lotRow.Field<int>("Lot_Numer"), lotRow.Field<string>("Lot_Name"), (lotRow.IsNull("Lot_Sum") ? "0" : lotRow.Field<decimal>("Lot_Sum").ToString("N")));
                            lotNodeItem.Tag = lotRow;
                            compNodeItem.Items.Add(lotNodeItem);
                        }
                    }
                    tv_compList.Items.Add(compNodeItem);
                }
            }
        }

        private void tv_compList_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (tv_compList.SelectedItem == null)
            {
                buttonOk.IsEnabled = false;
                return;
            }
            // The table name of the tagged row tells the two tree levels apart, so only lot rows
            // enable OK.
            buttonOk.IsEnabled = ((tv_compList.SelectedItem as TreeViewItem).Tag as DataRow).Table.TableName == "Lot";
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            if (tv_compList.SelectedItem != null)
            {
                // Setting DialogResult makes ShowDialog return true.
                DialogResult = true;
                Close();
            }
        }

        private void filtertextbox_MouseEnter(object sender, MouseEventArgs e)
        {
            // The placeholder hint is cleared only while it is still the exact text. Anything the
            // user typed is kept.
            if (filtertextbox.Text == "Введите часть наименования торгов или реестрового номера для поиска (минимум 3 символа)")
            {
                filtertextbox.Clear();
                filtertextbox.FontStyle = FontStyles.Normal;
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            Close();
        }
    }
}
