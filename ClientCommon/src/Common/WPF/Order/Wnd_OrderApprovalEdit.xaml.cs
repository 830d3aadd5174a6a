/*
 * Shows one order's approval record in a dialog, lets the user set a decision, comment and agreed
 * amount, and saves them to the server. On Loaded, Refresh asks the async data provider for the
 * record. When data arrives, the copy is kept in _orderApproval and its values are put into the
 * bound properties. On save, the current values are compared with that copy, and a save is sent
 * only if something changed. The save either runs after a server check without a certificate, or
 * is signed with a CryptoPro certificate the user picks, depending on the SaveWithoutCertificate
 * parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Common.WPF.Tools;
using DevExpress.Xpf.Core;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Messages.Orders;
using System.ComponentModel;
using Velvotra.Transport.Client;

namespace Velvotra.Common.WPF.Order
{
    /// <summary>
    /// Логика взаимодействия для Wnd_OrderApprovalEdit.xaml
    /// </summary>
    public partial class Wnd_OrderApprovalEdit : DXWindow, INotifyPropertyChanged
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name, and does nothing when no handler is
        /// subscribed.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion Events

        #region Properties

        /// <summary>
        /// Looks up the "dataSource" resource; the as-cast yields null if that resource is of
        /// another type.
        /// </summary>
        private AsyncObjectDataProvider InternalDataProvider
        {
            get { return Resources["dataSource"] as AsyncObjectDataProvider; }
        }

        private bool? _isApproved = null;
        /// <summary>
        /// Last loaded record; btnSave_OnClick compares against it to decide whether anything
        /// changed.
        /// </summary>
        private MyItems _orderApproval = null;
        private string _comment = null;
        private bool _isRemarkVisible = false;

        /// <summary>
        /// Read-only; replaced only when data arrives, where its notification is raised explicitly.
        /// </summary>
        public MyItems OrderApprovalData
        {
            get
            {
                return _orderApproval;
            }
        }

        /// <summary>
        /// Set by the constructor; used as the key for loading, checking, saving and creating
        /// remarks.
        /// </summary>
        public int OrderId { get; set; }

        private decimal? _agreedAmountIMCP;

        public decimal? AgreedAmountIMCP
        {
            get
            {
                return _agreedAmountIMCP;
            }
            set
            {
                _agreedAmountIMCP = value;
                OnPropertyChanged("AgreedAmountIMCP");
            }
        }


        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
                OnPropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Null means no decision yet, and btnSave_OnClick then refuses to save.
        /// </summary>
        public bool? IsApproved
        {
            get { return _isApproved; }
            set
            {
                _isApproved = value;
                OnPropertyChanged("IsApproved");
            }
        }


        /// <summary>
        /// True when the decision is "not approved", including after a loaded record with BoolValue
        /// false.
        /// </summary>
        public bool IsRemarkVisible
        {
            get
            {
                return _isRemarkVisible;
            }
            set
            {
                _isRemarkVisible = value;
                OnPropertyChanged("IsRemarkVisible");
            }
        }

        /// <summary>
        /// True from Refresh until a MyItems result arrives; if the result is not MyItems, it stays
        /// true.
        /// </summary>
        public bool IsDataLoading
        {
            get { return (bool)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }

        /// <summary>
        /// Chooses the save path in btnSave_OnClick: true saves after a server check, false
        /// requires signing with a certificate.
        /// </summary>
        public bool SaveWithoutCertificate => Parameters.Instance["AvailabilityApproveOrderByUser"];

        public static readonly System.Windows.DependencyProperty IsDataLoadingProperty = System.Windows.DependencyProperty.Register(nameof(IsDataLoading), typeof(bool), typeof(Wnd_OrderApprovalEdit), new System.Windows.PropertyMetadata(false));

        #endregion Properties

        #region Constructors

        /// <summary>
        /// OrderId is set here, so it is already in place when Loaded runs Refresh.
        /// </summary>
        public Wnd_OrderApprovalEdit(int orderId)
        {
            OrderId = orderId;
            InitializeComponent();
        }

        #endregion Constructors

        #region [ Event handlers ]

        /// <summary>
        /// Ignores results that are not MyItems. Otherwise it copies decision, comment and amount
        /// into the properties. Example: BoolValue false gives IsRemarkVisible true; BoolValue null
        /// or true gives false.
        /// </summary>
        private void dataSourceProvider_OnDataChanged(object sender, EventArgs e)
        {
            MyItems resultData = InternalDataProvider.Data as MyItems;

            if (resultData != null)
            {
                _orderApproval = resultData;
                IsApproved = _orderApproval.BoolValue;
                Comment = _orderApproval.Value;
                AgreedAmountIMCP = _orderApproval.DecimalValue;
                IsRemarkVisible = IsApproved.HasValue ? !IsApproved.Value : false;
                OnPropertyChanged("Comment");
                OnPropertyChanged("IsApproved");
                OnPropertyChanged("OrderApprovalData");
                OnPropertyChanged("AgreedAmountIMCP");


                IsDataLoading = false;
            }
        }
        private void Wnd_OrderApprovalEdit_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// Clears the parameters before adding OrderId, so repeated refreshes pass exactly one
        /// argument to GetOrderApproval; dataSourceProvider_OnDataChanged reads the result from the
        /// provider's Data.
        /// </summary>
        private void Refresh()
        {
            this.IsDataLoading = true;

            this.InternalDataProvider.MethodName = "GetOrderApproval";
            this.InternalDataProvider.MethodParameters.Clear();
            this.InternalDataProvider.MethodParameters.Add(OrderId);
            this.InternalDataProvider.DeferRefresh();
        }

        /// <summary>
        /// Only sets the decision; nothing is sent until Save is pressed.
        /// </summary>
        private void btnApproved_OnClick(object sender, RoutedEventArgs e)
        {
            this.IsApproved = true;
            this.IsRemarkVisible = false;
        }

        private void btnNotApproved_OnClick(object sender, RoutedEventArgs e)
        {
            this.IsApproved = false;
            this.IsRemarkVisible = true;
        }



        /// <summary>
        /// Checks run in this order: a decision must exist, then a comment, then one of the two
        /// save paths. Example: SaveWithoutCertificate true, approved, empty comment passes; not
        /// approved with an empty comment shows the missing-comment message.
        /// </summary>
        private void btnSave_OnClick(object sender, RoutedEventArgs e)
        {

            if (IsApproved.HasValue)
            {
                // A comment is needed unless approval without a certificate is enabled and the
                // decision is an approval.
                if (!String.IsNullOrEmpty(this.Comment) || (this.SaveWithoutCertificate == true && this.IsApproved == true))
                {
                    if(this.SaveWithoutCertificate == true)
                    {
                        // Only a change of decision, comment or agreed amount triggers a save.
                        if (IsApproved != _orderApproval.BoolValue || !string.Equals(this.Comment, _orderApproval.Value) || AgreedAmountIMCP != _orderApproval.DecimalValue)
                        {
                            // Passes only the decision value; the comment and amount are not part
                            // of this check.
                            var checkResults = ServerProxyCommon.Instance.CheckOrderApproval(this.OrderId, IsApproved.Value);
                            // The save runs only when this returns true after the server check
                            // results have been shown; otherwise the dialog stays open.
                            if(GeneralMethods.ShowCheckResultsAndAsk(this, checkResults, "Принятие решения невозможно, так как имеются ошибки", "Внимание, некоторые данные внесены некорректно, продолжить?", "", false))
                            {
                                ServerProxyCommon.Instance.SaveOrderApprovalWithoutCertificate(this.OrderId, this.IsApproved, this.Comment, this.AgreedAmountIMCP);
                            }
                            else
                            {
                                return;
                            }
                            

                        }
                    }
                    else
                    {
                        // A null container name means no container was chosen, so nothing is
                        // signed or saved, yet the dialog still closes below.
                        string containerName = CryptoProProvider.ShowSelectContainerDialog();

                        if (containerName != null)
                        {
                            // The provider is disposed at the end of the using block, after the
                            // certificate data has been read for the save.
                            using (CryptoProProvider provider = new CryptoProProvider(containerName, false))
                            {
                                // The certificate-to-user binding is checked only when
                                // SystemUUID.IsZensaVia is set; the early return leaves the dialog
                                // open so another certificate can be chosen.
                                if (SystemUUID.IsZensaVia && !ServerProxyCommon.Instance.CheckCertificateUser(provider.GetProviderCertificate().SerialNumber, ClientTransportConfig.Instance.UserId))
                                {
                                    DXMessageBox.Show("Процедура согласования была отменена!"
                                        + Environment.NewLine
                                        + "Выбранный сертификат не привязан к пользователю.",
                                        "Согласование заявки",
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Hand);
                                    return;
                                }
                                // Same change test as the no-certificate path, made only after the
                                // certificate check has passed.
                                if (IsApproved != _orderApproval.BoolValue || !string.Equals(this.Comment, _orderApproval.Value) || AgreedAmountIMCP != _orderApproval.DecimalValue)
                                {
                                    // Sends the certificate's raw data with the decision, comment
                                    // and amount.
                                    ServerProxyCommon.Instance.SaveOrderApproval(this.OrderId, this.IsApproved, this.Comment, provider.GetProviderCertificate().RawData, AgreedAmountIMCP);
                                }
                            }
                        }
                    }
                    // Reached also when nothing was saved: after an unchanged approval or a
                    // cancelled container choice, the dialog still closes with a true result.
                    DialogResult = true;
                    Close();
                }
                else
                {
                    DXMessageBox.Show("Отсутствует комментарий, сохранение не возможно", "Согласование заявки", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                }
            }
            else
            {
                DXMessageBox.Show("Решение не принято, сохранение не возможно", "Согласование заявки", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

        }

        /// <summary>
        /// Fetches remark data from the server for this order and trims the order status. It then
        /// opens the remark editor with Show, so this dialog stays usable alongside it.
        /// </summary>
        private void AddRemark_Click(object sender, RoutedEventArgs e)
        {
            OrderRemarkCreationData remarkInfo = ServerProxyCommon.Instance.GetOrderRemarkCreationData(OrderId);
            OrderRemark remark = new OrderRemark(remarkInfo.OrderId, remarkInfo.OrderStatus.Trim());

            EditOrderRemark wndOrderRemark = new EditOrderRemark(remark, remarkInfo);
            wndOrderRemark.Show();
        }
        #endregion
    }

}
