/*
 * Keeps the candidate requests of one competition with per-item change tracking, plus a record
 * linking a competition group to a catalog node, and moves them through a custom binary format
 * alongside DataContract serialization. CompetitionRequests owns a list of CandidateRequest items
 * and an int-to-string table. Its stream constructor and Write hand the same stream to each item's
 * own stream constructor and Write, so every reader must match its writer field for field.
 * AddNewRequest, SetChanged and DeleteRequest move each item's ParameterState, and GetChanges
 * collects the items that are no longer Unmodified.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Velvotra.Messages.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Two fields describe one decision. The Allowed and RG3 setters and SetAllowedAndRG3 keep them
    /// in step: with the initializer values, each leaves _allowed true exactly when _rg3 equals
    /// Rg3Allow. The binary format carries neither Rg3Allow nor Rg3Other.
    /// </summary>
    [DataContract]
    public class CandidateRequest : ISerializable
    {
        [DataMember(Name = "_allowed")]
        private bool _allowed;

        /// <summary>
        /// Null until SetAllowedChanged or the stream constructor sets it. The RG3 setter calls
        /// SetAllowedChanged only when the allowed flag flips.
        /// </summary>
        [DataMember(Name = "_allowedWasChanged")]
        private bool? _allowedWasChanged = null;

        /// <summary>
        /// No member here assigns it, so it stays at the int default 0 after either constructor. An
        /// RG3 value equal to it is the one that counts as allowed.
        /// </summary>
        [DataMember(Name = "Rg3Allow")]
        private int Rg3Allow;

        /// <summary>
        /// Replacement code used when a request is made not allowed while its RG3 still equals
        /// Rg3Allow. It starts at 10.
        /// </summary>
        [DataMember(Name = "Rg3Other")]
        private int Rg3Other = 10;

        /// <summary>
        /// A new request starts with 0 here, which equals Rg3Allow, while _allowed starts false.
        /// </summary>
        [DataMember(Name = "_rg3")]
        private int _rg3;

        /// <summary>
        /// State starts as Unmodified. CandidateId, Comment and the other optional values stay null
        /// until set.
        /// </summary>
        public CandidateRequest(int id)
        {            
            State = ParameterState.Unmodified;
            Id = id;
        }
        /// <summary>
        /// Reads one request in the exact order Write produces. Each optional value is a bool
        /// presence flag, followed by the value only when the flag is true. Strings that Write
        /// turned from null into empty come back as empty strings, not null.
        /// </summary>
        public CandidateRequest(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            _allowed = reader.ReadBoolean();
            var allowedWasChanged_notNull = reader.ReadBoolean();
            if (allowedWasChanged_notNull)
            {
                _allowedWasChanged = reader.ReadBoolean();
            }
            var isPreferense217 = reader.ReadBoolean();
            if (isPreferense217)
            {
                IsPreferense217 = reader.ReadBoolean();
            }
            _rg3 = reader.ReadInt32();
            Comment = reader.ReadString();
            var cardNumber = reader.ReadBoolean();
            if (cardNumber)
            {
                CardNumber = reader.ReadInt32();
            }
            var coverIsNotNull = reader.ReadBoolean();
            if (coverIsNotNull)
            {
                CoverId = reader.ReadInt32();
            }
            CoverNames = reader.ReadString();
            AcceptedLots = reader.ReadString();
            RejectedLots = reader.ReadString();

            // Id and name travel as one block under a single flag, so a name without an id is not
            // carried.
            var candidateIsNotNull = reader.ReadBoolean();
            if (candidateIsNotNull)
            {
                CandidateId = reader.ReadInt32();
                CandidateName = reader.ReadString();
            }
            State = (ParameterState)reader.ReadInt32();
        }

        [DataMember(Name = "Id")]
        public int Id { get; private set; }

        [DataMember(Name = "CandidateId")]
        public int? CandidateId { get; set; }

        [DataMember(Name = "CandidateName")]
        public string CandidateName { get; set; }

        /// <summary>
        /// Allowing forces _rg3 to Rg3Allow and clears Comment, whatever rG3 is. Disallowing takes
        /// rG3, unless it equals Rg3Allow, in which case Rg3Other is used. With the initializer
        /// values, (false, 0) gives _rg3 10 and (false, 5) gives 5. Unlike the RG3 setter, this
        /// neither records AllowedWasChanged nor calls SetChanged.
        /// </summary>
        public void SetAllowedAndRG3(bool allowed, int rG3)
        {
            _allowed = allowed;

            if (allowed)
            {
                _rg3 = Rg3Allow;
                Comment = null;
            }
            else
            {
                if (rG3 == Rg3Allow)
                    _rg3 = Rg3Other;
                else
                    _rg3 = rG3;
            }
        }

        [DataMember(Name = "Allowed")]
        public bool Allowed
        {
            get { return _allowed; }
            // RG3 is adjusted only when it disagrees with the new flag. False with RG3 at Rg3Allow
            // moves it to Rg3Other; true with any other RG3 resets it and clears Comment. Setting
            // false while RG3 is 5 leaves 5. State is not touched.
            set
            {
                _allowed = value;

                if (!_allowed)
                {
                    if (_rg3 == Rg3Allow)
                        _rg3 = Rg3Other;
                }
                else
                {
                    if (_rg3 != Rg3Allow)
                    {
                        _rg3 = Rg3Allow;
                        Comment = null;
                    }
                }
            }
        }

        [DataMember(Name = "AllowedWasChanged")]
        public bool? AllowedWasChanged
        {
            get {return _allowedWasChanged == null ? default(bool?) : _allowedWasChanged.Value; }
            private set { }
        }

        [DataMember(Name = "RG3")]
        public int RG3
        {
            get { return _rg3; }
            // The allowed flag is derived from the code. Only a flip of that flag records
            // AllowedWasChanged and marks State: going from 5 to 7 changes nothing else, while 5
            // to 0 does both. Comment is cleared whenever the result is allowed, even without a
            // flip.
            set
            {
                _rg3 = value;
                var isAllowed = _allowed;
                _allowed = _rg3 == Rg3Allow;
                if (isAllowed != _allowed)
                {
                    SetAllowedChanged(_allowed);
                    SetChanged();
                }
                if (_allowed)
                {
                    Comment = null;
                }
            }
        }

        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        [DataMember(Name = "IsPreferense217")]
        public bool? IsPreferense217 { get; set; }

        [DataMember(Name = "CardNumber")]
        public int? CardNumber { get; set; }

        [DataMember(Name = "CoverId")]
        public int? CoverId { get; set; }

        [DataMember(Name = "CoverNames")]
        public string CoverNames { get; set; }

        [DataMember(Name = "AcceptedLots")]
        public string AcceptedLots { get; set; }

        [DataMember(Name = "RejectedLots")]
        public string RejectedLots { get; set; }

        /// <summary>
        /// статус изменений записи СППП
        /// </summary>
        [DataMember(Name = "State")]
        public ParameterState State { get; internal set; }

        /// <summary>
        /// The binary format stores these members by numeric value, so inserting one before an
        /// existing member changes how stored states are read.
        /// </summary>
        public enum ParameterState
        {
            /// <summary>
            /// Unchanged
            /// </summary>
            Unmodified,

            /// <summary>
            /// Added
            /// </summary>
            Added,

            /// <summary>
            /// Modified
            /// </summary>
            Modified,

            /// <summary>
            /// Deleted
            /// </summary>
            Deleted
        }

        /// <summary>
        /// установка кандидата
        /// </summary>
        /// <param name="candidateId">идентификатор кандидата</param>
        /// <param name="candidateName">имя кандидата</param>
        public void SetCandidate(int candidateId, string candidateName)
        {
            // Write emits CandidateName whenever CandidateId has a value, so this keeps the pair
            // complete.
            if (candidateName == null)
                throw new ArgumentNullException("candidateName");

            CandidateId = candidateId;
            CandidateName = candidateName;
        }

        /// <summary>
        /// установить статус параметра, как измененный
        /// </summary>
        public void SetChanged()
        {
            // Added and Deleted are left as they are, so editing a new or removed request does not
            // change how GetChanges classifies it.
            if (State == ParameterState.Unmodified)
                State = ParameterState.Modified;
        }

        public void SetAllowedChanged(bool allow)
        {
            _allowedWasChanged = allow;
        }

        #region Serializable

        /// <summary>
        /// Emits the layout the stream constructor reads; changing either side alone shifts every
        /// later value. Null strings go out as empty strings, and each nullable as a presence flag
        /// plus its value.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.Write(_allowed);
            writer.Write(AllowedWasChanged != null);

            if (AllowedWasChanged != null)
            {
                writer.Write(AllowedWasChanged.Value);
            }

            writer.Write(IsPreferense217 != null);
            if (IsPreferense217 != null)
            {
                writer.Write(IsPreferense217.Value);
            }
            writer.Write(_rg3);
            writer.Write(Comment ?? string.Empty);
            writer.Write(CardNumber != null);
            if (CardNumber != null)
            {
                writer.Write(CardNumber.Value);
            }
            writer.Write(CoverId != null);
            if (CoverId != null)
            {
                writer.Write(CoverId.Value);
            }
            writer.Write(CoverNames ?? string.Empty);
            writer.Write(AcceptedLots ?? string.Empty);
            writer.Write(RejectedLots ?? string.Empty);
            writer.Write(CandidateId != null);
            if (CandidateId != null)
            {
                writer.Write(CandidateId.Value);
                // Unlike the other strings, this has no empty-string fallback, so it must be
                // non-null whenever CandidateId has a value.
                writer.Write(CandidateName);
            }
            writer.Write((int)State);
        }

        #endregion

    }

    [DataContract]
    public class CompetitionRequests : ISerializable
    {
        [DataMember(Name = "_competition")]
        private CompetitionInfo _competition;

        /// <summary>
        /// Список запросов
        /// </summary>
        [DataMember(Name = "_list")]
        private List<CandidateRequest> _list = new List<CandidateRequest>();

        /// <summary>
        /// Keyed by int RG3 code. RG3Results returns this same dictionary, not a copy.
        /// </summary>
        [DataMember(Name = "_rg3text")]
        private Dictionary<int, string> _rg3text = new Dictionary<int, string>();

        internal CompetitionRequests() { }
        /// <summary>
        /// создать запрос для конкурса
        /// </summary>
        /// <param name="competition">конкурс</param>
        public CompetitionRequests(CompetitionInfo competition)
        {
            _competition = competition;
        }

        /// <summary>
        /// Reads the competition through this reader, then the table as a count and key/value
        /// pairs, then the request count and each request, each of which builds its own reader on
        /// the same stream. Dictionary.Add throws on a repeated key.
        /// </summary>
        public CompetitionRequests(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _competition = new CompetitionInfo(reader);
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var key = reader.ReadInt32();
                var val = reader.ReadString();
                _rg3text.Add(key, val);
            }
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                CandidateRequest request = new CandidateRequest(stream);
                _list.Add(request);
            }
        }

        /// <summary>
        /// Получить информацию 
        /// </summary>
        [DataMember(Name = "Competition")]
        public CompetitionInfo Competition
        {
            get { return _competition; }
            private set { }
        }

        [DataMember(Name = "RG3Results")]
        public Dictionary<int, string> RG3Results
        {
            get { return _rg3text; }
            private set { }
        }

        /// <summary>
        /// Получить информацию 
        /// </summary>
        [DataMember(Name = "Requests")]
        public IEnumerable<CandidateRequest> Requests
        {
            // Returns the list itself, not a copy. It still includes requests in state Deleted.
            get { return _list; }
            private set { }
        }

        /// <summary>
        /// Linear scan that skips Deleted requests and those without a CandidateId, so a candidate
        /// whose request was deleted counts as absent.
        /// </summary>
        public bool RequestAlreadyExist(int candidateId)
        {
            foreach (var t in _list)
            {
                if (t.State != CandidateRequest.ParameterState.Deleted)
                {
                    if (t.CandidateId != null)
                    {
                        if (t.CandidateId.Value == candidateId)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// добавить запрос кандидата
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public CandidateRequest AddRequest(CandidateRequest request)
        {
            // Appends the request as is, keeping its current State. Nothing checks for duplicates;
            // RequestAlreadyExist is a separate check.
            _list.Add(request);
            return request;
        }

        /// <summary>
        /// добавить запрос кандидата
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public CandidateRequest AddNewRequest(CandidateRequest request)
        {
            // Marking the request Added lets DeleteRequest drop it outright and makes GetChanges
            // include it.
            request.State = CandidateRequest.ParameterState.Added;
            _list.Add(request);
            return request;
        }

        public void DeleteRequest(CandidateRequest request)
        {
            // An Added request is removed, so it never appears in GetChanges. Any other request
            // stays in the list marked Deleted, so GetChanges carries the deletion. Remove matches
            // by reference, since CandidateRequest defines no Equals.
            if (request.State == CandidateRequest.ParameterState.Added)
            {
                _list.Remove(request);
            }
            else
            {
                request.State = CandidateRequest.ParameterState.Deleted;
            }
        }

        /// <summary>
        /// Вернуть признак изменения запросов для конкурса
        /// </summary>
        [DataMember(Name = "HasChanges")]
        public bool HasChanges
        {
            // True as soon as any request is Added, Modified or Deleted. An empty list gives
            // false.
            get
            {
                foreach (var tCandidateRequest in _list)
                {
                    if (tCandidateRequest.State != CandidateRequest.ParameterState.Unmodified)
                    {
                        return true;
                    }
                }
                return false;
            }
            private set { }
        }

        /// <summary>
        /// получить запросы, которые подлежат изменениям
        /// </summary>
        /// <returns></returns>
        public CompetitionRequests GetChanges()
        {
            // Gives null, not an empty object, when nothing changed.
            if (!HasChanges)
                return null;

            // The result shares the same CandidateRequest objects, and its RG3 table starts empty
            // because only the list is filled.
            CompetitionRequests reqs = new CompetitionRequests(this._competition);
            foreach (CandidateRequest req in this._list)
            {
                if (req.State != CandidateRequest.ParameterState.Unmodified)
                    reqs._list.Add(req);
            }

            return reqs;
        }

        #region Serializable

        /// <summary>
        /// The competition writes through this writer, while each request builds its own writer on
        /// the same stream, in the order the stream constructor reads.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            this._competition.Write(writer);
            writer.Write(_rg3text.Count);
            foreach (var t in _rg3text.Keys)
            {
                writer.Write(t);
                writer.Write(_rg3text[t]);
            }
            writer.Write(_list.Count);
            foreach (var t in _list)
            {
                t.Write(stream);
            }
        }

        #endregion
    }

    [DataContract]
    public class CrossCompGroupCatalog : ISerializable
    {
        /// <summary>
        /// Reads both ids from the row by column name and treats the row as already stored.
        /// </summary>
        public CrossCompGroupCatalog(System.Data.Common.DbDataReader reader)
        {
            CompGroupId = reader.GetInt32(reader.GetOrdinal("CompetitionGroup_Id"));
            CatalogNodeId = reader.GetInt32(reader.GetOrdinal("Catalog_Id"));
            State = UnitState.Unchanged;
        }

        #region serialize

        /// <summary>
        /// Reads the three ints Write emits: group id, catalog node id, then the state's numeric
        /// value.
        /// </summary>
        public CrossCompGroupCatalog(Stream stream)
        {
            var reader = new System.IO.BinaryReader(stream);
            CompGroupId = reader.ReadInt32();
            CatalogNodeId = reader.ReadInt32();
            State = (UnitState)reader.ReadInt32();
        }

        /// <summary>
        /// A pair created in code starts as Added.
        /// </summary>
        public CrossCompGroupCatalog(int compGroupId, int catalogId)
        {
            CompGroupId = compGroupId;
            CatalogNodeId = catalogId;
            State = UnitState.Added;
        }

        public void Write(Stream stream)
        {
            var writer = new System.IO.BinaryWriter(stream);
            writer.Write(CompGroupId);
            writer.Write(CatalogNodeId);
            writer.Write((int)State);
        }

        #endregion

        [DataMember(Name = "CompGroupId")]
        public int CompGroupId { get; private set; }

        [DataMember(Name = "CatalogNodeId")]
        public int CatalogNodeId { get; private set; }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }
    }
}
