using System.Windows;

namespace Velvotra.Client.Common.WPF.Competition.Forms
{
    public partial class Wnd_CalendarDesigner
    {
        #region Конструктор

        /// <summary>
        /// Builds the window from its XAML, which hosts Uc_CalendarDesigner in a fixed document
        /// panel.
        /// </summary>
        public Wnd_CalendarDesigner()
        {
            InitializeComponent();
        }

        #endregion

    }
}
