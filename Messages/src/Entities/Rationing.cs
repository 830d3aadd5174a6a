/*
 * Holds one initial price substantiation with its customer, dates, status and two child lists,
 * standard costs and rationing requirements, and serializes the whole tree to a binary stream.
 * Write emits the scalar fields, State as an int, then each list as a count followed by every
 * child's own Write; the Stream constructor reads them back in that order and builds each child
 * from the same stream. Nullable ints and dates are stored as a presence flag followed by the
 * value, and null strings as empty strings. ChangeRationingId pushes a new id down to the
 * children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Обоснование начальной (максимальной цены договора)
    /// </summary>
    public class Rationing : ISerializable
    {
        /// <summary>
        /// Уникальный идентификатор
        /// </summary>
        [DataMember(Name = "RationingId")]
        public int RationingId { get; set; }

        /// <summary>
        /// Идентификатор организации-заказчика
        /// </summary>
        [DataMember(Name = "CustId")]
        public int? CustId { get; set; }

        /// <summary>
        /// Наименование организации-заказчика
        /// </summary>
        [DataMember(Name = "CustomerName")]
        public string CustomerName { get; set; }

        /// <summary>
        /// Дата Обоснования НМЦ
        /// </summary>
        [DataMember(Name = "RationingDate")]
        public DateTime? RationingDate { get; set; }

        /// <summary>
        /// Статус
        /// </summary>
        [DataMember(Name = "Status")]
        public string Status { get; set; }

        /// <summary>
        /// Наименование статуса
        /// </summary>
        [DataMember(Name = "StatusText")]
        public string StatusText { get; set; }

        /// <summary>
        /// Реквизиты обоснования
        /// </summary>
        [DataMember(Name = "Requisites")]
        public string Requisites { get; set; }
        
        /// <summary>
        /// Requirements date and requisites are serialized with the same flag-then-value scheme as
        /// RationingDate.
        /// </summary>
        [DataMember(Name = "RationingRequirementsDate")]
        public DateTime? RationingRequirementsDate { get; set; }
        [DataMember(Name = "RationingRequirementsRequisites")]
        public string RationingRequirementsRequisites { get; set; }

        /// <summary>
        /// Обоснование начальной цены
        /// </summary>
        [DataMember(Name = "StandardCosts")]
        public List<StandardCost> StandardCosts { get; set; }

        /// <summary>
        /// Обоснование начальной цены
        /// </summary>
        [DataMember(Name = "RationingRequirements")]
        public List<RationingRequirement> RationingRequirements { get; set; }

        /// <summary>
        /// Состояние обоснования (добавлен, удален, без изменений)
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        #region Методы

        /// <summary>
        /// Удаляет в обоснование НМЦ
        /// </summary>
        public void Delete()
        {
            State = UnitState.Deleted;
        }

        /// <summary>
        /// Устанавливает состояние Unchanged
        /// </summary>
        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        /// <summary>
        /// Устанавливает состояние Changed
        /// </summary>
        public void SetChanged()
        {
            State = UnitState.Changed;
        }
        #endregion

        /// <summary>
        /// Lists start empty so that Write can take their Count; State keeps the default UnitState
        /// value.
        /// </summary>
        public Rationing()
        {
            StandardCosts = new List<StandardCost>();
            RationingRequirements = new List<RationingRequirement>();
        }

        /// <summary>
        /// Both dates are set to the current local time, and State is set to Added.
        /// </summary>
        public Rationing(string status, string statusText)
        {
            Status = status;
            StatusText = statusText;
            RationingDate = DateTime.Now;
            RationingRequirementsDate = DateTime.Now;
            StandardCosts = new List<StandardCost>();
            RationingRequirements = new List<RationingRequirement>();
            State = UnitState.Added;
        }

        public Rationing(Stream stream)
        {
            var reader = new BinaryReader(stream);

            RationingId = reader.ReadInt32();
            // A false flag leaves the nullable field null.
            if (reader.ReadBoolean())
            {
                CustId = reader.ReadInt32();
            }
            CustomerName = reader.ReadString();

            if (reader.ReadBoolean())
            {
                // Dates go through IOUtils so that the format matches IOUtils.Write on the writing
                // side.
                RationingDate = IOUtils.ReadDateTime(reader);
            }

            Status = reader.ReadString();
            StatusText = reader.ReadString();
            Requisites = reader.ReadString();

            if (reader.ReadBoolean())
            {
                RationingRequirementsDate = IOUtils.ReadDateTime(reader);
            }
            RationingRequirementsRequisites = reader.ReadString();

            State = (UnitState)reader.ReadInt32();
        
            // Each child constructor consumes its own record from the shared stream, so every
            // child format must read exactly what its Write wrote, or the next count is read from
            // the wrong position.
            StandardCosts = new List<StandardCost>();
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                StandardCosts.Add(new StandardCost(stream));
            }

            RationingRequirements = new List<RationingRequirement>();
            length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                RationingRequirements.Add(new RationingRequirement(stream));
            }
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(RationingId);
            writer.Write(CustId.HasValue);
            if (CustId.HasValue)
            {
                writer.Write(CustId.Value);
            }
            
            writer.Write(CustomerName ?? string.Empty);

            writer.Write(RationingDate.HasValue);
            if (RationingDate.HasValue)
            {
                IOUtils.Write(writer, RationingDate.Value);
            }

            writer.Write(Status ?? string.Empty);
            writer.Write(StatusText ?? string.Empty);
            writer.Write(Requisites ?? string.Empty);

            writer.Write(RationingRequirementsDate.HasValue);
            if (RationingRequirementsDate.HasValue)
            {
                IOUtils.Write(writer, RationingRequirementsDate.Value);
            }
            writer.Write(RationingRequirementsRequisites ?? string.Empty);
          
            // State sits between the scalar fields and the lists, matching the read order.
            writer.Write((int)State);

            // The count prefix tells the reader how many child records follow; an empty list
            // writes 0 and reads back as an empty list.
            writer.Write(StandardCosts.Count);

            foreach (var t in StandardCosts)
            {
                t.Write(stream);
            }
            
            writer.Write(RationingRequirements.Count);
            foreach (var t in RationingRequirements)
            {
                t.Write(stream);
            }
        }

        /// <summary>
        /// Changes only the children: for example, ChangeRationingId(42) on a rationing with two
        /// standard costs and one requirement sets RationingId to 42 on all three children, while
        /// this object's own RationingId stays unchanged.
        /// </summary>
        public void ChangeRationingId(int newId)
        {
            StandardCosts.ForEach(p => p.RationingId = newId);
            RationingRequirements.ForEach(p => p.RationingId = newId);
        }
    }
}
