/*
 * Records one signature on an order document: the ids, when and by whom it was signed, the
 * certificate serial and certificate bytes, the document and signature bytes, a validity flag and
 * the user and date of unsigning. The constructor fills only the signing facts. The byte arrays,
 * the validity flag and the unsigning fields are set later through public setters. Write and the
 * stream constructor share a fixed binary layout in which optional values carry a presence flag,
 * so they must change together.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.OrderDocuments
{
	/// <summary>
	/// Информация о не действительность документа или подпись
	/// </summary>
	[DataContract]
	public class OrderDocSign : Velvotra.Serialization.ISerializable
	{
		#region private fields 

		[DataMember(Name = "_orderDocSignId")]
		private int _orderDocSignId;
		[DataMember(Name = "_orderDocId")] 
		private int _orderDocId;
		[DataMember(Name = "_certificateSerial")] 
		private string _certificateSerial;
		[DataMember(Name = "_dateSigned")] 
		private DateTime _dateSigned;
		[DataMember(Name = "_signedByUserId")] 
		private string _signedByUserId;
		[DataMember(Name = "_signedByUserName")] 
		private string _signedByUserName;
		[DataMember(Name = "_valid")] 
		private bool _valid;
		[DataMember(Name = "_dateUnsigned")] 
		private DateTime _dateUnsigned;
		[DataMember(Name = "_unSignedByUserId")] 
		private string _unSignedByUserId;
		[DataMember(Name = "_unSignedByUserName")] 
		private string _unSignedByUserName;
		[DataMember(Name = "_orderDocData")] 
		private byte[] _orderDocData;
		[DataMember(Name = "_signData")] 
		private byte[] _signData;
		[DataMember(Name = "_certData")] 
		private byte[] _certData;

		#endregion

		/// <summary>
		/// Создает не действительность документа или подписи.
		/// </summary>
		public OrderDocSign(int orderDocSignId, int orderDocId, string certificateSerial, DateTime dateSigned, string SignedByUserId,
			string SignedByUserName)
		{
                // Valid starts false and the unsigning date at DateTime.MinValue until their
                // setters are called.
                _orderDocSignId = orderDocSignId;
                _orderDocId = orderDocId;
                _certificateSerial = certificateSerial;
                _dateSigned = dateSigned;
                _signedByUserId = SignedByUserId;
                _signedByUserName = SignedByUserName;
		}

		#region public properties

		[DataMember(Name = "OrderDocSignId")]
		public int OrderDocSignId { 
			get { return _orderDocSignId; } 
			private set { _orderDocSignId = value; }
			}
		[DataMember(Name = "OrderDocId")]
		public int OrderDocId	
			{
			get { return _orderDocId; } 
			private set { _orderDocId = value; } }
		[DataMember(Name = "OrderDocData")]
		public byte[] OrderDocData { 
			get { return _orderDocData; } 
			set { _orderDocData = value; } }
		[DataMember(Name = "DateSigned")] 
		public DateTime DateSigned
			{ 
			get { return _dateSigned; } 
			private set { _dateSigned = value; } }
		[DataMember(Name = "SignedByUserId")] 
		public string SignedByUserId
			{ 
			get { return _signedByUserId; } 
			private set { _signedByUserId = value; } }
		[DataMember(Name = "SignedByUserName")] 
		public string SignedByUserName
			{ 
			get { return _signedByUserName; } 
			// The setter discards its value, so the name comes only from the constructor or the
			// stream.
			private set { return; } }
		[DataMember(Name = "Valid")] 
		public bool Valid
			{ 
			get { return _valid; } 
			set { _valid = value; } }
		[DataMember(Name = "DateUnSigned")] 
		public DateTime DateUnSigned { 
			get { return _dateUnsigned; } 
			set { _dateUnsigned = value; } }
		[DataMember(Name = "UnSignedByUserId")] 
		public string UnSignedByUserId
			{ 
			get { return _unSignedByUserId; } 
			set { _unSignedByUserId = value; } }
		[DataMember(Name = "UnSignedByUserName")] 
		public string UnSignedByUserName
			{ 
			get { return _unSignedByUserName; } 
			set { _unSignedByUserName = value; } }
		[DataMember(Name = "SignData")] 
		public byte[] SignData
			{ 
			get { return _signData; } 
			set { _signData = value; } }
		[DataMember(Name = "CertificateData")] 
		public byte[] CertificateData
			{ 
			get { return _certData; } 
			set { _certData = value; } }

		#endregion
		/// <summary>
		/// Конструктор, который является методом восстановления состояния объекта из потока.
		/// </summary>
		public OrderDocSign(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			_orderDocSignId = br.ReadInt32();
			_orderDocId = br.ReadInt32();
			// The date is rebuilt from ticks alone, so its DateTimeKind reads back as Unspecified
			// whatever it was when written.
			_dateSigned = new DateTime(br.ReadInt64());

			// Each optional field is preceded by a bool, and byte arrays also by an Int32 length;
			// a field whose flag is false stays null.
			if (br.ReadBoolean())
			{
				int arrayLength = br.ReadInt32();
				_orderDocData = br.ReadBytes(arrayLength);
			}
			if (br.ReadBoolean())
			{
				int arrayLength = br.ReadInt32();
				_signData = br.ReadBytes(arrayLength);
			}
			if (br.ReadBoolean())
			{
				_signedByUserId = br.ReadString();
			}
			if (br.ReadBoolean())
			{
				_signedByUserName = br.ReadString();
			}
			if (br.ReadBoolean())
			{
				_certificateSerial = br.ReadString();
			}
			if (br.ReadBoolean())
			{
				int arrayLength = br.ReadInt32();
				_certData = br.ReadBytes(arrayLength);
			}
			// Valid has no presence flag and is read unconditionally.
			_valid = br.ReadBoolean();
			if (br.ReadBoolean())
			{
				_unSignedByUserId = br.ReadString();
			}
			if (br.ReadBoolean())
			{
				_unSignedByUserName = br.ReadString();
			}
			if (br.ReadBoolean())
			{
				// Write always sets this flag to true, so the date is always present in the
				// stream.
				_dateUnsigned = new DateTime(br.ReadInt64());
			}
		}
		/// <summary>
		/// Метод сохранения состояния объекта в поток.
		/// </summary>
		public void Write(Stream stream)
		{
			// Fields are written in the exact order the stream constructor reads them; swapping
			// two on one side shifts and corrupts every field after them.
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write(_orderDocSignId);
			bw.Write(_orderDocId);
			bw.Write(_dateSigned.Ticks);

			// Arrays are tested only for null, so an empty array is written with length 0 and
			// reads back as an empty array.
			bw.Write(_orderDocData != null);
			if (_orderDocData != null)
			{
				bw.Write(_orderDocData.Length);
				bw.Write(_orderDocData);
			}

			bw.Write(_signData != null);
			if (_signData != null)
			{
				bw.Write(_signData.Length);
				bw.Write(_signData);
			}

			// Strings are tested with IsNullOrEmpty, so an empty string is written as absent and
			// reads back as null.
			bw.Write(!String.IsNullOrEmpty(_signedByUserId));
			if (!String.IsNullOrEmpty(_signedByUserId))
			{
				bw.Write(_signedByUserId);
			}

			bw.Write(!String.IsNullOrEmpty(_signedByUserName));
			if (!String.IsNullOrEmpty(_signedByUserName))
			{
				bw.Write(_signedByUserName);
			}

			bw.Write(!String.IsNullOrEmpty(_certificateSerial));
			if (!String.IsNullOrEmpty(_certificateSerial))
			{
				bw.Write(_certificateSerial);
			}

			bw.Write(_certData != null);
			if (_certData != null)
			{
				bw.Write(_certData.Length);
				bw.Write(_certData);
			}

			bw.Write(_valid);

			bw.Write(!String.IsNullOrEmpty(_unSignedByUserId));
			if (!String.IsNullOrEmpty(_unSignedByUserId))
			{
				bw.Write(_unSignedByUserId);
			}

			bw.Write(!String.IsNullOrEmpty(_unSignedByUserName));
			if (!String.IsNullOrEmpty(_unSignedByUserName))
			{
				bw.Write(_unSignedByUserName);
			}

			// A record that was never unsigned writes DateTime.MinValue, 0 ticks, and reads back
			// the same value.
			bw.Write(true);
			bw.Write(_dateUnsigned.Ticks);
		}
	}
}
