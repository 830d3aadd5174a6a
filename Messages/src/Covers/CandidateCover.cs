/*
 * Holds one candidate's editable cover record alongside a snapshot of its original values, so
 * edits can be detected, listed per field and rolled back. AcceptChanges copies the current values
 * into the snapshot and passes the call on to every offer and document; HasChanges and the
 * *Changed properties compare the two sets. The record moves through a hand-written binary format:
 * Write and the Stream constructor must read and write the same fields in the same order, with a
 * boolean flag in front of each optional value. Documents get temporary negative ids until saved
 * and are soft-deleted unless they were never stored.
 */
namespace Velvotra.Messages.Covers
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Text;
	
	using Velvotra.Common;
	using Velvotra.Messages.Covers2022;
	using Velvotra.Serialization;
	
	/// <summary>
	/// Members are exposed to DataContract serialization under fixed names, separately from the
	/// binary format that Write and the Stream constructor use.
	/// </summary>
	[DataContract]
	public class CandidateCover : Velvotra.Serialization.ISerializable, ICandidateCover
	{
		// Редактируемые поля
		#region Candidate
		[DataMember(Name = "_preferencesId")]
		private List<int> _preferencesId = null;
		/// <summary>
		/// Backing store for CandidateName; AcceptChanges and HasChanges use this field directly,
		/// so the placeholder returned by the getter is never captured as an original.
		/// </summary>
		[DataMember(Name = "_candidateName")]
		private string _candidateName = null;

		/// <summary>
		/// Lifecycle state; it is written as an int as the last item of the binary record, so the
		/// numeric values of UnitState must stay stable.
		/// </summary>
		[DataMember(Name = "_state")]
		private UnitState _state;
		/// <summary>
		/// Identity of the cover: Equals and GetHashCode use only this value.
		/// </summary>
		[DataMember(Name = "Id")]
		public int Id { get; set; }
		[DataMember(Name = "CandidateId")]
		public int? CandidateId { get; set; }
		/// <summary>
		/// When CandidateId is null the getter returns a fixed placeholder text whatever name is
		/// stored; Write only emits the name when CandidateId has a value.
		/// </summary>
		[DataMember(Name = "CandidateName")]
		public string CandidateName
		{
			get
			{
				return !CandidateId.HasValue ? "(не назначен)" : _candidateName;
			}

			set
			{
				this._candidateName = value;
			}
		}
		[DataMember(Name = "AddressLegal")]
		public string AddressLegal { get; set; }
		[DataMember(Name = "RegistryDate")]
		public DateTime? RegistryDate { get; set; }
		[DataMember(Name = "RegistryNumber")]
		public string RegistryNumber { get; set; }
		[DataMember(Name = "RtsRequestsNumber")]
		public string RtsRequestsNumber { get; set; }
		[DataMember(Name = "RussianProductOrigin")]
		public bool RussianProductOrigin { get; set; }
		[DataMember(Name = "RussianProductOriginPercent")]
		public decimal? RussianProductOriginPercent { get; set; }
		[DataMember(Name = "ReCall")]
		public bool ReCall { get; set; }
		[DataMember(Name = "Note")]
		public string Note { get; set; }
		[DataMember(Name = "Allowed")]
		public bool Allowed { get; set; }
		[DataMember(Name = "AllowedStatus")]
		public string AllowedStatus { get; set; }
		[DataMember(Name = "RG3Result")]
		public int RG3Result { get; set; }
		[DataMember(Name = "RG3Result2")]
		public int RG3Result2 { get; set; }
		/// <summary>
		/// Typed as object; Write and the Stream constructor handle it only as a List&lt;object&gt;
		/// of ints, and any other value is written as an empty list.
		/// </summary>
		[DataMember(Name = "RG3Results")]
		public object RG3Results { get; set; }
		[DataMember(Name = "RefusalReasons")]
		public object RefusalReasons { get; set; }

		/// <summary>
		/// Exposes RG3ResultsNew as a list of boxed ints. Example: "3; 7" splits on ';' into "3"
		/// and " 7", which are trimmed to 3 and 7. An empty or blank string gives an empty list,
		/// and any part that fails to parse makes the getter return null.
		/// </summary>
		public object RR
		{
			get
			{
				try
				{
					return (!string.IsNullOrWhiteSpace(this.RG3ResultsNew)
                            ? this.RG3ResultsNew.ToString().Split(';').ToList()
							: new List<string>())
						.Select(x => (object)Convert.ToInt32(x.Trim())).ToList();

				}
				catch (System.Exception)
				{
					return null;
				}
			}

			// Anything that isn't a List<object>, null included, clears the string; a list [3, 7]
			// becomes "3; 7", which the getter parses back to the same values.
			set
			{
				List<object> list = value as List<object>;
				if (list == null)
				{
					this.RG3ResultsNew = string.Empty;
					return;
				}
				this.RG3ResultsNew = string.Join("; ", list.Select(x => x.ToString()).ToList());
			}
		}


		[DataMember(Name = "OfferPrice")]
		public decimal OfferPrice { get; set; }
		[DataMember(Name = "OfferPriceWithRuling")]
		public decimal OfferPriceWithRuling { get; set; }
		[DataMember(Name = "OfferDate")]
		public DateTime? OfferDate { get; set; }
		[DataMember(Name = "Resume")]
		public string Resume { get; set; }
		[DataMember(Name = "Resume2")]
		public string Resume2 { get; set; }
		[DataMember(Name = "Raiting")]
		public int Raiting { get; set; }
        [DataMember(Name = "StageId")]
        public int StageId { get; set; }
        /// <summary>
        /// Gives one label for StageId 0 and a different label for every other value.
        /// </summary>
        public string StageName { get {
                if (StageId == 0)
                {
                    return "Первоначальные";
                }

                return "Итоговые";
            } 
        }
		/// <summary>
		/// The getter returns a new list each call, so changing it leaves _preferencesId untouched.
		/// The setter keeps a List&lt;int&gt; by reference and converts a List&lt;object&gt; with
		/// Cast&lt;int&gt;, which throws on enumeration unless every element is a boxed int; any
		/// other value, null included, is ignored.
		/// </summary>
		[DataMember(Name = "PreferencesId")]
		public object PreferencesId
		{ 
			get
			{
			 	return (_preferencesId ?? new List<int>()).Cast<object>().ToList();
			}
			set
			{
				if (value is List<object>)
				{
					_preferencesId = ((List<object>)value).Cast<int>().ToList();
				}
				if (value is List<int>)
				{
					_preferencesId = (List<int>)value;
				}
			}
		}

        [DataMember(Name = "FromETP")]
        public bool FromEtp { get; set; }

        /// <summary>
        /// Free-text form of the result ids that RR parses; tracked for changes against
        /// _ordinalRG3ResNEW.
        /// </summary>
        [DataMember(Name = "RG3ResultsNew")]
        public string RG3ResultsNew { get; set; } = string.Empty;

        /// <summary>
        /// Internal so code in the same assembly can fill it; Offers, the indexer and
        /// LotNumbersString all read this list.
        /// </summary>
        internal readonly List<CandidateCoverOffer> _offersCollection = new List<CandidateCoverOffer>();


		/// <summary>
		/// Next temporary id for a newly added document; it counts down from -1 so temporary ids
		/// never overlap positive stored ids.
		/// </summary>
		[DataMember(Name = "_minDocumentId")]
		private int _minDocumentId = -1;
		/// <summary>
		/// Holds every document, including soft-deleted ones; Documents filters those out.
		/// </summary>
		[DataMember(Name = "_documents")]
		private List<CandidateCoverDocument> _documents { get; set; } = new List<CandidateCoverDocument>();

		#endregion //Candidate

		// I-05-09-00161 - нужно учесть отдельно, чтобы зафиксировать в журнале изменений

		#region Original
		[DataMember(Name = "_originalCandidateId")]
		private int? _originalCandidateId = null;
		/// <summary>
		/// Snapshot fields set by AcceptChanges. Lists are stored by reference, so HasChanges sees
		/// a list as changed only when a different list instance has been assigned.
		/// </summary>
		[DataMember(Name = "_originalCandidateName")]
		private string _originalCandidateName = null;
		[DataMember(Name = "_originalAddressLegal")]
		private string _originalAddressLegal = null;
		[DataMember(Name = "_originalRegistryDate")]
		private DateTime? _originalRegistryDate = null;
		[DataMember(Name = "_originalRegistryNumber")]
		private string _originalRegistryNumber = null;
		[DataMember(Name = "_originalRtsRequestsNumber")]
		private string _originalRtsRequestsNumber = null;
		[DataMember(Name = "_originalRussianProductOrigin")]
		private bool _originalRussianProductOrigin = false;
		[DataMember(Name = "_originalRussianProductOriginPercent")]
		private decimal? _originalRussianProductOriginPercent = null;
		[DataMember(Name = "_originalReCall")]
		private bool _originalReCall = false;
		[DataMember(Name = "_originalAllowed")]
		private bool _originalAllowed = false;
		[DataMember(Name = "_originalAllowedStatus")]
		private string _originalAllowedStatus = null;
		[DataMember(Name = "_originalRG3Result")]
		private int _originalRG3Result = 0;
		[DataMember(Name = "_originalRG3Result2")]
		private int _originalRG3Result2 = 0;
		[DataMember(Name = "_originalRG3Results")]
		private object _originalRG3Results = null;
		[DataMember(Name = "_originalRefusalReasons")]
		private object _originalRefusalReasons = null;
		[DataMember(Name = "_originalOfferPrice")]
		private decimal _originalOfferPrice = decimal.Zero;
		[DataMember(Name = "_originalOfferPriceWithRuling")]
		private decimal _originalOfferPriceWithRuling = decimal.Zero;
		[DataMember(Name = "_originalOfferDate")]
		private DateTime? _originalOfferDate = null;
		[DataMember(Name = "_originalResume")]
		private string _originalResume = null;
		[DataMember(Name = "_originalResume2")]
		private string _originalResume2 = null;
		[DataMember(Name = "_originalRaiting")]
		private int _originalRaiting = 0;
		[DataMember(Name = "_originalStageId")]
		private int _originalStageId = 0;
		[DataMember(Name = "_originalNote")]
		private string _originalNote = null;
		[DataMember(Name = "_originalPreferencesId")]
		private List<int> _originalPreferencesId = null;
		#endregion //Original

		/// <summary>
		/// Snapshot of RG3ResultsNew for HasChanges; unlike the other snapshot fields it has no
		/// DataMember attribute.
		/// </summary>
		private string _ordinalRG3ResNEW = string.Empty;

		public CandidateCover()
		{
		}

		/// <summary>
		/// Assigns every editable field and then calls AcceptChanges, so a newly built cover starts
		/// with originals equal to its values and with no field-level changes.
		/// </summary>
		public CandidateCover(
			int id,
			string registryNumber,
			DateTime? registryDate,
			string rtsRequestsNumber,
			decimal? percent,
			bool reCall,
			string note,
			int? candidateId,
			string candidateName,
			string addressLegal,
			bool allowed,
			int rg3Result,
			string resume,
			decimal offerPrice,
			// дополнительное  Отдел 3	
			string allowedStatus,
			int rg3Result2,
			string resume2,
			int raiting,
			DateTime? offerDate,
			List<int> preferencesId = null,
			List<object> rg3Results = null,
			List<object> refusalReasons = null
			)
		{
			// A caller-supplied list goes through the setter's List<int> branch and is shared, not
			// copied; null becomes a fresh empty list.
			this.PreferencesId = (preferencesId != null) ? preferencesId : new List<int>();
			// Редактируемые поля
			this.Id = id;

			this.CandidateId = candidateId;
			this.CandidateName = candidateName;
			this.AddressLegal = addressLegal;

			this.RussianProductOriginPercent = percent;
			this.RtsRequestsNumber = rtsRequestsNumber;
			this.RegistryNumber = registryNumber;
			this.RegistryDate = registryDate;
			this.ReCall = reCall;
			this.Note = note;
			this.Allowed = allowed;
			this.AllowedStatus = allowedStatus;
			this.RG3Result = rg3Result;
			this.RG3Result2 = rg3Result2;
			this.RG3Results = rg3Results;
			this.RefusalReasons = refusalReasons;
			this.OfferPrice = offerPrice;
			this.Resume = resume;
			this.Resume2 = resume2;
			this.Raiting = raiting;
			this.OfferDate = offerDate;

			this.AcceptChanges();
		}

		/// <summary>
		/// Reads one record in exactly the order Write produces it; any change to either method
		/// must be mirrored in the other. The reader is not disposed, so the stream stays open and
		/// positioned after this record.
		/// </summary>
		public CandidateCover(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);

			this.Id = reader.ReadInt32();

			// Each flag says whether the optional block after it is present; a false flag leaves
			// the property at its default.
			if (reader.ReadBoolean())
			{
				this.CandidateId = reader.ReadInt32();
				this.CandidateName = reader.ReadString();
				this.AddressLegal = reader.ReadString();
			}

			if (reader.ReadBoolean())
			{
				this._originalCandidateId = reader.ReadInt32();
				this._originalCandidateName = reader.ReadString();
				this._originalAddressLegal = reader.ReadString();
			}

			// Dates are stored as raw ticks, so the DateTime read back has Unspecified kind.
			this.RegistryNumber = reader.ReadString();
			this.RtsRequestsNumber = reader.ReadString();

			if (reader.ReadBoolean())
			{
				this.RegistryDate = new DateTime(reader.ReadInt64());
			}

			this.RussianProductOrigin = reader.ReadBoolean();

			if (reader.ReadBoolean())
			{
				this.RussianProductOriginPercent = reader.ReadDecimal();
			}

			this.ReCall = reader.ReadBoolean();
			this.Allowed = reader.ReadBoolean();

			// AllowedStatus is written only when it is non-empty, so an empty string comes back as
			// null.
			if (reader.ReadBoolean())
			{
				this.AllowedStatus = reader.ReadString();
			}

			this.RG3Result = reader.ReadInt32();
			this.RG3Result2 = reader.ReadInt32();
			this.RG3ResultsNew = reader.ReadString();
			// A count of 0 covers both a null list and an empty one, and in both cases RG3Results
			// stays null after reading.
			int _listCount = reader.ReadInt32();
			if (_listCount > 0)
			{
				List<object> _RG3Results = new List<object>();
				for (int i = 0; i < _listCount; ++i)
				{
					_RG3Results.Add(reader.ReadInt32());
				}

				this.RG3Results = _RG3Results;
			}

			_listCount = reader.ReadInt32();
			if (_listCount > 0)
			{
				List<object> _RefusalReasons = new List<object>();
				for (int i = 0; i < _listCount; ++i)
				{
					_RefusalReasons.Add(reader.ReadInt32()); 
				}

				this.RefusalReasons = _RefusalReasons;
			}

			this.OfferPrice = reader.ReadDecimal();
			this.OfferPriceWithRuling = reader.ReadDecimal();
			// Resume and Resume2 follow the same rule as AllowedStatus: an empty value comes back
			// as null.
			if (reader.ReadBoolean())
				this.OfferDate = IOUtils.ReadDateTime(reader);
			if (reader.ReadBoolean())
				this.Resume = reader.ReadString();
			if (reader.ReadBoolean())
				this.Resume2 = reader.ReadString();
			this.Raiting = reader.ReadInt32();
			

			this.StageId = reader.ReadInt32();
			if (reader.ReadBoolean())
			{
				this.Note = reader.ReadString();
			}
			this.FromEtp = reader.ReadBoolean();
			
			// Unlike the result lists, the preference list carries its own flag, so an empty list
			// is read back as empty rather than null.
			if (reader.ReadBoolean())
			{
				this._preferencesId = new List<int>();

				_listCount = reader.ReadInt32();
				for (int i = 0; i < _listCount; ++i)
				{
					this._preferencesId.Add(reader.ReadInt32());
				}
			}

			// The original block is shorter than the current one; the fields it lacks are filled
			// in further down from the values just read.
			this._originalRegistryNumber = reader.ReadString();
			if (reader.ReadBoolean())
				this._originalRegistryDate = new DateTime(reader.ReadInt64());
			if (reader.ReadBoolean())
				this._originalRussianProductOriginPercent = reader.ReadDecimal();
			this._originalReCall = reader.ReadBoolean();
			this._originalAllowed = reader.ReadBoolean();

			if (reader.ReadBoolean())
			{
				this._originalAllowedStatus = reader.ReadString();
			}

			this._originalRG3Result = reader.ReadInt32();
			this._originalRG3Result2 = reader.ReadInt32();

			_listCount = reader.ReadInt32();
			if (_listCount > 0)
			{
				List<object> _RG3Results = new List<object>();
				for (int i = 0; i < _listCount; ++i)
				{
					_RG3Results.Add(reader.ReadInt32()); 
				}
				this._originalRG3Results = _RG3Results;
			}

			_listCount = reader.ReadInt32();
			if (_listCount > 0)
			{
				List<object> _RefusalReasons = new List<object>();

				for (int i = 0; i < _listCount; ++i)
				{
					_RefusalReasons.Add(reader.ReadInt32()); 
				}

				this._originalRefusalReasons = _RefusalReasons;
			}

			this._originalOfferPrice = reader.ReadDecimal();
			this._originalOfferPriceWithRuling = reader.ReadDecimal();
			
			if (reader.ReadBoolean())
				this._originalNote = reader.ReadString();

			// An original preference list matching the current one is shared with it, as
			// AcceptChanges leaves them. Otherwise it is non-null after reading, even when the flag is false.
			this._originalPreferencesId = new List<int>();
			bool hasOriginalPreferences = reader.ReadBoolean();
			if (hasOriginalPreferences)
			{
				_listCount = reader.ReadInt32();
				for (int i = 0; i < _listCount; ++i)
				{
					this._originalPreferencesId.Add(reader.ReadInt32());
				}
			}
			if (hasOriginalPreferences ? this._preferencesId != null && this._originalPreferencesId.SequenceEqual(this._preferencesId) : this._preferencesId == null)
				this._originalPreferencesId = this._preferencesId;
			// The result and reason lists are shared the same way when they match.
			if (this._originalRG3Results is List<object> originalResults && this.RG3Results is List<object> results && originalResults.SequenceEqual(results))
				this._originalRG3Results = this.RG3Results;
			if (this._originalRefusalReasons is List<object> originalReasons && this.RefusalReasons is List<object> reasons && originalReasons.SequenceEqual(reasons))
				this._originalRefusalReasons = this.RefusalReasons;
			// The record holds no originals of these fields, so they are taken from the values read,
			// as AcceptChanges leaves them.
			this._originalRtsRequestsNumber = this.RtsRequestsNumber;
			this._originalRussianProductOrigin = this.RussianProductOrigin;
			this._originalOfferDate = this.OfferDate;
			this._originalResume = this.Resume;
			this._originalResume2 = this.Resume2;
			this._originalRaiting = this.Raiting;
			this._originalStageId = this.StageId;
			this._ordinalRG3ResNEW = this.RG3ResultsNew;

			// Количество коммерческих предложений
			_listCount = reader.ReadInt32();
			// Each offer and document reads its own part from the same reader, so their formats
			// must match their Write methods.
			for (int i = 0; i < _listCount; i++)
			{
				CandidateCoverOffer offer = new CandidateCoverOffer(reader);
				this._offersCollection.Add(offer);
			}

			_listCount = reader.ReadInt32();
			for (int i = 0; i < _listCount; ++i)
			{
				CandidateCoverDocument document = new CandidateCoverDocument(reader);
				this._documents.Add(document);
			}

			// The state is read last, matching the final int that Write emits.
			this._state = (UnitState)reader.ReadInt32();
		}

		/// <summary>
		/// Creates an empty cover marked Added; the constructor's AcceptChanges leaves no field
		/// changes, and HasChanges returns true only because of the state.
		/// </summary>
		public static CandidateCover CreateNew()
		{
			return new CandidateCover(
			0,
			String.Empty,
			null,
			String.Empty,
			null,
			false,
			String.Empty,
			null,
			null,
			null,
			false,
			0,
			null,
			0,
			null,
			0,
			null,
			0,
			null
		){ State = UnitState.Added };
		}

		/// <summary>
		/// Assigning a candidate id makes CandidateName return the stored name in place of the
		/// placeholder.
		/// </summary>
		public void SetCandidate(int candidateId, string candidateName, string addressLegal)
		{
			this.CandidateId = candidateId;
			this.CandidateName = candidateName;
			this.AddressLegal = addressLegal;
		}

		[DataMember(Name = "Offers")]
		public IEnumerable<CandidateCoverOffer> Offers
		{
			get { return this._offersCollection; }
		}

		/// <summary>
		/// Reads and writes the status of the first offer only; First throws
		/// InvalidOperationException when there are no offers.
		/// </summary>
		public string OfferAllowedStatus
		{
			get
			{
				return this.Offers.First().AllowedStatus;
			}
			set
			{
				this.Offers.First().AllowedStatus = value;
			}
		}

		/// <summary>
		/// Returns the first offer whose LotId matches, or null when none does.
		/// </summary>
		public CandidateCoverOffer this[int lotId]
		{
			get
			{
				return _offersCollection.FirstOrDefault(offer => offer.LotId == lotId);
			}
		}

		/// <summary>
		/// Строка с номерами матрициальных строк (лотов) с наличием предложений
		/// </summary>
		[DataMember(Name = "LotNumbersString")]
		public string LotNumbersString
		{
			get
			{
				if (_offersCollection.Count == 0)
					return String.Empty;
				StringBuilder sb = new StringBuilder();
				// Only offers with HasOffer are listed, comma-separated in collection order; for
				// example, lots 2 and 5 give "2, 5", and if no offer qualifies the result is
				// empty.
				foreach (CandidateCoverOffer offer in _offersCollection.Where(offer => offer.HasOffer))
				{
					if (sb.Length > 0)
						sb.Append(", ");
					sb.Append(offer.LotNumber);
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Returns the full backing list, deleted documents included; the empty setter discards any
		/// value assigned to it.
		/// </summary>
		[DataMember(Name = "DocumentsCollection")]
		public List<CandidateCoverDocument> DocumentsCollection
		{
			get { return _documents; }
			private set { }
		}
		/// <summary>
		/// Builds a new list on each call that leaves out documents in the Deleted state.
		/// </summary>
		[DataMember(Name = "Documents")]
		public IEnumerable<CandidateCoverDocument> Documents
		{
			get { return _documents.Where(x => x.State != CandidateCoverDocument.UnitState.Deleted).ToList(); }
		}

		/// <summary>
		/// A new document gets the next temporary id: the first gets -1, the next -2. An existing
		/// document whose id is at or below the counter moves the counter one below it; for
		/// example, id -5 while the counter is -2 sets it to -6.
		/// </summary>
		public void AddDocument(CandidateCoverDocument document)
		{
			if (document.State == CandidateCoverDocument.UnitState.Added)
				document.Id = _minDocumentId--;
			else if (document.Id <= _minDocumentId)
				_minDocumentId = document.Id - 1;
			_documents.Add(document);
		}

		/// <summary>
		/// A document that was only added is removed outright; any other one stays in the list
		/// marked Deleted so it can still be saved, and Documents hides it.
		/// </summary>
		public void DeleteDocument(CandidateCoverDocument document)
		{
			if (document.State == CandidateCoverDocument.UnitState.Added)
				_documents.Remove(document);
			else
				document.SetDeleted();
		}

		#region Base class
		#region Overrides
		/// <summary>
		/// Equality rests on Id alone, so two unsaved covers with Id 0 are equal; for null or
		/// another type the comparison of null with an int gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			return (obj as CandidateCover)?.Id == Id;
		}

		public override int GetHashCode()
		{
			return this.Id;
		}

		public override string ToString()
		{
			return $"[{RegistryDate}] {RegistryNumber}";
		}
		#endregion //Overrides

		#region State & modification
		public enum UnitState : int
		{
			Exists = 0,
			Added = 1,
			Deleted = 2,
			Modified = 3
		};
		/// <summary>
		/// Added and Deleted share their numeric values with UnitState, which GetWhatChanged relies
		/// on when it casts the state.
		/// </summary>
		public enum WhatHasChanged : byte
		{
			Added = 1,
			Deleted = 2,
			RegistryNumber = 3,
			RegistryDate = 4,
			ReCall = 5
		}
		[DataMember(Name = "State")]
		public UnitState State
		{
			get
			{
				return this._state;
			}
			// Marks the transition; SetDeleted only moves Exists to Deleted, so an Added cover is
			// not marked Deleted by it, and SetExist only undoes Deleted.
			internal set
			{
				this._state = value;
			}
		}
		internal void SetDeleted()
		{
			if (this._state == UnitState.Exists)
				this._state = UnitState.Deleted;
		}

		internal void SetExist()
		{
			if (this._state == UnitState.Deleted)
				this._state = UnitState.Exists;
		}

		/// <summary>
		/// Makes the current values the new baseline and passes the call on to every offer and
		/// document. It does not touch State, so a cover marked Added or Deleted still reports
		/// changes afterwards.
		/// </summary>
		public void AcceptChanges()
		{
			this._originalCandidateId = this.CandidateId;
			this._originalCandidateName = this._candidateName;
			this._originalAddressLegal = this.AddressLegal;
			this._originalRegistryDate = this.RegistryDate;
			this._originalRegistryNumber = this.RegistryNumber;
			this._originalRtsRequestsNumber = this.RtsRequestsNumber;
			this._originalRussianProductOrigin = this.RussianProductOrigin;
			this._originalRussianProductOriginPercent = this.RussianProductOriginPercent;
			this._originalReCall = this.ReCall;
			this._originalAllowed = this.Allowed;
			this._originalAllowedStatus = this.AllowedStatus;
			this._originalRG3Result = this.RG3Result;
			this._originalRG3Result2 = this.RG3Result2;
			this._originalRG3Results = this.RG3Results;
			this._originalRefusalReasons = this.RefusalReasons;
			this._originalOfferPrice = this.OfferPrice;
			this._originalOfferPriceWithRuling = this.OfferPriceWithRuling;
			this._originalOfferDate = this.OfferDate;
			this._originalResume = this.Resume;
			this._originalResume2 = this.Resume2;
			this._originalRaiting = this.Raiting;
			this._originalStageId = this.StageId;
			this._originalNote = this.Note;
			// The lists are shared, not copied: changing the list in place alters both sides, and
			// only assigning a new list counts as a change.
			this._originalPreferencesId = this._preferencesId;

			foreach (CandidateCoverOffer offer in this._offersCollection)
			{
				offer.AcceptChanges();
			}

			foreach (CandidateCoverDocument document in this._documents)
			{
				document.AcceptChanges();
			}

			this._ordinalRG3ResNEW = this.RG3ResultsNew;
		}

		/// <summary>
		/// Any state other than Exists counts as a change. After that, every offer and document is
		/// asked, since the non-short-circuit | calls each HasChanges, and then each field is
		/// compared with its original.
		/// </summary>
		public bool HasChanges()
		{
			if (this._state != UnitState.Exists)
				return true;

			bool result = this._offersCollection.Aggregate(false, (current, offer) => current | offer.HasChanges());

			result = this._documents.Aggregate(result, (current, doc) => current | doc.HasChanges());

			// Strings use value comparison, the object-typed lists use reference comparison, and
			// nullable values are equal when both are null.
			return result || this._originalCandidateId != this.CandidateId ||
				this._originalCandidateName != this._candidateName ||
				string.CompareOrdinal(this._originalAddressLegal, this.AddressLegal) != 0 ||
				this._originalRegistryDate != this.RegistryDate ||
				this._originalRegistryNumber != this.RegistryNumber ||
				string.CompareOrdinal(this._originalRtsRequestsNumber, this.RtsRequestsNumber) != 0 ||
				this._originalRussianProductOrigin != this.RussianProductOrigin ||
				this._originalRussianProductOriginPercent != this.RussianProductOriginPercent ||
				this._originalReCall != this.ReCall ||
				this._originalAllowed != this.Allowed ||
				this._originalAllowedStatus != this.AllowedStatus ||
				this._originalRG3Result != this.RG3Result ||
				this._originalRG3Result2 != this.RG3Result2 ||
				this._originalRG3Results != this.RG3Results ||
				this._originalRefusalReasons != this.RefusalReasons ||
				this._originalOfferPrice != this.OfferPrice ||
				this._originalOfferPriceWithRuling != this.OfferPriceWithRuling ||
				this._originalOfferDate != this.OfferDate ||
				string.CompareOrdinal(this._originalResume, this.Resume) != 0 ||
				string.CompareOrdinal(this._originalResume2, this.Resume2) != 0 ||
				this._originalRaiting != this.Raiting ||
				this._originalStageId != this.StageId ||
				string.CompareOrdinal(this._originalNote, this.Note) != 0 ||
				this._originalPreferencesId != this._preferencesId ||
				this._ordinalRG3ResNEW != this.RG3ResultsNew;
		}

		/// <summary>
		/// Builds the list of changes used for reporting: the state first if it isn't Exists, then
		/// a registry date, registry number and recall change.
		/// </summary>
		public List<WhatHasChanged> GetWhatChanged()
		{
			WhatHasChanged _whatResult;
			List<WhatHasChanged> result = new List<WhatHasChanged>();

			if (_state != UnitState.Exists)
			{
				// The state is cast by its numeric value; for example, Added (1) becomes
				// WhatHasChanged.Added.
				_whatResult = (WhatHasChanged)_state;
				result.Add(_whatResult);
			}

			// A registry date is reported only when an original existed, so setting a date for the
			// first time is not listed.
			if (_originalRegistryDate != RegistryDate && _originalRegistryDate != null)
			{
				_whatResult = WhatHasChanged.RegistryDate;
				result.Add(_whatResult);
			}

			// A registry number change is reported only when the original isn't the empty string,
			// so filling in a blank number is not listed.
			if (_originalRegistryNumber != RegistryNumber && _originalRegistryNumber != string.Empty)
			{
				_whatResult = WhatHasChanged.RegistryNumber;
				result.Add(_whatResult);
			}

			if (_originalReCall != ReCall)
			{
				_whatResult = WhatHasChanged.ReCall;
				result.Add(_whatResult);
			}

			return result;
		}
		/// <summary>
		/// Each *Changed property is worked out from the snapshot; its private setter is empty, so
		/// a deserialized value is discarded and the flag always reflects the current fields.
		/// </summary>
		[DataMember(Name = "ReCallChanged")]
		public bool ReCallChanged
		{
			get
			{
				return this._originalReCall != this.ReCall;
			}
			private set
			{
				
			}
		}

		[DataMember(Name = "AllowedChanged")]
		public bool AllowedChanged
		{
			get
			{
				return this._originalAllowed != this.Allowed;
			}
			private set
			{
				
			}

		}
		
		[DataMember(Name = "AllowedStatusChanged")]
		public bool AllowedStatusChanged
		{
			get
			{
				return this._originalAllowedStatus != this.AllowedStatus;
			}
			private set
			{
				
			}

		}
		
		[DataMember(Name = "RG3ResultChanged")]
		public bool RG3ResultChanged
		{
			get
			{
				return this._originalRG3Result != this.RG3Result;
			}
			private set
			{
				
			}

		}
		
		[DataMember(Name = "RG3Result2Changed")]
		public bool RG3Result2Changed
		{
			get
			{
				return this._originalRG3Result2 != this.RG3Result2;
			}
			private set
			{
				
			}
		}
		
		[DataMember(Name = "RG3ResultsChanged")]
		public bool RG3ResultsChanged
		{
			get
			{
				// This compares references, so it is true only when a different list object has
				// been assigned since AcceptChanges.
				return this._originalRG3Results != this.RG3Results;
			}
			private set
			{
				
			}
		}
		
		[DataMember(Name = "RefusalReasonsChanged")]
		public bool RefusalReasonsChanged
		{
			get
			{
				return this._originalRefusalReasons != this.RefusalReasons;
			}
			private set
			{
				
			}
		}
		
		[DataMember(Name = "OfferPriceChanged")]
		public bool OfferPriceChanged
		{
			get
			{
				return this._originalOfferPrice != this.OfferPrice;
			}
			private set
			{
				
			}
		}
		
		[DataMember(Name = "OfferPriceWithRulingChanged")]
		public bool OfferPriceWithRulingChanged
		{
			get
			{
				return this._originalOfferPriceWithRuling != this.OfferPriceWithRuling;
			}
			private set
			{
				
			}
		}
		
		[DataMember(Name = "OfferDateChanged")]
		public bool OfferDateChanged
		{
			get
			{
				return this._originalOfferDate != this.OfferDate;
			}
			private set
			{
				
			}
		}
		
		[DataMember(Name = "OfferResumeChanged")]
		public bool OfferResumeChanged
		{
			get
			{
				return this._originalResume != this.Resume;
			}
			private set
			{
				
			}
		}
		
		[DataMember(Name = "OfferResume2Changed")]
		public bool OfferResume2Changed
		{
			get
			{
				return this._originalResume2 != this.Resume2;
			}
			private set
			{
				
			}
		}
		
		[DataMember(Name = "RaitingChanged")]
		public bool RaitingChanged
		{
			get
			{
				return this.Raiting != this._originalRaiting;
			}
			private set
			{
				
			}
		}
		
		[DataMember(Name = "StageChanged")]
		public bool StageChanged
		{
			get
			{
				return this.StageId != this._originalStageId;
			}
			private set
			{
				
			}
		}
		
		[DataMember(Name = "RegistryDateChanged")]
		public bool RegistryDateChanged
		{
			get
			{
				return this._originalRegistryDate != this.RegistryDate;
			}
			private set
			{
				
			}
		}

		/// <summary>
		/// Restores only RegistryDate from the snapshot; the other fields keep their edits.
		/// </summary>
		public void RejectRegistryDate()
		{
			this.RegistryDate = this._originalRegistryDate;
		}
		#endregion //State & modification
		#endregion //Base class
		#region ISerializable Members
		/// <summary>
		/// Writes the record in the order the Stream constructor reads it; optional values get a
		/// presence flag first. The writer is not disposed, so the stream stays open for further
		/// records.
		/// </summary>
		public void Write(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			writer.Write(this.Id);

			writer.Write((this.CandidateId != null));
			if (this.CandidateId != null)
			{
				writer.Write(this.CandidateId.Value);
				// A null name or address is written as an empty string and comes back that way.
				writer.Write(this.CandidateName ?? string.Empty);
				writer.Write(this.AddressLegal ?? string.Empty);
			}

			writer.Write((this._originalCandidateId != null));
			if (this._originalCandidateId != null)
			{
				writer.Write(this._originalCandidateId.Value);
				writer.Write(this._originalCandidateName ?? string.Empty);
				writer.Write(this._originalAddressLegal ?? string.Empty);
			}

			// RegistryNumber is written with a null fallback, like RtsRequestsNumber on the
			// next line.
			writer.Write(this.RegistryNumber ?? string.Empty);
			writer.Write(this.RtsRequestsNumber ?? string.Empty);

			writer.Write((this.RegistryDate != null));
			if (this.RegistryDate != null)
				writer.Write(this.RegistryDate.Value.Ticks);

			writer.Write(this.RussianProductOrigin);

			writer.Write((this.RussianProductOriginPercent != null));
			if (this.RussianProductOriginPercent != null)
				writer.Write(this.RussianProductOriginPercent.Value);
			writer.Write(this.ReCall);
			writer.Write(this.Allowed);

			writer.Write(!string.IsNullOrEmpty(this.AllowedStatus));
			if (!string.IsNullOrEmpty(this.AllowedStatus))
				writer.Write(this.AllowedStatus);

			writer.Write(this.RG3Result);
			writer.Write(this.RG3Result2);

			// This string is written without a flag, so null comes back as an empty string.
			writer.Write(RG3ResultsNew ?? string.Empty);

			// Each element goes through Convert.ToInt32, so the list must hold values convertible
			// to int; a non-list value is written as count 0.
			List<object> _RG3ResultsList = this.RG3Results as List<object>;

			if (_RG3ResultsList != null)
			{
				writer.Write(_RG3ResultsList.Count);
				foreach (object _RG3Result in _RG3ResultsList)
				{
					writer.Write(Convert.ToInt32(_RG3Result));
				}
			}
			else
			{
				writer.Write(0);
			}

			List<object> _RefusalReasonslist = this.RefusalReasons as List<object>;

			if (_RefusalReasonslist != null)
			{
				writer.Write(_RefusalReasonslist.Count);
				foreach (object _RefusalReason in _RefusalReasonslist)
				{
					writer.Write(Convert.ToInt32(_RefusalReason));
				}
			}
			else
			{
				writer.Write(0);
			}


			writer.Write(this.OfferPrice);
			writer.Write(this.OfferPriceWithRuling);
			writer.Write(this.OfferDate != null);
			if (this.OfferDate != null)
				IOUtils.Write(writer, this.OfferDate.Value);
			writer.Write(!string.IsNullOrEmpty(this.Resume));
			if (!string.IsNullOrEmpty(this.Resume))
				writer.Write(this.Resume);
			writer.Write(!string.IsNullOrEmpty(this.Resume2));
			if (!string.IsNullOrEmpty(this.Resume2))
				writer.Write(this.Resume2);
			writer.Write(this.Raiting);

			writer.Write(this.StageId);
			// The note is flagged by null rather than emptiness, so an empty note survives the
			// round trip.
			writer.Write(this.Note != null);
			if (this.Note != null)
				writer.Write(this.Note);
			writer.Write(this.FromEtp);
			writer.Write(this._preferencesId != null);
			if (this._preferencesId != null)
			{
				writer.Write(this._preferencesId.Count);
				foreach (int id in this._preferencesId)
					writer.Write(id);
			}

			// Only part of the snapshot is written; the reader rebuilds the rest from the current
			// values.
			writer.Write(this._originalRegistryNumber ?? string.Empty);
			writer.Write(this._originalRegistryDate != null);
			if (this._originalRegistryDate != null)
				writer.Write(this._originalRegistryDate.Value.Ticks);
			writer.Write(this._originalRussianProductOriginPercent != null);
			if (this._originalRussianProductOriginPercent != null)
				writer.Write(this._originalRussianProductOriginPercent.Value);
			writer.Write(this._originalReCall);
			writer.Write(this._originalAllowed);
			writer.Write(!string.IsNullOrEmpty(this._originalAllowedStatus));
			if (!string.IsNullOrEmpty(this._originalAllowedStatus))
				writer.Write(this._originalAllowedStatus);
			writer.Write(this._originalRG3Result);
			writer.Write(this._originalRG3Result2);

			List<object> _RG3Results = this._originalRG3Results as List<object>;

			if (_RG3Results != null)
			{
				writer.Write(_RG3Results.Count);
				foreach (object _RG3Result in _RG3Results)
				{
					writer.Write(Convert.ToInt32(_RG3Result)); 
				}
			}
			else
			{
				writer.Write(0);
			}

			List<object> _RefusalReasons = this._originalRefusalReasons as List<object>;

			if (_RefusalReasons != null)
			{
				writer.Write(_RefusalReasons.Count);
				foreach (object _RefusalReason in _RefusalReasons)
				{
					writer.Write(Convert.ToInt32(_RefusalReason)); 
				}
			}
			else
			{
				writer.Write(0);
			}

			writer.Write(this._originalOfferPrice);
			writer.Write(this._originalOfferPriceWithRuling);
			writer.Write(this._originalNote != null);
			if (this._originalNote != null)
				writer.Write(this._originalNote);

			// The original preference list has its own flag; the reader shares it with the current
			// list again when their contents match.
			writer.Write(this._originalPreferencesId != null);
			if (this._originalPreferencesId != null)
			{
				writer.Write(this._originalPreferencesId.Count);
				foreach (int id in this._originalPreferencesId)
					writer.Write(id);
			}

			// Количество коммерческих предложений
			writer.Write(this._offersCollection.Count);
			// Offers are written after all the cover's own fields, then documents, then the state,
			// the same order the reader follows.
			foreach (CandidateCoverOffer offer in this._offersCollection)
			{
				offer.Write(writer);
			}

			writer.Write(this._documents.Count);
			foreach (CandidateCoverDocument document in this._documents)
			{
				document.Write(writer);
			}

			writer.Write((int)this._state);
		}
		#endregion //ISerializable Members
		#region Methods
		/// <summary>
		/// Joins the preference ids with spaces, for example [1, 4] gives "1 4"; null gives an
		/// empty string.
		/// </summary>
		public string GetPreferencesIdString()
		{
			return _preferencesId == null ? "" : string.Join(" ", _preferencesId);
		}

		/// <summary>
		/// Only a List&lt;object&gt; is joined; any other value of RG3Results, null included, gives
		/// an empty string.
		/// </summary>
		public string GetRG3ResultsIdString()
		{
			List<object> _RG3Results = this.RG3Results as List<object>;

			return _RG3Results == null ? "" : string.Join(" ", _RG3Results);
		}

		/// <summary>
		/// Same as GetRG3ResultsIdString, applied to RefusalReasons.
		/// </summary>
		public string GetRefusalReasonsIdString()
		{
			List<object> _RG3Results = this.RefusalReasons as List<object>;

			return _RG3Results == null ? "" : string.Join(" ", _RG3Results);
		}
		#endregion //Methods
	}
}
