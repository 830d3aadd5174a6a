/*
 * Records one history entry for an auction offer, referencing a lot and an offer by id, with a
 * date, an optional price and a timestamp. Entries compare and hash by their own id alone, and
 * Merge copies the editable values from another entry. Write produces the layout the Stream
 * constructor reads; the linked Offer object is not part of it.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.OpenAuction {
	[DataContract()]
	public class OfferHistory : Velvotra.Serialization.ISerializable {
		[DataMember()]
		Int32 _id;
		[DataMember()]
		internal Int32 LotId;
		[DataMember()]
		internal Int32 OfferId;
		[DataMember()]
		DateTime _date;
		[DataMember()]
		Nullable<decimal> _price;
		[DataMember()]
		DateTime _ts;
		[DataMember()]
		Offer _offer;

		public OfferHistory(Int32 id, Int32 lotId, Int32 offerId, DateTime ts) {
			_id = id;
			LotId = lotId;
			OfferId = offerId;
			_ts = ts;
		}

		public OfferHistory(Stream stream) {
			var br = new BinaryReader(stream);
			_id = br.ReadInt32();
			LotId = br.ReadInt32();
			OfferId = br.ReadInt32();
			// DateTime is rebuilt from ticks only, so its Kind comes back as Unspecified.
			_date = new DateTime(br.ReadInt64());
			if(br.ReadBoolean())
				_price = br.ReadDecimal();
			_ts = new DateTime(br.ReadInt64());
		}

		[DataMember()]
		public Int32 Id {
			get { return _id; }
			private set { }
		}
		[DataMember()]
		public DateTime Date {
			get { return _date; }
			set { _date = value; }
		}
		[DataMember()]
		public Nullable<decimal> Price {
			get { return _price; }
			set { _price = value; }
		}
		[DataMember()]
		public Offer Offer {
			get { return _offer; }
			internal set { _offer = value; }
		}
		[DataMember()]
		public DateTime TS {
			get { return _ts; }
			private set { _ts = value; }
		}

		public override Boolean Equals(Object obj) {
			var other = obj as OfferHistory;
			if(other == null)
				return false;
			return _id == other.Id;
		}
		public override Int32 GetHashCode() {
			return this._id;
		}
		/// <summary>
		/// Merge
		/// </summary>
		/// <param name="update"></param>
		public void Merge(OfferHistory update) {
			// Id, LotId, OfferId and TS are kept; only the date, the price and the offer link come
			// from the update.
			_date = update._date;
			_price = update._price;
			_offer = update._offer;
		}

		public void Write(Stream stream) {
			var bw = new BinaryWriter(stream);
			bw.Write(_id);
			bw.Write(LotId);
			bw.Write(OfferId);
			bw.Write(_date.Ticks);
			bw.Write(_price.HasValue);
			if(_price.HasValue)
				bw.Write(_price.Value);
			bw.Write(_ts.Ticks);
		}
	}
}
