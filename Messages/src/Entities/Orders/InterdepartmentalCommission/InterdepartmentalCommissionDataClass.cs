/*
 * Holds one commission of an order, with its voting result, type, number, comment and member list,
 * and moves it through a stream by extending the base Read and Write. Each side first lets
 * BaseDataClass handle its own part. It then uses the base _reader or _writer for seven fields in
 * a fixed order. Finally it hands the member list to the base collection helpers, so the field
 * order must match on both sides.
 */
using System.IO;
using System.Collections.Generic;

namespace Velvotra.Messages.Entities.Orders.InterdepartmentalCommission
{
    public class InterdepartmentalCommissionDataClass : BaseDataClass
    {
        public int InterdepartmentalCommissionResultId { get; set; }
        public int CommissionVotingResultsId { get; set; }
        public int OrderId { get; set; }
        public int CommissionTypeId { get; set; }
        public int CommissionNumber { get; set; }
        public bool IsActual { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// True only when the numeric type id equals the WorkGroup value of CommissionType.
        /// </summary>
        public bool IsWorkingGroup => CommissionTypeId == (int)CommissionType.WorkGroup;
        public IList<InterdepartmentalCommissionMemberDataClass> CommissionMembersList { get; set; }

        public InterdepartmentalCommissionDataClass(Stream stream)
            : base(stream)
        {

        }

        public InterdepartmentalCommissionDataClass()
        {
            // A commission built in code starts with result id -1 and an empty member list, so
            // members can be added at once; one read from a stream takes both values from the
            // stream.
            InterdepartmentalCommissionResultId = -1;
            CommissionMembersList = new List<InterdepartmentalCommissionMemberDataClass>();
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);

            InterdepartmentalCommissionResultId = _reader.ReadInt32();
            CommissionVotingResultsId = _reader.ReadInt32();
            OrderId = _reader.ReadInt32();
            CommissionTypeId = _reader.ReadInt32();
            CommissionNumber = _reader.ReadInt32();
            IsActual = _reader.ReadBoolean();
            Comment = _reader.ReadString();

            // The members follow the commission's own fields in the same stream, so they are read
            // only after Comment.
            CommissionMembersList = GetCollectionFromStream<InterdepartmentalCommissionMemberDataClass>(stream);
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);

            _writer.Write(InterdepartmentalCommissionResultId);
            _writer.Write(CommissionVotingResultsId);
            _writer.Write(OrderId);
            _writer.Write(CommissionTypeId);
            _writer.Write(CommissionNumber);
            _writer.Write(IsActual);
            // A null comment is written as an empty string, because BinaryWriter.Write(string)
            // throws on null; after a round trip Comment is empty, not null.
            _writer.Write(Comment ?? string.Empty);

            SetCollectionToStream(CommissionMembersList, stream);
        }
    }
}
