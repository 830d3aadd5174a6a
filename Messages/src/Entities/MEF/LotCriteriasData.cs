/*
 * Carries one lot's ids, number, sum and name together with a list of criteria collections, and
 * writes them to or reads them from a binary stream field by field. Two write-only properties push
 * key and parent field names down to each contained collection. Clear resets the lot for reuse.
 */
namespace Velvotra.Messages.Entities.MEF
{
    using Velvotra.Serialization;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Runtime.Serialization;
    using ISerializable = Velvotra.Serialization.ISerializable;

    [DataContract]
    public class LotCriteriasData : ISerializable
    {
        /// <summary>
        /// Write-only. Assigning copies the name into every collection already in
        /// CriteriaCollection, so collections added afterwards do not get it.
        /// </summary>
        [DataMember(Name = "KeyFieldName")]
        public string KeyFieldName { set { foreach (var item in CriteriaCollection) { item.KeyFieldName = value; } } }
        [DataMember(Name = "ParentFieldName")]
        public string ParentFieldName { set { foreach (var item in CriteriaCollection) { item.ParentFieldName = value; } } }

        [DataMember(Name = "LotId")]
        public int LotId { get; set; }
        [DataMember(Name = "LotCriteriaId")]
        public int LotCriteriaId { get; set; }
        [DataMember(Name = "LotNumber")]
        public int LotNumber { get; set; }
        [DataMember(Name = "LotSum")]
        public double LotSum { get; set; }
        [DataMember(Name = "LotName")]
        public string LotName { get; set; }
        [DataMember(Name = "CriteriaCollection")]
        public ObservableCollection<CriteriasCollection> CriteriaCollection { get; set; }

        public LotCriteriasData()
        {
            CriteriaCollection = new ObservableCollection<CriteriasCollection>();
        }

        /// <summary>
        /// Empties the list and zeroes the scalar fields. The key and parent names have no storage
        /// in this class, so nothing is reset for them.
        /// </summary>
        public void Clear()
        {
            CriteriaCollection.Clear();
            LotId = 0;
            LotCriteriaId = 0;
            LotNumber = 0;
            LotSum = 0;
            LotName = null;
        }

        #region Serialization

        public LotCriteriasData(Stream stream) : this(new BinaryReader(stream)) { }

        /// <summary>
        /// Does not chain to the parameterless constructor, so it creates CriteriaCollection
        /// itself. Reads must follow the order used by Write: three ints, the name, the sum, then a
        /// count-prefixed list.
        /// </summary>
        public LotCriteriasData(BinaryReader br)
        {
            LotId = br.ReadInt32();
            LotCriteriaId = br.ReadInt32();
            LotNumber = br.ReadInt32();
            // BinaryWriter.Write(string) throws on null, so Write stores a null LotName as an empty
            // string and it reads back as empty.
            LotName = br.ReadString();
            LotSum = br.ReadDouble();
            CriteriaCollection = new ObservableCollection<CriteriasCollection>();
            var count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each nested collection reads its own fields from the shared reader and leaves
                // the stream positioned at the next item.
                CriteriaCollection.Add(new CriteriasCollection(br));
            }
        }

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        public void Write(BinaryWriter bw)
        {
            bw.Write(LotId);
            bw.Write(LotCriteriaId);
            bw.Write(LotNumber);
            bw.Write(LotName ?? string.Empty);
            bw.Write(LotSum);
            // The count goes first so the reader knows how many nested records follow.
            bw.Write(CriteriaCollection.Count);
            foreach (var item in CriteriaCollection)
            {
                item.Write(bw);
            }
        }
        #endregion
    }
}
