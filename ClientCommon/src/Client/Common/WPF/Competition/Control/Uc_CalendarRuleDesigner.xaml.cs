/*
 * Code-behind for a XAML user control with no logic beyond loading its markup.
 */
using System.Windows.Controls;

namespace Velvotra.Client.Common.WPF.Competition.Control
{
    public partial class Uc_CalendarRuleDesigner : UserControl
    {
        public Uc_CalendarRuleDesigner()
        {
            InitializeComponent();
        }
    }
}
