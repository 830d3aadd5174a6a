/*
 * Describes a field by an integer competition type, Russian and English names, and a lock flag. It
 * supports data-contract serialization and a fixed-order binary form, which the stream constructor
 * reads and Write produces. A static flag shared by all instances chooses whether ToString shows
 * both names or only the Russian one.
 */
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Serialization;


namespace Velvotra.Messages
{
    [DataContract]
  public class OOSField : ISerializable
  {
    // вид соревнований
    [DataMember(Name = "CompetitionType")]
    public int CompetitionType { get; set; }

    // полное наименование поля
      [DataMember(Name = "RusName")]
    public string RusName { get; set; }

      // полное наименование поля на английском языке
      [DataMember(Name = "EngName")]
      public string EngName { get; set; }

      // заблокирован или нет
      [DataMember(Name = "IsLocked")]
      public bool IsLocked { get; set; }

      /// <summary>
      /// Shared by every instance, so changing it alters all ToString output at once.
      /// </summary>
      public static bool ShowOnlyRus = true;

    public OOSField()
    { 
    }

    /// <summary>
    /// Takes the English name before the Russian one, the reverse of the serialized order.
    /// </summary>
    public OOSField(int ct, string e, string r, bool isl)
    {
        this.CompetitionType = ct;
        this.RusName = r;
        this.EngName = e;
        IsLocked = isl;
    }

    public override string ToString()
    {
        if (!OOSField.ShowOnlyRus)
            return EngName + "\r\n" + RusName;
        return RusName;
    }

    #region Methods

    /// <summary>
    /// Десериализация
    /// </summary>
    /// <param name="stream"></param>
    public OOSField(Stream stream)
    {
      // Must follow Write's order: type, Russian name, English name, then lock flag.
      BinaryReader br = new BinaryReader(stream);
      this.CompetitionType = br.ReadInt32();
      this.RusName = br.ReadString();
      this.EngName = br.ReadString();
      this.IsLocked = br.ReadBoolean();

    }

    /// <summary>
    /// Сериализация
    /// </summary>
    /// <param name="stream"></param>
    public void Write(Stream stream)
    {
      BinaryWriter bw = new BinaryWriter(stream);
      bw.Write(this.CompetitionType);
      bw.Write(this.RusName);
      bw.Write(this.EngName);
      bw.Write(this.IsLocked);
      
    }
    #endregion
  }
}
