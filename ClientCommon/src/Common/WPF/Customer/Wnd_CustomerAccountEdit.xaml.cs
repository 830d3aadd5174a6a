/*
 * Edits a CustomerAccount in place and keeps a snapshot so the edits can be undone. The
 * constructor copies the given account into a private object, then binds the window to the
 * original, so the controls write straight into the caller's instance. OK only sets DialogResult.
 * Cancel copies the snapshot back onto the bound object before closing, so the caller gets the
 * account back with the values it was passed in with.
 */
using System.ComponentModel;
using System.Windows;
using Velvotra.Messages;

namespace Velvotra.Common.WPF.Customer
{
    /// <summary>
    /// Логика взаимодействия для Wnd_CustomerAccountEdit.xaml
    /// </summary>
    public partial class Wnd_CustomerAccountEdit : INotifyPropertyChanged
    {
        /// <summary>
        /// A field-by-field copy taken in the constructor, and the only source btnCancel_Click uses
        /// to roll back edits.
        /// </summary>
        CustomerAccount _account;
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        
        /// <summary>
        /// Starts as true, so the window opens with its checkboxes disabled until a caller sets
        /// ReadOnly to false.
        /// </summary>
        bool _readOnly = true;
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                OnPropertyChanged("ReadOnly");
                // CheckBoxEnabled is computed from _readOnly and has no setter, so its change has
                // to be announced here for bindings to read it again.
                OnPropertyChanged("CheckBoxEnabled");
                OnPropertyChanged("CheckBoxIsDefaultEnabled");
            }
        }
        public bool CheckBoxEnabled
        {
            get { return !_readOnly; }
            
        }
        bool _checkBoxIsDefaultEnabled = false;
        public bool CheckBoxIsDefaultEnabled
        {
            get { return _checkBoxIsDefaultEnabled; }
            set
            {
                _checkBoxIsDefaultEnabled = value;
                OnPropertyChanged("CheckBoxIsDefaultEnabled");
            }
        }

        bool _ShowDefaultRadioButton = true;
        public bool ShowDefaultRadioButton
        {
            get { return _ShowDefaultRadioButton; }
            set
            {
                _ShowDefaultRadioButton = value;
                OnPropertyChanged("ShowDefaultRadioButton");
            }
        }
        
        public Wnd_CustomerAccountEdit()
        {
            InitializeComponent();
            Velvotra.Config.VelvotraHelpProvider.AddHelpProvider(this, "Wnd_CustomerAccountEdit");
        }

        public Wnd_CustomerAccountEdit(CustomerAccount account)
            : this()
        {
            if (account != null)
            {
                // A separate object is built so that edits made through the bound account do not
                // reach the copy. Every field that Cancel later restores is copied here.
                _account = new CustomerAccount()
                {
                    PaymentAccount = account.PaymentAccount,
                    OrganizationAccounts_Id = account.OrganizationAccounts_Id,
                    BankName = account.BankName,
                    BIK = account.BIK,
                    BankAddress = account.BankAddress,
                    CorrAccount = account.CorrAccount,
                    PersonalAccount = account.PersonalAccount,
                    IsDefault = account.IsDefault,
                    Actual = account.Actual,
                };
                // The original, not the copy, becomes the DataContext, so bound edits land on the
                // caller's object as they are typed.
                this.DataContext = account;
            }
            else
                throw new System.ArgumentNullException("CustomerAccount account IS NULL ");
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The cast uses as. If the DataContext is not a CustomerAccount, nothing is restored,
            // but the window still closes.
            var editedAccount = (this.DataContext as CustomerAccount);
            if (editedAccount != null)
            {
                editedAccount.PaymentAccount = _account.PaymentAccount;
                editedAccount.OrganizationAccounts_Id = _account.OrganizationAccounts_Id;
                editedAccount.BankName = _account.BankName;
                editedAccount.BIK = _account.BIK;
                editedAccount.BankAddress = _account.BankAddress;
                editedAccount.CorrAccount = _account.CorrAccount;
                editedAccount.PersonalAccount = _account.PersonalAccount;
                editedAccount.IsDefault = _account.IsDefault;
                editedAccount.Actual = _account.Actual;
            }
            Close();
        }

    }
}
