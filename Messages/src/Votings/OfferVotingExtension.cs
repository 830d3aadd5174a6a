/*
 * Tracks an offer's outcome as a numeric reason, a comment and a status string, with per-vote
 * reason results, in the same shape as the candidate access extension. Calculate sets the status
 * and the reason from the vote sum. The Stream constructor mirrors the field order that Write
 * emits.
 */
using Velvotra.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Votings
{
    [DataContract]
    public class OfferVotingExtension : VotingExtensionBase
    {
        [DataMember(Name = nameof(Id))]
        public int Id { get; private set; }

        [DataMember(Name = nameof(RG3))]
        public int RG3 { get; set; }

        [DataMember(Name = nameof(RG3Comment))]
        public string RG3Comment { get; set; }

        [DataMember(Name = nameof(Status))]
        public string Status { get; set; }

        public List<int> RG3Results { get; set; } = new List<int>();

        public OfferVotingExtension(int id, int rg3, string rg3Comment, string status)
        {
            Id = id;
            RG3 = rg3;
            RG3Comment = rg3Comment;
            Status = status;
        }

        /// <summary>
        /// The status comparison is exact and case-sensitive, so any value other than "ACCEPTED"
        /// yields the second string.
        /// </summary>
        public override string Text => RG3 == 0 && Status == "ACCEPTED" ? "Да" : "Нет";

        public override void Calculate(int[] votingResults)
        {
            // A negative sum rejects, keeping a nonzero reason or setting 4; a positive sum
            // accepts and clears the reason; zero changes nothing.
            var result = votingResults.Sum();

            if (result < 0)
            {
                if (RG3 == 0)
                    RG3 = 4;

                Status = "REJECTED";
            }
            else if (result > 0)
            {
                RG3 = 0;
                Status = "ACCEPTED";
            }
        }

        public OfferVotingExtension(Stream stream)
        {
            var br = new BinaryReader(stream);
            Id = br.ReadInt32();
            RG3 = br.ReadInt32();
            RG3Comment = br.ReadString();
            Status = br.ReadString();

            // A false flag leaves RG3Results as the empty list from its initializer.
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
            bw.Write(Id);
            bw.Write(RG3);
            // Null strings are written as empty, so they read back as empty strings.
            bw.Write(RG3Comment ?? string.Empty);
            bw.Write(Status ?? string.Empty);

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
