/*
 * Holds the lookup lists a purchase position editor needs, plus a list of text messages, and
 * carries them across a stream. Write puts the eleven lists out in a fixed order and then the
 * messages as a single string. The stream constructor reads them back in that same order, so the
 * two sequences must change together. Messages travel joined by '#', and empty entries are dropped
 * when they are read back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    public class PurchasePositionDirectories : BaseDirectories
    {
        /// <summary>
        /// Source for StatusForStatus, which turns each entry into a text/value pair.
        /// </summary>
        public List<ObjectStatus> Status { get; set; }
        public List<PurchaseObject> PurchaseObjects { get; set; }
        public List<PeriodType> DeliveryPeriods { get; set; }
        public List<MyItems> InvestPrograms { get; set; }
        public List<PurchasePlanPeriod> PlanPeriods { get; set; }
        public List<TypeBudget> BudgetTypes { get; set; }
        public List<Qualifier> Qualifiers { get; set; }
        public List<MyItems> DeliveryDates { get; set; }
        public List<MyItems> EditRezumes { get; set; }
        public List<MyItems> WorkTypes { get; set; }
        public List<PurchasePlanSpecialGroup> SpecialGroups { get; set; }
        public List<string> MessageList { get; set; }

        public List<MyItems> StatusForStatus
        {
            get
            {
                // Builds a new list on every read, so changes to the result do not reach Status.
                return this.Status.Select(status => new MyItems(status.Text, status.Status)).ToList();
            }
        }

        public override void Write(Stream stream)
        {
            // Keeps a writer that already exists and wraps the stream only when there is none, so
            // each later write goes through one writer.
            _writer = _writer ?? new BinaryWriter(stream);

            // The order of these calls is the wire format, and it has to match the order of reads
            // in the stream constructor.
            SetCollectionToStream(this.Status, stream);
            SetCollectionToStream(this.PurchaseObjects, stream);
            SetCollectionToStream(this.DeliveryPeriods, stream);
            SetCollectionToStream(this.InvestPrograms, stream);
            SetCollectionToStream(this.PlanPeriods, stream);
            SetCollectionToStream(this.BudgetTypes, stream);
            SetCollectionToStream(this.Qualifiers, stream);
            SetCollectionToStream(this.DeliveryDates, stream);
            SetCollectionToStream(this.EditRezumes, stream);
            SetCollectionToStream(this.WorkTypes, stream);
            SetCollectionToStream(this.SpecialGroups, stream);
            // Example: ["a", "", "b"] is written as "a##b" and read back as ["a", "b"]. An empty
            // list is written as an empty string and comes back as an empty list.
            _writer.Write(string.Join("#", MessageList));
        }

        /// <summary>
        /// Every list starts empty rather than null, so Write and StatusForStatus work on a fresh
        /// instance.
        /// </summary>
        public PurchasePositionDirectories()
        {
            this.Status = new List<ObjectStatus>();
            this.PurchaseObjects = new List<PurchaseObject>();
            this.DeliveryPeriods = new List<PeriodType>();
            this.InvestPrograms = new List<MyItems>();
            this.PlanPeriods = new List<PurchasePlanPeriod>();
            this.BudgetTypes = new List<TypeBudget>();
            this.Qualifiers = new List<Qualifier>();
            this.DeliveryDates = new List<MyItems>();
            this.EditRezumes = new List<MyItems>();
            this.WorkTypes = new List<MyItems>();
            this.SpecialGroups = new List<PurchasePlanSpecialGroup>();
            this.MessageList = new List<string>();
        }

        public PurchasePositionDirectories(Stream stream)
        {
            // Each collection is read in the order Write produced, and one read out of order
            // shifts every later field.
            _reader = _reader ?? new BinaryReader(stream);
            this.Status = this.GetCollectionFromStream<ObjectStatus>(stream);
            this.PurchaseObjects = this.GetCollectionFromStream<PurchaseObject>(stream);
            this.DeliveryPeriods = this.GetCollectionFromStream<PeriodType>(stream);
            this.InvestPrograms = this.GetCollectionFromStream<MyItems>(stream);
            this.PlanPeriods = this.GetCollectionFromStream<PurchasePlanPeriod>(stream);
            this.BudgetTypes = this.GetCollectionFromStream<TypeBudget>(stream);
            this.Qualifiers = this.GetCollectionFromStream<Qualifier>(stream);
            this.DeliveryDates = this.GetCollectionFromStream<MyItems>(stream);
            this.EditRezumes = this.GetCollectionFromStream<MyItems>(stream);
            this.WorkTypes = this.GetCollectionFromStream<MyItems>(stream);
            this.SpecialGroups = this.GetCollectionFromStream<PurchasePlanSpecialGroup>(stream);

            // Splits on '#' and drops empty pieces, so neither an empty message nor an empty list
            // survives the round trip as an entry.
            this.MessageList = _reader.ReadString().Split('#').Where(p => !string.IsNullOrEmpty(p)).ToList();
        }
    }
}
