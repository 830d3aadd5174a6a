/*
 * Only builds the window from its markup; the rule to edit arrives through the DataContext that
 * ShowRuleEdit sets.
 */
using System.Windows;

namespace Velvotra.Client.Common.WPF.Competition.Forms
{
    public partial class Wnd_CalendarRuleDesignerEdit
    {
        #region Конструктор

        public Wnd_CalendarRuleDesignerEdit()
        {
            InitializeComponent();
        }

        #endregion

    }
}
