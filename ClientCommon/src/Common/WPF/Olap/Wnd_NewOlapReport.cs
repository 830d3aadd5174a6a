// Written from its callers: asks the name of a new OLAP report.
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Olap
{
    /// <summary>
    /// A modal prompt; after ShowDialog returns true, the caller reads ReportName.
    /// </summary>
    public class Wnd_NewOlapReport : Window
    {
        private readonly TextBox _name = new TextBox { Margin = new Thickness(4) };

        public Wnd_NewOlapReport()
        {
            Title = "Новый отчет";
            Width = 400;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            // Enter also fires OK. A blank or whitespace-only name sets DialogResult to false,
            // which closes the dialog instead of keeping it open.
            ok.Click += (s, e) => DialogResult = !string.IsNullOrWhiteSpace(_name.Text);
            var panel = new StackPanel();
            panel.Children.Add(new Label { Content = "Наименование отчета" });
            panel.Children.Add(_name);
            panel.Children.Add(ok);
            Content = panel;
        }

        public string ReportName
        {
            // The name is returned as typed, without trimming.
            get { return _name.Text; }
        }
    }
}
