/*
 * Holds one price-substantiation source for an order position, either a file or a link, and moves
 * it through a binary stream or a DataContract serializer. The Stream constructor and Write handle
 * the same fifteen fields in the same order, so the reader only stays aligned if both lists change
 * together. MakeFile and MakeLink build new sources through the parameterless constructor. The
 * copy constructor gives an editable duplicate. State tells the server whether the source is new,
 * changed or marked for removal.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Источник обоснования цены позиции: файл или ссылка, с данными обоснования.
    /// В потоке: состояние, псевдоним, признак файла, имена файла, ссылка, данные обоснования, источник.
    /// </summary>
    [DataContract]
    public class SubstantiationSourceMessage : ISerializable
    {
        [DataMember]
        public UnitState State { get; set; }

        [DataMember]
        public string Alias { get; set; }

        [DataMember]
        public bool IsFile { get; set; }

        [DataMember]
        public string UserFileName { get; set; }

        [DataMember]
        public string ServerFileName { get; set; }

        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public string Inn { get; set; }

        [DataMember]
        public string CandidateName { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public decimal Sum { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public string SourceAddress { get; set; }

        [DataMember]
        public string SourceUserDescription { get; set; }

        [DataMember]
        public string TypeName { get; set; }

        [DataMember]
        public int SourceTypeId { get; set; }

        public SubstantiationSourceMessage()
        {
            // A freshly built source counts as not yet saved. MakeFile and MakeLink go through
            // this constructor too, so their results also start as Added with today's date.
            State = UnitState.Added;
            Date = DateTime.Today;
        }

        /// <summary>
        /// Копия для редактирования (при отмене исходный объект не меняется)
        /// </summary>
        public SubstantiationSourceMessage(SubstantiationSourceMessage source)
        {
            // Every property is copied one by one, so a property added to the class must be added
            // here as well or the copy silently loses it. A null source throws
            // NullReferenceException.
            State = source.State;
            Alias = source.Alias;
            IsFile = source.IsFile;
            UserFileName = source.UserFileName;
            ServerFileName = source.ServerFileName;
            Url = source.Url;
            Inn = source.Inn;
            CandidateName = source.CandidateName;
            ProductName = source.ProductName;
            Sum = source.Sum;
            Date = source.Date;
            SourceAddress = source.SourceAddress;
            SourceUserDescription = source.SourceUserDescription;
            TypeName = source.TypeName;
            SourceTypeId = source.SourceTypeId;
        }

        public SubstantiationSourceMessage(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // The enum is read back by a plain cast, so any Int32 in the stream is accepted,
            // including values that match no named member.
            State = (UnitState)reader.ReadInt32();
            Alias = reader.ReadNullableString();
            IsFile = reader.ReadBoolean();
            UserFileName = reader.ReadNullableString();
            ServerFileName = reader.ReadNullableString();
            Url = reader.ReadNullableString();
            Inn = reader.ReadNullableString();
            CandidateName = reader.ReadNullableString();
            ProductName = reader.ReadNullableString();
            Sum = reader.ReadDecimal();
            Date = reader.ReadDateTime();
            SourceAddress = reader.ReadNullableString();
            SourceUserDescription = reader.ReadNullableString();
            TypeName = reader.ReadNullableString();
            SourceTypeId = reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // The field order here is the wire format. It must match the Stream constructor field
            // for field, because the reader takes fields back purely by position.
            writer.Write((int)State);
            writer.WriteNullable(Alias);
            writer.Write(IsFile);
            writer.WriteNullable(UserFileName);
            writer.WriteNullable(ServerFileName);
            writer.WriteNullable(Url);
            writer.WriteNullable(Inn);
            writer.WriteNullable(CandidateName);
            writer.WriteNullable(ProductName);
            writer.Write(Sum);
            writer.Write(Date);
            writer.WriteNullable(SourceAddress);
            writer.WriteNullable(SourceUserDescription);
            writer.WriteNullable(TypeName);
            writer.Write(SourceTypeId);
        }

        /// <summary>
        /// Источник-файл
        /// </summary>
        public static SubstantiationSourceMessage MakeFile(string alias, string userFileName, string serverFileName)
        {
            return new SubstantiationSourceMessage { Alias = alias, IsFile = true, UserFileName = userFileName, ServerFileName = serverFileName };
        }

        /// <summary>
        /// Источник-ссылка
        /// </summary>
        public static SubstantiationSourceMessage MakeLink(string alias, string url)
        {
            // IsFile keeps its default of false, which is what marks this source as a link rather
            // than a file.
            return new SubstantiationSourceMessage { Alias = alias, Url = url };
        }

        /// <summary>
        /// Пометить на удаление (новый, ещё не сохранённый источник удаляют из списка, а не помечают)
        /// </summary>
        public void Delete()
        {
            // Only the flag changes and all other fields stay in place. An Added source is marked
            // too, so removing unsaved entries from a list is left to the caller.
            State = UnitState.Deleted;
        }
    }
}
