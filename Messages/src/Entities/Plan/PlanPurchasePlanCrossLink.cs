/*
 * Serializes a link between two integer root ids on top of the base class's binary record, and can
 * make a copy with the same ids and row state. Write and Read both handle the base part first and
 * then the two ids in the same order, so a stream written by one is read back by the other.
 */
namespace Velvotra.Messages.Entities.Plan
{
    using System.Data;
    using System.IO;

    public class PlanPurchasePlanCrossLink : BaseDataClass
    {
        public int PlanPosRootId { get; set; }

        public int PurchasePositionRootId { get; set; }

        public PlanPurchasePlanCrossLink(Stream stream)
        {
            Read(stream);
        }

        public PlanPurchasePlanCrossLink()
        {
            // Only the parameterless constructor sets the previous row state to Unchanged. The
            // stream constructor takes its state from Read instead.
            _previousRowState = DataRowState.Unchanged;
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);

            _writer.Write(PlanPosRootId);
            _writer.Write(PurchasePositionRootId);
        }

        public sealed override void Read(Stream stream)
        {
            base.Read(stream);

            PlanPosRootId = _reader.ReadInt32();
            PurchasePositionRootId = _reader.ReadInt32();
        }

        /// <summary>
        /// Возвращает копию
        /// </summary>
        public PlanPurchasePlanCrossLink GetCopy()
        {
            return new PlanPurchasePlanCrossLink
                   {
                       PlanPosRootId = PlanPosRootId,
                       PurchasePositionRootId = PurchasePositionRootId,
                       RowState = RowState
                   };
        }
    }
}
