/*
 * Describes a substantiation method subtype as a plain value object without row-state tracking.
 * Its binary form is Id, MethodType as an integer, Name, and an optional DeliveryWorkType written
 * as a flag followed by the value only when present. Read takes the values in that order, and
 * OutRead builds a new instance from a stream.
 */
using System;

using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
	// @tag рассчитанная: типы СМР
    public class SubstantiationMethodSubType : ISerializableListItem
    {
		public Int32 Id { get; set; }

		/// <summary>
		/// Тип обоснования
		/// </summary>
		public SubstantiationMethodType MethodType { get; set; }

		/// <summary>
		/// Название основания
		/// </summary>
		public String Name { get; set; }

        /// <summary>
        /// @tag рассчитанная: тип работ
        /// выгрузка СМР
        /// </summary>
        public Int32? DeliveryWorkType { get; set; }


        public SubstantiationMethodSubType()
        {
        }

        #region BinarySerialization
        public SubstantiationMethodSubType(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// A null Name is written as empty, and a null DeliveryWorkType takes only the false flag.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.Write((Int32)MethodType);
            writer.Write(Name ?? String.Empty);
            // @tag рассчитанная: тип работ
            writer.Write(DeliveryWorkType.HasValue);
            if (DeliveryWorkType.HasValue)
                writer.Write(DeliveryWorkType.Value);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // When the flag is false, DeliveryWorkType is not assigned and stays null.
            Id = reader.ReadInt32();
            MethodType = (SubstantiationMethodType)reader.ReadInt32();
            Name = reader.ReadString();
            // @tag рассчитанная: тип работ
            if (reader.ReadBoolean())
                DeliveryWorkType = reader.ReadInt32();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new SubstantiationMethodSubType(stream);
        }
        #endregion

    }
}
