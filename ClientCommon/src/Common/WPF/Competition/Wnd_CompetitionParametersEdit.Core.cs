using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using Velvotra.Common.WPF.Ticket;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Common.WPF.Competition
{
    /// <summary>
    /// Ядро окна параметров торгов: данные торгов (_data, строка Competition), загрузка всего в потоке
    /// (LoadAll_Thread) и разнесение загруженного по элементам окна (LoadData), права и обработчики разметки.
    /// </summary>
    public partial class Wnd_CompetitionParametersEdit
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #region Данные

        /// <summary>Данные торгов (GetCompetitionInfo)</summary>
        public DataSet _data { get; private set; }

        /// <summary>Строка торгов (первая строка таблицы Competition)</summary>
        public DataRow _competitionRow => _data != null && _data.Tables.Contains("Competition") && _data.Tables["Competition"].Rows.Count > 0
            ? _data.Tables["Competition"].Rows[0]
            : null;

        public DataSet CompetitionData => _data;

        public Wnd_CompetitionParametersEdit self => this;

        public Preference[] PreferenceList => _PreferenceList ?? (_PreferenceList = ServerProxyCommon.Instance.FetchPreferences());

        public Preference[] ConstraintList => _ConstraintList ?? (_ConstraintList = ServerProxyCommon.Instance.FetchConstraint());

        public int BoxesWidth
        {
            get { return _BoxesWidth; }
            set
            {
                _BoxesWidth = value;
                OnPropertyChanged("BoxesWidth");
            }
        }

        public int ColumnsWidth
        {
            get { return _ColumnsWidth; }
            set
            {
                _ColumnsWidth = value;
                OnPropertyChanged("ColumnsWidth");
            }
        }

        public List<TypeBudget> TypeBudgets => _typeBudgets;

        /// <summary>Способы размещения для текущего вида торгов</summary>
        public List<MyItems> oosCompetitionTypeComboBox_ItemsSource =>
            _cardTypeMapping.ContainsKey(_competitionType) ? _cardTypeMapping[_competitionType] : null;

        public PlacingWay Selected_PlacingWay =>
            oosCompetitionTypeComboBox.SelectedItem is MyItems item
                ? Catalogs.PlacingWays?.FirstOrDefault(x => x.Id.ToString() == item.Value)
                : null;

        /// <summary>Ценовой запрос: панель позиций лота видна и без позиций</summary>
        public bool IsPricesQuery => competitionRow_Type == Constants.CompetitionType.CennoyZapros;

        /// <summary>Править торги может владелец или имеющий право Edit на их вид (как календарь и комиссия)</summary>
        public bool AllowEditForm
        {
            get
            {
                if (_competitionRow == null)
                    return false;
                if (ForceAllowEdit)
                    return true;
                var type = Enum.GetName(typeof(Constants.CompetitionType), Convert.ToInt32(_competitionRow["Type"]));
                return IsCompetitionOwner() || (type != null && PermissionSet.LocalPermissions[type, "Edit"]);
            }
        }

        public bool IsReadOnlyForm => !AllowEditForm;

        public bool AllowEditCompetitionQualifiersYear => AllowEditForm;

        #endregion

        #region Загрузка

        /// <summary>
        /// Поток загрузки: торги, лоты, обеспечения, карточки и критерии лотов, требования, график оплаты.
        /// Результат (true) кладется в ReturnedValue; ошибки копятся в LoadAll_Thread_ErrorsList.
        /// </summary>
        private void LoadAll_Thread()
        {
            int id = GlobalOperatorInfo.ReturnedValue_curId;
            LoadAll_Thread_ErrorsList = "";
            LoadAll_Thread_WasCrashed = false;
            _loadAllCur = 0;
            _loadAllMax = 0;
            try
            {
                LoadAll_IncMax(4);
                tempdata = ServerProxyCommon.Instance.GetCompetitionInfo(_competition, _authorizedAgency);
                LoadAll_IncCur();
                var lots = ServerProxyCommon.Instance.GetLotsData(_competition);
                LoadAll_IncCur();
                LoadCompProvision_ForThread();
                LoadAll_IncCur();
                uniform_HeadList = ServerProxyCommon.Instance.GetUniform_Head(Uniform_Head.TypeEnum.Competition, _competition).ToList();
                uniformEntity_CatalogKOKSList = ServerProxyCommon.Instance.GetUniformEntity_CatalogKOKS(UniformEntity_CatalogKOKS.TypeEnum.Competition, _competition).ToList();
                uniform_CustomerRequirementsList = ServerProxyCommon.Instance.GetUniform_CustomerRequirement(Uniform_CustomerRequirement.TypeEnum.Competition, _competition).ToList();
                Uniform_RestrictionSectionsList = ServerProxyCommon.Instance.GetUniform_RestrictionSection(Uniform_RestrictionSection.TypeEnum.Competition, _competition).ToList();
                uniform_PreferenceList = ServerProxyCommon.Instance.GetUniform_Preference(Uniform_Preference.TypeEnum.Competition, _competition).ToList();
                PaymentCalendar = (ServerProxyCommon.Instance.GetCompetitionExecution(_competition) ?? new PaymentCalendar[0]).ToList();
                LoadAll_IncCur();
                if (LoadAll_Thread_wasInterupted(id))
                    return;

                LoadAll_IncMax(lots.Lots.Count);
                lock (_loadAllLotCardGuard)
                {
                    LotCard_DataSetHashes.Clear();
                    foreach (var lot in lots.Lots)
                        LotCard_DataSetHashes[lot.Id] = ServerProxyCommon.Instance.GetLotCard(lot.Id);
                }
                lock (LoadAll_LotCriteriaGuard)
                {
                    LotCriteria_Hashes.Clear();
                    DefaultLotCriteria_Hashes.Clear();
                    foreach (var lot in lots.Lots)
                    {
                        LotCriteria_Hashes[lot.Id] = ServerProxyCommon.Instance.GetLotCriteriaForEdit(lot.Id, 1).Collection.ToArray();
                        DefaultLotCriteria_Hashes[lot.Id] = ServerProxyCommon.Instance.GetDefaultLotCriteriaSet(lot.Id, 1);
                        LoadAll_IncCur();
                    }
                }
                _Lots_data = lots;
                if (!LoadAll_Thread_wasInterupted(id))
                    GlobalOperatorInfo.ReturnedValue[id] = true;
            }
            catch (Exception ex)
            {
                LoadAll_Thread_WasCrashed = true;
                LoadAll_Thread_ErrorsList += ex.Message + "\r\n";
            }
        }

        /// <summary>Разносит загруженное потоком по окну</summary>
        private void LoadData()
        {
            if (tempdata == null)
                return;
            _data = tempdata;
            int type = _competitionRow.IsNull("Type") ? 0 : Convert.ToInt32(_competitionRow["Type"]);
            _competitionType = type;
            _compType = type;
            _typeBudgets = TypeBudgetList;
            _cardTypeMapping.Clear();
            SetCardTypeMapping();
            SetCompetitionGroupIsEnableVisibility();
            ReesterNumber();
            if (Parameters.Instance["CustomLotClosePeriod"] && !_competitionRow.IsNull("LotClosePeriod"))
                lotClosePeriodNumericUpDown.Value = Convert.ToDecimal(_competitionRow["LotClosePeriod"]);
            VisibilityCompSmallPurchasePosEdit = type == (int)Constants.CompetitionType.SmallPurchase
                || type == (int)Constants.CompetitionType.SmallPurchaseElectronic;

            BindControls();
            authorizedAgencyComboBox.ItemsSource = _data.Tables["AuthorizedAgencies"].DefaultView;
            authorizedAgencyComboBox.DisplayMemberPath = "FullName";
            AuthorizedAgencies();
            cbUser_Name.ItemsSource = _data.Tables["Operators"]?.DefaultView;
            measureUnitComboBox.ItemsSource = _data.Tables["EnumOKEU"]?.DefaultView;
            municipalTypeComboBox.ItemsSource = _data.Tables["MunicipalTypes"]?.DefaultView;
            municipalTypeComboBox.IsEnabled = _data.Tables["MunicipalTypes"]?.Rows.Count > 0;
            breaksDirectory.ItemsSource = _data.Tables["CompetitionBreaks"];
            LoadAutoBreaks();
            Comp_lvCustomer.ItemsSource = _data.Tables.Contains("CompetitionCustomers") ? _data.Tables["CompetitionCustomers"] : null;
            Comp_lvCustomer_NotFoundTextBlock.Visibility = Customers.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            Comp_lvCustomer_Panel.Visibility = Customers.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
            cbPaymentCustomer.ItemsSource = PaymentCustomers;
            cbPaymentCustomer.DisplayMember = "CustName";
            cbPaymentCustomer.SelectedIndex = PaymentCustomers.Count > 0 ? 0 : -1;

            uniform_Head.Initialize(AllowEditForm, Uniform_Head.TypeEnum.Competition, uniform_HeadList);
            uniformEntity_CatalogKOKS.Initialize(AllowEditForm, UniformEntity_CatalogKOKS.TypeEnum.Competition, uniformEntity_CatalogKOKSList, Customers);
            uniform_CustomerRequirement.Initialize(AllowEditForm, Uniform_CustomerRequirement.TypeEnum.Competition, uniform_CustomerRequirementsList, uniform_HeadList, FirstPublicDate);
            uniform_RestrictionSection.Initialize(AllowEditForm, Uniform_RestrictionSection.TypeEnum.Competition, Uniform_RestrictionSectionsList, uniform_HeadList);
            uniform_Preference.Initialize(AllowEditForm, Uniform_Preference.TypeEnum.Competition, uniform_PreferenceList, uniform_HeadList);

            OnPropertyChanged("Lots_data");
            OnPropertyChanged(null);
        }

        private bool _controlsBound;

        /// <summary>
        /// Привязки элементов к строке торгов и к свойствам окна (один раз: путь идёт через _competitionRow,
        /// поэтому после перезагрузки достаточно OnPropertyChanged)
        /// </summary>
        private void BindControls()
        {
            if (_controlsBound)
                return;
            _controlsBound = true;

            BindRow(tbFull_Name, TextBox.TextProperty, "FullName");
            BindRow(IKZTextBox, BaseEdit.EditValueProperty, "IKZ");
            BindRow(tbName, TextBox.TextProperty, "Name");
            BindRow(offersCountNumeric, BaseEdit.EditValueProperty, "OffersCount");
            BindRow(cbCloseOpen, Selector.SelectedIndexProperty, "CloseOpen");
            BindRow(deliveryWorksComboBox, Selector.SelectedIndexProperty, "DeliveryWorks");
            BindRow(tbGovLink, TextBox.TextProperty, "WWWLink");
            BindRow(ruPreferenceCheckBox, ToggleButton.IsCheckedProperty, "RuPreferenced");
            BindRow(checkBoxToSale, ToggleButton.IsCheckedProperty, "ToSale");
            BindRow(limitTradeBySiteCheckBox, ToggleButton.IsCheckedProperty, "LimitTradeBySite");
            BindRow(hideLotsSumsCheckBox, ToggleButton.IsCheckedProperty, "HideLotSums");
            BindRow(reestrNumberOSTextBox, TextBox.TextProperty, "ReestrNumberOS");
            BindRow(urlOSTextBox, TextBox.TextProperty, "UrlOS");
            BindRow(reestrNumberETPTextBox, TextBox.TextProperty, "ReestrNumberETP");

            cbUser_Name.DisplayMemberPath = "Name";
            cbUser_Name.SelectedValuePath = "UserId";
            BindRow(cbUser_Name, Selector.SelectedValueProperty, "Owner");
            measureUnitComboBox.DisplayMemberPath = "FullName";
            measureUnitComboBox.SelectedValuePath = "Id";
            BindRow(measureUnitComboBox, Selector.SelectedValueProperty, "EnumOKEU_Id");
            municipalTypeComboBox.DisplayMember = "Text";
            municipalTypeComboBox.ValueMember = "Id";
            BindRow(municipalTypeComboBox, BaseEdit.EditValueProperty, "MunicipalType");
            tradePlatformComboBox.DisplayMemberPath = "Name";
            tradePlatformComboBox.SelectedValuePath = "TradePlatforms_Id";
            authorizedAgencyComboBox.SelectedValuePath = "CustomerId";

            autoBreaksCheckBox.Click += AutoBreaks_Changed;
            keepHolidaysCheckBox.Click += AutoBreaks_Changed;
            abStartHourUpDown.EditValueChanged += AutoBreaks_Changed;
            abStartMinutesUpDown.EditValueChanged += AutoBreaks_Changed;
            abFinishHourUpDown.EditValueChanged += AutoBreaks_Changed;
            abFinishMinutesUpDown.EditValueChanged += AutoBreaks_Changed;
            BindRow(cbResearchWorks, ToggleButton.IsCheckedProperty, "ResearchWorks");
            BindRow(ceContractLifeCycle, BaseEdit.EditValueProperty, "ContractLifeCycle");
            // Наименование группы по CompetitionGroupId (после выбора группы окно извещает "self")
            BindingOperations.SetBinding(competitionGroupTextBox, BaseEdit.EditValueProperty, new Binding("self")
            {
                Source = this,
                Mode = BindingMode.OneWay,
                Converter = new Velvotra.Common.WPF.Tools.Converters.CompetitionParametersEditWindow_Converter(),
                ConverterParameter = "competitionGroupTextBox"
            });
            BindRow(tradePlatformComboBox, Selector.SelectedValueProperty, "TradePlatforms_Id");
            BindRow(oosCompetitionTypeComboBox, Selector.SelectedValueProperty, "PlacingWay_Id");

            competitionTypeComboBox.DisplayMemberPath = "Competition_Type_Text";
            competitionTypeComboBox.SelectedValuePath = "Competition_Type";
            BindSelf(competitionTypeComboBox, ItemsControl.ItemsSourceProperty, "Competition_Types");
            BindRow(competitionTypeComboBox, Selector.SelectedValueProperty, "Type");

            oosCompetitionTypeComboBox.DisplayMemberPath = "Name";
            oosCompetitionTypeComboBox.SelectedValuePath = "Value";
            BindSelf(oosCompetitionTypeComboBox, ItemsControl.ItemsSourceProperty, "oosCompetitionTypeComboBox_ItemsSource");

            BindSelf(tradePlatformComboBox, ItemsControl.ItemsSourceProperty, "TradePlatforms");
            BindSelf(tradePlatformComboBox, UIElement.IsEnabledProperty, "TradePlatformComboBoxEnable");
            BindSelf(uniformEntity_CatalogKOKS, UIElement.IsEnabledProperty, "KOKSEnabled");
        }

        private void BindRow(DependencyObject target, DependencyProperty property, string column)
        {
            BindingOperations.SetBinding(target, property, new Binding("_competitionRow[" + column + "]")
            {
                Source = this,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }

        private void BindSelf(DependencyObject target, DependencyProperty property, string path)
        {
            BindingOperations.SetBinding(target, property, new Binding(path) { Source = this });
        }

        private bool _autoBreaksLoading;

        /// <summary>Автоматические перерывы - первая строка CompetitionAutoBreaks (время - часы и минуты Start/Finish)</summary>
        private void LoadAutoBreaks()
        {
            var table = _data.Tables["CompetitionAutoBreaks"];
            if (table == null || table.Rows.Count == 0)
                return;
            var autoBreak = table.Rows[0];
            _autoBreaksLoading = true;
            autoBreaksCheckBox.IsChecked = !autoBreak.IsNull("Enable") && (bool)autoBreak["Enable"];
            keepHolidaysCheckBox.IsChecked = !autoBreak.IsNull("KeepHolidays") && (bool)autoBreak["KeepHolidays"];
            if (!autoBreak.IsNull("Start") && !autoBreak.IsNull("Finish"))
            {
                abStartHourUpDown.Value = ((DateTime)autoBreak["Start"]).Hour;
                abStartMinutesUpDown.Value = ((DateTime)autoBreak["Start"]).Minute;
                abFinishHourUpDown.Value = ((DateTime)autoBreak["Finish"]).Hour;
                abFinishMinutesUpDown.Value = ((DateTime)autoBreak["Finish"]).Minute;
            }
            _autoBreaksLoading = false;
        }

        /// <summary>
        /// Правка автоматических перерывов пишется в первую строку CompetitionAutoBreaks (её заводит
        /// SaveBreaksDirectory); время - от MinDBTimeStamp плюс год, как в форме параметров торгов
        /// </summary>
        private void AutoBreaks_Changed(object sender, EventArgs e)
        {
            var table = _data?.Tables["CompetitionAutoBreaks"];
            if (_autoBreaksLoading || table == null)
                return;
            if (table.Rows.Count == 0)
                table.Rows.Add(table.NewRow());
            var autoBreak = table.Rows[0];
            autoBreak["Enable"] = autoBreaksCheckBox.IsChecked == true;
            autoBreak["KeepHolidays"] = keepHolidaysCheckBox.IsChecked == true;
            var day = Constants.MinDBTimeStamp.AddYears(1);
            autoBreak["Start"] = day.AddHours((int)abStartHourUpDown.Value).AddMinutes((int)abStartMinutesUpDown.Value);
            autoBreak["Finish"] = day.AddHours((int)abFinishHourUpDown.Value).AddMinutes((int)abFinishMinutesUpDown.Value);
        }

        /// <summary>Доступность правки: всё окно по праву правки торгов</summary>
        private void RefreshReadOnlyFields()
        {
            mainPropertyPanel.IsEnabled = AllowEditForm;
            onlineTradeGroupBox.IsEnabled = AllowEditForm;
            breaksGroupBox.IsEnabled = AllowEditForm;
            saveChangesButton.IsEnabled = AllowEditForm;
            Lots_editToolStripButton.IsEnabled = AllowEditForm;
            uc_PaymentCalendar.IsEnabled = AllowEditForm;
        }

        /// <summary>Видимость частей окна по параметрам, правам и виду торгов</summary>
        private void RefreshComponentsVisibility()
        {
            specialOrganizationPanel.Visibility = specialOrganizationPanelVisibility;
            onlineAuction31GroupBox.Visibility = TradePlatformNameVisibility ? Visibility.Visible : Visibility.Collapsed;
            cbRussianPurchaseRequired.Visibility = UseRussianPurchaseRequired ? Visibility.Visible : Visibility.Collapsed;
            cbResearchWorks.Visibility = ResearchWorksVisibility;
            limitTradeBySiteCheckBox.Visibility = Parameters.Instance["EA-LimitTradeBySite"] ? Visibility.Visible : Visibility.Collapsed;
            CreateTicket.IsVisible = AllowCreateTicket;
            OfferGuaranteeColumn.Visible = GuaranteeIsEnabled;
            ContractGuaranteeColumn.Visible = GuaranteeIsEnabled;
            WarrantyGuaranteeColumn.Visible = GuaranteeIsEnabled;
            PrepaymentGuaranteeColumn.Visible = GuaranteeIsEnabled;
            LotsColumn_Status.Visible = !_additionalLotColumnsIsHide;
            LotsColumn_PercentageSaving.Visible = !_additionalLotColumnsIsHide;
            LotsColumn_RG3.Visible = !_additionalLotColumnsIsHide;
        }

        /// <summary>График оплаты выбранного заказчика</summary>
        private void RefreshPaymentCalendar()
        {
            var customer = cbPaymentCustomer.SelectedItem as PaymentCustomer;
            var calendar = customer == null ? null : PaymentCalendar.FirstOrDefault(p => p.CustId == customer.Id);
            uc_PaymentCalendar.Visibility = calendar == null ? Visibility.Collapsed : Visibility.Visible;
            if (calendar == null)
                return;
            uc_PaymentCalendar.Refresh(AllowEditForm, calendar, GetCalendarQualifiers(calendar), uniformEntity_CatalogKOKSList,
                TypeBudgetList, CustomerBudgets, DaysType);
            OnPropertyChanged("IsCanNextPaymentCustomer");
        }

        /// <summary>
        /// Бюджетные строки, на которые уже ссылается график (по CreatedFrom): график торгов сверяется
        /// с ними же, поэтому при показе ничего не пересоздаётся и не удаляется
        /// </summary>
        private static List<QualifierYear> GetCalendarQualifiers(PaymentCalendar calendar)
        {
            return calendar.Stages.Where(s => !s.IsDeleted)
                .SelectMany(s => s.StageQualifiers)
                .Where(q => !q.IsDeleted)
                .GroupBy(q => q.CreatedFrom)
                .Select(g => new QualifierYear { Id = g.Key, Code = g.First().QualifierCode, Sum = g.Sum(q => q.Summ) })
                .ToList();
        }

        /// <summary>Способ размещения передаётся в требования и преференции (их состав зависит от способа)</summary>
        private void Refresh_PlacementFeature_IsPermitForThatPlacingWayCode()
        {
            var placingWay = Selected_PlacingWay;
            uniform_CustomerRequirement.Refresh_PlacementFeature_IsPermitForThatPlacingWayCode(placingWay);
            uniform_Preference.Refresh_PlacementFeature_IsPermitForThatPlacingWayCode(placingWay);
        }

        #endregion

        #region Обработчики разметки

        /// <summary>Карточка лота заполняется при раскрытии строки лота</summary>
        private void LotCardExpander_Expanded(object sender, RoutedEventArgs e)
        {
            LotCardGrid_Initialized(((Expander)sender).Content, e);
        }

        /// <summary>Колесо мыши над закрытым списком прокручивает окно, а не меняет значение</summary>
        private void ComboBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender is ComboBox comboBox && comboBox.IsDropDownOpen)
                return;
            e.Handled = true;
            var parent = (sender as FrameworkElement)?.Parent as UIElement;
            parent?.RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = UIElement.MouseWheelEvent, Source = sender });
        }

        /// <summary>Значение списка не перебирается прокруткой</summary>
        private void ComboBox_Spin(object sender, SpinEventArgs e)
        {
            e.Handled = true;
        }

        private void MunicipalTypeComboBox_EditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            if (!AllowEditForm)
                e.IsCancel = true;
        }

        /// <summary>Правка ИКЗ торгов (колонка IKZ строки торгов) в окне ввода текста</summary>
        private void IKZTextBox_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            if (_competitionRow == null || !_competitionRow.Table.Columns.Contains("IKZ"))
                return;
            var wnd = new Wnd_TextEdit("ИКЗ") { Owner = this, SavedTextValue = _competitionRow["IKZ"].ToString(), AllowEdit = AllowEditForm };
            if (wnd.ShowDialog() != true || !AllowEditForm)
                return;
            _competitionRow["IKZ"] = wnd.SavedTextValue;
            OnPropertyChanged("_competitionRow");
        }

        private void CeContractLifeCycle_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            cbeContractLifeCycle.IsEnabled = ceContractLifeCycle.IsChecked == true;
        }

        private void sbPaymentCustomer_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            OnPropertyChanged("IsCanNextPaymentCustomer");
        }

        private void cbPaymentCustomer_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            RefreshPaymentCalendar();
        }

        private void CheckButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            List<ErrorMessage> errors = ServerProxyCommon.Instance.CheckCompetition(_competition, string.Empty, false);
            GeneralMethods.ShowCheckResults(this, errors, "Все проверки успешно пройдены", "Отчёт");
        }

        private void CreateTicket_Click(object sender, ItemClickEventArgs e)
        {
            var wnd = new Wnd_TicketEdit(new List<TicketEntity>
            {
                new TicketEntity
                {
                    EntityId = _competition,
                    EntityType = (int)TicketEntityType.ZMOCompetition,
                    ReestrNumber = _competitionRow?["ReesterNumber"]?.ToString()
                }
            }) { Owner = this };
            if (wnd.ShowDialog() == true)
                DXMessageBox.Show("Обращение отправлено.", "Успешно.", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        #endregion
    }
}
