/*
 * Carries the reference lists used when editing a plan position (statuses, agencies, purchase
 * objects, periods, qualifiers, budgets, change reasons, measure units, document and day types)
 * and moves them through a binary stream. The stream constructor reads twelve collections in
 * exactly the order Write emits them. That order differs from the order in which the properties
 * are declared, so it must be preserved on both sides. CharacteristicChangeTypes is not part of
 * the stream and is not initialised by either constructor.
 */
using Velvotra.Common;
using Velvotra.Messages.Entities.Plan.Plan2014;
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities.Plan.TenderPlan2020
{
    public class PlanPos2020Dictionaries : BaseDirectories, IPositionDictionaries
    {
        public List<ObjectStatus> Status { get; set; } = new List<ObjectStatus>();
        public List<MyItems> AuthorizedAgences { get; set; } = new List<MyItems>();
        public List<PurchaseObject> PurchaseObjects { get; set; } = new List<PurchaseObject>();
        public List<PlanPeriod> PlanPeriods { get; set; } = new List<PlanPeriod>();
        public List<Velvotra.Common.Qualifier> Qualifiers { get; set; } = new List<Velvotra.Common.Qualifier>();
        public List<TypeBudget> BudgetTypes { get; set; } = new List<TypeBudget>();
        public List<CustomerBudget> CustomerBudgets { get; set; } = new List<CustomerBudget>();
        public List<PlanEditRezume> Rezumes { get; set; } = new List<PlanEditRezume>();
        public List<DrugChangeReason> ChangeReasonTypes { get; set; } = new List<DrugChangeReason>();
        public List<ObjectStatus> PositionStatusList { get; set; } = new List<ObjectStatus>();
        public List<TruMeasureUnitCross> TruMeasureUnitCross { get; set; } = new List<TruMeasureUnitCross>();
        public List<MyItems> DaysType { get; set; }

        public List<MyItems> DocumentTypes { get; set; }

        public List<MyItems> CharacteristicChangeTypes { get; set; }

        /// <summary>
        /// Only DaysType and DocumentTypes lack initializers, so the ?? fallbacks create lists only
        /// for those. CharacteristicChangeTypes stays null here.
        /// </summary>
        public PlanPos2020Dictionaries()
        {
            Status = Status ?? new List<ObjectStatus>();
            AuthorizedAgences = AuthorizedAgences ?? new List<MyItems>();
            PurchaseObjects = PurchaseObjects ?? new List<PurchaseObject>();
            PlanPeriods = PlanPeriods ?? new List<PlanPeriod>();
            Qualifiers = Qualifiers ?? new List<Velvotra.Common.Qualifier>();
            BudgetTypes = BudgetTypes ?? new List<TypeBudget>();
            Rezumes = Rezumes ?? new List<PlanEditRezume>();
            ChangeReasonTypes = ChangeReasonTypes ?? new List<DrugChangeReason>();
            TruMeasureUnitCross = TruMeasureUnitCross ?? new List<TruMeasureUnitCross>();
            DocumentTypes = DocumentTypes ?? new List<MyItems>();
            CustomerBudgets = CustomerBudgets ?? new List<CustomerBudget>();
            DaysType = DaysType ?? new List<MyItems>();
        }

        /// <summary>
        /// A reader created earlier is reused. Collections are read in the Write order
        /// (CustomerBudgets comes after DocumentTypes, not after BudgetTypes), and any change to
        /// one side must be made on the other.
        /// </summary>
        public PlanPos2020Dictionaries(Stream stream)
        {
            _reader = _reader ?? new BinaryReader(stream);
            Status = this.GetCollectionFromStream<ObjectStatus>(stream);
            AuthorizedAgences = this.GetCollectionFromStream<MyItems>(stream);
            PurchaseObjects = this.GetCollectionFromStream<PurchaseObject>(stream);
            PlanPeriods = this.GetCollectionFromStream<PlanPeriod>(stream);
            Qualifiers = this.GetCollectionFromStream<Velvotra.Common.Qualifier>(stream);
            BudgetTypes = this.GetCollectionFromStream<TypeBudget>(stream);
            Rezumes = this.GetCollectionFromStream<PlanEditRezume>(stream);
            ChangeReasonTypes = this.GetCollectionFromStream<DrugChangeReason>(stream);
            TruMeasureUnitCross = this.GetCollectionFromStream<TruMeasureUnitCross>(stream);
            DocumentTypes = this.GetCollectionFromStream<MyItems>(stream);
            CustomerBudgets = this.GetCollectionFromStream<CustomerBudget>(stream);
            DaysType = this.GetCollectionFromStream<MyItems>(stream);
        }

        /// <summary>
        /// The writer is created only once and reused on later calls.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = _writer ?? new BinaryWriter(stream);
            this.SetCollectionToStream(Status, stream);
            this.SetCollectionToStream(AuthorizedAgences, stream);
            this.SetCollectionToStream(PurchaseObjects, stream);
            this.SetCollectionToStream(PlanPeriods, stream);
            this.SetCollectionToStream(Qualifiers, stream);
            this.SetCollectionToStream(BudgetTypes, stream);
            this.SetCollectionToStream(Rezumes, stream);
            this.SetCollectionToStream(ChangeReasonTypes, stream);
            this.SetCollectionToStream(TruMeasureUnitCross, stream);
            this.SetCollectionToStream(DocumentTypes, stream);
            this.SetCollectionToStream(CustomerBudgets, stream);
            this.SetCollectionToStream(DaysType, stream);
        }

        public void Merge(IPositionDictionaries date)
        {
        }

    }
}
