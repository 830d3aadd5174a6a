/*
 * A customer's requirement for participants, tied to an order, competition or template by
 * Uniform_Id and optionally to a reference requirement. GetCopy clones it either as the same row
 * or as a new unsaved one. Write and Read move the fields through a binary stream after the base
 * class data, in one fixed order.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Требование к участникам, установленное заказчиком для заявки, закупки или шаблона.
    /// </summary>
    public class Uniform_CustomerRequirement : BaseDataClass, ISerializableListItem
    {
        public enum TypeEnum
        {
            /// <summary>
            /// Edit and Competition share the values 0 and 1 with the aliases ForOrder and
            /// ForCompetition below, so turning such a value back into a name may yield either
            /// alias.
            /// </summary>
            Edit = 0,
            Competition = 1,
            Template = 2,
            // имена Uniform_Head.TypeEnum (окно параметров интеграции сопоставляет режимы по имени)
            ForOrder = Edit,
            ForCompetition = Competition
        }

        public int Id { get; set; }

        /// <summary>Ид заявки, закупки или шаблона</summary>
        public int Uniform_Id { get; set; }

        /// <summary>Ид требования справочника (CandidateReferenceRequirement)</summary>
        public long? Requirement_Id { get; set; }

        public string Foundation { get; set; }

        public string Content { get; set; }

        public Uniform_CustomerRequirement()
        {
        }

        public Uniform_CustomerRequirement(Stream stream)
        {
            Read(stream);
        }

        public Uniform_CustomerRequirement GetCopy(bool asNew)
        {
            // With asNew the copy gets Id -1 and RowState Added; otherwise Id and RowState are
            // kept as they are. The strings are shared references, which is harmless because
            // strings are immutable.
            return new Uniform_CustomerRequirement
            {
                Id = asNew ? -1 : Id,
                Uniform_Id = Uniform_Id,
                Requirement_Id = Requirement_Id,
                Foundation = Foundation,
                Content = Content,
                RowState = asNew ? System.Data.DataRowState.Added : RowState
            };
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            _writer.Write(Uniform_Id);
            _writer.WriteNullable(Requirement_Id);
            _writer.WriteNullable(Foundation);
            _writer.WriteNullable(Content);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadInt32();
            Uniform_Id = _reader.ReadInt32();
            Requirement_Id = _reader.ReadNullableInt64();
            Foundation = _reader.ReadNullableString();
            Content = _reader.ReadNullableString();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new Uniform_CustomerRequirement(stream);
        }
    }
}
