/*
 * Pairs a catalog MNN id and name with a trade-name id and name, and reads or writes them on a
 * binary stream in the fixed order id, name, id, name.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
  [DataContract]
  public class MNNTradeNameItem : Velvotra.Serialization.ISerializable
  {
    [DataMember(Name = "CatalogMnnId")]
    public int CatalogMnnId { get; set; }

    [DataMember(Name = "MnnName")]
    public string MnnName { get; set; }

    [DataMember(Name = "TradeNamesId")]
    public int TradeNamesId { get; set; }

    [DataMember(Name = "TradeName")]
    public string TradeName { get; set; }

    public MNNTradeNameItem()
    {
    }

    public MNNTradeNameItem(Stream stream) => this.Read(stream);

    public void Read(Stream stream)
    {
      BinaryReader binaryReader = new BinaryReader(stream);
      this.CatalogMnnId = binaryReader.ReadInt32();
      this.MnnName = binaryReader.ReadString();
      this.TradeNamesId = binaryReader.ReadInt32();
      this.TradeName = binaryReader.ReadString();
    }

    /// <summary>
    /// Null names are written as empty strings, so after a read they come back empty rather than
    /// null; both ids are plain ints and are always written.
    /// </summary>
    public void Write(Stream stream)
    {
      BinaryWriter binaryWriter = new BinaryWriter(stream);
      binaryWriter.Write(this.CatalogMnnId);
      binaryWriter.Write(this.MnnName ?? string.Empty);
      binaryWriter.Write(this.TradeNamesId);
      binaryWriter.Write(this.TradeName ?? string.Empty);
    }
  }
}
