/*
 * Defines LotCriteria, a lot criterion built on BaseDataClass. Every setter except StateFlag's
 * passes the new and current values to SetState before storing. Write emits the row state as an
 * int, then all fields in a fixed order; Read decodes them in that order and assigns RowState only
 * after the fields. Copy builds a new instance through the setters. LotCriteriaEqualityComparer
 * treats two criteria as equal when their CriteriaId values match.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using System.IO;
using System.Collections.Generic;

namespace Velvotra.Messages.Entities
{
	#region Потомки
    /// <summary>
    /// Implements ISerializableListItem, so OutRead can rebuild list elements from a stream.
    /// </summary>
    [DataContract]
    public class LotCriteria : BaseDataClass, ISerializableListItem
    {
        #region Поля

        [DataMember(Name = "_lotId")]
        private int _lotId = -1;

        [DataMember(Name = "_criteriaId")]
        private int _criteriaId = -1;

        [DataMember(Name = "_criteriaShortName")]
        private string _criteriaShortName = string.Empty;

        [DataMember(Name = "_criteria_Name")]
        private string _criteria_Name = "Новый показатель";

        [DataMember(Name = "_weighting_Factor")]
        private int _weighting_Factor = 0;
        [DataMember(Name = "_value")]
        private string _value = "0";

        [DataMember(Name = "_bestOfferType")]
        private int _bestOfferType = 1;
        [DataMember(Name = "_useRatingScale")]
        private bool _useRatingScale = false;
        [DataMember(Name = "_ratingScale")]
        private string _ratingScale = string.Empty;

        [DataMember(Name = "_proofDocuments")]
        private string _proofDocuments = string.Empty;

        [DataMember(Name = "_criteriaAddInfoType")]
        private string _criteriaAddInfoType = string.Empty;

        [DataMember(Name = "_comment")]
        private string _comment = string.Empty;

        [DataMember(Name = "_parent")]
        private int _parent = -1;

        /// <summary>
        /// Zero here is what makes IsNew true.
        /// </summary>
        [DataMember(Name = "_stateFlag")]
        private int _stateFlag = 0;

        [DataMember(Name = "_constraintNotSet")]
        private bool _constraintNotSet = false;

        [DataMember(Name = "_offerValue")]
        private string _offerValue = string.Empty;

        [DataMember(Name = "_maxValue")]
        private int _maxValue = 0;

        [DataMember(Name = "_type")]
        private int _type = 1;

        [DataMember(Name = "_hasIndicators")]
        private bool _hasIndicators = false;

        #endregion

        #region Конструкторы

        public LotCriteria()
        { }

        #endregion

        #region Свойства

        /// <summary>
        /// True only while StateFlag is 0, which holds for a fresh instance and for the result of
        /// Copy.
        /// </summary>
        public bool IsNew
        {
            get { return _stateFlag == 0; }
        }

        [DataMember(Name="LotId")]
        public int LotId
        {
            get { return _lotId; }
            set
            {
                // SetState runs before the assignment, so it receives the old value while the
                // field still holds it.
                this.SetState<int>(value, _lotId);
                _lotId = value;
            }
        }

		/// <summary>
		/// Num
		/// </summary>
        [DataMember(Name="CriteriaId")]
        public int CriteriaId
        {
            get { return _criteriaId; }
            set
            {
                this.SetState<int>(value, _criteriaId);
                _criteriaId = value;
            }
        }

		/// <summary>
		/// Name_Criteria
		/// </summary>
        [DataMember(Name="CriteriaShortName")]
        public string CriteriaShortName
        {
            get { return _criteriaShortName; }
            set
            {
                this.SetState<string>(value, _criteriaShortName);
                _criteriaShortName = value;
            }
        }

		/// <summary>
		/// Name_Criteria
		/// </summary>
        [DataMember(Name="CriteriaName")]
        public string CriteriaName
        {
            get { return _criteria_Name; }
            set
            {
                this.SetState<string>(value, _criteria_Name);
                _criteria_Name = value;
            }
        }

		/// <summary>
		/// Weighting_Factor
		/// </summary>
        [DataMember(Name="Weighting_Factor")]
        public int Weighting_Factor
        {
            get { return _weighting_Factor; }
            set
            {
                this.SetState<int>(value, _weighting_Factor);
                _weighting_Factor = value;
            }
        }

        /// <summary>
		/// Указываемые требования
		/// </summary>
        [DataMember(Name = "Value")]
        public string Value
        {
            get { return _value; }
            set
            {
                this.SetState<string>(value, _value);
                _value = value;
            }
        }

		/// <summary>
		/// BestOfferType
		/// </summary>
        [DataMember(Name="BestOfferType")]
        public int BestOfferType
        {
            get { return _bestOfferType; }
            set
            {
                this.SetState<int>(value, _bestOfferType);
                _bestOfferType = value;
            }
        }

		/// <summary>
		/// использовалась ли балльная шкала
		/// </summary>
        [DataMember(Name="UseRatingScale")]
        public bool UseRatingScale
        {
            get { return _useRatingScale; }
            set
            {
                this.SetState<bool>(value, _useRatingScale);
                _useRatingScale = value;
            }
        }
        /// <summary>
        /// RatingScale
        /// </summary>
        [DataMember(Name="RatingScale")]
        public string RatingScale
        {
            get { return _ratingScale; }
            set
            {
                this.SetState<string>(value, _ratingScale);
                _ratingScale = value;
            }
        }

		/// <summary>
		/// комментарий в случае отсутствия балльной шкалы
		/// </summary>
        [DataMember(Name="Comment")]
        public string Comment
        {
            get { return _comment; }
            set
            {
                this.SetState<string>(value, _comment);
                _comment = value;
            }
        }
        [DataMember(Name="ProofDocuments")]
        public string ProofDocuments
        {
            get { return _proofDocuments; }
            set
            {
                this.SetState<string>(value, _proofDocuments);
                _proofDocuments = value;
            }
        }

        [DataMember(Name="CriteriaAddInfoType")]
        public string CriteriaAddInfoType
        {
            get { return _criteriaAddInfoType; }
            set
            {
                this.SetState<string>(value, _criteriaAddInfoType);
                _criteriaAddInfoType = value;
            }
        }
        /// <summary>
        /// Unlike the other setters, this one skips SetState and stores the value directly.
        /// </summary>
        [DataMember(Name="StateFlag")]
        public int StateFlag
        {
            get { return _stateFlag; }
            set
            {
                _stateFlag = value;
            }
        }

		[DataMember(Name="Parent")]
		public int Parent
		{
			get { return _parent; }
			set
			{
				this.SetState<int>(value, _parent);
				_parent = value;
			}
		}
		
		/// <summary>
		/// отсутствие ограничения
		/// </summary>
		[DataMember(Name = "ConstraintNotSet")]
        public bool ConstraintNotSet
		{
			get { return _constraintNotSet; }
			set
			{
				this.SetState<bool>(value, _constraintNotSet);
				_constraintNotSet = value;
			}
		}
		/// <summary>
		/// OfferValue
		/// </summary>
		[DataMember(Name= "OfferValue")]
        public string OfferValue
		{
			get { return _offerValue; }
			set
			{
				this.SetState<string>(value, _offerValue);
				_offerValue = value;
			}
		}
		/// <summary>
		/// MaxValue
		/// </summary>
		[DataMember(Name="MaxValue")]
		public int MaxValue
		{
			get { return _maxValue; }
			set
			{
				this.SetState<int>(value, _maxValue);
				_maxValue = value;
			}
		}

		/// <summary>
		/// Тип поля на 4ст
		/// </summary>
		[DataMember(Name="Type")]
		public int Type
		{
			get { return _type; }
			set
			{
				this.SetState<int>(value, _type);
				_type = value;
			}
		}

		/// <summary>
		/// Выставлен признак, что есть индикаторы
		/// </summary>
		public bool HasIndicators
		{
			// The property has no DataMember attribute, but the _hasIndicators field does, so
			// DataContract serialization still carries the value.
			get { return _hasIndicators; }
			set
			{
				this.SetState<bool>(value, _hasIndicators);
				_hasIndicators = value;
			}
		}
        #endregion

        #region Методи ISerializable

        /// <summary>
        /// Конструктор inputFileStream
        /// </summary>
        /// <param name="stream">inputFileStream</param>
        public LotCriteria(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Запись
        /// </summary>
        /// <param name="stream">outputFileStream</param>
        public override void Write(Stream stream)
        {
            // _writer is an inherited field rather than a local, so it is replaced on each call.
            // Strings go out without presence flags, so every string field must be non-null here,
            // even though the setters accept null.
            _writer = new BinaryWriter(stream);
            // The row state goes out as a 4-byte int so that Read can decode it with ReadInt32 and
            // cast it back to DataRowState.
            _writer.Write((Int32)_rowState);
            _writer.Write(_lotId);
            _writer.Write(_criteriaId);
            _writer.Write(_criteriaShortName);
            _writer.Write(_criteria_Name);
            _writer.Write(_weighting_Factor);
            _writer.Write(_value);
            _writer.Write(_bestOfferType);
            _writer.Write(_useRatingScale);
            _writer.Write(_ratingScale);
            _writer.Write(_comment);
            _writer.Write(_parent);
            // StateFlag sits between Parent and ProofDocuments, an order Read must follow exactly.
            _writer.Write(_stateFlag);
            _writer.Write(_proofDocuments);
            _writer.Write(_criteriaAddInfoType);
			_writer.Write(_constraintNotSet);
			_writer.Write(_offerValue);
			_writer.Write(_maxValue);
			_writer.Write(_type);
			_writer.Write(_hasIndicators);
        }

        /// <summary>
        /// Чтение
        /// </summary>
        /// <param name="stream">inputFileStream</param>
        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // The row state is held in a local and applied only after all fields are read.
            var rowState = (DataRowState)_reader.ReadInt32();
            // Fields are assigned directly rather than through the setters, so no SetState call
            // happens while decoding.
            _lotId = _reader.ReadInt32();
            _criteriaId = _reader.ReadInt32();
            _criteriaShortName = _reader.ReadString();
            _criteria_Name = _reader.ReadString();
            _weighting_Factor = _reader.ReadInt32();
            _value = _reader.ReadString();
            _bestOfferType = _reader.ReadInt32();
            _useRatingScale = _reader.ReadBoolean();
            _ratingScale = _reader.ReadString();
            _comment = _reader.ReadString();
            _parent = _reader.ReadInt32();
            _stateFlag = _reader.ReadInt32();
            _proofDocuments = _reader.ReadString();
            _criteriaAddInfoType = _reader.ReadString();
			_constraintNotSet = _reader.ReadBoolean();
			_offerValue = _reader.ReadString();
			_maxValue = _reader.ReadInt32();
			_type = _reader.ReadInt32();
			_hasIndicators = _reader.ReadBoolean();
            // RowState is assigned after the field reads, so the decoded state is the last one
            // this method sets.
            RowState = rowState;
        }

        /// <summary>
        /// Чтение
        /// </summary>
        /// <param name="stream">inputFileStream</param>
        public ISerializableListItem OutRead(Stream stream)
        {
            // Returns a new instance decoded from the stream and leaves this one unchanged.
            return new LotCriteria(stream);
        }

        #endregion
        /// <summary>
        /// Assigns through the setters, so each value passes through SetState on the new object.
        /// CriteriaId and StateFlag are not copied, so the copy keeps CriteriaId -1 and StateFlag
        /// 0, which makes IsNew true.
        /// </summary>
        public LotCriteria Copy()
        {
            return new LotCriteria
            {
                LotId = LotId,
                CriteriaShortName = CriteriaShortName,
                CriteriaName = CriteriaName,
                Weighting_Factor = Weighting_Factor,
                Value = Value,
                BestOfferType = BestOfferType,
                UseRatingScale = UseRatingScale,
                RatingScale = RatingScale,
                Comment = Comment,
                ProofDocuments = ProofDocuments,
                CriteriaAddInfoType = CriteriaAddInfoType,
                Parent = Parent,
                ConstraintNotSet = ConstraintNotSet,
                OfferValue = OfferValue,
                MaxValue = MaxValue,
                Type = Type,
				HasIndicators = HasIndicators
            };
        }
    }

    #endregion
    /// <summary>
    /// Compares criteria only by CriteriaId, so two unsaved criteria that both still have -1 count
    /// as equal.
    /// </summary>
    [DataContract]
    public class LotCriteriaEqualityComparer : IEqualityComparer<LotCriteria>
    {
        public bool Equals(LotCriteria x, LotCriteria y)
        {
            return x.CriteriaId.Equals(y.CriteriaId);
        }

        public int GetHashCode(LotCriteria obj)
        {
            // Hashes the same key Equals compares, keeping the two consistent in sets and
            // dictionaries.
            return obj.CriteriaId.GetHashCode();
        }
    }
}
