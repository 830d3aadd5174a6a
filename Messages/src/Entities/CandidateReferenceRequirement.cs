/*
 * Holds a reference requirement with optional parent and own ids, text fields and two flags, and
 * copies it to and from a binary stream. Write and Read share one fixed field order: each nullable
 * id as a presence flag plus an Int64, then six strings, then NeedFoundation and AllowContent.
 * CreateNewRequirement turns the reference entry into a CandidateRequirement that carries part of
 * its data.
 */
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class CandidateReferenceRequirement : ISerializableListItem
    {
        public long? ParentId { get; set; }
        public long? Id { get; set; }
        public string RequirementName { get; set; }
        public string Description { get; set; }
        public bool NeedFoundation { get; set; }
        public bool AllowContent { get; set; }
        public string AdditionalRequirements { get; set; }
        public string SupportingDocuments { get; set; }
        public string LegalAct { get; set; }
        public string ShortName { get; set; }

        public CandidateReferenceRequirement(Stream stream)
        {
            Read(stream);
        }

        public CandidateReferenceRequirement()
        {
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            // For example, ParentId null and Id 5 give false, then true followed by the eight-byte
            // value 5. A reader skips the value whenever the flag is false.
            writer.Write(ParentId.HasValue);
            if (ParentId.HasValue)
            {
                writer.Write(ParentId.Value);
            }

            writer.Write(Id.HasValue);
            if (Id.HasValue)
            {
                writer.Write(Id.Value);
            }
            // Null strings go out as empty strings, so they read back as "" and not null.
            writer.Write(RequirementName ?? string.Empty);
            writer.Write(Description ?? string.Empty);
            writer.Write(AdditionalRequirements ?? string.Empty);
            writer.Write(SupportingDocuments ?? string.Empty);
            writer.Write(LegalAct ?? string.Empty);
            writer.Write(ShortName ?? string.Empty);
            writer.Write(NeedFoundation);
            writer.Write(AllowContent);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            var parentFlag = reader.ReadBoolean();
            // When the flag is false the property is not assigned and keeps its current value,
            // which is null on a fresh instance.
            if (parentFlag)
            {
                ParentId = reader.ReadInt64();
            }

            var idFlag = reader.ReadBoolean();
            if (idFlag)
            {
                Id = reader.ReadInt64();
            }
            RequirementName = reader.ReadString();
            Description = reader.ReadString();
            AdditionalRequirements = reader.ReadString();
            SupportingDocuments = reader.ReadString();
            LegalAct = reader.ReadString();
            ShortName = reader.ReadString();
            NeedFoundation = reader.ReadBoolean();
            AllowContent = reader.ReadBoolean();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new CandidateRequirement(stream);
        }

        /// <summary>
        /// Copies the ids, the two flags, RequirementName, ShortName and Description.
        /// AdditionalRequirements, SupportingDocuments and LegalAct stay unset on the new object.
        /// </summary>
        public CandidateRequirement CreateNewRequirement()
        {
            return new CandidateRequirement
            {
                Id = Id,
                ParentId = ParentId,
                AllowContent = AllowContent,
                Description = Description,
                NeedFoundation = NeedFoundation,
                RequirementName = RequirementName,
                ShortName = ShortName
            };
        }
    }
}
