/*
 * Bundles the lookup lists for the joint-purchase template window and moves them through one
 * stream after the base directories data. The default constructor gives every list an empty value,
 * while the stream constructor replaces each one by reading the collections back in sequence.
 * Write must emit the eight lists in the same order the stream constructor reads them, since
 * nothing in the stream marks which list is which.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities.CoopCompTemplate
{
    /// <summary>
    /// Справочники окна шаблона совместной закупки. Списки в потоке идут в порядке объявления.
    /// </summary>
    public class CoopCompTemplateDirectories : BaseDirectories
    {
        public List<ObjectStatus> Status { get; set; }
        public List<MyItems> Owners { get; set; }
        public List<MyItems> DaysType { get; set; }
        public List<MyItems> AuthorizedAgences { get; set; }
        public List<PlanPeriod> PlanPeriods { get; set; }
        public List<PeriodType> PeriodTypes { get; set; }
        /// <summary>Способы обоснования цены: Id — SubstantiationMethodType, Name — наименование</summary>
        public List<MyItems> SubstantiationMethodTypes { get; set; }
        public List<SubstantiationFoundation> SubstantiationFoundations { get; set; }

        public CoopCompTemplateDirectories()
        {
            // Every list starts empty rather than null, so callers can Add to any list of a fresh
            // instance.
            Status = new List<ObjectStatus>();
            Owners = new List<MyItems>();
            DaysType = new List<MyItems>();
            AuthorizedAgences = new List<MyItems>();
            PlanPeriods = new List<PlanPeriod>();
            PeriodTypes = new List<PeriodType>();
            SubstantiationMethodTypes = new List<MyItems>();
            SubstantiationFoundations = new List<SubstantiationFoundation>();
        }

        public CoopCompTemplateDirectories(Stream stream)
            : base(stream)
        {
            // Lists are read right after the base part. MyItems appears four times, so swapping
            // Owners, DaysType, AuthorizedAgences or SubstantiationMethodTypes in only one of
            // Write and this constructor would fill the wrong list.
            Status = GetCollectionFromStream<ObjectStatus>(stream);
            Owners = GetCollectionFromStream<MyItems>(stream);
            DaysType = GetCollectionFromStream<MyItems>(stream);
            AuthorizedAgences = GetCollectionFromStream<MyItems>(stream);
            PlanPeriods = GetCollectionFromStream<PlanPeriod>(stream);
            PeriodTypes = GetCollectionFromStream<PeriodType>(stream);
            SubstantiationMethodTypes = GetCollectionFromStream<MyItems>(stream);
            SubstantiationFoundations = GetCollectionFromStream<SubstantiationFoundation>(stream);
        }

        public override void Write(Stream stream)
        {
            // base.Write comes first because the stream constructor calls base(stream) before it
            // reads any list.
            base.Write(stream);
            SetCollectionToStream(Status, stream);
            SetCollectionToStream(Owners, stream);
            SetCollectionToStream(DaysType, stream);
            SetCollectionToStream(AuthorizedAgences, stream);
            SetCollectionToStream(PlanPeriods, stream);
            SetCollectionToStream(PeriodTypes, stream);
            SetCollectionToStream(SubstantiationMethodTypes, stream);
            SetCollectionToStream(SubstantiationFoundations, stream);
        }
    }
}
