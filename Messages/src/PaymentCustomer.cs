/*
 * A customer list item, exchanged over a binary stream as id, name, OKTMO code, plan flag and an
 * optional municipal type. OutRead creates a new instance from a stream.
 */
using System;
using System.IO;
using System.Data.Common;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary> Заказчик (место платежа) </summary>
    [DataContract]
    public class PaymentCustomer : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        #region Поля
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "CustName")]
        public string CustName { get; set; }

        [DataMember(Name = "OKTMO")]
        public string OKTMO { get; set; }

        [DataMember(Name = "CanSendPlanKbk")]
        public bool CanSendPlanKbk { get; set; }
        
        [DataMember(Name = "MunicipalType")]
        public int? MunicipalType { get; set; }
        
        #endregion

        #region Конструкторы

        public PaymentCustomer()
        { }

        public PaymentCustomer(Stream stream)
        {
            this.Read(stream);
        }

        #endregion

        #region Реализация
        
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            // Nulls are sent as empty strings, so a null name or code reads back as empty.
            writer.Write((CustName ?? String.Empty));
            writer.Write((OKTMO ?? string.Empty));
            writer.Write(CanSendPlanKbk);
            // A presence flag precedes the value. A null MunicipalType writes only false, while 3
            // writes true followed by the integer 3.
            writer.Write(MunicipalType.HasValue);
            if (MunicipalType.HasValue)
                writer.Write(MunicipalType.Value);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            this.Id = reader.ReadInt32();
            this.CustName = reader.ReadString();
            this.OKTMO = reader.ReadString();
            this.CanSendPlanKbk = reader.ReadBoolean();
            // Reads the integer only when the flag is true, mirroring Write.
            this.MunicipalType = reader.ReadBoolean() ? new int?(reader.ReadInt32()) : default(int?);
        }

        public ISerializableListItem OutRead(System.IO.Stream stream)
        {
            // Creates a new instance on each call, so this object can serve as a factory for
            // reading list items.
            return new PaymentCustomer(stream);
        }

        #endregion Реализация
    }
}
