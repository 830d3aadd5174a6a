/*
 * Represents one sitting of an interdepartmental commission tied to an order, with its date,
 * commission type, member list and a UnitState that tracks whether the record is new, edited or
 * deleted. The stream constructor and Write share one binary layout, and MyItems and each member
 * write their own data inside it. GetCopy and CommitChanges support editing on a copy: the caller
 * edits the copy and then commits it back, which sets the state to Changed unless the record is
 * still new.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    [DataContract()]
    public class InterdepartmentalComissionSession : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }       

        [DataMember(Name = "OrderId")]
        public int OrderId { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Date")]
        public DateTime? Date { get; set; }

        [DataMember(Name = "CommissionType")]
        public MyItems CommissionType { get; set; }

        public string CommissionTypeText
        {
            get { return CommissionType.Value; }
        }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        [DataMember(Name = "CommissionMembers")]
        public List<InterdepartmentalCommissionMember> CommissionMembers { get; set; } = new List<InterdepartmentalCommissionMember>();

        public InterdepartmentalComissionSession()
        {
            CommissionMembers = new List<InterdepartmentalCommissionMember>();
        }

        /// <summary>
        /// Used for a session created on an order. It stamps the current local time and marks the
        /// session Added, so later commits keep it as new.
        /// </summary>
        public InterdepartmentalComissionSession(int orderId)
        {
            OrderId = orderId;
            Date = DateTime.Now;
            State = UnitState.Added;
            CommissionMembers = new List<InterdepartmentalCommissionMember>();
        }

        public InterdepartmentalComissionSession(System.IO.Stream stream)
        {
            var reader = new System.IO.BinaryReader(stream);

            Id = reader.ReadInt32();
            OrderId = reader.ReadInt32();
            Name = reader.ReadString();

            // A boolean flag comes before the date. When the flag is false, Date stays null,
            // matching the flag that Write emits.
            if (reader.ReadBoolean())
            {
                Date = IOUtils.ReadDateTime(reader);
            }

            CommissionType = new MyItems(stream);
            CommissionMembers = new List<InterdepartmentalCommissionMember>();

            // The member count is read after CommissionType and before the members, and State
            // comes last. This order must match Write.
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                CommissionMembers.Add(new InterdepartmentalCommissionMember(stream));
            }

            State = (UnitState)reader.ReadInt32();
        }

        public void Write(System.IO.Stream stream)
        {
            var writer = new System.IO.BinaryWriter(stream);

            writer.Write(Id);
            writer.Write(OrderId);
            // A null name is written as an empty string, so after a round trip Name is "" rather
            // than null.
            writer.Write(Name ?? string.Empty);

            writer.Write(Date != null);
            if(Date != null)
            {
                IOUtils.Write(writer, (DateTime)Date);
            }

            CommissionType.Write(stream);
            writer.Write(CommissionMembers.Count);
            foreach (var comissionMember in CommissionMembers)
            {
                comissionMember.Write(stream);
            }

            writer.Write((int)State);
        }

        /// <summary>
        /// The copy shares the same CommissionMembers list as the original, so adding or removing
        /// members on either one changes both.
        /// </summary>
        public InterdepartmentalComissionSession GetCopy()
        {
            return new InterdepartmentalComissionSession()
            {
                Id = Id,
                OrderId = OrderId,
                Name = Name,
                Date = Date,
                CommissionType = CommissionType,
                State = State,
                CommissionMembers = CommissionMembers
            };
        }

        public void CommitChanges(InterdepartmentalComissionSession session)
        {
            Id = session.Id;
            OrderId = session.OrderId;
            Name = session.Name;
            Date = session.Date;
            CommissionType = session.CommissionType;
            CommissionMembers = session.CommissionMembers;

            // State is never copied from the argument. An Added record stays Added so it is still
            // treated as new, and any other state, including Deleted, becomes Changed.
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
    }
}
