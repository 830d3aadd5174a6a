/*
 * Row and calculation models for the single-basic-source price method, plus the event-argument
 * types they raise. SingleBasicSourceCalculationModel keeps a list of rows built from positions. A
 * row raises PositionRowUpdated when its price or main-method flag changes. The calculation model,
 * subscribed in AddPosition, then refreshes TotalSum and re-raises the change as
 * PositionOwnPriceUpdated with the row attached. CommitChanges writes the rows into the
 * PriceSubstantiation as position–source pairs of one SingleBasicSource and deletes saved
 * positions that no longer have a row.
 */
namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    using Velvotra.Common.WPF.Tools;
    using Velvotra.Messages;
    using Velvotra.Messages.Entities;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// One position in the calculation: Id, Name and Quantity come from the
    /// SubstantiationPositionModel at construction, while price, trade name and both flags are set
    /// afterwards.
    /// </summary>
    public class SingleBasicSourceRowModel : Notifier, ISubstantiationRowModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string TradeName { get; set; }

        protected bool _isMainMethod;
        public bool IsMainMethod
        {
            get
            {
                return _isMainMethod;
            }
            set
            {
                // Setting the same value again returns here, so neither PropertyChanged nor
                // PositionRowUpdated is raised.
                if (this.IsUnchanged(_isMainMethod, value))
                    return;

                _isMainMethod = value;
                this.OnPropertyChanged("IsMainMethod");

                if (this.PositionRowUpdated != null)
                    this.PositionRowUpdated(this, EventArgs.Empty);
            }
        }

        public decimal? Quantity { get; set; }

        protected decimal? _ownPrice;
        public decimal? OwnPrice
        {
            get
            {
                return _ownPrice;
            }
            set
            {
                if (this.IsUnchanged(_ownPrice, value))
                    return;

                _ownPrice = value;
                this.OnPropertyChanged("OwnPrice");
                // TotalSum is derived from OwnPrice, so its change is announced too; Quantity has
                // a plain setter and raises nothing.
                this.OnPropertyChanged("TotalSum");

                if (this.PositionRowUpdated != null)
                    this.PositionRowUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Null when either factor is null; e.g. OwnPrice 2.50 and Quantity 4 give 10.00.
        /// </summary>
        public decimal? TotalSum => this.OwnPrice * this.Quantity;

        protected bool _allowEdit;
        public bool AllowEdit
        {
            get
            {
                return _allowEdit;
            }
            set
            {
                if (this.IsUnchanged(_allowEdit, value))
                    return;

                _allowEdit = value;
                this.OnPropertyChanged("AllowEdit");
            }
        }

        public void SetOwnPrice(decimal? price)
        {
            this.OwnPrice = price;
        }

        public void SetTradeName(string tradeName)
        {
            this.TradeName = tradeName;
        }

        /// <summary>
        /// Starts with a no-op handler so raising it works before anyone subscribes.
        /// </summary>
        public event EventHandler PositionRowUpdated = (a, b) => { };

        public SingleBasicSourceRowModel(SubstantiationPositionModel position)
        {
            this.Id = position.Id;
            this.Name = position.Name;
            this.Quantity = position.Quantity;
        }
    }

    public class SingleBasicSourceCalculationModel : Notifier, ISubstantiationCalculationModel
    {
        protected List<SubstantiationPositionModel> _positions;

        /// <summary>
        /// Sums TotalSum over rows marked IsMainMethod only, and Sum skips null row totals. For
        /// example, main rows of 20 and 15 plus a non-main row of 50 give 35. With no main rows the
        /// result is 0.
        /// </summary>
        public decimal? TotalSum
        {
            get
            {
                if (!this.CalculationList.Any(p => p.IsMainMethod))
                    return 0;

                return this.CalculationList.Where(p => p.IsMainMethod).Sum(p => p.TotalSum);
            }
        }

        private bool _isEnabled = true;
        public void SetIsEnabled(bool isEnabled)
        {
            this.IsEnabled = isEnabled;
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (this.IsUnchanged(_isEnabled, value))
                    return;

                _isEnabled = value;
                this.OnPropertyChanged("IsEnabled");
            }
        }

        protected bool _allowEdit;
        public virtual bool AllowEdit
        {
            get
            {
                return _allowEdit;
            }
            set
            {
                if (this.IsUnchanged(_allowEdit, value))
                    return;

                _allowEdit = value;

                // Only rows already in CalculationList get the new flag; AddPosition does not set
                // it on rows added later.
                foreach (var row in this.CalculationList)
                    row.AllowEdit = _allowEdit;

                this.OnPropertyChanged("AllowEdit");
            }
        }

        public bool AllowSave => this.AllowEdit;
        public string CalculationMethodName { get; set; } = string.Empty;
        public bool HasNumericAmount { get; set; }
        public bool AllowSetMainMethod { get; set; } = true;
        public bool AllowEditOwnPrice { get; set; } = true;
        public bool AllowEditMainMethod { get; set; } = true;
        public bool AllowChangingPositionList { get; set; } = true;

        public int FinalPriceRounding { get; set; } = 2;

        public List<SingleBasicSourceRowModel> CalculationList { get; protected set; } = new List<SingleBasicSourceRowModel>();

        public event EventHandler<SubstantiationCalculationModelEventArgs> PositionOwnPriceUpdated = (a, b) => { };

        public SingleBasicSourceCalculationModel(List<SubstantiationPositionModel> positions)
        {
            // The caller's list is kept by reference; in this class only GetUnusedPositions reads
            // it.
            _positions = positions;
        }

        public List<SubstantiationPositionModel> GetUnusedPositions()
        {
            // Positions whose Id matches no row; returns null, not an empty list, when the model
            // was built with null positions.
            return _positions?.Where(p => this.CalculationList.All(x => x.Id != p.Id)).ToList();
        }

        public virtual SingleBasicSourceRowModel AddPosition(SubstantiationPositionModel position, bool isMainMethod = false)
        {
            // IsMainMethod is set in the initializer before the handler is attached, so that first
            // value raises nothing to this model.
            var newPositionRow = new SingleBasicSourceRowModel(position) { IsMainMethod = isMainMethod };
            newPositionRow.PositionRowUpdated += this.PositionRowUpdated;

            CalculationList.Add(newPositionRow);
            return newPositionRow;
        }

        public void DeletePosition(SingleBasicSourceRowModel deletingPosition)
        {            
            this.CalculationList.Remove(deletingPosition);
        }

        public void SetOwnPrice(int positionId, decimal? price)
        {
            // Matches the first row with this Id; an unknown Id does nothing.
            var calculationPosition = this.CalculationList.FirstOrDefault(p => p.Id == positionId);
            calculationPosition?.SetOwnPrice(price);
        }

        public void SetTradeName(int positionId, string tradeName)
        {
            var calculationPosition = this.CalculationList.FirstOrDefault(p => p.Id == positionId);
            calculationPosition?.SetTradeName(tradeName);
        }

        public virtual void PositionRowUpdated(object sender, EventArgs e)
        {
            // Senders other than a row are ignored, so neither TotalSum nor
            // PositionOwnPriceUpdated is raised for them.
            var row = sender as SingleBasicSourceRowModel;
            if (row == null)
                return;

            this.OnPropertyChanged("TotalSum");

            if (this.PositionOwnPriceUpdated != null)
                this.PositionOwnPriceUpdated(this, new SubstantiationCalculationModelEventArgs(row, typeof(SingleBasicSourceCalculationModel)));
        }

        public decimal? CalculatePrice(ISubstantiationRowModel row)
        {
            // Expects a SingleBasicSourceRowModel; the overload below reads its Id.
            return this.CalculatePrice(row as SingleBasicSourceRowModel);
        }

        public decimal? CalculatePrice(SingleBasicSourceRowModel row)
        {
            // Looks the row up by Id in CalculationList and returns that row's OwnPrice, or null
            // if no row has the Id.
            return this.CalculationList.FirstOrDefault(p => p.Id == row.Id)?.OwnPrice;
        }

        public void CommitChanges(SubstantiationMethod method, PriceSubstantiation priceSubstantiation)
        {
            // Reuses the method's first SingleBasicSource or creates one, so the source exists
            // before pairs are linked to it.
            var source = priceSubstantiation.GetSources(method.Id, Messages.Entities.SubstantiationSourceType.SingleBasicSource)?.FirstOrDefault() 
                            ?? priceSubstantiation.AddSource(method, Messages.Entities.SubstantiationSourceType.SingleBasicSource);

            // The ids are copied into a new list first, so the pairs query is not being enumerated
            // while DeletePlanPosition runs.
            var savedPositionIds = new List<int>(priceSubstantiation.GetPositionSourcePairs(source.Id).Select(p => p.PositionId));
            foreach (var positionId in savedPositionIds)
            {
                // A saved position with no matching row is deleted from the plan.
                if (CalculationList.All(p => !(p.Id == positionId)))
                    priceSubstantiation.DeletePlanPosition(positionId);
            }

            foreach (var calcPosition in CalculationList)
            {
                var pair = priceSubstantiation.AddPositionSourcePair(calcPosition.Id, source.Id, true);
                // A missing price is stored as 0.
                pair.Price = calcPosition.OwnPrice ?? 0;
                pair.TradeName = calcPosition.TradeName;

                // Each row's flag is written for this method, whether true or false.
                priceSubstantiation.SetMainMethod(calcPosition.Id, method.Id, calcPosition.IsMainMethod);
            }
        }
    }

    /// <summary>
    /// Carries the changed row and the type of calculation model that raised
    /// PositionOwnPriceUpdated.
    /// </summary>
    public class SubstantiationCalculationModelEventArgs : EventArgs
    {
        public ISubstantiationRowModel Row { get; private set; }
        public Type CalculationModelType { get; private set; }

        public SubstantiationCalculationModelEventArgs(ISubstantiationRowModel row, Type type)
        {
            this.Row = row;
            this.CalculationModelType = type;
        }
    }

    /// <summary>
    /// Payload of ReportDateUpdated, holding the new report date, which may be null.
    /// </summary>
    public class SubstantiationEventArgs : EventArgs
    {
        public DateTime? ReportDate { get; set; }
    }
}
