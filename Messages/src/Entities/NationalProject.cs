/*
 * Describes a national project with code, name, parent project and lists of customer ids and
 * names, tracked by a UnitState and compared by NationalProjectId. It writes and reads a fixed
 * binary layout through BaseDataClass's writer and reader fields. It implements
 * ISerializableListItem so that a list can create items from a stream through OutRead.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
  public class NationalProject : 
    BaseDataClass,
    ISerializableListItem,
    Velvotra.Serialization.ISerializable,
    IEquatable<NationalProject>
  {
    /// <summary>
    /// Optional override of the display text; null or empty means ProjectName is shown instead.
    /// </summary>
    private string _displayName;

    [DataMember(Name = "NationalProjectId")]
    public int NationalProjectId { get; set; }

    [DataMember(Name = "NationalProjectCode")]
    public string NationalProjectCode { get; set; }

    [DataMember(Name = "ProjectName")]
    public string ProjectName { get; set; }

    [DataMember(Name = "Actual")]
    public bool Actual { get; set; }

    [DataMember(Name = "ParentId")]
    public int ParentId { get; set; }

    [DataMember(Name = "ParentNationalProjectName")]
    public string ParentNationalProjectName { get; set; }

    [DataMember(Name = "CustIds")]
    public string CustIds { get; set; } = string.Empty;

    [DataMember(Name = "CustNames")]
    public string CustNames { get; set; } = string.Empty;

    /// <summary>
    /// Set to Added by the field constructor, changed by SetUnchanged, SetChanged and Read; the
    /// parameterless constructor leaves the enum default.
    /// </summary>
    [DataMember(Name = "State")]
    public UnitState State { get; private set; }

    [DataMember(Name = "Checker")]
    public bool Checker { get; set; }

    public string DisplayName
    {
      get => string.IsNullOrEmpty(this._displayName) ? this.ProjectName : this._displayName;
      set => this._displayName = value;
    }

    public void SetUnchanged() => this.State = UnitState.Unchanged;

    public void SetChanged() => this.State = UnitState.Changed;

    public NationalProject()
    {
    }

    /// <summary>
    /// NationalProjectId is not set here and stays 0; null customer lists become empty strings.
    /// </summary>
    public NationalProject(
      string code,
      string projectName,
      bool actual,
      int parentId,
      string custIds,
      string custNames,
      string parentNationalProjectName)
    {
      this.NationalProjectCode = code;
      this.ProjectName = projectName;
      this.Actual = actual;
      this.ParentId = parentId;
      this.ParentNationalProjectName = parentNationalProjectName;
      this.CustIds = custIds ?? string.Empty;
      this.CustNames = custNames ?? string.Empty;
      this.State = UnitState.Added;
    }

    public NationalProject(Stream stream) => this.Read(stream);

    public NationalProject(BinaryReader reader) => this.Read(reader);

    public override void Write(Stream stream)
    {
      this._writer = new BinaryWriter(stream);
      this.Write(this._writer);
    }

    /// <summary>
    /// DisplayName is written as its effective value. When no override is set, the project name
    /// goes into that slot, and after a read it becomes an explicit override that no longer follows
    /// ProjectName.
    /// </summary>
    public override void Write(BinaryWriter writer)
    {
      writer.Write(this.NationalProjectId);
      writer.Write(this.NationalProjectCode ?? string.Empty);
      writer.Write(this.ProjectName ?? string.Empty);
      writer.Write(this.DisplayName ?? string.Empty);
      writer.Write(this.Actual);
      writer.Write(this.ParentId);
      writer.Write(this.ParentNationalProjectName ?? string.Empty);
      writer.Write(this.CustIds);
      writer.Write(this.CustNames);
      writer.Write((int) this.State);
    }

    public override void Read(Stream stream)
    {
      this._reader = new BinaryReader(stream);
      this.Read(this._reader);
    }

    /// <summary>
    /// Must follow Write's field order exactly.
    /// </summary>
    public override void Read(BinaryReader reader)
    {
      this.NationalProjectId = reader.ReadInt32();
      this.NationalProjectCode = reader.ReadString();
      this.ProjectName = reader.ReadString();
      this.DisplayName = reader.ReadString();
      this.Actual = reader.ReadBoolean();
      this.ParentId = reader.ReadInt32();
      this.ParentNationalProjectName = reader.ReadString();
      this.CustIds = reader.ReadString();
      this.CustNames = reader.ReadString();
      this.State = (UnitState) reader.ReadInt32();
    }

    /// <summary>
    /// Ignores this instance's values and builds a new project from the stream.
    /// </summary>
    public ISerializableListItem OutRead(Stream stream) => new NationalProject(stream);

    /// <summary>
    /// Projects are equal when their ids match. A null other yields false, because its id is null
    /// and the HasValue test fails. No other field, State included, is compared.
    /// </summary>
    public bool Equals(NationalProject other)
    {
      int nationalProjectId = this.NationalProjectId;
      int? otherId = other?.NationalProjectId;
      int valueOrDefault = otherId.GetValueOrDefault();
      return nationalProjectId == valueOrDefault & otherId.HasValue;
    }
  }
}
