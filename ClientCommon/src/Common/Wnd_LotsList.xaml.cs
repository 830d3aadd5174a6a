/*
 * Lists the lots of one competition, lets permitted users edit each lot's results in
 * Wnd_LotResultsEdit, and sends the whole LotsData back to the server. Data is loaded with
 * GetLotsData and, after a successful SaveLotsData, replaced by the copy the server returns. The
 * edit dialog changes LotInfo objects inside the held data, so the refresh, save and closing paths
 * all consult HasChanges. The protected constructor also fills the static preference and
 * constraint dictionaries on LotInfo that the edit dialog reads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

using Velvotra.Security;
using Velvotra.Messages.Lots;
using Velvotra.Messages;

namespace Velvotra.Common
{
    public partial class Wnd_LotsList : DXWindow
    {
        private int _competitionId;
        /// <summary>
        /// Starts true, so no editing is allowed until loaded data grants it.
        /// </summary>
        private bool _readOnly = true;

        private LotsData _data;

        protected Wnd_LotsList()
        {
            this.InitializeComponent();

            // Each dictionary is fetched only while it is still null, so later windows reuse the
            // filled one; a duplicate id from the server would make Add throw.
            if (LotInfo.PreferencesGlobalInfo == null)
            {
                Messages.Preference[] preferencies
                = ServerProxyCommon.Instance.FetchPreferences();

                LotInfo.PreferencesGlobalInfo = new Dictionary<int, string>();
                foreach (Velvotra.Messages.Preference item in preferencies)
                {
                    LotInfo.PreferencesGlobalInfo.Add(item.Id, item.Name);
                }
            }

            if (LotInfo.ConstraintGlobalInfo == null)
            {
                Messages.Preference[] constraints
                = ServerProxyCommon.Instance.FetchConstraint();

                LotInfo.ConstraintGlobalInfo = new Dictionary<int, string>();
                foreach (Velvotra.Messages.Preference item in constraints)
                {
                    LotInfo.ConstraintGlobalInfo.Add(item.Id, item.Name);
                }
            }

        }

        public Wnd_LotsList(int competitionId)
            : this()
        {
            _competitionId = competitionId;
            LoadData();
        }

        public bool LoadData()
        {
            LotsData data = ServerProxyCommon.Instance.GetLotsData(_competitionId);
            // On a null result the window keeps the data it showed before and returns false.
            if (data == null)
                return false;
            RefreshData(data);
            return true;
        }

        private void RefreshData(LotsData data)
        {
            _data = data;
            // Clearing ItemsSource first forces the list to rebind even when the same collection
            // is assigned again. Lots are ordered by Number ascending: 3 comes before 5 because 3
            // - 5 = -2.
            listViewLots.ItemsSource = null;
            listViewLots.ItemsSource = _data.Lots.Sort(
                delegate(LotInfo x, LotInfo y) { return x.Number - y.Number; });

            string permSet = System.Enum.GetName(typeof(Constants.CompetitionType),_data.Competition.Type);
            // The window is read-only when the user neither owns the competition nor has
            // Competition/ViewAll, or lacks EditLotResults in the permission set named after the
            // competition type. For example, an owner with EditLotResults may edit, but a
            // non-owner with ViewAll and without EditLotResults may not.
            _readOnly = (!_data.Competition.IsOwner && !PermissionSet.LocalPermissions["Competition", "ViewAll"])
                        || !PermissionSet.LocalPermissions[permSet, "EditLotResults"];

            if (listViewLots.Items != null) //можно если не null
                listViewLots.SelectedIndex = 0;
            // Without a registry number, the title shows only the competition name.
            if (string.IsNullOrEmpty(_data.Competition.ReestrNumber))
                Title = String.Format("Лоты торгов '{0}'", _data.Competition.Name);
            else
                Title = String.Format("Лоты торгов №{0} '{1}'", _data.Competition.ReestrNumber, _data.Competition.Name);
            if (btnEdit != null) btnEdit.IsEnabled = !_readOnly;
            if (btnSave != null) btnSave.IsEnabled = !_readOnly;
            if (_readOnly)
            {
                if (btnCancel != null)
                    btnCancel.Content = "Закрыть";
            }
        }

        private void btnRefreshData_Click(object sender, RoutedEventArgs e)
        {
            // Asks only when there are unsaved edits; answering No keeps them and skips the
            // reload.
            if (_data != null && _data.HasChanges)
            {
                if (DXMessageBox.Show(this, "В данные были внесены изменения. После обновления они будут утеряны. Обновить данные?",
                    "Обновление", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;
            }
            LoadData();
        }

        private void EditCurrentLotResults()
        {
            // Does nothing when the window is read-only or no lot is selected.
            if (_readOnly == false && listViewLots.SelectedItem != null)
            {
                LotInfo lot = (LotInfo)listViewLots.SelectedItem;
                var editDialog = new Wnd_LotResultsEdit(_data, lot);
                editDialog.ShowDialog();
                // The dialog edits the lot in place, so the list is rebound after the dialog
                // closes, whichever button was pressed.
                listViewLots.ItemsSource = null;
                listViewLots.ItemsSource = _data.Lots.Sort(
                delegate(LotInfo x, LotInfo y) { return x.Number - y.Number; });
            }
        }

        private bool SaveChanges()
        {
            // Returns false when the window is read-only, when nothing has changed, or when the
            // server returns null; in the last case the unsaved data stays in place.
            if (!_readOnly && _data.HasChanges)
            {
                LotsData data = ServerProxyCommon.Instance.SaveLotsData(_data);
                if (data != null)
                {
                    RefreshData(data);
                    return true;
                }
            }
            return false;
        }

        private void btnCard_Click(object sender, RoutedEventArgs e)
        {
            if (listViewLots.SelectedItem != null)
            {
                var id = ((LotInfo)listViewLots.SelectedItem).Id;
                using (var form = new LotCardForm(id))
                {
                    // The card is shown only when its data loads, and the using block disposes the
                    // form either way.
                    if (form.RefreshData())
                        form.ShowDialog();
                }
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            EditCurrentLotResults();
        }

        private void listViewLots_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            EditCurrentLotResults();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (_data != null && _data.HasChanges)
                SaveChanges();
            else
                DXMessageBox.Show(this, "Нет изменений для сохранения");
        }

        /// <summary>
        /// Yes saves before closing; if the save fails DialogResult is set to false and the close
        /// is not cancelled; No closes without saving; Cancel keeps the window open.
        /// </summary>
        private void wndLotsList_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no unsaved changes, the window closes without a prompt.
            if (_data != null && _data.HasChanges)
            {
                MessageBoxResult answer = DXMessageBox.Show("Данные были изменены. Сохранить изменения перед выходом?", "Обновление", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (answer == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                }
                else if (answer == MessageBoxResult.Yes)
                {
                    if (!SaveChanges())
                    {
                        this.DialogResult = false; // произошла ошибка при сохранении
                        return;
                    }
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Close raises the Closing handler, so unsaved changes still prompt before the window
            // goes away.
            this.Close();
        }

    }
}
