/*
 * Bundles eight complaint lookup lists of MyItems and moves them as a single binary block. Write
 * and Read process the lists in the same fixed order through the collection helpers on the shared
 * stream, so adding a list means changing both methods at the same position. The stream
 * constructor fills every list from Read, while the parameterless constructor prepares only some
 * of them.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class ComplainDictionaries : BaseDirectories
    {

        /// <summary>
        /// Справочник статусов
        /// </summary>
        public List<MyItems> Statuses { get; set; }

        /// <summary>
        /// Справочник Стадии рассмотрения
        /// </summary>
        public List<MyItems> ComplainViewStage { get; set; }

        /// <summary>
        /// Справочник Решения ФАС
        /// </summary>
        public List<MyItems> ComplainDescission { get; set; }

        /// <summary>
        /// Справочник правонарушителей
        /// </summary>
        public List<MyItems> ComplainOffenders { get; set; }

        /// <summary>
        /// Справочник Результатов рассмотрения
        /// </summary>
        public List<MyItems> ComplainResult { get; set; }

        /// <summary>
        /// Справочник типов указаний
        /// </summary>
        public List<MyItems> ComplainDocType { get; set; }

        public List<MyItems> CGZUsers { get; set; }

        public List<MyItems> ComplainNoteText { get; set; }

        public ComplainDictionaries()
        {
            // Inside a constructor these properties are still null, so each ?? creates a new list.
            // CGZUsers and ComplainNoteText are not created here and stay null until they are
            // assigned or read.
            Statuses = Statuses ?? new List<MyItems>();
            ComplainViewStage = ComplainViewStage ?? new List<MyItems>();
            ComplainDescission = ComplainDescission ?? new List<MyItems>();
            ComplainOffenders = ComplainOffenders ?? new List<MyItems>();
            ComplainResult = ComplainResult ?? new List<MyItems>();
            ComplainDocType = ComplainDocType ?? new List<MyItems>();
        }

        /// <summary>
        /// Из потока входящих данных
        /// </summary>
        /// <param name="stream">Входной поток данных</param>
        public ComplainDictionaries(Stream stream)
        {
            // No empty lists are created first; all eight lists are assigned by Read from the
            // stream.
            Read(stream);
        }

         public override void Write(Stream stream)
        {
            // An existing writer is kept; otherwise the stream is wrapped. The lists themselves
            // are written by the helpers, using the stream argument.
            _writer = _writer ?? new BinaryWriter(stream);
             // The order here is the wire order: statuses, view stages, decisions, offenders,
             // results, document types, users, note texts.
             this.SetCollectionToStream(Statuses, stream);
             this.SetCollectionToStream(ComplainViewStage, stream);
             this.SetCollectionToStream(ComplainDescission, stream);
             this.SetCollectionToStream(ComplainOffenders, stream);
             this.SetCollectionToStream(ComplainResult, stream);
             this.SetCollectionToStream(ComplainDocType, stream);
             this.SetCollectionToStream(CGZUsers, stream);
             this.SetCollectionToStream(ComplainNoteText, stream);
        }


        public void Read(Stream stream)
        {
            // An existing reader is kept; otherwise the stream is wrapped.
            _reader = _reader ?? new BinaryReader(stream);
            // Each call consumes the next collection from the stream, so this sequence must match
            // the order in Write exactly.
            Statuses = this.GetCollectionFromStream<MyItems>(stream);
            ComplainViewStage = this.GetCollectionFromStream<MyItems>(stream);
            ComplainDescission = this.GetCollectionFromStream<MyItems>(stream);
            ComplainOffenders = this.GetCollectionFromStream<MyItems>(stream);
            ComplainResult = this.GetCollectionFromStream<MyItems>(stream);
            ComplainDocType = this.GetCollectionFromStream<MyItems>(stream);
            CGZUsers = this.GetCollectionFromStream<MyItems>(stream);
            ComplainNoteText = this.GetCollectionFromStream<MyItems>(stream);
        }
    }

}
