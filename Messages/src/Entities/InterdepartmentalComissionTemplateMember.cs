/*
 * Stores one member slot of a commission template: the user, their post, the voting and required
 * flags, whether the member is virtual, the ids linking it to a commission member and a template,
 * and a UnitState for change tracking. The stream constructor and Write use one fixed field order,
 * with Post nested as its own serialized block.
 */
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract()]
    public class InterdepartmentalComissionTemplateMember : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "InterdepartmentalComissionMembersId")]
        public int InterdepartmentalComissionMembersId { get; set; }

        [DataMember(Name = "InterdepartmentalComissionTemplateId")]
        public int InterdepartmentalComissionTemplateId { get; set; }

        [DataMember(Name = "UserId")]
        public string UserId { get; set; }

        [DataMember(Name = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// Initialized here so that Write can serialize Post even on an instance built with the
        /// parameterless constructor.
        /// </summary>
        [DataMember(Name = "Post")]
        public MyItems Post { get; set; } = new MyItems();

        [DataMember(Name = "Vote")]
        public bool Vote { get; set; }

        [DataMember(Name = "IsVirtualMember")]
        public bool IsVirtualMember { get; set; }

        [DataMember(Name = "IsRequired")]
        public bool IsRequired { get; set; }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        public InterdepartmentalComissionTemplateMember()
        { }

        /// <summary>
        /// Marks a member created from a commission member id as Added. The template id stays 0
        /// until it is set later, for example by the template's ChangeId.
        /// </summary>
        public InterdepartmentalComissionTemplateMember(int interdepartmentalComissionMembersId)
        {
            InterdepartmentalComissionMembersId = interdepartmentalComissionMembersId;
            State = UnitState.Added;
        }

        public InterdepartmentalComissionTemplateMember(System.IO.Stream stream)
        {
            var reader = new System.IO.BinaryReader(stream);

            Id = reader.ReadInt32();
            InterdepartmentalComissionMembersId = reader.ReadInt32();
            InterdepartmentalComissionTemplateId = reader.ReadInt32();
            UserId = reader.ReadString();
            UserName = reader.ReadString();
            // Post is read from the same stream between UserName and Vote, so MyItems must read
            // exactly the bytes its Write produced.
            Post = new MyItems(stream);
            Vote = reader.ReadBoolean();
            IsVirtualMember = reader.ReadBoolean();
            IsRequired = reader.ReadBoolean();
            State = (UnitState)reader.ReadInt32();

        }

        public void Write(System.IO.Stream stream)
        {
            var writer = new System.IO.BinaryWriter(stream);

            writer.Write(Id);
            writer.Write(InterdepartmentalComissionMembersId);
            writer.Write(InterdepartmentalComissionTemplateId);
            // Null user fields are written as empty strings, so they read back as "" after a round
            // trip.
            writer.Write(UserId ?? string.Empty);
            writer.Write(UserName ?? string.Empty);
            Post.Write(stream);
            writer.Write(Vote);
            writer.Write(IsVirtualMember);
            writer.Write(IsRequired);
            writer.Write((int)State);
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
