/*
 * Lets the user add a contract-service person to a customer, or edit an existing one, and hands
 * the result back through _returnContractUser with DialogResult true. The two-argument constructor
 * sets up add mode. There the user either picks an active customer user from a grid or types a new
 * person. The three-argument constructor chains to it and then switches the layout to edit mode,
 * filling the controls from the given object. In edit mode most values are copied into text boxes
 * rather than bound, so they reach the object only when btnOk_Click writes them back. Counter
 * properties like "12/150" are recomputed on demand, and key and text handlers raise
 * PropertyChanged so bound labels refresh.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Velvotra.Messages;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Velvotra.Messages.Entities;
using Velvotra.Security;
using SystemUUID = Velvotra.Common.SystemUUID;

namespace Velvotra.Common.WPF.Customer
{
    public partial class Wnd_CustomerContractServiceEdit : INotifyPropertyChanged
    {
        /// <summary>
        /// Customer id passed to every ContractServiceUser this window creates. It stays -1 only
        /// until a constructor assigns it.
        /// </summary>
        private int _custId = -1;
        /// <summary>
        /// Stays null in add mode until OK builds or selects a user. In edit mode it holds the
        /// caller's object, which OK then updates in place.
        /// </summary>
        public ContractServiceUser _returnContractUser;
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Read from the local permission set each time it is accessed. It decides whether the
        /// mobile phone row is shown and whether its length is checked.
        /// </summary>
        public bool AllowViewMobilePhoneContractServiceCustomer => PermissionSet.LocalPermissions["Customer", "AllowViewMobilePhoneContractServiceCustomer"];


        public Wnd_CustomerContractServiceEdit(CustomerUser[] userlist, int custId)
        {
            _custId = custId;
            InitializeComponent();
            // Only active users are offered, each wrapped in a new ContractServiceUser for this
            // customer. A null userlist leaves the grid with no source.
            this.gridControl_existingUser.ItemsSource = userlist?.Where(x => x.Active).Select(x =>
                new ContractServiceUser(-1, custId, x.UserId, x.Name, true, x.Post, x.Phone,
                    x.Email, 0, null, true, null)).ToArray();

            // The post list is fetched from the server only while the static list is null, then
            // reused by every later window.
            if (ContractServiceUser.PostInContractServiceStaticList == null)
            {
                ContractServiceUser.PostInContractServiceStaticList = GlobalOperatorInfo.ServerProxyCommon_Instance_GetPostInContractServiceList(this);
            }
            this.cb_PostInContractService.ItemsSource = ContractServiceUser.PostInContractServiceStaticList;
            
            // Add-mode layout: the new-person inputs are shown and the edit-mode name area is
            // hidden. The three-argument constructor reverses this.
            this.grid_AddNewCustomUser.Visibility = Visibility.Visible;
            this.border_editUserName.Visibility = Visibility.Collapsed;
            this.dpMobilePhone.Visibility = AllowViewMobilePhoneContractServiceCustomer ? Visibility.Visible : Visibility.Collapsed;
        }

        public Wnd_CustomerContractServiceEdit(ContractServiceUser editContractServiceUser, CustomerUser[] userlist, int custId)
            : this(userlist, custId)
        {
            _returnContractUser = editContractServiceUser;

            this.grid_AddNewCustomUser.Visibility = Visibility.Collapsed;
            this.border_editUserName.Visibility = Visibility.Visible;

            // The name area binds to the edited object so that its child control can bind to the
            // property path held in the border's Tag.
            this.border_editUserName.DataContext = _returnContractUser;


            Object tb = null;
            // A user linked to a UserId gets a read-only TextBlock for the name. A free-typed
            // person gets an editable TextBox.
            if (((ContractServiceUser)border_editUserName.DataContext).UserId != null)
            { 
                tb = new TextBlock();
                ((TextBlock)tb).SetBinding(TextBlock.TextProperty, new Binding(this.border_editUserName.Tag.ToString()));
            }
            else
            {
                tb = new TextBox();
                ((TextBox)tb).SetBinding(TextBox.TextProperty, new Binding(this.border_editUserName.Tag.ToString()) { UpdateSourceTrigger = UpdateSourceTrigger.Explicit });
            }

            this.border_editUserName.Child = (UIElement)tb;

            this.rb_customUser.IsChecked = true;
            this.panel_AddContractService.Visibility = Visibility.Collapsed;

            this.tbContractServiceINN.Text = _returnContractUser.ContractServiceInn;
            this.textBox_EMail.Text = editContractServiceUser.Email;
            this.textBox_Post.Text = editContractServiceUser.Post;
            this.cb_PostInContractService.SelectedValue = editContractServiceUser.PostInContractService;
            this.checkBox_Actual.IsChecked = editContractServiceUser.Actual;
            this.checkBox_Responce.IsChecked = editContractServiceUser.Responce;

            this.dpMobilePhone.Visibility = AllowViewMobilePhoneContractServiceCustomer ? Visibility.Visible : Visibility.Collapsed;

            if (!string.IsNullOrEmpty(editContractServiceUser.Phone))
            {
                // Only the digits are kept. If more than 10 remain, the first one is dropped, so
                // "+7 (900) 123-45-67" becomes the 11 digits 79001234567 and then 9001234567.
                string phoneDigits = new string(editContractServiceUser.Phone.Where(char.IsDigit).ToArray());
                if (!string.IsNullOrEmpty(phoneDigits) && (phoneDigits[0] == 8 || phoneDigits.Length > 10))
                    phoneDigits = phoneDigits.Remove(0, 1);
                this.textBox_Phone.Text = phoneDigits;
            }
            else
                this.textBox_Phone.Text = "";

            if (!string.IsNullOrEmpty(editContractServiceUser.MobilePhone))
            {
                string mobileDigits = new string(editContractServiceUser.MobilePhone.Where(char.IsDigit).ToArray());
                if (!string.IsNullOrEmpty(mobileDigits) && (mobileDigits[0] == 8 || mobileDigits.Length > 10))
                    mobileDigits = mobileDigits.Remove(0, 1);
                this.textBox_MobilePhone.Text = mobileDigits;
            }
            else
                this.textBox_MobilePhone.Text = "";
        }


        #region TextAmount
        /// <summary>
        /// 150 - 2 = 148. Together with the two spaces that join the three name parts, this matches
        /// the 150 limit that OK checks.
        /// </summary>
        public int NameAddCustomUserLength
        {
            get { return _textAmount-2; }
        }

        public int TextAmount
        {
            get { return _textAmount; }
        }

        public int TextAmountPost
        {
            get { return _textAmountPost; }
        }

        int _textAmount = 150;
        /// <summary>
        /// With SystemUUID.IsIrkutsk the post may be 250 characters long, otherwise 150.
        /// </summary>
        int _textAmountPost = SystemUUID.IsIrkutsk ? 250 : 150;
        public int NameAddCustomUserAmount
        {
            get 
            {
                // The counter shows 0 unless the new-person radio button is selected.
                if (this.rb_customUser.IsChecked != true)
                {
                    return 0;
                }
                // Counts the name exactly as OK will join it: surname, name and patronymic, each
                // trimmed, with one space between them.
                return (this.textBox_FamilyAddCustomUser.Text.Trim() + " " + textBox_NameAddCustomUser.Text.Trim() + " " + textBox_DadNameAddCustomUser.Text.Trim()).Length; 
            }
        }
        public string NameAddCustomUserAmountMessage
        {
            get { return string.Format("{0}/{1}", NameAddCustomUserAmount, _textAmount); }
        }

        public string ContractServiceINNAmountMessage
        {
            get { return string.Format("{0}/{1}", tbContractServiceINN.Text.Length, 15); }
        }
        public string ContractServicePostAmountMessage
        {
            get { return string.Format("{0}/{1}", textBox_Post.Text.Length, _textAmountPost); }
        }
        public string ContractServicePhoneAmountMessage
        {
            get { return string.Format("{0}/{1}", textBox_Phone.Text.Length, _textAmount); }
        }
        public string ContractServiceMobilePhoneAmountMessage
        {
            get { return $"{textBox_MobilePhone.Text.Length}/{_textAmount}"; }
        }
        public string ContractServiceEMailAmountMessage
        {
            get { return string.Format("{0}/{1}", textBox_EMail.Text.Length, _textAmount); }
        }
        #endregion //TextAmount

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            string tmpCustomUser = null;

            // Field validation runs only for a typed person. Each failed check shows a message and
            // returns, so the dialog stays open.
            if (this.rb_customUser.IsChecked == true)
            {
                // The three name parts are required only when adding, because in edit mode the
                // name comes from the bound name area instead.
                if (_returnContractUser == null)
                {
                    if (this.textBox_FamilyAddCustomUser.Text.Trim().Length == 0 ||
                        textBox_NameAddCustomUser.Text.Trim().Length == 0 ||
                        this.textBox_DadNameAddCustomUser.Text.Trim().Length == 0)
                    {
                        DevExpress.Xpf.Core.DXMessageBox.Show(this, "Не заполнены ФИО");
                        return;
                    }
                }

                if (this.textBox_Post.Text.Trim().Length == 0)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show(this, "Введите должность");
                    return;
                }

                if (!ContractServiceUser.IsValidEmail(this.textBox_EMail.Text))
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show(this, "Не правильный электронный адрес");
                    return;
                }

                if (ContractServiceUser.IsValidPhone(textBox_Phone.Text) == false)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show(this, "Не заполнен телефон");
                    return;
                }
                // The name is joined the same way NameAddCustomUserAmount counts it, so the
                // counter and this length check agree.
                tmpCustomUser = this.textBox_FamilyAddCustomUser.Text.Trim() + " " + textBox_NameAddCustomUser.Text.Trim() + " " + textBox_DadNameAddCustomUser.Text.Trim();

                if (tmpCustomUser.Length > this._textAmount)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show(this, "ФИО превышает допустимую длину поля");
                    return;
                }

                if (this.textBox_Post.Text.Trim().Length > this._textAmountPost)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show(this, "Должность превышает допустимую длину поля");
                    return;
                }

                if (this.textBox_Phone.Text.Trim().Length > this._textAmount)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show(this, "Телефон превышает допустимую длину поля");
                    return;
                }

                // The mobile phone length is enforced only when the user has permission to see
                // that field.
                if (AllowViewMobilePhoneContractServiceCustomer && this.textBox_MobilePhone.Text.Trim().Length > this._textAmount)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show(this, "Сотовый телефон превышает допустимую длину поля");
                    return;
                }

                if (this.textBox_EMail.Text.Trim().Length > this._textAmount)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show(this, "Электронный адрес превышает допустимую длину поля");
                    return;
                }
            }


            // Add mode: a post in the contract service is mandatory before a user is built or
            // selected.
            if (_returnContractUser == null)
            {
                if (this.cb_PostInContractService.SelectedItem == null)
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show(this, "Выберите должность в контрактной службе");
                    return;
                }
                
                if (this.rb_existingUser.IsChecked == true)
                {
                    if (this.gridControl_existingUser.SelectedItem == null || this.gridControl_existingUser.SelectedItems.Count == 0)
                    {
                        DevExpress.Xpf.Core.DXMessageBox.Show(this, "Выберите пользователя");
                        return;
                    }
                }
                if (this.rb_customUser.IsChecked == true)
                {
                    _returnContractUser = new ContractServiceUser(-1, _custId, null, tmpCustomUser, true,
                            this.textBox_Post.Text,
                            this.textBox_Phone.Text, this.textBox_EMail.Text, 0, tbContractServiceINN.Text.Trim(),
                            true, this.textBox_MobilePhone.Text);
                }

                if (this.rb_existingUser.IsChecked == true)
                {
                    // Every selected row has Responce forced to true. Each row overwrites
                    // _returnContractUser, so with several rows selected the last one is returned.
                    foreach (ContractServiceUser item in this.gridControl_existingUser.SelectedItems)
                    {
                        item.__ForceSetResponce(true);
                        _returnContractUser = item;
                    }
                }
            }
            else
            {
                (this.border_editUserName.Child as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                _returnContractUser.ContractServiceInn = tbContractServiceINN.Text;
                _returnContractUser.Email = textBox_EMail.Text;
                _returnContractUser.Phone = textBox_Phone.Text;
                _returnContractUser.MobilePhone = textBox_MobilePhone.Text;
                _returnContractUser.Post = textBox_Post.Text;
                _returnContractUser.Responce = checkBox_Responce.IsChecked.Value;
            }
            // These two values are applied in both add and edit mode. SelectedValue is unboxed to
            // int.
            _returnContractUser.Actual = checkBox_Actual.IsChecked.Value;
            _returnContractUser.PostInContractService = (int)cb_PostInContractService.SelectedValue;

            // Setting DialogResult closes the dialog and reports success to the ShowDialog caller.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void BorderInTable_Initialized(object sender, EventArgs e)
        {
        }

        private void NameAddCustomUser_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Raised both on key down and on text change so the bound "count/limit" label updates
            // while typing.
            OnPropertyChanged("NameAddCustomUserAmountMessage");
        }

        private void NameAddCustomUser_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnPropertyChanged("NameAddCustomUserAmountMessage");
        }

        private void tbContractServiceINN_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            OnPropertyChanged("ContractServiceINNAmountMessage");
        }

        private void tbContractServiceINN_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnPropertyChanged("ContractServiceINNAmountMessage");
        }

        private void textBox_Post_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            OnPropertyChanged("ContractServicePostAmountMessage");
        }

        private void textBox_Post_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnPropertyChanged("ContractServicePostAmountMessage");
        }

        private void textBox_Phone_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            OnPropertyChanged("ContractServicePhoneAmountMessage");
        }

        private void textBox_Phone_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnPropertyChanged("ContractServicePhoneAmountMessage");
        }
        private void textBox_MobilePhone_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            this.OnPropertyChanged("ContractServiceMobilePhoneAmountMessage");
        }
        private void textBox_MobilePhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.OnPropertyChanged("ContractServiceMobilePhoneAmountMessage");
        }
        private void textBox_EMail_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            OnPropertyChanged("ContractServiceEMailAmountMessage");
        }

        private void textBox_EMail_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnPropertyChanged("ContractServiceEMailAmountMessage");
        }

        private void ChangeMask_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Both masks come from the Parameters settings by name. Only the plain mask's length
            // is used to choose between them.
            var mask = Parameters.Instance.GetValue("MaskForPhone");
            var maskWithAdd = Parameters.Instance.GetValue("MaskForPhoneWithAdd");

            DevExpress.Xpf.Editors.TextEdit tb = (DevExpress.Xpf.Editors.TextEdit)sender;
            // The text length picks the mask. If it is equal to the plain mask's length, the mask
            // is cleared. If longer, the extended mask is used. If shorter, the plain mask is
            // used.
            if (tb.Text.Length == mask.Length) tb.Mask = "";
            if (tb.Text.Length > mask.Length) tb.Mask = maskWithAdd;
            if (tb.Text.Length < mask.Length) tb.Mask = mask;
            // Checked last, so a text of length 23 always ends up with the plain mask, whatever
            // the earlier comparisons chose.
            if (tb.Text.Length == 23) tb.Mask = mask;

            OnPropertyChanged(tb.Text);
        }
    }
}
