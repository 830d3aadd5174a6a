/*
 * Reads and writes one procedure-type row of a directory: State as an Int32, the type code, the
 * text with a presence flag, then the two booleans. Read mirrors Write.
 */
namespace Velvotra.Messages
{
    using System.IO;
    using Velvotra.Common;

    /// <summary>
    /// Вид закупки (строка справочника, как Competition_StatusTable).
    /// В потоке: состояние, код вида, наименование с флагом наличия, EnableCompetition, Visible.
    /// </summary>
    public class Competition_TypeTable : ISerializableListItem
    {
        public Competition_TypeTable() { }

        /// <summary>
        /// Reading is left to Read, so this constructor and OutRead share one field order.
        /// </summary>
        public Competition_TypeTable(Stream stream) : this()
        {
            Read(stream);
        }

        public Velvotra.UnitState State { get; set; }

        public int Competition_Type { get; set; }

        public string Competition_Type_Text { get; set; }

        public bool EnableCompetition { get; set; }

        public bool Visible { get; set; }
        public bool UseGroup { get; set; }  // тип процедуры требует группу (окно заявки); не сериализуется
        public bool IsElectronic { get; set; }  // электронная процедура (вид торгов); не сериализуется

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write((int)this.State);
            writer.Write(this.Competition_Type);
            writer.WriteNullable(this.Competition_Type_Text);
            writer.Write(this.EnableCompetition);
            writer.Write(this.Visible);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            // Any Int32 is cast to UnitState as is, without a range check.
            this.State = (Velvotra.UnitState)reader.ReadInt32();
            this.Competition_Type = reader.ReadInt32();
            this.Competition_Type_Text = reader.ReadNullableString();
            this.EnableCompetition = reader.ReadBoolean();
            this.Visible = reader.ReadBoolean();
        }

        /// <summary>
        /// Builds a new instance from the stream and leaves this one unchanged. Code that holds any
        /// instance can get further rows this way through ISerializableListItem.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new Competition_TypeTable(stream);
        }
    }
}
