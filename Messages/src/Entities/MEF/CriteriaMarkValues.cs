/*
 * Holds one criterion mark together with per-member votes keyed by commission member id string,
 * and a parallel state map that tags each key Added, Unchanged or Deleted.
 * PrepareCommissionVotings reconciles the vote keys with a member list. The Mark setter copies the
 * mark into every key that is not Deleted. ApplyChanges resets the states of all vote keys to
 * Unchanged. Write and the BinaryReader constructor carry the mark, the votes and the states in
 * that order, so the two must change together.
 */
namespace Velvotra.Messages.Entities.MEF
{
    using Velvotra.Common;
    using Velvotra.Messages.Votings;
    using Velvotra.Serialization;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using ISerializable = Velvotra.Serialization.ISerializable;

    [DataContract]
    public class CriteriaMarkValues : ISerializable
    {
        /// <summary>
        /// Edit state per vote key, read by the Mark setter so that it skips members marked
        /// Deleted.
        /// </summary>
        [DataMember(Name = "commissionVotingsState")]
        private Dictionary<string, UnitState> commissionVotingsState;
        [DataMember(Name = "_mark")]
        private string _mark;

        [DataMember(Name = "Mark")]
        public string Mark
        {
            get
            {
                return _mark;
            }
            // Besides storing the mark, this overwrites the vote of every key whose state is not
            // Deleted. For example, with states {a: Added, b: Deleted}, setting "5" makes a's vote
            // "5" and leaves b's vote untouched. A key that is in the state map but not in
            // CommissionVotings is added by the indexer.
            set
            {
                _mark = value;

                if (commissionVotingsState == null)
                {
                    return;
                }

                foreach (var json in commissionVotingsState.Keys)
                {
                    if (commissionVotingsState[json] != UnitState.Deleted)
                    {
                        CommissionVotings[json] = value;
                    }
                }
            }
        }

        [DataMember(Name = "UserEvalutionCriteriaValue")]
        public string UserEvalutionCriteriaValue { get; set; }
        [DataMember(Name = "CommissionVotings")]
        public Dictionary<string, string> CommissionVotings { get; set; }

        #region serialize

        public CriteriaMarkValues(Stream stream) : this(new BinaryReader(stream)) { }

        public CriteriaMarkValues(BinaryReader br) : this()
        {
            // This goes through the Mark setter, but the state map is still empty here, so only
            // the mark is stored. A mark written as empty reads back as empty, not null.
            Mark = br.ReadString();
            var count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Votes are read with ReadNullableString to match WriteNullable in Write, so the
                // two calls must stay paired.
                CommissionVotings.Add(br.ReadString(), br.ReadNullableString());
            }
            count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                commissionVotingsState.Add(br.ReadString(), (UnitState)br.ReadInt32());
            }
        }

        #endregion

        public CriteriaMarkValues()
        {
            CommissionVotings = new Dictionary<string, string>();
            commissionVotingsState = new Dictionary<string, UnitState>();
        }

        public CriteriaMarkValues(string mark) : this()
        {
            Mark = mark;
        }

        /// <summary>
        /// Adds a vote and an Added state only for an id not yet present. An existing vote is left
        /// as it is, so calling again with a different mark does not change that id.
        /// </summary>
        public void SetValue(string competitionWorkGroupId, string mark)
        {
            if (!CommissionVotings.ContainsKey(competitionWorkGroupId))
            {
                CommissionVotings.Add(competitionWorkGroupId, mark);
            }
            if (!commissionVotingsState.ContainsKey(competitionWorkGroupId))
            {
                commissionVotingsState.Add(competitionWorkGroupId, UnitState.Added);
            }
        }

        /// <summary>
        /// Stores the mark without going through the Mark setter, so member votes are not
        /// overwritten.
        /// </summary>
        public void SetMarkValue(string mark)
        {
            _mark = mark;
        }

        /// <summary>
        /// Returns null for an unknown id, which a caller cannot tell apart from a stored null
        /// vote.
        /// </summary>
        public string GetValue(string competitionWorkGroupId)
        {
            if (CommissionVotings.ContainsKey(competitionWorkGroupId))
            {
                return CommissionVotings[competitionWorkGroupId];
            }
            return null;
        }

        #region Serialization

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        public void Write(BinaryWriter bw)
        {
            // A null mark is written as an empty string, so it reads back as empty.
            bw.Write(Mark ?? string.Empty);
            bw.Write(CommissionVotings.Count);
            foreach (var item in CommissionVotings)
            {
                bw.Write(item.Key);
                bw.WriteNullable(item.Value);
            }
            bw.Write(commissionVotingsState.Count);
            foreach (var item in commissionVotingsState)
            {
                bw.Write(item.Key);
                bw.Write((int)item.Value);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing when members is null or empty. Otherwise it marks every vote key with no
        /// matching member id (compared as Id.ToString()) as Deleted, then adds a "0" vote in Added
        /// state for each member that has no key yet. Deleted keys keep their vote entry. Example:
        /// with keys {1, 2} and members {2, 3}, key 1 becomes Deleted, key 2 keeps its vote and
        /// state, and key 3 is added with "0".
        /// </summary>
        public void PrepareCommissionVotings(IEnumerable<ComissionMember> members)
        {
            if (members != null && members.Any())
            {
                foreach (var commissionMemberId in CommissionVotings.Keys)
                {
                    if (!members.Any(commissionMember => commissionMember.Id.ToString() == commissionMemberId))
                    {
                        commissionVotingsState[commissionMemberId] = UnitState.Deleted;
                    }
                }
                foreach (var member in members)
                {
                    if (!CommissionVotings.ContainsKey(member.Id.ToString()))
                    {
                        CommissionVotings.Add(member.Id.ToString(), "0");
                        commissionVotingsState.Add(member.Id.ToString(), UnitState.Added);
                    }
                }
            }
        }

        /// <summary>
        /// Marks every vote key Unchanged, including keys that were Deleted. State entries with no
        /// matching vote key keep their state.
        /// </summary>
        public void ApplyChanges()
        {
            foreach (var commissionMemberId in CommissionVotings.Keys)
            {
                commissionVotingsState[commissionMemberId] = UnitState.Unchanged;
            }
        }
    }
}
