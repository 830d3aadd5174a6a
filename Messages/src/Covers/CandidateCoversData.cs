/*
 * Holds the covers of one competition in a master list _covers and exposes a filtered, sortable
 * view _displayList to data binding through IBindingList. Add, Remove, Restore, Clear and Insert
 * change _covers or a cover's state, rebuild the view with RefreshDisplayList, then raise
 * ListChanged; setting FilterLotNumber only rebuilds the view. The indexers, Count, IndexOf and
 * enumeration address view positions, while Insert, CopyTo and Add(object)'s return value use
 * _covers. New covers get ids counting down from _minCoverId and copies of the lot templates in
 * _offers. The stream constructor and Write share one fixed field order.
 */
namespace Velvotra.Messages.Covers
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using Velvotra.Serialization;

	[System.Runtime.Serialization.DataContractAttribute()]
	public class CandidateCoversData : ISerializable, IBindingList
	{
		/// <summary>
		/// Master list: holds every cover, including those marked Deleted, and is what SanityCheck,
		/// change tracking and Write iterate.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "_covers")]
		public List<CandidateCover> _covers { get; set; } = new List<CandidateCover>();

        /// <summary>
        /// View rebuilt from _covers by RefreshDisplayList; it leaves out Deleted covers and, while
        /// FilterLotNumber is set, covers without an offer on that lot.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "_displayList")]
        List<CandidateCover> _displayList { get; set; } = new List<CandidateCover>();
		
		/// <summary>
		/// Backing field for FilterLotNumber; null means no lot filter.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "_filterLotNumber")]
		int? _filterLotNumber;

		[System.Runtime.Serialization.DataMember(Name = "_preferncesList")]
		Dictionary<int, string> _preferncesList { get; set; } = new Dictionary<int, string>();
			
		/// <summary>
		/// Lot offer templates registered by AddLot; Add gives each cover its own Clone() of every
		/// one.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "_offers")]
        List<CandidateCoverOffer> _offers { get; set; } = new List<CandidateCoverOffer>();
		
		[System.Runtime.Serialization.DataMember(Name = "_ordersReasonsData")]
        Votings.CandidateAccessReasonsData _ordersReasonsData = new Votings.CandidateAccessReasonsData();
		
		[System.Runtime.Serialization.DataMember(Name = "_offersReasonsData")]
		Votings.OffersReasonsData _offersReasonsData = new Votings.OffersReasonsData();
		
		/// <summary>
		/// Next id for a new cover; it starts at -1 and is pushed below the lowest id seen by Add
		/// and the stream constructor, e.g. loaded ids 5 and -3 leave it at -4.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "_minCoverId")]
		int _minCoverId = -1;
		
		[System.Runtime.Serialization.DataMember(Name = "_messages")]
		readonly List<string> _messages = new List<string>();
		
		[System.Runtime.Serialization.DataMember(Name = "_sessions")]
		List<Messages.Entities.CompetitiveComissionSession> _sessions = new List<Messages.Entities.CompetitiveComissionSession>();

		public event ListChangedEventHandler ListChanged;

		public CandidateCoversData(Messages.Common.CompetitionInfo competitionInfo)
		{
			Competition = competitionInfo;
		}

		[System.Runtime.Serialization.DataMember(Name = "Competition")]
		public Messages.Common.CompetitionInfo Competition { get; private set; }

		[System.Runtime.Serialization.DataMember(Name = "PreferencesList")]
		public Dictionary<int, string> PreferencesList
		{
			get { return _preferncesList; }
			private set { }
		}

		[System.Runtime.Serialization.DataMember(Name = "PreferencesCount")]
		public int PreferencesCount 
		{ 
			get { return _preferncesList.Count; }
			private set { }
        }

        /// <summary>
        /// Null rows are ignored; a repeated id makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public void AddPreference(Preference row)
        {
            if (row == null) { return; }
            var id = row.Id;
            var name = row.Name;

            _preferncesList.Add(id, name);
		}

		/// <summary>
		/// Covers added after this call receive a copy of the new lot; covers already in the list
		/// are not updated.
		/// </summary>
		public void AddLot(int lotId, int lotNumber, string lotName)
		{
			_offers.Add(new CandidateCoverOffer(lotId, lotNumber, lotName, false, 0, "", 0, "", 0, 0, null));
        }

        [System.Runtime.Serialization.DataMember(Name = "OrdersReasonsData")]
		public Votings.CandidateAccessReasonsData OrdersReasonsData
		{
			get { return _ordersReasonsData; }
			private set { _ordersReasonsData = value; }
        }

        [System.Runtime.Serialization.DataMember(Name = "OffersReasonsData")]
		public Votings.OffersReasonsData OffersReasonsData
		{
			get { return _offersReasonsData; } 
			private set { _offersReasonsData = value; }
		}

		[System.Runtime.Serialization.DataMember(Name = "FullCoversCollection")]
		public IEnumerable<CandidateCover> FullCoversCollection
		{
			get { return _covers; }
			private set { }
        }
		
		public void Add(CandidateCover item)
		{
			if (item.State == CandidateCover.UnitState.Added)
			{
				// A cover in Added state takes the current counter value and the counter moves
				// down, e.g. -1 then -2 for two new covers.
				item.Id = _minCoverId--;
			}
			// Lookup relies on CandidateCover's equality; a duplicate throws
			// ArgumentOutOfRangeException.
			if (_covers.Contains(item))
				throw new ArgumentOutOfRangeException(string.Format("Cover already exists in collection (ID={0})", item.Id));
			// The cover's existing offers are replaced by copies of the current lot templates.
			item._offersCollection.Clear();
            foreach (var offer in _offers)
            {
                item._offersCollection.Add(offer.Clone());
            }
			// With exactly one lot, a new cover is marked as having an offer on it.
			if (item.State == CandidateCover.UnitState.Added && item._offersCollection.Count == 1)
				item._offersCollection[0].HasOffer = true;
			// Keeps the counter below covers that arrive with their own id.
			if (item.Id <= _minCoverId)
			{
				_minCoverId = item.Id - 1;
			}
			_covers.Add(item);
			RefreshDisplayList();
			// The cover was appended to _covers and the refresh keeps that order, so if it passes
			// the filter it is last in the view.
			ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemAdded, _displayList.Count - 1));
        }

		public void Clear()
		{
			_covers.Clear();
			RefreshDisplayList();
			ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

		bool Contains(CandidateCover item)
		{
			return _covers.Contains(item);
        }

		public void CopyTo(CandidateCover[] array, int arrayIndex)
		{
			foreach (var cover in _covers)
				array.SetValue(cover, arrayIndex++);
        }

        [System.Runtime.Serialization.DataMember(Name = "IsReadOnly")]
		public bool IsReadOnly
		{ 
			get { return false; }
			private set {}
        }

		/// <summary>
		/// The index is taken before the refresh, so ListChanged reports where the cover was shown.
		/// An unsaved (Added) cover is dropped from _covers; any other is only marked Deleted, so
		/// it stays in _covers for GetChanges and Write. Returns true in every case.
		/// </summary>
		public bool Remove(CandidateCover item)
		{
			var index = _displayList.IndexOf(item);
			if (item.State == CandidateCover.UnitState.Added)
				_covers.Remove(item);
			else
				item.SetDeleted();
			RefreshDisplayList();
			ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
			return true;
        }

		/// <summary>
		/// Returns whether the cover is still Deleted after the call.
		/// </summary>
		public bool Restore(CandidateCover item)
		{
			if (item.State == CandidateCover.UnitState.Deleted)
				item.SetExist();
			RefreshDisplayList();
			ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
			return item.State == CandidateCover.UnitState.Deleted;
        }

		int IndexOf(CandidateCover item)
		{
			return _displayList.IndexOf(item);
        }

		/// <summary>
		/// The index is a position in _covers, unlike IndexOf, which returns a view position.
		/// </summary>
		void Insert(int index, CandidateCover item)
		{
			_covers.Insert(index, item);
			RefreshDisplayList();
			if (ListChanged != null)
				ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemAdded, _displayList.Count - 1));
        }

		/// <summary>
		/// The index is a view position; the call goes through Remove, so the Added/Deleted rule
		/// applies.
		/// </summary>
		public void RemoveAt(int index)
		{
			Remove(_displayList[index]);
        }

		/// <summary>
		/// Rebuilds the view in _covers order, so any order set by ApplySort is lost.
		/// </summary>
		void RefreshDisplayList()
		{
			_displayList.Clear();
			foreach (var cover in _covers)
			{
				// With a filter set, a cover is skipped unless one of its offers is for that lot
				// number and has HasOffer set; e.g. filter 2 hides a cover whose only lot-2 offer
				// has HasOffer false.
				if (FilterLotNumber != null && !(FilterLotNumber != null && cover.Offers.Any(offer => offer.LotNumber == FilterLotNumber && offer.HasOffer)))
					continue;
				if (cover.State != CandidateCover.UnitState.Deleted)
					_displayList.Add(cover);
			}
        }

		/// <summary>
		/// Returns null when the covers pass, otherwise a message. In order: a missing registry
		/// number on any non-deleted cover returns at once; then duplicate numbers (skipped for
		/// competition type 321 or when allowed) return at once; then covers with no offer on any
		/// lot (skipped for type 320) are listed together.
		/// </summary>
		public string SanityCheck(bool allowDuplicateRegistryNumbers)
		{
			if (_covers.Where(cover => cover.State != CandidateCover.UnitState.Deleted).Any(cover => String.IsNullOrEmpty(cover.RegistryNumber)))
				return "Не по всем конвертам заполнен регистрационный номер.";
			var strb = new System.Text.StringBuilder();
			if (Competition.Type != 321 && !allowDuplicateRegistryNumbers)
			{
				var duplicates = new List<string>();
				// Each non-deleted cover is compared with the later non-deleted ones; the first
				// match records its number once and ends the inner scan, e.g. numbers A, B, A, A
				// record only A.
				for (var i = 0; i < _covers.Count - 1; i++)
				{
					if (_covers[i].State != CandidateCover.UnitState.Deleted)
					{
						for (var j = i + 1; j < _covers.Count; j++)
						{
							if (_covers[j].State != CandidateCover.UnitState.Deleted)
							{
								if (_covers[i].RegistryNumber == _covers[j].RegistryNumber)
								{
									if (!duplicates.Contains(_covers[i].RegistryNumber))
										duplicates.Add(_covers[i].RegistryNumber);
									break;
								}
							}
						}
					}
				}
				if (duplicates.Count > 0)
				{
					strb.AppendLine("Дублирование номеров конвертов: ");
					foreach (var n in duplicates)
						strb.AppendLine(n);
					return strb.ToString();
				}
			}
			if (Competition.Type != 320) 
			{
				// Checks each cover's own _offersCollection, not the filter's Offers.
				foreach (var cover in _covers.Where(cover => cover.State != CandidateCover.UnitState.Deleted).Where(cover => !cover._offersCollection.Any(x => x.HasOffer)))
					strb.AppendLine("Конверт №" + cover.RegistryNumber + ": отсутствуют предложения по лотам.");
			}
			return strb.Length > 0 ? strb.ToString() : null;
        }

        [System.Runtime.Serialization.DataMember(Name = "Messages")]
		public IEnumerable<string> Messages
		{
			get { return _messages; }
			private set { }
        }
		
		public void AddMessage(string message)
		{
			if (message == null) throw new ArgumentNullException("message");
			_messages.Add(message);
		}

        [System.Runtime.Serialization.DataMember(Name = "HasMessages")]
		public bool HasMessages
		{
			get { return _messages.Count > 0; }
			private set {}
        }
		
		public void ClearMessages()
		{
			_messages.Clear();
		}
		
		/// <summary>
		/// The setter replaces the list object without any change event.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "Sessions")]
		public List<Messages.Entities.CompetitiveComissionSession> Sessions 
		{ 
			get { return _sessions; }
			set { _sessions = value; }
        }
		
		/// <summary>
		/// Setting it rebuilds the view without raising ListChanged.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "FilterLotNumber")]
		public int? FilterLotNumber
		{
			get { return _filterLotNumber; }
			set { _filterLotNumber = value; RefreshDisplayList(); }
		}

		/// <summary>
		/// The setter replaces the entry only in the view; the next refresh rebuilds from _covers.
		/// </summary>
		public CandidateCover this[int index]
		{
			get { return _displayList[index]; }
			set { _displayList[index] = value; }
        }

		object IList.this[int index]
		{
			get { return _displayList[index]; }
			// Both the getter and the setter use the display-list position; the setter also
			// replaces the same cover in _covers.
			set
			{
				var cover = (CandidateCover)value;
				_covers[_covers.IndexOf(_displayList[index])] = cover;
				_displayList[index] = cover;
			}
        }

		/// <summary>
		/// Counts the view, not _covers, so hidden and Deleted covers are excluded.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "Count")]
		public int Count
		{
			get { return _displayList.Count(); }
        }

		public IEnumerator<CandidateCover> GetEnumerator()
		{
			return _displayList.GetEnumerator();
        }

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _displayList.GetEnumerator();
        }

		public void AddIndex(PropertyDescriptor property)
		{
			throw new NotSupportedException();
        }

		/// <summary>
		/// Goes through Add, so id assignment and offer copying apply as for any cover.
		/// </summary>
		public object AddNew()
		{
			var newCover = CandidateCover.CreateNew();
			Add(newCover);
			return newCover;
        }

        [System.Runtime.Serialization.DataMember(Name = "AllowEdit")]
		public bool AllowEdit
		{
			get { return true; }
			private set {}
        }
		
		[System.Runtime.Serialization.DataMember(Name = "AllowNew")]
		public bool AllowNew
		{
			get { return true; }
			private set {}
        }
		
		[System.Runtime.Serialization.DataMember(Name = "AllowRemove")]
		public bool AllowRemove
		{
			get { return true; }
			private set {}
        }

		/// <summary>
		/// Sorts only the view, choosing the key by the property's DisplayName; the direction turns
		/// into a factor of 1 or -1 on the comparison. Other names leave the order unchanged but
		/// still raise Reset.
		/// </summary>
		public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			var p = property.DisplayName;
			if (p == "RegistryNumber")
				_displayList.Sort((x, y) => (direction == ListSortDirection.Ascending ? 1 : -1) * string.Compare(x.RegistryNumber, y.RegistryNumber));
			else if (p == "CandidateName")
				_displayList.Sort((x, y) => (direction == ListSortDirection.Ascending ? 1 : -1) * x.CandidateName.CompareTo(y.CandidateName));
			else if (p == "AddressLegal")
				_displayList.Sort((x, y) => (direction == ListSortDirection.Ascending ? 1 : -1) * string.Compare(x.AddressLegal, y.AddressLegal));
			else if (p == "RegistryDate")
				_displayList.Sort((x, y) => (direction == ListSortDirection.Ascending ? 1 : -1) * x.RegistryDate.Value.CompareTo(y.RegistryDate.Value));
			ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

		public int Find(PropertyDescriptor property, object key)
		{
			throw new NotSupportedException();
		}

		public List<CandidateCover> FindAllCovers(Predicate<CandidateCover> predicate)
		{
			return _covers.FindAll(predicate);
        }

        [System.Runtime.Serialization.DataMember(Name = "IsSorted")]
		public bool IsSorted
		{
			get { return false; }
			private set {}
        }
		
		public void RemoveIndex(PropertyDescriptor property)
		{
			throw new NotSupportedException();
        }
		
		public void RemoveSort()
		{
			throw new NotSupportedException();
        }

        [System.Runtime.Serialization.DataMember(Name = "SortDirection")]
		public ListSortDirection SortDirection { get; set; }

		[System.Runtime.Serialization.DataMember(Name = "SortProperty")]
		public PropertyDescriptor SortProperty { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "SupportsChangeNotification")]
		public bool SupportsChangeNotification
		{
			get { return true; }
			private set {}
        }
		
		[System.Runtime.Serialization.DataMember(Name = "SupportsSearching")]
		public bool SupportsSearching
		{
			get { return false; }
			private set {}
        }

        [System.Runtime.Serialization.DataMember(Name = "SupportsSorting")]
		public bool SupportsSorting
		{
			get { return true; }
			private set {}
        }

		/// <summary>
		/// Returns the last position in _covers, which can differ from the cover's view position.
		/// </summary>
		public int Add(object value)
		{
			Add((CandidateCover)value);
			return _covers.Count - 1;
        }

		public bool Contains(object value)
		{
			return Contains((CandidateCover)value);
        }

		public int IndexOf(object value)
		{
			return IndexOf((CandidateCover)value);
        }

		public void Insert(int index, object value)
		{
			Insert(index, (CandidateCover)value);
        }

        [System.Runtime.Serialization.DataMember(Name = "IsFixedSize")]
		public bool IsFixedSize
		{
			get { return false; }
			private set {}
        }

		public void Remove(object value)
		{
			Remove((CandidateCover)value);
        }

		/// <summary>
		/// Copies all of _covers, Deleted covers included, not the view that Count measures.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			foreach (var cover in _covers)
				array.SetValue(cover, index++);
        }

        [System.Runtime.Serialization.DataMember(Name = "IsSynchronized")]
		public bool IsSynchronized
		{
			get { return false; }
			private set {}
        }
		
		[System.Runtime.Serialization.DataMember(Name = "SyncRoot")]
		public object SyncRoot
		{
			get { return null; }
			private set {}
        }

		/// <summary>
		/// Each cover accepts its own changes; covers removed while in Added state are no longer in
		/// _covers.
		/// </summary>
		public void AcceptChanges()
		{
			foreach (var cover in _covers)
				cover.AcceptChanges();
		}

		public bool HasChanges()
		{
			return _covers.Any(cover => cover.HasChanges());
		}

		/// <summary>
		/// Returns null when no cover has changes. Otherwise it returns a new instance for the same
		/// competition holding the changed cover objects, added straight to _covers so Add's id and
		/// offer handling is skipped. Preferences, lots, reasons data, messages and sessions are
		/// left at their defaults.
		/// </summary>
		public CandidateCoversData GetChanges()
		{
			CandidateCoversData result = null;
			foreach (var cover in _covers.Where(cover => cover.HasChanges()))
			{
				if (result == null)
					result = new CandidateCoversData(Competition);
				result._covers.Add(cover);
			}
			return result;
        }

		/// <summary>
		/// Reads fields in the order Write emits them: competition, preferences, the two reasons
		/// blocks, covers, lot templates, messages and sessions. Any change on one side must be
		/// mirrored on the other.
		/// </summary>
		public CandidateCoversData(Stream stream)
		{
			var reader = new BinaryReader(stream);
			Competition = new Messages.Common.CompetitionInfo(reader);
			
			var n = reader.ReadInt32();
			for (int i = 0; i < n; i++)
			{
				var id = reader.ReadInt32();
				var name = reader.ReadString();
				_preferncesList.Add(id, name);
			}

			_ordersReasonsData = new Votings.CandidateAccessReasonsData(reader);
			_offersReasonsData = new Votings.OffersReasonsData(reader);

			n = reader.ReadInt32();
			for (int i = 0; i < n; i++)
			{
				// Covers and sessions read from the raw stream, while the other values go through
				// the shared reader.
				var item = new CandidateCover(stream);
				// Loaded ids lower the counter so covers added later get ids no loaded cover has.
				if (item.Id <= _minCoverId)
				{
					_minCoverId = item.Id - 1;
				}
				_covers.Add(item);
			}
			
			n = reader.ReadInt32();
			for (int i = 0; i < n; i++)
				_offers.Add(new CandidateCoverOffer(reader));

			n = reader.ReadInt32();
			for (int i = 0; i < n; i++)
				_messages.Add(reader.ReadString());
			n = reader.ReadInt32();
			for (int i = 0; i < n; i++)
				_sessions.Add(new Messages.Entities.CompetitiveComissionSession(stream));
			// FilterLotNumber is still null here, so the view holds every non-deleted cover.
			RefreshDisplayList();
        }

		public void Write(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			
			Competition.Write(writer);
	
			// PreferencesCount is the dictionary size, so the count matches the pairs written.
			writer.Write(PreferencesCount);
			foreach (var key in _preferncesList.Keys)
			{
				writer.Write(key);
				writer.Write(_preferncesList[key]);
			}

			_ordersReasonsData.Write(writer);
			_offersReasonsData.Write(writer);

			// All covers are written, Deleted ones included.
			writer.Write(_covers.Count);
			foreach (var cover in _covers)
				cover.Write(stream);
			writer.Write(_offers.Count);
			foreach (var offer in _offers)
				offer.Write(writer);
			writer.Write(_messages.Count);
			foreach (var message in _messages)
				writer.Write(message);
			writer.Write(_sessions.Count);
			foreach (var session in _sessions)
				session.Write(stream);
        }
	}
}
