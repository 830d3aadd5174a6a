/*
 * Carries a list of MNN/trade-name pairs together with a separate RowsCount. It is serialized
 * either by data contract or in a binary layout: RowsCount, item count, then each item's own
 * record on the same stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
  [DataContract]
  public class MNNTradeNameData : Velvotra.Serialization.ISerializable
  {
    [DataMember(Name = "MNNTradeNameItems")]
    public List<MNNTradeNameItem> MNNTradeNameItems { get; set; }

    [DataMember(Name = "RowsCount")]
    public int RowsCount { get; set; }

    /// <summary>
    /// info must not be null, since AddRange throws on a null collection; count is stored as given
    /// and not checked against info.Length.
    /// </summary>
    public MNNTradeNameData(MNNTradeNameItem[] info, int count)
    {
      if (this.MNNTradeNameItems == null)
        this.MNNTradeNameItems = new List<MNNTradeNameItem>();
      this.MNNTradeNameItems.Clear();
      this.MNNTradeNameItems.AddRange((IEnumerable<MNNTradeNameItem>) info);
      this.RowsCount = count;
    }

    public MNNTradeNameData(Stream stream) => this.Read(stream);

    /// <summary>
    /// Can also run on an existing instance: the list is cleared first, then each MNNTradeNameItem
    /// reads its fields from the same stream right after this header.
    /// </summary>
    public void Read(Stream stream)
    {
      BinaryReader binaryReader = new BinaryReader(stream);
      this.RowsCount = binaryReader.ReadInt32();
      int count = binaryReader.ReadInt32();
      if (this.MNNTradeNameItems == null)
        this.MNNTradeNameItems = new List<MNNTradeNameItem>();
      this.MNNTradeNameItems.Clear();
      for (int index = 0; index < count; ++index)
        this.MNNTradeNameItems.Add(new MNNTradeNameItem(stream));
    }

    public void Write(Stream stream)
    {
      BinaryWriter binaryWriter = new BinaryWriter(stream);
      binaryWriter.Write(this.RowsCount);
      binaryWriter.Write(this.MNNTradeNameItems.Count);
      foreach (MNNTradeNameItem nnTradeNameItem in this.MNNTradeNameItems)
        nnTradeNameItem.Write(stream);
    }
  }
}
