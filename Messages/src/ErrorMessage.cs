/*
 * Carries a single message to the user: its kind, text, an optional comment, the name of the
 * object and field it concerns, a code and a read flag. Instances come from one of several
 * constructors, from a database row whose first column holds the kind as text, or from a binary
 * stream. Write and Read share a fixed layout with no presence flags, so every value is written
 * each time. ParseType turns a textual kind into a MessageType, falling back to Unknown, and
 * OutRead builds a separate new instance straight from a stream.
 */
using System.Text;

namespace Velvotra.Messages
{
    using System;
    using System.IO;
    using System.Data.Common;

    /// <summary>
    /// Сообщение об ошибке
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class ErrorMessage : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// ObjectName and Code are left null here; Write substitutes empty strings for them.
        /// </summary>
        public ErrorMessage(string text, Velvotra.Common.MessageType type)
        {
            Text = text;
            Type = type;
            Comment = "";
            FieldName = string.Empty;
        }

        /// <summary>
        /// Сообщение без указания вида считается ошибкой (UC_OrderDocuments: подпись не выполнена).
        /// </summary>
        public ErrorMessage(string text) : this(text, Velvotra.Common.MessageType.Error)
        {
        }

        /// <summary>
        /// The kind arrives as text and is mapped by ParseType, so an unrecognized value such as
        /// "fatal" yields Unknown.
        /// </summary>
        public ErrorMessage(string text, string type)
        {
            Text = text;
            Type = ParseType(type);
            Comment = "";
            FieldName = string.Empty;
        }

        public ErrorMessage(string text, string comment, Velvotra.Common.MessageType type)
        {
            Text = text;
            Type = type;
            Comment = comment;
            FieldName = string.Empty;
        }

        public ErrorMessage(string text, string comment, string name, Velvotra.Common.MessageType type)
        {
            Text = text;
            Type = type;
            Comment = comment;
            ObjectName = name;
            Code = string.Empty;
            FieldName = string.Empty;
        }

        /// <summary>
        /// Kind is Unknown and the strings set here are empty, while ObjectName and Code stay null.
        /// </summary>
        public ErrorMessage()
        {
            Text = string.Empty;
            Type = Velvotra.Common.MessageType.Unknown;
            Comment = string.Empty;
            FieldName = string.Empty;
        }

        public ErrorMessage(string text, Velvotra.Common.MessageType type, string code)
        {
            Text = text;
            Type = type;
            Comment = "";
            FieldName = string.Empty;
            // A null code is stored as empty, so Code is not null after this constructor.
            Code = code ?? string.Empty;
        }
        /// <summary>
        /// Воссоздает экземпляр класса ErrorMessage из переданного потока,
        /// считав им параметры экземпляра.
        /// </summary>
        /// <param name="stream"></param>
        public ErrorMessage(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Column 0 must hold the kind as a non-null string and column 1 the text, which is
        /// replaced by a fixed fallback when null. Columns 2 to 5 are read only if the row has that
        /// many fields, so a two-column row yields an empty comment, object name, code and field
        /// name.
        /// </summary>
        public ErrorMessage(DbDataReader reader)
        {
            Type = ParseType(reader.GetString(0));
            Text = !reader.IsDBNull(1) ? reader.GetString(1) : "Ошибка формирования текста сообщения";
            Comment = (reader.FieldCount > 2 ? reader.GetString(2) : string.Empty);
            ObjectName = (reader.FieldCount > 3 ? reader.GetString(3) : string.Empty);
            Code = (reader.FieldCount > 4 ? reader.GetString(4) : string.Empty);
            FieldName = (reader.FieldCount > 5 ? reader.GetString(5) : string.Empty);
        }

        /// <summary>
        /// получает тип MessageType из строкового представления
        /// </summary>
        /// <param name="type">строкое предствление типа</param>
        /// <returns>тип сообщения MessageType для передачи в конструктор</returns>
        public static Velvotra.Common.MessageType ParseType(string type)
        {
            // Matching ignores case through ToLower, so "Warning" and "WARNING" both give Warning;
            // "info" and "information" both give Information, and a null string throws before the
            // switch is reached.
            switch (type.ToLower())
            {
                case "error":
                    return Velvotra.Common.MessageType.Error;
                case "warning":
                    return Velvotra.Common.MessageType.Warning;
                case "info":
                    return Velvotra.Common.MessageType.Information;
                case "information":
                    return Velvotra.Common.MessageType.Information;
                case "accept":
                    return Velvotra.Common.MessageType.Accept;
                default:
                    return Velvotra.Common.MessageType.Unknown;
            }
        }

        /// <summary>
        /// Тип сообщения. MessageType содержит константные значения типов сообщений.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Type")]
        public Velvotra.Common.MessageType Type { get; private set; }

        /// <summary>
        /// Текст сообщения.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Text")]
        public string Text { get; private set; }

        /// <summary>
        /// Дополнительные пояснения.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Имя объекта.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "ObjectName")]
        public string ObjectName { get; set; }

        public string Code { get; set; }

        public string FieldName { get; set; }

        /// <summary>
        /// Возвращает или задает признак прочитанности ошибки
        /// </summary>
        public bool IsReaded { get; set; }

        /// <summary>
        /// Записывает экземпляр класса в заданный поток stream.
        /// </summary>
        /// <param name="stream">Поток, в который надо поместить экземпляр класса.</param>
        public void Write(Stream stream)
        {
            // Fields are written as an int kind followed by six values in a fixed order with no
            // presence markers; Read must consume them in exactly this order.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((int)Type);
            writer.Write(Text);
            writer.Write(Comment);
            // The three optional strings are replaced by empty strings when null, so after a round
            // trip they come back empty rather than null.
            writer.Write(ObjectName ?? string.Empty);
            writer.Write(Code ?? string.Empty);
            writer.Write(FieldName ?? string.Empty);
            writer.Write(IsReaded);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // The int is cast back to MessageType without a range check, so any value written by
            // Write is accepted.
            Type = (Velvotra.Common.MessageType)reader.ReadInt32();
            Text = reader.ReadString();
            Comment = reader.ReadString();
            ObjectName = reader.ReadString();
            Code = reader.ReadString();
            FieldName = reader.ReadString();
            IsReaded = reader.ReadBoolean();
        }

        /// <summary>
        /// Returns a fresh instance read from the stream; the current instance is left unchanged.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new ErrorMessage(stream);
        }

        /// <summary>
        /// Сравнивает два экземпляра класса ErrorMessage.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            ErrorMessage em = obj as ErrorMessage;
            if (em == null) return false;
            // Equality covers kind, text, comment, object name and code; FieldName and IsReaded do
            // not take part.
            return object.Equals(this.Type, em.Type) &&
                object.Equals(this.Text, em.Text) &&
                object.Equals(this.Comment, em.Comment) &&
                object.Equals(this.ObjectName, em.ObjectName) &&
                object.Equals(this.Code, em.Code);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
