using System;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.OpenAuction {
	/// <summary>
	/// Binary layout written by Write and read by the stream constructor must stay in the same
	/// field order; adding a field means changing both in step.
	/// </summary>
	[DataContract()]
	public class Offer : Velvotra.Serialization.ISerializable {
		[DataMember()]
		bool _isEmpty = false;
		[DataMember()]
		Int32 _id;
		[DataMember]
		internal Int32 CandidateId;
		[DataMember]
		internal Int32 LotId;
		[DataMember()]
		Nullable<decimal> _price;
		[DataMember()]
		Candidate _candidate;
		[DataMember()]
		Lot _lot;
		[DataMember()]
		DateTime _date;
		[DataMember()]
		DateTime _dateOriginal;
		[DataMember()]
		Nullable<decimal> _priceOriginal;
		[DataMember()]
		Int32 _rg3result;
		[DataMember()]
		Int32 _rg3resultOriginal;
		[DataMember()]
		String _status;
		[DataMember()]
		String _statusOriginal = String.Empty;
		[DataMember()]
		Int32 _rating;

		public Offer(Int32 id, Int32 lotId, Int32 candidateId) {
			_id = id;
			LotId = lotId;
			CandidateId = candidateId;
		}
		/// <summary>
		/// Reads fields in exactly the order Write emits them: a presence flag precedes each
		/// nullable price, dates travel as ticks.
		/// </summary>
		public Offer(Stream stream) {
			var br = new BinaryReader(stream);
			_id = br.ReadInt32();
			if(br.ReadBoolean())
				_price = br.ReadDecimal();
			_date = new DateTime(br.ReadInt64());
			_status = br.ReadString();
			_rg3result = br.ReadInt32();
			_rating = br.ReadInt32();
			CandidateId = br.ReadInt32();
			LotId = br.ReadInt32();
			if(br.ReadBoolean())
				_priceOriginal = br.ReadDecimal();
			_dateOriginal = new DateTime(br.ReadInt64());
			_rg3resultOriginal = br.ReadInt32();
			_statusOriginal = br.ReadString();
			ReRoll = br.ReadBoolean();
		}

		/// <summary>
		/// Used only by Empty; marks the instance so callers can tell a placeholder from a real
		/// offer with id 0.
		/// </summary>
		Offer() {
			_isEmpty = true;
		}

		[DataMember()]
		public Int32 Id {
			get { return _id; }
			private set { }
		}
		[DataMember()]
		public Nullable<decimal> Price {
			get { return _price; }
			set { _price = value; }
		}
		[DataMember()]
		public Candidate Candidate {
			get { return _candidate; }
			internal set {
				_candidate = value;
				// Membership is checked by Id, so assigning the same offer twice never adds a
				// duplicate to the candidate's list; null detaches nothing.
				if (_candidate != null && !_candidate.Offers.Contains(this.Id))
					_candidate.Offers.Add(this);
			}
		}
		[DataMember()]
		public Lot Lot {
			get { return _lot; }
			internal set {
				// Unlike Candidate, a lot is required: null throws before any field changes.
				if (value == null)
					throw new ArgumentNullException();
				_lot = value;
				if (!_lot.Offers.Contains(this.Id))
					_lot.Offers.Add(this);
			}
		}
		[DataMember()]
		public DateTime Date {
			get { return _date; }
			set { _date = value; }
		}
		[DataMember()]
		public Int32 RG3 {
			get { return _rg3result; }
			set { _rg3result = value; }
		}
		[DataMember()]
		public Int32 Rating {
			get { return _rating; }
			set { _rating = value; }
		}
		[DataMember()]
		public String Status {
			get { return _status; }
			set { _status = value; }
		}
		[DataMember()]
		public Boolean Accepted {
			// Throws if Candidate was never set; RG3 value 0 is the only one counted as accepted.
			get { return _candidate.AcceptedToTrade && _rg3result == 0; }
			private set { }
		}
		/// <summary>
		/// true, если участник на заседании
		/// </summary>
		[DataMember()]
		public Boolean Appeared {
			// Also needs Candidate set; RG3 value 5 always means absent, and a card number of zero
			// or less also counts as absent.
			get { return _rg3result != 5 && _candidate.CardNumber > 0; }
			private set { }
		}
		/// <summary>
		/// Сохраняем состояние
		/// Бывает, что оператор несколько раз изменяет предложение, но потом
		/// нажимает "Вернуть в первоначальный вид".
		/// Для этого необходимо было договориться о различии между отметкой, что
		/// данные написали, и что результат редактирования надо отослать на сервер.
		/// Если бы мы ориентировались только на первое, то в том наборе строк,
		/// который пересылается для обновления, было бы ненужная запись. Если мы
		/// будет ориентироваться на суммы, пришедшие с сервера, но изменяемые
		/// оператором, то эта "лишняя" запись будет пересылаться, т.к. значения цен
		/// поменялись.
		/// Поэтому нельзя было непротиворечиво завязываться на Changed (т.к. он
		/// отражает факт изменения на клиенте). Нужно было выбрать из двух.
		/// Выбрал последний вариант -- буду сразу же обновлять "пришедшие с сервера"
		/// значения на "записанные пользователем".
		/// </summary>
		public void SaveState() {
			// After this call HasChanges and every *Changed flag read false until a field is
			// edited again.
			_dateOriginal = _date;
			_priceOriginal = _price;
			_rg3resultOriginal = _rg3result;
			_statusOriginal = _status;
		}
		[DataMember()]
		public Boolean HasChanges {
			// Compares current values with the last saved ones; a price edited and then set back
			// to the original reads as unchanged.
			get { return _dateOriginal != _date || _priceOriginal != _price || _rg3resultOriginal != _rg3result || _statusOriginal != _status; }
			private set { }
		}
		/// <summary>
		/// Перебросовка. Если true, то параметр может "перекинуться" в следующее предложение
		/// </summary>
		[DataMember()]
		public Boolean ReRoll { get; set; }
		[DataMember]
		public Boolean DateChanged {
			get { return _dateOriginal != _date; }
			private set { }
		}
		[DataMember]
		public Boolean PriceChanged {
			get { return _priceOriginal != _price; }
			private set { }
		}
		[DataMember]
		public Boolean RG3Changed {
			get { return _rg3resultOriginal != _rg3result; }
			private set { }
		}
		[DataMember]
		public Boolean StatusChanged {
			get { return _statusOriginal != _status; }
			private set { }
		}
		/// <summary>
		/// Takes server values but leaves the originals untouched, so merged fields show as changed
		/// until SaveState runs; Rating and ReRoll are kept.
		/// </summary>
		internal void Merge(Offer update) {
			_price = update._price;
			_date = update._date;
			_rg3result = update._rg3result;
			_status = update._status;
			_candidate = update._candidate;
			_lot = update._lot;
		}
		public static Offer Empty {
			get {
				// Returns a new instance on every call, so two Empty offers never share state.
				return new Offer();
			}
			private set {}
		}
		[DataMember]
		public Boolean IsEmpty {
			get { return _isEmpty; }
			private set { }
		}

		public override Boolean Equals(Object obj) {
			var other = obj as Offer;
			if(other == null)
				return false;
			// Identity is the Id alone, which is also the hash code; offers with equal ids match
			// in lookups whatever their other fields.
			return _id == other.Id;
		}
		public override int GetHashCode() {
			return _id;
		}
		/// <summary>
		/// Status and the original status must be non-null here, since BinaryWriter refuses to
		/// write a null string.
		/// </summary>
		public void Write(Stream stream) {
			var bw = new BinaryWriter(stream);
			bw.Write(_id);
			bw.Write(_price.HasValue);
			if(_price.HasValue)
				bw.Write(_price.Value);
			bw.Write(_date.Ticks);
			bw.Write(_status);
			bw.Write(_rg3result);
			bw.Write(_rating);
			bw.Write(this.CandidateId);
			bw.Write(LotId);
			bw.Write(_priceOriginal.HasValue);
			if(_priceOriginal.HasValue)
				bw.Write(_priceOriginal.Value);
			bw.Write(_dateOriginal.Ticks);
			bw.Write(_rg3resultOriginal);
			bw.Write(_statusOriginal);
			bw.Write(ReRoll);
		}
	}
}
