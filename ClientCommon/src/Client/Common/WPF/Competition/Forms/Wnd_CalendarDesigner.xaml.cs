/*
 * Toolbar handlers for a calendar window whose DataContext holds the calendar as a
 * CalendarCompetitionControl, read through the Calendar property on each call. Save and Refresh
 * only start the control's asynchronous commit or reload and return at once, without waiting for
 * or checking the result.
 */
using System.Windows;
using DevExpress.Xpf.Bars;
using Velvotra.Client.Common.WPF.Competition.DataModel;

namespace Velvotra.Client.Common.WPF.Competition.Forms
{
    public partial class Wnd_CalendarDesigner
    {
        #region Конструктор

        public Wnd_CalendarDesigner()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Календарь торгов (контекст окна из CalendarFactoryWnd)
        /// </summary>
        private CalendarCompetitionControl Calendar => DataContext as CalendarCompetitionControl;

        private void bbiSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            // после сохранения CalendarCompetition сам перечитывает календарь
            Calendar.CommitAsync();
        }

        private void bbiRefresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            Calendar.RefreshAsync();
        }

    }
}
