/*
 * Defines two contract-related messages, each with a binary layout written by Write and read back
 * by a stream constructor in the same order. PlanningDogovor writes required values directly and
 * optional ones behind a bool presence flag. It stores dates as tick counts, with 0 standing for
 * null. SaveDogovorMessage writes a text message and then an optional Dogovor, which serializes
 * itself inline on the same stream.
 */
using System;
using System.Runtime.Serialization;
using System.IO;

namespace Velvotra.Messages.Entities
{
	/// <summary>
	/// сообщение для получения списка договоров на плановый период
	/// </summary>
	[DataContract]
	public class PlanningDogovor : Velvotra.Serialization.ISerializable
	{
		/// <summary>
		/// Идентификатор договора
		/// </summary>
		[DataMember(Name = "ID")]
		public int ID { get; set; }

		/// <summary>
		/// Номер договора
		/// </summary>
		[DataMember(Name = "Number")]
		public string Number { get; set; }

		/// <summary>
		/// Заказчик
		/// </summary>
		[DataMember(Name = "CustomerId")]
		public int CustomerId { get; set; }

		/// <summary>
		/// Заказчик
		/// </summary>
		[DataMember(Name = "CustomerName")]
		public string CustomerName { get; set; }

		/// <summary>
		/// Подрядчик
		/// </summary>
		[DataMember(Name = "RecipientId")]
		public int? RecipientId { get; set; }

		/// <summary>
		/// Подрядчик
		/// </summary>
		[DataMember(Name = "RecipientName")]
		public string RecipientName { get; set; }

		/// <summary>
		/// Год
		/// </summary>
		[DataMember(Name = "Year")]
		public int? Year { get; set; }

		/// <summary>
		/// Название договора
		/// </summary>
		[DataMember(Name = "Name")]
		public string Name { get; set; }

		/// <summary>
		/// сумма
		/// </summary>
		[DataMember(Name = "Sum")]
		public decimal Sum { get; set; }

		/// <summary>
		/// Дата заключения договора
		/// </summary>
		[DataMember(Name = "ContractDate")]
		public DateTime? ContractDate { get; set; }

		/// <summary>
		/// Срок исполнения договора
		/// </summary>
		[DataMember(Name = "SrokDate")]
		public DateTime? SrokDate { get; set; }

		/// <summary>
		/// конструктор пустой
		/// </summary>
		public PlanningDogovor()
		{
		}

		/// <summary>
		/// конструктор из потока
		/// </summary>
		public PlanningDogovor(Stream stream)
			: base()
		{
			BinaryReader _reader = new BinaryReader(stream);
			ID = _reader.ReadInt32();
			CustomerId = _reader.ReadInt32();
			CustomerName = _reader.ReadString();
			// Each optional value is preceded by a presence flag and read only when the flag is
			// true; otherwise the property keeps its null default.
			if (_reader.ReadBoolean()) RecipientId = _reader.ReadInt32();
			if (_reader.ReadBoolean()) RecipientName = _reader.ReadString();
			if (_reader.ReadBoolean()) Year = _reader.ReadInt32();
			if (_reader.ReadBoolean()) Name = _reader.ReadString();
			Sum = _reader.ReadDecimal();
			// A stored tick count of 0 decodes to null, so a DateTime whose Ticks is 0 does not
			// survive a round trip.
			var dtVal = _reader.ReadInt64();
			if (dtVal == 0)
				ContractDate = null;
			else
				ContractDate = new DateTime(dtVal);

			dtVal = _reader.ReadInt64();
			if (dtVal == 0)
				SrokDate = null;
			else
				SrokDate = new DateTime(dtVal);
			// Number comes last in the stream even though it is declared second, matching the end
			// of Write.
			Number = _reader.ReadString();

		}

		/// <summary>
		/// метод, записывающий данные в поток
		/// </summary>
		public void Write(Stream stream)
		{
			BinaryWriter _writer = new BinaryWriter(stream);
			_writer.Write(ID);
			_writer.Write(CustomerId);
			// CustomerName has no presence flag, so it must be non-null; the same holds for Number
			// below.
			_writer.Write(CustomerName);
			_writer.Write(RecipientId.HasValue);
			if (RecipientId.HasValue) _writer.Write(RecipientId.Value);
			// Empty strings count as absent here, so Name = "" writes false and reads back as null
			// rather than "".
			_writer.Write(!string.IsNullOrEmpty(RecipientName));
			if (!String.IsNullOrEmpty(RecipientName)) _writer.Write(RecipientName);
			_writer.Write(Year.HasValue);
			if (Year.HasValue) _writer.Write(Year.Value);
			_writer.Write(!string.IsNullOrEmpty(Name));
			if (!String.IsNullOrEmpty(Name)) _writer.Write(Name);
			_writer.Write(Sum);


			// The conditional's type is long (the 0 widens), so Write(long) emits 8 bytes to match
			// ReadInt64 in the constructor.
			_writer.Write(ContractDate != null ? ContractDate.Value.Ticks : 0);
			_writer.Write(SrokDate != null ? SrokDate.Value.Ticks : 0);

			_writer.Write(Number);
		}
	}

	/// <summary>
	/// Wraps a text message together with an optional Dogovor for a save request, using the same
	/// presence-flag scheme.
	/// </summary>
	[DataContract]
	public class SaveDogovorMessage : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "_message")]
		private string _message = String.Empty;

		[DataMember(Name = "_dogovor")]
		private Dogovor _dogovor = null;

		[DataMember(Name = "Message")]
		public string Message { get { return _message; } set { _message = value; } }

		[DataMember(Name = "Dogovor")]
		public Dogovor Dogovor { get { return _dogovor; } set { _dogovor = value; } }

		public SaveDogovorMessage()
		{ }

		public SaveDogovorMessage(Stream stream) : base()
		{
			BinaryReader _reader = new BinaryReader(stream);
			_message = _reader.ReadString();
			// The nested Dogovor is built from the same stream, continuing right after the
			// presence flag, so its bytes sit inline in this message.
			if (_reader.ReadBoolean()) _dogovor = new Dogovor(stream);
		}

		public void Write(Stream stream)
		{
			BinaryWriter _writer = new BinaryWriter(stream);
			// A null message is written as an empty string, so it reads back as "".
			_writer.Write(_message ?? string.Empty);
			_writer.Write(_dogovor != null);
			if (_dogovor != null) _dogovor.Write(stream);
		}
	}
}
