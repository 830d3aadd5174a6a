/*
 * Represents a purchase category with an id, a parent id, names, a code, an availability flag and
 * product-type flags. It can be built from a DataRow, from a stream or reader, or from plain
 * values. Its binary form is written by Write(BinaryWriter) and restored by Read(BinaryReader);
 * the Stream overloads store a new writer or reader in the inherited _writer or _reader field and
 * delegate. Optional strings and nullable booleans are preceded by a presence flag, the inherited
 * row state goes first, and instances sort by Id through CompareTo.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Messages.Entities;

namespace Velvotra.Messages
{
    /// <summary>
    /// Класс описывающий сущность категории закупки
    /// </summary>
    [DataContract]
    public class CompetitionGroup : BaseDataClass, IComparable
    {
        /// <summary>
        /// Field initializers run before any constructor body. A stream-built instance therefore
        /// keeps null for each string whose presence flag was false, and null for both nullable
        /// flags.
        /// </summary>
        [DataMember(Name = "_groupId")]
        private int _groupId = 0;

        [DataMember(Name = "_groupName")]
        private string _groupName = null;

        [DataMember(Name = "_groupNameGenitiveCase")]
        private string _groupNameGenitiveCase = null;

        [DataMember(Name = "_groupCode")]
        private string _groupCode = null;

        [DataMember(Name = "_parent")]
        private int _parent = 0;

        [DataMember(Name = "_availableForUse")]
        private bool _availableForUse = false;

        [DataMember(Name = "_isMedicalProductGroup")]
        private bool? _isMedicalProductGroup = null;

        [DataMember(Name = "_isDrugPurchaseGroup")]
        private bool? _isDrugPurchaseGroup = null;

        /// <summary>
        /// No constructor sets these two flags; they come only from the property setters, Read, or
        /// data-contract deserialization.
        /// </summary>
        [DataMember(Name = "_isProduct")]
        private bool _isProduct;

        [DataMember(Name = "_isService")]
        private bool _isService;
        
        public CompetitionGroup(Stream stream) 
        {
            this.Read(stream);
        }

        public CompetitionGroup(int compId, string compName)
        {
            this._groupId = compId;
            this._groupName = compName;        
        }

        /// <summary>
        /// Leaves Id at 0 and both nullable flags null.
        /// </summary>
        public CompetitionGroup(string compName, string compNameGenitiveCase, string code, int parent, bool availableForUse)
        {
            _groupName = compName;
            _groupNameGenitiveCase = compNameGenitiveCase;
            _groupCode = code;
            _parent = parent;
            _availableForUse = availableForUse;
        }

        public CompetitionGroup(DataRow dr)
        {
            // Each column falls back when null: the ids to 0, the strings to string.Empty and
            // AvailableForUse to true. The (int) and (bool) unboxing casts require the columns to
            // hold exactly those types, or InvalidCastException is thrown. A missing column throws
            // ArgumentException from the DataRow indexer.
            _groupId = (!dr.IsNull("Competition_Group_Id")) ? (int)dr["Competition_Group_Id"] : 0;
            _parent = (!dr.IsNull("Parent")) ? (int)dr["Parent"] : 0;
            _groupName = (!dr.IsNull("Group_Name")) ? dr["Group_Name"].ToString() : string.Empty;
            _groupNameGenitiveCase = (!dr.IsNull("Group_Name_GenitiveCase")) ? dr["Group_Name_GenitiveCase"].ToString() : string.Empty;
            _groupCode = (!dr.IsNull("Group_Code")) ? dr["Group_Code"].ToString() : string.Empty;
            _availableForUse = (!dr.IsNull("AvailableForUse")) ? (bool)dr["AvailableForUse"] : true;
        }

        public CompetitionGroup(BinaryReader reader)
        {
            this.Read(reader);
        }

        /// <summary>
        /// Представление
        /// </summary>
        /// <returns>Значение</returns>
        public override string ToString()
        {
            // For example, Code "12" and Name "Paper" give "[12] Paper". A null or empty Code
            // gives just the Name, which may itself be null.
            if (string.IsNullOrEmpty(Code))
                return Name;
            return string.Format("[{0}] {1}", Code, Name);
        }

        #region IComparable Members

        /// <summary>
        /// Orders by Id only. obj must be a CompetitionGroup: another type throws
        /// InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (Id > ((CompetitionGroup)obj).Id)
                return 1;
            if (Id == ((CompetitionGroup)obj).Id)
                return 0;
            return -1;
        }

        #endregion

        #region Velvotra Serialization
        public override void Write(Stream stream)
        {
            // The new writer is kept in the inherited _writer field and is not disposed, which
            // leaves the stream open.
            this._writer = new BinaryWriter(stream);
            this.Write(_writer);
        }

        public override void Write(BinaryWriter writer)
        {
            // The row state goes first as an int, so Read can restore it before the data fields.
            writer.Write((int)this._rowState);
            writer.Write(this._groupId);
            // Null, empty and whitespace-only strings are all written as a false flag with no
            // text, so such a value comes back as null after a round trip. For example, Name "  "
            // is written as false and read back as null.
            writer.Write(!string.IsNullOrWhiteSpace(_groupName));
            if (!string.IsNullOrWhiteSpace(_groupName))
            {
                writer.Write(this._groupName);                
            }
            writer.Write(!string.IsNullOrWhiteSpace(_groupNameGenitiveCase));
            if (!string.IsNullOrWhiteSpace(_groupNameGenitiveCase))
            {
                writer.Write(this._groupNameGenitiveCase);                
            }
            writer.Write(!string.IsNullOrWhiteSpace(_groupCode));
            if (!string.IsNullOrWhiteSpace(_groupCode))
            {
                writer.Write(this._groupCode);                
            }
            // Parent and AvailableForUse have no flag and are always written. The two nullable
            // booleans get a presence flag so that null survives the round trip.
            writer.Write(this._parent);
            writer.Write(this._availableForUse);
            writer.Write(_isMedicalProductGroup != null);
            if (_isMedicalProductGroup != null)
            {
                writer.Write(_isMedicalProductGroup.Value);
            }
            writer.Write(_isDrugPurchaseGroup != null);
            if (_isDrugPurchaseGroup != null)
            {
                writer.Write(_isDrugPurchaseGroup.Value);
            }
            writer.Write(_isProduct);
            writer.Write(_isService);
        }

        public override void Read(Stream stream)
        {
            // The reader is kept in the inherited _reader field before the call delegates to
            // Read(BinaryReader).
            this._reader = new BinaryReader(stream);
            this.Read(_reader);
        }

        public override void Read(BinaryReader br)
        {
            // Must mirror Write(BinaryWriter) field by field; any added field has to go at the
            // same position in both.
            this._rowState = (DataRowState)br.ReadInt32();
            this._groupId = br.ReadInt32();
            // A false flag leaves the current value untouched. That value is null for an instance
            // built from a stream, but an earlier value survives when Read is called again on an
            // existing object.
            if (br.ReadBoolean())
            {
                this._groupName = br.ReadString();
            }
            if (br.ReadBoolean())
            {
                this._groupNameGenitiveCase = br.ReadString();
            }
            if (br.ReadBoolean())
            {
                this._groupCode = br.ReadString();
            }
            this._parent = br.ReadInt32();
            this._availableForUse = br.ReadBoolean();
            if (br.ReadBoolean())
            {
                _isMedicalProductGroup = br.ReadBoolean();
            }
            if (br.ReadBoolean())
            {
                _isDrugPurchaseGroup = br.ReadBoolean();
            }
            this._isProduct = br.ReadBoolean();
            this._isService = br.ReadBoolean();
            // The row state read first is passed to the inherited RowState property only after all
            // fields are loaded.
            this.RowState = this._rowState;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Id категории
        /// </summary>
        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _groupId; }
            set { _groupId = value; }
        }

        /// <summary>
        /// Имя категории
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _groupName; }
            set { _groupName = value; }
        }

        /// <summary>
        /// Наименование в родительном падеже
        /// </summary>
        [DataMember(Name = "NameGenitiveCase")]
        public string NameGenitiveCase
        {
            get { return _groupNameGenitiveCase; }
            set { _groupNameGenitiveCase = value; }
        }

        /// <summary>
        /// Код
        /// </summary>
        [DataMember(Name = "Code")]
        public string Code
        {
            get { return _groupCode; }
            set { _groupCode = value; }
        }

        /// <summary>
        /// Id категории-родителя
        /// </summary>
        [DataMember(Name = "Parent")]
        public int Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Доступно для использования
        /// </summary>
        [DataMember(Name = "AvailableForUse")]
        public bool AvailableForUse
        {
            get { return _availableForUse; }
            set { _availableForUse = value; }
        }

        /// <summary>
        /// Является ли группой закупки на медицинские изделия
        /// </summary>
        [DataMember(Name = "IsMedicalProductGroup")]
        public bool? IsMedicalProductGroup
        {
            // Nullable: null is kept apart from false and carried through the binary layout by its
            // own presence flag.
            get { return _isMedicalProductGroup; }
            set { _isMedicalProductGroup = value; }
        }

        /// <summary>
        /// Является ли группой закупки на вакцину
        /// </summary>
        [DataMember(Name = "IsDrugPurchaseGroup")]
        public bool? IsDrugPurchaseGroup
        {
            get { return _isDrugPurchaseGroup; }
            set { _isDrugPurchaseGroup = value; }
        }

        /// <summary>
        /// Является ли услугой
        /// </summary>
        [DataMember(Name = "IsService")]
        public bool IsService
        {
            get { return _isService; }
            set { _isService = value; }
        }

        /// <summary>
        /// Является ли товаром
        /// </summary>
        [DataMember(Name = "IsProduct")]
        public bool IsProduct
        {
            get { return _isProduct; }
            set { _isProduct = value; }
        }

        #endregion
    }
}
