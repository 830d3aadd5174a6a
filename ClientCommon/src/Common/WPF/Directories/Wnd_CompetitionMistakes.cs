// Written from its callers: the list of mistakes found in competitions (Сервис -> Найти ошибки в торгах).
using System;
using System.Data;
using System.Windows.Input;

namespace Velvotra.Common.WPF
{
    public class Wnd_CompetitionMistakes : DirectoryWindow
    {
        /// <summary>
        /// Двойной щелчок по строке; sender - строка вида "Comp_Id|CompCode", как в MessagesListForm.
        /// </summary>
        public event EventHandler CompetitionDoubleClicked;

        public Wnd_CompetitionMistakes(DataTable dt)
            : base("Ошибки в торгах", false, () => dt)
        {
            dgMain.MouseDoubleClick += dgMain_MouseDoubleClick;
        }

        private void dgMain_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var row = dgMain.SelectedItem as DataRowView;
            if (row != null && CompetitionDoubleClicked != null)
                CompetitionDoubleClicked(row["Comp_Id"].ToString() + "|" + row["CompCode"].ToString(), EventArgs.Empty);
        }
    }
}
