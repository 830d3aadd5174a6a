/*
 * Describes a reusable commission template: a name, an optional customer, a commission type id and
 * a list of template members, with a UnitState tracking whether the record is new, edited or
 * deleted. The binary constructor and Write share one field order, and each member writes its own
 * data into the same stream. GetCopy, CommitChanges and the state setters follow the same
 * edit-on-a-copy pattern as the session type. ChangeId pushes a template id down to the members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract()]
    public class InterdepartmentalComissionTemplate : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "CustId")]
        public int? CustId { get; set; }

        [DataMember(Name = "CustName")]
        public string CustName { get; set; }

        [DataMember(Name = "CommissionTypeId")]
        public int CommissionTypeId { get; set; }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        [DataMember(Name = "Members")]
        public List<InterdepartmentalComissionTemplateMember> Members { get; set; } = new List<InterdepartmentalComissionTemplateMember>();

        public InterdepartmentalComissionTemplate()
        { }

        /// <summary>
        /// Creates a new template for a commission type and marks it Added. Id stays 0 until it is
        /// assigned.
        /// </summary>
        public InterdepartmentalComissionTemplate(int commissionTypeId)
        {
            CommissionTypeId = commissionTypeId;
            State = UnitState.Added;
        }

        public InterdepartmentalComissionTemplate(System.IO.Stream stream)
        {
            var reader = new System.IO.BinaryReader(stream);

            Id = reader.ReadInt32();
            Name = reader.ReadString();
            // CustId is preceded by a presence flag, so a null customer id reads back as null
            // rather than 0.
            if (reader.ReadBoolean())
            {
                CustId = reader.ReadInt32();
            }
            CustName = reader.ReadString();
            CommissionTypeId = reader.ReadInt32();
            // In this layout State is read before the member list, unlike the session layout.
            // Write keeps the same order.
            State = (UnitState)reader.ReadInt32();

            Members = new List<InterdepartmentalComissionTemplateMember>();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                Members.Add(new InterdepartmentalComissionTemplateMember(stream));
            }
        }

        public void Write(System.IO.Stream stream)
        {
            var writer = new System.IO.BinaryWriter(stream);

            writer.Write(Id);
            writer.Write(Name ?? string.Empty);
            writer.Write(CustId != null);
            if (CustId != null)
            {
                writer.Write((int)CustId);
            }
            writer.Write(CustName ?? string.Empty);
            writer.Write(CommissionTypeId);
            writer.Write((int)State);

            writer.Write(Members.Count);
            foreach (var member in Members)
            {
                member.Write(stream);
            }
        }

        /// <summary>
        /// The copy and the original hold the same Members list instance.
        /// </summary>
        public InterdepartmentalComissionTemplate GetCopy()
        {
            return new InterdepartmentalComissionTemplate()
            {
                Id = Id,
                Name = Name,
                CustId = CustId,
                CustName = CustName,
                CommissionTypeId = CommissionTypeId,
                Members = Members,
                State = State
            };
        }

        public void CommitChanges(InterdepartmentalComissionTemplate template)
        {
            Id = template.Id;
            Name = template.Name;
            CustId = template.CustId;
            CustName = template.CustName;
            CommissionTypeId = template.CommissionTypeId;
            Members = template.Members;


            // An Added record keeps its state so it is still treated as new. Every other state
            // becomes Changed.
            if (State != UnitState.Added)
            {
                SetChanged();
            }

        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        /// <summary>
        /// Only the members' template id is set, and the template's own Id is left unchanged. For
        /// example, after ChangeId(42) every member has InterdepartmentalComissionTemplateId 42.
        /// </summary>
        public void ChangeId(int id)
        {
            Members.ForEach(m => m.InterdepartmentalComissionTemplateId = id);
        }
    }
}
