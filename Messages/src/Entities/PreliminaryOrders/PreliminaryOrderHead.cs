using static Velvotra.Common.Constants;
using Velvotra.Serialization;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.PreliminaryOrders
{
    /// <summary>
    /// Besides the DataContract attributes, the type has its own binary format. The Stream
    /// constructor reads fields in exactly the order Write emits them, so any field added or moved
    /// must change in both places at the same position.
    /// </summary>
    [DataContract]
    public class PreliminaryOrderHead : ISerializable
    {
        [DataMember(Name = "OrderHeadId")]
        public int OrderHeadId { get; set; }

        [DataMember(Name = "PreliminaryOrderId")]
        public int PreliminaryOrderId { get; set; }

        [DataMember(Name = "DocumentAttribId")]
        public int DocumentAttribId { get; set; }

        [DataMember(Name = "TemplatePosId")]
        public int? TemplatePosId { get; set; }

        [DataMember(Name = "MaxLength")]
        public int MaxLength { get; set; }

        [DataMember(Name = "Required")]
        public bool Required { get; set; }

        [DataMember(Name = "AttribName")]
        public string AttribName { get; set; }

        [DataMember(Name = "AttribType")]
        public int AttribType { get; set; }

        [DataMember(Name = "AttribBoolValue")]
        public bool AttribBoolValue { get; set; }

        [DataMember(Name = "AttribTextValue")]
        public string AttribTextValue { get; set; }

        [DataMember(Name = "Type")]
        public HeadTemplateType Type { get; set; }

        /// <summary>
        /// The setter is private, so outside code can change State only through Delete,
        /// SetUnchanged, SetChanged, AddAttribToPreliminaryOrderHead or a constructor.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        /// <summary>
        /// Rebinds an existing instance to another order id and head type and marks it Added.
        /// Attribute id, name and values are left as they were.
        /// </summary>
        public void AddAttribToPreliminaryOrderHead(int id, HeadTemplateType type)
        {
            PreliminaryOrderId = id;
            Type = type;            
            State = UnitState.Added;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public PreliminaryOrderHead()
        { }

        /// <summary>
        /// Only the attribute id, name and type come from the row. MaxLength, Required,
        /// TemplatePosId and both values stay at their defaults until set elsewhere.
        /// </summary>
        public PreliminaryOrderHead(int id, DataSets.Document_AttribDS.Document_AttribRow documentAttrib, HeadTemplateType type)
        {
            PreliminaryOrderId = id;
            DocumentAttribId = documentAttrib.DocumentAttrib_Id;
            AttribName = documentAttrib.Name;
            AttribType = documentAttrib.Type;
            Type = type;            
            State = UnitState.Added;
        }

        public PreliminaryOrderHead(int id, HeadTemplateType type)
        {
            PreliminaryOrderId = id;
            Type = type;            
            State = UnitState.Added;
        }

        public PreliminaryOrderHead(Stream stream)
        {
            // The reader is not disposed, so the underlying stream stays open for whatever is read
            // after this record.
            BinaryReader reader = new BinaryReader(stream);

            OrderHeadId = reader.ReadInt32();
            PreliminaryOrderId = reader.ReadInt32();
            DocumentAttribId = reader.ReadInt32();

            // A leading boolean says whether TemplatePosId follows. When it is false, no int is
            // consumed and the property stays null.
            if (reader.ReadBoolean())
                TemplatePosId = reader.ReadInt32();

            MaxLength = reader.ReadInt32();
            Required = reader.ReadBoolean();
            AttribName = reader.ReadString();
            AttribType = reader.ReadInt32();
            AttribBoolValue = reader.ReadBoolean();
            AttribTextValue = reader.ReadString();
            // State comes before Type here, matching Write. Both enums travel as their int values.
            State = (UnitState)reader.ReadInt32();
            Type = (HeadTemplateType)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(OrderHeadId);
            writer.Write(PreliminaryOrderId);
            writer.Write(DocumentAttribId);
            // The presence flag lets a null TemplatePosId round-trip as null rather than as 0.
            writer.Write(TemplatePosId.HasValue);
            
            if (TemplatePosId.HasValue)
                writer.Write(TemplatePosId.Value);
            
            writer.Write(MaxLength);
            writer.Write(Required);
            // A null name is written as an empty string, so after a round trip a null AttribName
            // reads back as "". The same holds for AttribTextValue below.
            writer.Write(AttribName ?? string.Empty);
            writer.Write(AttribType);
            writer.Write(AttribBoolValue);
            writer.Write(AttribTextValue ?? string.Empty);   
            writer.Write((int)State);
            writer.Write((int)Type);
        }
    }
}
