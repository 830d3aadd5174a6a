// Written from its callers: shows the data fields of a document pattern (the XML text kept with it).
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.WordDocPattern
{
    public class ViewXML : Window
    {
        public ViewXML(string xml, string title)
        {
            Title = title;
            Width = 700;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = new TextBox
            {
                Text = xml,
                IsReadOnly = true,
                AcceptsReturn = true,
                TextWrapping = TextWrapping.Wrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };
        }
    }
}
