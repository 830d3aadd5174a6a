/*
 * A DevExpress window that edits a purchase's parameters. Most of its bindable properties are
 * computed on each read from the `_data` DataSet, the `_competitionRow` row, local permissions and
 * `Parameters.Instance`, so the values follow whatever those sources hold now. Server traffic goes
 * through private worker routines that take their arguments by position from
 * `GlobalOperatorInfo.InputedValues` and put any result into `GlobalOperatorInfo.ReturnedValue` at
 * `ReturnedValue_curId`, so callers must fill the inputs in that exact order. Loading starts once,
 * from `OnContentRendered` into `mwindow_Loaded`. Saving sends the main data first and then the
 * selected uniform lists and the changed payment calendar rows for `_competition`.
 */
namespace Velvotra.Common.WPF.Competition
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Forms;
    using Velvotra.Common.Competition;
    using Velvotra.Common.WPF.Tools;
    using Velvotra.Messages;
    using Velvotra.Messages.Entities;
    using Velvotra.Messages.Lots;
    using Velvotra.Messages.MeasureUnits;
    using Velvotra.Security;

    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.LayoutControl;
    using System.Data.SqlClient;

    /// <summary>
    /// Логика взаимодействия для Wnd_CompetitionParametersEdit.xaml
    /// </summary>
    public partial class Wnd_CompetitionParametersEdit : DevExpress.Xpf.Core.DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Guard that lets `OnContentRendered` start loading only on the first render; it is false
        /// until then and true afterwards.
        /// </summary>
        private bool _onContentRenderedIgnore;

        private bool _anticycleMwindowSizeChanged;

        #region threads
        /// <summary>
        /// Null name, apart from the named thread constants below.
        /// </summary>
        private const string ThreadName_Unknown = null;
        /// <summary>
        /// имя потока, выполнящего запрос получения данных
        /// </summary>
        private const string ThreadName_GetCompetitionInfo = "Обновление данных";

        /// <summary>
        /// имя потока, выполнящего запрос генерации кода
        /// </summary>
        private const string ThreadName_GenerateCompetitionCode = "Получение данных";

        /// <summary>
        /// имя потока, выполняющего запрос сохранения даннных
        /// </summary>
        private const string ThreadName_UpdateCompetitionInfo = "Отправка данных";

        /// <summary>
        /// Получение лотов
        /// </summary>
        private const string ThreadName_GetLotsData = "Получение данных лотов";

        /// <summary>
        /// Сохранение лотов
        /// </summary>
        private const string ThreadName_SaveLotsData = "Сохранение лотов";

        /// <summary>
        /// Поток получения данных о обеспечениях
        /// </summary>
        private const string ThreadName_GetProvisionData = "Сбор информации по обеспечениям";

        /// <summary>
        /// Name for the worker that reads the minimum and maximum provision percentages through
        /// `GetMinMaxPercentValueByComp`.
        /// </summary>
        private const string ThreadName_GetMinMaxPercentValueByComp =
            "Обработка данных обеспечения";

        /// <summary>
        /// Получение карточки лота
        /// </summary>
        private const string ThreadName_GetLotCard = "Получение карточки лота";

        #endregion

        private readonly MyBackgroundWorker _backgroundWorker = new MyBackgroundWorker();
        private string LoadAll_Thread_ErrorsList = "";
        private int _loadAllCur;
        private int _loadAllMax;
        private bool LoadAll_Thread_WasCrashed;
        public bool ForceAllowEdit = false;

        /// <summary>
        /// показывает/прячет доп. колонки грида лотов
        /// </summary>
        private bool _additionalLotColumnsIsHide = true;

        /// <summary>
        /// показывает/прячет основную панель параметров
        /// </summary>
        private bool _mainPropertyPanelIsHide;

        public UC_MaskEditor uC_MaskEditor = new UC_MaskEditor();

        public DataSet tempdata;

        /// <summary>
        /// список едениц измерения
        /// </summary>
        private List<MeasureUnit> _measureUnits = new List<MeasureUnit>();

        /// <summary>
        /// Static, so every window instance shares the same array and the last assignment wins.
        /// </summary>
        private static Preference[] _PreferenceList;
        /// <summary>
        /// Static like `_PreferenceList`, shared by all instances of this window.
        /// </summary>
        private static Preference[] _ConstraintList;

        /// <summary>
        /// Максимально допустимая ширина полей
        /// </summary>
        private int _BoxesWidth = 200;

        /// <summary>
        /// Максимвально допустимая ширина колонок
        /// </summary>
        private int _ColumnsWidth = 800;

        /// <summary>
        /// Текущий год
        /// </summary>
        private int _tradeYear = DateTime.Now.Year;

        /// <summary>
        /// Id закупки
        /// </summary>
        private int _competition;
        /// <summary>
        /// Competition type code tested by `IsTradePlatformMainFZ` and `IsTradePlatformZMO`, which
        /// decide how the trade platform list is filtered.
        /// </summary>
        private int _competitionType;
        private int _compType;
        /// <summary>
        /// Backing field for `IsParantZMO`; `IsIrkutskZMO` and `IsKemerovoZMO` read it directly.
        /// </summary>
        private bool _isParantZMO;

        private readonly Dictionary<int, List<MyItems>> _cardTypeMapping = new Dictionary<int, List<MyItems>>();
        #region Для работы с данными по обеспечению.

        /// <summary>
        /// Для сохранения активного поля объеделенной колонки
        /// когда переключаешься с кнопки на кнопку
        /// </summary>
        private DevExpress.Xpf.Grid.TreeListColumn lastLoadedGridColumn1;
        private DevExpress.Xpf.Grid.TreeListColumn lastLoadedGridColumn2;
        #endregion

        private LotsData _Lots_data;

        /// <summary>
        /// WinForms BindingSource held by this WPF window for the lots list.
        /// </summary>
        private System.Windows.Forms.BindingSource Lots_lotsSource = new System.Windows.Forms.BindingSource();

        /// <summary>
        /// Readonly fixes only the view reference; the table behind it and its filter can still
        /// change.
        /// </summary>
        private readonly DataView dvProvision = new DataView();
        private readonly List<CustomerAccount> CustAccontList_Offer = new List<CustomerAccount>();
        private readonly List<CustomerAccount> CustAccontList_Contract = new List<CustomerAccount>();
        private readonly List<CustomerAccount> CustAccontList_Warranty = new List<CustomerAccount>();

        /// <summary>
        /// A clone of the current culture's number format. The clone is writable, and settings made
        /// on it leave the thread culture untouched.
        /// </summary>
        private readonly NumberFormatInfo LotCard_currencyFormatProvider = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();

        /// <summary>
        /// Объект, представляющий позицию главного окна в режиме позиции закупки
        /// </summary>
        private System.Nullable<int> _authorizedAgency;

        /// <summary>
        /// Выбран ли вид закупки - Закупка у СМП
        /// </summary>
        private bool _visibilityCompSmallPurchasePosEdit;

        /// <summary>
        /// Static and public, so the enum value lists are shared by all windows and visible to
        /// other classes.
        /// </summary>
        public static Dictionary<string, string[]> AttribComboCellTemplateEnums;

        #region WorkingLotsData

        /// <summary>
        /// Для хранения хэшей позиций
        /// </summary>
        public Dictionary<int, DataSet> LotCard_DataSetHashes = new Dictionary<int, DataSet>();

        /// <summary>
        /// Критерии лота, сотуденки.
        /// Хранится ключ лота
        /// </summary>
        public Dictionary<int, LotCriteria[]> LotCriteria_Hashes = new Dictionary<int, LotCriteria[]>();

        /// <summary>
        /// Для хранения критериев по умолчанию при загрузке грида с критериями оценки
        /// Необходимо при изменении критериев лота
        /// </summary>
        public Dictionary<int, LotCriteria[]> DefaultLotCriteria_Hashes = new Dictionary<int, LotCriteria[]>();
        #endregion

        #region Выбранные шаблоны валидации

        public List<UniformEntity_CatalogKOKS> uniformEntity_CatalogKOKSList;
        public List<Uniform_CustomerRequirement> uniform_CustomerRequirementsList;
        public List<Uniform_RestrictionSection> Uniform_RestrictionSectionsList;
        public List<Uniform_Preference> uniform_PreferenceList;
        public List<Uniform_Head> uniform_HeadList;

        #endregion
        #region Для работы с датой/временим окончания закупки

        private DataSet dsProvision;

        /// <summary>
        /// Price display format chosen from the first lot only. A drug purchase gets "c11"
        /// (currency with 11 decimals); any other purchase gets "c" (currency with the culture's
        /// default decimals). The lots list must hold at least one lot, because First throws on an
        /// empty sequence.
        /// </summary>
        public string PriceMask
        {
            get
            {
                if (!Lots_data.Lots.First().DrugPurchase)
                {
                    return "c";
                }
                else
                {
                    return "c11";
                }
            }
        }
        /// <summary>
        /// Volume display format, also taken from the first lot only: "n11" (11 decimals) for drug
        /// purchases and "n6" (6 decimals) otherwise. An empty lots list throws here as well.
        /// </summary>
        public string VolumeMask
        {
            get
            {
                if (!Lots_data.Lots.First().DrugPurchase)
                {
                    return "n6";
                }
                else
                {
                    return "n11";
                }
            }
        }

        /// <summary>
        /// Write-only; the assigned value is passed to `GlobalOperatorInfo.Owner` together with
        /// this window.
        /// </summary>
        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        /// <summary>
        /// Returns a view of TradePlatforms, or null when `_data` is null, because `?.` skips the
        /// whole chain. ZMO types show rows with ZMO = 1, main-FZ types show rows with MainFZ = 1,
        /// and any other type gets an empty filter that shows every row. For example, type 307
        /// gives "ZMO = 1".
        /// </summary>
        public DataView TradePlatforms => _data?.Tables["TradePlatforms"].AsDataView().With(x => x.RowFilter = IsTradePlatformZMO ? "ZMO = 1" : IsTradePlatformMainFZ ? "MainFZ = 1" : string.Empty);

        /// <summary>
        /// Competition type codes for which the platform list is cut to MainFZ rows. None of these
        /// codes is in the ZMO set, so at most one filter can apply.
        /// </summary>
        public bool IsTradePlatformMainFZ => _competitionType == 13 || _competitionType == 300 || _competitionType == 317 || _competitionType == 318 || _competitionType == 319
            || _competitionType == 320 || _competitionType == 321 || _competitionType == 322;
        public bool IsTradePlatformZMO => _competitionType == 114 || _competitionType == 307 || _competitionType == 124;

        /// <summary>
        /// The setter raises PropertyChanged so bindings on IsParantZMO refresh.
        /// </summary>
        public bool IsParantZMO
        {
            get { return _isParantZMO; }
            set
            {
                _isParantZMO = value;
                OnPropertyChanged("IsParantZMO");
            }
        }

        /// <summary>
        /// True only when the ZMO flag is set and `SystemUUID.IsIrkutsk` holds; it is recomputed on
        /// each read.
        /// </summary>
        public bool IsIrkutskZMO
        {
            get
            {
                if (_isParantZMO && SystemUUID.IsIrkutsk)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same rule as `IsIrkutskZMO`, but checks `SystemUUID.IsKemerovo`.
        /// </summary>
        public bool IsKemerovoZMO
        {
            get
            {
                if (_isParantZMO && SystemUUID.IsKemerovo)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True exactly when `TradePlatforms` applies a ZMO or MainFZ filter.
        /// </summary>
        private bool TradePlatformCompTypeMatch => IsTradePlatformZMO || IsTradePlatformMainFZ;

        public Visibility specialOrganizationPanelVisibility => PermissionSet.LocalPermissions["Competition", "AllowSetSpecialOrganization"] ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// True only when `Type` is non-null and above zero and the CompetitionTypes row with that
        /// Id has IsElectronic true. For example, Type 5 with CompetitionTypes row 5 marked
        /// electronic gives true. A null or zero Type gives false, and so does a missing row,
        /// because `?.` yields null and null == true is false.
        /// </summary>
        public bool TradePlatformNameVisibility => _competitionRow?.IsNull("Type") == false && (int)_competitionRow["Type"] > 0 && _data?.Tables["CompetitionTypes"]?.Rows.Cast<DataRow>().FirstOrDefault(x => (int)x["Id"] == (int)_competitionRow["Type"])?.Field<bool>("IsElectronic") == true;

        public bool NationalProjectVisibility => Parameters.Instance["UseNationalProjectInCompetition"];

        /// <summary>
        /// Shown only for competition type 325; a null Type or a null `_competitionRow` collapses
        /// the panel.
        /// </summary>
        public Visibility ResearchWorksVisibility => _competitionRow?.IsNull("Type") == false && (int)_competitionRow["Type"] == 325
            ? Visibility.Visible
            : Visibility.Collapsed;

        /// <summary>
        /// Null when the row is missing, lacks the FirstPublicDate column or holds DBNull there.
        /// Otherwise the value is unboxed as a DateTime.
        /// </summary>
        public System.Nullable<DateTime> FirstPublicDate => _competitionRow?.Table.Columns.Contains("FirstPublicDate") == true && _competitionRow.IsNull("FirstPublicDate") == false
            ? (System.Nullable<DateTime>)_competitionRow["FirstPublicDate"]
            : null;

        public bool TradePlatformComboBoxEnable
        {
            get
            {
                // All three conditions must hold. With `_data` null, the lifted comparison null >
                // 0 is false. When `_data` is set it must contain a TradePlatforms table, because
                // indexing a missing table by name returns null and `.Rows` would then throw.
                return AllowEditForm
                    && PermissionSet.LocalPermissions["Competition", "AllowEditTradePlatform"]
                    && (_data?.Tables["TradePlatforms"].Rows.Count > 0);
            }
        }

        public bool AllowCreateTicket
        {
            get
            {
                // Requires both the UseHelpDesk parameter and the ZMO flag.
                return Parameters.Instance["UseHelpDesk"] && IsParantZMO;
            }
        }

        public int CentralizedMunicipalTypeId
        {
            get
            {
                // A blank or whitespace parameter gives 0, and otherwise the text is converted, so
                // "7" gives 7. Text that is not a number makes Convert.ToInt32 throw a
                // FormatException. The parameter is read twice.
                if (string.IsNullOrWhiteSpace(Parameters.Instance.GetValue("CentralizedMunicipalTypeId")))
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(Parameters.Instance.GetValue("CentralizedMunicipalTypeId"));
                }
            }
        }

        public bool UseRussianPurchaseRequired => Parameters.Instance["UseRussianPurchaseRequired"];

        public bool KOKSEnabled
        {
            get
            {
                // False when no placing way is selected.
                return Selected_PlacingWay?.ConstructionWorks ?? false;
            }
        }

        public List<PaymentCustomer> PaymentCustomers
        {
            get
            {
                // Builds a new list from CompetitionCustomers on every read. Edits to the returned
                // objects never reach the table, and `IsCanNextPaymentCustomer` rebuilds the list
                // each time it is evaluated.
                List<PaymentCustomer> paymentCustomers = new List<PaymentCustomer>();
                // Missing `_data` or a missing table gives an empty list rather than an exception.
                if (_data != null && _data.Tables.Contains("CompetitionCustomers"))
                    foreach (DataRow dr in _data.Tables["CompetitionCustomers"].Rows)
                    {
                        // Cust_Id is required; a DBNull there makes Convert.ToInt32 throw.
                        PaymentCustomer paymentCustomer = new PaymentCustomer()
                        {
                            Id = Convert.ToInt32(dr["Cust_Id"])
                        };
                        // Optional columns fall back to defaults when the column is absent or the
                        // value is DBNull. For example, a row without an OKTMO column gets "" and
                        // a null Municipal_Type gets null.
                        paymentCustomer.CustName = _data.Tables["CompetitionCustomers"].Columns.Contains("Cust_Name") && !dr.IsNull("Cust_Name") ? dr["Cust_Name"].ToString() : string.Empty;
                        paymentCustomer.CanSendPlanKbk = _data.Tables["CompetitionCustomers"].Columns.Contains("CanSendPlanKbk") && !dr.IsNull("CanSendPlanKbk") ? Convert.ToBoolean(dr["CanSendPlanKbk"]) : false;
                        paymentCustomer.OKTMO = _data.Tables["CompetitionCustomers"].Columns.Contains("OKTMO") && !dr.IsNull("OKTMO") ? dr["OKTMO"].ToString() : string.Empty;
                        paymentCustomer.MunicipalType = _data.Tables["CompetitionCustomers"].Columns.Contains("Municipal_Type") && !dr.IsNull("Municipal_Type") ? Convert.ToInt32(dr["Municipal_Type"]) : (int?)null;

                        paymentCustomers.Add(paymentCustomer);
                    }
                return paymentCustomers;
            }
        }

        public List<MyItems> Customers
        {
            get
            {
                List<MyItems> customers = new List<MyItems>();
                // Like `PaymentCustomers`, this is rebuilt on each read and is empty when the
                // table is missing.
                if (_data != null && _data.Tables.Contains("CompetitionCustomers"))
                    foreach (DataRow dr in _data.Tables["CompetitionCustomers"].Rows)
                    {
                        // Cust_Name is read without a column check, so the table must have that
                        // column; CanSendPlanKbk and OKTMO below are checked first.
                        MyItems myItems = new MyItems(Convert.ToInt32(dr["Cust_Id"]), dr["Cust_Name"].ToString());
                        myItems.BoolValue = _data.Tables["CompetitionCustomers"].Columns.Contains("CanSendPlanKbk") && !dr.IsNull("CanSendPlanKbk") ? Convert.ToBoolean(dr["CanSendPlanKbk"]) : false;
                        myItems.Name = _data.Tables["CompetitionCustomers"].Columns.Contains("OKTMO") && !dr.IsNull("OKTMO") ? dr["OKTMO"].ToString() : string.Empty;

                        customers.Add(myItems);
                    }
                return customers;
            }
        }

        public List<MyItems> DaysType
        {
            get
            {
                // Every DaysType row must carry DaysType_Id and Name; the list is empty when the
                // table is missing.
                List<MyItems> DaysTypes = new List<MyItems>();
                if (_data != null && _data.Tables.Contains("DaysType"))
                    foreach (DataRow dr in _data.Tables["DaysType"].Rows)
                    {
                        MyItems myItems = new MyItems(Convert.ToInt32(dr["DaysType_Id"]), dr["Name"].ToString());
                        DaysTypes.Add(myItems);
                    }
                return DaysTypes;
            }
        }

        public List<Velvotra.Messages.Entities.CustomerBudget> CustomerBudgets
        {
            get
            {
                // Each CustomerBudget row is passed whole to the entity constructor, which reads
                // the fields it needs.
                List<Velvotra.Messages.Entities.CustomerBudget> CustomerBudgetList = new List<Velvotra.Messages.Entities.CustomerBudget>();
                if (_data != null && _data.Tables.Contains("CustomerBudget"))
                    foreach (DataRow dr in _data.Tables["CustomerBudget"].Rows)
                    {
                        Velvotra.Messages.Entities.CustomerBudget CustomerBudget = new Velvotra.Messages.Entities.CustomerBudget(dr);
                        CustomerBudgetList.Add(CustomerBudget);
                    }
                return CustomerBudgetList;
            }
        }

        /// <summary>
        /// Unlike the computed lists, this one is stored. On save, only entries with IsChanged set
        /// are sent to `SetCompetitionExecution`.
        /// </summary>
        public List<Velvotra.Messages.Entities.PaymentCalendar> PaymentCalendar { get; set; } = new List<Velvotra.Messages.Entities.PaymentCalendar>();

        private List<Velvotra.Messages.Entities.TypeBudget> _typeBudgets = new List<Velvotra.Messages.Entities.TypeBudget>();

        public List<Velvotra.Messages.Entities.TypeBudget> TypeBudgetList
        {
            get
            {
                // A new list from the TypeBudget table on each read; empty when `_data` or the
                // table is missing.
                List<Velvotra.Messages.Entities.TypeBudget> TypeList = new List<Velvotra.Messages.Entities.TypeBudget>();
                if (_data != null && _data.Tables.Contains("TypeBudget"))
                    foreach (DataRow dr in _data.Tables["TypeBudget"].Rows)
                    {
                        Velvotra.Messages.Entities.TypeBudget TypeBudget = new Velvotra.Messages.Entities.TypeBudget(dr);
                        TypeList.Add(TypeBudget);
                    }
                return TypeList;
            }
        }

        /// <summary>
        /// True while a later customer exists. With 3 customers, index 1 gives 1 &lt; 2 (true) and
        /// index 2 gives 2 &lt; 2 (false). With no customers and no selection, -1 &lt; -1 is false.
        /// </summary>
        public bool IsCanNextPaymentCustomer => cbPaymentCustomer.SelectedIndex < PaymentCustomers.Count - 1;

        #endregion

        /// <summary>
        /// Stores the purchase id and authorized agency for the later load and save calls. On the
        /// Altai Krai 223 system it also retitles the contract guarantee column.
        /// </summary>
        public Wnd_CompetitionParametersEdit(int competition, System.Nullable<int> authorizedAgency)
        {
            this.InitializeComponent();
            _competition = competition;
            _authorizedAgency = authorizedAgency;
            if (SystemUUID.IsAltaiKrai223)
                this.ContractGuaranteeColumn.Header = "Обеспечение&#13;контракта";
        }
        public Wnd_CompetitionParametersEdit()
        {
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // On the first call the flag is false, so the assignment inside `!( ... = true)` sets
            // it and the test is false, and loading proceeds. On later renders the flag is already
            // true and the method returns at once.
            if (_onContentRenderedIgnore || !(_onContentRenderedIgnore = true))
                return;
            mwindow_Loaded(this, null);
        }

        #region Process Functions

        /// <summary>
        /// Worker routine. Input 0 is the lot contract id, and the returned criteria collection is
        /// stored as an array in the current result slot.
        /// </summary>
        private void ServerProxyCommon_Instance_GetLotCriteriaForEdit()
        {
            Int32 LotContractId = (Int32)GlobalOperatorInfo.InputedValues[0];
            LotCriteriaWithComment src = ServerProxyCommon.Instance.GetLotCriteriaForEdit(LotContractId, 1);
            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId] = src.Collection.ToArray();
        }

        /// <summary>
        /// Input 0 is the lot id; the default criteria set goes to the current result slot.
        /// </summary>
        private void ServerProxyCommon_Instance_GetDefaultLotCriteriaSet()
        {
            Int32 LotID = (Int32)GlobalOperatorInfo.InputedValues[0];
            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId]
                = ServerProxyCommon.Instance.GetDefaultLotCriteriaSet(LotID, 1);
        }

        /// <summary>
        /// Input 0 must be an Int32 id and input 1 a nullable agency id. A different boxed type
        /// makes the cast throw.
        /// </summary>
        private void ServerProxyCommon_Instance_GetCompetitionInfo()
        {
            Int32 id = (Int32)GlobalOperatorInfo.InputedValues[0];
            System.Nullable<Int32> AuthorizedAgencyId = (System.Nullable<Int32>)GlobalOperatorInfo.InputedValues[1];

            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId]
                = ServerProxyCommon.Instance.GetCompetitionInfo(id, AuthorizedAgencyId);
        }

        /// <summary>
        /// Inputs are the id, the agency and the edited DataSet, in that order; the server's reply
        /// goes to the current result slot.
        /// </summary>
        private void ServerProxyCommon_Instance_UpdateCompetitionInfo()
        {
            Int32 id = (Int32)GlobalOperatorInfo.InputedValues[0];
            System.Nullable<Int32> AuthorizedAgencyId = (System.Nullable<int>)GlobalOperatorInfo.InputedValues[1];
            DataSet data = (DataSet)GlobalOperatorInfo.InputedValues[2];
            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId]
                = ServerProxyCommon.Instance.UpdateCompetitionInfo(id, AuthorizedAgencyId, data);
        }

        /// <summary>
        /// Inputs 2 to 5 are read with `as`, so an entry of the wrong type reaches the server as
        /// null instead of throwing. After the main save, the uniform selection lists are written
        /// for the `_competition` field, not for input 0. All five lists must be non-null, because
        /// ToArray is called on each. This routine stores no result.
        /// </summary>
        private void ServerProxyCommon_Instance_SetCompetitionInfo()
        {
            Int32 CompetitionId = (Int32)GlobalOperatorInfo.InputedValues[0];
            Int32? AuthorizedAgencyId = (Int32?)GlobalOperatorInfo.InputedValues[1];

            DataSet data = GlobalOperatorInfo.InputedValues[2] as DataSet;
            LotsData lotsData = GlobalOperatorInfo.InputedValues[3] as LotsData;

            DataSet verificationData = GlobalOperatorInfo.InputedValues[4] as DataSet;
            DataSet risks = GlobalOperatorInfo.InputedValues[5] as DataSet;

            ServerProxyCommon.Instance.SetCompetitionInfo(CompetitionId, AuthorizedAgencyId, data, lotsData, verificationData, risks);

            ServerProxyCommon.Instance.SetUniform_Head(Uniform_Head.TypeEnum.Competition, _competition, uniform_HeadList.ToArray());
            ServerProxyCommon.Instance.SetUniformEntity_CatalogKOKS(UniformEntity_CatalogKOKS.TypeEnum.Competition, _competition, uniformEntity_CatalogKOKSList.ToArray());
            ServerProxyCommon.Instance.SetUniform_CustomerRequirement(Uniform_CustomerRequirement.TypeEnum.Competition, _competition, uniform_CustomerRequirementsList.ToArray());
            ServerProxyCommon.Instance.SetUniform_RestrictionSection(Uniform_RestrictionSection.TypeEnum.Competition, _competition, Uniform_RestrictionSectionsList.ToArray());
            ServerProxyCommon.Instance.SetUniform_Preference(Uniform_Preference.TypeEnum.Competition, _competition, uniform_PreferenceList.ToArray());
            // Only calendar entries flagged as changed are sent.
            ServerProxyCommon.Instance.SetCompetitionExecution(_competition, PaymentCalendar.Where(p=>p.IsChanged).ToArray());
        }

        /// <summary>
        /// Input 0 is the purchase id; the generated code is returned through the current result
        /// slot.
        /// </summary>
        private void ServerProxyCommon_Instance_GenerateCompetitionCode()
        {
            Int32 Competition = (Int32)GlobalOperatorInfo.InputedValues[0];
            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId]
                = ServerProxyCommon.Instance.GenerateCompetitionCode(Competition);
        }

        private void ServerProxyCommon_Instance_GetLotsData()
        {
            Int32 Competition = (Int32)GlobalOperatorInfo.InputedValues[0];
            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId]
                = ServerProxyCommon.Instance.GetLotsData(Competition);
        }

        /// <summary>
        /// Sends the whole LotsData from input 0 and stores the server reply.
        /// </summary>
        private void ServerProxyCommon_Instance_SaveLotsData()
        {
            LotsData LotsData = (LotsData)GlobalOperatorInfo.InputedValues[0];
            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId]
                = ServerProxyCommon.Instance.SaveLotsData(LotsData);
        }

        /// <summary>
        /// Input 1 names the table the server should read the percentage range from.
        /// </summary>
        private void ServerProxyCommon_Instance_GetMinMaxPercentValueByComp()
        {
            var competitionId = (Int32)GlobalOperatorInfo.InputedValues[0];
            var tableName = (string)GlobalOperatorInfo.InputedValues[1];
            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId]
                = ServerProxyCommon.Instance.GetMinMaxPercentValueByComp(competitionId, tableName);
        }

        /// <summary>
        /// Like the per-competition variant, but also limited to the order ids in input 2; a value
        /// that is not an int[] arrives as null.
        /// </summary>
        private void ServerProxyCommon_Instance_GetMinMaxPercentValueByOrder()
        {
            var competitionId = (Int32)GlobalOperatorInfo.InputedValues[0];
            var tableName = (string)GlobalOperatorInfo.InputedValues[1];
            var orderIds = GlobalOperatorInfo.InputedValues[2] as int[];
            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId]
                = ServerProxyCommon.Instance.GetMinMaxPercentValueByOrder(competitionId, tableName, orderIds);
        }

        /// <summary>
        /// Input 0 is the lot id; the lot card goes to the current result slot.
        /// </summary>
        private void ServerProxyCommon_Instance_GetLotCard()
        {
            Int32 LotID = (Int32)GlobalOperatorInfo.InputedValues[0];
            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId]
                = ServerProxyCommon.Instance.GetLotCard(LotID);
        }

        /// <summary>
        /// Saves the card in input 1 under the id in input 0 and returns nothing.
        /// </summary>
        private void ServerProxyCommon_Instance_SaveLotCard()
        {
            Int32 LotCardId = (Int32)GlobalOperatorInfo.InputedValues[0];
            DataSet Data = (DataSet)GlobalOperatorInfo.InputedValues[1];
            ServerProxyCommon.Instance.SaveLotCard(LotCardId, Data);
        }

        /// <summary>
        /// Saves and then reloads the provision data, so the caller receives the server's state
        /// after the save. The agency comes from the `_authorizedAgency` field rather than from the
        /// inputs.
        /// </summary>
        private void ServerProxyCommon_Instance_SaveProvisionData()
        {
            DataSet ProvisionData = (DataSet)GlobalOperatorInfo.InputedValues[0];
            int competitionId = (int)GlobalOperatorInfo.InputedValues[1];

            ServerProxyCommon.Instance.SaveProvisionData(ProvisionData, competitionId, _authorizedAgency);

            GlobalOperatorInfo.ReturnedValue[GlobalOperatorInfo.ReturnedValue_curId]
                = ServerProxyCommon.Instance.GetProvisionData(competitionId, _authorizedAgency);
        }
        #endregion
    }
}
