/*
 * Wraps a SubstantiationContractPosition for editing. The four cost fields SubPrice, SubQuantity,
 * ConsumablesCost and MaintenanceCost are held locally and raise PriceUpdated when they change.
 * Every other property reads straight through to the wrapped entity. The constructor seeds the
 * local fields from the entity; nothing here writes edits back to ContractPosition.
 */
namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{    
    using Velvotra.Messages;
    using Velvotra.Messages.Entities;
    using System;

    public class SubstantiationContractPositionModel
    {
        private decimal? _subPrice;
        private decimal? _subQuantity;
        private decimal? _consumablesCost;
        private decimal? _maintenanceCost;

        public int ContractPositionId => ContractPosition.ContractPositionId;
        public int SourcePositionId => ContractPosition.SourcePositionId;
        public SubstantiationContractPosition ContractPosition { get; private set; }

        public decimal? SubPrice
        {
            get
            {
                return _subPrice;
            }
            set
            {
                // object.Equals treats two nulls as equal and compares decimals by value, so
                // assigning an equal value raises nothing.
                if (object.Equals(_subPrice, value))
                    return;

                _subPrice = value;
                if (this.PriceUpdated != null)
                    this.PriceUpdated(this, EventArgs.Empty);
            }
        }
        public decimal? SubQuantity
        {
            get
            {
                return _subQuantity;
            }
            set
            {
                if (object.Equals(_subQuantity, value))
                    return;

                _subQuantity = value;
                if (this.PriceUpdated != null)
                    this.PriceUpdated(this, EventArgs.Empty);
            }
        }
        public decimal? ConsumablesCost
        {
            get
            {
                return _consumablesCost;
            }
            set
            {
                if (object.Equals(_consumablesCost, value))
                    return;

                _consumablesCost = value;
                if (this.PriceUpdated != null)
                    this.PriceUpdated(this, EventArgs.Empty);
            }
        }
        public decimal? MaintenanceCost
        {
            get
            {
                return _maintenanceCost;
            }
            set
            {
                if (object.Equals(_maintenanceCost, value))
                    return;

                _maintenanceCost = value;
                if (this.PriceUpdated != null)
                    this.PriceUpdated(this, EventArgs.Empty);
            }
        }

        public string Name => ContractPosition.Name;

        public string ContractReestrNumber => ContractPosition.ContractReestrNumber;

        public decimal ContractQuantity => ContractPosition.ContractQuantity;

        public decimal ContractPrice => ContractPosition.ContractPrice;

        public string OkpdCode => ContractPosition.OkpdCode;

        public string OkpdName => ContractPosition.OkpdName;

        public int? OkpdId => ContractPosition.OkpdId;

        public string OkpdDisplayName
        {
            get
            {
                // Empty when OkpdId is null; otherwise code in brackets then name, e.g. code 12.34
                // and name X give "[12.34] X".
                if (!OkpdId.HasValue)
                    return string.Empty;

                return $"[{OkpdCode}] {OkpdName}";
            }
        }

        /// <summary>
        /// Quantity times price, rounded to two decimals by MathUtils.Round, e.g. 3 × 10.50 =
        /// 31.50.
        /// </summary>
        public decimal Sum => MathUtils.Round(ContractQuantity * ContractPrice, 2);

        public bool HasProblems => ContractPosition.HasProblems;

        public bool IsDogovor => ContractPosition.IsDogovor;

        /// <summary>
        /// Starts with a no-op handler, so the setters can raise it before anyone subscribes.
        /// </summary>
        public event EventHandler PriceUpdated = (a, b) => { };

        public SubstantiationContractPositionModel(SubstantiationContractPosition pos)
        {
            // The entity is stored before the setters run. Each non-null value then raises
            // PriceUpdated, but at that point only the no-op handler is attached.
            this.ContractPosition = pos;

            this.SubPrice = pos.SubPrice;
            this.SubQuantity = pos.SubQuantity;
            this.ConsumablesCost = pos.ConsumablesCost;
            this.MaintenanceCost = pos.MaintenanceCost;
        }
    }


}
