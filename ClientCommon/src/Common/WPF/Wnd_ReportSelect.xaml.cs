/*
 * Dialog window that offers a dictionary of reports to choose from and returns a true dialog
 * result when OK is pressed.
 */
using System.Collections.Generic;

namespace Velvotra.Common.WPF
{
  /// <summary>
  /// Логика взаимодействия для Wnd_ReportSelect.xaml
  /// </summary>
  public partial class Wnd_ReportSelect
  {
    public Dictionary<string, string> Reports { get; }

    public KeyValuePair<string, string> Report { get; set; }

    public Wnd_ReportSelect(Dictionary<string, string> reports)
    {
      // Assigned before InitializeComponent so the dictionary exists while the XAML content is
      // built.
      Reports = reports;
      InitializeComponent();
    }

    private void btnOk_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      DialogResult= true;
      Close();
    }
  }
}
