/*
 * Holds the full state of an auction (competition, lots, candidates, offers, offer history,
 * customers, the OffersRG3 map and per-name change stamps) and carries it between sides as a
 * binary stream or a data contract. GetChanges builds a partial state from changed items plus all
 * stamps. Merge folds such a state into this one by id. LinkCollections then turns the id fields
 * into object references and recomputes best offers, so it is what resolves references after
 * reading or merging. Stamps only move forward, so merging older data never lowers a recorded
 * change time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;
using Velvotra.Messages.Tools;

namespace Velvotra.Messages.OpenAuction
{
	/// <summary>
	/// Представляет класс состояния торгов.
	/// </summary>
	[DataContract]
	public class OpenAuctionData : Velvotra.Serialization.ISerializable
	{		
		/// <summary>
		/// Способ размещения "понижение с шагом".
		/// </summary>
		private const int ReductionByStepPlacingWay = 203;

		#region Private fields

		[DataMember(Name = "_competition")] 
		private Competition _competition;
		[DataMember(Name = "_lots")] 
		PrimaryKeyCollection<Lot> _lots;
		[DataMember(Name = "_candidates")] 
		PrimaryKeyCollection<Candidate> _candidates;
		[DataMember(Name = "_offers")] 
		private PrimaryKeyCollection<Offer> _offers;
		[DataMember(Name = "_offerHistory")] 
		private PrimaryKeyCollection<OfferHistory> _offerHistory;
		[DataMember(Name = "_customers")] 
		private PrimaryKeyCollection<Customer> _customers;
		[DataMember(Name = "_offersRG3")] private Dictionary<int, string> _offersRG3 = new Dictionary<int, string>();
		/// <summary>
		/// Maps an entity name to its latest change stamp; SetStamp keeps the largest value seen
		/// for each name.
		/// </summary>
		[DataMember(Name = "_stamps")] private Dictionary<string, long> _stamps = new Dictionary<string, long>();
		
		#endregion

		/// <summary>
		/// Создает состояния торгов.
		/// </summary>
		public OpenAuctionData()
		{
			// Every collection exists from construction on, so the other members never test them
			// for null; the competition alone stays null until it is set or read.
			_lots = new PrimaryKeyCollection<Lot>();
			_candidates = new PrimaryKeyCollection<Candidate>();
			_offers = new PrimaryKeyCollection<Offer>();
			_offerHistory = new PrimaryKeyCollection<OfferHistory>();
			_customers = new PrimaryKeyCollection<Customer>();
		}

		/// <summary>
		/// Конструктор, который является методом восстановления состояния объекта из потока.
		/// </summary>
		/// <param name="stream">Поток для создания состояния торгов.</param>
		public OpenAuctionData(Stream stream)
			: this()
		{
			// Reads in exactly the order Write emits. Each nested constructor consumes its own
			// bytes from the same stream, so a change to any layout must be made on both sides.
			BinaryReader br = new BinaryReader(stream);
			if (br.ReadBoolean())
			{
				_competition = new Competition(stream);
			}
			int count = br.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Lot lot = new Lot(stream);
				_lots.Add(lot);
			}
			count = br.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Candidate candidate = new Candidate(stream);
				_candidates.Add(candidate);
			}
			count = br.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Offer offer = new Offer(stream);
				_offers.Add(offer);
			}
			count = br.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				OfferHistory history = new OfferHistory(stream);
				_offerHistory.Add(history);
			}
			count = br.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Customer cust = new Customer(stream);
				_customers.Add(cust);
			}
			count = br.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				int key = br.ReadInt32();
				string value = br.ReadString();
				// Dictionary.Add throws on a repeated key, so a stream holding the same OffersRG3
				// key or stamp name twice fails to load.
				_offersRG3.Add(key, value);
			}
			count = br.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string key = br.ReadString();
				long value = br.ReadInt64();
				_stamps.Add(key, value);
			}
		}
		/// <summary>
		/// Конкурс.
		/// </summary>
		[DataMember(Name = "Competition")]
		public Competition Competition
		{
			get { return _competition; }
			set { _competition = value; }
		}
		/// <summary>
		/// Лоты.
		/// </summary>
		[DataMember(Name = "Lots")]
		public PrimaryKeyCollection<Lot> Lots
		{
			get { return _lots; }
			// The setter ignores its value, so callers always see the collection created in the
			// constructor.
			private set { return; }
		}
	

		/// <summary>
		/// Претенденты
		/// </summary>
		[DataMember(Name = "Candidates")]
		public PrimaryKeyCollection<Candidate> Candidates
		{
			get { return _candidates; }
			private set { return; }
		}
		/// <summary>
		/// Предложения
		/// </summary>
		[DataMember(Name = "Offers")]
		public PrimaryKeyCollection<Offer> Offers
		{
			get { return _offers; }
			private set { return; }
		}
		/// <summary>
		/// История предлагаемой цены.
		/// </summary>
		[DataMember(Name = "OfferHistory")]
		public PrimaryKeyCollection<OfferHistory> OfferHistory
		{
			get { return _offerHistory; }
			private set { return; }
		}
		/// <summary>
		/// Предложения в РГ3.
		/// </summary>
		[DataMember(Name = "OffersRG3")]
		public Dictionary<int, string> OffersRG3 {
			get { return _offersRG3; }
			private set { return; }
		}
		/// <summary>
		/// An unknown customer is stored as given; a known one is replaced by the stored instance.
		/// The lot id is appended to that instance's LotLinks only once, so repeating the same pair
		/// changes nothing.
		/// </summary>
		public void AddCustomer(Customer customer,int lotId)
		{
			Customer current;
			if (!_customers.Contains(customer))
			{
				current = customer;
				_customers.Add(current);
			}
			else
				current = _customers[customer.Id];
			if(!current.LotLinks.Contains(lotId))
				current.LotLinks.Add(lotId);
		}

		/// <summary>
		/// Заказчики.
		/// </summary>
		[DataMember(Name = "Customers")]
		public IEnumerable<Customer> Customers
		{
			get { return _customers; }
			private set { return; }
		}

		/// <summary>
		/// Устанавливает дату и время последнего изменения для указанной сущности.
		/// </summary>
		/// <param name="name">Имя изменяемой сущности.</param>
		/// <param name="value">Новое значение даты и времени последнего изменения.</param>
		public void SetStamp(string name, long value)
		{
			// The larger value wins: with 100 stored, 90 leaves 100 and 120 stores 120. An unknown
			// name is added as given.
			if (_stamps.ContainsKey(name))
			{
				if (_stamps[name] < value)
				{
					_stamps[name] = value;
				}
			}
			else
			{
				_stamps.Add(name, value);
			}
		}

		/// <summary>
		/// Возвращает дату и время последнего изменения для указанной сущности.
		/// </summary>
		/// <param name="name">Имя изменяемой сущности.</param>
		/// <returns>Дата и время последнего изменения для указанной сущности.</returns>
		public long GetStamp(string name)
		{
			// An unknown name throws rather than returning a default, so a stamp must be set
			// before it is read.
			if (!_stamps.ContainsKey(name))
			{
				throw new ArgumentOutOfRangeException();
			}
			return _stamps[name];
		}
		/// <summary>
		/// Очищает состояния торгов.
		/// </summary>
		public void Clear()
		{
			// The competition is left as it is; only the collections and maps are emptied.
			_lots.Clear();
			_candidates.Clear();
			_offers.Clear();
			_offerHistory.Clear();
			_customers.Clear();
			_offersRG3.Clear();
			_stamps.Clear();
		}

		/// <summary>
		/// Возвращает состояния торгов с изменениями.
		/// </summary>
		/// <returns>Состояния торгов с изменениями.</returns>
		public OpenAuctionData GetChanges()
		{
			// The result shares the same lot, offer and candidate instances whose HasChanges is
			// true, plus a copy of every stamp. Offer histories, customers, OffersRG3 and the
			// competition are not put into it.
			OpenAuctionData changes = new OpenAuctionData();
			foreach (Lot l in _lots)
			{
				if (l.HasChanges)
				{
					changes.Lots.Add(l);
				}
			}
			foreach (Offer o in _offers)
			{
				if (o.HasChanges)
				{
					changes.Offers.Add(o);
				}
			}
			foreach (Candidate i in _candidates)
			{
				if (i.HasChanges)
				{
					changes.Candidates.Add(i);
				}
			}
			foreach (string name in _stamps.Keys)
			{
				changes.SetStamp(name, _stamps[name]);
			}

			return changes;
		}

		/// <summary>
		/// Объединяет состояния текущих торгов с переданными.
		/// </summary>
		/// <param name="update">Обновление состояния торгов.</param>
		public void Merge(OpenAuctionData update)
		{
			// A null competition in the update leaves the current one untouched.
			if (update.Competition != null)
			{
				// A state without a competition takes the update's competition by reference.
				if (_competition == null)
					_competition = update.Competition;
				else
					_competition.Merge(update.Competition);
			}

			// Customers, lots, offers, candidates and histories all follow one rule. An item not
			// yet present is added as the update's own instance; a present one is found by Id and
			// merged into the stored instance.
			foreach (Customer customer in update.Customers)
			{
				if (!_customers.Contains(customer))
				{
					_customers.Add(customer);
				}
				else
				{
					_customers[customer.Id].Merge(customer);
				}
			}

			foreach (Lot lot in update.Lots)
			{
				if (!_lots.Contains(lot))
				{
					_lots.Add(lot);
				}
				else
				{
					_lots[lot.Id].Merge(lot);
				}
			}

			foreach (Offer offer in update.Offers)
			{
				if (!_offers.Contains(offer))
				{
					_offers.Add(offer);
				}
				else
				{
					_offers[offer.Id].Merge(offer);
				}
			}

			foreach (Candidate candidate in update.Candidates)
			{
				if (!_candidates.Contains(candidate))
				{
					_candidates.Add(candidate);
				}
				else
				{
					_candidates[candidate.Id].Merge(candidate);
				}
			}
			foreach (OfferHistory offerHistory in update.OfferHistory)
			{
				if (!_offerHistory.Contains(offerHistory))
				{
					_offerHistory.Add(offerHistory);
				}
				else
				{
					_offerHistory[offerHistory.Id].Merge(offerHistory);
				}
			}
			// An existing key keeps its current value; only keys new to this state are copied.
			foreach (Int32 key3rg in update.OffersRG3.Keys)
			{
				if (!_offersRG3.ContainsKey(key3rg))
				{
					_offersRG3.Add(key3rg, update.OffersRG3[key3rg]);
				}
			}

			// Through SetStamp an incoming stamp only wins when it is newer. GetStamp cannot throw
			// here because each key comes from the update's own map.
			foreach (string sKey in update._stamps.Keys)
			{
				SetStamp(sKey, update.GetStamp(sKey));
			}
		}

		/// <summary>
		/// Связывает коллекции состояния торгов.
		/// </summary>
		public void LinkCollections()
		{
			// Lot and Candidate are assigned only when an entry with the offer's id exists;
			// otherwise the offer keeps whatever reference it had.
			foreach (Offer offer in _offers)
			{
				if (_lots.Contains(offer.LotId))
				{
					offer.Lot = _lots[offer.LotId];
				}
				if (_candidates.Contains(offer.CandidateId))
				{
					offer.Candidate = _candidates[offer.CandidateId];
				}
			}

			foreach (OfferHistory history in _offerHistory)
			{
				// The history entry is attached only when this lookup yields a lot.
				var lot = _lots[history.LotId];
				if (lot != null) 
					lot.AddOfferHistory(history);
			}

			// Every lot's customer list is emptied before LinkWithLots runs for each customer, so
			// each call starts the links from empty lists.
			foreach (var lot in _lots)
				lot.CustomersCollection.Clear();

			foreach (var customer in _customers)
				customer.LinkWithLots(_lots);

			// Without a Competition, best offers are computed with each lot's own flag.
			foreach (Lot lot in _lots)
			{
				// For placing way 203 the lot is treated as public while its best offers are
				// computed. Its own flag is restored right after, so the override never persists.
				var isPublic = lot.IsPublicOffer;
				if (this.Competition != null && this.Competition.PlacingWay == ReductionByStepPlacingWay)
					lot.IsPublicOffer = true;
				lot.CalculateBestOffers();
				if (this.Competition != null && this.Competition.PlacingWay == ReductionByStepPlacingWay)
					lot.IsPublicOffer = isPublic;
			}
		}


		/// <summary>
		/// Сохраняет текущие состояния торгов.
		/// </summary>
		public void SaveState()
		{
			// Covers the same three collections whose HasChanges flags GetChanges reads.
			foreach (Lot l in _lots)
			{
				l.SaveState();
			}

			foreach (Offer o in _offers)
			{
				o.SaveState();
			}

			foreach (Candidate i in _candidates)
			{
				i.SaveState();
			}
		}
		/// <summary>
		/// Метод сохранения состояния объекта в поток.
		/// </summary>
		/// <param name="stream">Поток для сохранения объекта.</param>
		public void Write(Stream stream)
		{
			// Layout: a bool for the competition's presence, then for each collection an Int32
			// count followed by its items. OffersRG3 follows as Int32/string pairs and the stamps
			// as string/Int64 pairs.
			BinaryWriter bw = new BinaryWriter(stream);

			bw.Write(_competition != null);
			if (_competition != null)
			{
				_competition.Write(stream);
			}
			bw.Write(_lots.Count);
			foreach (Lot lot in _lots)
			{
				lot.Write(stream);
			}
			bw.Write(_candidates.Count);
			foreach (Candidate cand in _candidates)
			{
				cand.Write(stream);
			}
			bw.Write(_offers.Count);
			foreach (Offer offer in _offers)
			{
				offer.Write(stream);
			}
			bw.Write(_offerHistory.Count);
			foreach (OfferHistory history in _offerHistory)
			{
				history.Write(stream);
			}
			bw.Write(_customers.Count);
			foreach (Customer cust in _customers)
			{
				cust.Write(stream);
			}
			bw.Write(_offersRG3.Count);
			foreach (int key in _offersRG3.Keys)
			{
				bw.Write(key);
				bw.Write(_offersRG3[key]);
			}
			bw.Write(_stamps.Count);
			foreach (string name in _stamps.Keys)
			{
				bw.Write(name);
				bw.Write(_stamps[name]);
			}
		}
	}
}
