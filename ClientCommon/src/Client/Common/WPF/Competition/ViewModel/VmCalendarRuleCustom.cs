/*
 * Binds one calendar rule entity to an editor form for creating, editing or viewing the rule. Most
 * properties pass values through OnGetValid/OnSetValid and map nullable UI values to entity
 * sentinels (0, int.MinValue or an empty string), so an empty field shows as null. Setters raise
 * change notifications for the properties that depend on them. Lookup lists and filtered choices
 * come from the entity's Control. Three commands open searcher dialogs and write the picked items
 * back into the entity, and HasValidate adds duplicate-rule and period-order checks on top of the
 * attribute validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Velvotra.Client.Common.WPF.Competition.DataModel;
using Velvotra.Client.Common.WPF.Competition.Factory;
using Velvotra.Common.WPF.Tools.Command;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Common.WPF.Tools.PropertyAttribute;
using Velvotra.Common.WPF.Tools.PropertyNotification;
using Velvotra.Messages;

namespace Velvotra.Client.Common.WPF.Competition.ViewModel
{
    /// <summary>
    /// Вью модель для создания нового правила или редактирования правила для календаря
    /// </summary>
    internal class VmCalendarRuleCustom : PropertyChangedNotification
    {

        #region Field

        /// <summary>
        /// Объект правила
        /// </summary>
        private CalendarRuleEntity _entity;

        /// <summary>
        /// Шаблон для создания
        /// </summary>
        public VmCalendarRuleCustom()
        { }

        /// <summary>
        /// Шаблон для редактирования и просмотра
        /// </summary>
        /// <param name="entity">Правило</param>
        /// <param name="isReadOnly">Только для чтения</param>
        public VmCalendarRuleCustom(CalendarRuleEntity entity, bool isReadOnly)
        {
            // An editable rule needs an entity; instances built with the parameterless constructor
            // leave _entity null, and the members that dereference Entity only work after the
            // other constructor.
            if (entity == null)
                throw new VmCalendarRuleDesignerEditIsNullException();
            IsReadOnly = isReadOnly;
            _entity = entity;
            // Forwards each entity change under the same property name, so bindings on view-model
            // properties that share a name with an entity member refresh without explicit calls.
            Entity.PropertyChanged += (s, e) => OnPropertyChanged(e.PropertyName);
        }

        #endregion                                                                                                                                                                

        #region Prop

        /// <summary>
        /// Сущность для отображения 
        /// </summary>
        public CalendarRuleEntity Entity => _entity;

        /// <summary>
        /// контрол правила
        /// </summary>
        public CalendarRuleControl Control => _entity?.Control;

        #endregion

        #region DM

        /// <summary>
        /// Получить окно
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <returns>Окно, в котором работвем</returns>
        public Window GetWindow(object sender)
        {
            // A Window passed as the command parameter is used as is; any other visual element is
            // resolved to its hosting window; anything else, including a null parameter, yields
            // null. The result becomes the owner of the searcher dialogs.
            if (sender is Window window)
                return window;
            if (sender is DependencyObject d)
                return Window.GetWindow(d);
            return null;
        }

        /// <summary>
        /// Только для чтения
        /// </summary>
        public bool IsReadOnly { get; }

        /// <summary>
        /// Вид процедуры
        /// </summary>
        [DisplayName("Виды торгов")]
        [Description("Виды процедуры торгов для проведения проверки")]
        [Required(ErrorMessage = "Необходимо указать тип процедуры торгов.")]
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public string CompTypes => Entity.RuleCompTypes;

        /// <summary>
        /// Тип правила
        /// </summary>
        [DisplayName("Тип правила")]
        [Description("Тип создаваемого правила")]
        [Required(ErrorMessage = "Необходимо указать тип правила.")]
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual int? CalendarRuleType_Id
        { get => OnGetValid(nameof(CalendarRuleType_Id), Entity.CalendarRuleType_Id == 0 ? (int?)null : Entity.CalendarRuleType_Id); set { var temp = OnSetValid(nameof(CalendarRuleType_Id), value); Entity.CalendarRuleType_Id = temp ?? 0; UpdatePeriodVisibility(); } }

        /// <summary>
        /// Подвид процедуры
        /// </summary>
        [DisplayName("Подтип торгов")]
        [Description("Подтип процедуры торгов для проведения проверки")]
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual long? PlacingWay_Id
        { 
            // The entity stores 0 for "no subtype", and the getter turns it into null so the field
            // shows empty.
            get => OnGetValid(nameof(PlacingWay_Id), Entity.PlacingWay_Id == 0 ? (long?)null : Entity.PlacingWay_Id ); 
            set
            {
                var temp = OnSetValid(nameof(PlacingWay_Id), value);
                // Unlike the other id setters, a cleared value is stored as null rather than 0;
                // the getter treats both 0 and null as empty.
                Entity.PlacingWay_Id = temp == null ? (long?)null : temp.Value;
            }
        }

        /// <summary>
        /// Период действия
        /// </summary>
        [DisplayName("Период")]
        [Description("Период подвергаемый проведению проверки правила")]
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual int? TriggerPeriod
        { 
            // A TriggerPeriod of 0 in the entity means no period is chosen, shown as null.
            get => OnGetValid(nameof(TriggerPeriod), Entity.TriggerPeriod == 0 ? (int?)null : Entity.TriggerPeriod); 
            set 
            { 
                var temp = OnSetValid(nameof(TriggerPeriod), value); 
                // Clearing the period writes 0 back, which the getter reads as null again.
                Entity.TriggerPeriod = temp ?? 0;
                // Both date fields carry RequiredNotIf on TriggerPeriod, so their validation must
                // be re-read whenever the period changes.
                OnPropertyChanged(nameof(TriggerPeriodStartDate));
                OnPropertyChanged(nameof(TriggerPeriodEndDate));
                // Date input visibility compares TriggerPeriod with Control.DummyForPeriod, so it
                // is recomputed here.
                UpdatePeriodVisibility();
            }
        }

        /// <summary>
        /// Дата начала периода
        /// </summary>
        [DisplayName("Начало периода")]
        [Description("Начало периода, подвергаемого проведению проверки правила")]
        [RequiredNotIf(nameof(TriggerPeriod), -2, ErrorMessage = "Необходимо указать начало периода.")]
        public virtual DateTime? TriggerPeriodStartDate
        { get => OnGetValid(nameof(TriggerPeriodStartDate), Entity.TriggerPeriodStartDate ?? default(DateTime?));
            // Both branches of the conditional give the same value, so the date is stored as
            // entered, including null.
            set { var temp = OnSetValid(nameof(TriggerPeriodStartDate), value); Entity.TriggerPeriodStartDate = temp == null ? (DateTime?)null : temp; }
        }

        /// <summary>
        /// Дата конца периода
        /// </summary>
        [DisplayName("Конец периода")]
        [Description("Конец периода, подвергаемого проведению проверки правила")]
        [RequiredNotIf(nameof(TriggerPeriod), -2, ErrorMessage = "Необходимо указать конец периода.")]
        public virtual DateTime? TriggerPeriodEndDate
        { get => OnGetValid(nameof(TriggerPeriodEndDate), Entity.TriggerPeriodEndDate ?? default(DateTime?));
            set { var temp = OnSetValid(nameof(TriggerPeriodEndDate), value); Entity.TriggerPeriodEndDate = temp == null ? (DateTime?)null : temp; }
        }

        /// <summary>
        /// Статусы процедуры
        /// </summary>
        [DisplayName("Статусы")]
        [Description("Статусы подвергаемые проведению проверке правила")]
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual string TriggerStatuses
        { get => Entity.TriggerStatuses; set => Entity.TriggerStatuses = value; }

        /// <summary>
        /// Тип условия для суммы
        /// </summary>
        [DisplayName("Усл. суммы")]
        [Description("Условие значения суммы")]
        [RequiredIf(nameof(TriggerAmountValue), null, ErrorMessage = "Необходимо указать условие для суммы.")]
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual int? TriggerAmountAction_Id
        {
            // Unlike the other ids, the amount condition keeps null in the entity, with no 0
            // sentinel.
            get => OnGetValid(nameof(TriggerAmountAction_Id), Entity.TriggerAmountAction_Id);
            set
            {
                // The condition and the amount each carry RequiredIf on the other, so each setter
                // re-raises the other property to refresh its validation state.
                Entity.TriggerAmountAction_Id = OnSetValid(nameof(TriggerAmountAction_Id), value);
                OnPropertyChanged(nameof(TriggerAmountValue));
            }
        }

        /// <summary>
        /// Значение суммы
        /// </summary>
        [DisplayName("Сумма")]
        [Description("Значение суммы")]
        [RegularExpression("^([0-9]{1,15})([.,][0-9]{1,6})?$", ErrorMessage = "Значение не соответствует формату.")]
        [RequiredIf(nameof(TriggerAmountAction_Id), null, ErrorMessage = "Необходимо указать значение для суммы.")]
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual decimal? TriggerAmountValue
        {
            // The RegularExpression on this property accepts up to 15 integer digits with an
            // optional '.' or ',' and 1 to 6 fraction digits: "123,45" passes, "1." and
            // "123.1234567" do not.
            get => OnGetValid(nameof(TriggerAmountValue), Entity.TriggerAmountValue);
            set
            {
                Entity.TriggerAmountValue = OnSetValid(nameof(TriggerAmountValue), value);
                OnPropertyChanged(nameof(TriggerAmountAction_Id));
            }
        }

        /// <summary>
        /// Начало отсчета
        /// </summary>
        [DisplayName("От даты")]
        [Description("Дата начала отсчета")]
        [Required(ErrorMessage = "Необходимо указать значение для даты начала.")]
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual string CompetitionDateFirstName
        { get => OnGetValid(nameof(CompetitionDateFirstName), Entity.CompetitionDateFirstName == string.Empty ? string.Empty : Entity.CompetitionDateFirstName);
            // FilterForSecondDate drops the date name chosen here, so the second-date list is
            // refreshed.
            set { var temp = OnSetValid(nameof(CompetitionDateFirstName), value); Entity.CompetitionDateFirstName = temp ?? string.Empty; OnPropertyChanged(nameof(SecondDates)); }
        }

        /// <summary>
        /// Конец отсчета
        /// </summary>
        [DisplayName("До даты")]
        [Description("Дата конца отсчета")]
        [Required(ErrorMessage = "Необходимо указать значение для даты конца.")]
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual string CompetitionDateSecondName
        { get => OnGetValid(nameof(CompetitionDateSecondName), Entity.CompetitionDateSecondName == string.Empty ? string.Empty : Entity.CompetitionDateSecondName);
            // FilterForFirstDate drops the date name chosen here, so the first-date list is
            // refreshed.
            set { var temp = OnSetValid(nameof(CompetitionDateSecondName), value); Entity.CompetitionDateSecondName = temp ?? string.Empty; OnPropertyChanged(nameof(FirstDates)); }
        }

        /// <summary>
        /// Условие правила
        /// </summary>
        [DisplayName("Усл. правила")]
        [Description("Условие для правила")]
        [Required(ErrorMessage = "Необходимо указать тип условия для правила.")]
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual int? ConditionAction_Id
        { get => OnGetValid(nameof(ConditionAction_Id), Entity.ConditionAction_Id == 0 ? (int?)null : Entity.ConditionAction_Id);
            set { var temp = OnSetValid(nameof(ConditionAction_Id), value); Entity.ConditionAction_Id = temp ?? 0; }
        }

        /// <summary>
        /// Значение
        /// </summary>
        [DisplayName("Знач.")]
        [Description("Значение для правила")]
        [Required(ErrorMessage = "Необходимо указать значение для правила.")]
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual int? ConditionActionValue
        {
            // int.MinValue marks "no value" in the entity, which leaves 0 and negative numbers
            // available as real values.
            get => OnGetValid(nameof(ConditionActionValue), Entity.ConditionActionValue == int.MinValue ? (int?)null : Entity.ConditionActionValue);
            set
            {
                var temp = OnSetValid(nameof(ConditionActionValue), value);
                Entity.ConditionActionValue = temp ?? int.MinValue;
            }
        }

        /// <summary>
        /// Выводить только рабочие дни
        /// </summary>
        [DisplayName("Только раб.дни")]
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Visible)]
        public virtual bool? WorkDays
        {
            get => OnGetValid(nameof(WorkDays), Entity.WorkDays);
            set
            {
                var temp = OnSetValid(nameof(ConditionActionValue), value);
                Entity.WorkDays = temp.Value;
            }
        }

        /// <summary>
        /// Два правила дублируются
        /// </summary>
        [Description("Дублирование параметров и условий с другим правилом! Требуется наличие отличий для продолжения.")]
        public bool IsDouble { get; set; } = false;

        /// <summary>
        /// Неправильно указан период
        /// </summary>
        [Description("Неправильно выставлен период! Дата начала периода должна быть меньше или ровна дате конца периода.")]
        public bool IncorrectPeriod { get; set; } = false;

        /// <summary>
        /// Статусы процедуры
        /// </summary>
        public string Statuses => Entity.RuleStatuses;

        /// <summary>
        /// Необходимые даты
        /// </summary>
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Hidden)]
        public virtual string CompetitionDates { get; set; }

        /// <summary>
        /// Read-only text of the rule's selected dates, hidden from generated displays.
        /// </summary>
        [Velvotra.Common.WPF.Tools.PropertyAttribute.Visibility(System.Windows.Visibility.Hidden)]
        public virtual string CompDateNames => Entity.RuleCompDates;

        /// <summary>
        /// Виды процедуры правила
        /// </summary>
        public List<int> CompetitionTypeIds
        {
            // Changing the selection reshapes every list filtered by competition type, so all
            // dependants are re-raised below.
            get => OnGetValid(nameof(CompetitionTypeIds), Entity.CompetitionTypeIds);
            // A null selection becomes an empty list, so the members that read
            // Entity.CompetitionTypeIds can rely on it being present.
            set { var temp = OnSetValid(nameof(CompetitionTypeIds), value); Entity.CompetitionTypeIds = temp ?? new List<int>();
                // Subtypes only apply when exactly one type is selected; with none or several the
                // subtype is cleared, because PlacingWays and PlacingWayVisibility follow the same
                // count.
                if (Entity.CompetitionTypeIds.Count != 1) PlacingWay_Id = null;
                OnPropertyChanged(nameof(CompTypes));
                OnPropertyChanged(nameof(PlacingWay_Id));
                OnPropertyChanged(nameof(PlacingWays));
                OnPropertyChanged(nameof(PlacingWayVisibility));
                OnPropertyChanged(nameof(CommonCompDates));
                OnPropertyChanged(nameof(FirstDates));
                OnPropertyChanged(nameof(SecondDates));
            }
        }

        /// <summary>
        /// Определяет видимость подтипов торгов
        /// </summary>
        public bool PlacingWayVisibility
        {
            get
            {
                // The subtype picker is shown only for a single selected type: one id gives true,
                // while zero or two give false.
                return Entity.CompetitionTypeIds.Count == 1;
            }
        }

        /// <summary>
        /// Убирает/Показывает панель ввода для даты начала периода
        /// </summary>
        public bool TriggerPeriodStartDateVisibility
        {
            get
            {
                // Visible only when TriggerPeriod equals Control.DummyForPeriod and the rule type
                // id is not 4. For example, with the dummy period and type 2 the result is true,
                // and with type 4 it is false.
                return !(Entity.TriggerPeriod != Control.DummyForPeriod || Entity.CalendarRuleType_Id == 4);
            }
        }

        /// <summary>
        /// Убирает/Показывает панель ввода для даты конца периода
        /// </summary>
        public bool TriggerPeriodEndDateVisibility
        {
            get
            {
                // Same condition as the start date, so both inputs always appear and disappear
                // together.
                return !(Entity.TriggerPeriod != Control.DummyForPeriod || Entity.CalendarRuleType_Id == 4);
            }
        }

        /// <summary>
        /// Действия для которых возможно правиило
        /// </summary>
        public CalendarRuleCrossEntity<CalendarRuleActionTable>[] CalendarRuleAction => Control.CalendarRuleAction.ToArray();

        /// <summary>
        /// Типы правил
        /// </summary>
        public CalendarRuleCrossEntity<CalendarRuleTypeTable>[] CalendarRuleType => Control.CalendarRuleType.ToArray();

        /// <summary>
        /// Типы конкурса
        /// </summary>
        public CalendarRuleCrossEntity<Competition_TypeTable>[] CompetitionType => Control.CompetitionType
            .OrderBy(o => o.Source.Competition_Type_Text).ToArray();

        /// <summary>
        /// Предопределенные периоды
        /// </summary>
        public CalendarRuleCrossEntity<KeyValuePair<int, string>>[] CalendarPeriods => Control.CalendarPeriods.ToArray();

        /// <summary>
        /// Подэлементы процедуры
        /// </summary>
        public CalendarRuleCrossEntity<CompetitionDatesTable>[] CalendarDates => Control.CalendarDates
            .OrderBy(o => o.Source.ChronologicalSequence).ToArray();

        /// <summary>
        /// Подтипы торгов
        /// </summary>
        public CalendarRuleCrossEntity<PlacingWay>[] PlacingWays => Control.PlacingWay
            .Where(x => FilterForPlacingWay(x.Source))
            .OrderBy(o => o.Source.Name).ToArray();

        /// <summary>
        /// Первые даты отсчета
        /// </summary>
        public CalendarRuleCrossEntity<CompetitionDatesTable>[] FirstDates => CalendarDates
            .Where(w => FilterForFirstDate(w.Source))
            .ToArray();

        /// <summary>
        /// Вторые даты отсчета
        /// </summary>
        public CalendarRuleCrossEntity<CompetitionDatesTable>[] SecondDates => CalendarDates
            .Where(w => FilterForSecondDate(w.Source))
            .ToArray();

        /// <summary>
        /// Collects the date ids shared by every selected competition type. Dates of the selected
        /// types are grouped by Name, and only groups whose row count equals the number of selected
        /// types are kept. The row with the lowest CompetitionDates_Id stands for each group.
        /// Example: with types {1, 2}, a name with rows id 10 (type 1) and id 25 (type 2) has count
        /// 2 and yields 10, while a name found only under type 1 is dropped. An empty selection
        /// matches no rows and gives an empty list.
        /// </summary>
        public List<int> CommonCompDates =>
            CalendarDates
                .Where(w => CompetitionTypeIds.Contains(w.Source.CompetitionType))
                .Select(s => s.Source)
                .GroupBy(g => g.Name)
                .Select(s => new { Key = s.Key, Count = s.Count(), CompetitionDate = s.Select(p => p).OrderBy(o => o.CompetitionDates_Id) })
                .Where(x => x.Count == CompetitionTypeIds.Count)
                .Select(x => x.CompetitionDate.FirstOrDefault())
                .Select(x => x.CompetitionDates_Id)
                .ToList();

        #endregion

        #region Command

        /// <summary>
        /// Метод фильтрации первой даты
        /// </summary>
        /// <param name="item">Дата отсчета</param>
        /// <returns>True - оставить, False - не оставлять</returns>
        protected virtual bool FilterForFirstDate(CompetitionDatesTable item) =>
            item.Name != CompetitionDateSecondName 
            && CommonCompDates.Contains(item.CompetitionDates_Id);

        /// <summary>
        /// Метод фильтрации второй даты
        /// </summary>
        /// <param name="item">Дата отсчета</param>
        /// <returns>True - оставить, False - не оставлять</returns>
        protected virtual bool FilterForSecondDate(CompetitionDatesTable item) =>
            item.Name != CompetitionDateFirstName 
            && (CommonCompDates.Contains(item.CompetitionDates_Id) || item.CompetitionType == Control.DummyForLogic);


        /// <summary>
        /// метод фильтрации
        /// </summary>
        /// <param name="item">подтип торгов</param>
        /// <returns>True - оставить, False - не оставлять</returns>
        protected virtual bool FilterForPlacingWay(PlacingWay item) => item.CompetitionType == CompetitionTypeIds?.FirstOrDefault() || item.Id == Control.DummyForLogic;

        #endregion

        #region Validate

        /// <summary>
        /// Проверка верности информации введенной в свойства
        /// </summary>
        public override bool HasValidate(IEnumerable<string> exclude = null)
        {
            // CompetitionTypeIds is always left out of attribute validation; it is appended to any
            // exclusions the caller passes, or used alone when none are given.
            exclude = exclude == null ? new List<string> { nameof(CompetitionTypeIds) } : exclude.Concat(new[] { nameof(CompetitionTypeIds) });
            // A sibling that equals this entity counts as a duplicate unless its Cache, or the
            // sibling itself when Cache is null, is the very same object as Entity. That object is
            // this rule and must not be matched against itself.
            IsDouble = (Entity?.Parent as CalendarRuleEntity).Any(x => x.Equals(Entity) && !ReferenceEquals(x.Cache ?? x, Entity));
            // Checked only when the custom period is chosen and both dates are set. A start one
            // day after the end fails, while equal dates pass.
            IncorrectPeriod = TriggerPeriod == Control.DummyForPeriod && Entity?.TriggerPeriodStartDate != null && Entity?.TriggerPeriodEndDate != null && Entity?.TriggerPeriodStartDate > Entity?.TriggerPeriodEndDate;
            // These two flags are plain auto-properties, so their messages bound in the form only
            // update through these explicit notifications.
            OnPropertyChanged(nameof(IsDouble));
            OnPropertyChanged(nameof(IncorrectPeriod));
            // The rule is valid only if attribute validation passes and neither the duplicate
            // check nor the period check failed.
            return base.HasValidate(exclude) && !IsDouble && !IncorrectPeriod;
        }

        /// <summary>
        /// Откатывает изменения
        /// </summary>
        /// <param name="predicate">Условие выполняется для дочерних элеметов</param>
        public void Cancel(Func<IEntityCustom, bool> predicate = null, bool affectChilds = true)
        {
            // After the entity is reverted, the derived view-model properties whose names differ
            // from entity members are raised by hand, because the forwarding set up in the
            // constructor cannot reach them.
            Entity.Cancel(predicate, affectChilds);
            
            OnPropertyChanged(nameof(Statuses));
            OnPropertyChanged(nameof(CompetitionTypeIds));
            OnPropertyChanged(nameof(CompTypes));
            OnPropertyChanged(nameof(CompDateNames));
            OnPropertyChanged(nameof(CommonCompDates));
            OnPropertyChanged(nameof(FirstDates));
            OnPropertyChanged(nameof(SecondDates));
            OnPropertyChanged(nameof(PlacingWay_Id));
            OnPropertyChanged(nameof(PlacingWayVisibility));
            UpdatePeriodVisibility();
        }
        #endregion
        #region Searcher Command
        /// <summary>
        /// Called by the rule type and period setters and by Cancel, since both visibility flags
        /// read those values.
        /// </summary>
        public void UpdatePeriodVisibility()
        {
            OnPropertyChanged(nameof(TriggerPeriodStartDateVisibility));
            OnPropertyChanged(nameof(TriggerPeriodEndDateVisibility));
        }
        /// <summary>
        /// Each read of the property creates a new command instance.
        /// </summary>
        public ICommand ClickStatusesEdit => new DelegateCommand((obj) =>
        {
            var window = GetWindow(obj);
            // Existing selections are reloaded from the current Control.CompetitionStatuses
            // sources before the dialog opens.
            if (Entity.Statuses.Any())
                Entity.Statuses.ReloadRange(
                    Control.CompetitionStatuses.ToSources(), EntitySettings.Update);
            // The search text matches case-insensitively against the status code or its text; the
            // dialog gets the read-only flag and the owning window.
            CalendarFactoryWnd.ShowCalendarRuleSearcher(Control.CompetitionStatuses, Entity.Statuses,
                (s, o) => o != null && (!string.IsNullOrEmpty(o.Comp_Status) && o.Comp_Status.ToLower().Contains(s.ToLower()) ||
                                        !string.IsNullOrEmpty(o.Comp_Status_Text) && o.Comp_Status_Text.ToLower().Contains(s.ToLower())),
                "Выбрать статусы", "Имя, код...", IsReadOnly, window);
            // After the searcher call returns, the chosen statuses are serialized into
            // TriggerStatuses, and the displayed Statuses text is refreshed.
            TriggerStatuses = CalendarRuleEntity.Table2Statuses(Entity.Statuses);
            OnPropertyChanged(nameof(Statuses));
        });
        public ICommand ClickCompetitionTypesEdit => new DelegateCommand((obj) =>
        {
            var window = GetWindow(obj);
            // Existing type selections are reloaded from Control.CompetitionType before the dialog
            // opens.
            if (Entity.CompTypes.Any())
                Entity.CompTypes.ReloadRange(
                    Control.CompetitionType.ToSources(), EntitySettings.Update);
            CalendarFactoryWnd.ShowCalendarRuleSearcher(Control.CompetitionType, Entity.CompTypes,
                (s, o) => o != null && (!string.IsNullOrEmpty(o.Competition_Type_Text) && o.Competition_Type_Text.ToLower().Contains(s.ToLower()) ||
                                        !string.IsNullOrEmpty(o.Competition_Type_Text) && o.Competition_Type_Text.ToLower().Contains(s.ToLower())),
                "Выбрать типы торгов", "Имя, код...", IsReadOnly, window);
            // Assigning through the property setter rather than the entity clears the subtype when
            // needed and refreshes the date and subtype lists.
            CompetitionTypeIds = Entity.TableToCompetitionsTypeIds(Entity.CompTypes);
            OnPropertyChanged(nameof(CompetitionTypeIds));
            OnPropertyChanged(nameof(PlacingWayVisibility));
        });
        public ICommand ClickCompDatesEdit => new DelegateCommand((obj) =>
        {
            var window = GetWindow(obj);
            // The dialog's source holds only the current FirstDates entries, so it offers only
            // dates common to all selected types, minus the name chosen as the second date.
            var tempTable = new CalendarRuleCrossEntity<CompetitionDatesTable>(Control.CompetitionDates);
            foreach (var temp in FirstDates)
            {
                tempTable.Add(temp);
            }
            // Existing date selections are reloaded against the same filtered FirstDates sources.
            if (Entity.CompDates.Any())
                Entity.CompDates.ReloadRange(
                    FirstDates.ToSources(), EntitySettings.Update);
            CalendarFactoryWnd.ShowCalendarRuleSearcher(tempTable, Entity.CompDates,
                (s, o) => o != null && (!string.IsNullOrEmpty(o.Description) && o.Name.ToLower().Contains(s.ToLower()) ||
                                        !string.IsNullOrEmpty(o.Description) && o.Description.ToLower().Contains(s.ToLower())),
                "Выбрать даты", "Имя, код...", IsReadOnly, window);
            // The selected dates are turned into the CompetitionDates text, and CompDateNames is
            // raised so the shown summary follows.
            CompetitionDates = CalendarRuleEntity.Table2CompetitionDates(Entity.CompDates);
            OnPropertyChanged(nameof(CompDateNames));
        });
        #endregion
    }
}
