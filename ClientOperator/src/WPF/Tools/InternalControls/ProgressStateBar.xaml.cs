/*
 * Provides a DevExpress window that shows a progress bar and a label naming the current download.
 * Callers set the maximum, report progress, name the item, and close the window, while Message
 * shows a modal error box owned by it.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace Velvotra.Client.Operator.WPF.Tools.InternalControls
{
    /// <summary>
    /// Interaction logic for ProgressStateBar.xaml
    /// </summary>
    public partial class ProgressStateBar : DXWindow
    {
        public ProgressStateBar()
        {
            this.InitializeComponent();
        }


        public void Percent(int percent)
        {
            // The value is not scaled, so it is read against the maximum; for example, 50 with a
            // maximum of 200 fills a quarter.
            progressBar.Value = percent;
        }

        public void MaximumValue(int max)
        {
            progressBar.Maximum = max;
        }

        public void Message(string messageText, string caption)
        {
            Focus();
           
            MessageBox.Show(this, messageText, caption, MessageBoxButton.OK, MessageBoxImage.Hand);

        }

        public void DownloadName(string name)
        {
            Focus();
            labelName.Content = name;           
        }

        public new void Close()
        {
            Focus();
            base.Close();
        }
    }
}
