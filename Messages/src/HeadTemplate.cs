/*
 * Holds a head template record that travels as a data contract or as a fixed-order binary record.
 * OutRead acts as a factory that builds a fresh instance from a stream. CmpAuthorizedAgency
 * decides whether the template belongs to a given agency, treating CustomerId -1 as the template
 * for callers without one.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using static Velvotra.Common.Constants;

namespace Velvotra.Messages
{
    [DataContract]
    public class HeadTemplate : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "Id")] public int Id { get; set; }

        [DataMember(Name = "Name")] public string Name { get; set; }

        [DataMember(Name = "CompetitionType")] public int CompetitionType { get; set; }
        [DataMember(Name = "DeliveryWork")] public int DeliveryWork { get; set; }

        [DataMember(Name = "CustomerId")] public int CustomerId { get; set; }

        [DataMember(Name = "Type")]
        public Velvotra.Common.Constants.HeadTemplateType Type { get; set; }

        public HeadTemplate()
        {
            Id = 0;
            Name = string.Empty;
        }

        public HeadTemplate(Stream stream)
        {
            Read(stream);
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Id);
            // BinaryWriter rejects a null string, so a null Name is written as empty and reads
            // back as empty.
            writer.Write(Name ?? string.Empty);
            writer.Write(CompetitionType);
            writer.Write(DeliveryWork);
            writer.Write(CustomerId);
            writer.Write((int) Type);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Name = reader.ReadString();
            CompetitionType = reader.ReadInt32();
            DeliveryWork = reader.ReadInt32();
            CustomerId = reader.ReadInt32();
            // The enum travels as its integer value, so renumbering its members changes what
            // stored records mean.
            Type = (Velvotra.Common.Constants.HeadTemplateType) reader.ReadInt32();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new HeadTemplate(stream);
        }

        /// <summary>
        /// For example, agency 5 matches CustomerId 5, and null matches only CustomerId -1. Agency
        /// 5 against CustomerId -1 returns false.
        /// </summary>
        public bool CmpAuthorizedAgency(int? authorizedAgency)
        {
            if ( authorizedAgency != null && CustomerId == authorizedAgency )
                return true;
            if ( CustomerId == -1 && authorizedAgency == null )
                return true;
            return false;
        }
    }
}
