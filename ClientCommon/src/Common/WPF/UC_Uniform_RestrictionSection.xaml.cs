/*
 * Shows a list of restriction-section records in a grid and lets the user add, edit and delete
 * them. Initialize hands over the caller's list, which the control keeps by reference and changes:
 * adding appends, editing removes the old record and inserts the dialog's record at index 0, and
 * deleting only marks a record, which ItemsNonDeleted then filters out. Before opening
 * Wnd_PreferenseRequirementEdit, the add and edit handlers ask the host for node ids through
 * GatherPosesInfo, whose event handlers and bound command fill one shared args object. If a record
 * with AisCode 878 and an impossibility ban with a reason is deleted or changed, the control can
 * ask the host, through the same event, to delete manual characteristics. After each change the
 * control raises PropertyChanged and refreshes TitleOfTab with the count of non-deleted records.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.Windows.Controls;
using Velvotra.Common.WPF.CommonForms;
using DevExpress.Xpf.Core;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для UC_Uniform_RestrictionSection.xaml
    /// </summary>
    public partial class UC_Uniform_RestrictionSection : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Bindings to the plain CLR properties refresh only through this method, because setting
        /// AllowEdit or ShowAddRemoveButton raises nothing by itself.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #region public
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Mirrors AllowEdit, so bindings see a new value only when FillAndCreateElements raises
        /// this name.
        /// </summary>
        public bool IsEnabledAddRemoveButton
        {
            get { return AllowEdit; }
        }

        public bool AllowEdit { get; set; }

        public bool AllowEditLotRestriction
        {
            get
            {
                return AllowEdit;
            }
        }

        private Uniform_RestrictionSection.TypeEnum type;

        /// <summary>
        /// Stays null until Initialize is called; until then ItemsNonDeleted yields null and
        /// HasRestrictionSection is false, while FillAndCreateElements and the button handlers
        /// would throw.
        /// </summary>
        public List<Uniform_RestrictionSection> _items;
        public List<Uniform_RestrictionSection> Items => _items;

        /// <summary>
        /// Recomputed on every read, so each read returns a new array; records marked as deleted
        /// stay in Items and in the caller's list.
        /// </summary>
        public Uniform_RestrictionSection[] ItemsNonDeleted => _items?.Where(x => !x.IsDeletedOrDetachedState()).ToArray();

        public bool ShowAddRemoveButton { get; set; } = true;

        /// <summary>
        /// Filled once per instance from the catalog entries whose Visible is true;
        /// FillAndCreateElements gives each item the full Catalogs.Prohibitions.
        /// </summary>
        public Prohibition[] _prohibitions = Catalogs.Prohibitions.Where(x => x.Visible).ToArray();

        #endregion
        #region constructor

        public UC_Uniform_RestrictionSection()
        {
            InitializeComponent();
            Loaded += OnFirstLoaded;
        }

        private void OnFirstLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; unsubscribing on
            // the first run makes LoadedEventCommand execute only once, with the control as its
            // parameter.
            Loaded -= OnFirstLoaded;
            LoadedEventCommand?.Execute(this);
        }
        #endregion
        #region initialize
        /// <summary>
        /// The order matters: AllowEdit and the list must be set before FillAndCreateElements
        /// raises its notifications, and then each item raises PropertyChanged with null, which WPF
        /// takes to mean that all of its properties changed.
        /// </summary>
        public void Initialize(bool allowEdit, Uniform_RestrictionSection.TypeEnum type, List<Uniform_RestrictionSection> restrictionSections, List<Uniform_Head> uniform_Head)
        {
            AllowEdit = allowEdit;
            this.type = type;
            _items = restrictionSections;
            FillAndCreateElements();
            UpdateTitleOfTab();
            _items.ForEach(x => x.OnPropertyChanged(null));
        }

        public void FillAndCreateElements()
        {
            Items.ForEach(x => x.Prohibitions = Catalogs.Prohibitions);
            OnPropertyChanged(nameof(Items));
            OnPropertyChanged(nameof(ItemsNonDeleted));
            OnPropertyChanged(nameof(HasRestrictionSection));
            OnPropertyChanged(nameof(AllowEdit));
            OnPropertyChanged(nameof(ShowAddRemoveButton));
            OnPropertyChanged(nameof(IsEnabledAddRemoveButton));
        }

        /// <summary>
        /// If ItemsNonDeleted is null, the lifted comparison null &gt; 0 is false.
        /// </summary>
        public bool HasRestrictionSection => ItemsNonDeleted?.Length > 0;

        public void UpdateTitleOfTab()
        {
            // For example, three records with one marked as deleted give a count of 2; a null list
            // puts nothing between the parentheses.
            TitleOfTab = $"Статья 14, Нац. режим ({ItemsNonDeleted?.Length})";
            OnPropertyChanged(nameof(HasRestrictionSection));
        }

        #endregion
        #region TitleOfTabProperty
        public static readonly DependencyProperty TitleOfTabProperty =
            DependencyProperty.Register(nameof(TitleOfTab), typeof(string), typeof(UC_Uniform_RestrictionSection),
                new FrameworkPropertyMetadata(null, TitleOfTabPropertyChanged));

        public string TitleOfTab
        {
            get { return (string)GetValue(TitleOfTabProperty); }
            set { SetValue(TitleOfTabProperty, value); }
        }

        static void TitleOfTabPropertyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            ((UC_Uniform_RestrictionSection)depObj).TitleOfTab = e.NewValue as string;
        }
        #endregion
        #region LoadedEventCommand
        public static readonly DependencyProperty LoadedEventCommandProperty =
            DependencyProperty.Register("LoadedEventCommand", typeof(ICommand), typeof(UC_Uniform_RestrictionSection));

        public ICommand LoadedEventCommand
        {
            get { return (ICommand)GetValue(LoadedEventCommandProperty); }
            set { SetValue(LoadedEventCommandProperty, value); }
        }
        #endregion
        #region GatherOrderPosesInfo_EventCommand
        public static readonly DependencyProperty GatherOrderPosesInfo_EventCommandProperty =
            DependencyProperty.Register("GatherOrderPosesInfo_EventCommand", typeof(ICommand),
                typeof(UC_Uniform_RestrictionSection));

        public ICommand GatherOrderPosesInfo_EventCommand
        {
            get { return (ICommand)GetValue(GatherOrderPosesInfo_EventCommandProperty); }
            set { SetValue(GatherOrderPosesInfo_EventCommandProperty, value); }
        }
        #endregion
        #region GatherOrderPosesInfo_Event
        public delegate void UC_Uniform_RestrictionSectionEventHandler(object sender, UC_Uniform_RestrictionSectionEventArgs args);

        public event EventHandler<UC_Uniform_RestrictionSectionEventArgs> GatherOrderPosesInfo_Event;

        /// <summary>
        /// Event handlers run first and the bound command runs second, both on the same args
        /// instance, so either of them can set NodeIds or HasManualCharacteristic. With neither
        /// attached, NodeIds is null and the flag is false. Handlers receive null as the sender.
        /// </summary>
        public UC_Uniform_RestrictionSectionEventArgs GatherPosesInfo()
        {
            UC_Uniform_RestrictionSectionEventArgs args = new UC_Uniform_RestrictionSectionEventArgs();
            GatherOrderPosesInfo_Event?.Invoke(null, args);
            GatherOrderPosesInfo_EventCommand?.Execute(args);
            return args;
        }

        /// <summary>
        /// Only event subscribers get this request; the bound command is not executed here.
        /// </summary>
        public void DeleteManualCharacteristic()
        {
            var args = new UC_Uniform_RestrictionSectionEventArgs() { Action_DeleteManualCharacteristic = true };
            GatherOrderPosesInfo_Event?.Invoke(null, args);
        }
        #endregion
        #region btnAddOrderAtrib_OnClick
        private void btnAddOrderAtrib_OnClick(object sender, RoutedEventArgs e)
        {
            // The ids of the prohibitions already on non-deleted records go to the dialog along
            // with the node ids.
            var prohibitions_Ids = ItemsNonDeleted.Select(x => (int?)x.Prohibitions_Id).ToList();
            int[] nodeIds = GatherPosesInfo()?.NodeIds;
            Wnd_PreferenseRequirementEdit wnd =
                new Wnd_PreferenseRequirementEdit(prohibitions_Ids, nodeIds) { AllowEdit = true };
            wnd.ShowDialog();
            // DialogResult is a nullable bool, so a closed or cancelled dialog adds nothing. The
            // notifications below still run in every case.
            if (wnd.DialogResult == true)
            {
                Uniform_RestrictionSection restrictionSection = wnd.RestrictionSection;
                Items.Add(restrictionSection);
            }
            OnPropertyChanged(nameof(ItemsNonDeleted));
            UpdateTitleOfTab();
        }
        #endregion
        #region AllowDeleteManualCharacteristic

        public bool AllowDeleteManualCharacteristic => Parameters.Is.ExcludeNoNewFeaturesForOrderPosCharacterictic;
        #endregion
        #region btnDeleteOrderAtrib_OnClick
        private void btnDeleteOrderAtrib_OnClick(object sender, RoutedEventArgs e)
        {
            // Deleting is blocked whenever editing is off, even though the button may still be
            // shown.
            if (!AllowEditLotRestriction)
                return;
            Uniform_RestrictionSection posrec_del = dgLotRestrictionSection?.SelectedItem as Uniform_RestrictionSection;
            // Because of short-circuit evaluation, the host is asked for HasManualCharacteristic
            // only when the parameter flag is on. All five conditions must hold before the user is
            // asked.
            if (AllowDeleteManualCharacteristic && GatherPosesInfo().HasManualCharacteristic && posrec_del != null && posrec_del.AisCode == 878 && posrec_del.ImposibilityBan && !string.IsNullOrWhiteSpace(posrec_del.ImposibilityBanReason))
            {
                if (DXMessageBox.Show(this, "Будут удалены добавленные вручную характеристики в позициях. Продолжить?", "Внимание!", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    DeleteManualCharacteristic();
                }
                else return;
            }
            // The record is only marked as deleted, not removed from Items. With no selection
            // nothing is marked, but the notifications and title still refresh.
            posrec_del?.SetDeletedOrDetachedState();
            OnPropertyChanged(nameof(ItemsNonDeleted));
            UpdateTitleOfTab();
        }
        #endregion
        #region dgOrderHeadView_RowDoubleClick
        private void dgOrderHeadView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // A double-click opens the editor only when the edit button could be clicked itself,
            // so both paths share the same permission.
            if (btnEditOrderAttrib.IsEnabled && btnEditOrderAttrib.Visibility == System.Windows.Visibility.Visible)
            {
                btnEditOrderAttrib_OnClick(null, null);
            }
        }
        #endregion
        #region btnEditOrderAttrib_OnClick
        private void btnEditOrderAttrib_OnClick(object sender, RoutedEventArgs e)
        {
            // Uses CurrentItem, while the delete handler uses SelectedItem.
            Uniform_RestrictionSection restrictionSection = dgLotRestrictionSection?.CurrentItem as Uniform_RestrictionSection;
            if (restrictionSection == null) return;
            var prohibitions_Ids = ItemsNonDeleted.Select(x => (int?)x.Prohibitions_Id).ToList();
            int[] nodeIds = GatherPosesInfo()?.NodeIds;
            // Worked out from the record before the dialog opens, so the later check compares the
            // earlier state with the record the dialog returns.
            var needRemoveManualCharacteristic = restrictionSection.ImposibilityBan && !string.IsNullOrEmpty(restrictionSection.ImposibilityBanReason) && restrictionSection.AisCode == 878;
            Wnd_PreferenseRequirementEdit wnd = new Wnd_PreferenseRequirementEdit(restrictionSection, prohibitions_Ids, nodeIds) { AllowEdit = AllowEditLotRestriction, ExcludeNoNewFeatures = true };
            wnd.ShowDialog();
            if (wnd.DialogResult == true)
            {
                Uniform_RestrictionSection restrictionSection_New = wnd.RestrictionSection;
                {
                    // The old record is removed outright, not marked as deleted. If the dialog
                    // returns the same instance, the net effect is moving it to the top of the
                    // list.
                    Items.Remove(restrictionSection);
                    Items.Insert(0, restrictionSection_New);
                    if (AllowDeleteManualCharacteristic && needRemoveManualCharacteristic)//если ранее указывали, что таможенное оформление невозможно, а вручную пользователь добавил характеристику товара.
                    {
                        if (!restrictionSection_New.ImposibilityBan || restrictionSection_New.AisCode != 878)//если изменили причину на другую, или вообще сняли признак - удаляем характеристику. Менять не можем, потому, что у пользователя могли быть заполнены важные реквизиты в характеристике: ОКФС, дата оформления УД...
                        {
                            DeleteManualCharacteristic();
                        }
                    }
                    OnPropertyChanged(nameof(ItemsNonDeleted));
                }
            }
        }
        #endregion
        #region dgOrderHeadView_ShowGridMenu
        private void dgOrderHeadView_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
        }
        #endregion

    }

    /// <summary>
    /// One instance is shared by the control and every host handler during a single call: the host
    /// fills NodeIds and HasManualCharacteristic, and the control sets
    /// Action_DeleteManualCharacteristic.
    /// </summary>
    public class UC_Uniform_RestrictionSectionEventArgs : EventArgs
    {
        public UC_Uniform_RestrictionSectionEventArgs()
        {

        }
        public int[] NodeIds { get; set; }

        public bool HasManualCharacteristic { get; set; }

        public bool Action_DeleteManualCharacteristic { get; set; }
    }
}
