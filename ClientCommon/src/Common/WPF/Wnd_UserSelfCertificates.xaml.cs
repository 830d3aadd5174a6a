/*
 * Shows the current user's own certificates, fetched from the server proxy into Certificates. The
 * list is loaded before InitializeComponent, so the bindings find it when the window is first
 * built. The add button opens Wnd_UserSelfCertificatesAdd as a modal dialog. When that dialog
 * reports Saved, the window reloads the list and raises the notification by hand.
 * CanAddCertificate reads one local permission entry.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DevExpress.Xpf.Bars;
using Velvotra.Messages.Certificates;
using Velvotra.Security;

namespace Velvotra.Common.WPF
{
    public partial class Wnd_UserSelfCertificates : INotifyPropertyChanged
    {
        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        public List<CertificateItem> Certificates { get; set; } = null;

        public bool CanAddCertificate => PermissionSet.LocalPermissions["Customer", "ViewSelfUserEdit"];

        private void Refresh()
        {
            Certificates = ServerProxyCommon.Instance.GetSelfCertificateItems();
        }

        public Wnd_UserSelfCertificates()
        {
            Refresh();
            InitializeComponent();
        }

        private void BbiAddCertificate_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var ucWindow = new Wnd_UserSelfCertificatesAdd();
            ucWindow.ShowDialog();
            if (ucWindow.Saved == true)
            {
                // The Certificates setter raises no notification of its own. Without the call
                // below, the bound view would keep showing the old list.
                Refresh();
                OnPropertyChanged("Certificates");
            }
        }
    }
}
