using System.Windows.Controls;

namespace Velvotra.Client.Common.WPF.Competition.Control
{
    public partial class Uc_CalendarRuleDesignerEdit : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML edit panel; it has no logic of its own.
        /// </summary>
        public Uc_CalendarRuleDesignerEdit()
        {
            InitializeComponent();
        }
    }
}
