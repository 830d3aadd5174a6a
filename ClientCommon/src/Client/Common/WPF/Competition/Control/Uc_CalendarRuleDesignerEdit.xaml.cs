using System.Windows;
using System.Windows.Controls;
using Velvotra.Client.Common.WPF.Competition.ViewModel;

namespace Velvotra.Client.Common.WPF.Competition.Control
{
    public partial class Uc_CalendarRuleDesignerEdit : UserControl
    {
        /// <summary>
        /// Loads the XAML edit panel; its context is the rule's VmCalendarRuleCustom.
        /// </summary>
        public Uc_CalendarRuleDesignerEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Правило принимается, только если поля прошли проверку, оно не повторяет другое правило и период не перевёрнут
        /// </summary>
        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            if ((DataContext as VmCalendarRuleCustom)?.HasValidate() == true)
                Window.GetWindow(this).DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).DialogResult = false;
        }
    }
}
