/*
 * Holds one entity source record (id, type, name, register number) and writes it to or reads it
 * from a binary stream, with row-state tracking from BaseDataClass. The Stream overloads wrap the
 * stream in a BinaryWriter or BinaryReader kept in the base fields, then delegate to the
 * BinaryWriter and BinaryReader overloads. Those overloads fix the field order: row state, id,
 * type, name, number. Read must consume exactly what Write produced.
 */
using System.Data;
using System.IO;
using static Velvotra.Common.Constants;
using Velvotra.Messages.Votings;

namespace Velvotra.Messages.Entities {
  /// <summary>
  /// Источник данных сущности
  /// </summary>
  public class EntitySource: BaseDataClass {

    /// <summary>
    /// Идентификатор источника сущьности 
    /// </summary>
    public int SourceId { get; set; }

    /// <summary>
    /// Тип источника
    /// </summary>
    public EntityTypes EntitySourceTypeId { get; set; }

    /// <summary>
    /// Название источника
    /// </summary>
    public string EntitySourceTypeName { get; set; }
    /// <summary>
    /// Номер документа
    /// </summary>
    public string ReestrNumber { get; set; }

    public EntitySource() {
      // Only this constructor starts the strings empty. The id-and-type constructors leave them
      // null, and Write turns null into an empty string, so a null name reads back as an empty
      // one.
      EntitySourceTypeName =
      ReestrNumber = string.Empty;
    }

    public EntitySource(Stream stream) {
      Read(stream);
    }

    public EntitySource(BinaryReader reader) {
      Read(reader);
    }

    public EntitySource(int sourceId, EntityTypes entitySourceTypeId) {
      SourceId = sourceId;
      EntitySourceTypeId = entitySourceTypeId;
    }

    public EntitySource(int sourceId, EntityTypes entitySourceTypeId, string name, string reestrNumber): this(sourceId, entitySourceTypeId) {
      EntitySourceTypeName = name;
      ReestrNumber = reestrNumber;
    }

    public override void Write(Stream stream) {
      _writer = new BinaryWriter(stream);
      Write(_writer);
    }

    public override void Write(BinaryWriter writer) {
      writer.Write((int)_rowState);
      writer.Write(SourceId);
      writer.Write((int)EntitySourceTypeId);
      writer.Write(EntitySourceTypeName ?? string.Empty);
      writer.Write(ReestrNumber ?? string.Empty);
    }

    public override void Read(Stream stream) {
      _reader = new BinaryReader(stream);
      Read(_reader);
    }

    public override void Read(BinaryReader reader) {
      var rowState = (DataRowState) reader.ReadInt32();
      SourceId = reader.ReadInt32();
      EntitySourceTypeId = (EntityTypes)reader.ReadInt32();
      EntitySourceTypeName = reader.ReadString();
      ReestrNumber = reader.ReadString();
      // The row state comes first in the layout but is assigned only after the other fields, so
      // the stored state is the one that remains.
      RowState = rowState;
    }
  }

}
