using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Document attached to a 223 purchase plan. State is changed only through the methods below or
    /// by deserialization.
    /// </summary>
    [DataContract]
    public class Plan223Document : ISerializable
    {
        /// <summary>
        /// Уникальный идентификатор
        /// </summary>
        [DataMember(Name = "DocumentId")]
        public int DocumentId { get; set; }

        /// <summary>
        /// Идентификатор плана в 223 закупках
        /// </summary>
        [DataMember(Name = "PurchasePlan223_Id")]
        public int PurchasePlan223_Id { get; set; }

        /// <summary>
        /// Наименование документа
        /// </summary>
        [DataMember(Name = "DocName")]
        public string DocName { get; set; }

        /// <summary>
        /// Имя файла
        /// </summary>
        [DataMember(Name = "FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Полный путь к документу на сервере
        /// </summary>
        [DataMember(Name = "ServerFileName")]
        public string ServerFileName { get; set; }

        /// <summary>
        /// Временный путь для файла, который загружается на сервер
        /// </summary>
        [DataMember(Name = "TempFilePath")]
        public string TempFilePath { get; set; }

        /// <summary>
        /// Временный GUID файла, который загружается на сервер
        /// </summary>
        [DataMember(Name = "TempFileGuid")]
        public Guid? TempFileGuid { get; set; }

        /// <summary>
        /// Состояние документа (добавлен, удален, без изменений)
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        #region Методы

        /// <summary>
        /// Удаляет документ у плана в 223 закупках
        /// </summary>
        public void Delete()
        {
            State = UnitState.Deleted;
        }

        /// <summary>
        /// Устанавливает состояние Unchanged
        /// </summary>
        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        /// <summary>
        /// Устанавливает состояние Changed
        /// </summary>
        public void SetChanged()
        {
            State = UnitState.Changed;
        }
        #endregion

        public Plan223Document()
        {
        }

        public Plan223Document(int id, string docName, string fileName)
        {
            PurchasePlan223_Id = id;
            DocName = docName;
            FileName = fileName;
            // Until upload, the temporary path is the same as the local file name.
            TempFilePath = fileName;
            State = UnitState.Added;
        }

        public Plan223Document(Stream stream)
        {
            var reader = new BinaryReader(stream);

            DocumentId = reader.ReadInt32();
            PurchasePlan223_Id = reader.ReadInt32();
            DocName = reader.ReadString();
            FileName = reader.ReadString();
            ServerFileName = reader.ReadString();

            // считываем имя временного файла
            if (reader.ReadBoolean())
            {
                TempFilePath = reader.ReadString();
            }

            // считываем временный GUID файла
            if (reader.ReadBoolean())
            {
                TempFileGuid = new Guid(reader.ReadString());
            }
            State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            
            writer.Write(DocumentId);
            writer.Write(PurchasePlan223_Id);
            writer.Write(DocName ?? string.Empty);
            writer.Write(FileName ?? string.Empty);
            writer.Write(ServerFileName ?? string.Empty);
            // A blank or whitespace path is written as absent, so after reading it comes back as
            // null, not as an empty string.
            writer.Write(!string.IsNullOrWhiteSpace(TempFilePath));
            if (!string.IsNullOrWhiteSpace(TempFilePath))
                writer.Write(TempFilePath);
            writer.Write(TempFileGuid.HasValue);
            if (TempFileGuid.HasValue)
                writer.Write(TempFileGuid.Value.ToString());
            // State is written last, and the stream constructor reads it last to match.
            writer.Write((int)State);
        }
    }
}
