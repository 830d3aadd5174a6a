/*
 * Builds in code a window that creates or edits a report template: a title box, a combo of
 * non-folder reports, a customer caption, a save button and, for an existing template, a grid of
 * parameter values. A template id of 0 means a new template. It sets the title and height, whether
 * the report can change, and whether parameter values are loaded. The caller fills `CustId` and
 * `CustomerName`. Save checks the title and report, then either creates the template or updates it
 * and sends back the parameter table edited in the grid.
 */
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using Velvotra.Common;

namespace Velvotra.Client.Operator.WPF.ReportTemplates
{
    /// <summary>
    /// Новый шаблон отчета или правка шаблона (наименование, отчет, значения параметров).
    /// </summary>
    public class Wnd_ReportTemplateEdit : Window
    {
        /// <summary>
        /// Zero marks a new template; any other value is the id of an existing template to update.
        /// </summary>
        private readonly int _reportTemplateId;
        /// <summary>
        /// Items are shown by `Title`, and `SelectedValue` is their `Id`. `ReportId` reads and
        /// writes through this combo.
        /// </summary>
        private readonly ComboBox _cbReport = new ComboBox { DisplayMemberPath = "Title", SelectedValuePath = "Id", Margin = new Thickness(4) };
        private readonly TextBox _tbTitle = new TextBox { Margin = new Thickness(4) };
        private readonly TextBlock _tbCustomer = new TextBlock { Margin = new Thickness(4) };
        /// <summary>
        /// Loaded only for an existing template. The grid edits this same table through its default
        /// view, so saving sends the user's edits.
        /// </summary>
        private DataTable _parametersValues;

        public int CustId { get; set; }

        public string CustomerName
        {
            get { return _tbCustomer.Text; }
            set { _tbCustomer.Text = value; }
        }

        public int ReportId
        {
            // With nothing selected this returns 0, which the save check rejects.
            get { return _cbReport.SelectedValue == null ? 0 : (int)_cbReport.SelectedValue; }
            set { _cbReport.SelectedValue = value; }
        }

        public string ReportTemplateTitle
        {
            get { return _tbTitle.Text; }
            set { _tbTitle.Text = value; }
        }

        /// <summary>
        /// The parameterless form opens the window for a new template.
        /// </summary>
        public Wnd_ReportTemplateEdit()
            : this(0)
        {
        }

        public Wnd_ReportTemplateEdit(int reportTemplateId)
        {
            _reportTemplateId = reportTemplateId;
            Title = reportTemplateId == 0 ? "Новый шаблон отчета" : "Шаблон отчета";
            Width = 600;
            // The taller window leaves room for the parameter grid that only existing templates
            // get.
            Height = reportTemplateId == 0 ? 200 : 450;
            // Folder entries are excluded, so only real reports can be chosen.
            _cbReport.ItemsSource = ClientReport.List.Where(r => !r.IsFolder).ToList();
            // У существующего шаблона отчет не меняется: сохраненные значения параметров относятся к нему.
            _cbReport.IsEnabled = reportTemplateId == 0;

            var panel = new DockPanel();
            var fields = new StackPanel();
            fields.Children.Add(new TextBlock { Text = "Наименование шаблона", Margin = new Thickness(4, 4, 4, 0) });
            fields.Children.Add(_tbTitle);
            fields.Children.Add(new TextBlock { Text = "Отчет", Margin = new Thickness(4, 4, 4, 0) });
            fields.Children.Add(_cbReport);
            fields.Children.Add(_tbCustomer);
            // The fields dock top and the button bottom. The grid is added last, so the
            // `DockPanel` gives it the remaining space.
            DockPanel.SetDock(fields, Dock.Top);
            panel.Children.Add(fields);

            var btnSave = new Button { Content = "Сохранить", Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right, IsDefault = true };
            btnSave.Click += btnSave_Click;
            DockPanel.SetDock(btnSave, Dock.Bottom);
            panel.Children.Add(btnSave);

            if (reportTemplateId != 0)
            {
                // The result may be null; then the grid has no source and save skips sending
                // parameters.
                _parametersValues = ServerProxyCommon.Instance.GetReportParametrsValues(reportTemplateId);
                panel.Children.Add(new DataGrid { ItemsSource = _parametersValues?.DefaultView, Margin = new Thickness(4) });
            }
            Content = panel;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Example: the title "Monthly" with no report selected gives `ReportId` 0, so a
            // warning is shown and nothing is sent.
            if (string.IsNullOrWhiteSpace(ReportTemplateTitle) || ReportId == 0)
            {
                DXMessageBox.Show(this, "Укажите наименование шаблона и отчет.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The branch follows the id given to the constructor: create for 0, update otherwise.
            if (_reportTemplateId == 0)
            {
                ServerProxyCommon.Instance.CreateReportTemplate(ReportId, CustId, ReportTemplateTitle);
            }
            else
            {
                ServerProxyCommon.Instance.UpdateReportTemplate(_reportTemplateId, CustId, ReportTemplateTitle);
                if (_parametersValues != null)
                    ServerProxyCommon.Instance.SaveReportParametrsValues(_parametersValues, _reportTemplateId);
            }
            // `DialogResult` is set only after the server calls, and it closes the dialog.
            DialogResult = true;
        }
    }
}
