/*
 * Represents one rejection reason as an id, a description, a flag saying whether a comment is
 * required, and comment text, stored as those four values in that order. OutRead lets list
 * deserialization create each item from the stream.
 */
using System.IO;
using Velvotra.Messages.Entities;
using Velvotra.Serialization;

namespace Velvotra.Messages.Covers2022
{
	public class VoteRejectReason : BaseDataClass, ISerializableListItem
	{
		/// <summary>
		/// Setters are internal, so only code in this assembly can change a reason after it is
		/// built.
		/// </summary>
		public int Id { get; internal set; }
		public string Description { get; internal set; }
		public bool RequiredComment { get; internal set; }
		public string Comment { get; internal set; }

		public VoteRejectReason()
		{
		}

		public VoteRejectReason(int id, string description, bool requiredComment, string comment)
		{
			Id = id;
			Description = description;
			RequiredComment = requiredComment;
			Comment = comment;
		}


		public VoteRejectReason(Stream stream)
		{
			_reader = _reader ?? new BinaryReader(stream);
			Read(_reader);
		}

		public override void Write(Stream stream)
		{
			_writer = new BinaryWriter(stream);
			Write(_writer);
		}

		/// <summary>
		/// Unlike CompetitionLotInfo, no row state is written, so Read starts directly with the Id.
		/// </summary>
		public override void Write(BinaryWriter writer)
		{
			writer.Write(Id);
			// Null strings are written as empty strings, so a reason with a null description reads
			// back with "".
			writer.Write(Description ?? string.Empty);
			writer.Write(RequiredComment);
			writer.Write(Comment ?? string.Empty);
		}

		public override void Read(Stream stream)
		{
			_reader = new BinaryReader(stream);
			Read(_reader);
		}

		public sealed override void Read(BinaryReader reader)
		{
			Id = reader.ReadInt32();
			Description = reader.ReadString();
			RequiredComment = reader.ReadBoolean();
			Comment = reader.ReadString();
		}

		/// <summary>
		/// Works as a factory: it returns a new reason read from the stream and leaves the current
		/// instance unchanged.
		/// </summary>
		public ISerializableListItem OutRead(Stream stream)
		{
			return new VoteRejectReason(stream);
		}
	}

}
