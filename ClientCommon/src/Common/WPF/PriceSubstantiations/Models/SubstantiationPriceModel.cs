/*
 * Holds one price figure and two cost figures tied to a source. Each setter raises its own event
 * only when the value actually changes. Subscribers can recalculate totals without hearing about
 * repeated assignments.
 */
using System;

namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    public class SubstantiationPriceModel
    {
        private decimal? _price;
        private decimal? _consumablesCost;
        private decimal? _maintenanceCost;

        public decimal? Price
        {
            get { return _price; }
            set
            {
                // Equals on decimal? treats null and null as equal and compares numbers by value,
                // so assigning 1.00 over 1.0 raises nothing.
                if (Equals(_price, value))
                    return;

                _price = value;
                PriceUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public decimal? ConsumablesCost
        {
            get { return _consumablesCost; }
            set
            {
                if (Equals(_consumablesCost, value))
                    return;

                _consumablesCost = value;
                ConsumablesCostUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public decimal? MaintenanceCost
        {
            get { return _maintenanceCost; }
            set
            {
                if (Equals(_maintenanceCost, value))
                    return;

                _maintenanceCost = value;
                MaintenanceCostUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public SubstantiationSourceModel Source { get; }

        /// <summary>
        /// Each event starts with an empty handler, so it is never null even after all subscribers
        /// detach.
        /// </summary>
        public event EventHandler PriceUpdated = (a, b) => { };

        public event EventHandler ConsumablesCostUpdated = (a, b) => { };

        public event EventHandler MaintenanceCostUpdated = (a, b) => { };

        public SubstantiationPriceModel(SubstantiationSourceModel source)
        {
            Source = source;
        }

        /// <summary>
        /// Sets the field directly, so the initial price raises no PriceUpdated.
        /// </summary>
        public SubstantiationPriceModel(decimal? price, SubstantiationSourceModel source)
        {
            _price = price;
            Source = source;
        }
    }
}
