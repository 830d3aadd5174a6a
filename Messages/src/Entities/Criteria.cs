/*
 * Criteria is a node in a tree of evaluation criteria that also keeps the lot-criteria rows that
 * point at it. The numeric Parent and Criteria_Id fields are what gets stored and sent. The
 * private object references are rebuilt from those fields by SetUpLinks_SetCriteriaParent. The Set
 * methods keep each link two-way and rewrite the numeric fields, and SubmitId pushes a newly
 * assigned Id into linked children and lot criteria. The same fields are written to and read from
 * a binary stream in one fixed order, and FillSqlCommandParametrs copies most of them into SQL
 * parameters.
 */
using Velvotra.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class Criteria : BaseDataClass, ISerializableListItem
    {
        public enum Types
        {
            Cost = 0,
            Qualitative = 1,
            Indicator = 2,
            Subindicator = 3,
            Folder = -1
        };

        public Criteria() 
        {
            SetUnchangedState();
        }

        public Criteria(System.IO.Stream stream) : base(stream)
        { }

        /// <summary>
        /// These three fields hold the object links behind the numeric ids. The Set methods below
        /// update both ends of each link.
        /// </summary>
        private Criteria _criteriaParent = null;
        private System.Collections.Generic.List<UniformLotCriteria> _uniformLotCriterias = new System.Collections.Generic.List<UniformLotCriteria>();
        private List<Criteria> _criteriaChilds = new List<Criteria>();

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int? Parent { get; set; }
        [DataMember]
        public string Criteria_Name { get; set; }
        [DataMember]
        public Types Type { get; set; }
        [DataMember]
        public bool IsDefault { get; set; }
        [DataMember]
        public bool ParentIssys_CriteriaParentToCustomIndicators { get; set; }
        [DataMember]
        public string OosCode { get; set; }
        [DataMember]
        public string OosName { get; set; }
        [DataMember]
        public decimal DefaultWeighting_Factor { get; set; }
        [DataMember]
        public bool Actual { get; set; }
        [DataMember]
        public DateTime? TemplateStartDate { get; set; }
        [DataMember]
        public DateTime? TemplateExpiredDate { get; set; }

        [DataMember]
        public bool AllowChilds { get; set; }
        [DataMember]
        public bool AllowCustomChilds { get; set; }
        [DataMember]
        public int? ExcludeGroup { get; set; }
        [DataMember]
        public bool ChildRequired { get; set; }

        [DataMember]
        public string CriteriaShortName { get; set; }

        [DataMember]
        public bool IsCustom { get; set; }

        /// <summary>
        /// Устанавливает реальный id и переустанавливает ссылки на реальный id:
        /// UniformLotCriteria.Criteria_Id, 
        /// Criteria.Parent
        /// </summary>
        /// <param name="newid"></param>
        public void SubmitId(int newid)
        {
            // Linked objects hold copies of this Id, so each child whose parent is this node and
            // each lot criterion linked to it is rewritten. For example, after SubmitId(42) a
            // child's Parent becomes 42 and a linked lot criterion's Criteria_Id becomes 42.
            Id = newid;
            _uniformLotCriterias.Where(x => x.GetCriteria() == this).ToList().ForEach(x => x.Criteria_Id = Id);
            _criteriaChilds.Where(x => x.GetCriteriaParent() == this).ToList().ForEach(x => x.Parent = Id);
        }

        public UniformLotCriteria[] GetUniformLotCriterias()
        {
            return _uniformLotCriterias.ToArray();
        }

        public void SetUniformLotCriteria(UniformLotCriteria value)
        {
            // If the item is already in this list, nothing happens. This check and the equality
            // check in UniformLotCriteria.SetCriteria stop the two methods from calling each other
            // more than once.
            if (value != null)
                if (_uniformLotCriterias.Contains(value))
                    return;
            // Takes the item out of the list of the criterion it pointed to before. This keeps it
            // in just one criterion's list when linking starts from this side.
            value.GetCriteria()?._uniformLotCriterias.Remove(value);
            _uniformLotCriterias.Add(value);
            value.SetCriteria(this);
        }

        public Criteria[] GetCriteriaChilds()
        {
            return _criteriaChilds.ToArray();
        }

        public Criteria GetCriteriaParent()
        {
            return _criteriaParent;
        }

        public void SetCriteriaParent(Criteria newparent)
        {
            // Returning when this node is already a child of newparent keeps the child list free
            // of duplicates.
            if (newparent != null)
                if (newparent._criteriaChilds.Contains(this))
                    return;
            // The node leaves the old parent's list before joining the new one. A null newparent
            // just detaches it.
            _criteriaParent?._criteriaChilds.Remove(this);
            _criteriaParent = newparent;
            newparent?._criteriaChilds.Add(this);
            // Detaching sets Parent to -1 rather than null. This is the same no-parent value
            // FillSqlCommandParametrs sends for a null Parent.
            Parent = newparent?.Id ?? -1;
        }

        public static void SetUpLinks_SetCriteriaParent(Criteria[] criterias)
        {
            // Rebuilds the tree from the numeric Parent values by comparing every pair, so the
            // cost grows with the square of the array length. Example: Id 5 and Id 7 with Parent 5
            // leaves 7 among the children of 5. A null Parent never equals an Id, so such items
            // stay roots.
            foreach (var itr in criterias)
            {
                criterias.Where(x => x.Parent == itr.Id).ToList().ForEach(x => x.SetCriteriaParent(itr));
            }
        }

        public override void Write(System.IO.Stream stream)
        {
            base.Write(stream);
            WriteUniform(_writer);
        }

        public override void Write(System.IO.BinaryWriter _writer)
        {
            base.Write(_writer);
            WriteUniform(_writer);
        }

        private void WriteUniform(System.IO.BinaryWriter _writer)
        {
            // This field order is the binary format and must match ReadUniform line for line.
            // IsCustom is not part of it.
            _writer.Write(Id);
            IOUtils.WriteNullable<int>(_writer, Parent);
            IOUtils.WriteNullable(_writer, Criteria_Name);
            _writer.Write((int)Type);
            _writer.Write(IsDefault);
            _writer.Write(ParentIssys_CriteriaParentToCustomIndicators);
            IOUtils.WriteNullable(_writer, OosCode);
            IOUtils.WriteNullable(_writer, OosName);
            _writer.Write(DefaultWeighting_Factor);
            _writer.Write(Actual);
            IOUtils.WriteNullable<DateTime>(_writer, TemplateStartDate);
            IOUtils.WriteNullable<DateTime>(_writer, TemplateExpiredDate);
            _writer.Write(AllowChilds);
            _writer.Write(AllowCustomChilds);
            IOUtils.WriteNullable<int>(_writer, ExcludeGroup);
            _writer.Write(ChildRequired);
            IOUtils.WriteNullable(_writer, CriteriaShortName);
        }

        public override void Read(System.IO.Stream stream)
        {
            base.Read(stream);
            ReadUniform(_reader);
        }

        public override void Read(System.IO.BinaryReader _reader)
        {
            base.Read(_reader);
            ReadUniform(_reader);
        }

        private void ReadUniform(System.IO.BinaryReader _reader)
        {
            // Reads in exactly the order WriteUniform writes. Type is cast from the raw int with
            // no range check, so an unknown number gives an unnamed enum value.
            Id = _reader.ReadInt32();
            Parent = IOUtils.ReadNullableInt32(_reader);
            Criteria_Name = IOUtils.ReadNullableString(_reader);
            Type = (Types)_reader.ReadInt32();
            IsDefault = _reader.ReadBoolean();
            ParentIssys_CriteriaParentToCustomIndicators = _reader.ReadBoolean();
            OosCode = IOUtils.ReadNullableString(_reader);
            OosName = IOUtils.ReadNullableString(_reader);
            DefaultWeighting_Factor = _reader.ReadDecimal();
            Actual = _reader.ReadBoolean();
            TemplateStartDate = IOUtils.ReadNullableDateTime(_reader);
            TemplateExpiredDate = IOUtils.ReadNullableDateTime(_reader);
            AllowChilds = _reader.ReadBoolean();
            AllowCustomChilds = _reader.ReadBoolean();
            ExcludeGroup = IOUtils.ReadNullableInt32(_reader);
            ChildRequired = _reader.ReadBoolean();
            CriteriaShortName = IOUtils.ReadNullableString(_reader);
        }

        /// <summary>
        /// Factory reached through ISerializableListItem. It builds a new Criteria from the stream
        /// and leaves this instance untouched.
        /// </summary>
        public ISerializableListItem OutRead(System.IO.Stream stream)
        {
            return new Criteria(stream);
        }

        public void FillSqlCommandParametrs(SqlCommand command)
        {
            // Rows in the added state have no database id yet, so @Criteria_Id is left out for
            // them.
            if (!IsAddedState())
                command.Parameters.Add("@Criteria_Id", SqlDbType.Int).Value = Id;

            // A null Parent is sent as -1 and a null name as an empty string, while the other
            // nullable fields below go as DBNull. OosName, IsDefault,
            // ParentIssys_CriteriaParentToCustomIndicators and CriteriaShortName are not sent.
            command.Parameters.Add("@Parent", SqlDbType.Int).Value = Parent ?? -1;
            command.Parameters.Add("@Criteria_Name", SqlDbType.NVarChar).Value = Criteria_Name ?? "";
            command.Parameters.Add("@Type", SqlDbType.Int).Value = (int)Type;
            command.Parameters.Add("@OosCode", SqlDbType.VarChar).Value = OosCode ?? (object)DBNull.Value;
            command.Parameters.Add("@DefaultWeighting_Factor", SqlDbType.Decimal).Value = DefaultWeighting_Factor;
            command.Parameters.Add("@Actual", SqlDbType.Bit).Value = Actual;
            command.Parameters.Add("@TemplateStartDate", SqlDbType.DateTime).Value = TemplateStartDate ?? (object)DBNull.Value;
            command.Parameters.Add("@TemplateExpiredDate", SqlDbType.DateTime).Value = TemplateExpiredDate ?? (object)DBNull.Value;
            command.Parameters.Add("@AllowChilds", SqlDbType.Bit).Value = AllowChilds;
            command.Parameters.Add("@AllowCustomChilds", SqlDbType.Bit).Value = AllowCustomChilds;
            command.Parameters.Add("@ExcludeGroup", SqlDbType.Int).Value = ExcludeGroup ?? (object)DBNull.Value;
            command.Parameters.Add("@ChildRequired", SqlDbType.Bit).Value = ChildRequired;
            command.Parameters.Add("@IsCustom", SqlDbType.Bit).Value = IsCustom;
        }
    }
}
