/*
 * Dialog for one commission session. On load it builds a new session when IsNew is set; otherwise
 * it shows the SavedSession the caller assigned, filling the type, name and date controls. OK
 * copies the name and date back into SavedSession and closes with a true result; the type is only
 * displayed.
 */
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order
{
    /// <summary>
    /// Правка заседания комиссии. Новое заседание (IsNew) создается по заявке OrderId с типом DefaultSessionType;
    /// тип заседания не меняется (права проверены вызывающим окном по типу). Результат - SavedSession при ОК.
    /// </summary>
    public partial class Wnd_InterdepartmentalComissionSessionEdit
    {
        public Wnd_InterdepartmentalComissionSessionEdit()
        {
            InitializeComponent();
        }

        public bool IsNew { get; set; }

        public int OrderId { get; set; }

        public int? DefaultSessionType { get; set; }

        public InterdepartmentalComissionSession SavedSession { get; set; }

        private void wndSessionEdit_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (IsNew)
            {
                // CommissionType stays null when DefaultSessionType is null or matches no session
                // type in the directory, and OK then refuses to save.
                SavedSession = new InterdepartmentalComissionSession(OrderId)
                {
                    CommissionType = ServerProxyCommon.Instance.GetInterdepartmentalComissionSessionDirectories()?.SessionTypes?
                        .FirstOrDefault(x => x.Id == DefaultSessionType)
                };
            }

            tbType.Text = SavedSession?.CommissionType?.Value;
            tbName.Text = SavedSession?.Name;
            dpDate.SelectedDate = SavedSession?.Date;
        }

        private void btnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // Also catches a dialog opened without IsNew and without a SavedSession.
            if (SavedSession?.CommissionType == null)
            {
                DXMessageBox.Show("Не определен тип заседания.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            SavedSession.Name = tbName.Text;
            SavedSession.Date = dpDate.SelectedDate;
            // Setting DialogResult to true closes the modal window and tells the caller to read
            // SavedSession.
            DialogResult = true;
        }
    }
}
