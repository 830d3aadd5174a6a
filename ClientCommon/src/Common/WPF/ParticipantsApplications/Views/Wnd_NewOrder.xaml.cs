// Written from its caller (declared nowhere for CandidateCover2022; CompetiotionOrdersLibrary has one for the old CandidateCover): a new application's number and registry date (CandidateCoverManager.GetNewCover).
using System;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Covers2022;

namespace Velvotra.Common.WPF.ParticipantsApplications
{
    /// <summary>
    /// Новая заявка: номер и дата регистрации. ОК записывает значения в заявку; добавляет её вызывающий.
    /// </summary>
    public partial class Wnd_NewOrder : DXWindow
    {
        private readonly CandidateCover2022 _cover;

        public Wnd_NewOrder(CandidateCover2022 cover)
        {
            _cover = cover;
            InitializeComponent();
            teOrderNumber.EditValue = cover.RegistryNumber;
            deRegistryDate.EditValue = cover.RegistryDate;
        }

        private void btnOk_OnClick(object sender, RoutedEventArgs e)
        {
            var number = (teOrderNumber.EditValue ?? string.Empty).ToString().Trim();
            if (number.Length == 0)
            {
                DXMessageBox.Show("Не задан номер заявки.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            _cover.RegistryNumber = number;
            _cover.RegistryDate = deRegistryDate.EditValue as DateTime?;
            DialogResult = true;
        }
    }
}
