/*
 * Carries the key and approval dates of one delivery plan and serializes them to a binary stream.
 * Write emits each of the six nullable fields as a presence flag, followed by the value only when
 * one is present, with dates going through the IOUtils helpers. Read consumes the same sequence in
 * the same order. CustomerName, PlanPeriodName and StartYear take no part in either method, so a
 * stream round trip leaves them at their defaults. OutRead returns a fresh instance read from the
 * stream, for code that only holds an ISerializableListItem.
 */
using System;
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Ключ поставки
    /// </summary>
    public class SendPlanDate : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        #region SendPlanKey
        /// <summary>
        /// ID плана поставки
        /// </summary>

        public int? SendPlanId { get; set; }

        /// <summary>
        /// ID заказчика
        /// </summary>
        public int? CustomerId { get; set; }

        /// <summary>
        /// ID планового периода
        /// </summary>
        public int? PeriodId { get; set; }

        /// <summary>
        /// Дата утверждения плана в производственном отделе
        /// </summary>
        public DateTime? ApproveDate { get; set; }

        /// <summary>
        /// Дата подтверждения плана заказчиком
        /// </summary>
        public DateTime? ConfirmDate { get; set; }

        /// <summary>
        /// Дата внесения последних изменений в план заказчиком
        /// </summary>	
        public DateTime? ModificationConfirmDate { get; set; }

        /// <summary>
        /// Имя заказчика
        /// </summary>
        public string CustomerName { get; set; }

        public string PlanPeriodName { get; set; }

        public int StartYear { get; set; }
        #endregion 
        #region Constructors
        public SendPlanDate()
        {
        }

        /// <summary>
        /// Delegates to Read, so this constructor and OutRead share one decoding path.
        /// </summary>
        public SendPlanDate(Stream stream)
        {
            Read(stream);
        }
        #endregion

        #region ISerializableListItem Members

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // For example, SendPlanId 7 with CustomerId null writes true and 7, then false with no
            // value, which tells the reader to skip CustomerId.
            writer.Write(SendPlanId.HasValue);
            if (SendPlanId.HasValue)
                writer.Write(SendPlanId.Value);
            writer.Write(CustomerId.HasValue);
            if (CustomerId.HasValue)
                writer.Write(CustomerId.Value);
            writer.Write(PeriodId.HasValue);
            if (PeriodId.HasValue)
                writer.Write(PeriodId.Value);
            writer.Write(ApproveDate.HasValue);
            if (ApproveDate.HasValue)
                IOUtils.Write(writer, ApproveDate.Value);
            writer.Write(ConfirmDate.HasValue);
            if (ConfirmDate.HasValue)
                IOUtils.Write(writer, ConfirmDate.Value);
            writer.Write(ModificationConfirmDate.HasValue);
            if (ModificationConfirmDate.HasValue)
                IOUtils.Write(writer, ModificationConfirmDate.Value);
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new SendPlanDate(stream);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // A property is assigned only when its flag is true, so calling Read on an already
            // populated instance leaves that property unchanged wherever the stream carries no
            // value.
            if (reader.ReadBoolean())
                SendPlanId = reader.ReadInt32();
            if (reader.ReadBoolean())
                CustomerId = reader.ReadInt32();
            if (reader.ReadBoolean())
                PeriodId = reader.ReadInt32();
            if (reader.ReadBoolean())
                ApproveDate = IOUtils.ReadDateTime(reader);
            if (reader.ReadBoolean())
                ConfirmDate = IOUtils.ReadDateTime(reader);
            if (reader.ReadBoolean())
                ModificationConfirmDate = IOUtils.ReadDateTime(reader);
        }
        #endregion
    }
}
