/*
 * Decides which fields, buttons and actions of a plan position editor are open for one position.
 * Callers pass the position through AddObjectDataAndInfo, which loads the set of fields not sent
 * to EIS and the template lock flags. After that, every flag is computed again on each read. Most
 * flags start from AllowEdit, which narrows MainAllowEdit (read-only mode, top level, rights,
 * signatures and customer-role status) by savings-position and per-status rights, and then close
 * when a template marks the field read-only. AllowEditNotPublicData and AllowEditByEconomy are
 * narrower routes that keep a few fields open when AllowEdit is false.
 */
using System;
using System.Linq;
using Velvotra.Common;
using static Velvotra.Common.Constants;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan.TenderPlan2020;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.Planning.ViewModel
{
    /// <summary>
    /// Caches nothing except the two field-flag sets, so a flag changes as soon as the position
    /// data, IsReadOnly or the template flags change.
    /// </summary>
    public class PlanPosAllowEditTools : IAllowEditTools
    {
        /// <summary>
        /// Set only through AddObjectDataAndInfo; while it is null MainAllowEdit is false, so every
        /// flag in this class is false too.
        /// </summary>
        public PlanPos2020Data EditObjectData { get; private set; }
        public PlanPos2020Dictionaries InfoData { get; private set; }

        /// <summary>
        /// Null when either the data or its PlanPos is null; lifted comparisons below, such as
        /// Level == 0, then give false instead of throwing.
        /// </summary>
        private PlanPos2020 _planPos => EditObjectData?.PlanPos;

        /// <summary>
        /// Поля с данными, не передаваемыми в ЕИС
        /// </summary>
        private PlanReadOnlyFields _dataNotFromEis = new PlanReadOnlyFields();

        /// <summary>
        /// Пользовательские доступы для полей по шаблону
        /// </summary>
        public PlanReadOnlyFields ReadOnlyFields => _readFieldByTemplate;
        /// <summary>
        /// Never reassigned: UpdateAllProperties fills or resets this one instance in place, so
        /// ReadOnlyFields always returns the same object.
        /// </summary>
        private PlanReadOnlyFields _readFieldByTemplate = new PlanReadOnlyFields();
        /// <summary>
        /// MainAllowEdit checks this first, and every flag in this class goes through
        /// MainAllowEdit, so setting it to true closes all of them, including the savings route.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// <para>
        /// Основная проверка по разрешению редактирования.<br/>
        /// Проверяет, установлен ли режим <see cref="IsReadOnly" />, указанный объект,<br/>
        /// его уровень, а также права, подписи и статус планового объекта.<br/>
        /// </para>
        /// </summary>
        /// <returns>
        /// Основное разрешение о редактировании.
        /// </returns>
        protected bool MainAllowEdit
        {
            get
            {
                // Reads as: not read-only, data present and Level 0, and then either the position
                // is new, or it passes all three checks (EditByPermissions, unsigned or the
                // EditSignedPlanPos right, and lowercase status in StatusByCustomerRoles or the
                // IgnoreCustomerRoles right). A new position skips the rights, signature and
                // status checks but still needs Level 0. Example: an existing position with
                // SignCount 2 and no EditSignedPlanPos right gives false.
                return !(IsReadOnly || EditObjectData == null) &&
                    _planPos?.Level == 0 && ((_planPos?.EditByPermissions ?? false) &&
                    (((_planPos?.SignCount == 0 ||
                        PermissionSet.LocalPermissions["Planning", "EditSignedPlanPos"])) &&
                    (this.EditObjectData.StatusByCustomerRoles.Contains(_planPos?.Status.ToLower()) ||
                        PermissionSet.LocalPermissions["Planning", "IgnoreCustomerRoles"])) ||
                    _planPos?.IsNew == true);
            }
        }

        /// <summary>
        /// <para>Расширенная проверка разрешения редактирования.<br/>
        /// Дополнительно проверяется, является ли план 2020 по экомомочным признакам
        /// и проверяет разрешения на редактирование для определенных статусов.<br/>
        /// </para>
        /// </summary>
        /// <returns>
        /// <c>true</c>, если план разрешен для редактирования и для конкретных доп. проверок
        /// также установлены разрешения; <c>false</c> если план недоступен для редактирования
        /// или доступен только для чтения для определенных статусов планов.
        /// </returns>
        /// <seealso cref="MainAllowEdit" />
        public bool AllowEdit
        {
            // _planPos.IsNew is read without ?. because MainAllowEdit is evaluated first and is
            // false whenever _planPos is null. Example: a planned, first-version savings position
            // gives false when IsValvatra is false, even if the user has the status right.
            get
            {
                // A position created by savings (ByEconomy) is fully editable only on Valvatra,
                // only while it is planned and only in its first version. In every other case only
                // the fields gated by AllowEditByEconomy stay open. Existing positions also need a
                // per-status right named "<Status>-Edit" under PlanPosEdit.
                return MainAllowEdit &&
                    (_planPos?.ByEconomy == false ||
                    SystemUUID.IsValvatra && (_planPos?.ByEconomy ?? false)
                    && _planPos?.Status == Plan_Status.planned.ToString()
                    && (_planPos?.IsFirstVersion ?? false))
                    && (_planPos.IsNew
                    || PermissionSet.LocalPermissions["PlanPosEdit", $"{_planPos.Status}-Edit"]);
            }
        }

        /// <summary>
        /// Editing route for data not sent to EIS. It needs MainAllowEdit, the
        /// AllowEditDataNotForOOS right and a status from ListOfEditNotFromEisDataPlanStatus,
        /// compared ignoring case, but not the savings and per-status checks of AllowEdit. The null
        /// check comes first so the lambda can read _planPos.Status.
        /// </summary>
        protected bool AllowEditNotPublicData => _planPos != null && MainAllowEdit &&
            PermissionSet.LocalPermissions["Planning", "AllowEditDataNotForOOS"] &&
            GeneralMethods.ListOfEditNotFromEisDataPlanStatus.Any(p => _planPos.Status.Equals(p, StringComparison.InvariantCultureIgnoreCase));


        /// <summary>
        /// Closes when the template marks the payment calendar read-only.
        /// </summary>
        public bool AllowEditPaymentCalendar => AllowEdit && !ReadOnlyFields.PaymentCalendar;
        /// <summary>
        /// Разрешение на сохранение данных.
        /// </summary>
        public bool AllowSave => AllowEdit || AllowEditNotPublicData || AllowEditByEconomy;

        /// <summary>
        /// This is open only for positions created by savings, and it ignores the per-status and
        /// Valvatra checks in AllowEdit.
        /// </summary>
        public bool AllowEditByEconomy => MainAllowEdit && _planPos?.ByEconomy == true;

        #region Property: Закупка, размещаемая на основании п. 18 части 1 статьи 93 ФЗ № 44-ФЗ уполномоченным органом.
        /// <summary>
        /// Open when the purchase is centralized, or when it is not but an agency id is still
        /// stored, so that id stays editable. A non-centralized position with no agency id gets
        /// false. The template CentralizedPurchase flag closes it in every case.
        /// </summary>
        public bool AuthorizedAgency
        {
            get
            {
                return AllowEdit && (_planPos?.CentralizedPurchase == true || _planPos?.CentralizedPurchase == false && _planPos?.AuthorizedAgencyId != null) && !ReadOnlyFields.CentralizedPurchase;
            }
        }
        #endregion

        #region Property: Закупка проводится центральным органом
        /// <summary>
        /// Same pattern as AuthorizedAgency, keyed on ForJointTrades and OrganizerId and locked by
        /// the template Organizer flag.
        /// </summary>
        public bool Organizer => AllowEdit && (_planPos?.ForJointTrades == true || _planPos?.ForJointTrades == false && _planPos?.OrganizerId != null) && !ReadOnlyFields.Organizer;
        #endregion

        #region Property: Совместная закупка
        /// <summary>
        /// Locked by the template CooperativeCompetition flag, not by a flag of its own name.
        /// </summary>
        public bool ForJointTrades => AllowEdit && !ReadOnlyFields.CooperativeCompetition;
        #endregion

        #region Property: Идентификационный код закупки
        /// <summary>
        /// Open only while IsPublic is false; TenderPlan and TradeYear below follow the same rule.
        /// </summary>
        public bool IdentificationCode => AllowEdit && (_planPos?.IsPublic == false);
        #endregion

        #region Property: План закупок
        public bool TenderPlan => AllowEdit && (_planPos?.IsPublic == false);
        #endregion

        #region Property: Год проведения мероприятия
        public bool TradeYear => AllowEdit && (_planPos?.IsPublic == false);
        #endregion

        #region Property: Централизованная закупка
        public bool CentralizedPurchase => AllowEdit && !ReadOnlyFields.CentralizedPurchase;
        #endregion

        #region Property: Объект закупки
        /// <summary>
        /// Needs a parent position (ParentId set) and a non-public position; IsSpecialPurchase adds
        /// its own template flag on top of this.
        /// </summary>
        public bool PurchaseObject => AllowEdit && _planPos?.ParentId != null && _planPos?.IsPublic == false;
        #endregion

        #region Property: "Вид закупки" - "Особая закупка"
        public bool IsSpecialPurchase => PurchaseObject && !ReadOnlyFields.IsSpecialPurchase;
        #endregion

        #region Property: Наименование объекта закупки
        /// <summary>
        /// Closes for special purchases, where IsSpecialPurchase is true, and when the template
        /// locks Name.
        /// </summary>
        public bool Name => AllowEdit && _planPos?.IsSpecialPurchase == false && !ReadOnlyFields.Name;
        #endregion

        #region Property: Реестровый номер
        public bool ReestrNumber => AllowEdit;
        #endregion

        #region Property: Признак проведения обсуждения закупки
        public bool PublicDiscussion => AllowEdit && !ReadOnlyFields.PublicDiscussion;
        #endregion
        #region Property: Детализированный код ОКПД2
        public bool QualifierCodeDetailed => AllowEdit;
        #endregion

        #region Property: Признак, является ли закупка объектом национального проекта
        public bool NationalProject => AllowEdit;
        #endregion

        #region Property: Закупка, связанная с заключением энергосервисного контракта
        public bool EnergyServiceContract => AllowEdit && !ReadOnlyFields.EnergyServiceContract;
        #endregion

        #region Property: Закупка кредитной услуги
        public bool CreditServices => AllowEdit && !ReadOnlyFields.CreditServices;
        #endregion

        #region Property: Закупка, являющаяся строительством, реконструкцией или текущим ремонтом объекта капитального строительства и (или) входящих в него сетей инженерно-технического обеспечения
        public bool ConstructionWorks => AllowEdit && !ReadOnlyFields.ConstructionWorks;
        #endregion

        #region Property: Qualifiers
        public bool Qualifiers => AllowEdit;
        #endregion

        #region Property: QualifierCode
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the first group means full edit, or the
        /// not-public-data route when the set loaded from PlanDataNotFromEis marks Qualifier. With
        /// the UseLimitListForPlanPos parameter on, either route also needs the
        /// AllowEditWithLimitList right.
        /// </summary>
        public bool QualifierCode => (AllowEdit || AllowEditNotPublicData && _dataNotFromEis.Qualifier)
            && (!Parameters.Instance["UseLimitListForPlanPos"]
            || PermissionSet.LocalPermissions["Planning", "AllowEditWithLimitList"]
            );
        #endregion
        #region Property: QualifierAdditionalClassification
        /// <summary>
        /// Shares the Qualifiers rule, which is plain AllowEdit; QualifierKosgu below does the
        /// same.
        /// </summary>
        public bool QualifierAdditionalClassification => Qualifiers;
        #endregion
        #region Property: Код КОСГУ
        public bool QualifierKosgu => Qualifiers;
        #endregion
        #region Property: Группа _с особыми требованиями
        /// <summary>
        /// Besides AllowEdit, this needs its own Planning right.
        /// </summary>
        public bool SpecialGroupQualifiers => AllowEdit && PermissionSet.LocalPermissions["Planning", "AllowEditSpecialGroupQualifiers"];
        #endregion

        #region Property: Economy
        /// <summary>
        /// Also open through the savings route, so a savings position can change this even when
        /// AllowEdit is false; ChangeDescription and SubsecYearAct use the same rule.
        /// </summary>
        public bool Economy => AllowEdit || AllowEditByEconomy;
        #endregion

        #region Property: Classifier
        /// <summary>
        /// Public positions stay closed here, unlike SingleClassifier.
        /// </summary>
        public bool ClassifierType => AllowEdit && _planPos?.IsPublic == false && !ReadOnlyFields.Classifier;
        #endregion

        #region Property: SingleClassifier
        /// <summary>
        /// Non-public positions pass; a public one passes only if its single classifier code is
        /// longer than five characters. Example: a public position with a 6-character code gives
        /// true, and one with 5 characters or no code gives false. The template Classifier flag
        /// closes it in both cases.
        /// </summary>
        public bool SingleClassifier => AllowEdit && (_planPos?.IsPublic == false || (!string.IsNullOrEmpty(this.EditObjectData?.GetSingleClassifier()?.Code)) && (this.EditObjectData?.GetSingleClassifier()?.Code?.Length ?? 0) > 5) && !ReadOnlyFields.Classifier;
        #endregion

        #region Property: EngineeringProducts
        /// <summary>
        /// Each decree flag needs Decree and a per-decree check from GetAllowEditOkpdDecrees, keyed
        /// by the property's own name; the flags below repeat this pattern.
        /// </summary>
        public bool EngineeringProducts => Decree && GeneralMethods.GetAllowEditOkpdDecrees("EngineeringProducts");
        #endregion
        #region Property: MedicalDevices
        public bool MedicalDevices => Decree && GeneralMethods.GetAllowEditOkpdDecrees("MedicalDevices");
        #endregion
        #region Property: PvcMedicalDevices
        public bool PvcMedicalDevices => Decree && GeneralMethods.GetAllowEditOkpdDecrees("PvcMedicalDevices");
        #endregion
        #region Property: LightIndustry
        public bool LightIndustry => Decree && GeneralMethods.GetAllowEditOkpdDecrees("LightIndustry");
        #endregion
        #region Property: BanSoftware
        public bool BanSoftware => Decree && GeneralMethods.GetAllowEditOkpdDecrees("BanSoftware");
        #endregion
        #region Property: FoodIndustry
        public bool FoodIndustry => Decree && GeneralMethods.GetAllowEditOkpdDecrees("FoodIndustry");
        #endregion
        #region Property: ElectronicProducts
        public bool ElectronicProducts => Decree && GeneralMethods.GetAllowEditOkpdDecrees("ElectronicProducts");
        #endregion
        #region Property: WoodEconomy
        public bool WoodEconomy => Decree && GeneralMethods.GetAllowEditOkpdDecrees("WoodEconomy");
        #endregion
        #region Property: SportsGuns
        public bool SportsGuns => Decree && GeneralMethods.GetAllowEditOkpdDecrees("SportsGuns");
        #endregion
        #region Property: IndustrialGoodsBan
        public bool IndustrialGoodsBan => Decree && GeneralMethods.GetAllowEditOkpdDecrees("IndustrialGoodsBan");
        #endregion
        #region Property: IndustrialGoodsRestriction
        public bool IndustrialGoodsRestriction => Decree && GeneralMethods.GetAllowEditOkpdDecrees("IndustrialGoodsRestriction");
        #endregion
        #region Property: EssentialMedicines
        public bool EssentialMedicines => Decree && GeneralMethods.GetAllowEditOkpdDecrees("EssentialMedicines");
        #endregion
        #region Property: RuPreference
        public bool RuPreference => Decree && GeneralMethods.GetAllowEditOkpdDecrees("RuPreference");
        #endregion
        #region Property: ForRuPreference2List
        public bool ForRuPreference2List => Decree && GeneralMethods.GetAllowEditOkpdDecrees("ForRuPreference2List");
        #endregion
        #region Property: DisabledsUnions
        public bool DisabledsUnions => Decree && GeneralMethods.GetAllowEditOkpdDecrees("DisabledsUnions");
        #endregion
        #region Property: RussianPurchaseRequired
        public bool RussianPurchaseRequired => Decree && GeneralMethods.GetAllowEditOkpdDecrees("RussianPurchaseRequired");
        #endregion
        #region Property: Decree
        /// <summary>
        /// Follows Positions, but a template whose PositionData flag is set closes it; with no
        /// TemplateId that flag is ignored.
        /// </summary>
        public bool Decree => Positions && (!_readFieldByTemplate.PositionData || EditObjectData?.PlanPos?.TemplateId == null);
        #endregion
        #region Property: Код ОКПД2
        /// <summary>
        /// Locked by the same Classifier flag as ClassifierType and SingleClassifier.
        /// </summary>
        public bool CodeOkpd => AllowEdit && !ReadOnlyFields.Classifier;
        #endregion
        #region Property: Резюме процедуры:
        public bool EditRezume => AllowEdit;
        #endregion
        #region Property: Обоснование внесения изменений
        public bool ChangeDescription => AllowEdit || AllowEditByEconomy;
        #endregion
        #region Property: Recipient
        /// <summary>
        /// Needs a non-public position and the ChangeCustomer right.
        /// </summary>
        public bool Recipient => AllowEdit && _planPos?.IsPublic == false && PermissionSet.LocalPermissions["Planning", "ChangeCustomer"];
        #endregion
        #region Property: Positions
        /// <summary>
        /// Open while no template is linked or the linked template is not closed, and either full
        /// edit or the not-public-data route holds. Decree, every decree flag and AddPosition build
        /// on this. EditObjectData is checked first so PlanPos is read only when data exists.
        /// </summary>
        public bool Positions => EditObjectData != null && (!EditObjectData.PlanPos.HasTemplate || !EditObjectData.PlanPos.TemplateClosed) && (AllowEdit || (MainAllowEdit && AllowEditNotPublicData));
        #endregion
        #region Property: AddPosition
        /// <summary>
        /// The template AddPosition lock is ignored when no TemplateId is set.
        /// </summary>
        public bool AddPosition => Positions && (!ReadOnlyFields.AddPosition || EditObjectData?.PlanPos?.TemplateId == null);
        #endregion
        #region Property: кнопка Создать из шаблона
        /// <summary>
        /// Without a linked template, the CoopCompTemplate flag closes this; once a template is
        /// linked, that flag no longer matters here.
        /// </summary>
        public bool Template => AllowEdit && PermissionSet.LocalPermissions["Planning", "AllowChangeTemplate"] && (EditObjectData?.PlanPos?.TemplateId != null || !ReadOnlyFields.CoopCompTemplate);
        #endregion
        #region Property: кнопка Отменить шаблон
        /// <summary>
        /// Needs a linked template and the CoopCompTemplate flag unset.
        /// </summary>
        public bool TemplateCancel => EditObjectData != null && AllowEdit && PermissionSet.LocalPermissions["Planning", "AllowChangeTemplate"] && EditObjectData?.PlanPos?.TemplateId != null && !ReadOnlyFields.CoopCompTemplate;
        #endregion
        #region Property: кнопка Выбрать шаблон
        /// <summary>
        /// Also reachable through the not-public-data route, but only when
        /// _withoutChangeTemplateDependentData holds. It closes when CoopCompTemplate is set and a
        /// template is already linked.
        /// </summary>
        public bool TemplateSelect => EditObjectData != null && PermissionSet.LocalPermissions["Planning", "AllowChangeTemplate"] && (AllowEdit || (MainAllowEdit && AllowEditNotPublicData && _withoutChangeTemplateDependentData)) && !(ReadOnlyFields.CoopCompTemplate && EditObjectData?.PlanPos?.TemplateId != null);
        /// <summary>
        /// True only when none of the six listed template flags is set; a single set flag is enough
        /// to close the not-public-data route in TemplateSelect.
        /// </summary>
        private bool _withoutChangeTemplateDependentData => !ReadOnlyFields.PublicDiscussion && !ReadOnlyFields.CentralizedPurchase && !ReadOnlyFields.CooperativeCompetition && !ReadOnlyFields.Organizer && !ReadOnlyFields.Name && !ReadOnlyFields.Classifier;
        #endregion
        #region Property: DrugPurchase
        public bool DrugPurchase => AllowEdit;
        #endregion
        #region Property: Documents
        /// <summary>
        /// Uses the same template condition as Positions, but only with full AllowEdit.
        /// </summary>
        public bool Documents => AllowEdit && EditObjectData != null && (!EditObjectData.PlanPos.HasTemplate || !EditObjectData.PlanPos.TemplateClosed);
        #endregion
        #region Property: Параметры заголовка сторон
        /// <summary>
        /// PlanPos is read without a null check because AllowEdit, evaluated first, is false when
        /// it is null; the Head flag matters only when the position has a template.
        /// </summary>
        public bool HeadAttribs => AllowEdit && (!EditObjectData.PlanPos.HasTemplate || !ReadOnlyFields.Head);
        #endregion

        #region Property: CompetitionGroup
        public bool CompetitionGroup => AllowEdit && !ReadOnlyFields.CompetitionGroup;
        #endregion
        #region Property: NationalProjectInQualifier
        /// <summary>
        /// Besides AllowEdit, this needs its own Planning right.
        /// </summary>
        public bool NationalProjectInQualifier => AllowEdit && PermissionSet.LocalPermissions["Planning", "AllowEditNationalProjectInQualifier"];
        #endregion
        #region Property: SubsecYearAct
        public bool SubsecYearAct => AllowEdit || AllowEditByEconomy;
        #endregion
        /// <summary>
        /// Обновить все свойства "доступность полей для редактирования"
        /// Данные берутся из EditObjectData.ReadOnlyFields
        /// </summary>
        public void UpdateAllProperties()
        {
            // Template flags apply only to positions created from a template and for users without
            // the AllowEditPlanCreatedFromTemplate right; otherwise they are reset. They are
            // filled only here, so this must run again after TemplateId or
            // EditObjectData.ReadOnlyFields change.
            if (!PermissionSet.LocalPermissions["Planning", "AllowEditPlanCreatedFromTemplate"] && EditObjectData?.PlanPos?.TemplateId != null)
                _readFieldByTemplate.Fill(EditObjectData?.ReadOnlyFields);
            else _readFieldByTemplate.Reset();

        }
        /// <summary>
        /// Добавить данные для проверки режимов доступа к полям
        /// </summary>
        public void AddObjectDataAndInfo(PlanPos2020Data data, PlanPos2020Dictionaries dictionaries)
        {
            // An absent parameter value is replaced with an empty string before Init parses it.
            _dataNotFromEis = PlanReadOnlyFields.Init(Parameters.Instance.GetValue("PlanDataNotFromEis")??string.Empty);
            EditObjectData = data;
            InfoData = dictionaries;
            // Runs last because it reads the EditObjectData assigned just above.
            UpdateAllProperties();
        }
    }
}
