/*
 * Lets the operator pick a preliminary-need lot from a grid and build a cooperative competition
 * template from it. A refresh turns the grid's current filter criteria into _filterData, passes it
 * to the async data provider resource, and receives the loaded lots in dataProvider_OnDataChanged,
 * which publishes them through Positions. The create button needs exactly one selected lot. It
 * fetches that lot's positions from the server and assembles a CoopCompTemplateData with fixed
 * defaults, restrictions, a header and one Position per preliminary position. It then sends the
 * template to the server, links the returned id to the lot and shows the resulting number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using static Velvotra.Common.Constants;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CoopCompTemplate;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate
{

	public partial class Wnd_CreateCoopCompTemplateFromPrelim : DXWindow, INotifyPropertyChanged
	{
        /// <summary>
        /// Backing list for Positions. It is replaced on each data load and is null when the
        /// provider's data is not a List&lt;PrelimNeedLot&gt;.
        /// </summary>
        private List<PrelimNeedLot> _positions;
        /// <summary>
        /// True while the grid has a non-blank filter string. It is recomputed on every filter
        /// change.
        /// </summary>
        private bool _afterSearch;

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        #region Properties
        /// <summary>
        /// Read only when the create button is clicked and copied into the template's Name. It
        /// raises no change notification.
        /// </summary>
        public string CoopCompTemplateName { get; set; }
        public bool AfterSearch
        {
            get { return _afterSearch; }
            set
            {
                _afterSearch = value;
                OnPropertyChanged("AfterSearch");
            }
        }

        public List<PrelimNeedLot> Positions
        {
            get { return _positions; }
            set
            {
                _positions = value;
                OnPropertyChanged("Positions");
            }
        }
        #endregion

        /// <summary>
        /// One dictionary instance, keyed by grid field name. It is cleared and refilled on every
        /// refresh and then passed to the provider as its first parameter.
        /// </summary>
        private FilterDictionary _filterData = new FilterDictionary();

        #region constructor
        public Wnd_CreateCoopCompTemplateFromPrelim()
		{
			this.InitializeComponent();
        }
        #endregion

        #region Bar actions

        private void bbiRefreshData_OnItemClick(object sender, ItemClickEventArgs e)
        {
            GetPrelimNeedPositions();
        }

        #endregion

        #region Actions

        /// <summary>
        /// Turns the grid's FilterCriteria into _filterData. It handles three shapes: a single
        /// function operator (text), a single binary operator (checkbox), and a group whose
        /// operands are function or binary operators. Any other criteria, and any other operand
        /// kind inside a group, add nothing.
        /// </summary>
        private void SetFilterTable()
        {
            _filterData.Clear();
            GridControl grid = gcPrelimPositions;
            if (grid.FilterCriteria != null)
            {
                if (grid.FilterCriteria is FunctionOperator)
                {
                    var op = grid.FilterCriteria as FunctionOperator;
                    // The first operand gives the field and the second gives the text. A null
                    // value becomes an empty string, so Contains([Name], 'abc') yields FieldName
                    // "Name" and TextValue "abc".
                    FilterData data = new FilterData(null, null, null) { FieldName = (op.Operands[0] as OperandProperty).PropertyName };
                    data.TextValue = ((op.Operands[1] as OperandValue).Value ?? string.Empty).ToString();
                    _filterData[(op.Operands[0] as OperandProperty).PropertyName] = data;
                }

                if (grid.FilterCriteria is BinaryOperator)
                {
                    var op = grid.FilterCriteria as BinaryOperator;
                    FilterData data = new FilterData(null, null, null);
                    int lenghtString = op.LeftOperand.ToString().Length;
                    // Strips the first and last character of the printed left operand. For
                    // example, "[IsLs]" has length 6, so Substring(1, 4) gives "IsLs".
                    string propertyName = op.LeftOperand.ToString().Substring(1, lenghtString - 2);
                    data.FieldName = propertyName;
                    // IsChecked is true only when the right operand prints exactly "True".
                    data.IsChecked = op.RightOperand.ToString().Equals("True");
                    _filterData[propertyName] = data;
                }

                if (grid.FilterCriteria is GroupOperator)
                {
                    foreach (CriteriaOperator operand in (grid.FilterCriteria as GroupOperator).Operands)
                    {
                        if (operand is FunctionOperator)
                        {
                            var op1 = operand as FunctionOperator;
                            FilterData data = new FilterData(null, null, null);
                            data.FieldName = (op1.Operands[0] as OperandProperty).PropertyName;
                            data.TextValue = ((op1.Operands[1] as OperandValue).Value ?? string.Empty).ToString();
                            _filterData[(op1.Operands[0] as OperandProperty).PropertyName] = data;
                        }
                        if (operand is BinaryOperator)
                        {
                            var op1 = operand as BinaryOperator;
                            FilterData data = new FilterData(null, null, null);
                            data.FieldName = (op1.LeftOperand as OperandProperty).PropertyName;
                            // An existing entry for the field is reused, so a range such as [D] >=
                            // a AND [D] < b fills both DateBeg and DateEnd of one FilterData.
                            if (_filterData[(op1.LeftOperand as OperandProperty).PropertyName] == null)
                                _filterData[(op1.LeftOperand as OperandProperty).PropertyName] = data;
                            data = _filterData[(op1.LeftOperand as OperandProperty).PropertyName];

                            // GreaterOrEqual sets DateBeg, Less sets DateEnd and Equal sets
                            // IsChecked. Any other operator leaves an entry holding only
                            // FieldName.
                            if (op1.OperatorType == BinaryOperatorType.GreaterOrEqual)
                                data.DateBeg = Convert.ToDateTime((op1.RightOperand as OperandValue).Value);
                            if (op1.OperatorType == BinaryOperatorType.Less)
                                data.DateEnd = Convert.ToDateTime((op1.RightOperand as OperandValue).Value);
                            if (op1.OperatorType == BinaryOperatorType.Equal)
                                data.IsChecked = op1.RightOperand.ToString().Equals("True");
                        }
                    }
                }
            }
        }


        #endregion

        #region Data Operations
        /// <summary>
        /// Does nothing when the DataProvider resource is missing. Results are not returned here;
        /// they are read in dataProvider_OnDataChanged.
        /// </summary>
        protected virtual void GetPrelimNeedPositions()
		{
            AsyncObjectDataProvider dataProvider = this.Resources["DataProvider"] as AsyncObjectDataProvider;
			if (dataProvider != null)
            {
                // The filter is captured first, so the request matches what the grid currently
                // shows as its filter.
                SetFilterTable();
                // Clearing prevents parameters from piling up across repeated refreshes. The order
                // is the filter dictionary followed by two 1 values.
                dataProvider.MethodParameters.Clear();
                dataProvider.MethodParameters.Add(_filterData);
                dataProvider.MethodParameters.Add(1);
                dataProvider.MethodParameters.Add(1);
                dataProvider.MethodName = "GetPrelimNeedLotsForCoompCompTemplate";
                dataProvider.DeferRefresh();
			}
		}

        #endregion



        private void mgrid_FilterChanged(object sender, RoutedEventArgs e)
        {
            // Turns off the grid's own filtering of the loaded rows, while SetFilterTable can
            // still read FilterCriteria at the next refresh.
            gcPrelimPositions.IsFilterEnabled = false;
            AfterSearch = !string.IsNullOrWhiteSpace(gcPrelimPositions.FilterString);
        }

	    private void dataProvider_OnDataChanged(object sender, EventArgs e)
	    {
	        AsyncObjectDataProvider dataProv = (this.Resources["DataProvider"] as AsyncObjectDataProvider);
	        // Positions becomes null if the resource is missing or its data has another type.
	        var results = dataProv?.Data as List<PrelimNeedLot>;
	        Positions = results;
	    }

	    private void bbiDetails_OnItemClick(object sender, RoutedEventArgs e)
	    {
	        // Details requires exactly one selected lot and rejects both zero and several with a
	        // message.
	        if (gcPrelimPositions.SelectedItems.Count > 1)
	        {
	            MessageBox.Show("Выберите один лот для просмотра", "Внимание", MessageBoxButton.OK);
	            return;
	        }
	        if (gcPrelimPositions.SelectedItems.Count == 0)
	        {
	            MessageBox.Show("Выберите лот для просмотра", "Внимание", MessageBoxButton.OK);
	            return;
	        }
	        new Wnd_CreateCoopCompTemplateFromPrelimLotInfo(((PrelimNeedLot)gcPrelimPositions.SelectedItems[0]).Id).ShowDialog();
	    }

	    /// <summary>
	    /// The same single-selection rule applies here, so every later use of selectedLots[0]
	    /// refers to the only selected lot.
	    /// </summary>
	    private void ButtonCreateCoopCompTemplate_OnClick(object sender, RoutedEventArgs e)
	    {
            if (gcPrelimPositions.SelectedItems.Count > 1)
            {
                MessageBox.Show("Выберите один лот для создания шаблона", "Внимание", MessageBoxButton.OK);
                return;
            }
            if (gcPrelimPositions.SelectedItems.Count == 0)
            {
                MessageBox.Show("Выберите лот для создания шаблона", "Внимание", MessageBoxButton.OK);
                return;
            }

	        PrelimNeedLot[] lots = new PrelimNeedLot[gcPrelimPositions.SelectedItems.Count];
	        gcPrelimPositions.SelectedItems.CopyTo(lots, 0);

	        List<PrelimNeedLot> selectedLots = lots.ToList();

	        List<PrelimNeedPosition> positions = new List<PrelimNeedPosition>();
            foreach (var lot in selectedLots)
            {
                // Makes one server call per selected lot and concatenates the positions in fetch
                // order.
                positions.AddRange(ServerProxyCommon.Instance.GetPrelimNeedPositionsFromLot(lot.Id));
            }


	        CoopCompTemplateData devCoopCompTemplateData = new CoopCompTemplateData();

	        devCoopCompTemplateData.Id = 0;
            devCoopCompTemplateData.OrganizerId = ServerProxyCommon.Instance.GetGosAgencyId();
            devCoopCompTemplateData.GrbsId = ServerProxyCommon.Instance.GetMinZdravId();
            devCoopCompTemplateData.CompType = (int) CompetitionType.CoopCompetition;
	        devCoopCompTemplateData.IsCooperativeCompetiton = true;
            devCoopCompTemplateData.PlacingWayId = ServerProxyCommon.Instance.GetPlacingWayId((int)CompetitionType.CoopCompetition);
            devCoopCompTemplateData.CompTypeJustification = "Распоряжение от Правительства РФ 471-Р";
            devCoopCompTemplateData.BankingSupportId = ServerProxyCommon.Instance.GetPlanBankingSupportId("NOT_REQUIRED");
	        // Plan period, trade year, plan end date and order date all come from the first lot's
	        // PlannedDate. Without that date these fields stay unset. For a date in year Y,
	        // PlanPeriodId is the period whose Year equals Y, or null if none matches.
	        if (selectedLots[0].PlannedDate.HasValue)
	        {
	            List<PlanPeriod> planPeriods = ServerProxyCommon.Instance.GetPlanPeriods();
	            var period = planPeriods.FirstOrDefault(x => x.Year == selectedLots[0].PlannedDate.Value.Year);

	            devCoopCompTemplateData.PlanPeriodId = period?.PlanPeriodsId;
	            devCoopCompTemplateData.TradeYear = selectedLots[0].PlannedDate.Value.Year;
	            devCoopCompTemplateData.CreationPlanEndDate = selectedLots[0].PlannedDate.Value;
	            devCoopCompTemplateData.OrderDate = selectedLots[0].PlannedDate.Value;
	        }


            devCoopCompTemplateData.RestrictionSection = new List<Uniform_RestrictionSection>();
            // Every template gets the prohibition with Code 1. First throws if the catalog lacks
            // that code, and the same holds for Code 8 below.
            devCoopCompTemplateData.RestrictionSection.Add(new Uniform_RestrictionSection() { Prohibitions_Id = Catalogs.Prohibitions.First(x => x.Code == 1).Id, RequirementsType = 1, RowState = System.Data.DataRowState.Added, });
	        // A null IsJNVLP counts as false, so one position flagged true is enough to add the
	        // Code 8 restriction.
	        var isJnvlp = positions.Any(x => x.PermittedProduct.IsJNVLP.HasValue && x.PermittedProduct.IsJNVLP.Value);
	        if (isJnvlp)
	        {
                devCoopCompTemplateData.RestrictionSection.Add(new Uniform_RestrictionSection() { Prohibitions_Id = Catalogs.Prohibitions.First(x => x.Code == 8).Id, RequirementsType = 3, RowState = System.Data.DataRowState.Added, });
	        }

            devCoopCompTemplateData.Order_Head = new DevExpress.XtraSpreadsheet.DetailList<Uniform_Head>();
            // The header is filled from the first template of the organizer's attribute template.
            // If the catalog returns null, the ?. passes null to FillByTemplate.
            UC_Uniform_Head.FillByTemplate(devCoopCompTemplateData.Order_Head, Catalogs.AttribTemplate(devCoopCompTemplateData.OrganizerId.Value)?.Template.FirstOrDefault());

            // Only the first lot decides whether the whole template is a drug purchase.
            devCoopCompTemplateData.DrugPurchase = selectedLots[0].IsLs;
            devCoopCompTemplateData.HasNumericAmount = true;
            devCoopCompTemplateData.DeliveryWorksId = 0;
            devCoopCompTemplateData.Interdepartmental = true;
            devCoopCompTemplateData.Positions = new List<Position>();
            devCoopCompTemplateData.Name = CoopCompTemplateName;
            devCoopCompTemplateData.Status = "NEW";

	        // Positions are numbered 1, 2, 3… in the order they were fetched.
	        int index = 1;

            foreach (var pos in positions)
            {
                Position prelimPos = new Position();
                prelimPos.Number = index;
                index ++;
                prelimPos.Name = pos.PermittedProduct.TradeName;
                // IsLs.Value is read directly, so each position must have IsLs set. Medicinal
                // items get one DrugPurchasePosition marked BasicUnit, with MnnName copied from
                // the trade name.
                if (pos.PermittedProduct.IsLs.Value)
                {
                    prelimPos.MnnName = pos.PermittedProduct.TradeName;
                    prelimPos.MnnId = pos.PermittedProduct.CatalogMNNId;
                    prelimPos.EnumOkeuId = pos.PermittedProduct.DosageUserOkeiId;
                    prelimPos.IsJnvlp = pos.PermittedProduct.IsJNVLP;
                    prelimPos.DrugPurchase = true;

                    prelimPos.Medications = new List<DrugPurchasePosition>();
                    DrugPurchasePosition drugPurchasePosition = new DrugPurchasePosition();
                    drugPurchasePosition.BasicUnit = true;
                    // With a catalog MNN id, OKPD comes from the server and the dosage ids come
                    // from the catalog. Otherwise the free-form form, dosage and packaging fields
                    // are copied instead.
                    if (pos.PermittedProduct.CatalogMNNId.HasValue)
                    {
                        prelimPos.OkpdId = ServerProxyCommon.Instance.GetOkpdIdFromMnnId(pos.PermittedProduct.CatalogMNNId.Value);

                        drugPurchasePosition.MnnId = pos.PermittedProduct.CatalogMNNId;
                        drugPurchasePosition.EnumOkeuId = pos.PermittedProduct.DosageUserOkeiId;
                        drugPurchasePosition.DosageEnumId = pos.PermittedProduct.DosageOkeiId;
                    }
                    else
                    {
                        drugPurchasePosition.MedicamentalFormName = pos.PermittedProduct.MedicalForm;
                        drugPurchasePosition.DosageGrlsValue = pos.PermittedProduct.DosageGRLSValue;
                        drugPurchasePosition.PrimaryPackagingQuantity = pos.PermittedProduct.Packaging1Quantity;
                        if (pos.PermittedProduct.Packaging2Quantity.HasValue)
                            drugPurchasePosition.PackagingQuantity = Convert.ToInt32(pos.PermittedProduct.Packaging2Quantity.Value);
                        drugPurchasePosition.EnumOkeuId = pos.PermittedProduct.DosageUserOkeiId;
                        drugPurchasePosition.DosageEnumId = pos.PermittedProduct.DosageOkeiId;
                    }
                    prelimPos.Medications.Add(drugPurchasePosition);
                }
                else
                {
                    // Non-medicinal items use the base OKEI unit. OKPD is looked up from TruId
                    // when one exists, and otherwise taken directly from the product.
                    prelimPos.EnumOkeuId = pos.PermittedProduct.BaseOkeiId;
                    if (pos.PermittedProduct.TruId.HasValue)
                    {
                        prelimPos.TruId = pos.PermittedProduct.TruId;
                        prelimPos.OkpdId = ServerProxyCommon.Instance.GetOkpdIdFromTruId(pos.PermittedProduct.TruId.Value);
                    }
                    else
                    {
                        prelimPos.OkpdId = pos.PermittedProduct.OkpdId;
                    }
                }

                // The server-supplied characteristics are changed in place to look like new rows
                // (states Added, Id -1) and then attached as-is to the new position.
                pos.Characteristics.ForEach(x => { x.RowState = System.Data.DataRowState.Added; x.ValueState = System.Data.DataRowState.Added; x.Id = -1; x.Values.ForEach(z => z.RowState = System.Data.DataRowState.Added); });

                prelimPos.Characteristics = pos.Characteristics;

                // These assignments run for both branches, so they also restate the DrugPurchase
                // and IsJnvlp values set in the medicinal branch.
                prelimPos.DrugPurchase = pos.PermittedProduct.IsLs.Value;
                prelimPos.IsJnvlp = pos.PermittedProduct.IsJNVLP;
                prelimPos.Price = pos.PriceNmck;
                prelimPos.Quantity = pos.PlannedNeed;
                prelimPos.RecipientId = pos.CustomerIdCache;
                prelimPos.HasNumericAmount = true;
                prelimPos.PurchaseCode = string.Empty;
                // Keeps the id of the source preliminary position on the new position.
                prelimPos.ParentCreateId = pos.Id;

                devCoopCompTemplateData.Positions.Add(prelimPos);
            }

	        // When res is null, no link is saved and the message shows an empty number, because a
	        // null int? interpolates as empty text.
	        int? res = ServerProxyCommon.Instance.CreateCoopCompTemplateDataFromPrelimNeed(devCoopCompTemplateData);

	        if (res.HasValue)
	            ServerProxyCommon.Instance.SaveCoopCompTemplatePrelimNeedLotCross(res.Value, selectedLots[0].Id);

            DXMessageBox.Show($"Создан шаблон номер:{res}", string.Empty, MessageBoxButton.OK);
	    }
	}
}
