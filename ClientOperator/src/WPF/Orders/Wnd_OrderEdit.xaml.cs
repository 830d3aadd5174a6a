/*
 * Edits one order in a window. The window builds a working OrderDS from the parent dataset and
 * from server data, then exposes bound properties and keeps dependent fields in line when the
 * competition type or placing way changes. SetData does the loading. It runs on Loaded for new
 * orders and whenever the data provider holds a DataSet. It merges the data, creates the order row
 * for a new order and adds display columns. It then fetches qualifiers and the order's own data in
 * one batched request and builds the OrderVM that the sub-controls are initialized from.
 * _additionalDS, _orderData and IsDataLoaded are shared by all handlers, and IsDataLoaded stays
 * false while SetData rebuilds.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core.Native;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.Orders
{
    /// <summary>
    /// Interaction logic for Wnd_OrderEdit.xaml
    /// </summary>
    public partial class Wnd_OrderEdit : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// ExclusionChecks error code whose presence in a live row stands for the
        /// IgnoringSentOrders flag.
        /// </summary>
        private const int IgnoringSentOrdersErrorCode = 30;

        /// <summary>
        /// Свойство говорит игнорировать ли отправку заказов.
        /// </summary>
        public bool IgnoringSentOrders
        {
            // The flag is true when any non-deleted ExclusionChecks row has this error code.
            // ErrorCode is compared as text, so a stored 30 matches "30".
            get
            {
                if (_additionalDS != null)
                {
                    var exclusionChecksTable = _additionalDS.Tables["ExclusionChecks"];
                    // When ExclusionChecks is absent, the ?. makes the count null, and null > 0 is
                    // false, so control falls through to return false.
                    if (exclusionChecksTable?.Rows.Cast<DataRow>().Count(x => x.RowState != DataRowState.Deleted
                        && x["ErrorCode"].ToString() == IgnoringSentOrdersErrorCode.ToString()) > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
            // Setting true adds at most one marker row, and setting false marks every live marker
            // row deleted. When ExclusionChecks is absent, the dataset is left alone.
            set
            {
                if (_additionalDS?.Tables["ExclusionChecks"] != null)
                {
                    if (value)
                    {
                        // Checks for an existing live marker so that repeated true assignments do
                        // not add duplicate rows.
                        var ignoreExist = _additionalDS.Tables["ExclusionChecks"].Rows.Cast<DataRow>()
                            .Any(x => x.RowState != DataRowState.Deleted
                                      && (int) x["ErrorCode"] == IgnoringSentOrdersErrorCode);

                        if (!ignoreExist)
                        {
                            // The new row is tied to this order through Entity_Id = OrderId and
                            // enters the table as a pending insert.
                            var newOrderExclusionCheckErrorsDr = _additionalDS.Tables["ExclusionChecks"].NewRow();
                            newOrderExclusionCheckErrorsDr["Entity_Id"] = OrderId;
                            newOrderExclusionCheckErrorsDr["ErrorCode"] = IgnoringSentOrdersErrorCode;
                            _additionalDS.Tables["ExclusionChecks"].Rows.Add(newOrderExclusionCheckErrorsDr);
                        }
                    }
                    else
                    {
                        // Deleted rows are skipped by the getter, so marking them deleted is
                        // enough to turn the flag off.
                        var dt = _additionalDS.Tables["ExclusionChecks"];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            var dr = dt.Rows[i];
                            if (dr.RowState != DataRowState.Deleted
                                && (int) dr["ErrorCode"] == IgnoringSentOrdersErrorCode)
                            {
                                dr.Delete();
                            }
                        }
                    }
                }

                // Raised even when the table is missing, so bindings re-read the getter, which
                // then reports false.
                OnPropertyChanged(nameof(IgnoringSentOrders));
            }
        }

        /// <summary>
        /// Field name held for bindings. The setter raises a notification on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        public string HighLightedField
        {
            get
            {
                return _highLightedField;
            }
            set
            {
                _highLightedField = value;
                OnPropertyChanged(nameof(HighLightedField));
            }
        }

        /// <summary>
        /// Only new orders load here. For other orders SetData is reached through
        /// DataSourceProvider_OnDataChanged once the provider holds a DataSet.
        /// </summary>
        private void Wnd_OrderEdit_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isNewOrder)
            {
                SetData();
            }
        }

        /// <summary>
        /// Shared follow-up for competition type changes. The Ch19St48 and research-works fields
        /// are corrected before their visibility notifications, and the placing way is then chosen
        /// from the current competition type.
        /// </summary>
        private void CompetitionTypeOrPlacingWayChanged()
        {
            ToggleCheCh19St48();
            OnPropertyChanged(nameof(Ch19St48Visibility));

            SetResearchWorks();

            // When Competition_TypeClass is null, SelectPlacingWay receives null and leaves the
            // placing way editor as it is.
            Competition_TypeTable compType = Competition_TypeClass;
            OnPropertyChanged(nameof(OrderLotHeadTabItemVisibility));
            SelectPlacingWay(compType?.Competition_Type);
            OnPropertyChanged(nameof(TradePlatformVisibility));
            UpdateCommissionTypeTitle();
            uniform_Head_Refresh_TemplateList();
            OnPropertyChanged(nameof(CompetitionTypeIsZMO));
            OnPropertyChanged(nameof(ListOfVisibleOkpdDecrees));
        }

        /// <summary>
        /// When the research works section is collapsed, the stored flag is reset to false so a
        /// hidden value does not stay in the order row.
        /// </summary>
        private void SetResearchWorks()
        {
            if (ResearchWorksVisibility == Visibility.Collapsed)
            {
                SavedOrderData["ResearchWorks"] = false;
                OnPropertyChanged(nameof(SavedOrderData));
            }

            OnPropertyChanged(nameof(ResearchWorksVisibility));
        }

        /// <summary>
        /// Keeps CompetitionCh19St48 consistent with the UI. Collapsed forces false, visible but
        /// not editable forces true, and visible and editable leaves the user's value.
        /// </summary>
        private void ToggleCheCh19St48()
        {
            if (Ch19St48Visibility == Visibility.Collapsed)
            {
                SavedOrderData["CompetitionCh19St48"] = false;
                OnPropertyChanged(nameof(SavedOrderData));
            }
            else if(Ch19St48Visibility == Visibility.Visible && !AllowEditCh19St48)
            {
                SavedOrderData["CompetitionCh19St48"] = true;
                OnPropertyChanged(nameof(SavedOrderData));
            }
            OnPropertyChanged(nameof(AllowEditCh19St48));
        }

        /// <summary>
        /// Only a positive int EditValue is copied into the order. For null or 0, int? &gt; 0 is
        /// false and Competition_Type is kept, but the follow-up still runs.
        /// </summary>
        private void cbCompetitionType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (SavedOrderData != null)
            {
                var compType = cbCompetitionType.EditValue as int?;
                if (compType > 0)
                {
                    SavedOrderData.Competition_Type = (int)cbCompetitionType.EditValue;
                }
            }

            CompetitionTypeOrPlacingWayChanged();
        }

        /// <summary>
        /// After a placing way change, KOKSEnabled is re-read and pushed to both the payment
        /// calendar control and the order view model so they agree.
        /// </summary>
        private void cbPlacingWay_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            Refresh_PlacementFeature_IsPermitForThatPlacingWayCode();
            uniform_Head_Refresh_TemplateList();
            OnPropertyChanged(nameof(KOKSEnabled));
            uc_PaymentCalendar.KOKSEnabled = KOKSEnabled;
            ToggleCheCh19St48();

            _orderData?.SetConstructionWorks(KOKSEnabled);
        }

        /// <summary>
        /// Ignores changes while SetData is repopulating. IsDataLoaded is false from the start of
        /// SetData until the view model is built.
        /// </summary>
        private void cbDeliveryWorks_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (!IsDataLoaded)
            {
                return;
            }
            uniform_Head_Refresh_TemplateList();
        }

        /// <summary>
        /// Notifications and KOKSEnabled propagation happen before the null check, so bindings
        /// update even when no order row exists yet.
        /// </summary>
        private void SelectPlacingWay(int? competitionType)
        {
            OnPropertyChanged(nameof(PlacingWayVisibility));
            
            OnPropertyChanged(nameof(PlacingWays));
            OnPropertyChanged(nameof(KOKSEnabled));
            uc_PaymentCalendar.KOKSEnabled = KOKSEnabled;

            _orderData?.SetConstructionWorks(KOKSEnabled);
            
            if (SavedOrderData == null)
            {
                return;
            }

            if (competitionType.HasValue)
            {
                // When placing ways are not used and the grid is hidden, the editor is cleared.
                // Otherwise it takes the first actual placing way for the type, or null when none
                // matches.
                if (!Parameters.Is.UsePlacingWay && cbPlacingWayGrid.Visibility != Visibility.Visible)
                {
                    cbPlacingWay.EditValue = null;
                }
                else
                {
                    var placingWay = Velvotra.Common.Catalogs.PlacingWays.FirstOrDefault(x => x.CompetitionType == competitionType.Value && x.Actual);
                    cbPlacingWay.EditValue = placingWay?.Id;
                }
                // Copies the editor value into PlacingWay_Id, so the order row matches what the
                // editor shows, including null.
                SavedOrderData.SetField("PlacingWay_Id", cbPlacingWay.EditValue);
            }
            Refresh_PlacementFeature_IsPermitForThatPlacingWayCode();
        }

        /// <summary>
        /// Non-DataSet provider data is ignored and leaves the current dataset untouched.
        /// </summary>
        private void DataSourceProvider_OnDataChanged(object sender, EventArgs e)
        {
            if (InternalDataProvider.Data is DataSet)
            {
                SetData();
            }
        }

        /// <summary>
        /// Устанавливаем текущую информацию для заказа. После изменений необходимо выполнять эти действия.
        /// </summary>
        private void SetData()
        {
            // Each call starts from a fresh OrderDS seeded by merging the parent dataset, so edits
            // held in the previous working dataset are dropped.
            _additionalDS = new OrderDS();
            _additionalDS.Merge(_parentDS);

            // Held false during the rebuild so that handlers gated on IsDataLoaded, such as
            // cbDeliveryWorks, do nothing until the view model exists.
            IsDataLoaded = false;

            if (InternalDataProvider?.Data is DataSet)
            {
                // The listed tables are prepared before server data is merged in. The second call
                // also covers tables the parent dataset may lack.
                Utils.ClearTables(AdditionalDS, new[]
                {
                    nameof(OrderDS.Order_Pos_Prop), 
                    nameof(OrderDS.Order_Pos_Plan), 
                    nameof(OrderDS.SubstantiationSource),
                    nameof(OrderDS.Order_Pos),
                    nameof(OrderDS.Preference),
                });

                Utils.ClearOrCreateTables(AdditionalDS, new[]
                {
                    nameof(OrderDS.Competition_Type),
                    nameof(OrderDS.CustomerContactPersons),
                    nameof(OrderDS.Catalog),
                    nameof(OrderDS.Catalog_Prop),
                    nameof(OrderDS.Criteria),
                    nameof(OrderDS.Properties),
                    nameof(OrderDS.Properties_Enum),
                    nameof(OrderDS.Competition_Group),
                    nameof(OrderDS.Setting),
                    nameof(OrderDS.Order_History),
                    nameof(OrderDS.Plan_Pos),
                    nameof(OrderDS.Order_Plan),
                    nameof(OrderDS.Order_Qualifiers_Year),
                    nameof(OrderDS.Order_Lot_Criteria),
                    nameof(OrderDS.Order_Pos_Prop),
                    nameof(OrderDS.SubstantiationSource),
                    nameof(OrderDS.Order_Pos),
                    nameof(OrderDS.Order_Lot),
                    nameof(OrderDS.Order_Criteria),
                    nameof(OrderDS.Order),
                    nameof(OrderDS.Order_Status),
                    nameof(OrderDS.User),
                    nameof(OrderDS.Template),
                    nameof(OrderDS.AuthorizedAgencies),
                    nameof(OrderDS.DeliveryWorks),
                    nameof(OrderDS.ContractService),
                    nameof(OrderDS.OrderOwners),
                    nameof(OrderDS.Plan_Pos_Qualifier),
                    nameof(OrderDS.DeliveryCalendar),
                    
                });

                // A merge failure is caught and its dataset errors are printed through Utils.
                // SetData then carries on with whatever rows were merged.
                try
                {
                    //Получаем данные с сервера
                    var serverData = InternalDataProvider.Data as DataSet;
                    // Payment customers are taken from the raw server data before it is merged.
                    SetPaymentCustomers(serverData);
                    _additionalDS.Merge(serverData);
                    
                }
                catch (Exception)
                {
                    Utils.PrintDataSetErrors(_additionalDS);
                }

                (InternalDataProvider.Data as DataSet).Clear();
                // The group editor's Tag gets Competition_Group_Id, or 0 when it is null. This
                // needs SavedOrderData to exist after the merge.
                beGroup.Tag = SavedOrderData.IsNull("Competition_Group_Id") ? 0 : (int)SavedOrderData["Competition_Group_Id"];
            }

            // A new order's row is created only after the server tables are merged, because
            // CreateOrder looks up customers, statuses and agencies in them.
            if (_isNewOrder)
            {
                CreateOrder();
            }
            
            Utils.UpdateExpressions(AdditionalDS);

            // Placeholder user with an empty id for "not assigned". AcceptChanges keeps it from
            // being a pending insert.
            _additionalDS.Tables[nameof(OrderDS.User)].Rows.Add(string.Empty, "(не назначен)", "(не назначен)");
            _additionalDS.Tables[nameof(OrderDS.User)].AcceptChanges();

            SetParameters();
            // Display-only columns are added to Order_Pos after the merge. Each call builds a new
            // dataset, so they are added once per dataset.
            _additionalDS.Order_Pos.Columns.Add(new DataColumn("MeasureUnits", typeof(string)));
            _additionalDS.Order_Pos.Columns.Add(new DataColumn("Characteristics", typeof(string)));
            _additionalDS.Order_Pos.Columns.Add(new DataColumn("CharacteristicView", typeof(string)));
            _additionalDS.Order_Pos.Columns.Add(new DataColumn("MnnCatalogItemName", typeof(string)));
            _additionalDS.Order_Pos.Columns.Add(new DataColumn("QuantityView", typeof(string)));
            _additionalDS.Order_Pos.Columns.Add(new DataColumn("ParentSumm", typeof(decimal)));

            // For Mivarel the column is non-nullable and defaults to false, so existing and new
            // positions always hold a value.
            if (IsMivarel)
            {
                var isIncludedToJnvlp = new DataColumn("IsIncludedToJnvlp", typeof(bool));
                isIncludedToJnvlp.DefaultValue = false;
                isIncludedToJnvlp.AllowDBNull = false;
                _additionalDS.Order_Pos.Columns.Add(isIncludedToJnvlp);
            }

            AdditionalDS.User.DefaultView.Sort = "Full_Name";
            AdditionalDS.ContractService.DefaultView.Sort = "ContractService_Name";
            AdditionalDS.CustomerContactPersons.DefaultView.Sort = "Name";

            AdditionalDS.Order_Lot.DefaultView.Sort = "Order_Lot_Numer";
            // Name_Code example: Node_Id 5, Code "01", Node_Name "Bread" gives "[01] Bread".
            // Node_Id 0 or less gives an empty string. IsTRU falls back to TruCode alone when
            // TruName is empty.
            AdditionalDS.Order_Pos.Columns.Add("Name_Code", typeof(string), "IIF(Node_Id > 0, '[' + Code + '] ' + Node_Name, '')");
            AdditionalDS.Order_Pos.Columns.Add("IsTRU", typeof(string), "IIF(IsNull(TruName, '')='', IsNull(TruCode,'') , '[' + TruCode + '] ' + TruName)");
            AdditionalDS.AuthorizedAgencies.DefaultView.Sort = "FullName";

            // Bound properties are re-announced because they read from the freshly replaced
            // dataset.
            OnPropertyChanged(nameof(AllowEdit));
            OnPropertyChanged(nameof(IsNewOrder));
            ReadOnlyChanged();
            OnPropertyChanged(nameof(AdditionalDS));
            OnPropertyChanged(nameof(TreasurySupportType));
            OnPropertyChanged(nameof(AuthorizedAgencyId));
            OnPropertyChanged(nameof(Customer));
            OnPropertyChanged(nameof(SavedGroupValue));
            OnPropertyChanged(nameof(SavedNationalProjectValue));
            OnPropertyChanged(nameof(CompetitionValue));
            OnPropertyChanged(nameof(SavedCooperativeCompetition));
            OnPropertyChanged(nameof(SavedCreateOrderValue));
            OnPropertyChanged(nameof(SavedSignedOrderValue));
            OnPropertyChanged(nameof(SavedOrderData));
            OnPropertyChanged(nameof(SavedAgreementDateValue));
            OnPropertyChanged(nameof(SavedWorkTypeNameValue));
            OnPropertyChanged(nameof(CustomersList));
            OnPropertyChanged(nameof(Customers));
            OnPropertyChanged(nameof(CoopOrdersVisiblity));
            OnPropertyChanged(nameof(AdditionalOrderAttribDS));
            OnPropertyChanged(nameof(AdditionalOrderAttribVisibility));
            OnPropertyChanged(nameof(OrganizerVisiblity));
            OnPropertyChanged(nameof(OwnersValue));
            OnPropertyChanged(nameof(PlacingWays));
            OnPropertyChanged(nameof(PlacingWayVisibility));
            OnPropertyChanged(nameof(KOKSEnabled));

            OnPropertyChanged(nameof(RepetitionTypes));
            OnPropertyChanged(nameof(PrimaryReesrtNumber));
            OnPropertyChanged(nameof(UOSpecialistName));
            OnPropertyChanged(nameof(OrderKBKVisiblity));

            OnPropertyChanged(nameof(TradePlatformVisibility));
            OnPropertyChanged(nameof(AllowChangeUOInOrder));
            OnPropertyChanged(nameof(VisibilityTemplateGrbs));
            OnPropertyChanged(nameof(RecreateOrderButtonName));
            OnPropertyChanged(nameof(AllowViewOrderCategoryComment));
            OnPropertyChanged(nameof(IgnoringSentOrders));
            OnPropertyChanged(nameof(AllowDeleteOrderWorkGroup));
            OnPropertyChanged(nameof(SavedStandardContractValue));

            // Customer row cached for later use. FindByCust_Id gives null when the customer is not
            // in the merged data.
            _orderCustomerRow = _additionalDS.Customer.FindByCust_Id(CustomerId);
            InitializeDataSet();

            // The status map persists across SetData calls and is filled only on the first call,
            // from the Order_Status table.
            if (_orderStatusMap.Count == 0)
            {
                foreach (DataRow statusRow in _additionalDS.Tables[nameof(OrderDS.Order_Status)].Rows)
                {
                    _orderStatusMap.Add(statusRow["Order_Status"], statusRow["Order_Status_Text"]);
                }
            }

            // The handlers are attached once the dataset is built. For a new order, setting
            // SelectedIndex to 0 next can then run the competition type handler.
            cbCompetitionType.SelectedIndexChanged += cbCompetitionType_SelectedIndexChanged;
            cbPlacingWay.SelectedIndexChanged += cbPlacingWay_SelectedIndexChanged;

            if (_isNewOrder)
            {
                cbCompetitionType.SelectedIndex = 0;
            }

            // Qualifiers preloaded from the dataset under any of these settings. A non-null server
            // result later replaces them.
            if (Parameters.Instance["UsePlanForPositions"] || _useQualifierCodeForOrder || Parameters.Instance["UseKBKForOrderWithoutPlan"] || _usePlanForOrder)
            {
                if (_additionalDS.Tables.Contains(nameof(OrderDS.Qualifiers)))
                {
                    foreach (DataRow row in _additionalDS.Qualifiers.Rows)
                    {
                        _qualifiers.Add(new Qualifier(row));
                    }
                }
            }


            if (_additionalDS.Tables.Contains(nameof(OrderDS.TypeBudget)))
            {
                foreach (DataRow row in _additionalDS.TypeBudget.Rows)
                {
                    _typeBudgetList.Add(new TypeBudget(row));
                }
            }

            // Two requests go in one batch, and their results are read back in the same order they
            // were added: qualifiers first, then order data.
            ClientMultiRequestFactory requestFactory = new ClientMultiRequestFactory();

            requestFactory.AddRequest("GetQualifiers", Convert.ToInt32(AuthorizedAgencyId), null);
            requestFactory.AddRequest("GetOwnOrderData", OrderId);

            // Evaluated before _orderData is replaced, because it reads the old view model's
            // unsaved substantiation state. The download runs later against the new view model.
            bool substantiationInOrderData =
                VisiblityPriceSubstantiation
                && tiPriceSubstantiation.IsSelected
                && (_orderData?.Substantiation?.IsChanged == true)
                && _orderData?.IsPriceSubstantiationLoaded == false;

            var downloadPriceSubstantiation = substantiationInOrderData;

            // A single server round trip answers both requests.
            requestFactory.Request = ServerProxyCommon.Instance.GetClientMultiRequsts(requestFactory.Request);

            var qualifiersResult = requestFactory.GetRequestNextValue<DataTable>();
            var orderData = requestFactory.GetRequestNextValue<OrderData>();

            // A null qualifiers result keeps the preloaded list.
            if (qualifiersResult != null)
            {
                _qualifiers.Clear();
                foreach (DataRow row in qualifiersResult.Rows)
                {
                    _qualifiers.Add(new Qualifier(row));
                }
            }

            // The view model is read-only when editing is not allowed. Every later step that uses
            // _orderData depends on this line.
            _orderData = new OrderVM(orderData, AdditionalDS, !AllowEdit, _readOnlyData);
            _orderData.AddMeasureUnits(GetMeasureUnits());
            IsDrugPurchase = _orderData.DrugPurchase;
            IsMedicalProduct = _orderData.MedicalProduct;

            _orderData.SetConstructionWorks(KOKSEnabled);

            // From here on, handlers gated on IsDataLoaded react again.
            IsDataLoaded = true;

            
            UpdateCommissionTypeTitle();

            //3278 передача информации о настройках контроля в грид
            RefreshPropertiesColumns();
            SetParametersForCreatedFromPlan();

            RefreshPaymentCalendar();
            if (UseOrderDeliveryCalendar)
            {
                RefreshDeliveryCalendar();
            }

            RefreshIsSelectedNationalProject();
            OnPropertyChanged(nameof(ForStandartContracts));
            OnPropertyChanged(nameof(RequiredDocuments));
            //Заказ на "Рассмотрении" для текущего пользователя
            IsOrderReview = _additionalDS.Tables.Contains("OrderUserView") && _additionalDS.Tables["OrderUserView"].Rows.Count > 0;

            // Existing orders have their loaded rows marked unchanged so that only later edits
            // count as changes. New orders keep their created rows as pending inserts.
            if (!_isNewOrder)
            {
                _additionalDS.AcceptChanges();
            }

            if (downloadPriceSubstantiation)
            {
                DownloadPriceSubstantiation();
            }

            ShowMessage();

            // Sub-controls take their data from the server OrderData with per-section edit flags.
            // The head controls are editable only when AllowEdit is set and the plan head
            // attributes are not read-only.
            uniformEntity_CatalogKOKS.Initialize(AllowEdit, UniformEntity_CatalogKOKS.TypeEnum.Edit, orderData.Order_CatalogKOKS, Customers);
            uniform_CustomerRequirement.Initialize(AllowEditLotCandidateRequirements, Uniform_CustomerRequirement.TypeEnum.Edit, orderData.Order_CustomerRequirement, _orderData.Data.Order_Head, _orderData.Data.CompetitionFirstPublicDate);
            uniform_Preference.Initialize(AllowEdit, Uniform_Preference.TypeEnum.Edit, orderData.Order_Preference, _orderData.Data.Order_Head);
            uniform_RestrictionSection.Initialize(AllowEditLotRestriction, Uniform_RestrictionSection.TypeEnum.Edit, orderData.RestrictionSection, _orderData.Data.Order_Head);
            uniform_Head.Initialize(AllowEdit && !HeadPlanAttribIsReadOnly, Uniform_Head.TypeEnum.Order, orderData.Order_Head);
            uniform_HeadContractProject.Initialize(AllowEdit && !HeadPlanAttribIsReadOnly, Uniform_Head.TypeEnum.Order, orderData.Order_HeadContractProject);

            // Extra check requests are reset to unchanged after loading, so the initial state is
            // not reported as an edit.
            OrderExtraCheckRequests.ForEach(p => p.SetUnchangedState());

            //обновляем доступность спецтребований
            Refresh_PlacementFeature_IsPermitForThatPlacingWayCode();

            OnPropertyChanged(nameof(Competition_Types));

            OnPropertyChanged(nameof(IsMivarelAndOrderNotSigned));

            OnPropertyChanged(nameof(TradePlatformVisibility));
            OnPropertyChanged(nameof(Order_Lot_Sum));
            OnPropertyChanged(nameof(Lot_Pos_Sum));
        }

        /// <summary>
        /// When asked to delete manual characteristics, it deletes them and returns without filling
        /// the other results. Otherwise it reports whether any exist and, only when
        /// SystemUUID.IsZensaVia is set, the Node_Id of each live position.
        /// </summary>
        private void Uniform_RestrictionSection_GatherOrderPosesInfo_Event(object sender, UC_Uniform_RestrictionSectionEventArgs e)
        {
            if (e.Action_DeleteManualCharacteristic)
            {
                _orderData.DeleteManualCharacteristic();
                return;
            }

            e.HasManualCharacteristic = _orderData.HasManualCharacteristic();
            e.NodeIds = SystemUUID.IsZensaVia ? AdditionalDS?.Tables[nameof(OrderDS.Order_Pos)].Rows
                .Cast<DataRow>().Where(x => x.RowState != DataRowState.Deleted && !x.IsNull("Node_Id"))
                .Select(r => (int)r["Node_Id"]).ToArray() : null;
        }

        /// <summary>
        /// Builds the delivery calendar for the selected delivery customer from that customer's
        /// positions and payment calendar.
        /// </summary>
        private void RefreshDeliveryCalendar()
        {
            OnPropertyChanged(nameof(VisiblityDeliveryCalendar));

            if (cbDeliveryCustomer.SelectedItem != null)
            {
                if (_orderData?.Data?.DeliveryCalendar != null)
                {
                    var customer = cbDeliveryCustomer.SelectedItem as PaymentCustomer;
                    var custId = customer.Id;
                    var positions = _orderData.Data.Positions.Where(p => p.RecipientId == custId).ToList();

                    // DefaultIfEmpty yields a new empty PaymentCalendar when the customer has
                    // none, so the control never receives null.
                    var paymentCalendar = _orderData.Data.PaymentCalendar
                        .Where(p => p.CustId == custId)
                        .DefaultIfEmpty(new PaymentCalendar()).FirstOrDefault();

                    // If no calendar exists for the customer, one is created and added to the
                    // order data so later edits are kept.
                    var deliveryCalendar = _orderData.Data.DeliveryCalendar.FirstOrDefault(c => c.CustId == custId);
                    if (deliveryCalendar == null)
                    {
                        deliveryCalendar = _orderData.Data.GetNewDeliveryCalendar(OrderId, custId);
                        _orderData.Data.DeliveryCalendar.Add(deliveryCalendar);
                    }

                    uc_DeliveryCalendar.Refresh(AllowEditDeliveryCalendar, deliveryCalendar, positions, ReadOnlyData);
                    uc_DeliveryCalendar.PaymentCalendar = paymentCalendar;
                    uc_DeliveryCalendar.DaysType = DaysType;

                    OnPropertyChanged(nameof(IsCanNextDeliveryCustomer));
                }
            }
        }

        private void CreateOrder()
        {
            // Customer id of the first authorized agency row, or -1 when there are none.
            int customerId = (_additionalDS.AuthorizedAgencies.Rows.Count > 0) ? (int) _additionalDS.AuthorizedAgencies.Rows[0]["CustomerId"] : -1;

            //2122 назначение владельца
            var ownerUserId = !PermissionSet.LocalPermissions["Order", "ChangeOwner"]
                && !_operatorId.Equals(string.Empty)
                && HavePermissionToSetOwner
                && !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"]
                ? _operatorId
                : null;
            // The owner is the current operator only when Order/ChangeOwner and
            // Operators/AssociateWithCustomer are both denied, the operator id is non-empty and
            // HavePermissionToSetOwner holds. Otherwise it is null. The row starts with status NEW
            // and the customer found by CustomerId.
            var dr = _additionalDS.Order.AddOrderRow(string.Empty, 
                _additionalDS.Customer.FindByCust_Id(CustomerId),
                _additionalDS.Order_Status.FindByOrder_Status("NEW"),
                DateTime.Now, 0, string.Empty, decimal.Zero,
                _additionalDS.Customer.FindByCust_Id(CustomerId).Cust_Name, 0, 
                decimal.Zero, DateTime.Now,
                -1, -1, ownerUserId, 0, string.Empty, DateTime.Now, null, string.Empty,
                string.Empty,
                customerId,
                false,
                0, Velvotra.Common.Parameters.Instance["ViewCooperativeCompetition"], false, 
                -1, true, -1, -1, 0, 0, false, -1, -1, false, false, false, -1, string.Empty, string.Empty,
                false, false);
            // The output and close dates are cleared right after creation, so a new order has
            // neither set.
            dr.SetOutput_DateNull();
            dr.SetOrder_Date_CloseNull();


            // The contact person is prefilled from the server only when the dataset has that
            // column.
            if (dr.Table.Columns.Contains("ContactPersonName"))
            {
                // записываем имя контактного лица
                dr["ContactPersonName"] = ServerProxyCommon.Instance.GetPreviousOrderContactPersonName();
            }

            _additionalDS.Tables[nameof(OrderDS.User)].Rows.Add(string.Empty, "(не назначен)", "(не назначен)");
            _additionalDS.Tables[nameof(OrderDS.User)].AcceptChanges();
            // An approved owner row is added only when an owner was chosen and OrderOwners exists
            // and is empty.
            if (ownerUserId != null)
            {
                if (_additionalDS.Tables.Contains(nameof(OrderDS.OrderOwners)) && _additionalDS.Tables[nameof(OrderDS.OrderOwners)].Rows.Count == 0)
                {
                    var addOwner = _additionalDS.Tables[nameof(OrderDS.OrderOwners)].NewRow();
                    addOwner["Order_Id"] = dr.Order_Id;
                    addOwner["User_Id"] = ownerUserId;
                    addOwner["IsApproved"] = true;
                    _additionalDS.Tables[nameof(OrderDS.OrderOwners)].Rows.Add(addOwner);
                }
            }

            // Next lot number from the live lots. Concatenating 0 makes an empty table give 1, and
            // lots 1 and 3 give 4.
            var order_Lot_Maxnum = AdditionalDS.Tables["Order_Lot"].Rows.Cast<DataRow>().Where(dr1 => dr1.RowState != DataRowState.Deleted && dr1.RowState != DataRowState.Detached).Select(dr1 => (int)dr1["Order_Lot_Numer"]).Concat(new[] { 0 }).Max();
            AdditionalDS.Order_Lot.AddOrder_LotRow(SavedOrderData, string.Empty, order_Lot_Maxnum + 1, decimal.Zero,  false, decimal.Zero, false);
            // The lot grid is refreshed so the new first lot appears.
            dgLots.RefreshData();
        }
    }
}
