using System;
using System.IO;
using System.Runtime.Serialization;


namespace Velvotra.Messages
{    
    /// <summary>
    /// Тип закупки
    /// </summary>
    [DataContract]
    public class TradeType : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Parameterless constructor leaves SubTypeId null, so Type is just the Id and Write emits
        /// no sub-type value.
        /// </summary>
        public TradeType()
        { }

        /// <summary>
        /// Конструктор сущности типа закупки
        /// </summary>
        /// <param name="id">Id типа закупки</param>
        /// <param name="name">Наименование типа закупки</param>
        public TradeType(int id, string name)
        {
            this.Id = id;
            this.Name = name;
            // The sub-type is set to 0 rather than null, so Type becomes "Id 0" and Text gets a
            // trailing space after Name.
            this.SubTypeId = new Nullable<int>(0);
            this.SubTypeName = String.Empty;
            this.Enable = true;
            this.EisCode = String.Empty;
        }
        /// <summary>
        /// Unlike the two-argument constructor, a null subTypeId is kept, so Type is the bare Id.
        /// </summary>
        public TradeType(int id, string name, Nullable<int> subTypeId, string subTypeName, string eisCode)
        {
            this.Id = id;
            this.Name = name;
            this.SubTypeId = subTypeId;
            this.SubTypeName = subTypeName;
            this.Enable = true;
            this.EisCode = eisCode;
        }

        /// <summary>
        /// Конструктор сущности типа закупки
        /// </summary>
        /// <param name="stream">Поток, из которого создаётся сущность</param>
        public TradeType(Stream stream)
        {
            this.Read(stream);
        }
        /// <summary>
        /// Id типа закупки
        /// </summary>
        [DataMember(Name = "Id")]
        public int Id { get; set; }
        /// <summary>
        /// Наименование типа закупки
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name { get; set; }
        /// <summary>
        /// Id подтипа закупки
        /// </summary>
        [DataMember(Name = "SubTypeId")]
        public Nullable<int> SubTypeId { get; set; }
        /// <summary>
        /// Наименование подтипа закупки
        /// </summary>
        [DataMember(Name = "SubTypeName")]
        public string SubTypeName { get; set; }
        /// <summary>
        /// Тип закупки
        /// </summary>
        [DataMember(Name = "Type")]
        public string Type
        {
            get
            {
                // Example: Id 5 with SubTypeId 3 gives "5 3"; with no SubTypeId it gives "5".
                return SubTypeId.HasValue ? String.Format("{0} {1}", Id, SubTypeId.Value) : Id.ToString();
            }
            // The empty setter exists only so the data contract serializer accepts the computed
            // member; incoming values are dropped.
            private set { }
        }
        /// <summary>
        /// Наименование типа и подтипа закупки
        /// </summary>
        [DataMember(Name = "Text")]
        public string Text
        {
            get
            {
                // The sub-type name is always appended after a space, so an empty sub-type name
                // still leaves a trailing space.
                return Name + " " + SubTypeName;
            }
            private set { }
        }
        /// <summary>
        /// Активность
        /// </summary>
        [DataMember(Name = "Enable")]
        public bool Enable { get; set; }
        /// <summary>
        /// Специальный код ЕИС для закупки
        /// </summary>
        [DataMember(Name = "EisCode")]
        public string EisCode { get; set; }
        /// <summary>
        /// Является ли закупка "Закупка у СМП"
        /// </summary>
        [DataMember(Name = "SpecialPurchase")]
        public bool SpecialPurchase { get { return !String.IsNullOrEmpty(this.EisCode); } private set { } }

        /// <summary>
        /// Является ли закупка электронной
        /// </summary>
        public bool IsElectronic { get; set; }

        /// <summary>
        /// Field order here must match Read exactly; the stream has no field names or version
        /// marker.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Id);
            // Name must not be null here, because BinaryWriter.Write(string) throws on null; the
            // other strings are replaced with empty.
            writer.Write(Name);
            // A presence flag comes before the optional sub-type so Read knows whether an Int32
            // follows.
            writer.Write(SubTypeId.HasValue);
            if (SubTypeId.HasValue)
                writer.Write(SubTypeId.Value);
            writer.Write(SubTypeName ?? String.Empty);
            writer.Write(Enable);
            writer.Write(EisCode ?? String.Empty);
            // IsElectronic has no DataMember and travels only through this binary format.
            writer.Write(this.IsElectronic);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Name = reader.ReadString();
            // When the flag is false SubTypeId is not assigned, so it keeps whatever value it
            // already had.
            if (reader.ReadBoolean())
                SubTypeId = reader.ReadInt32();
            SubTypeName = reader.ReadString();
            Enable = reader.ReadBoolean();
            EisCode = reader.ReadString();
            this.IsElectronic = reader.ReadBoolean();
        }

        /// <summary>
        /// Factory used by list deserialization; the current instance is not changed.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new TradeType(stream);
        }
    }
}
