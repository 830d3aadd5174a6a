/*
 * Shows one request quotation: the constructor loads it from the server proxy by id before
 * building the UI, bindings read Request and the canceled-banner visibility, and handlers open the
 * customer read-only or launch an attachment path.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.RequestQuotations
{
    public partial class Wnd_RequestQuotation : DXWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        
        public RequestQuotation Request { get; set; }

        public Wnd_RequestQuotation(int requestQuotationId)
        {
            // Loaded before InitializeComponent so bindings find Request set; a failing call
            // throws from the constructor.
            Request = ServerProxyCommon.Instance.GetRequestQuotation(requestQuotationId);
            InitializeComponent();
        }

        /// <summary>
        /// Canceled true gives Visible, false gives Collapsed.
        /// </summary>
        public Visibility IsInvalidVisibility =>
            Request.Canceled
                ? Visibility.Visible
                : Visibility.Collapsed;


        private void btnCustomerView_OnClick(object sender, RoutedEventArgs e)
        {
            // The owner is a static field, so it is set before each dialog call.
            Wnd_CustomerEdit.ShowDialog_Owner = this;

            Wnd_CustomerEdit.ShowDialogWithAllowEdit(customerId: Request.CustomerId, allowEdit: false);
        }

        private void Attachment_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A non-TextBlock sender or missing Tag yields null, so nothing opens.
            string path = (sender as System.Windows.Controls.TextBlock)?.Tag?.ToString();
            if (!string.IsNullOrEmpty(path))
            {
                Process.Start(path);
            }
        }

        private sealed class CallerMemberNameAttribute : Attribute
        {
        }
    }
}
