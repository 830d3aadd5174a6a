// Core half of Wnd_CoopCompTemplateEdit: constructors, loading and the state the pieces use.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CoopCompTemplate;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate
{
    public partial class Wnd_CoopCompTemplateEdit
    {
        private readonly MyBackgroundWorker _backroundWorker = new MyBackgroundWorker();
        private readonly bool? _isCooperativeCompetiton;
        private object _ownerAny;
        private CoopCompTemplatePositionHolder _positionHolder;
        private string _templateTypeName = "CoopCompTemplate";
        private bool _dataLoaded;
        private bool _directoriesLoaded;
        private bool _isDataLoaded;
        private string _waitMessage;
        private TradeType[] _tradeTypes;
        private bool _isOKPDForRuPreference;
        private bool _isSelectedNationalProject;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Новый шаблон</summary>
        public Wnd_CoopCompTemplateEdit(bool isCooperativeCompetiton)
            : this(-1, isCooperativeCompetiton)
        {
        }

        /// <summary>Шаблон по Id</summary>
        public Wnd_CoopCompTemplateEdit(int id)
            : this(id, null)
        {
        }

        private Wnd_CoopCompTemplateEdit(int id, bool? isCooperativeCompetiton)
        {
            _isCooperativeCompetiton = isCooperativeCompetiton;
            InitializeComponent();
            DataContext = this;
            _backroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    _tradeTypes = ServerProxyCommon.Instance.GetTradeTypes();
                    args.Result = ServerProxyCommon.Instance.GetCoopCompTemplateDirectories(id);
                },
                (o, args) =>
                {
                    Directories = args.Result as CoopCompTemplateDirectories;
                    _directoriesLoaded = Directories != null;
                    DataAndDirectoriesChanged();
                });
            LoadMainData(id);
        }

        /// <summary>Загрузка шаблона; окно строится, когда загружены и шаблон, и справочники</summary>
        private void LoadMainData(int? id)
        {
            IsDataLoaded = false;
            _dataLoaded = false;
            _backroundWorker.UseBackgroundWorker(
                (o, args) => { args.Result = ServerProxyCommon.Instance.GetCoopCompTemplateData(id ?? -1, null, _isCooperativeCompetiton); },
                (o, args) =>
                {
                    Data = args.Result as CoopCompTemplateData;
                    _dataLoaded = Data != null;
                    IsDataLoaded = true;
                    DataAndDirectoriesChanged();
                });
        }

        public CoopCompTemplateData Data { get; private set; }

        public CoopCompTemplateDirectories Directories { get; private set; }

        /// <summary>Окно или элемент, открывший карточку (реестр шаблонов - для перехода по ссылке импорта)</summary>
        public object OwnerAny
        {
            get { return _ownerAny; }
            set { _ownerAny = value; GlobalOperatorInfo.Owner(this, value); }
        }

        /// <summary>Шаблон сохранён: реестр после закрытия нужно обновить</summary>
        public bool UpdateAfterClose { get; private set; }

        public bool IsDataLoaded
        {
            get { return _isDataLoaded; }
            set { _isDataLoaded = value; OnPropertyChanged("IsDataLoaded"); }
        }

        public string WaitMessage
        {
            get { return _waitMessage; }
            set { _waitMessage = value; OnPropertyChanged("WaitMessage"); }
        }

        public bool IsNew => Data == null || Data.Id < 0;

        public bool IsReadOnly { get; set; }

        public string TemplateName => Data?.ReestrNumber + " " + Data?.Name;

        public bool AllowEdit => !IsReadOnly && Data != null && PermissionSet.LocalPermissions[_templateTypeName, IsNew ? "Add" : "Edit"];
        public bool AllowEditCustomers => AllowEdit;
        public bool AllowChangeGrbs => AllowEdit;
        public bool AllowEditIsCooperativeCompetiton => AllowEdit && IsNew;
        public bool AllowEditPaymentCalendar => AllowEdit;
        public bool AllowEditDeliveryCalendar => AllowEdit;

        public bool UseSubstantiation => Parameters.Instance["UseSubstantiation"];
        public bool UseContractFeatures => Parameters.Instance["UseContractFeatures"];
        public bool UseNotRegularly => Parameters.Instance["UseNotRegularly"];
        public bool UsePaymentStages => Parameters.Instance["UsePaymentStages"];
        public bool UseDeliveryStages => Parameters.Instance["UseDeliveryStages"];
        public bool StructuredExecution => Parameters.Instance["StructuredExecution"];
        public bool PaymentStageAsText => Parameters.Instance["PaymentStageAsText"];
        public bool DeliveryStageAsText => Parameters.Instance["DeliveryStageAsText"];
        public bool UsePlacingWay => Parameters.Instance["UsePlacingWay"];
        public bool UseOtherTypesPlanPeriodList => !string.IsNullOrEmpty(Parameters.Instance.GetValue("OtherTypesPlanPeriodList"));
        public List<string> OtherTypesPlanPeriodList { get; set; }
        public List<string> UsedDateList => Parameters.Instance.GetValue("UsedDateList").ToLower().Split(';').ToList();

        /// <summary>Есть позиция с ОКПД2 из перечня (ForRuPreference2List): закладка преимуществ обновляется</summary>
        public bool IsOKPDForRuPreference
        {
            get { return _isOKPDForRuPreference; }
            set { _isOKPDForRuPreference = value; Refresh_IsOKPDForRu126nAndNationalProject_UniformPreference(); }
        }

        public bool IsOKPDForRu126nAndNationalProject => IsOKPDForRuPreference && IsSelectedNationalProject;

        /// <summary>Выбран национальный проект: закладка преимуществ обновляется</summary>
        public bool IsSelectedNationalProject
        {
            get { return _isSelectedNationalProject; }
            set { _isSelectedNationalProject = value; Refresh_IsOKPDForRu126nAndNationalProject_UniformPreference(); }
        }

        public Competition_TypeTable[] Competition_Types => Catalogs.Competition_Types;

        /// <summary>Торговая площадка - для электронного вида торгов</summary>
        public bool VisibilityTradePlatform => Data?.CompType != null && _tradeTypes?.Any(t => t.Id == Data.CompType && t.IsElectronic) == true;
        public Visibility VisibilityIsCooperativeCompetiton => Parameters.Instance["UseCooperativeCompetiton"] ? Visibility.Visible : Visibility.Collapsed;
        public Visibility VisibilityCoopCompTemplateCriteria => Parameters.Instance["UseCoopCompTemplateCriteria"] ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>Ссылка на часть 19 статьи 48 - для вида торгов 325</summary>
        public Visibility VisibilityCompetitionCh19St48 => Data?.CompType == 325 ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>Отметку можно менять при способе размещения, отличном от OKB20</summary>
        public bool IsEnabledCompetitionCh19St48 => Data?.CompType == 325 && Data.PlacingWayId != null && Data.PlacingWayId != 0
            && Catalogs.PlacingWays.FirstOrDefault(x => x.Id == Data.PlacingWayId)?.Code != "OKB20";
        public Visibility VisibilityDosageUserName => Data?.DrugPurchase == true ? Visibility.Visible : Visibility.Collapsed;
    }
}
