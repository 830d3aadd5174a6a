/*
 * Holds the per-lot criteria data as an observable list, plus two maps from candidate id, one to a
 * name and one to a registration number. The Set methods keep the first value written for an id,
 * the Get methods look values up by id, and HeaderKeys exposes the candidate ids. Binary
 * serialization writes both maps and then each lot in list order. The reading constructor restores
 * them through the same Set methods.
 */
namespace Velvotra.Messages.Entities.MEF
{
    using Velvotra.Serialization;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using ISerializable = Velvotra.Serialization.ISerializable;

    [DataContract]
    public class LotEvalutionCriteriasData : ObservableCollection<LotCriteriasData>, ISerializable
    {
        [DataMember(Name = "KeyFieldName")]
        public string KeyFieldName { set { foreach (var item in this) { item.KeyFieldName = value; } } }
        [DataMember(Name = "ParentFieldName")]
        public string ParentFieldName
        { set { foreach (var item in this) { item.ParentFieldName = value; } } }

        /// <summary>
        /// Computed from the CandidateInfoCollection keys on every read. The private setter
        /// discards its value, so assigned keys are never stored.
        /// </summary>
        [DataMember(Name = "HeaderKeys")]
        public int[] HeaderKeys
        {
            get
            {
                return CandidateInfoCollection.Keys.ToArray();
            }
            private set { }
        }

        [DataMember(Name = "CandidateInfoCollection")]
        private Dictionary<int, string> CandidateInfoCollection { get; set; }

        [DataMember(Name = "CandidateCompCoverCollection")]
        private Dictionary<int, string> CandidateCompCoverCollection { get; set; }

        public LotEvalutionCriteriasData()
        {
            CandidateInfoCollection = new Dictionary<int, string>();
            CandidateCompCoverCollection = new Dictionary<int, string>();
        }

        /// <summary>
        /// Uses the dictionary indexer, so an id that was never set throws KeyNotFoundException
        /// instead of returning null.
        /// </summary>
        public string GetCandidateInfoCollection(int candidateId)
        {
            return CandidateInfoCollection[candidateId];
        }

        /// <summary>
        /// Keeps the first name for an id; a later call with the same id is ignored.
        /// </summary>
        public void SetCandidateInfoCollection(int candidateId, string candidateName)
        {
            if (!CandidateInfoCollection.ContainsKey(candidateId))
            {
                CandidateInfoCollection.Add(candidateId, candidateName);
            }
        }

        public string GetCandidateCompCoverCollection(int candidateId)
        {
            return CandidateCompCoverCollection[candidateId];
        }

        /// <summary>
        /// Follows the same first-wins rule as the name map.
        /// </summary>
        public void SetCandidateCompCoverCollection(int candidateId, string regNumber)
        {
            if (!CandidateCompCoverCollection.ContainsKey(candidateId))
            {
                CandidateCompCoverCollection.Add(candidateId, regNumber);
            }
        }

        #region Serialization

        public LotEvalutionCriteriasData(Stream stream) : this(new BinaryReader(stream)) { }

        /// <summary>
        /// Reads the sections in the same order as Write: name pairs, registration pairs, then
        /// lots. Because it goes through the Set methods, a repeated id keeps its first value.
        /// </summary>
        public LotEvalutionCriteriasData(BinaryReader br) : this()
        {
            var count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                SetCandidateInfoCollection(br.ReadInt32(), br.ReadString());
            }

            count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                SetCandidateCompCoverCollection(br.ReadInt32(), br.ReadString());
            }

            count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Lots are appended with the base collection's Add, so CollectionChanged is raised
                // once for each lot as it is read.
                Add(new LotCriteriasData(br));
            }
        }

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        public void Write(BinaryWriter bw)
        {

            bw.Write(CandidateInfoCollection.Count);
            foreach (var item in CandidateInfoCollection)
            {
                bw.Write(item.Key);
                bw.Write(item.Value);
            }

            bw.Write(CandidateCompCoverCollection.Count);
            foreach (var item in CandidateCompCoverCollection)
            {
                bw.Write(item.Key);
                bw.Write(item.Value);
            }

            // Count here is the number of lots in this list, not the size of a map.
            bw.Write(Count);
            foreach (var item in this)
            {
                item.Write(bw);
            }
        }

        #endregion
    }
}
