/*
 * Three binary-serializable types carry the data used to sign a competition document package: the
 * competition itself, its attached documents and its participating customers. CompetitionForSign
 * owns the two lists and writes them inline after its own fields, each list preceded by its item
 * count. Each type has a Stream overload that wraps the stream and delegates to a BinaryWriter or
 * BinaryReader overload, so nested items share the parent's writer or reader. Reading must mirror
 * the write order field by field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{

    /// <summary>
    /// Данные для подписания КЭШЗ
    /// </summary>
    public class CompetitionDocumentForSign : ISerializable
    {
        /// <summary>
        ///  Идентификатор объекта документы по конкурсам
        /// </summary>
        [DataMember(Name = "WordDocId")]
        public int WordDocId { get; set; }

        /// <summary>
        /// Идентификатор объекта Конкурс, проводимый организатором торгов
        /// </summary>
        [DataMember(Name = "CompId")]
        public int CompId { get; set; }

        /// <summary>
        /// Наименование документа
        /// </summary>
        [DataMember(Name = "DocName")]
        public string DocName { get; set; }

        /// <summary>
        /// Название файла
        /// </summary>
        [DataMember(Name = "FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Статус вложения
        /// </summary>
        [DataMember(Name = "Status")]
        public string Status { get; set; }

        #region Конструкторы

        public CompetitionDocumentForSign(Stream stream)
        {
            Read(stream);
        }

        public CompetitionDocumentForSign()
        {
        }

        #endregion

        #region Сериализация

        /// <summary>
        /// Wraps the stream and hands off to the BinaryWriter overload, which is also the overload
        /// CompetitionForSign calls for each document.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer = new BinaryWriter(stream);
            Write(writer);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            reader = new BinaryReader(stream);
            Read(reader);
        }

        /// <summary>
        /// The layout is two Int32 values followed by three length-prefixed strings; DocName,
        /// FileName and Status must be non-null, because BinaryWriter rejects null strings.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            writer.Write(WordDocId);
            writer.Write(CompId);
            writer.Write(DocName);
            writer.Write(FileName);
            writer.Write(Status);
        }

        /// <summary>
        /// Fields are read in the same order Write(BinaryWriter) emits them, and each read advances
        /// the shared reader for whatever comes next.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            WordDocId = reader.ReadInt32();
            CompId = reader.ReadInt32();
            DocName = reader.ReadString();
            FileName = reader.ReadString();
            Status = reader.ReadString();
        }

        #endregion
    }

    /// <summary>
    /// Данные для подписания КЭШЗ
    /// </summary>
    public class CompetitionCustomerForSign : ISerializable
    {
        /// <summary>
        ///  Код контрагента
        /// </summary>
        public int CustId { get; set; }

        /// <summary>
        /// ИНН
        /// </summary>
        [DataMember(Name = "Inn")]
        public string Inn { get; set; }

        /// <summary>
        /// КПП
        /// </summary>
        [DataMember(Name = "Kpp")]
        public string Kpp { get; set; }

        /// <summary>
        /// Наименование контрагента
        /// </summary>
        [DataMember(Name = "CustomerName")]
        public string CustomerName { get; set; }

        /// <summary>
        /// ValueState is neither written nor read, so an instance created by its constructor and
        /// then read from a stream has Unchanged.
        /// </summary>
        public DataRowState ValueState { get; set; } = DataRowState.Unchanged;

        #region Сериализация

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer = new BinaryWriter(stream);
            Write(writer);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            reader = new BinaryReader(stream);
            Read(reader);
        }

        /// <summary>
        /// Layout: CustId as Int32, then Inn, Kpp and CustomerName as length-prefixed strings,
        /// which must not be null.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            writer.Write(CustId);
            writer.Write(Inn);
            writer.Write(Kpp);
            writer.Write(CustomerName);
        }

        public void Read(BinaryReader reader)
        {
            CustId = reader.ReadInt32();
            Inn = reader.ReadString();
            Kpp = reader.ReadString();
            CustomerName = reader.ReadString();
        }

        #endregion
    }

    /// <summary>
    /// Данные конкурса для подписания КЭШЗ
    /// </summary>
    public class CompetitionForSign : ISerializable
    {
        /// <summary>
        /// Идентификатор конкурса
        /// </summary>
        [DataMember(Name = "CompId")]
        public int CompId { get; set; }

        /// <summary>
        /// Наименование конкурса
        /// </summary>
        [DataMember(Name = "CompName")]
        public string CompName { get; set; }

        /// <summary>
        /// Сумма договора (нужно актуализировать при получении данных с сервера)
        /// </summary>
        [DataMember(Name = "CompetitionSum")]
        public decimal? CompetitionSum { get; set; }

        /// <summary>
        /// Id Доверенного лица организатора торгов
        /// </summary>
        [DataMember(Name = "AuthorizedAgencyId")]
        public int? AuthorizedAgencyId { get; set; }

        /// <summary>
        /// Завернутая строкой информация о доверенном лице
        /// </summary>
        [DataMember(Name = "AuthorizedAgencyName")]
        public string AuthorizedAgencyName { get; set; }

        /// <summary>
        /// Вложения
        /// </summary>
        [DataMember(Name = "Documents")]
        public List<CompetitionDocumentForSign> Documents { get; set; }

        /// <summary>
        /// Участники
        /// </summary>
        [DataMember(Name = "Customers")]
        public List<CompetitionCustomerForSign> Customers { get; set; }

        /// <summary>
        /// As with the customer type, ValueState is not included in the binary layout.
        /// </summary>
        public DataRowState ValueState { get; set; } = DataRowState.Unchanged;

        /// <summary>
        /// This constructor skips the list creation done by the parameterless constructor; Read
        /// builds both lists itself.
        /// </summary>
        public CompetitionForSign(Stream stream)
        {
            Read(stream);
        }

        public CompetitionForSign()
        {
            Documents = new List<CompetitionDocumentForSign>();
            Customers = new List<CompetitionCustomerForSign>();
        }

        #region Сериализация

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer = new BinaryWriter(stream);
            Write(writer);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            reader = new BinaryReader(stream);
            Read(reader);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(CompId);
            writer.Write(CompName);
            // Each nullable value is written as a presence flag, followed by the value only when
            // it is set; a decimal takes 16 bytes.
            writer.Write(CompetitionSum.HasValue);
            if (CompetitionSum.HasValue)
            {
                writer.Write(CompetitionSum.Value);
            }

            writer.Write(AuthorizedAgencyId.HasValue);
            if (AuthorizedAgencyId.HasValue)
            {
                writer.Write(AuthorizedAgencyId.Value);
            }
            // AuthorizedAgencyName, CompName and both lists must be non-null here.
            writer.Write(AuthorizedAgencyName);
            // Each list is written as a count followed by its items. For example, 2 documents and
            // no customers produce Int32 2, two document records, then Int32 0.
            writer.Write(Documents.Count);
            foreach (var item in Documents)
                item.Write(writer);
            writer.Write(Customers.Count);
            foreach (var item in Customers)
                item.Write(writer);
        }

        /// <summary>
        /// When a presence flag is false, CompetitionSum or AuthorizedAgencyId keeps whatever value
        /// it already had. On a new object that value is null.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            CompId = reader.ReadInt32();
            CompName = reader.ReadString();
            if (reader.ReadBoolean())
            {
                CompetitionSum = reader.ReadDecimal();
            }
            if (reader.ReadBoolean())
            {
                AuthorizedAgencyId = reader.ReadInt32();
            }
            AuthorizedAgencyName = reader.ReadString();
            // Both lists are replaced rather than appended to, so reading into an existing
            // instance does not duplicate items.
            Documents = new List<CompetitionDocumentForSign>();
            var docsCount = reader.ReadInt32();
            for (var i = 0; i < docsCount; i++)
            {
                var doc = new CompetitionDocumentForSign();
                // Each document reads from the same reader, so it consumes exactly the bytes that
                // its Write(BinaryWriter) produced, in list order.
                doc.Read(reader);
                Documents.Add(doc);
            }
            Customers = new List<CompetitionCustomerForSign>();
            var customerCount = reader.ReadInt32();
            for (var i = 0; i < customerCount; i++)
            {
                var cust = new CompetitionCustomerForSign();
                cust.Read(reader);
                Customers.Add(cust);
            }
        }

        #endregion
    }
}
