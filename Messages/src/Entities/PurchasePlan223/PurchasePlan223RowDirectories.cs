/*
 * Holds thirteen lists for a purchase plan row, such as statuses, categories, methods, units,
 * currencies and budget types, and moves them through a binary stream. Write and the stream
 * constructor both use the base class's collection helpers in one fixed sequence. Reordering or
 * adding a list on one side alone shifts every later list on read. The default constructor gives
 * every list an empty instance so a fresh object can be written at once.
 */
using Velvotra.Common;
using Velvotra.Messages.Entities.Plan;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities.PurchasePlan223
{
    public class PurchasePlan223RowDirectories : BaseDirectories
    {
        public List<MyItems> Status { get; set; }
        public List<MyItems> PurchaseCategories { get; set; }
        public List<PurchaseMethod> PurchaseMethods { get; set; }
        public List<MyItems> MeasureUnits { get; set; }
        public List<MyItems> Preferences { get; set; }
        public List<MyItems> Constraint { get; set; }
        public List<MyItems> Currency { get; set; }
        public List<MyItems> EditRezumes { get; set; }
        public List<MyItems> DeliveryWorks { get; set; }
        public List<Qualifier> Qualifiers { get; set; }
        public List<TypeBudget> BudgetTypes { get; set; }
        public List<MyItems> BudgetFinanceTypes { get; set; }

        /// <summary>
        /// Rebuilt on every read: each status becomes a new MyItems from its Value and Name, so
        /// changes to the returned list or its items leave Status untouched.
        /// </summary>
        public List<MyItems> StatusForStatus => Status
                .Select(status => new MyItems(status.Value, status.Name))
                .ToList();

        public List<CompetitionTypeJustification> CompetitionTypeJustifications { get; set; }

        /// <summary>
        /// CompetitionTypeJustifications goes before BudgetFinanceTypes here, matching the read
        /// order rather than the order the properties are declared in; keep the two sequences
        /// identical.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = _writer ?? new BinaryWriter(stream);
            SetCollectionToStream(Status, stream);
            SetCollectionToStream(PurchaseCategories, stream);
            SetCollectionToStream(PurchaseMethods, stream);
            SetCollectionToStream(MeasureUnits, stream);
            SetCollectionToStream(Preferences, stream);
            SetCollectionToStream(Constraint, stream);
            SetCollectionToStream(Currency, stream);
            SetCollectionToStream(EditRezumes, stream);
            SetCollectionToStream(DeliveryWorks, stream);
            SetCollectionToStream(Qualifiers, stream);
            SetCollectionToStream(BudgetTypes, stream);
            SetCollectionToStream(CompetitionTypeJustifications, stream);
            SetCollectionToStream(BudgetFinanceTypes, stream);
        }

        /// <summary>
        /// Creates every list empty, so StatusForStatus on a fresh instance returns an empty list.
        /// </summary>
        public PurchasePlan223RowDirectories()
        {
            Status = new List<MyItems>();
            PurchaseCategories = new List<MyItems>();
            PurchaseMethods = new List<PurchaseMethod>();
            MeasureUnits = new List<MyItems>();
            Preferences = new List<MyItems>();
            Constraint = new List<MyItems>();
            Currency = new List<MyItems>();
            EditRezumes = new List<MyItems>();
            Qualifiers = new List<Qualifier>();
            BudgetTypes = new List<TypeBudget>();
            CompetitionTypeJustifications = new List<CompetitionTypeJustification>();
            DeliveryWorks = new List<MyItems>();
            BudgetFinanceTypes = new List<MyItems>();
        }

        /// <summary>
        /// Reads the lists in Write's order: Status through DeliveryWorks, then Qualifiers,
        /// BudgetTypes, CompetitionTypeJustifications and BudgetFinanceTypes. A reader is only
        /// created when none is set yet.
        /// </summary>
        public PurchasePlan223RowDirectories(Stream stream)
        {
            _reader = _reader ?? new BinaryReader(stream);
            Status = GetCollectionFromStream<MyItems>(stream);
            PurchaseCategories = GetCollectionFromStream<MyItems>(stream);
            PurchaseMethods = GetCollectionFromStream<PurchaseMethod>(stream);
            MeasureUnits = GetCollectionFromStream<MyItems>(stream);
            Preferences = GetCollectionFromStream<MyItems>(stream);
            Constraint = GetCollectionFromStream<MyItems>(stream);
            Currency = GetCollectionFromStream<MyItems>(stream);
            EditRezumes = GetCollectionFromStream<MyItems>(stream);
            DeliveryWorks = GetCollectionFromStream<MyItems>(stream);
            Qualifiers = GetCollectionFromStream<Qualifier>(stream);
            BudgetTypes = GetCollectionFromStream<TypeBudget>(stream);
            CompetitionTypeJustifications = GetCollectionFromStream<CompetitionTypeJustification>(stream);
            BudgetFinanceTypes = GetCollectionFromStream<MyItems>(stream);
        }
    }
}
