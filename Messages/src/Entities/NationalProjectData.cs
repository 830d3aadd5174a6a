/*
 * Carries a list of national projects and a RowsCount. It is serialized by data contract, or as
 * RowsCount, project count and then each project's own record, read and written on the same
 * stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
  [DataContract]
  public class NationalProjectData : Velvotra.Serialization.ISerializable
  {
    [DataMember(Name = "NationalProjects")]
    public List<NationalProject> NationalProjects { get; set; }

    [DataMember(Name = "RowsCount")]
    public int RowsCount { get; set; }

    public NationalProjectData(NationalProject[] info, int count)
    {
      if (this.NationalProjects == null)
        this.NationalProjects = new List<NationalProject>();
      this.NationalProjects.Clear();
      this.NationalProjects.AddRange((IEnumerable<NationalProject>) info);
      this.RowsCount = count;
    }

    /// <summary>
    /// Leaves RowsCount at 0; info must not be null, since AddRange throws on a null collection.
    /// </summary>
    public NationalProjectData(NationalProject[] info)
    {
      if (this.NationalProjects == null)
        this.NationalProjects = new List<NationalProject>();
      this.NationalProjects.Clear();
      this.NationalProjects.AddRange((IEnumerable<NationalProject>) info);
    }

    /// <summary>
    /// Each NationalProject constructor reads its own record from the stream right after this
    /// header, so the layout must match NationalProject.Write.
    /// </summary>
    public NationalProjectData(Stream stream)
    {
      BinaryReader binaryReader = new BinaryReader(stream);
      this.RowsCount = binaryReader.ReadInt32();
      int count = binaryReader.ReadInt32();
      if (this.NationalProjects == null)
        this.NationalProjects = new List<NationalProject>();
      this.NationalProjects.Clear();
      for (int index = 0; index < count; ++index)
        this.NationalProjects.Add(new NationalProject(stream));
    }

    /// <summary>
    /// Items are written with Write(Stream), which sets each project's writer field to a new writer
    /// over the same stream.
    /// </summary>
    public void Write(Stream stream)
    {
      BinaryWriter binaryWriter = new BinaryWriter(stream);
      binaryWriter.Write(this.RowsCount);
      binaryWriter.Write(this.NationalProjects.Count);
      foreach (NationalProject nationalProject in this.NationalProjects)
        nationalProject.Write(stream);
    }
  }
}
