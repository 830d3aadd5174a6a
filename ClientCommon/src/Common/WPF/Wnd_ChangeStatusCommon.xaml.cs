/*
 * Modal dialog for picking one status from a dictionary of status IDs to names. The combo box
 * lists the dictionary, and the first entry is preselected on load when there is one. Confirming
 * stores the selection and sets DialogResult to true.
 */
using DevExpress.Xpf.Core;
using System.Collections.Generic;
using System.Windows;

namespace Velvotra.Common.WPF
{
  /// <summary>
  /// Логика взаимодействия для Wnd_ChangeStatusCommon.xaml
  /// </summary>
  public partial class Wnd_ChangeStatusCommon : DXWindow
  {
    /// <summary>
    /// [ID статуса] = [Название статуса]
    /// </summary>
    Dictionary<string, string> Statuses { get; set; }

    public string SelectedStatusId { get; private set; }

    public Wnd_ChangeStatusCommon(Dictionary<string, string> statusList)
    {
      Statuses = statusList;
      InitializeComponent();
      // Must come after InitializeComponent, which creates cbStatusList.
      cbStatusList.ItemsSource = Statuses;
    }

    #region Smart methods

    private void Wnd_ChangeStatusCommon_Loaded(object sender, RoutedEventArgs e)
    {
      if (Statuses != null && Statuses.Count > 0)
        cbStatusList.SelectedIndex = 0;

    }

    private void ChangeStatus_Click(object sender, RoutedEventArgs e)
    {
      // Null if nothing is selected.
      SelectedStatusId = (string)cbStatusList.SelectedValue;
      this.DialogResult = true;
      this.Close();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
      // DialogResult stays unset, so a modal ShowDialog returns false.
      this.Close();
    }
    #endregion
  }
}
