/*
 * Shows a caller-supplied list of order extra check requests in a dialog. On save, it clears the
 * data of the unchecked requests and closes with a true result. Two read-only flags expose the
 * local permissions for creating and proceeding with extra checks.
 */
using System.Collections.Generic;
using DevExpress.Xpf.Core;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Messages.Orders;
using Velvotra.Security;

#nullable disable
namespace Velvotra.Common.WPF.OrderExtraCheckRequests;

public partial class Wnd_OrderExtraCheckRequests : DXWindow, INotifyPropertyChanged
{
  #region Properties

  private List<OrderExtraCheckRequest> _orderExtraCheckRequests;

  public List<OrderExtraCheckRequest> OrderExtraCheckRequests
  {
    get => _orderExtraCheckRequests;
    set => _orderExtraCheckRequests = value;
  }

  public bool AllowOrderExtraCheckCreate
  {
    // Read from the local permission set on every get and never cached.
    get { return PermissionSet.LocalPermissions["Order", "AllowOrderExtraCheckCreate"]; }
  }

  public bool AllowOrderExtraCheckProceed
  {
    get { return PermissionSet.LocalPermissions["Order", "AllowOrderExtraCheckProceed"]; }
  }
  #endregion Properties

  #region Constructor
  public Wnd_OrderExtraCheckRequests(List<OrderExtraCheckRequest> orderExtraCheckRequests)
  {
    // The setter raises no change notification, hence the explicit calls below.
    OrderExtraCheckRequests = orderExtraCheckRequests;

    OnPropertyChanged("OrderExtraCheckRequests");
    OnPropertyChanged("AllowOrderExtraCheckCreate");
    OnPropertyChanged("AllowOrderExtraCheckProceed");

    InitializeComponent();
  }
  #endregion Constructor

  #region Event handlers
  private void btnSave_OnClick(object sender, RoutedEventArgs e)
  {

    foreach (OrderExtraCheckRequest orderExtraCheckRequest in OrderExtraCheckRequests)
    {
      // Deleted requests keep their state. An unchecked live request with a result ends with a
      // null result and an unchanged state.
      if (!orderExtraCheckRequest.IsChecked && !orderExtraCheckRequest.IsDeletedState())
      {
        orderExtraCheckRequest.SpecificParameters = null;
        orderExtraCheckRequest.ExtraCheckResult = null;
        orderExtraCheckRequest.SetUnchangedState();
      }
    }

    this.DialogResult = true;
    this.Close();
  }
  public event PropertyChangedEventHandler PropertyChanged;
  private void OnPropertyChanged(string name)
  {
    // Copying the handler keeps the null check and the call on one delegate.
    var handler = PropertyChanged;
    handler?.Invoke(this, new PropertyChangedEventArgs(name));
  }
  #endregion Event handlers
}
