/*
 * Lists the remarks of one competition document and lets the user add, view, edit, delete, pin or
 * unpin them, and open their change history. RefreshData reloads datalist from the server and
 * records each remark's Fixed flag in OriginalFixed. The checkbox handlers change Fixed only in
 * memory, and Save sends just the rows whose flag differs from that recorded value. Add, edit and
 * delete each open a dialog or call the server and then call RefreshData, which replaces any
 * unsaved pin changes with the server's values. Each action checks the local permissions first and
 * shows an error when they are missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.Customer;
using Velvotra.Messages.CompetitionDocuments;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Common.WPF.CompetitionDocuments
{
    /// <summary>
    /// Interaction logic for Wnd_CompetitionDocRemarks.xaml
    /// </summary>
    public partial class Wnd_CompetitionDocRemarks
    {
        private int _docId;
        /// <summary>
        /// The remarks shown in the list, and the set that Save and Close compare against
        /// OriginalFixed.
        /// </summary>
        List<CompetitionDocRemark> datalist;

        public Wnd_CompetitionDocRemarks(Int32 docId)
        {
            _docId = docId;
            datalist = new List<CompetitionDocRemark>();

            InitializeComponent();

            // Hides the Add button when the right is missing; btnAdd_Click checks the right again.
            if (!PermissionSet.LocalPermissions["CompDoc", "AddCompetitionDocRemarks"]) { btnAdd.Visibility = Visibility.Collapsed; }
            
            RefreshData();
        }

        private void RefreshData()
        {            
            // The typed range variable casts each item to CompetitionDocRemark, and ToList
            // produces a list rather than null, so the null check below only guards the count.
            datalist = (from CompetitionDocRemark t in ServerProxyCommon.Instance.GetCompetitionDocRemarks(_docId)
                        select t).ToList();
            //Заполняем начальное состояние для закрепленных
            foreach (CompetitionDocRemark x in datalist)
                x.OriginalFixed = x.Fixed;
                        
            // From here OriginalFixed equals Fixed for every row, so no change is pending until a
            // checkbox is toggled.
            listViewDoc.ItemsSource = null;
            // An empty result leaves ItemsSource null, so the list shows nothing.
            if (datalist != null && datalist.Count != 0)
            {
                listViewDoc.ItemsSource = datalist;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (PermissionSet.LocalPermissions["CompDoc", "AddCompetitionDocRemarks"])
            {
                // The edit window is modal and sets no DialogResult, so the list reloads after
                // every close, whether or not a remark was written.
                Wnd_CompetitionDocRemarkEdit wnd = new Wnd_CompetitionDocRemarkEdit(_docId);
                wnd.window.Title = "Создание замечания";
                wnd.ShowDialog();
                RefreshData();
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав!", "Замечания к документу по торгам", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnView_Click(object sender, RoutedEventArgs e)
        {
            if (listViewDoc.SelectedItem != null)
            {
                CompetitionDocRemark rem = (CompetitionDocRemark)listViewDoc.SelectedItem;
                // Viewing reuses the edit window but hides the sample expander and the Save
                // button; it opens non-modal and nothing is reloaded afterwards.
                Wnd_CompetitionDocRemarkEdit wnd = new Wnd_CompetitionDocRemarkEdit(rem)
                                                   {
                                                       exp = {Visibility = Visibility.Collapsed},
                                                       btn_Save = {Visibility = Visibility.Hidden}
                                                   };
                                    
                wnd.window.Title = "Просмотр замечания";
                wnd.Show();
            }
        }

        private void Edit()
        {
            if (listViewDoc.SelectedItem != null)
            {
                //Добавляем возможность возвращения на запись
                int savedIndex = listViewDoc.SelectedIndex;
                // The index saved above is restored after RefreshData rebuilds the list, so the
                // same position is selected again; it matches the same remark only if the server
                // returns the rows in the same order.
                CompetitionDocRemark rem = (CompetitionDocRemark)listViewDoc.SelectedItem;
                // Same rule as the edit window's save: the general edit right, or the edit-own
                // right with IsMine.
                if (PermissionSet.LocalPermissions["CompDoc", "EditCompetitionDocRemarks"] || (PermissionSet.LocalPermissions["CompDoc", "EditMyCompetitionDocRemarks"] && rem.IsMine))
                {
                    Wnd_CompetitionDocRemarkEdit wnd = new Wnd_CompetitionDocRemarkEdit(rem);
                    wnd.window.Title = "Редактирование замечания";
                    wnd.ShowDialog();                    
                    RefreshData();
                    //Восстанавливаем запись
                    listViewDoc.SelectedIndex = savedIndex;
                }
                else
                {
                    DXMessageBox.Show(this, "Недостаточно прав!", "Замечания по документам к торгам", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// The Edit button and a double-click on the list both go through Edit.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            Edit();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (listViewDoc.SelectedItem != null)
            {
                CompetitionDocRemark rem = (CompetitionDocRemark)listViewDoc.SelectedItem;
                if (PermissionSet.LocalPermissions["CompDoc", "DeleteCompetitionDocRemarks"] || (PermissionSet.LocalPermissions["CompDoc", "DeleteMyCompetitionDocRemarks"] && rem.IsMine))
                {
                    if (DXMessageBox.Show(this, "Вы действительно хотите удалить выбранное замечание?", "Замечания к документу по торгам", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.No)
                    {
                        // The server call happens only after the user confirms, and the list is
                        // then reloaded.
                        ServerProxyCommon.Instance.SetCompetitionDocRemarkDeleted(rem);
                        RefreshData();
                    }
                }
                else
                {
                    DXMessageBox.Show(this, "Недостаточно прав!", "Замечания по документам к торгам", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void cbFixed_Checked(object sender, RoutedEventArgs e)
        {
            // Each row's checkbox carries its remark in Tag.
            CompetitionDocRemark rem = (CompetitionDocRemark)((CheckBox) sender).Tag;            
            if (PermissionSet.LocalPermissions["CompDoc", "SetFixedCompetitionDocRemarks"] || (PermissionSet.LocalPermissions["CompDoc", "SetFixedMyCompetitionDocRemarks"] && rem.IsMine))
            {
                // Only the in-memory flag changes; nothing is sent until Save. Resetting the
                // source re-renders the rows from datalist.
                rem.Fixed = true;
                listViewDoc.ItemsSource = null;
                listViewDoc.ItemsSource = datalist;
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав!", "Замечания по документам к торгам", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void cbFixed_Unchecked(object sender, RoutedEventArgs e)
        {
            CompetitionDocRemark rem = (CompetitionDocRemark)((CheckBox)sender).Tag;            
            if (PermissionSet.LocalPermissions["CompDoc", "SetFixedCompetitionDocRemarks"] || (PermissionSet.LocalPermissions["CompDoc", "SetFixedMyCompetitionDocRemarks"] && rem.IsMine))
            {
                // Mirrors cbFixed_Checked, clearing the flag in memory only.
                rem.Fixed = false;
                listViewDoc.ItemsSource = null;
                listViewDoc.ItemsSource = datalist;
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав!", "Замечания по документам к торгам", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // Rows whose Fixed still matches OriginalFixed are skipped, so toggling a box twice
            // sends nothing. Example: a remark loaded pinned and then unchecked here calls
            // SetCompetitionDocRemarkUnFixed.
            foreach (CompetitionDocRemark rem in datalist)
            {
                if (rem.Fixed != rem.OriginalFixed)
                {
                    if (rem.Fixed)
                        ServerProxyCommon.Instance.SetCompetitionDocRemarkFixed(rem);
                    else
                        ServerProxyCommon.Instance.SetCompetitionDocRemarkUnFixed(rem);
                }
            }
            // The reload resets OriginalFixed, so Close no longer sees pending changes.
            RefreshData();
        }

        private void listViewDoc_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Edit();
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Any row whose Fixed differs from OriginalFixed counts as an unsaved change and
            // triggers a question; any answer but No closes and discards it.
            if (datalist.Any(x => x.Fixed != x.OriginalFixed))
            {
                if (DXMessageBox.Show(this, "В данные были внесены изменения. При закрытии формы они будут утеряны. Продолжить?", "Обновление", MessageBoxButton.YesNo, MessageBoxImage.Question) !=
                    MessageBoxResult.No)
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }

        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            if (listViewDoc.SelectedItem != null)
            {
                CompetitionDocRemark pd = (CompetitionDocRemark)listViewDoc.SelectedItem;

                // History is looked up by the table name and the remark's RemarkId; a null result
                // shows nothing.
                WebJournalHistory rd = ServerProxyCommon.Instance.GetWebDocJournalRootData("CompetitionDocRemarks", pd.RemarkId);

                if (rd != null)
                {

                    // Opens the history modally, with this window as its owner.
                    Wnd_History wnd = new Wnd_History(rd) { Title = "История торгов", ShowData = true, OwnerAny=this };

                    wnd.ShowDialog();
                }
            }
        }
    }
}
