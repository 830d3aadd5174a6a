/*
 * Holds a competition's id, name, code, type and optional trade platform, and copies them to and
 * from a binary stream in a fixed order. The data-member attributes serve contract serialization
 * separately.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Messages.Votings;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities {
  public class VoitingCompetitionInfo: ISerializable { 
    /// <summary>
    /// Ид документа конкурса
    /// </summary>
    [DataMember(Name = "CompId")]
    public Int32 CompId {
      get;
      set;
    }
    /// <summary>
    /// Название конкурса
    /// </summary>
    [DataMember(Name = "CompName")]
    public String CompName {
      get;
      set;
    }
    /// <summary>
    /// Код конкурса
    /// </summary>
    [DataMember(Name = "CompCode")]
    public String CompCode {
      get;
      set;
    }
    /// <summary>
    /// Тип конкурса
    /// </summary>
    [DataMember(Name = "CompType")] 
    public Int32 CompType {
      get;
      set;
    }
    /// <summary>
    /// ИД торговой площадки
    /// </summary>
    [DataMember(Name = "TradePlatform")] 
    public int? TradePlatform {
      get;
      set;
    }

    public VoitingCompetitionInfo() {
    }

    public VoitingCompetitionInfo(Stream stream) {
      var reader = new BinaryReader(stream);
      CompId = reader.ReadInt32();
      CompName = reader.ReadString();
      CompCode = reader.ReadString();
      CompType = reader.ReadInt32();
      // TradePlatform follows a presence flag: 7 is written as true then 7, and null as false
      // alone. On reading, a false flag leaves the property null.
      if (reader.ReadBoolean()) {
        TradePlatform = reader.ReadInt32();
      }
    }
        
    public void Write(Stream stream) {
      var writer = new BinaryWriter(stream);
      writer.Write(CompId);
      // A null name or code is written as an empty string, so it reads back empty rather than
      // null.
      writer.Write(CompName ?? string.Empty);
      writer.Write(CompCode ?? string.Empty);
      writer.Write(CompType);
      writer.Write(TradePlatform.HasValue);
      if (TradePlatform.HasValue) {
        writer.Write(TradePlatform.Value);
      }
    }
  }
}
