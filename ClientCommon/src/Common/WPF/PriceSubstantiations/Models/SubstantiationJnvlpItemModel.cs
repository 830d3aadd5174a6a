/*
 * Editable copy of one Jnvlp entry tied to a position. It is built either from a saved
 * SubstantiationJnvlpItem or from a JNVLPItem chosen for a given position id. Both constructors
 * copy the same descriptive fields, and CopyTo writes them back onto a saved item.
 */
namespace Velvotra.Common.WPF.PriceSubstantiations.Models
{
    using Velvotra.Messages;
    using Velvotra.Messages.Entities;
    
    public class SubstantiationJnvlpItemModel
    {
        public int PositionId { get; set; }

        public int JnvlpId { get; set; }

        public string MNN { get; set; }

        public string Name { get; set; }

        public string Dosage { get; set; }

        public string Producer { get; set; }

        public decimal? Quantity { get; set; }

        public string ReestrNumber { get; set; }

        public string DateReg { get; set; }

        public decimal? MaxPrice { get; set; }

        /// <summary>
        /// Maximum price per unit of Quantity. It is null when Quantity is null, zero or negative,
        /// or when MaxPrice is null. E.g. MaxPrice 120 and Quantity 4 give 30.
        /// </summary>
        public decimal? EstimatedPrice => (Quantity == null || Quantity <= 0) ? null : (MaxPrice / Quantity);

        public SubstantiationJnvlpItemModel(SubstantiationJnvlpItem jvlpItem)
        {
            this.PositionId = jvlpItem.SourcePositionId;
            this.JnvlpId = jvlpItem.JnvlpId;
            this.MNN = jvlpItem.MNN;
            this.Name = jvlpItem.Name;
            this.Dosage = jvlpItem.Dosage;
            this.Producer = jvlpItem.Producer;
            this.Quantity = jvlpItem.Quantity;
            this.ReestrNumber = jvlpItem.ReestrNumber;
            this.DateReg = jvlpItem.DateReg;
            this.MaxPrice = jvlpItem.MaxPrice;
        }

        /// <summary>
        /// The position id comes from the caller, and the item's own Id becomes JnvlpId.
        /// </summary>
        public SubstantiationJnvlpItemModel(int positionId, JNVLPItem jvlpItem)
        {
            this.PositionId = positionId;
            this.JnvlpId = jvlpItem.Id;
            this.MNN = jvlpItem.MNN;
            this.Name = jvlpItem.Name;
            this.Dosage = jvlpItem.Dosage;
            this.Producer = jvlpItem.Producer;
            this.Quantity = jvlpItem.Quantity;
            this.ReestrNumber = jvlpItem.ReestrNumber;
            this.DateReg = jvlpItem.DateReg;
            this.MaxPrice = jvlpItem.MaxPrice;
        }

        /// <summary>
        /// PositionId and JnvlpId are not copied, so the target keeps its own links; EstimatedPrice
        /// is derived and not stored.
        /// </summary>
        public void CopyTo(SubstantiationJnvlpItem jnvlpItem)
        {
            jnvlpItem.MNN = this.MNN;
            jnvlpItem.Name = this.Name;
            jnvlpItem.Dosage = this.Dosage;
            jnvlpItem.Producer = this.Producer;
            jnvlpItem.Quantity = this.Quantity;
            jnvlpItem.ReestrNumber = this.ReestrNumber;
            jnvlpItem.DateReg = this.DateReg;
            jnvlpItem.MaxPrice = this.MaxPrice;
        }
    }
}
