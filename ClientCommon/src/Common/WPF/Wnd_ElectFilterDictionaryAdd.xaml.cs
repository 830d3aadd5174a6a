/*
 * Dialog window that stores the text typed into its text box as TemplateName when accept is
 * clicked, then closes itself.
 */
using DevExpress.Xpf.Core;
using System.Windows;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для Wnd_ElectFilterDictionaryAdd.xaml
    /// </summary>
    public partial class Wnd_ElectFilterDictionaryAdd : DXWindow
    {
        public Wnd_ElectFilterDictionaryAdd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stays null unless the accept handler runs or a caller sets it, so closing the window any
        /// other way leaves it unset.
        /// </summary>
        public string TemplateName { get; set; }

        private void accept_OnClick(object sender, RoutedEventArgs e)
        {
            TemplateName = TextEdit.Text;
            Close();
        }
    }
}
