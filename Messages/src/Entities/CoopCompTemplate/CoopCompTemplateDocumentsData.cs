/*
 * Carries the documents attached to one joint-purchase template, plus the document type lookup.
 * The container writes the template Id, the document count and then each document. Each document
 * writes its base row data followed by its own fields, so the container relies on each document
 * leaving the stream positioned at the next one. Document types are a separate plain record with
 * an Id and a nullable name.
 */
using System.Collections.Generic;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.CoopCompTemplate
{
    /// <summary>
    /// Документы шаблона совместной закупки (окно списка документов шаблона).
    /// </summary>
    public class CoopCompTemplateDocumentsData : Velvotra.Serialization.ISerializable
    {
        public int TemplateId { get; set; }

        public List<CoopCompTemplateDocument> Documents { get; set; } = new List<CoopCompTemplateDocument>();

        public CoopCompTemplateDocumentsData()
        {
        }

        public CoopCompTemplateDocumentsData(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            TemplateId = reader.ReadInt32();
            // The count read from the stream drives the loop down to zero; zero or a negative
            // value adds no documents.
            for (int count = reader.ReadInt32(); count > 0; count--)
                Documents.Add(new CoopCompTemplateDocument(stream));
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(TemplateId);
            // The count is written before the documents because the reading side needs it to know
            // how many to construct.
            writer.Write(Documents.Count);
            foreach (CoopCompTemplateDocument document in Documents)
                document.Write(stream);
        }
    }

    /// <summary>
    /// Документ шаблона: вид документа (CoopCompTemplateDocType) и файл.
    /// </summary>
    public class CoopCompTemplateDocument : BaseDataClass
    {
        public int Id { get; set; }

        public int DocTypeId { get; set; }

        public string FileName { get; set; }

        public CoopCompTemplateDocument()
        {
        }

        public CoopCompTemplateDocument(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            // Base data goes first, then Id, DocTypeId and the nullable FileName, the order Read
            // uses.
            base.Write(stream);
            _writer.Write(Id);
            _writer.Write(DocTypeId);
            _writer.WriteNullable(FileName);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadInt32();
            DocTypeId = _reader.ReadInt32();
            FileName = _reader.ReadNullableString();
        }
    }

    /// <summary>
    /// Вид документа шаблона совместной закупки (справочник).
    /// </summary>
    public class CoopCompTemplateDocType : Velvotra.Serialization.ISerializable
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public CoopCompTemplateDocType()
        {
        }

        public CoopCompTemplateDocType(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // Reads Id, then the nullable Name, matching Write.
            Id = reader.ReadInt32();
            Name = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.WriteNullable(Name);
        }
    }
}
