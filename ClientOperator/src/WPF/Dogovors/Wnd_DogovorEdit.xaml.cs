// Written from its callers: the WPF card of a contract (договор) with a type,
// opened from the contract registers and the plan with the contract and an edit flag.
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common.Dogovors;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Dogovors
{
    /// <summary>
    /// Карточка договора с положительным TypeId: шапка договора, его позиции (правятся в DogovorPosForm) и классификаторы.
    /// Договор без типа открывается в DogovorEditForm.
    /// </summary>
    public partial class Wnd_DogovorEdit : DXWindow
    {
        private DogovorData _data;

        public Dogovor Dogovor { get; set; }

        public bool AllowEdit { get; set; }

        public Wnd_DogovorEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Договор с Id > 0 берётся с сервера вместе с позициями и классификаторами;
        /// новый договор показывается как пришёл от вызывающего.
        /// </summary>
        private void Wnd_DogovorEdit_Loaded(object sender, RoutedEventArgs e)
        {
            _data = Dogovor.Id > 0 ? ServerProxyCommon.Instance.GetDogovorData(Dogovor.Id) : null;
            if (_data == null)
                _data = new DogovorData();
            _data.Dogovor = Dogovor;

            Title = "Договор " + Dogovor.Numer;
            gHeader.DataContext = Dogovor;
            gcPos.ItemsSource = _data.DogovorPos;
            gcQualifiers.ItemsSource = _data.DogovorQualifiers;

            if (!AllowEdit)
            {
                foreach (var edit in new DevExpress.Xpf.Editors.BaseEdit[] { teNumer, deDate, teNamePos, teSumm, deDateBegin, deDateEnd, teComment })
                    edit.IsReadOnly = true;
                btnSave.IsEnabled = false;
                btnAddPos.IsEnabled = false;
            }
        }

        private void btnAddPos_Click(object sender, RoutedEventArgs e)
        {
            if (DogovorEditForm.EditPos(_data, null, false, Dogovor.Date))
                gcPos.RefreshData();
        }

        private void gcPos_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            var pos = gcPos.CurrentItem as DogovorPos;
            if (pos != null && DogovorEditForm.EditPos(_data, pos, !AllowEdit, Dogovor.Date))
                gcPos.RefreshData();
        }

        /// <summary>
        /// Окно закрывается с true только после успешного сохранения; сообщение сервера показывается.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Dogovor.SetChanged();
            var result = ServerProxyCommon.Instance.SaveDogovorData(_data, Dogovor, "DogovorUpdate");
            if (result == null)
                return;
            if (!string.IsNullOrEmpty(result.Message))
                DXMessageBox.Show(this, result.Message, "Сохранение договора", MessageBoxButton.OK, MessageBoxImage.Warning);
            // без возвращённого договора он не сохранён и окно остаётся открытым
            if (result.Dogovor == null)
                return;
            Dogovor = result.Dogovor;
            DialogResult = true;
        }
    }
}
