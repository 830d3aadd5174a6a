/*
 * Holds an order's editable contents in binary-serializable form: positions, catalog, requirement,
 * preference, restriction and head lists, extra check requests, price substantiation, delivery and
 * payment calendars, required documents, an optional date and a flag. The stream constructor and
 * Write must handle the same fields in the same order, so adding or moving a field means changing
 * both. Positions and calendar entries created here get temporary negative ids below every
 * existing id. Positions are re-sorted and renumbered after each add or delete. Deleting a
 * position also clears the entries built from it in the delivery calendars.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Orders;

namespace Velvotra.Messages.Entities
{
    public class OrderData : BaseDataClass
    {
        public List<Position> Positions { get; set; }

        public List<UniformEntity_CatalogKOKS> Order_CatalogKOKS { get; set; }

        public List<Uniform_CustomerRequirement> Order_CustomerRequirement { get; set; }

        public List<Uniform_Preference> Order_Preference { get; set; }

        public List<Uniform_RestrictionSection> RestrictionSection { get; set; }

        public List<Uniform_Head> Order_Head { get; set; }

        public List<Uniform_Head> Order_HeadContractProject { get; set; }

        public List<OrderExtraCheckRequest> OrderExtraCheckRequests { get; set; }

        public PriceSubstantiation Substantiation { get; set; }

        public List<DeliveryCalendar> DeliveryCalendar { get; set; } = new List<DeliveryCalendar>();

        public List<PaymentCalendar> PaymentCalendar { get; set; } = new List<PaymentCalendar>();

        public PlanReadOnlyFields ReadOnlyFields { get; set; } = new PlanReadOnlyFields();

        public List<RequiredDocument> RequiredDocuments { get; set; }

        public DateTime? CompetitionFirstPublicDate { get; set; }

        public bool BuryatOrderEDOHeadSigned { get; set; }

        /// <summary>
        /// Only positions and required documents are checked, so edits made only in the other lists
        /// or in Substantiation leave this false.
        /// </summary>
        public override bool IsChanged => Positions.Any(p => p.IsChanged) ||
                                          RequiredDocuments.Any(p => p.IsChanged);

        public OrderData()
        {
            // Properties without an initializer are still null here, so these checks create their
            // lists, while those with initializers keep the instance already made; Substantiation
            // and OrderExtraCheckRequests are always replaced with fresh objects.
            Positions = Positions ?? new List<Position>();
            Order_CatalogKOKS = Order_CatalogKOKS ?? new List<UniformEntity_CatalogKOKS>();
            Order_CustomerRequirement = Order_CustomerRequirement ?? new List<Uniform_CustomerRequirement>();
            Order_Preference = Order_Preference ?? new List<Uniform_Preference>();
            RestrictionSection = RestrictionSection ?? new List<Uniform_RestrictionSection>();
            Order_Head = Order_Head ?? new List<Uniform_Head>();
            Order_HeadContractProject = Order_HeadContractProject ?? new List<Uniform_Head>();
            DeliveryCalendar = DeliveryCalendar ?? new List<DeliveryCalendar>();
            PaymentCalendar = PaymentCalendar ?? new List<PaymentCalendar>();
            ReadOnlyFields = ReadOnlyFields ?? new PlanReadOnlyFields();
            Substantiation = new PriceSubstantiation();
            RequiredDocuments = RequiredDocuments ?? new List<RequiredDocument>();
            OrderExtraCheckRequests = new List<OrderExtraCheckRequest>();
        }

        public OrderData(Stream stream)
        {
            // Fields are read in exactly the order Write emits them; any mismatch shifts every
            // later read and corrupts the rest of the object.
            _reader = new BinaryReader(stream);

            Positions = GetCollectionFromStream<Position>(stream);
            Order_CatalogKOKS = GetCollectionFromStream<UniformEntity_CatalogKOKS>(stream);
            Order_CustomerRequirement = GetCollectionFromStream<Uniform_CustomerRequirement>(stream);
            Order_Preference = GetCollectionFromStream<Uniform_Preference>(stream);
            RestrictionSection = GetCollectionFromStream<Uniform_RestrictionSection>(stream);
            Order_Head = GetCollectionFromStream<Uniform_Head>(stream);
            Order_HeadContractProject = GetCollectionFromStream<Uniform_Head>(stream);
            OrderExtraCheckRequests = GetCollectionFromStream<OrderExtraCheckRequest>(stream);
            ReadOnlyFields = new PlanReadOnlyFields(stream);
            Substantiation = new PriceSubstantiation(stream);
            DeliveryCalendar = GetCollectionFromStream<DeliveryCalendar>(stream);
            PaymentCalendar = GetCollectionFromStream<PaymentCalendar>(stream);

            // RequiredDocuments has no initializer and is still null at this point, so a list is
            // created before the count-prefixed items are appended.
            RequiredDocuments = RequiredDocuments ?? new List<RequiredDocument>();
            var count = _reader.ReadInt32();
            for (var i = 0; i < count; i++)
                RequiredDocuments.Add(new RequiredDocument(stream));

            // The date is stored as a presence flag followed by its ticks only when it is set;
            // DateTime.Kind is not stored, so a date read back has Unspecified kind.
            var isHasCompetitionFirstPublicDate = _reader.ReadBoolean();
            if (isHasCompetitionFirstPublicDate)
            {
                var ticks = _reader.ReadInt64();
                CompetitionFirstPublicDate = new DateTime(ticks);
            }

            BuryatOrderEDOHeadSigned = _reader.ReadBoolean();
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);

            SetCollectionToStream(Positions, stream);
            SetCollectionToStream(Order_CatalogKOKS, stream);
            SetCollectionToStream(Order_CustomerRequirement, stream);
            SetCollectionToStream(Order_Preference, stream);
            SetCollectionToStream(RestrictionSection, stream);
            SetCollectionToStream(Order_Head, stream);
            SetCollectionToStream(Order_HeadContractProject, stream);
            SetCollectionToStream(OrderExtraCheckRequests, stream);
            ReadOnlyFields.Write(stream);
            Substantiation.Write(stream);
            SetCollectionToStream(DeliveryCalendar, stream);
            SetCollectionToStream(PaymentCalendar, stream);
            // Required documents are written as an Int32 count followed by each item, matching the
            // loop in the stream constructor.
            _writer.Write(RequiredDocuments.Count);
            foreach (var rd in RequiredDocuments)
                rd.Write(stream);

            _writer.Write(CompetitionFirstPublicDate.HasValue);
            if (CompetitionFirstPublicDate.HasValue)
                _writer.Write(CompetitionFirstPublicDate.Value.Ticks);
            _writer.Write(BuryatOrderEDOHeadSigned);
        }

        /// <summary>
        /// Passes ApplyChanges to every child list and to Substantiation; ReadOnlyFields is not
        /// included.
        /// </summary>
        public override void ApplyChanges()
        {
            foreach (var item in Positions) item.ApplyChanges();
            foreach (var item in Order_CatalogKOKS) item.ApplyChanges();
            foreach (var item in Order_CustomerRequirement) item.ApplyChanges();
            foreach (var item in Order_Preference) item.ApplyChanges();
            foreach (var item in RestrictionSection) item.ApplyChanges();
            foreach (var item in Order_Head) item.ApplyChanges();
            foreach (var item in Order_HeadContractProject) item.ApplyChanges();
            foreach (var item in RequiredDocuments) item.ApplyChanges();
            foreach (var item in OrderExtraCheckRequests) item.ApplyChanges();
            Substantiation.ApplyChanges();
            foreach (var item in DeliveryCalendar) item.ApplyChanges();
            foreach (var item in PaymentCalendar) item.ApplyChanges();
        }

        public DeliveryCalendar GetNewDeliveryCalendar(int orderId, int custId)
        {
            // A new id sits below every existing id and is never above -1: for ids {4, 9} the
            // minimum minus one is 3, which is clamped to -1; for {4, -2} it gives -3; an empty
            // list gives -1.
            return new DeliveryCalendar
            {
                Id = DeliveryCalendar.Any()
                ? Math.Min(-1, DeliveryCalendar.Min(p => p.Id) - 1)
                : -1,
                EntityId = orderId,
                CustId = custId
            };
        }

        public PaymentCalendar GetNewPaymentCalendar(int orderId, int custId, string oktmo)
        {
            return new PaymentCalendar
            {
                Id = PaymentCalendar.Any()
                ? Math.Min(-1, PaymentCalendar.Min(p => p.Id) - 1)
                : -1,
                EntityId = orderId,
                CustId = custId,
                OKTMOCode = oktmo
            };
        }

        /// <summary>
        /// Uses the same negative id rule as the calendar factories; the position is only built
        /// here, not added, so AddPosition is still needed to store it.
        /// </summary>
        public Position GetNewPosition(bool drugPurchase, bool hasNumericAmount)
        {
            return new Position
            {
                Id = Positions.Any()
                ? Math.Min(-1, Positions.Min(p => p.Id) - 1)
                : -1,
                DrugPurchase = drugPurchase,
                HasNumericAmount = hasNumericAmount,
            };
        }

        /// <summary>
        /// Marks the position as new and appends it, then re-sorts and renumbers so that Number
        /// stays sequential.
        /// </summary>
        public void AddPosition(Position position)
        {
            position.New();
            Positions.Add(position);
            SortPosition();
        }

        public void DeletePosition(int id)
        {
            // A position flagged IsNew is removed outright; otherwise it stays in the list and is
            // flagged through Delete; an unknown id changes nothing here.
            if (Positions.RemoveAll(p => p.Id == id && p.IsNew) == 0)
                Positions.FirstOrDefault(p => p.Id == id)?.Delete();

            // Each delivery calendar drops the entries created from this position and, after the
            // renumbering, re-sorts its stage positions.
            DeliveryCalendar.ForEach(d => d.DeletePositionByCreatedFrom(id));

            SortPosition();

            DeliveryCalendar
                .ForEach(d => d.SortStagePositions());
        }

        /// <summary>
        /// Returns null when no position has the id; otherwise it returns a copy that carries a
        /// fresh negative id under the same rule.
        /// </summary>
        public Position GetCopyPosition(int positionId) =>
            Positions.FirstOrDefault(p => p.Id == positionId)
                ?.GetCopy(Positions.Any()
                    ? Math.Min(-1, Positions.Min(p => p.Id) - 1)
                    : -1);

        /// <summary>
        /// Positive ids come first in ascending order, then negative ids from -1 downward, so new
        /// items follow in the order they were created; Number then runs 1, 2, 3 over non-deleted
        /// positions only, and deleted ones keep their old Number.
        /// </summary>
        private void SortPosition()
        {
            Positions.Sort(ComparePosition);
            var counter = 0;
            foreach (var position in Positions.Where(p => !p.IsDeleted))
                position.Number = ++counter;
        }

        private static int ComparePosition(Position x, Position y)
            => CompareId(x.Id, y.Id);

        /// <summary>
        /// For two negative ids the comparison is reversed: a = -1, b = -3 gives -(1) = -1, so -1
        /// sorts first; any positive id sorts before any negative one.
        /// </summary>
        private static int CompareId(int a, int b)
        {
            if (a == b)
                return 0;
            if (a > 0 && b > 0)
                return a.CompareTo(b);
            if (a < 0 && b < 0)
                return -a.CompareTo(b);
            if (a > 0)
                return -1;
            return 1;
        }

        public Position GetPosition(int id) => Positions.FirstOrDefault(p => p.Id == id);

        public Position GetNewPosition() => new Position
        {
            Id = Positions.Any()
                ? Math.Min(-1, Positions.Min(p => p.Id) - 1)
                : -1,
        };

        /// <summary>
        /// Positions flagged deleted stay in the list, so they are excluded from the count.
        /// </summary>
        public int GetPositionCount() => Positions.Count(p => !p.IsDeleted);

        /// <summary>
        /// pos is copied even when it is not in Positions; the copy gets the next negative id.
        /// </summary>
        public Position CreateCopy(Position pos)
        {
            var newId = Positions.Any()
                ? Math.Min(-1, Positions.Min(p => p.Id) - 1)
                : -1;

            return pos.GetCopy(newId);
        }
    }
}
