/*
 * Dialog that edits one restriction section, new or existing, always on a copy. The choice list
 * holds visible catalog prohibitions, minus those already used by other rows, while keeping the
 * section's own one. OK requires the chosen prohibition to be in that list. It then copies the
 * prohibition's Code into AisCode, marks the section modified and hands it back through
 * RestrictionSection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для Wnd_PreferenseRequirementEdit.xaml: запрет (Uniform_RestrictionSection) заявки, закупки или шаблона
    /// </summary>
    public partial class Wnd_PreferenseRequirementEdit : DXWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _allowEdit;
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                _allowEdit = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AllowEdit)));
            }
        }

        public bool ExcludeNoNewFeatures { get; set; }

        /// <summary>
        /// Редактируемая копия; после сохранения - результат окна
        /// </summary>
        public Uniform_RestrictionSection RestrictionSection { get; private set; }

        /// <summary>
        /// Видимые запреты справочника, кроме уже выбранных в других строках
        /// </summary>
        public Prohibition[] Prohibitions { get; private set; }

        /// <summary>
        /// Новый запрет
        /// </summary>
        public Wnd_PreferenseRequirementEdit(List<int?> prohibitions_Ids, int[] nodeIds)
            : this(new Uniform_RestrictionSection(), prohibitions_Ids, nodeIds)
        {
            // Runs after the chained constructor, so the Added state and new id land on the copy
            // the window edits, not on the discarded original.
            RestrictionSection.SetAddedStateAndGenerateId();
        }

        /// <summary>
        /// Правка запрета: работает с копией, исходная строка не меняется
        /// </summary>
        public Wnd_PreferenseRequirementEdit(Uniform_RestrictionSection restrictionSection, List<int?> prohibitions_Ids, int[] nodeIds)
        {
            // Working on a copy leaves the caller's row unchanged if the dialog is cancelled.
            RestrictionSection = restrictionSection.GetCopy(false);
            RestrictionSection.Prohibitions = Catalogs.Prohibitions;
            // Example: other rows use {3, 5} and this section has 5. Then 5 stays selectable and 3
            // is hidden.
            Prohibitions = Catalogs.Prohibitions
                .Where(x => x.Visible && (x.Id == RestrictionSection.Prohibitions_Id || !prohibitions_Ids.Contains(x.Id)))
                .ToArray();
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Checked against the filtered list, so a prohibition that is hidden or taken by
            // another row is refused as well.
            var prohibition = Prohibitions.FirstOrDefault(x => x.Id == RestrictionSection.Prohibitions_Id);
            if (prohibition == null)
            {
                DXMessageBox.Show("Не выбран запрет!", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            RestrictionSection.AisCode = prohibition.Code;
            RestrictionSection.SetModify();
            DialogResult = true;
            Close();
        }
    }
}
