/*
 * Carries a list of MNN catalog items with a separate RowsCount. It is serialized by data
 * contract, or as RowsCount, item count and then each MnnCatalogItem's own record on the same
 * stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Messages.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
  [DataContract]
  public class MnnCatalogData : Velvotra.Serialization.ISerializable
  {
    [DataMember(Name = "MnnCatalogItems")]
    public List<MnnCatalogItem> MnnCatalogItems { get; set; }

    [DataMember(Name = "RowsCount")]
    public int RowsCount { get; set; }

    /// <summary>
    /// info must not be null, since AddRange throws on a null collection; count is kept as given,
    /// independent of info.Length.
    /// </summary>
    public MnnCatalogData(MnnCatalogItem[] info, int count)
    {
      if (this.MnnCatalogItems == null)
        this.MnnCatalogItems = new List<MnnCatalogItem>();
      this.MnnCatalogItems.Clear();
      this.MnnCatalogItems.AddRange((IEnumerable<MnnCatalogItem>) info);
      this.RowsCount = count;
    }

    public MnnCatalogData(Stream stream) => this.Read(stream);

    /// <summary>
    /// Can be repeated on an existing instance, which replaces the list; each item reads itself
    /// from the stream right after this header.
    /// </summary>
    public void Read(Stream stream)
    {
      BinaryReader binaryReader = new BinaryReader(stream);
      this.RowsCount = binaryReader.ReadInt32();
      int count = binaryReader.ReadInt32();
      if (this.MnnCatalogItems == null)
        this.MnnCatalogItems = new List<MnnCatalogItem>();
      this.MnnCatalogItems.Clear();
      for (int index = 0; index < count; ++index)
        this.MnnCatalogItems.Add(new MnnCatalogItem(stream));
    }

    public void Write(Stream stream)
    {
      BinaryWriter binaryWriter = new BinaryWriter(stream);
      binaryWriter.Write(this.RowsCount);
      binaryWriter.Write(this.MnnCatalogItems.Count);
      foreach (MnnCatalogItem mnnCatalogItem in this.MnnCatalogItems)
        mnnCatalogItem.Write(stream);
    }
  }
}
