/*
 * Carries one candidate's access decision (an id, an allowed flag, a numeric reason and a comment)
 * plus a list of per-vote reason results. Calculate folds an array of votes into the flag and the
 * reason, and Text renders the outcome. The Stream constructor reads back exactly the field order
 * that Write produces, ending in a presence flag and the result list.
 */
using Velvotra.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Votings
{
    [DataContract]
    public class CandidateAccessVotingExtension : VotingExtensionBase
    {
        [DataMember(Name = nameof(_id))]
        private int _id;
        [DataMember(Name = nameof(_allowed))]
        private bool _allowed = true;
        [DataMember(Name = nameof(_rg3))]
        private int _rg3;
        [DataMember(Name = nameof(_rg3Comment))]
        private string _rg3Comment = string.Empty;

        [DataMember(Name = nameof(Id))]
        public int Id
        {
            get { return _id; }
            private set { _id = value; }
        }

        [DataMember(Name = nameof(Allowed))]
        public bool Allowed
        {
            get { return _allowed; }
            set { _allowed = value; }
        }

        [DataMember(Name = nameof(RG3))]
        public int RG3
        {
            get { return _rg3; }
            set { _rg3 = value; }
        }
        [DataMember(Name = nameof(RG3Comment))]
        public string RG3Comment
        {
            get { return _rg3Comment; }
            set { _rg3Comment = value; }
        }

        /// <summary>
        /// Not a data member, so it travels only through the binary format.
        /// </summary>
        public List<int> RG3Results { get; set; } = new List<int>();

        public CandidateAccessVotingExtension(int id, int rg3, string rg3comment, bool allowed)
        {
            _id = id;
            _rg3 = rg3;
            _rg3Comment = rg3comment ?? string.Empty;
            _allowed = allowed;
        }

        /// <summary>
        /// Reports the first string only when access is allowed and no reason code is set.
        /// </summary>
        public override string Text => Allowed && RG3 == 0 ? "Да" : "Нет";

        /// <summary>
        /// Only the sign of the sum matters: votes {1, -1, -1} sum to -1 and reject, {2, -1} allow,
        /// and a zero sum leaves both fields unchanged. Enumerable.Sum on ints throws
        /// OverflowException if the total overflows.
        /// </summary>
        public override void Calculate(int[] votingResults)
        {
            var result = votingResults.Sum();

            if (result < 0) //vetoed
            {
                // An existing nonzero reason is kept; only an unset one becomes 10.
                if (_rg3 == 0)
                    _rg3 = 10;

                _allowed = false;
            }
            else if (result > 0) //allowed
            {
                _rg3 = 0;
                _allowed = true;
            }
        }

        public CandidateAccessVotingExtension(Stream stream)
        {
            var br = new BinaryReader(stream);
            _id = br.ReadInt32();
            _allowed = br.ReadBoolean();
            _rg3 = br.ReadInt32();
            _rg3Comment = br.ReadString();
            // When the flag is false the list keeps its initializer value, an empty list, not
            // null.
            if (br.ReadBoolean())
            {
                var count = br.ReadInt32();
                RG3Results = new List<int>();
                for (int i = 0; i < count; i++)
                {
                    RG3Results.Add(br.ReadInt32());
                }
            }
        }

        public override void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.Write(_id);
            bw.Write(_allowed);
            bw.Write(_rg3);
            bw.Write(_rg3Comment);
            bw.Write(RG3Results != null);
            if (RG3Results != null)
            {
                bw.Write(RG3Results.Count);
                foreach (var res in RG3Results)
                {
                    bw.Write(res);
                }
            }
        }
    }
}
