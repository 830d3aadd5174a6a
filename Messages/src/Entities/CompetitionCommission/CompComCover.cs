/*
 * Holds one cover's data for a commission: a register number, an optional candidate id and
 * candidate object, a comment, a result flag, document and vote lists, a voting number, a status
 * and an optional date, and copies all of it to and from a binary stream. The stream constructor
 * must read fields in exactly the order Write emits them, and nested documents, votes and the
 * candidate read and write their own blocks on the same stream in between. Only a change of status
 * is announced to bound views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Velvotra.Serialization;
using Velvotra.CompetitionDocuments;
using System.Security.Authentication;
using System.Linq;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.CompetitionCommission
{
    public class CompComCover : ISerializable,  INotifyPropertyChanged
    {
         public event PropertyChangedEventHandler PropertyChanged;
         /// <summary>
         /// Only the CurrentStatus setter calls this; every other property is a plain
         /// auto-property, so changing it notifies no one.
         /// </summary>
         protected virtual void OnPropertyChanged(string propertyName)
         {
             if (PropertyChanged != null)
                 PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
         }

        #region Свойства
        public int CompCoverId { get; set; }

        public string RegisterNumber { get; set; } = string.Empty;

        public int? CandidateId { get; set; }
        public CompComCandidate Candidate { get; set; }

        public string Comment { get; set; } = string.Empty;

        public bool Rezult { get; set; }

        public List<CompComCoverDoc> CoverDocs { get; set; } = new List<CompComCoverDoc>();
        public List<CompComVote> CompComVoted { get; set; } = new List<CompComVote>();

        public int Voiting { get; set; }

        private Status _currentStatus;
        public Status CurrentStatus
        {
            get { return _currentStatus; }
            set
            {
                // The event is raised on every assignment, even when the value is the same.
                _currentStatus = value;
                OnPropertyChanged("CurrentStatus");
            }
        }

        /// <summary>
        /// дата вскрытия заявки
        /// </summary>
        public DateTime? Date { get; set; }
        #endregion
        #region  ctor
        public CompComCover(int compCoverId)
        {
            CompCoverId = compCoverId;
        }
        #endregion
        #region ISerializable
        /// <summary>
        /// Any field added to or moved in Write must be mirrored here, or every later field is read
        /// from the wrong bytes.
        /// </summary>
        public CompComCover(Stream stream)
        {
            var br = new BinaryReader(stream);
            CompCoverId = br.ReadInt32();

            // A presence flag comes first; when it is false, CandidateId stays null and no id
            // bytes follow.
            if (br.ReadBoolean())
            {
                CandidateId = br.ReadInt32();
            }

            Comment = br.ReadString();
            RegisterNumber = br.ReadString();
            Rezult = br.ReadBoolean();

            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each document reads its own block from the shared stream, which leaves the
                // stream positioned at the next item.
                var item = new CompComCoverDoc(stream);
                CoverDocs.Add(item);
            }

            Voiting = br.ReadInt32();


            if (br.ReadBoolean())
            {
                Candidate = new CompComCandidate(stream);
            }
            count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var item = new CompComVote(stream);
                CompComVoted.Add(item);
            }

            // Because aliases share values, a stored Work or Opened comes back as Edit.
            CurrentStatus = (Status)br.ReadInt32();

            if (br.ReadBoolean())
            {
                Date = IOUtils.ReadDateTime(br);
            }
            
        }

        public void Write(Stream stream)
        {
            // The writer is not disposed, so the caller's stream stays open after writing.
            var br = new BinaryWriter(stream);
            br.Write(CompCoverId);

            br.Write(CandidateId.HasValue);
            if (CandidateId.HasValue)
            {
                br.Write(CandidateId.Value);
            }

            // BinaryWriter throws on a null string, so Comment and RegisterNumber must stay
            // non-null, as their empty defaults are.
            br.Write(Comment);
            br.Write(RegisterNumber);
            br.Write(Rezult);

            br.Write(CoverDocs.Count);
            foreach (var coverDoc in CoverDocs)
            {
                coverDoc.Write(stream);
            }

            br.Write(Voiting);

            // The candidate has its own presence flag, independent of CandidateId, so either can
            // be present without the other.
            br.Write(Candidate != null);
            Candidate?.Write(stream);

            br.Write(CompComVoted.Count);
            for (int i = 0; i < CompComVoted.Count; i++)
            {
                CompComVoted[i].Write(stream);
            }

            // Written values are Wait 0, Edit/Work/Opened 1, Done/Close 2 and Return 3.
            br.Write((int)CurrentStatus);

            br.Write(Date.HasValue);
            if (Date.HasValue)
            {
                IOUtils.Write(br, Date.Value);
            }
        }
        #endregion

        #region перечисления
        /// <summary>
        /// Return has no initializer, so it takes the previous member's value plus one: Close =
        /// Done = 2, giving 3.
        /// </summary>
        public enum Status
        {
            Wait,
            Edit,
            Done,
            // the operator's commission window names them so: the cover in work, closed, returned (Return 3)
            Work = Edit,
            Close = Done,
            Return,
            // the secretary's vote icons name the cover still open for voting so (the cover in work)
            Opened = Edit
        };
        #endregion
    }
}
