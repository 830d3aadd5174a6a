/*
 * Carries a list of catalog items plus RowsCount for data-contract and binary transfer. The binary
 * form is RowsCount, the item count, then each item written by TRUCatalogItem.Write. Read mirrors
 * this and hands the same stream to the TRUCatalogItem stream constructor for each entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class TRUCatalogData : ISerializable
    {
        [DataMember(Name = "TRUCatalogItems")]
        public List<TRUCatalogItem> TRUCatalogItems
        {
            get;
            set;
        }

        [DataMember(Name = "RowsCount")]
        public int RowsCount
        {
            get;
            set;
        }

        public TRUCatalogData(TRUCatalogItem[] info, int count)
        {
            // Inside a constructor the list is always null here, so a new list is always created.
            // A null info array makes AddRange throw.
            if (TRUCatalogItems == null)
            {
                TRUCatalogItems = new List<TRUCatalogItem>();
            }

            TRUCatalogItems.Clear();
            TRUCatalogItems.AddRange(info);
            RowsCount = count;
        }

        public TRUCatalogData(Stream stream)
        {
            Read(stream);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            RowsCount = reader.ReadInt32();
            if (TRUCatalogItems == null)
            {
                TRUCatalogItems = new List<TRUCatalogItem>();
            }

            var count = reader.ReadInt32();
            TRUCatalogItems.Clear();
            for (var i = 0; i < count; i++)
            {
                TRUCatalogItems.Add(new TRUCatalogItem(stream));
            }
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(RowsCount);
            // TRUCatalogItems must be non-null when writing, because its Count is read directly.
            writer.Write(TRUCatalogItems.Count);
            foreach (var trucatalogItem in TRUCatalogItems)
            {
                trucatalogItem.Write(stream);
            }
        }
    }
}
