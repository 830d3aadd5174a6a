using System;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Covers;

namespace CompetiotionOrdersLibrary
{
    /// <summary>
    /// Новая заявка (конверт): номер, дата регистрации и, если задан StageChoiceText, этап предложения.
    /// ОК записывает значения в заявку; добавляет её в заявки конкурса вызывающий.
    /// </summary>
    public partial class Wnd_NewOrder : DXWindow
    {
        private readonly CandidateCover _cover;

        public Wnd_NewOrder(CandidateCover cover)
        {
            _cover = cover;
            InitializeComponent();
            teOrderNumber.EditValue = cover.RegistryNumber;
            deRegistryDate.EditValue = cover.RegistryDate;
            cbStage.SelectedValue = cover.StageId.ToString();
        }

        /// <summary>
        /// Тип торгов, для которых добавляется заявка.
        /// </summary>
        public int CompetitionType { get; set; }

        public string OrderNumberText
        {
            get { return tbOrderNumber.Text; }
            set { tbOrderNumber.Text = value; }
        }

        /// <summary>
        /// Подпись выбора этапа; пока не задана, этап не выбирается.
        /// </summary>
        public string StageChoiceText
        {
            get { return tbStageChoice.Text; }
            set
            {
                tbStageChoice.Text = value;
                tbStageChoice.Visibility = cbStage.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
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
            if (cbStage.Visibility == Visibility.Visible && cbStage.SelectedValue != null)
                _cover.StageId = Convert.ToInt32(cbStage.SelectedValue);
            DialogResult = true;
        }
    }
}
