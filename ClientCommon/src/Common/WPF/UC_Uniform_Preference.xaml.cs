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
    /// Логика взаимодействия для UC_Uniform_Preference.xaml: преимущества (Uniform_Preference) заявки, закупки или шаблона
    /// </summary>
    public partial class UC_Uniform_Preference : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public bool AllowEdit { get; set; }

        private Uniform_Preference.TypeEnum type;

        private List<Uniform_Preference> _items;
        public List<Uniform_Preference> Items => _items;

        public Uniform_Preference[] ItemsNonDeleted => _items?.Where(x => !x.IsDeletedOrDetachedState()).ToArray();

        public Preference[] Preferences { get; private set; }

        public UC_Uniform_Preference()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Список хранится по ссылке: отметки и комментарии идут в список вызывающего.
        /// </summary>
        public void Initialize(bool allowEdit, Uniform_Preference.TypeEnum type, List<Uniform_Preference> preferences, List<Uniform_Head> uniform_Head)
        {
            AllowEdit = allowEdit;
            this.type = type;
            _items = preferences;
            Preferences = Catalogs.Preferences;
            OnPropertyChanged(nameof(AllowEdit));
            OnPropertyChanged(nameof(Preferences));
            OnPropertyChanged(nameof(ItemsNonDeleted));
        }

        /// <summary>
        /// Способ размещения закупки (последний переданный в Refresh_PlacementFeature_IsPermitForThatPlacingWayCode)
        /// </summary>
        public PlacingWay PlacingWay { get; private set; }

        public void Refresh_PlacementFeature_IsPermitForThatPlacingWayCode(PlacingWay placingWay)
        {
            PlacingWay = placingWay;
            OnPropertyChanged(nameof(PlacingWay));
        }

        /// <summary>
        /// В закупке есть позиция с ОКПД2 из перечня (ForRuPreference2List) и выбран национальный проект
        /// </summary>
        public bool IsOKPDForRu126nAndNationalProject { get; private set; }

        public void Refresh_IsOKPDForRu126nAndNationalProject_UniformPreference(bool isOKPDForRu126nAndNationalProject)
        {
            IsOKPDForRu126nAndNationalProject = isOKPDForRu126nAndNationalProject;
            OnPropertyChanged(nameof(IsOKPDForRu126nAndNationalProject));
        }

        /// <summary>
        /// Перед сохранением: незавершённая правка ячейки записывается в список
        /// </summary>
        public void Finger() => dgPreference.View.CommitEditing();

        private void dgPreferenceView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            (e.Row as Uniform_Preference)?.SetModify();
        }
    }
}
