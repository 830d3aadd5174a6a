/*
 * Carries a plan header template's Id, Name and numeric CompetitionType and writes them to a
 * binary stream; the stream constructor reads the three back in the same order.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Plan
{
	[DataContract]
	public class PlanHeadTemplate : ISerializable
	{
		public PlanHeadTemplate()
		{
		}

		public PlanHeadTemplate(Stream stream)
		{
			var reader = new BinaryReader(stream);
			Id = reader.ReadInt32();
			Name = reader.ReadString();
			CompetitionType = reader.ReadInt32();
		}

		[DataMember(Name = "Id")]
		public int Id { get; set; }

		[DataMember(Name="Name")]
		public string Name { get; set; }

		[DataMember(Name="CompetitionType")]
		public int CompetitionType { get; set; }

		public void Write(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			writer.Write(Id);
			// A null Name is written as empty and reads back as an empty string.
			writer.Write(Name ?? string.Empty);
			writer.Write(CompetitionType);
		}
	}
}
