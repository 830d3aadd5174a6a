/*
 * Holds a limit record: ids, name, year, code strings, a sum, level, budget type, customer id and
 * balance. It supports DataContract serialization and a fixed binary layout. The default
 * constructor sets empty strings and the current year. The stream constructor chains to it and
 * then overwrites every field in the order Write emits them. Write substitutes an empty string for
 * any null string field, so nulls come back as "".
 */
using System;
using System.Runtime.Serialization;
using System.IO;

namespace Velvotra.Messages.Entities
{
	[DataContract]
	public class Limit : Velvotra.Serialization.ISerializable
	{
		#region Поля

		/// <summary>
		/// id
		/// </summary>
		[DataMember(Name = "_id")]
		private int _id;

		/// <summary>
		/// имя
		/// </summary>
		[DataMember(Name = "_name")]
		private string _name = string.Empty;

		/// <summary>
		/// год
		/// </summary>
		[DataMember(Name = "_year")]
		private int _year = DateTime.Now.Year;

		/// <summary>
		/// код
		/// </summary>
		[DataMember(Name = "_qualifierCode")]
		private string _qualifierCode = string.Empty;

		/// <summary>
		/// сумма
		/// </summary>
		[DataMember(Name = "_sum")]
		private decimal _sum;

		/// <summary>
		/// уровень
		/// </summary>
		[DataMember(Name = "_level")]
		private int _level;

		/// <summary>
		/// Тип бюджета
		/// </summary>
		[DataMember(Name = "_typeBudget")]
		private int _typeBudget;

		/// <summary>
		/// Тип бюджета (текст)
		/// </summary>
		[DataMember(Name = "_typeBudgetText")]
		private string _typeBudgetText = string.Empty;

		/// <summary>
		/// Код ГРБС
		/// </summary>
		[DataMember(Name = "_codeGRBS")]
		private string _codeGRBS = string.Empty;

		/// <summary>
		/// Заказчик
		/// </summary>
		[DataMember(Name = "_customerId")]
		private int _customerId;

		/// <summary>
		/// Баланс счета после зачислением лимита
		/// </summary>
		[DataMember(Name = "_balance")]
		private decimal _balance;

		#endregion

		#region Свойства

		[DataMember(Name = "Id")]
		public int Id { get { return _id; } set { _id = value; } }

		[DataMember(Name = "Name")]
		public string Name { get { return _name; } set { _name = value; } }

		/// <summary>
		/// Defaults to the current local year when not read from a stream.
		/// </summary>
		[DataMember(Name = "Year")]
		public int Year { get { return _year; } set { _year = value; } }

		[DataMember(Name = "QualifierCode")]
		public string QualifierCode { get { return _qualifierCode; } set { _qualifierCode = value; } }

		/// <summary>
		/// Serialized as a decimal, which BinaryWriter writes as 16 bytes.
		/// </summary>
		[DataMember(Name = "Sum")]
		public decimal Sum { get { return _sum; } set { _sum = value; } }

		[DataMember(Name = "Level")]
		public int Level { get { return _level; } set { _level = value; } }

		/// <summary>
		/// Тип бюджета
		/// </summary>
		[DataMember(Name = "TypeBudget")]
		public int TypeBudget { get { return _typeBudget; } set { _typeBudget = value; } }

		/// <summary>
		/// Тип бюджета (текст)
		/// </summary>
		[DataMember(Name = "TypeBudgetText")]
		public string TypeBudgetText { get { return _typeBudgetText; } set { _typeBudgetText = value; } }

		/// <summary>
		/// Код ГРБС
		/// </summary>
		[DataMember(Name = "CodeGRBS")]
		public string CodeGRBS { get { return _codeGRBS; } set { _codeGRBS = value; } }

		/// <summary>
		/// Заказчик
		/// </summary>
		[DataMember(Name = "CustomerId")]
		public int CustomerId { get { return _customerId; } set { _customerId = value; } }

		/// <summary>
		/// Баланс счета после зачислением лимита
		/// </summary>
		[DataMember(Name = "Balance")]
		public decimal Balance { get { return _balance; } set { _balance = value; } }

        #endregion

		#region Методы ISerializable Members

		/// <summary>
		/// Repeats the field initializers. _year comes from DateTime.Now, so two instances made on
		/// either side of a year change get different defaults.
		/// </summary>
		public Limit()
		{
			_name = string.Empty;
			_year = DateTime.Now.Year;
			_qualifierCode = string.Empty;
			_typeBudgetText = string.Empty;
			_codeGRBS = string.Empty;
		}

		/// <summary>
		/// Конструктор inputFileStream
		/// </summary>
		/// <param name="stream">inputFileStream</param>
		public Limit(Stream stream)
			: this()
		{
			// Read order is int, string, int, string, decimal, int, int, string, string, int,
			// decimal; it must stay identical to Write.
			BinaryReader _reader = new BinaryReader(stream);
			_id = _reader.ReadInt32();
			_name = _reader.ReadString();
			// Overwrites the current-year default with the stored year.
			_year = _reader.ReadInt32();
			_qualifierCode = _reader.ReadString();
			_sum = _reader.ReadDecimal();
			_level = _reader.ReadInt32();
			_typeBudget = _reader.ReadInt32();
			_typeBudgetText = _reader.ReadString();
			_codeGRBS = _reader.ReadString();
			_customerId = _reader.ReadInt32();
			// Balance is the last value in the layout, so appending new fields after it keeps the
			// earlier offsets unchanged.
			_balance = _reader.ReadDecimal();
		}

		/// <summary>
		/// Запись
		/// </summary>
		/// <param name="stream">outputFileStream</param>
		public void Write(Stream stream)
		{
			BinaryWriter _writer = new BinaryWriter(stream);
			_writer.Write(_id);
			// A null name is written as "" because BinaryWriter.Write(string) rejects null; it
			// reads back as "" rather than null.
			_writer.Write(_name ?? string.Empty);
			_writer.Write(_year);
			_writer.Write(_qualifierCode ?? string.Empty);
			_writer.Write(_sum);
			_writer.Write(_level);
			_writer.Write(_typeBudget);
			_writer.Write(_typeBudgetText ?? string.Empty);
			// The ?? guards give every string field the same null-to-empty treatment on write.
			_writer.Write(_codeGRBS ?? string.Empty);
			_writer.Write(_customerId);
			_writer.Write(_balance);
		}
		#endregion
	}
}
