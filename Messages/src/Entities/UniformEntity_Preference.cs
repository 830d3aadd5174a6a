/*
 * Represents a preference linked to a uniform entity, with a checked flag, preference and
 * preference type ids and a comment, for data-contract, binary and SQL use. As in Uniform_Head,
 * both Write overloads and both Read overloads add one shared private layout after the base data.
 * GetCopy yields a copy that can optionally be marked Added, and FillSqlCommandParametrs fills
 * three command parameters.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    using Common = Velvotra.Common;
    [DataContract]
    public class Uniform_Preference : BaseDataClass, ISerializableListItem
    {
        /// <summary>
        /// ForOrder and ForCompetition reuse the values 0 and 1, so they equal Edit and
        /// Competition.
        /// </summary>
        public enum TypeEnum
        {
            Edit = 0,
            Competition = 1,
            Template = 2,
            // имена Uniform_Head.TypeEnum (окно параметров интеграции сопоставляет режимы по имени)
            ForOrder = Edit,
            ForCompetition = Competition
        }

        public Uniform_Preference()
        {
            // New instances start in the unchanged state, not Added.
            base.SetUnchangedState();
        }
        public Uniform_Preference(Stream stream)
        {
            Read(stream);
        }

        [DataMember]
        public bool IsChecked
        {
            get; set;
        }
        [DataMember]
        public Int32 UniformEntity_Id { get; set; }

        [DataMember]
        public Int32 Preference_Id { get; set; }

        [DataMember]
        public Int32 Preference_Type_Id { get; set; }

        [DataMember]
        public String Comment { get; set; }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            this.WriteUniform(_writer);
        }

        public override void Write(BinaryWriter _writer)
        {
            base.Write(_writer);
            this.WriteUniform(_writer);
        }

        private void WriteUniform(BinaryWriter _writer)
        {
            // The order IsChecked, UniformEntity_Id, Preference_Id, Preference_Type_Id, Comment
            // must match ReadUniform. Comment uses the IOUtils nullable helpers on both sides.
            _writer.Write(this.IsChecked);
            _writer.Write(this.UniformEntity_Id);
            _writer.Write(this.Preference_Id);
            _writer.Write(this.Preference_Type_Id);
            Common.IOUtils.WriteNullable(_writer, this.Comment);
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
            this.IsChecked = _reader.ReadBoolean();
            this.UniformEntity_Id = _reader.ReadInt32();
            this.Preference_Id = _reader.ReadInt32();
            this.Preference_Type_Id = _reader.ReadInt32();
            this.Comment = Common.IOUtils.ReadNullableString(_reader);
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new Uniform_Preference(stream);
        }

        /// <summary>
        /// Копия связи; с asNew — как новая строка (Added).
        /// </summary>
        public Uniform_Preference GetCopy(bool asNew)
        {
            // MemberwiseClone makes a shallow copy. The ids are kept even with asNew, and only
            // RowState changes.
            Uniform_Preference copy = (Uniform_Preference)MemberwiseClone();
            if (asNew)
                copy.RowState = System.Data.DataRowState.Added;
            return copy;
        }

        public void FillSqlCommandParametrs(SqlCommand command)
        {
            // Only the entity id, preference id and comment are sent; IsChecked and
            // Preference_Type_Id are not. A null Comment becomes DBNull.Value.
            command.Parameters.Add("@UniformEntity_Id", System.Data.SqlDbType.Int).Value = UniformEntity_Id;
            command.Parameters.Add("@Preference_Id", System.Data.SqlDbType.Int).Value = Preference_Id;
            command.Parameters.Add("@Comment", System.Data.SqlDbType.NVarChar).Value = Comment ?? (object)DBNull.Value;
        }
    }
}
