using System.Windows;
using DevExpress.Xpf.Bars;

namespace Velvotra.Client.Common.WPF.Competition.Forms
{
    public partial class Wnd_CalendarRuleDesigner 
    {        
        #region Конструктор

        /// <summary>
        /// Builds the window from its XAML, which hosts Uc_CalendarRuleDesigner in a fixed document
        /// panel.
        /// </summary>
        public Wnd_CalendarRuleDesigner()
        {
            InitializeComponent();
        }

        #endregion

    }
}
