/*
 * Holds one prohibition, restriction or admission condition with a parent id and a
 * DataRowState-based change status from BaseDataClass, and can be filled from a DataRow or from a
 * binary stream. Editable properties pass their old and new value to SetState before storing the
 * new one, while ParentId, ProhibitionName and Code are plain properties that skip this. Write and
 * Read must use the same field order, and Read restores the serialized row state only after all
 * setters have run. CreateEditingCopy yields a separate copy with the same row state, and
 * CommitChanges writes the edited values back through the setters.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Запреты, ограничения и условия допуска
    /// </summary>
    public class PreferenseRequirement : BaseDataClass
    {
        public int ParentId { get; set; }
        
        private int? _prohibitionId;
        public int? ProhibitionId
        {
            get { return _prohibitionId; }
            set
            {
                SetState(_prohibitionId, value);
                _prohibitionId = value;
            }
        }
        
        private RequirementType _requirementType;
        public RequirementType RequirementType
        {
            get { return _requirementType; }
            set
            {
                SetState(_requirementType, value);
                _requirementType = value;
            }
        }
        
        private bool _imposibilityBan;
        public bool ImposibilityBan
        {
            get { return _imposibilityBan; }
            set
            {
                SetState(_imposibilityBan, value);
                _imposibilityBan = value;
            }
        }
        
        private string _imposibilityBanReason;
        public string ImposibilityBanReason
        {
            get { return _imposibilityBanReason; }
            set
            {
                SetState(_imposibilityBanReason, value);
                _imposibilityBanReason = value;
            }
        }
        
        private string _note;
        public string Note
        {
            get { return _note; }
            set
            {
                SetState(_note, value);
                _note = value;
            }
        }

        public string ProhibitionName { get; set; }

        /// <summary>
        /// Returns the Russian display label for RequirementType; a value outside the four listed
        /// cases gives an empty string.
        /// </summary>
        public string RequirementTypeName
        {
            get
            {
                switch (this.RequirementType)
                {
                    case RequirementType.Ban:
                        return "Запрет";
                    case RequirementType.Requirement:
                        return "Ограничение допуска";
                    case RequirementType.Condition:
                        return "Условие допуска";
                    case RequirementType.Limitation:
                        return "Ограничение допуска и Условие допуска";
                    default:
                        return string.Empty;
                }
            }
        }

        private int? _expType;
        public int? ExpType
        {
            get { return _expType; }
            set
            {
                SetState(_expType, value);
                _expType = value;
            }
        }

        public int Code { get; set; }

        public PreferenseRequirement(Stream stream)
        {
            Read(stream);
        }

        public PreferenseRequirement()
        {
        }

        /// <summary>
        /// Missing values map to defaults: a null Prohibitions_Id stays null, a null
        /// RequirementsType becomes Ban, a null ImposibilityBan becomes true, text columns become
        /// empty strings, and Code is 0 unless an AisCode column exists and is non-null. ParentId
        /// is not taken from the row. The direct (int) and (bool) casts need the column values to
        /// be boxed as exactly those types.
        /// </summary>
        public PreferenseRequirement(DataRow dr)
        {
            this.ProhibitionId = dr.IsNull("Prohibitions_Id") ? (int?) null : (int) dr["Prohibitions_Id"];
            this.ProhibitionName = !dr.IsNull("ProhibitionName") ? dr["ProhibitionName"].ToString() : string.Empty;
            this.RequirementType = !dr.IsNull("RequirementsType") ? (RequirementType) (int) dr["RequirementsType"] : RequirementType.Ban;
            this.ImposibilityBan = dr.IsNull("ImposibilityBan") ? true : (bool)dr["ImposibilityBan"];
            this.ImposibilityBanReason = !dr.IsNull("ImposibilityBanReason") ? dr["ImposibilityBanReason"].ToString() : string.Empty;
            this.Note = !dr.IsNull("Note") ? dr["Note"].ToString() : string.Empty;
            this.ExpType = dr.IsNull("ExpType") ? (int?)null : (int)dr["ExpType"];
            this.Code = dr.Table.Columns.Contains("AisCode") && !dr.IsNull("AisCode") ? (int)dr["AisCode"] : 0;
        }

        public bool IsNew { get { return RowState == DataRowState.Added; } }
        
        public bool IsDeleted { get { return RowState == DataRowState.Deleted; } }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);

            // Row state goes first so that Read can take it before any property setter runs.
            _writer.Write((int)_rowState);
            _writer.Write(ParentId);
            // Nullable values are written as a presence flag, followed by the value only when it
            // is present.
            _writer.Write(ProhibitionId.HasValue);
            if (ProhibitionId.HasValue)
            {
                _writer.Write(ProhibitionId.Value);
            }
            _writer.Write((int) RequirementType);
            _writer.Write(ImposibilityBan);
            _writer.Write(ImposibilityBanReason ?? string.Empty);
            _writer.Write(Note ?? string.Empty);
            _writer.Write(ProhibitionName ?? string.Empty);
            _writer.Write(ExpType.HasValue);
            if (ExpType.HasValue)
            {
                _writer.Write(ExpType.Value);
            }
            _writer.Write(Code);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);

            // Kept in a local and applied last, so whatever SetState does to the row state while
            // the setters below run, the final state is the one that was written.
            DataRowState rowState = (DataRowState)_reader.ReadInt32();
            ParentId = _reader.ReadInt32();
            
            // With a false flag the property is not assigned and keeps its current value.
            if (_reader.ReadBoolean())
            {
                ProhibitionId = _reader.ReadInt32();   
            }
            
            this.RequirementType = (RequirementType)_reader.ReadInt32();
            ImposibilityBan = _reader.ReadBoolean();
            ImposibilityBanReason = _reader.ReadString();
            Note = _reader.ReadString();
            ProhibitionName = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                ExpType = _reader.ReadInt32();
            }
            Code = _reader.ReadInt32();
            _rowState = rowState;
        }

        /// <summary>
        /// Unlike CreateEditingCopy, this method does not assign RowState itself and leaves it to
        /// the constructor and CopyData.
        /// </summary>
        public PreferenseRequirement CopyData()
        {
            var newPreferenseRequirement = new PreferenseRequirement();
            CopyData(this, newPreferenseRequirement);

            return newPreferenseRequirement;
        }

        /// <summary>
        /// Copies each field from the edited copy through the setters, so changed values are passed
        /// to SetState; the row state of this instance is not copied.
        /// </summary>
        public void CommitChanges(PreferenseRequirement editing)
        {
            this.ParentId = editing.ParentId;
            this.ProhibitionId = editing.ProhibitionId;
            this.RequirementType = editing.RequirementType;
            this.ImposibilityBan = editing.ImposibilityBan;
            this.ImposibilityBanReason = editing.ImposibilityBanReason;
            this.Note = editing.Note;
            this.ExpType = editing.ExpType;
            this.Code = editing.Code;
            this.ProhibitionName = editing.ProhibitionName;
        }

        public PreferenseRequirement CreateEditingCopy()
        {
            var newPreferenseRequirement = new PreferenseRequirement();
            CopyData(this, newPreferenseRequirement);
            newPreferenseRequirement.RowState = this.RowState;

            return newPreferenseRequirement;
        }

        /// <summary>
        /// Sets the row state to Added, which makes IsNew true.
        /// </summary>
        public void New()
        {
            RowState = DataRowState.Added;
        }
    }
}
