/*
 * Pairs an integer id with a name string. It is exposed to data-contract serialization and can
 * also be read from or written to a stream in one fixed binary order. ToString returns the name.
 */
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Serialization;


namespace Velvotra.Messages
{
    [DataContract]
  public class OOSCompType : ISerializable
  {
      [DataMember(Name = "RusName")]
    public string RusName { get; set; }
      [DataMember(Name = "id")]
    public int id { get; set; }


    public OOSCompType()
    { 
    }

    public OOSCompType(int e, string r)
    {
        this.RusName = r;
        this.id = e;
    }

    public override string ToString()
    {
        return RusName;
    }

    #region Methods

    /// <summary>
    /// Десериализация
    /// </summary>
    /// <param name="stream"></param>
    public OOSCompType(Stream stream)
    {
      // Reads the name first and then the id, matching Write. The reader is left undisposed, so
      // the stream stays open.
      BinaryReader br = new BinaryReader(stream);
      this.RusName = br.ReadString();
      this.id = br.ReadInt32();

    }

    /// <summary>
    /// Сериализация
    /// </summary>
    /// <param name="stream"></param>
    public void Write(Stream stream)
    {
      BinaryWriter bw = new BinaryWriter(stream);
      // A null name makes this call throw.
      bw.Write(this.RusName);
      bw.Write(this.id);
      
    }
    #endregion
  }
}
