/*
 * Carries a page of registration requests together with a list of status items and a row count, as
 * a data contract and in a binary stream format. Both lists are written as a count followed by
 * each item written to the same stream. The constructors replace the list contents rather than
 * adding to them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class RegistrationRequestData : ISerializable
    {
        [DataMember(Name = "RowsCount")]
        public int RowsCount { get; set; }

        [DataMember(Name = "CatalogRegulationsInfoList")]
        public List<RegistrationRequest> RegistrationRequests { get; set; } = new List<RegistrationRequest>();

        [DataMember(Name = "Statuses")]
        public List<MyItems> Statuses { get; set; } = new List<MyItems>();


        /// <summary>
        /// Copies the given arrays into the lists. count is stored as given and is not derived from
        /// info.Length, so it can describe a total beyond this page.
        /// </summary>
        public RegistrationRequestData(RegistrationRequest[] info, MyItems[] statuses, int count)
        {
            if (RegistrationRequests == null)
                RegistrationRequests = new List<RegistrationRequest>();
            RegistrationRequests.Clear();
            RegistrationRequests.AddRange(info);
            
            if (Statuses == null)
                Statuses = new List<MyItems>();
            Statuses.Clear();
            Statuses.AddRange(statuses);
            RowsCount = count;
        }


        /// <summary>
        /// Reads the row count, then a count and that many requests, then a count and that many
        /// status items. This is the order Write produces.
        /// </summary>
        public RegistrationRequestData(System.IO.Stream stream)
        {
            var reader = new System.IO.BinaryReader(stream);
            RowsCount = reader.ReadInt32();

            var cnt = reader.ReadInt32();

            if (RegistrationRequests == null)
                RegistrationRequests = new List<RegistrationRequest>();
            RegistrationRequests.Clear();
            for (int i = 0; i < cnt; i++)
                RegistrationRequests.Add(new RegistrationRequest(stream));
            
            cnt = reader.ReadInt32();
            if (Statuses == null)
                Statuses = new List<MyItems>();
            Statuses.Clear();
            for (int i = 0; i < cnt; i++)
                Statuses.Add(new MyItems(stream));
        }

        public void Write(System.IO.Stream stream)
        {
            var writer = new System.IO.BinaryWriter(stream);
            // RowsCount comes first, separate from the list counts that follow.
            writer.Write(RowsCount);
            writer.Write(RegistrationRequests.Count);
            foreach (var item in RegistrationRequests)
                item.Write(stream);

            writer.Write(Statuses.Count);
            foreach (var item in Statuses)
                item.Write(stream);
        }
    }
}
