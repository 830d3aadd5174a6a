/*
 * Works out a purchase price for each drug position from up to four source prices (comparable
 * market, reference, contract and Jnvlp sub-price) and writes the results into a
 * PriceSubstantiation. Source models are attached with AddCalculationData, which subscribes to
 * their PositionOwnPriceUpdated and copies each source row's OwnPrice into the row with the same
 * Id. Rows created by AddPosition raise PositionRowUpdated, which recomputes MinPrice and
 * OwnPrice, refreshes TotalSum and re-raises the change with this model's type. TradeCount decides
 * which of the sorted source prices becomes the minimum price. CommitChanges then pushes the
 * settings, the attached models and the row prices into the substantiation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
	public class DrugPurchaseCalculationModel : Notifier, ISubstantiationCalculationModel
	{
		/// <summary>
		/// The full list of positions, which may hold positions that have no row yet;
		/// GetUnusedPositions compares it with CalculationList by Id.
		/// </summary>
		protected List<SubstantiationPositionModel> _positions;
        protected bool _allowEdit;
		public List<DrugPurchaseRowModel> CalculationList { get; protected set; } = new List<DrugPurchaseRowModel>();
		public bool AllowSetMainMethod { get { return true; } }

        public bool AllowEditOwnPrice
        {
            get { return false; }
        }

        public decimal? TotalSum
        {
            get
            {
                // Only rows marked as the main method count; with none the total is 0, and LINQ's
                // Sum over decimal? skips rows whose TotalSum is null.
                return CalculationList.Any(p => p.IsMainMethod)
                    ? CalculationList.Where(p => p.IsMainMethod).Sum(p => p.TotalSum)
                    : 0;
            }
        }

        public bool AllowEditMainMethod { get { return true; } }
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                if (IsUnchanged(_allowEdit, value))
                {
                    return;
                }

                _allowEdit = value;
                // Edit permission is pushed to every row and to every attached source model, so
                // this table and the source tables lock together.
                foreach (var position in CalculationList)
                {
                    position.AllowEdit = _allowEdit;
                }

                if (CalculationData != null)
                {
                    foreach (var itemSource in CalculationData)
                    {
                        itemSource.AllowEdit = _allowEdit;
                    }
                }
                OnPropertyChanged("AllowEdit");
            }
        }
        /// <summary>
        /// Saving also needs both price columns visible; SetPriceVisibilityMode turns them on only
        /// when some row has its coefficient applied.
        /// </summary>
        public bool AllowSave { get { return AllowEdit && ShowInternalPrices && ShowFinalPrices; } }

        public void SetIsEnabled(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }

        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (IsUnchanged(_isEnabled, value))
                {
                    return;
                }
                _isEnabled = value;

                OnPropertyChanged("IsEnabled");
            }
        }

        private bool _withoutPurchase;
        public bool WithoutPurchase
        {
            get { return _withoutPurchase; }
            set
            {
                if (IsUnchanged(_withoutPurchase, value))
                {
                    OnPropertyChanged("WithoutPurchase");
                    return;
                }

                _withoutPurchase = value;

                // The first attached contract model is enabled exactly when the flag is off.
                // CalculationData is created on construction and has a private setter, so the
                // lookup itself has a list to search.
                CalculationData.FirstOrDefault(p => p is ContractCalculationModel)?.SetIsEnabled(!_withoutPurchase);
                WarningUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        private bool _repeatTrade;
        public bool RepeatTrade
        {
            get { return _repeatTrade; }
            set
            {
                if (IsUnchanged(_repeatTrade, value))
                {
                    return;
                }

                _repeatTrade = value;
                // Keeps TradeCount in line with the flag, and each change goes through the
                // TradeCount setter so the rows are recomputed. Turning the flag off clears a
                // positive count to null; turning it on with a null or zero count sets it to 1.
                if (!_repeatTrade && (_tradeCount ?? 0) > 0)
                {
                    TradeCount = null;
                }
                else if (_repeatTrade && (_tradeCount ?? 0) == 0)
                {
                    TradeCount = 1;
                }
                OnPropertyChanged("RepeatTrade");
            }
        }

        private int? _tradeCount;
        public int? TradeCount
        {
            get { return _tradeCount; }
            set
            {
                if (IsUnchanged(_tradeCount, value))
                {
                    return;
                }

                _tradeCount = value;
                // GetMinPrice depends on TradeCount, so every row is recomputed through the same
                // handler that row edits use.
                foreach (var positionRow in CalculationList)
                {
                    PositionRowUpdated(positionRow, EventArgs.Empty);
                }
                OnPropertyChanged("TradeCount");
            }
        }

        private bool _withoutWholesaleCoefficient;
        public bool WithoutWholesaleCoefficient
        {
            get { return _withoutWholesaleCoefficient; }
            set
            {
                if (IsUnchanged(_withoutWholesaleCoefficient, value))
                {
                    return;
                }

                _withoutWholesaleCoefficient = value;

                // Turning the flag on clears every row's coefficient; turning it off leaves the
                // coefficients null until they are set again.
                if (_withoutWholesaleCoefficient)
                {
                    ResetWholesaleCoefficient();
                }
                OnPropertyChanged("WithoutWholesaleCoefficient");
            }
        }

        /// <summary>
        /// Number of digits passed to MathUtils.Round when CalculatePrice rounds the wholesale
        /// price.
        /// </summary>
        public int FinalPriceRounding { get; set; } = 2;
        public int InterPriceRounding { get; set; } = 10;

        private bool _showInternalPrices = true;
        public bool ShowInternalPrices
        {
            get { return _showInternalPrices; }
            set
            {
                if (IsUnchanged(_showInternalPrices, value))
                {
                    return;
                }

                _showInternalPrices = value;
                // Raised with a null sender, so handlers cannot tell which model changed.
                ShowPricesUpdated?.Invoke(null, EventArgs.Empty);
            }
        }

        private bool _showFinalPrices = true;
        public bool ShowFinalPrices
        {
            get { return _showFinalPrices; }
            set
            {
                if (IsUnchanged(_showFinalPrices, value))
                {
                    return;
                }

                _showFinalPrices = value;
                ShowPricesUpdated?.Invoke(null, EventArgs.Empty);
            }
        }
        public bool HasNumericAmount { get; set; }
        /// <summary>
        /// Every event starts with an empty handler, so invoking it works even when nothing has
        /// subscribed.
        /// </summary>
        public event EventHandler<SubstantiationCalculationModelEventArgs> PositionOwnPriceUpdated = (a, b) => { };
        public string CalculationMethodName { get; set; } = string.Empty;
        public List<ISubstantiationCalculationModel> CalculationData { get; private set; } = new List<ISubstantiationCalculationModel>();
        public event EventHandler ShowPricesUpdated = (a, b) => { };
        public event EventHandler WarningUpdated = (a, b) => { };

        /// <summary>
        /// Only keeps the positions. Rows come later through AddPosition and source prices through
        /// AddCalculationData.
        /// </summary>
        public DrugPurchaseCalculationModel(List<SubstantiationPositionModel> positions)
        {
            _positions = positions;            
        }

        public void SetOwnPrice(int positionId, decimal? price)
        {            
            // Looks the row up by position Id. If no row has that Id nothing happens; if two rows
            // share it, only the first is changed.
            var item = CalculationList.FirstOrDefault(p => p.Id == positionId);
            item?.SetOwnPrice(price);
        }

        public void SetWholesaleCoefficient(int positionId, decimal? coefficient)
        {            
            var item = CalculationList.FirstOrDefault(p => p.Id == positionId);
            item?.SetCoefficient(coefficient);
        }

        public void SetValueAddedTax(int positionId, decimal? valueAddedTax)
        {            
            var item = CalculationList.FirstOrDefault(p => p.Id == positionId);
            item?.SetValueAddedTax(valueAddedTax);
        }

        public void SetCoefficientApplied(int positionId, bool? coefficientApplied)
        {            
            var item = CalculationList.FirstOrDefault(p => p.Id == positionId);
            item?.SetCoefficientApplied(coefficientApplied);
        }

        public void SetTradeName(int positionId, string tradeName)
        {            
            var item = CalculationList.FirstOrDefault(p => p.Id == positionId);
            item?.SetTradeName(tradeName);
        }

        public void SetWithoutWholesaleCoefficient(bool withoutWholesaleCoefficient)
        {
            // Unlike the property setter, this neither resets the row coefficients nor raises
            // PropertyChanged.
            _withoutWholesaleCoefficient = withoutWholesaleCoefficient;
        }

        public void SetReferencePrices(int positionId, decimal? price)
        {
            var item = CalculationList.FirstOrDefault(p => p.Id == positionId);
            item?.SetReferencePrices(price);
        }

        public List<SubstantiationPositionModel> GetUnusedPositions()
        {
            // Returns the positions that no row uses yet, or null when the constructor was given
            // null.
            return _positions?.
                Where(p => CalculationList.All(x=> x.Id != p.Id)).ToList();
        }

        public virtual void PositionRowUpdated(object sender, EventArgs e)
        {
            // Ignores any sender that is not a drug purchase row. The TradeCount setter also calls
            // this directly for each row.
            if (!(sender is DrugPurchaseRowModel positionItem))
            {
                return;
            }

            // MinPrice is stored first for display; CalculatePrice works it out again on its own,
            // so the two always agree for the same inputs.
            positionItem.MinPrice = GetMinPrice(positionItem);
            positionItem.OwnPrice = CalculatePrice(positionItem);
            OnPropertyChanged("TotalSum");
            PositionOwnPriceUpdated?.Invoke(this, new SubstantiationCalculationModelEventArgs(positionItem, typeof(DrugPurchaseCalculationModel)));
        }

        public void DeletePosition(DrugPurchaseRowModel deletingPosition)
        {
            CalculationList.Remove(deletingPosition);
        }

        public decimal? CalculatePrice(ISubstantiationRowModel row)
        {
            return CalculatePrice(row as DrugPurchaseRowModel);
        }

        protected decimal? CalculatePrice(DrugPurchaseRowModel row)
        {
            // With no source price at all the row has no price. A reference price of zero passes
            // this check, but GetMinPrice treats it as missing.
            if ((row.ComparableMarketPrice ?? row.ReferencePrice ?? row.ContractPrice ?? row.JnvlpSubPrice) == null)
            {
                return null;
            }

            var minPrice = GetMinPrice(row);
            decimal? wholesalePrice = null;
            if (minPrice != null)
            {
                // Tax and coefficient are fractions, and null counts as 0. For a minimum of 100
                // and VAT of 0.1, the price is 110 without the coefficient; with a coefficient of
                // 0.2 applied it is 100 × 1.2 × 1.1 = 132. Either way it is then rounded to
                // FinalPriceRounding digits.
                wholesalePrice = !row.CoefficientApplied
                    ? MathUtils.Round(minPrice.Value * (decimal.One + (row.ValueAddedTax ?? 0)), FinalPriceRounding)
                    : MathUtils.Round(minPrice.Value * (decimal.One + (row?.Coefficient ?? 0)) * (decimal.One + (row.ValueAddedTax ?? 0)),
                        FinalPriceRounding);
            }

            return wholesalePrice;
        }

        private decimal? GetMinPrice(DrugPurchaseRowModel row)
        {
            // A reference price of zero is treated as absent, so it can never become the minimum.
            var referencePrice = (row.ReferencePrice == decimal.Zero) ? null : row.ReferencePrice;
            decimal? minPrice = null;
            // With no positive trade count the plain minimum is taken, and decimal.MaxValue stands
            // in for each missing price. When every price is missing the result stays MaxValue and
            // is turned into null below.
            if (TradeCount == null || TradeCount <= 0 || (row.ComparableMarketPrice == null && referencePrice == null && row.ContractPrice == null && row.JnvlpSubPrice == null))
            {
                minPrice = Math.Min(row.ComparableMarketPrice ?? decimal.MaxValue,
                    Math.Min(referencePrice ?? decimal.MaxValue,
                        Math.Min(row.ContractPrice ?? decimal.MaxValue,
                            row.JnvlpSubPrice ?? decimal.MaxValue)));
            }
            else
            {            
                // Reaching this branch means at least one price is present, so the list is never
                // empty and Max cannot fail.
                List<decimal> list = new List<decimal>();

                if (row.ComparableMarketPrice != null) 
                    list.Add((decimal)row.ComparableMarketPrice);

                if (referencePrice != null) 
                    list.Add((decimal)referencePrice);

                if (row.ContractPrice != null) 
                    list.Add((decimal)row.ContractPrice);

                if (row.JnvlpSubPrice != null) 
                    list.Add((decimal)row.JnvlpSubPrice);
                                
                list.Sort();
                // TradeCount works as a zero-based index into the ascending prices. For prices 90,
                // 100 and 120, TradeCount 1 picks 100, and TradeCount 5 runs past the end and
                // falls back to the highest price, 120.
                minPrice = TradeCount >= list.Count ? list.Max() : list[(int)TradeCount];
            }
            return minPrice == decimal.MaxValue ? null : minPrice;
        }

        public DrugPurchaseRowModel AddPosition(SubstantiationPositionModel position, bool isMainMethod = false)
        {
            // The new row is not priced here; it is priced on its first PositionRowUpdated. No
            // check stops the same position from being added twice.
            var item = new DrugPurchaseRowModel(position) {IsMainMethod = isMainMethod};
            // This subscription is what makes edits on the row recompute its price and the total.
            item.PositionRowUpdated += PositionRowUpdated;

            CalculationList.Add(item);
            return item;
        }

        private void PositionPriceUpdated(object sender, SubstantiationCalculationModelEventArgs e)
        {
            // Sends a source row's new price to the matching column. Rows of any other type are
            // ignored.
            if (e.Row is ComparableMarketPriceRowModel)
            {
                SetComparableMarketPrice(e.Row as ComparableMarketPriceRowModel);
            }
            else if (e.Row is ContractRowModel)
            {
                SetContractPrice(e.Row as ContractRowModel);
            }
            else if (e.Row is MultipleJnvlpRowModel)
            {
                SetJnvlpPrice(e.Row as MultipleJnvlpRowModel);
            }
        }

        public void SetComparableMarketPrice(ComparableMarketPriceRowModel comparableMarketPriceRowModel)
        {
            // Copies the source row's own price into the drug row with the same position Id. When
            // there is no such row, nothing happens.
            var drugPurchaseComparableMarketPriceRowModel = CalculationList.FirstOrDefault(p => p.Id == comparableMarketPriceRowModel.Id);
            if (drugPurchaseComparableMarketPriceRowModel != null)
            {
                drugPurchaseComparableMarketPriceRowModel.ComparableMarketPrice = comparableMarketPriceRowModel.OwnPrice;
            }
        }

        public void SetContractPrice(ContractRowModel contractRowModel)
        {
            var drugPurchaseContractRowModel = CalculationList.FirstOrDefault(p => p.Id == contractRowModel.Id);
            if (drugPurchaseContractRowModel != null)
            {
                drugPurchaseContractRowModel.ContractPrice = contractRowModel.OwnPrice;
            }
        }

        public void SetJnvlpPrice(MultipleJnvlpRowModel multipleJnvlpRowModel)
        {
            var drugPurchaseJnvlpRowModel = CalculationList.FirstOrDefault(p => p.Id == multipleJnvlpRowModel.Id);
            if (drugPurchaseJnvlpRowModel != null)
            {
                drugPurchaseJnvlpRowModel.JnvlpSubPrice = multipleJnvlpRowModel.OwnPrice;
            }
        }

        public void SetTradeCount(int? tradeCount)
        {
            // Writes only the field, so no row is recomputed and no change is announced.
            // SetRepeatTrade below behaves the same way.
            _tradeCount = tradeCount;
        }

        public void ResetWholesaleCoefficient()
        {           
            // A null coefficient counts as 0 in CalculatePrice, so an applied coefficient then
            // multiplies the price by 1.
            foreach (var item in CalculationList)
            {
                item.Coefficient = null;
            }
        }

        public void SetRepeatTrade(bool repeatTrade)
        {
            _repeatTrade = repeatTrade;
        }

        public void CommitChanges(SubstantiationMethod method, PriceSubstantiation priceSubstantiation)
        {
            // The method-level flags are copied first, then the drug purchase source is looked up
            // by method Id and created if it does not exist.
            method.WithoutPurchase = WithoutPurchase;
            method.RepeatTrade = RepeatTrade;
            method.TradeCount = TradeCount;
            method.WithoutWholesaleCoefficient = WithoutWholesaleCoefficient;

            var drugPurchaseSource =
                priceSubstantiation.GetSources(method.Id,
                    SubstantiationSourceType.MedicamentPurchase)?.FirstOrDefault() ??
                priceSubstantiation.AddSource(method, SubstantiationSourceType.MedicamentPurchase);

            drugPurchaseSource.ParentId = method.Id;
            // Pairs of this source whose position no longer has a row are marked deleted before
            // the remaining rows write their pairs.
            foreach (var itemPositionPrice in priceSubstantiation.PositionSourcePairs.Where(p => p.SourceId == drugPurchaseSource.Id))
            {
                if (CalculationList.All(p => p.Id != itemPositionPrice.PositionId))
                {
                    itemPositionPrice.Delete();
                }
            }

            // The attached source models commit their own data before the drug purchase pairs are
            // written.
            foreach (var itemSource in CalculationData)
            {
                itemSource.CommitChanges(method, priceSubstantiation);
            }

            foreach (var drugPrice in CalculationList)
            {
                // Each row's pair gets its price (0 when the price is null), trade name and
                // coefficient state, and is marked as used. The row's position is also set to this
                // method as its main method.
                var positionSourcePair = priceSubstantiation.AddPositionSourcePair(drugPrice.Id,
                    drugPurchaseSource.Id, true);
                positionSourcePair.Price = drugPrice.OwnPrice ?? 0;
                positionSourcePair.TradeName = drugPrice.TradeName;
                positionSourcePair.Coefficient = drugPrice.Coefficient;
                positionSourcePair.CoefficientApplied = drugPrice.CoefficientApplied;
                positionSourcePair.UsedInCalculation = true;
                priceSubstantiation.SetMainMethod(drugPrice.Id, method.Id, true);
            }

            // Pairs flagged as both added and deleted are taken out of the list instead of being
            // left marked.
            priceSubstantiation.PositionSourcePairs.RemoveAll(p => p.IsDeleted && p.IsAdded);

            var positionReferences =
                priceSubstantiation.GetSources(method.Id,
                    SubstantiationSourceType.ReferenceMedicinalDrugPrice)?.FirstOrDefault() ??
                priceSubstantiation.AddSource(method,
                    SubstantiationSourceType.ReferenceMedicinalDrugPrice);
            drugPurchaseSource.ParentId = method.Id;

            // Only rows that have a reference price get a pair under the reference-price source; a
            // zero reference price is still written here.
            foreach (var drugPrice in CalculationList)
            {
                if (drugPrice.ReferencePrice != null)
                {
                    var positionSourcePair = priceSubstantiation.AddPositionSourcePair(drugPrice.Id,
                        positionReferences.Id, true);
                    positionSourcePair.Price = drugPrice.ReferencePrice ?? 0;
                }
            }
        }

        public void AddCalculationData(ISubstantiationCalculationModel item)
        {
            // Subscribes before adding the model, so price changes in it are copied into the
            // matching rows from now on.
            item.PositionOwnPriceUpdated += PositionPriceUpdated;

            CalculationData.Add(item);

            if (item is ComparableMarketPriceCalculationModel)
            {
                var comparableMarketPriceCalculationModel = item as ComparableMarketPriceCalculationModel;
                // Seeds the rows with the prices the source model already holds, because its
                // earlier updates were never seen here.
                foreach (var position in comparableMarketPriceCalculationModel.CalculationList)
                {
                    SetComparableMarketPrice(position);
                }

                // Turns off the comparable market model's VisibleApplySubstantiationPrice.
                comparableMarketPriceCalculationModel.VisibleApplySubstantiationPrice = false;
            }

            if (item is ContractCalculationModel)
            {
                var contractCalculationModel = item as ContractCalculationModel;
                foreach (var position in contractCalculationModel.CalculationList)
                {
                    SetContractPrice(position);
                    // Only contract rows present at this moment are subscribed; a change in their
                    // position list raises WarningUpdated. The model's WithDogovor is then set to
                    // true.
                    position.ContractPositionListChanged += ContractPositionListChanged;
                }

                contractCalculationModel.WithDogovor = true;
            }

            if (item is MultipleJnvlpCalculationModel)
            {
                foreach (var position in (item as MultipleJnvlpCalculationModel).CalculationList)
                {
                    SetJnvlpPrice(position);
                }
            }
        }
        private void ContractPositionListChanged(object sender, EventArgs e)
        {
            WarningUpdated?.Invoke(this, EventArgs.Empty);
        }

        public bool AllContractPositionWithoutPurchase()
        {
            // Returns false when no contract model is attached. An attached contract model with no
            // rows gives true, because All holds on an empty list.
            var item = CalculationData.FirstOrDefault(p => p is ContractCalculationModel) as ContractCalculationModel;
            if (item == null)
            {
                return false;
            }

            return item.CalculationList.All(p => p.WithoutPurchase);
        }

        public void CalculatePrices()
        {
            // Turns the wholesale coefficient on for every row. Cancelling clears the coefficients
            // first and then turns the flag off.
            foreach (var position in CalculationList)
            {
                position.CoefficientApplied = true;
            }
        }

        public void CancelCalculatePrices()
        {
            ResetWholesaleCoefficient();
            foreach (var position in CalculationList)
            {
                position.CoefficientApplied = false;
            }
        }

        public void ReportDateUpdated(DateTime? reportDate)
        {
            // Passes the report date on to the attached contract model, if there is one.
            var contract = CalculationData.FirstOrDefault(p => p is ContractCalculationModel);
            if (contract != null)
            {
                (contract as ContractCalculationModel).ReportDate = reportDate;
            }
        }

        public void SetPriceVisibilityMode()
        {
            // Writes the fields directly, so ShowPricesUpdated is not raised. Both columns become
            // visible only when some row has its coefficient applied, and both are hidden when
            // there are no rows.
            _showInternalPrices = _showFinalPrices = CalculationList.Any(p=>p.CoefficientApplied);
        }

        public bool HasErrorComparableMarketPrice()
        {
            var comparableMarketPrice = (CalculationData.FirstOrDefault(p => p is ComparableMarketPriceCalculationModel)) as
                ComparableMarketPriceCalculationModel;

            // True when the comparable market model exists and its list is null, or any of its
            // rows has fewer than three positive prices. For example, prices 10, 0 and 12 give
            // only two positive values, so that row counts as an error.
            return comparableMarketPrice != null &&
                   comparableMarketPrice.CalculationList?.Any(p =>
                       p.Prices.Count(x => x.Price > decimal.Zero) < 3) != false;
        }

        public bool AllWithoutPurchase()
        {
            var contract = (CalculationData.FirstOrDefault(p => p is ContractCalculationModel)) as
                ContractCalculationModel;

            // Like AllContractPositionWithoutPurchase, but it also returns false when the contract
            // model's list is null.
            return contract?.CalculationList != null && contract.CalculationList.All(p => p.WithoutPurchase);
        }

        public List<SubstantiationSourceModel> GetComparableMarketPriceSources()
        {
            // Returns null when no comparable market model is attached.
            return (CalculationData.FirstOrDefault(p => p is ComparableMarketPriceCalculationModel) as
                ComparableMarketPriceCalculationModel)?.Sources;
        }
    }
}
