/*
 * Tracks the link between a trade platform id and a template position id, together with changed,
 * added and deleted flags. Setting either id, IsAdded or IsDeleted to a different value also
 * raises IsChanged. IsChanged can be set directly. The object can be saved to and rebuilt from a
 * binary stream with all three flags kept, and AcceptChanges clears all three flags.
 */
using System.Runtime.Serialization;
using System.IO;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class TemplatePosTradePlatforms : Velvotra.Serialization.ISerializable
    {
        // Поля
        [DataMember(Name = "_tradePlatforms_Id")]
        private int _tradePlatforms_Id;

        [DataMember(Name = "_templatePos_Id")]
        private int _templatePos_Id;

        [DataMember(Name = "_isChanged")]
        private bool _isChanged = false;

        [DataMember(Name = "_isDeleted")]
        private bool _isDeleted = false;

        [DataMember(Name = "_isAdded")]
        private bool _isAdded = false;

        [DataMember(Name = "TradePlatforms_Id")]
        public int TradePlatforms_Id
        {
            get
            {
                return _tradePlatforms_Id;
            }
            set
            {
                // Assigning the same value leaves IsChanged as it was. For example, setting 5 over
                // 5 marks nothing, but setting 5 over 3 does.
                if (_tradePlatforms_Id != value) // Если значение поменялось
                    _isChanged = true;

                _tradePlatforms_Id = value;
            }
        }

        [DataMember(Name = "TemplatePos_Id")]
        public int TemplatePos_Id
        {
            get
            {
                return _templatePos_Id;
            }
            set
            {
                if (_templatePos_Id != value) // Если значение поменялось
                    _isChanged = true;

                _templatePos_Id = value;
            }
        }


        [DataMember(Name = "IsChanged")]
        public bool IsChanged
        {
            get
            {
                return _isChanged;
            }
            // Sets the flag directly without touching IsAdded or IsDeleted, so a caller can clear
            // or force it independently.
            set
            {
                _isChanged = value;
            }
        }

        [DataMember(Name = "IsDeleted")]
        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
            set
            {
                // On a fresh object, setting IsDeleted = true makes IsChanged true as well;
                // setting it back to false keeps IsChanged true until AcceptChanges.
                if (_isDeleted != value) // Если значение поменялось
                    _isChanged = true;

                _isDeleted = value;
            }
        }

        [DataMember(Name = "IsAdded")]
        public bool IsAdded
        {
            get
            {
                return _isAdded;
            }
            set
            {
                if (_isAdded != value) // Если значение поменялось
                    _isChanged = true;

                _isAdded = value;
            }
        }

        #region [ Constructors&Destructors ]
        public TemplatePosTradePlatforms() { }

        /// <summary>
        /// Assigns the backing fields rather than the properties, so reading the ids does not raise
        /// IsChanged and the flags come back exactly as stored.
        /// </summary>
        public TemplatePosTradePlatforms(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);

            _tradePlatforms_Id = reader.ReadInt32();
            _templatePos_Id = reader.ReadInt32();
            // The flags are stored as changed, added, deleted, not in field declaration order.
            // Write must use the same order.
            _isChanged = reader.ReadBoolean();
            _isAdded = reader.ReadBoolean();
            _isDeleted = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            // The layout is two Int32 values followed by three Booleans. The writer is not
            // disposed, leaving the stream open for further writes.
            writer.Write(_tradePlatforms_Id);
            writer.Write(_templatePos_Id);
            writer.Write(_isChanged);
            writer.Write(_isAdded);
            writer.Write(_isDeleted);
        }
        #endregion

        /// <summary>
        /// Clears all three flags, so the record then reads as unchanged, not added and not
        /// deleted, while both ids are kept.
        /// </summary>
        public void AcceptChanges()
        {
            _isChanged = false;
            _isAdded = false;
            _isDeleted = false;
        }
    }
}
