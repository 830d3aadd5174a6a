/*
 * Holds one member of a commission: ids, user, post, vote, a virtual-member flag, name and
 * comment. It reads or writes them after the BaseDataClass part of the stream.
 * InterdepartmentalCommissionDataClass stores a list of these through the base collection helpers.
 * Read and Write walk the nine fields in the same order, so a change on one side needs the same
 * change on the other.
 */
using System.IO;

namespace Velvotra.Messages.Entities.Orders.InterdepartmentalCommission
{
    public class InterdepartmentalCommissionMemberDataClass : BaseDataClass
    {
        public int InterdepartmentalCommissionId { get; set; }
        public int InterdepartmentalComissionMembersId { get; set; }
        public int CommissionVotingResultsId { get; set; }
        public string UserId { get; set; }
        public int PostId { get; set; }
        public bool Vote { get; set; }
        public bool IsVirtualMember { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }

        public InterdepartmentalCommissionMemberDataClass(Stream stream)
            : base(stream)
        {

        }
        public InterdepartmentalCommissionMemberDataClass()
        {
            // A member built in code gets commission id -1 until it is set; a member read from a
            // stream takes the id from the stream instead.
            InterdepartmentalCommissionId = -1;
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);

            InterdepartmentalCommissionId = _reader.ReadInt32();
            InterdepartmentalComissionMembersId = _reader.ReadInt32();
            CommissionVotingResultsId = _reader.ReadInt32();
            // ReadString returns an empty string for an empty value, never null, so UserId, Name
            // and Comment are non-null after reading.
            UserId = _reader.ReadString();
            PostId = _reader.ReadInt32();
            Vote = _reader.ReadBoolean();
            IsVirtualMember = _reader.ReadBoolean();
            Name = _reader.ReadString();
            Comment = _reader.ReadString();
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);

            _writer.Write(InterdepartmentalCommissionId);
            _writer.Write(InterdepartmentalComissionMembersId);
            _writer.Write(CommissionVotingResultsId);
            // Each string is written as an empty string when null, since
            // BinaryWriter.Write(string) throws on null.
            _writer.Write(UserId ?? string.Empty);
            _writer.Write(PostId);
            _writer.Write(Vote);
            _writer.Write(IsVirtualMember);
            _writer.Write(Name ?? string.Empty);
            _writer.Write(Comment ?? string.Empty);
        }

    }
}
