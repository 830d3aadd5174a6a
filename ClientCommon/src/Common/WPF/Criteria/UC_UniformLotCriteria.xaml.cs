/*
 * Code-behind for a user control that edits uniform lot criteria. Its handlers open popups for
 * adding a root criterion or a custom indicator, and it raises PropertyChanged for bindings.
 */
using DevExpress.Xpf.Bars;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Criteria
{
    /// <summary>
    /// Interaction logic for UC_UniformLotCriteria.xaml
    /// </summary>
    public partial class UC_UniformLotCriteria : UserControl, INotifyPropertyChanged
    {
        protected void OnPropertyChanged(string name)
        {
            // The null check skips raising the event when no binding has subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public UC_UniformLotCriteria()
        {
            InitializeComponent();
        }

        private void bbiAddRootCriteria_OnItemClick(object sender, ItemClickEventArgs e)
        {
            popupAddRootCriteria.IsOpen = true;
        }

        private void bbiAddChildCriteria_OnItemClick(object sender, ItemClickEventArgs e)
        {
        }

        private void ShowAddCustomIndicatorButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the popup first, then focuses and selects the text box, so typing replaces any
            // old text.
            popupAddCustomIndicator.IsOpen = true;
            AddNewCustomIndicatorTextBox.Focus();
            AddNewCustomIndicatorTextBox.SelectAll();
        }

        private void cbBestOfferType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
