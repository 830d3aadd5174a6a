/*
 * Bundles one contract's positions, qualifiers, executions, closing records, plan qualifiers,
 * termination and close qualifiers, and optionally the contract itself. It moves them through a
 * binary format of seven count-prefixed lists followed by a presence flag and the contract. Items
 * carry a UnitState, and the edit methods keep that tracking consistent: unsaved (Added) items are
 * dropped outright, other items are only marked Deleted. New positions get temporary negative ids
 * that the ChangeId methods later replace. AddCloseDogovor derives the closing record and
 * per-code, per-year close qualifiers from the live qualifiers and executions, and
 * DeleteDogovorClose reverses it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class DogovorData : ISerializable
    {
        [DataMember(Name = "_dogovorPos")]
        private List<DogovorPos> _dogovorPos = new List<DogovorPos>();
        [DataMember(Name = "_dogovorQualifiers")]
        private List<DogovorQualifier> _dogovorQualifiers = new List<DogovorQualifier>();
        [DataMember(Name = "_dogovorExecution")]
        private List<DogovorExecution> _dogovorExecution = new List<DogovorExecution>();
        [DataMember(Name = "_dogovorClose")]
        private List<DogovorClose> _dogovorClose = new List<DogovorClose>();
        [DataMember(Name = "_planQualifiers")]
        private List<Qualifier> _planQualifiers = new List<Qualifier>();
        [DataMember(Name = "_dogovorTerminationQualifiers")]
        private List<DogovorQualifier> _dogovorTerminationQualifiers = new List<DogovorQualifier>();
        [DataMember(Name = "_dogovorCloseQualifiers")]
        private List<DogovorQualifier> _dogovorCloseQualifiers = new List<DogovorQualifier>();
        /// <summary>
        /// Optional; Write puts a boolean before it so the stream constructor knows whether one
        /// follows.
        /// </summary>
        [DataMember(Name = "_dogovor")]
        private Dogovor _dogovor;

        [DataMember(Name = "DogovorPos")]
        public List<DogovorPos> DogovorPos
        {
            get { return _dogovorPos; }
            set
            {
                if (_dogovorPos != value)
                {
                    _dogovorPos = value;
                }
            }
        }
        [DataMember(Name = "DogovorQualifiers")]
        public List<DogovorQualifier> DogovorQualifiers
        {
            get { return _dogovorQualifiers; }
            set
            {
                if (_dogovorQualifiers != value)
                {
                    _dogovorQualifiers = value;
                }
            }
        }
        [DataMember(Name = "DogovorExecution")]
        public List<DogovorExecution> DogovorExecution
        {
            get { return _dogovorExecution; }
            set
            {
                if (_dogovorExecution != value)
                {
                    _dogovorExecution = value;
                }
            }
        }
        [DataMember(Name = "DogovorClose")]
        public List<DogovorClose> DogovorClose
        {
            get { return _dogovorClose; }
            set
            {
                if (_dogovorClose != value)
                {
                    _dogovorClose = value;
                }
            }
        }
        [DataMember(Name = "PlanQualifiers")]
        public List<Qualifier> PlanQualifiers
        {
            get { return _planQualifiers; }
            set
            {
                if (_planQualifiers != value)
                {
                    _planQualifiers = value;
                }
            }
        }
        [DataMember(Name = "DogovorTerminationQualifiers")]
        public List<DogovorQualifier> DogovorTerminationQualifiers
        {
            get { return _dogovorTerminationQualifiers; }
            set
            {
                if (_dogovorTerminationQualifiers != value)
                {
                    _dogovorTerminationQualifiers = value;
                }
            }
        }
        [DataMember(Name = "DogovorCloseQualifiers")]
        public List<DogovorQualifier> DogovorCloseQualifiers
        {
            get { return _dogovorCloseQualifiers; }
            set
            {
                if (_dogovorCloseQualifiers != value)
                {
                    _dogovorCloseQualifiers = value;
                }
            }
        }
        [DataMember(Name = "Dogovor")]
        public Dogovor Dogovor
        {
            get { return _dogovor; }
            set
            {
                if (_dogovor != value)
                {
                    _dogovor = value;
                }
            }
        }
        public DogovorData()
        {
        }

        /// <summary>
        /// Reads what Write produces: for each list an Int32 count, then that many items, each item
        /// constructor consuming its own bytes from the same stream. A boolean at the end says
        /// whether a Dogovor follows. The list order must match Write exactly, and a zero or
        /// negative count reads no items.
        /// </summary>
        public DogovorData(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                this._dogovorPos.Add(new DogovorPos(stream));

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                this._dogovorQualifiers.Add(new DogovorQualifier(stream));

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                this._dogovorExecution.Add(new DogovorExecution(stream));

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                this._dogovorClose.Add(new DogovorClose(stream));

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                this._planQualifiers.Add(new Qualifier(stream));

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                this.DogovorTerminationQualifiers.Add(new DogovorQualifier(stream));

            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                this.DogovorCloseQualifiers.Add(new DogovorQualifier(stream));

            bool is_dogovor = reader.ReadBoolean();
            if (is_dogovor)
                this.Dogovor = new Dogovor(stream);
        }

        /// <summary>
        /// Items marked Deleted are written too, so tracked deletions survive the round trip.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this._dogovorPos.Count);
            foreach (var pos in _dogovorPos)
                pos.Write(stream);

            writer.Write(this._dogovorQualifiers.Count);
            foreach (var q in _dogovorQualifiers)
                q.Write(stream);

            writer.Write(this._dogovorExecution.Count);
            foreach (var e in _dogovorExecution)
                e.Write(stream);

            writer.Write(this._dogovorClose.Count);
            foreach (var e in _dogovorClose)
                e.Write(stream);

            writer.Write(this._planQualifiers.Count);
            foreach (var p in this._planQualifiers)
                p.Write(stream);

            writer.Write(this._dogovorTerminationQualifiers.Count);
            foreach (var p in this._dogovorTerminationQualifiers)
                p.Write(stream);

            writer.Write(this._dogovorCloseQualifiers.Count);
            foreach (var p in this._dogovorCloseQualifiers)
                p.Write(stream);
            
            writer.Write(this.Dogovor != null);
            if (this.Dogovor != null)
                this.Dogovor.Write(stream);
        }

        /// <summary>
        /// Replaces oldId with newId in every list except the plan qualifiers, and only on items
        /// still in Added state; items in other states keep oldId. Matches are collected with
        /// ToList before any DogovorId is reassigned.
        /// </summary>
        public void DogovorChangeId(int newId, int oldId)
        {
            var items = _dogovorPos.Where(pos => pos.DogovorId == oldId && pos.State == UnitState.Added).ToList();
            foreach (var pos in items)
                pos.DogovorId = newId;

            var qualifierItems = _dogovorQualifiers.Where(item => item.DogovorId == oldId && item.State == UnitState.Added).ToList();
            foreach (var item in qualifierItems)
                item.DogovorId = newId;

            var executionItems = _dogovorExecution.Where(item => item.DogovorId == oldId && item.State == UnitState.Added).ToList();
            foreach (var item in executionItems)
                item.DogovorId = newId;

            var closeItems = _dogovorClose.Where(item => item.DogovorId == oldId && item.State == UnitState.Added).ToList();
            foreach (var item in closeItems)
                item.DogovorId = newId;

            qualifierItems = _dogovorTerminationQualifiers.Where(item => item.DogovorId == oldId && item.State == UnitState.Added).ToList();
            foreach (var item in qualifierItems)
                item.DogovorId = newId;

            qualifierItems = _dogovorCloseQualifiers.Where(item => item.DogovorId == oldId && item.State == UnitState.Added).ToList();
            foreach (var item in qualifierItems)
                item.DogovorId = newId;
        }

        /// <summary>
        /// Only positions in Added state whose PosId equals oldId are updated.
        /// </summary>
        public void DogovorPosChangeId(int newId, int oldId)
        {
            var items = _dogovorPos.Where(pos => pos.PosId == oldId && pos.State == UnitState.Added).ToList();
            foreach (var pos in items)
                pos.PosId = newId;
        }

        public DogovorPos CreateNewDogovorPos(int dogovorId, bool forExecution)
        {
            // The id is one below the smallest existing position id, capped at -1: with no
            // positions it is -1, with ids 4 and 7 it is Math.Min(-1, 3) = -1, and with ids 4 and
            // -3 it is -4. The position is returned, not added to _dogovorPos, so until the caller
            // adds it the next call yields the same id.
            return new DogovorPos((_dogovorPos.Any() ? Math.Min(-1, _dogovorPos.Min(p => p.Id) - 1) : -1), dogovorId, forExecution) { CatalogType = (int)CatalogMetaType.OKPD };
        }

        public DogovorPos CreateNewDogovorPos(DogovorPos pos)
        {
            // Copies from an existing position under a temporary id chosen the same way; it is
            // likewise not added to the list.
            return new DogovorPos((_dogovorPos.Any() ? Math.Min(-1, _dogovorPos.Min(p => p.Id) - 1) : -1), pos);
        }

        public void DeleteDogovorPos(DogovorPos pos)
        {
            // An Added position is removed from the list; any other stays in it, marked Deleted,
            // so Write still emits it with that state.
            if (pos.State == UnitState.Added)
                _dogovorPos.Remove(pos);
            else
                pos.Delete();
        }

        public void DeleteQualifier(DogovorQualifier qualifier)
        {
            // Same rule as DeleteDogovorPos, applied to contract qualifiers.
            if (qualifier.State == UnitState.Added)
                _dogovorQualifiers.Remove(qualifier);
            else
                qualifier.Delete();
        }

        public void DeleteTerminationQualifier(DogovorQualifier qualifier)
        {
            // Same rule, applied to termination qualifiers.
            if (qualifier.State == UnitState.Added)
                _dogovorTerminationQualifiers.Remove(qualifier);
            else
                qualifier.Delete();
        }

        public void DeleteDogovorExecution(DogovorExecution execution)
        {
            // Same rule, applied to executions.
            if (execution.State == UnitState.Added)
                _dogovorExecution.Remove(execution);
            else
                execution.Delete();
        }

        public void DeleteCloseQualifier(DogovorQualifier closeQualifier)
        {
            // Same rule, applied to close qualifiers.
            if (closeQualifier.State == UnitState.Added)
                _dogovorCloseQualifiers.Remove(closeQualifier);
            else
                closeQualifier.Delete();
        }

        /// <summary>
        /// Only the first closing record is used: a missing one is created in Added state, and an
        /// existing one that is not Added becomes Changed.
        /// </summary>
        public void AddCloseDogovor(int dogovorId)
        {
            var dogClose = _dogovorClose.FirstOrDefault();
            if (dogClose == null)
            {
                dogClose = new DogovorClose(dogovorId);
                _dogovorClose.Add(dogClose);
            }
            else if (dogClose.State != UnitState.Added)
                dogClose.State = UnitState.Changed;

            // An execution counts only if it is not deleted and has both a qualifier code and a
            // date; a qualifier counts if it is not deleted.
            var executions = _dogovorExecution.Where(p => p.State != UnitState.Deleted && !string.IsNullOrEmpty(p.QualifierCode) && p.DateExecution.HasValue).ToList();
            var qualifiers = _dogovorQualifiers.Where(p => p.State != UnitState.Deleted).ToList();

            var executionSum = executions.Any() ? executions.Sum(p => p.Summ) : 0M;
            var qualifierSum = qualifiers.Any() ? qualifiers.Sum(p => p.Summ) : 0M;
            // Summ is the executed total and TerminationSumm is planned minus executed: qualifiers
            // 100 and 50 with executions of 120 give Summ 120 and TerminationSumm 30. A negative
            // difference is kept as is.
            dogClose.Summ = executionSum;
            dogClose.TerminationSumm = qualifierSum - executionSum;

            // An existing close date is kept; only an empty one is filled with the current local
            // time.
            if (!dogClose.DateClose.HasValue)
                dogClose.DateClose = DateTime.Now;

            // Earlier close qualifiers are cleared before rebuilding: unsaved ones are removed,
            // and saved ones stay in the list, marked Deleted, next to the new Added items.
            _dogovorCloseQualifiers.RemoveAll(p => p.State == UnitState.Added);
            foreach (var p in _dogovorCloseQualifiers)
                p.Delete();
            
            // Each code from either source appears once, so a plan code with no execution and an
            // execution code with no plan both get entries.
            List<string> quals = qualifiers.Select(p => p.Code).Union(executions.Select(p => p.QualifierCode)).Distinct().ToList();
            if (executions.Any(p => string.IsNullOrEmpty(p.QualifierCode)))
                quals.Add(string.Empty);

            int min, max;
            // If there is no live qualifier and no counted execution, there is no year range and
            // no close qualifier is created.
            if (MinMaxDogovorYear(out min, out max))
                for (int year = min; year <= max; year++)
                    foreach (var qualifier in quals)
                    {
                        var item = new DogovorQualifier(dogovorId, qualifier, year);
                        // For each year and code the balance is planned minus executed; planned
                        // 100 and executed 70 give 30 and the item is kept, while a year with
                        // neither gives 0 and the item is discarded. Codes are compared with
                        // ordinal string.Equals.
                        executionSum = executions.Any(p => string.Equals(p.QualifierCode, qualifier) && p.DateExecution.Value.Year == year) ?
                            executions.Where(p => string.Equals(p.QualifierCode, qualifier) && p.DateExecution.Value.Year == year).Sum(q => q.Summ) : 0M;
                        qualifierSum = qualifiers.Any(p => string.Equals(p.Code, qualifier) && p.Year == year) ?
                            qualifiers.Where(p => string.Equals(p.Code, qualifier) && p.Year == year).Sum(q => q.Summ) : 0M;
                        item.Summ = qualifierSum - executionSum;
                        item.State = UnitState.Added;
                        if (item.Summ != 0M)
                            _dogovorCloseQualifiers.Add(item);
                    }
        }

        /// <summary>
        /// Merges the year span of non-deleted qualifiers with that of executions that are not
        /// deleted and have a date and a qualifier code: qualifier years Y to Y+2 and execution
        /// years Y+1 to Y+4 give Y to Y+4. If neither source has such items, the Int32.MaxValue and
        /// Int32.MinValue sentinels remain and the method returns false.
        /// </summary>
        private bool MinMaxDogovorYear(out int min, out int max)
        {
            min = Int32.MaxValue;
            max = Int32.MinValue;

            if (_dogovorQualifiers.Any(p => p.State != UnitState.Deleted))
            {
                min = _dogovorQualifiers.Where(p => p.State != UnitState.Deleted).Min(p => p.Year);
                max = _dogovorQualifiers.Where(p => p.State != UnitState.Deleted).Max(p => p.Year);
            }

            if (_dogovorExecution.Any(q => q.State != UnitState.Deleted && q.DateExecution.HasValue && !string.IsNullOrEmpty(q.QualifierCode)))
            {
                min = Math.Min(_dogovorExecution.Where(q => q.State != UnitState.Deleted && q.DateExecution.HasValue && !string.IsNullOrEmpty(q.QualifierCode)).Min(q => q.DateExecution.Value.Year), min);
                max = Math.Max(_dogovorExecution.Where(q => q.State != UnitState.Deleted && q.DateExecution.HasValue && !string.IsNullOrEmpty(q.QualifierCode)).Max(q => q.DateExecution.Value.Year), max);
            }

            return (min != Int32.MaxValue) && (max != Int32.MinValue);
        }

        public void DeleteDogovorClose()
        {
            // Unsaved closing records are removed outright; saved ones are kept so their deletion
            // can be written.
            _dogovorClose.RemoveAll(p => p.State == UnitState.Added);

            foreach (var closeDog in _dogovorClose)
            {
                // A saved record has its sums zeroed, its date cleared and Ground emptied before
                // it is marked Deleted.
                closeDog.Summ = 0M;
                closeDog.TerminationSumm = 0M;
                closeDog.DateClose = null;
                closeDog.Ground = string.Empty;
                closeDog.Delete();
            }

            // Close qualifiers follow the same pattern: unsaved ones are removed, saved ones are
            // marked Deleted.
            _dogovorCloseQualifiers.RemoveAll(p => p.State == UnitState.Added);
            foreach (var p in _dogovorCloseQualifiers)
                p.Delete();
        }
    }
}
