/*
 * Represents one attribute value of a uniform entity, linked to a document attribute, an optional
 * customer and a template position. It moves that value through data-contract serialization,
 * through a binary stream after the base class data, and into SQL command parameters. Both Write
 * overloads and both Read overloads run the base part and then one shared private method, so the
 * stream path and the reader/writer path produce the same field layout. GetDocument_Attrib and
 * GetCustomer resolve the linked attribute and customer from lists the caller supplies, and
 * GetCopy produces editing copies or new-row copies.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    using Common = Velvotra.Common;
    [DataContract]
    public class Uniform_Head : BaseDataClass, ISerializableListItem
    {
        /// <summary>
        /// New instances start in the unchanged state, not Added. GetCopy(true) is one way to get
        /// an Added row.
        /// </summary>
        public Uniform_Head()
        {
            base.SetUnchangedState();
        }

        public Uniform_Head(Stream stream)
        {
            Read(stream);
        }

        [DataMember]
        public int Id
        { get; set; }

        public bool NotInTemplate { get; set; }  // атрибут не входит в шаблон заявки (окно заявки удаляет такие у новой заявки); не сериализуется
        [DataMember]
        public Int32 UniformEntity_Id
        { get; set; }

        [DataMember]
        public Int32 DocumentAttrib_Id
        {
            get; set;
        }

        [DataMember]
        public bool Attrib_BoolValue
        {
            get; set;
        }

        [DataMember]
        public String Attrib_TextValue
        {
            get; set;
        }

        [DataMember]
        public int? Cust_Id
        { get; set; }

        /// <summary>
        /// Сведения атрибута документа (DocumentAttrib_Id): имя поля, наименование, тип; позиция шаблона.
        /// </summary>
        [DataMember]
        public string Document_Attrib_FieldName
        { get; set; }

        [DataMember]
        public string Document_Attrib_Name
        { get; set; }

        [DataMember]
        public int? Document_Attrib_Type
        { get; set; }

        [DataMember]
        public int? Template_Pos_Id
        { get; set; }

        /// <summary>
        /// Атрибут документа только для чтения (Attributes.ReadOnly).
        /// </summary>
        [DataMember]
        public bool ReadOnly
        { get; set; }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            // The fields follow the base data on the inherited _writer.
            this.WriteUniform(_writer);
        }

        public override void Write(BinaryWriter _writer)
        {
            // Here the parameter shadows the inherited _writer field, so everything goes through
            // the writer passed in.
            base.Write(_writer);
            this.WriteUniform(_writer);
        }

        private void WriteUniform(BinaryWriter _writer)
        {
            // The field order here must match ReadUniform exactly. The nullable fields use the
            // IOUtils helpers on both sides, so a change to one side needs the same change on the
            // other.
            _writer.Write(this.Id);
            _writer.Write(this.UniformEntity_Id);
            _writer.Write(this.DocumentAttrib_Id);
            _writer.Write(this.Attrib_BoolValue);
            Common.IOUtils.WriteNullable(_writer, Attrib_TextValue);
            Common.IOUtils.WriteNullable(_writer, Cust_Id);
            Common.IOUtils.WriteNullable(_writer, Document_Attrib_FieldName);
            Common.IOUtils.WriteNullable(_writer, Document_Attrib_Name);
            Common.IOUtils.WriteNullable(_writer, Document_Attrib_Type);
            Common.IOUtils.WriteNullable(_writer, Template_Pos_Id);
            _writer.Write(this.ReadOnly);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            ReadUniform(_reader);
        }

        public override void Read(BinaryReader _reader)
        {
            base.Read(_reader);
            ReadUniform(_reader);
        }

        private void ReadUniform(BinaryReader _reader)
        {
            this.Id = _reader.ReadInt32();
            this.UniformEntity_Id = _reader.ReadInt32();
            this.DocumentAttrib_Id = _reader.ReadInt32();
            this.Attrib_BoolValue = _reader.ReadBoolean();
            this.Attrib_TextValue = Common.IOUtils.ReadNullableString(_reader);
            this.Cust_Id = Common.IOUtils.ReadNullableInt32(_reader);
            this.Document_Attrib_FieldName = Common.IOUtils.ReadNullableString(_reader);
            this.Document_Attrib_Name = Common.IOUtils.ReadNullableString(_reader);
            this.Document_Attrib_Type = Common.IOUtils.ReadNullableInt32(_reader);
            this.Template_Pos_Id = Common.IOUtils.ReadNullableInt32(_reader);
            this.ReadOnly = _reader.ReadBoolean();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new Uniform_Head(stream);
        }

        /// <summary>
        /// Копия значения; с asNew — как новая строка (Id = -1, Added).
        /// </summary>
        public Uniform_Head GetCopy(bool asNew)
        {
            // MemberwiseClone makes a shallow copy. Without asNew the copy keeps the original Id
            // and RowState.
            Uniform_Head copy = (Uniform_Head)MemberwiseClone();
            if (asNew)
            {
                copy.Id = -1;
                copy.RowState = System.Data.DataRowState.Added;
            }
            return copy;
        }

        public void FillSqlCommandParametrs(SqlCommand command, TypeEnum typeEnum)
        {
            // Rows that are not Added are keyed by @Id only. Added rows get @UniformEntity_Id and
            // @DocumentAttrib_Id instead, so the link keys are sent only for an Added row.
            if (!IsAddedState())
                command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Id;
            if (IsAddedState())
            {
                command.Parameters.Add("@UniformEntity_Id", System.Data.SqlDbType.Int).Value = UniformEntity_Id;
                command.Parameters.Add("@DocumentAttrib_Id", System.Data.SqlDbType.Int).Value = DocumentAttrib_Id;
            }
            // These three parameters are added in every row state. Null text and a missing Cust_Id
            // become DBNull.Value.
            command.Parameters.Add("@Attrib_BoolValue", System.Data.SqlDbType.Bit).Value = Attrib_BoolValue;
            command.Parameters.Add("@Attrib_TextValue", System.Data.SqlDbType.NVarChar).Value = Attrib_TextValue ?? (object)DBNull.Value;
            command.Parameters.Add("@Cust_Id", System.Data.SqlDbType.Int).Value = Cust_Id ?? (object)DBNull.Value;
        }

        public Attributes GetDocument_Attrib(List<Attributes> document_Attribs)
        {
            // A null or empty list returns null. Otherwise the first attribute whose AttributeId
            // equals DocumentAttrib_Id is returned, or null if none matches.
            if ((document_Attribs == null) || (document_Attribs.Count() == 0))
                return null;

            return document_Attribs.FirstOrDefault(x => x.AttributeId == DocumentAttrib_Id);
        }

        public Customer_TemplatedVersion GetCustomer(List<Customer_TemplatedVersion> customers)
        {
            // Without a Cust_Id there is nothing to match, so null is returned before searching.
            // When ids are duplicated, the first customer wins.
            if ((customers == null) || (customers.Count == 0) || (!Cust_Id.HasValue))
                return null;

            return customers.FirstOrDefault(x => x.Id == Cust_Id);
        }

        /// <summary>
        /// Order and Competition are aliases with the values 0 and 1, so parsing either name gives
        /// the same value as ForOrder or ForCompetition.
        /// </summary>
        public enum TypeEnum
        {
            ForOrder = 0,
            ForCompetition = 1,
            ForCoopCompTemplate = 2,
            Order = ForOrder,
            Competition = ForCompetition
        }
    }
}
