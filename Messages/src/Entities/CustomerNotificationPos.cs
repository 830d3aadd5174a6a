/*
 * Represents one line of a customer notification: quantity, price and sum, a deadline, a delivery
 * place, and optional node, budget-type and TRU references, together with a UnitState marker. Its
 * binary form follows the same rules as CustomerNotification: a presence flag before each nullable
 * value, empty strings in place of nulls, and State last as an int. It also supports copy-based
 * editing. EditingCopy lazily builds a field-by-field copy that can be changed freely, and
 * CommitChanges writes that copy's values back onto this instance. CreateOriginalCopy takes a
 * snapshot that GetCopyInternal passes into each copy it makes.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class CustomerNotificationPos : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "CustomerNotificationsPosId")]
        public int CustomerNotificationsPosId { get; set; }
        [DataMember(Name = "CustomerNotificationsId")]
        public int CustomerNotificationsId { get; set; }
        [DataMember(Name = "Name")]
        public string Name { get; set; }
        [DataMember(Name = "Quantity")]
        public decimal Quantity { get; set; }
        [DataMember(Name = "Price")]
        public decimal Price { get; set; }
        [DataMember(Name = "Summ")]
        public decimal Summ { get; set; }
        [DataMember(Name = "SrokDate")]
        public DateTime? SrokDate { get; set; }
        [DataMember(Name = "DeliveryPlace")]
        public string DeliveryPlace { get; set; }
        [DataMember(Name = "NodeId")]
        public int? NodeId { get; set; }
        [DataMember(Name = "NodeCode")]
        public string NodeCode { get; set; }
        [DataMember(Name = "NodeName")]
        public string NodeName { get; set; }
        [DataMember(Name = "IdentificationCode")]
        public string IdentificationCode { get; set; }
        [DataMember(Name = "TypeBudgetId")]
        public int? TypeBudgetId { get; set; }
        [DataMember(Name = "TypeBudgetText")]
        public string TypeBudgetText { get; set; }
        [DataMember(Name = "TruId")]
        public int? TruId { get; set; }
        [DataMember(Name = "TruCode")]
        public string TruCode { get; set; }
        [DataMember(Name = "TruName")]
        public string TruName { get; set; }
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

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        /// <summary>
        /// Set only by CreateOriginalCopy and carried into copies made by GetCopyInternal.
        /// </summary>
        private CustomerNotificationPos _originalCopy;
        /// <summary>
        /// Created on the first read of EditingCopy or by CreateEditingCopy, and replaced each time
        /// CreateEditingCopy runs.
        /// </summary>
        private CustomerNotificationPos _editingCopy;

        public CustomerNotificationPos EditingCopy
        {
            get
            {
                // Lazily creates the copy, so repeated reads return the same object until
                // CreateEditingCopy replaces it.
                if (_editingCopy == null)
                    CreateEditingCopy();
                return _editingCopy;
            }
        }

        public CustomerNotificationPos()
        {
            
        }

        /// <summary>
        /// Creates a new line for the given notification, with SrokDate set to the local current
        /// time and State set to Added.
        /// </summary>
        public CustomerNotificationPos(int customerNotificationsId)
        {
            CustomerNotificationsId = customerNotificationsId;       
            SrokDate = DateTime.Now;
            State = UnitState.Added;
        }

        public CustomerNotificationPos(Stream stream)
        {
            var reader = new BinaryReader(stream);
            CustomerNotificationsPosId = reader.ReadInt32();      
            CustomerNotificationsId = reader.ReadInt32(); 
            Name = reader.ReadString();    
            Quantity = reader.ReadDecimal();
            Price = reader.ReadDecimal();
            // Summ is read as stored; it is not recomputed from Quantity and Price.
            Summ = reader.ReadDecimal();
            if (reader.ReadBoolean())
            {
                SrokDate = IOUtils.ReadDateTime(reader);
            }
            DeliveryPlace = reader.ReadString();
            if (reader.ReadBoolean())
            {
                NodeId = reader.ReadInt32();
            }
            NodeCode = reader.ReadString();
            NodeName = reader.ReadString();
            IdentificationCode = reader.ReadString();
            if (reader.ReadBoolean())
            {
                TypeBudgetId = reader.ReadInt32();
            }
            TypeBudgetText = reader.ReadString();
            if (reader.ReadBoolean())
            {
                TruId = reader.ReadInt32();
            }
            TruCode = reader.ReadString();
            TruName = reader.ReadString();

            // State is the last field of the record, matching Write.
            State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(CustomerNotificationsPosId);
            writer.Write(CustomerNotificationsId);
            writer.Write(Name ?? string.Empty);
            // BinaryWriter writes each decimal as 16 bytes, which ReadDecimal reads back in the
            // constructor.
            writer.Write(Quantity);
            writer.Write(Price);
            writer.Write(Summ);
            writer.Write(SrokDate.HasValue);
            if (SrokDate.HasValue)
            {
                IOUtils.Write(writer, SrokDate.Value);
            }
            writer.Write(DeliveryPlace ?? string.Empty);
            writer.Write(NodeId.HasValue);
            if (NodeId.HasValue)
            {
                writer.Write(NodeId.Value);
            }
            writer.Write(NodeCode ?? string.Empty);
            writer.Write(NodeName ?? string.Empty);
            writer.Write(IdentificationCode ?? string.Empty);
            writer.Write(TypeBudgetId.HasValue);
            if (TypeBudgetId.HasValue)
            {
                writer.Write(TypeBudgetId.Value);
            }
            writer.Write(TypeBudgetText ?? string.Empty);
            writer.Write(TruId.HasValue);
            if (TruId.HasValue)
            {
                writer.Write(TruId.Value);
            }
            writer.Write(TruCode ?? string.Empty);
            writer.Write(TruName ?? string.Empty);

            // Written last so the stream constructor finds it after TruName.
            writer.Write((int)State);
        }

        /// <summary>
        /// Snapshots the current field values; a later call overwrites the previous snapshot.
        /// </summary>
        public void CreateOriginalCopy()
        {
            _originalCopy = GetCopyInternal();
        }

        /// <summary>
        /// Overwrites any existing editing copy, so edits not yet committed are lost.
        /// </summary>
        public void CreateEditingCopy()
        {
            _editingCopy = GetCopyInternal();
        }

        /// <summary>
        /// Builds a field-by-field copy in which the strings and the _originalCopy reference are
        /// shared. The new copy has no editing copy of its own. State can be set here because the
        /// private setter is accessible inside the class.
        /// </summary>
        public CustomerNotificationPos GetCopyInternal()
        {
            return new CustomerNotificationPos
            {
                _originalCopy = _originalCopy,

                CustomerNotificationsPosId = CustomerNotificationsPosId,
                CustomerNotificationsId = CustomerNotificationsId,
                Name = Name,
                Quantity = Quantity,
                Price = Price,
                Summ = Summ,
                SrokDate = SrokDate,
                DeliveryPlace = DeliveryPlace,
                NodeId = NodeId,
                NodeCode = NodeCode,
                NodeName = NodeName,
                IdentificationCode = IdentificationCode,
                TypeBudgetId = TypeBudgetId,
                TypeBudgetText = TypeBudgetText,
                TruId = TruId,
                TruCode = TruCode,
                TruName = TruName,
                State = State,
            };
        }

        /// <summary>
        /// Requires _editingCopy to exist, through EditingCopy or CreateEditingCopy; otherwise the
        /// first line dereferences null. State is copied too, so a Delete called on the editing
        /// copy takes effect here. The editing copy is kept, so EditingCopy afterwards returns the
        /// same object, which now matches this instance.
        /// </summary>
        public void CommitChanges()
        {
            CustomerNotificationsPosId = _editingCopy.CustomerNotificationsPosId;
            CustomerNotificationsId = _editingCopy.CustomerNotificationsId;
            Name = _editingCopy.Name;
            Quantity = _editingCopy.Quantity;
            Price = _editingCopy.Price;
            Summ = _editingCopy.Summ;
            SrokDate = _editingCopy.SrokDate;
            DeliveryPlace = _editingCopy.DeliveryPlace;
            NodeId = _editingCopy.NodeId;
            NodeCode = _editingCopy.NodeCode;
            NodeName = _editingCopy.NodeName;
            IdentificationCode = _editingCopy.IdentificationCode;
            TypeBudgetId = _editingCopy.TypeBudgetId;
            TypeBudgetText = _editingCopy.TypeBudgetText;
            TruId = _editingCopy.TruId;
            TruCode = _editingCopy.TruCode;
            TruName = _editingCopy.TruName;
            State = _editingCopy.State;
        }
    }
}
