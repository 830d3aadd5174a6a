/*
 * Edits one RussianPurchase supplied through Item, which the caller assigns before showing the
 * window. On Loaded it raises change notifications for Item and AllowEdit so anything bound to
 * them re-reads the values. The select button opens a catalog dialog and copies the chosen node's
 * id, code and name into Item. OK refuses to close until a node id above zero is set, then returns
 * true as the dialog result; Cancel just closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;
using DevExpress.Xpf.Core;

namespace Velvotra.Common
{
    /// <summary>
    /// Interaction logic for Wnd_RussianPurchaseEdit.xaml
    /// </summary>
    public partial class Wnd_RussianPurchaseEdit : DXWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Copying to a local keeps an unsubscribe between the null check and the call from
            // raising a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }

        #region Dependency Properties

        public RussianPurchase Item { get; set; }

        public bool AllowEdit
        {
            get
            {
                // Recomputed on every read, so bindings see a new value only after a notification
                // such as the one in Loaded.
                return Item != null && PermissionSet.LocalPermissions["CatalogRussianPurchases",
                    "Edit"];
            }
        }

        public Wnd_RussianPurchaseEdit()
        {
            InitializeComponent();
        }

        #endregion
        #region Command Events

        private void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Item raises no notification when set, so this step lets bindings pick up the value
            // assigned before the window opened.
            OnPropertyChanged("Item");
            OnPropertyChanged("AllowEdit");
        }

        #endregion

        private void btnSelectNode_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var wnd = new Wnd_Catalog(CatalogMetaType.OKPD, DateTime.Now.Year, true, null) { OpenForFilter = false };
                // Item changes only on a true result; cancelling the catalog leaves the previous
                // node in place.
                if (wnd.ShowDialog() == true)
                {
                    Item.NodeId = wnd.SavedValue;
                    Item.NodeCode = wnd.SavedCode;
                    Item.NodeName = wnd.SavedTextValue;
                    OnPropertyChanged("Item");
                }
            }
            catch { }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // A node id of zero or below counts as no node chosen, and the window stays open.
            if (Item.NodeId <= 0)
            {
                DXMessageBox.Show(this, "Не выбран код ОКПД2!", "Сохранение", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            DialogResult = true;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
