/*
 * Holds eleven lookup lists and carries them through a binary stream. The stream constructor fills
 * each list in a fixed order from a count and then that many items, each built from the same
 * stream. Write emits the counts and lets each item write itself in the same order. The
 * class-level reader and writer handle only the counts, and the element types handle their own
 * bytes, so each element's reader must take exactly what its writer produced. Data-contract
 * serialization uses the attributed fields and properties instead of this stream format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;
using Velvotra.Messages.MeasureUnits;
using Velvotra.Messages.Entities.Plan.Plan2014;

namespace Velvotra.Messages.Entities
{
    // Контейнер для справочников
    [DataContract]
    public class DogovorInfo : ISerializable
    {
        /// <summary>
        /// Every list starts empty rather than null, so a default instance can be written at once,
        /// with each list written as a count of zero.
        /// </summary>
        [DataMember(Name = "_ground")]
        private List<Ground> _ground = new List<Ground>();
        [DataMember(Name = "_measureUnits")]
        private List<MeasureUnit> _measureUnits = new List<MeasureUnit>();
        [DataMember(Name = "_qualifiers")]
        private List<Qualifier> _qualifiers = new List<Qualifier>();
        [DataMember(Name = "_performers")]
        private List<Performer> _performers = new List<Performer>();
        [DataMember(Name = "_statuses")]
        private List<DogovorStatus> _statuses = new List<DogovorStatus>();
        [DataMember(Name = "_identicalPlaceNames")]
        private List<IdenticalPlaceNames> _identicalPlaceNames = new List<IdenticalPlaceNames>();
        [DataMember(Name = "_municipalTypes")]
        private List<MunicipalType> _municipalTypes = new List<MunicipalType>();
        [DataMember(Name = "_tradePlatforms")]
        private List<MyItems> _tradePlatforms = new List<MyItems>();
        [DataMember(Name = "_reasonsForDecision")]
        private List<MyItems> _reasonsForDecision = new List<MyItems>();
        [DataMember(Name = "_budgetTypes")]
        private List<TypeBudget> _budgetTypes = new List<TypeBudget>();
        [DataMember(Name = "_dogovorTypes")]
        private List<MyItems> _dogovorTypes = new List<MyItems>();

        /// <summary>
        /// Returns the live list, not a copy, so adding to or removing from it changes what Write
        /// will emit.
        /// </summary>
        [DataMember(Name = "Ground")]
        public List<Ground> Ground
        {
            get { return _ground; }
            // Replaces the list reference, and the new list is the one Write serializes from then
            // on.
            set { _ground = value; }
        }

        [DataMember(Name = "MeasureUnits")]
        public List<MeasureUnit> MeasureUnits
        {
            get { return _measureUnits; }
            set { _measureUnits = value; }
        }

        [DataMember(Name = "Qualifiers")]
        public List<Qualifier> Qualifiers
        {
            get { return _qualifiers; }
            set { _qualifiers = value; }
        }

        [DataMember(Name = "Performers")]
        public List<Performer> Performers
        {
            get { return _performers; }
            set { _performers = value; }
        }

        [DataMember(Name = "Statuses")]
        public List<DogovorStatus> Statuses
        {
            get { return _statuses; }
            set { _statuses = value; }
        }

        [DataMember(Name = "IdenticalPlaceNames")]
        public List<IdenticalPlaceNames> IdenticalPlaceNames
        {
            get { return _identicalPlaceNames; }
            set { _identicalPlaceNames = value; }
        }

        [DataMember(Name = "MunicipalTypes")]
        public List<MunicipalType> MunicipalTypes
        {
            get { return _municipalTypes; }
            set { _municipalTypes = value; }
        }

        [DataMember(Name = "TradePlatforms")]
        public List<MyItems> TradePlatforms
        {
            get { return _tradePlatforms; }
            set { _tradePlatforms = value; }
        }

        [DataMember(Name = "ReasonsForDecision")]
        public List<MyItems> ReasonsForDecision
        {
            get { return _reasonsForDecision; }
            set { _reasonsForDecision = value; }
        }

        [DataMember(Name = "BudgetTypes")]
        public List<TypeBudget> BudgetTypes
        {
            get { return _budgetTypes; }
            set { _budgetTypes = value; }
        }

        [DataMember(Name = "DogovorTypes")]
        public List<MyItems> DogovorTypes
        {
            get { return _dogovorTypes; }
            set { _dogovorTypes = value; }
        }

        /// <summary>
        /// Relies on the field initializers alone, so all eleven lists exist and are empty.
        /// </summary>
        public DogovorInfo()
        {

        }

        /// <summary>
        /// The eleven lists are read in this fixed order, each as a count followed by its items.
        /// Write must use the same order, or every list after a mismatch is misread.
        /// </summary>
        public DogovorInfo(Stream stream)
        {
            // The counts are read through this reader, but items are read from the raw stream, so
            // the two take turns at the same stream position.
            BinaryReader sr = new BinaryReader(stream);
            // A count of zero or less skips the loop and leaves the list empty; for example, a
            // leading 0 means no Ground items, and the next four bytes are the MeasureUnits count.
            int count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each Ground constructor continues at the byte after the count and must stop
                // exactly where its record ends, or the next count is read from the middle of item
                // data.
                _ground.Add(new Ground(stream));
            }

            count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _measureUnits.Add(new MeasureUnit(stream));
            }

            count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _qualifiers.Add(new Qualifier(stream));
            }

            count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _performers.Add(new Performer(stream));
            }

            count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _statuses.Add(new DogovorStatus(stream));
            }

            count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _identicalPlaceNames.Add(new IdenticalPlaceNames(stream));
            }

            count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _municipalTypes.Add(new MunicipalType(stream));
            }

            // TradePlatforms, ReasonsForDecision and DogovorTypes share the MyItems type, so only
            // their position tells them apart. Swapping two of them would not fail; it would load
            // the wrong data.
            count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _tradePlatforms.Add(new MyItems(stream));
            }

            count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                _reasonsForDecision.Add(new MyItems(stream));
            }

            count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // BudgetTypes has its own element type, but it sits between two MyItems lists, so
                // moving it also shifts which MyItems list is read before and after it.
                _budgetTypes.Add(new TypeBudget(stream));
            }

            count = sr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // DogovorTypes is the last section, so reading stops right after its final item
                // and leaves the stream positioned for whatever the caller reads next.
                _dogovorTypes.Add(new MyItems(stream));
            }
        }

        /// <summary>
        /// Every list must be non-null, or reading Count throws. Items are written through the same
        /// stream after the count.
        /// </summary>
        public void Write(Stream stream)
        {
            // The writer is not disposed here, because disposing a BinaryWriter closes the
            // underlying stream that the items and the caller still use.
            BinaryWriter sw = new BinaryWriter(stream);

            // The count is written as a 32-bit integer to match ReadInt32; three Ground items give
            // a count of 3 followed by three Ground records.
            sw.Write(_ground.Count);
            foreach (Ground p in _ground)
            {
                // Items get the raw stream rather than this writer, so their bytes land right
                // after the count, and a null entry in the list throws here.
                p.Write(stream);
            }

            sw.Write(_measureUnits.Count);
            foreach (MeasureUnit p in _measureUnits)
            {
                p.Write(stream);
            }

            sw.Write(_qualifiers.Count);
            foreach (Qualifier p in _qualifiers)
            {
                p.Write(stream);
            }

            sw.Write(_performers.Count);
            foreach (Performer p in _performers)
            {
                p.Write(stream);
            }

            sw.Write(_statuses.Count);
            foreach (DogovorStatus p in _statuses)
            {
                p.Write(stream);
            }

            sw.Write(_identicalPlaceNames.Count);
            foreach (IdenticalPlaceNames p in _identicalPlaceNames)
            {
                p.Write(stream);
            }

            sw.Write(_municipalTypes.Count);
            foreach (MunicipalType p in _municipalTypes)
            {
                p.Write(stream);
            }

            // The three MyItems lists are written as TradePlatforms, ReasonsForDecision, then
            // DogovorTypes after BudgetTypes, the same order the reader assigns them.
            sw.Write(_tradePlatforms.Count);
            foreach (MyItems p in _tradePlatforms)
            {
                p.Write(stream);
            }

            sw.Write(_reasonsForDecision.Count);
            foreach (MyItems p in _reasonsForDecision)
            {
                p.Write(stream);
            }

             sw.Write(_budgetTypes.Count);
            foreach (TypeBudget p in _budgetTypes)
            {
                p.Write(stream);
            }

             // Nothing follows this section, so the record ends with the last DogovorTypes item
             // and has no trailing marker or total length.
             sw.Write(_dogovorTypes.Count);
            foreach (MyItems p in _dogovorTypes)
            {
                p.Write(stream);
            }
        }

    }
}
