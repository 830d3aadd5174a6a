/*
 * Bundles one preliminary order with its price substantiation, payment calendar and child lists.
 * The whole set can be written to and rebuilt from a binary stream, checked for pending edits, and
 * have ApplyChanges passed down to every part. The stream constructor and Write walk the parts in
 * one fixed sequence, so a part added to one must go at the same spot in the other. Items created
 * here get negative temporary ids below every existing id. Deleting a new position, qualifier or
 * guarantee drops it from its list, while deleting any other only marks it, and positions are
 * re-sorted and renumbered after every add or delete.
 */
using Velvotra.Common;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.PreliminaryOrders;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities.PreliminaryOrders
{
    public class PreliminaryOrderData : BaseDataClass
    {
        public PreliminaryOrder Order { get; set; }
        /// <summary>
        /// Reads -1 without an order, and the setter then does nothing. ChangeHolderId must get the
        /// old id before it is overwritten; swapping the two lines would hand it the new id twice.
        /// </summary>
        public int Id { get => Order?.PreliminaryOrderId ?? -1; 
            set {
                if (Order != null)
                {
                    Substantiation.ChangeHolderId(Order.PreliminaryOrderId, value);
                    Order.PreliminaryOrderId = value;
                }
            }
        }
        /// <summary>
        /// Guarantees also count when only marked deleted, so deleting a saved guarantee makes the
        /// whole bundle report a change.
        /// </summary>
        public override bool IsChanged => Order.IsChanged ||
            Positions.Any(p => p.IsChanged) ||
            UniformEntity_CatalogKOKS.Any(p => p.IsChanged) ||
                Uniform_CustomerRequirement.Any(p => p.IsChanged) ||
                Uniform_Preference.Any(p => p.IsChanged) ||
                Qualifiers.Any(p => p.IsChanged) ||
                    Guarantees.Any(p => p.IsDeleted || p.IsChanged) ||
                    RestrictionSection.Any(p => p.IsChanged) ||
                    Order_Head.Any(p => p.IsChanged) ||
                    RequiredDocuments.Any(p => p.IsChanged) ||
                    Substantiation.IsChanged || PaymentCalendar.IsChanged;
        public List<string> StatusByCustomerRoles { get; set; }
        public List<Position> Positions { get; set; }
        public List<UniformEntity_CatalogKOKS> UniformEntity_CatalogKOKS { get; set; }
        public List<Uniform_CustomerRequirement> Uniform_CustomerRequirement { get; set; }
        public List<Uniform_Preference> Uniform_Preference { get; set; }
        public List<PreliminaryOrderQualifierYear> Qualifiers { get; set; }
        public List<Guarantee> Guarantees { get; set; }
        public List<PreliminaryOrderDocumentTable> Documents { get; set; }
        public List<Uniform_RestrictionSection> RestrictionSection { get; set; }
        public List<Uniform_Head> Order_Head { get; set; }
        public List<RequiredDocument> RequiredDocuments { get; set; }
        public PriceSubstantiation Substantiation { get; set; }
        public PaymentCalendar PaymentCalendar { get; set; }


        /// <summary>
        /// Every part starts empty rather than null, so the id helpers, IsChanged and Write can run
        /// on a fresh bundle.
        /// </summary>
        public PreliminaryOrderData()
        {
            StatusByCustomerRoles = new List<string>();
            Order = new PreliminaryOrder();
            Substantiation = new PriceSubstantiation();
            PaymentCalendar = new PaymentCalendar();
            Positions = new List<Position>();
            UniformEntity_CatalogKOKS = new List<UniformEntity_CatalogKOKS>();
            Uniform_CustomerRequirement = new List<Uniform_CustomerRequirement>();
            Uniform_Preference = new List<Uniform_Preference>();
            Qualifiers = new List<PreliminaryOrderQualifierYear>();
            Guarantees = new List<Guarantee>();
            Documents = new List<PreliminaryOrderDocumentTable>();
            RestrictionSection = new List<Uniform_RestrictionSection>();
            Order_Head = new List<Uniform_Head>();
            RequiredDocuments = new List<RequiredDocument>();
        }

        /// <summary>
        /// Reads in Write's order: roles, order, substantiation, calendar, then seven collections
        /// via GetCollectionFromStream. After those come guarantees, documents and required
        /// documents, each as an Int32 count followed by that many items. Every child reads the
        /// same stream, so one part out of turn misaligns all that follow.
        /// </summary>
        public PreliminaryOrderData(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // Roles come back lower-cased: written as "Admin Buyer", they read as ["admin",
            // "buyer"], and an empty list reads back as one empty string.
            StatusByCustomerRoles = _reader.ReadString().ToLower().Split(' ').ToList();
            Order = new PreliminaryOrder(stream);
            Substantiation = new PriceSubstantiation(stream);
            PaymentCalendar = new PaymentCalendar(stream);
            Positions = GetCollectionFromStream<Position>(stream);
            UniformEntity_CatalogKOKS = GetCollectionFromStream<UniformEntity_CatalogKOKS>(stream);
            Uniform_CustomerRequirement = GetCollectionFromStream<Uniform_CustomerRequirement>(stream);
            Uniform_Preference = GetCollectionFromStream<Uniform_Preference>(stream);
            Qualifiers = GetCollectionFromStream<PreliminaryOrderQualifierYear>(stream);
            RestrictionSection = GetCollectionFromStream<Uniform_RestrictionSection>(stream);
            Order_Head = GetCollectionFromStream<Uniform_Head>(stream);
            Guarantees = Guarantees ?? new List<Guarantee>();
            int count = _reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Guarantees.Add(new Guarantee(stream));
            }
            Documents = Documents ?? new List<PreliminaryOrderDocumentTable>();
            count = _reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Documents.Add(new PreliminaryOrderDocumentTable(stream));
            }
            RequiredDocuments = RequiredDocuments ?? new List<RequiredDocument>();
            count = _reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                RequiredDocuments.Add(new RequiredDocument(stream));
            }
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            // A role containing a space would be split into two on read.
            _writer.Write(string.Join(" ", StatusByCustomerRoles));
            Order.Write(stream);
            Substantiation.Write(stream);
            PaymentCalendar.Write(stream);
            SetCollectionToStream(Positions, stream);
            SetCollectionToStream(UniformEntity_CatalogKOKS, stream);
            SetCollectionToStream(Uniform_CustomerRequirement, stream);
            SetCollectionToStream(Uniform_Preference, stream);
            SetCollectionToStream(Qualifiers, stream);
            SetCollectionToStream(RestrictionSection, stream);
            SetCollectionToStream(Order_Head, stream);
            // The count goes first so the reader knows how many items follow; zero writes no
            // items.
            _writer.Write(Guarantees.Count);
            foreach (Guarantee guarantee in Guarantees)
            {
                guarantee.Write(stream);
            }
            _writer.Write(Documents.Count);
            foreach (PreliminaryOrderDocumentTable document in Documents)
            {
                document.Write(stream);
            }
            _writer.Write(RequiredDocuments.Count);
            foreach (RequiredDocument requiredDocuments in RequiredDocuments)
            {
                requiredDocuments.Write(stream);
            }
        }

        /// <summary>
        /// Forwards to the order, substantiation, calendar and each item of every child list; items
        /// marked deleted are not removed here.
        /// </summary>
        public override void ApplyChanges()
        {
            Order.ApplyChanges();
            Substantiation.ApplyChanges();
            PaymentCalendar.ApplyChanges();
            foreach (Position position in Positions)
            {
                position.ApplyChanges();
            }
            foreach (UniformEntity_CatalogKOKS okpd2 in UniformEntity_CatalogKOKS)
            {
                okpd2.ApplyChanges();
            }
            foreach (Uniform_CustomerRequirement customerRequirement in Uniform_CustomerRequirement)
            {
                customerRequirement.ApplyChanges();
            }
            foreach (Uniform_Preference preference in Uniform_Preference)
            {
                preference.ApplyChanges();
            }
            foreach (PreliminaryOrderQualifierYear qualifier in Qualifiers)
            {
                qualifier.ApplyChanges();
            }
            foreach (Guarantee position in Guarantees)
            {
                position.ApplyChanges();
            }
            foreach (PreliminaryOrderDocumentTable position in Documents)
            {
                position.ApplyChanges();
            }
            foreach (Uniform_RestrictionSection position in RestrictionSection)
            {
                position.ApplyChanges();
            }
            foreach (Uniform_Head position in Order_Head)
            {
                position.ApplyChanges();
            }
            foreach (RequiredDocument requiredDocument in RequiredDocuments)
            {
                requiredDocument.ApplyChanges();
            }
        }

        /// <summary>
        /// Builds a position without adding it. The id is one below the smallest existing id,
        /// capped at -1: ids {5, 7} give Math.Min(-1, 4) = -1 and ids {3, -1, -2} give -3, so it
        /// never matches a positive id or an earlier temporary one. The three flags copy the
        /// order's, or are false without an order.
        /// </summary>
        public Position GetNewPosition()
        {
            return new Position
            {
                Id = Positions.Any() ? Math.Min(-1, Positions.Min(p => p.Id) - 1) : -1,
                DrugPurchase = Order?.DrugPurchase ?? false,
                HasNumericAmount = Order?.HasNumericAmount ?? false,
                MedicalProduct = Order?.MedicalProduct ?? false
            };
        }

        /// <summary>
        /// Calls New() on the position before adding it, then re-sorts and renumbers the whole
        /// list.
        /// </summary>
        public void AddPosition(Position position)
        {
            position.New();
            Positions.Add(position);
            SortPosition();
        }

        /// <summary>
        /// A new position with this id is removed outright. If none was removed, the first position
        /// with the id is marked deleted and stays listed, and an unknown id changes nothing.
        /// Renumbering then skips the deleted one.
        /// </summary>
        public void DetelePosition(int id)
        {
            if (Positions.RemoveAll(p => p.Id == id && p.IsNew) == 0)
            {
                Positions.FirstOrDefault(p => p.Id == id)?.Delete();
            }
            SortPosition();
        }

        /// <summary>
        /// Null when the id is not found; otherwise a copy with a fresh temporary id, worked out as
        /// in GetNewPosition and not added to the list.
        /// </summary>
        public Position GetCopyPosition(int positionId)
        {
            return Positions.
                FirstOrDefault(p => p.Id == positionId)?
            .GetCopy(Positions.Any() ? Math.Min(-1, Positions.Min(p => p.Id) - 1) : -1);
        }

        /// <summary>
        /// Numbers only non-deleted positions 1, 2, 3 in sorted order; deleted ones keep their last
        /// Number. Ids [-2, 4, -1, 2] sort to [2, 4, -1, -2].
        /// </summary>
        private void SortPosition()
        {
            Positions.Sort(ComparePosition);
            int number = 0;
            foreach (Position position in Positions.Where(p => !p.IsDeleted))
            {
                position.Number = ++number;
            }
        }

        private static int ComparePosition(Position x, Position y)
        {
            return CompareId(x.Id, y.Id);
        }

        /// <summary>
        /// Positive ids come first in ascending order, then negative ids from -1 downward, which is
        /// creation order since each temporary id is lower than the last. For -1 and -2,
        /// a.CompareTo(b) is 1 and the negation puts -1 first. When one id is positive and the
        /// other negative, the positive sorts first.
        /// </summary>
        private static int CompareId(int a, int b)
        {
            if (a == b)
                return 0;
            if (a > 0 && b > 0)
                return a.CompareTo(b);
            if (a < 0 && b < 0)
                return -a.CompareTo(b);
            return a > 0 ? -1 : 1;
        }

        /// <summary>
        /// Overwrites any id the qualifier already has, including one from GetNewQualifier; unlike
        /// AddPosition it neither calls New() nor sorts or numbers.
        /// </summary>
        public void AddQualifier(PreliminaryOrderQualifierYear qualifier)
        {
            qualifier.Id = Qualifiers.Any() ? Math.Min(-1, Qualifiers.Min(p => p.Id) - 1) : -1;
            Qualifiers.Add(qualifier);
        }

        public PreliminaryOrderQualifierYear GetNewQualifier()
        {
            return new PreliminaryOrderQualifierYear
            {
                Id = Qualifiers.Any() ? Math.Min(-1, Qualifiers.Min(p => p.Id) - 1) : -1
            };
        }

        /// <summary>
        /// Same rule as DetelePosition: a new qualifier is removed, otherwise the first match is
        /// marked deleted; nothing is renumbered.
        /// </summary>
        public void DeleteQualifier(int id)
        {
            if (Qualifiers.RemoveAll(p => p.Id == id && p.IsNew) == 0)
            {
                Qualifiers.FirstOrDefault(p => p.Id == id)?.Delete();
            }
        }

        public PreliminaryOrderQualifierYear GetCopyQualifier(int qualifierId)
        {
            return Qualifiers.
                FirstOrDefault(p => p.Id == qualifierId)?
                .GetCopy(Qualifiers.Any() ? Math.Min(-1, Qualifiers.Min(p => p.Id) - 1) : -1);
        }

        /// <summary>
        /// Builds a calendar with id -1 for the given order, customer and OKTMO code; it does not
        /// replace the PaymentCalendar property.
        /// </summary>
        public PaymentCalendar GetNewPaymentCalendar(int orderId, int custId, string oktmo)
        {
            return new PaymentCalendar()
            {
                Id = -1,
                EntityId = orderId,
                CustId = custId,
                OKTMOCode = oktmo
            };
        }

        /// <summary>
        /// Returns the first guarantee of the type, forcing IsChanged on if it was marked deleted
        /// while leaving IsDeleted set. With none, a new one is added at once with a temporary ID
        /// in which a null ID counts as -1: IDs {10, null} give Math.Min(-1, -2) = -2.
        /// </summary>
        public Guarantee GetGuarantee(GuaranteeTypes guaranteeType)
        {
            Guarantee guarantee = Guarantees.FirstOrDefault(p => p.GuaranteeType == guaranteeType);
            if (guarantee != null)
            {
                guarantee.IsChanged = guarantee.IsDeleted || guarantee.IsChanged;
            }
            else
            {
                guarantee = new Guarantee
                {
                    GuaranteeType = guaranteeType,
                    ID = Guarantees.Any() ? Math.Min(-1, Guarantees.Min(p => p.ID ?? -1) - 1) : -1
                };
                Guarantees.Add(guarantee);
            }
            return guarantee;
        }

        /// <summary>
        /// With SystemUUID.Is223 set, the total is the order's Sum, or 0 without an order;
        /// otherwise it adds up Sum over qualifiers not marked deleted.
        /// </summary>
        public decimal GetQualifierSum()
        {
            return SystemUUID.Is223 ?
                Order?.Sum ?? 0M :
                Qualifiers.Where(p => !p.IsDeleted).Sum(p => p.Sum);
        }

        /// <summary>
        /// No guarantee of the type means no-op. If the first match is new, every guarantee of that
        /// type leaves the list; otherwise only the first match is marked deleted, which IsChanged
        /// then reports.
        /// </summary>
        public void DeleteGuarantee(GuaranteeTypes guaranteeType)
        {
            Guarantee guarantee = Guarantees.FirstOrDefault(p => p.GuaranteeType == guaranteeType);
            if(guarantee == null)
            {
                return;
            }
            if(guarantee.IsNew)
            {
                Guarantees.RemoveAll(p => p.GuaranteeType == guaranteeType);
                return;
            }
            guarantee.Delete();
        }
    }
}
