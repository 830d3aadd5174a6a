// Written from its callers: the register of authorized agencies (main menu),
// also opened to pick an agency (AllowSelect).
using System.Data;
using System.Windows.Input;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;

namespace Velvotra.Common.WPF.Customer
{
    /// <summary>
    /// Уполномоченные органы (заказчики в режиме AuthorizedAgency справочника заказчиков).
    /// Двойной щелчок: при AllowSelect - выбор (DialogResult = true, SelectedAuthorizedAgency),
    /// иначе при AllowEdit - карточка организации.
    /// </summary>
    public class Wnd_AuthorizedAgencyDir : DirectoryWindow
    {
        /// <param name="onlyActive">только действующие организации</param>
        public Wnd_AuthorizedAgencyDir(bool onlyActive)
            : base("Уполномоченные органы", false, () => ServerProxyCommon.Instance.GetCustomerListWPF(null,
                CustomerDirWindowMode.AuthorizedAgency, onlyActive, null, null, null))
        {
            dgMain.MouseDoubleClick += dgMain_MouseDoubleClick;
        }

        public bool AllowSelect { get; set; }

        public bool AllowEdit { get; set; }

        public AuthorizedAgency SelectedAuthorizedAgency { get; private set; }

        private void dgMain_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var row = SelectedItem as DataRowView;
            if (row == null)
                return;
            if (AllowSelect)
            {
                SelectedAuthorizedAgency = new AuthorizedAgency(new AuthorizedAgencyMessage((int)row["Cust_Id"], row["Cust_Name"] as string, 0));
                DialogResult = true;
            }
            else if (AllowEdit)
            {
                Wnd_CustomerEdit.ShowDialog_Owner = this;
                if (Wnd_CustomerEdit.ShowDialogWithAllowEdit((int)row["Cust_Id"]) == true)
                    RefreshData();
            }
        }
    }
}
