/*
 * Moves the quotation-query register over a binary stream. QuotationQueryData writes a count and
 * then each row, then a count and then each document, and reads them back in that order; documents
 * and competition info write their own fields one after another. Every stream constructor must
 * read exactly the fields its Write writes, in the same order, because all the types share one
 * stream with no field markers, and a mismatch shifts every later value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Реестр запросов котировок: строки реестра и их документы (документ связан со строкой по
    /// RegisterId = QuotationQuery.Id).
    /// </summary>
    public class QuotationQueryData : Velvotra.Serialization.ISerializable
    {
        public List<QuotationQuery> QuotationQuery { get; set; } = new List<QuotationQuery>();

        public List<QuotationQueryDocument> Documents { get; set; } = new List<QuotationQueryDocument>();

        public QuotationQueryData()
        {
        }

        public QuotationQueryData(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // A count of zero or less adds nothing. For example, a count of 2 reads two
            // QuotationQuery rows, each constructed straight from the shared stream.
            for (int count = reader.ReadInt32(); count > 0; count--)
                QuotationQuery.Add(new QuotationQuery(stream));
            // The document count follows right after the last row, so every row must be fully
            // consumed before this read.
            for (int count = reader.ReadInt32(); count > 0; count--)
                Documents.Add(new QuotationQueryDocument(stream));
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // Each list is preceded by its Int32 count, which is what the reading constructor
            // expects before each loop.
            writer.Write(QuotationQuery.Count);
            foreach (QuotationQuery query in QuotationQuery)
                query.Write(stream);
            writer.Write(Documents.Count);
            foreach (QuotationQueryDocument document in Documents)
                document.Write(stream);
        }
    }

    /// <summary>
    /// Документ строки реестра запросов котировок: файл на клиенте и имя файла на сервере после
    /// загрузки.
    /// </summary>
    public class QuotationQueryDocument : Velvotra.Serialization.ISerializable
    {
        public int RegisterId { get; set; }

        public string FileName { get; set; }

        public string ServerFileName { get; set; }

        /// <summary>
        /// A new document starts as Added; the stream constructor overwrites this with the state
        /// that was written.
        /// </summary>
        public UnitState State { get; set; } = UnitState.Added;

        public QuotationQueryDocument()
        {
        }

        public QuotationQueryDocument(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            RegisterId = reader.ReadInt32();
            // Both file names use the nullable string reads, which Write mirrors with
            // WriteNullable in the same order.
            FileName = reader.ReadNullableString();
            ServerFileName = reader.ReadNullableString();
            // State travels as its Int32 value and is cast back, so the enum member values must
            // stay the same on both sides.
            State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(RegisterId);
            writer.WriteNullable(FileName);
            writer.WriteNullable(ServerFileName);
            writer.Write((int)State);
        }
    }

    /// <summary>
    /// Закупка, доступная для строки реестра запросов котировок: реквизиты, которыми заполняется
    /// строка по коду закупки.
    /// </summary>
    public class QuotationQueryCompetitionInfo : Velvotra.Serialization.ISerializable
    {
        public string CompCode { get; set; }
        public string CompName { get; set; }
        public string ReestrNumberOS { get; set; }
        public DateTime? BiddingEndDate { get; set; }
        public DateTime? OfferConsideringDate { get; set; }
        public decimal? Sum { get; set; }
        public string UserName { get; set; }
        public string Customers { get; set; }

        public QuotationQueryCompetitionInfo()
        {
        }

        public QuotationQueryCompetitionInfo(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            CompCode = reader.ReadNullableString();
            CompName = reader.ReadNullableString();
            ReestrNumberOS = reader.ReadNullableString();
            // Dates and the sum are read with the nullable helpers, matching the WriteNullable
            // calls in Write field for field.
            BiddingEndDate = reader.ReadNullableDateTime();
            OfferConsideringDate = reader.ReadNullableDateTime();
            Sum = reader.ReadNullableDecimal();
            UserName = reader.ReadNullableString();
            Customers = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.WriteNullable(CompCode);
            writer.WriteNullable(CompName);
            writer.WriteNullable(ReestrNumberOS);
            writer.WriteNullable(BiddingEndDate);
            writer.WriteNullable(OfferConsideringDate);
            writer.WriteNullable(Sum);
            writer.WriteNullable(UserName);
            writer.WriteNullable(Customers);
        }
    }
}
