using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для UC_Uniform_CustomerRequirement.xaml: требования заказчика к участникам
    /// (Uniform_CustomerRequirement) заявки, закупки или шаблона
    /// </summary>
    public partial class UC_Uniform_CustomerRequirement : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public bool AllowEdit { get; set; }

        private Uniform_CustomerRequirement.TypeEnum type;

        private List<Uniform_CustomerRequirement> _items;
        public List<Uniform_CustomerRequirement> Items => _items;

        public Uniform_CustomerRequirement[] ItemsNonDeleted => _items?.Where(x => !x.IsDeletedOrDetachedState()).ToArray();

        /// <summary>
        /// Требования справочника особенностей размещения (PlacementFeature.IsCustomerRequirement)
        /// </summary>
        public PlacementFeature[] Requirements { get; private set; }

        public UC_Uniform_CustomerRequirement()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Список хранится по ссылке: правки идут в список вызывающего.
        /// </summary>
        public void Initialize(bool allowEdit, Uniform_CustomerRequirement.TypeEnum type, List<Uniform_CustomerRequirement> requirements,
            List<Uniform_Head> uniform_Head, DateTime? competitionFirstPublicDate = null)
        {
            AllowEdit = allowEdit;
            this.type = type;
            _items = requirements;
            Requirements = Catalogs.PlacementFeatures.Where(x => x.IsCustomerRequirement).ToArray();
            OnPropertyChanged(nameof(AllowEdit));
            OnPropertyChanged(nameof(Requirements));
            OnPropertyChanged(nameof(ItemsNonDeleted));
        }

        /// <summary>
        /// Оставляет в списке требования, разрешенные для способа размещения placingWay
        /// (у требования нет привязки к способам или есть привязка к этому)
        /// </summary>
        public void Refresh_PlacementFeature_IsPermitForThatPlacingWayCode(PlacingWay placingWay)
        {
            Requirements = Catalogs.PlacementFeatures.Where(x => x.IsCustomerRequirement
                && (x.PlacingWayCodes.Length == 0 || x.PlacingWayCodes.Contains(placingWay?.Code))).ToArray();
            OnPropertyChanged(nameof(Requirements));
        }

        /// <summary>
        /// Перед сохранением: незавершённая правка ячейки записывается в список
        /// </summary>
        public void Finger() => dgCustomerRequirement.View.CommitEditing();

        private void dgCustomerRequirementView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            (e.Row as Uniform_CustomerRequirement)?.SetModify();
        }
    }
}
