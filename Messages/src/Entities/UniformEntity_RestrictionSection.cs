/*
 * A prohibition or restriction attached to an order, competition or template, with an optional
 * reason why it cannot be met. Its stream form holds the base class data, then Id, Uniform_Id,
 * Prohibitions_Id, AisCode, ImposibilityBan and ImposibilityBanReason. RequirementsType and
 * Prohibitions stay out of the stream and exist only in memory. GetCopy clones the row as is or as
 * a new unsaved one. Because the setters raise nothing themselves, OnPropertyChanged lets callers
 * notify bound views.
 */
using System.ComponentModel;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Запрет/ограничение (раздел ограничений), установленный для заявки, закупки или шаблона.
    /// </summary>
    public class Uniform_RestrictionSection : BaseDataClass, ISerializableListItem, INotifyPropertyChanged
    {
        public enum TypeEnum
        {
            Edit = 0,
            Competition = 1,
            Template = 2
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }

        /// <summary>Ид заявки, закупки или шаблона</summary>
        public int Uniform_Id { get; set; }

        /// <summary>Ид запрета справочника</summary>
        public int Prohibitions_Id { get; set; }

        public int AisCode { get; set; }

        /// <summary>Вид требования (RequirementType); задаёт окно создания шаблона, в поток не пишется</summary>
        public int RequirementsType { get; set; }

        /// <summary>Признак невозможности соблюдения запрета</summary>
        public bool ImposibilityBan { get; set; }

        /// <summary>Обоснование невозможности соблюдения запрета</summary>
        public string ImposibilityBanReason { get; set; }

        /// <summary>Справочник запретов для выбора (задаёт окно; в поток не пишется)</summary>
        public Prohibition[] Prohibitions { get; set; }

        public Uniform_RestrictionSection()
        {
        }

        public Uniform_RestrictionSection(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Public so that code changing a property can raise the event itself; nothing happens when
        /// no handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public Uniform_RestrictionSection GetCopy(bool asNew)
        {
            // With asNew the copy gets Id -1 and RowState Added; otherwise both are kept. The
            // Prohibitions array reference is shared with the source, so a change to its elements
            // shows in both objects.
            return new Uniform_RestrictionSection
            {
                Id = asNew ? -1 : Id,
                Uniform_Id = Uniform_Id,
                Prohibitions_Id = Prohibitions_Id,
                AisCode = AisCode,
                ImposibilityBan = ImposibilityBan,
                ImposibilityBanReason = ImposibilityBanReason,
                Prohibitions = Prohibitions,
                RowState = asNew ? System.Data.DataRowState.Added : RowState
            };
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            _writer.Write(Uniform_Id);
            _writer.Write(Prohibitions_Id);
            _writer.Write(AisCode);
            _writer.Write(ImposibilityBan);
            _writer.WriteNullable(ImposibilityBanReason);
        }

        /// <summary>
        /// Reads in exactly the order Write wrote. A stream written with any other field order
        /// would shift every later value.
        /// </summary>
        public override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadInt32();
            Uniform_Id = _reader.ReadInt32();
            Prohibitions_Id = _reader.ReadInt32();
            AisCode = _reader.ReadInt32();
            ImposibilityBan = _reader.ReadBoolean();
            ImposibilityBanReason = _reader.ReadNullableString();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new Uniform_RestrictionSection(stream);
        }
    }
}
