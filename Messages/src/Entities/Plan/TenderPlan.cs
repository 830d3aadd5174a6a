/*
 * Holds one plan record with its customer, period, publication, approval and confirmation data,
 * and tracks edits through a UnitState. The tracked setters compare the old and new values and
 * call SetChanged only on a real change, which moves the state to Changed unless the object is
 * still Added. Delete and SetUnchanged set the state directly. The stream constructor and Write
 * share one binary layout in which each nullable value is a presence flag followed by the value
 * when set, most strings are written with null replaced by empty, and the state comes last. Values
 * also travel through data contract attributes, several under both a field name and a property
 * name.
 */
using System;
using System.IO;
using Velvotra.Common;
using Velvotra.Messages.Entities.Plan.Plan2014;
using Velvotra.Serialization;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Plan
{
    [DataContract]
    public class TenderPlan : ISerializable
    {
        /// <summary>
        /// A plan made by the default constructor keeps -1 until an id is set, and the binary
        /// format writes the id unchanged, so -1 survives a round trip.
        /// </summary>
        [DataMember(Name = "_id")]
        int _id = -1;

        [DataMember(Name = "_customerId")]
        int? _customerId;

        [DataMember(Name = "_approveDate")]
        DateTime? _approveDate;

        /// <summary>
        /// A value marked on both its field and its property is emitted twice under two names, here
        /// _status and Status.
        /// </summary>
        [DataMember(Name = "_status")]
        string _status = string.Empty;

        [DataMember(Name = "_oosId")]
        string _oosId = string.Empty;

        [DataMember(Name = "_planPeriodId")]
        int? _planPeriodId;

        [DataMember(Name = "_oosPublicDate")]
        DateTime? _oosPublicDate;

        //Номер плана графика закупок в ООС
        [DataMember(Name = "_oosTenderPlanReestrNumber")]
        string _oosTenderPlanReestrNumber;

        [DataMember(Name = "_providedNotPurchases")]
        bool _providedNotPurchases;

        [DataMember(Name = "_allowEditProvidedNotPurchases")]
        bool _allowEditProvidedNotPurchases;

        [DataMember(Name = "_annualVolume")]
        decimal? _annualVolume;

        [DataMember(Name = "_editRezumeId")]
        int? _editRezumeId;

        /// <summary>
        /// These fields are public, and assigning them directly skips the setters and so never
        /// calls SetChanged. Use the properties to keep State accurate.
        /// </summary>
        [DataMember(Name = "_responceContractServiceId")]
        public int? _responceContractServiceId;

        [DataMember(Name = "_responcePosition")]
        public string _responcePosition;

        [DataMember(Name = "_confirmUserId")]
        public string _confirmUserId;

        [DataMember(Name = "_confirmUserName")]
        public string _confirmUserName;

        [DataMember(Name = "_confirmPosition")]
        public string _confirmPosition;

        [DataMember(Name = "_confirmDate")]
        public DateTime? _confirmDate;

        [DataMember(Name = "_modificationConfirmDate")]
        public DateTime? _modificationConfirmDate;

        [DataMember(Name = "_sendFullInfo")]
        public bool _sendFullInfo;

        [DataMember(Name = "_autoAnnualVolume")]
        public bool _autoAnnualVolume;

        /// <summary>
        /// Neither this field nor ResponceUserName has a DataMember, so the name travels only in
        /// the binary format.
        /// </summary>
        string _responceUserName;

        [DataMember(Name = "Id")]
        public int Id { get => _id; set => _id = value; }

        //Идентификатор заказчика
        [DataMember(Name = "CustomerId")]
        public int? CustomerId { get => _customerId; set => _customerId = value; }

        [DataMember(Name = "ApproveDate")]
        public DateTime? ApproveDate
        {
            get { return _approveDate; }
            set
            {
                // Nullable comparison treats null and a value as different, so giving a date to a
                // plan that has none marks it changed. Assigning the same date again leaves State
                // as it was.
                if (_approveDate != value) SetChanged();
                _approveDate = value;
            }
        }

        //Идентификатор в ООС
        [DataMember(Name = "OOSId")]
        public string OOSId { get => _oosId; set => _oosId = value; }

        /// <summary>
        /// Assigning State directly bypasses the rule in SetChanged that keeps Added as Added.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        [DataMember(Name = "PlanPeriodId")]
        public int? PlanPeriodId { get => _planPeriodId; set => _planPeriodId = value; }

        [DataMember(Name = "StatusText")]
        public string StatusText { get; set; }

        [DataMember(Name = "Status")]
        public string Status { get => _status; set => _status = value; }

        //Наименование заказчика
        [DataMember(Name = "CustomerName")]
        public string CustomerName { get; set; }

        /// <summary>
        /// INN has no DataMember, so contract serialization drops it and only the binary format
        /// carries it.
        /// </summary>
        public string INN { get; set; }

        //Дата публикации в ООС
        [DataMember(Name = "OOSPublicDate")]
        public DateTime? OOSPublicDate { get => _oosPublicDate; set => _oosPublicDate = value; }

        //Номер плана графика закупок в ООС
        [DataMember(Name = "OOSTenderPlanReestrNumber")]
        public string OOSTenderPlanReestrNumber { get => _oosTenderPlanReestrNumber; set => _oosTenderPlanReestrNumber = value; }

        //Возможность редактирования признака "не формируется"
        [DataMember(Name = "AllowEditProvidedNotPurchases")]
        public bool AllowEditProvidedNotPurchases { get => _allowEditProvidedNotPurchases; set => _allowEditProvidedNotPurchases = value; }

        //Признак "не формируется"
        [DataMember(Name = "ProvidedNotPurchases")]
        public bool ProvidedNotPurchases
        {
            get { return _providedNotPurchases; }
            set
            {
                if (_providedNotPurchases != value) SetChanged();
                _providedNotPurchases = value;
            }
        }

        //Бюджет ГРБС на год
        [DataMember(Name = "AnnualVolume")]
        public decimal? AnnualVolume
        {
            get { return _annualVolume; }
            set
            {
                if (_annualVolume != value) SetChanged();
                _annualVolume = value;
            }
        }

        //Идентификатор проекта плана 
        [DataMember(Name = "EditRezumeId")]
        public int? EditRezumeId
        {
            get { return _editRezumeId; }
            set
            {
                if (_editRezumeId != value) SetChanged();
                _editRezumeId = value;
            }
        }

        //Признак необходимости изменить проект плана
        [DataMember(Name = "NeedEditRezume")]
        public bool NeedEditRezume { get; set; }

        //Можно редактировать проект
        [DataMember(Name = "AllowEdit")]
        public bool AllowEdit { get; set; }

        //Наименование планового периода
        [DataMember(Name = "PlanPeriodName")]
        public string PlanPeriodName { get; set; }

        /// <summary>
        /// Дата последней публикации в ООС
        /// </summary>
        [DataMember(Name = "OOSLastPublicDate")]
        public DateTime? OOSLastPublicDate { get; set; }

        [DataMember(Name = "AllowChange")]
        public bool AllowChange { get; set; }

        /// <summary>
        /// Уровень ГРБС
        /// </summary>
        [DataMember(Name = "Level")]
        public int Level { get; set; }

        /// <summary>
        /// Является публичной версией плана
        /// </summary>
        [DataMember(Name = "IsPublicVersion")]
        public string IsPublicVersion { get; set; }

        /// <summary>
        /// Версия плана закупок была отправлена в ООС (true - да, false - нет )
        /// </summary>
        [DataMember(Name = "IsSentToOOS")]
        public bool IsSentToOOS { get; set; }

        //Идентификатор договора ответственного за формирования плана
        [DataMember(Name = "ResponceContractServiceId")]
        public int? ResponceContractServiceId
        {
            get { return _responceContractServiceId; }
            set
            {
                if (_responceContractServiceId != value) SetChanged();
                _responceContractServiceId = value;
            }
        }

        //ФИО ответственного за формирования плана
        public string ResponceUserName
        {
            get { return _responceUserName; }
            set 
            {
                // String != compares contents, so assigning an equal string held in another
                // instance does not mark the plan changed.
                if (_responceUserName != value) SetChanged();
                _responceUserName = value;
            }
        }

        //Должность ответственного за формирования плана
        [DataMember(Name = "ResponcePosition")]
        public string ResponcePosition
        {
            get { return _responcePosition; }
            set
            {
                if (_responcePosition != value) SetChanged();
                _responcePosition = value;
            }
        }

        [DataMember(Name = "ConfirmUserId")]
        public string ConfirmUserId
        {
            get { return _confirmUserId; }
            set
            {
                if (_confirmUserId != value) SetChanged();
                _confirmUserId = value;
            }
        }

        [DataMember(Name = "ConfirmUserName")]
        public string ConfirmUserName
        {
            get { return _confirmUserName; }
            set
            {
                if (_confirmUserName != value) SetChanged();
                _confirmUserName = value;
            }
        }

        [DataMember(Name = "ConfirmPosition")]
        public string ConfirmPosition
        {
            get { return _confirmPosition; }
            set
            {
                if (_confirmPosition != value) SetChanged();
                _confirmPosition = value;
            }
        }

        [DataMember(Name = "ConfirmDate")]
        public DateTime? ConfirmDate
        {
            get { return _confirmDate; }
            set
            {
                if (_confirmDate != value) SetChanged();
                _confirmDate = value;
            }
        }

        [DataMember(Name = "ModificationConfirmDate")]
        public DateTime? ModificationConfirmDate
        {
            get { return _modificationConfirmDate; }
            set
            {
                if (_modificationConfirmDate != value) SetChanged();
                _modificationConfirmDate = value;
            }
        }

        [DataMember(Name = "SendFullInfo")]
        public bool SendFullInfo
        {
            get { return _sendFullInfo; }
            set
            {
                if (_sendFullInfo != value) SetChanged();
                _sendFullInfo = value;
            }
        }

        /// <summary>
        /// The property has no DataMember, but its field does, so contract serialization still
        /// carries the value under the field name.
        /// </summary>
        public bool AutoAnnualVolume
        {
            get { return _autoAnnualVolume; }
            set
            {
                if (_autoAnnualVolume != value) SetChanged();
                _autoAnnualVolume = value;
            }
        }

        public TenderPlan()
        {
            // A new plan starts as Added, and SetChanged keeps that state, so setting properties
            // on it does not turn it into Changed.
            State = UnitState.Added;
        }

        /// <summary>
        /// Fields are assigned directly rather than through the setters, so reading never calls
        /// SetChanged, and the state is taken from the stream at the end. Each read here must match
        /// the type and position of the matching write in Write, or every later field is misread.
        /// </summary>
        public TenderPlan(Stream stream)
        {
            var reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            if (reader.ReadBoolean()) _customerId = reader.ReadInt32();
            if (reader.ReadBoolean()) _planPeriodId = reader.ReadInt32();
            // Write replaces null with an empty string, so these strings come back empty rather
            // than null.
            CustomerName = reader.ReadString();
            PlanPeriodName = reader.ReadString();
            INN = reader.ReadString();
            _status = reader.ReadString();
            StatusText = reader.ReadString();
            _oosId = reader.ReadString();
            _oosTenderPlanReestrNumber = reader.ReadString();
            // Dates go through IOUtils in both directions, so reading and writing must use its
            // matching pair of methods.
            if (reader.ReadBoolean()) _oosPublicDate = IOUtils.ReadDateTime(reader);
            if (reader.ReadBoolean()) _approveDate = IOUtils.ReadDateTime(reader);
            _providedNotPurchases = reader.ReadBoolean();
            _allowEditProvidedNotPurchases = reader.ReadBoolean();
            if (reader.ReadBoolean()) _annualVolume = reader.ReadDecimal();
            if (reader.ReadBoolean()) _editRezumeId = reader.ReadInt32();
            NeedEditRezume = reader.ReadBoolean();
            AllowEdit = reader.ReadBoolean();
            AllowChange = reader.ReadBoolean();
            Level = reader.ReadInt32();
            if (reader.ReadBoolean()) OOSLastPublicDate = IOUtils.ReadDateTime(reader);
            IsPublicVersion = reader.ReadString();
            IsSentToOOS = reader.ReadBoolean();
            if (reader.ReadBoolean()) _responceContractServiceId = reader.ReadInt32();
            _responcePosition = reader.ReadString();
            _responceUserName = reader.ReadString();
            // This is the only string written with a presence flag, so a null confirming user id
            // stays null after a round trip, while the other strings come back empty.
            if (reader.ReadBoolean()) _confirmUserId = reader.ReadString();
            _confirmPosition = reader.ReadString();
            _confirmUserName = reader.ReadString();
            if (reader.ReadBoolean()) _confirmDate = IOUtils.ReadDateTime(reader);
            if (reader.ReadBoolean()) _modificationConfirmDate = IOUtils.ReadDateTime(reader);
            _sendFullInfo = reader.ReadBoolean();
            _autoAnnualVolume = reader.ReadBoolean();
            // The Int32 is cast back without a range check, so any number in the stream becomes a
            // UnitState, even one with no named member.
            State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            // The id is written raw, with no presence flag and no mapping of special values.
            writer.Write(_id);
            
            writer.Write(_customerId.HasValue);
            if (_customerId.HasValue) writer.Write(_customerId.Value);

            writer.Write(_planPeriodId.HasValue);
            if (_planPeriodId.HasValue) writer.Write(_planPeriodId.Value);

            // BinaryWriter rejects null strings, which is why each string here is passed through
            // ?? string.Empty.
            writer.Write(CustomerName ?? string.Empty);
            writer.Write(PlanPeriodName ?? string.Empty);
            writer.Write(INN ?? string.Empty);
            writer.Write(_status ?? string.Empty);
            writer.Write(StatusText ?? string.Empty);
            writer.Write(_oosId ?? string.Empty);
            writer.Write(_oosTenderPlanReestrNumber ?? string.Empty);
           
            writer.Write(_oosPublicDate.HasValue);
            if (_oosPublicDate.HasValue) IOUtils.Write(writer, _oosPublicDate.Value);

            writer.Write(_approveDate.HasValue);
            if (_approveDate.HasValue) IOUtils.Write(writer, _approveDate.Value);

            writer.Write(_providedNotPurchases);
            writer.Write(_allowEditProvidedNotPurchases);

            writer.Write(_annualVolume.HasValue);
            if (_annualVolume.HasValue) writer.Write(_annualVolume.Value);

            writer.Write(_editRezumeId.HasValue);
            if (_editRezumeId.HasValue) writer.Write(_editRezumeId.Value);

            writer.Write(NeedEditRezume);
            writer.Write(AllowEdit);
            writer.Write(AllowChange);

            writer.Write(Level);
            writer.Write(OOSLastPublicDate.HasValue);
            if (OOSLastPublicDate.HasValue) IOUtils.Write(writer, OOSLastPublicDate.Value);

            writer.Write(IsPublicVersion ?? string.Empty);
            writer.Write(IsSentToOOS);

            // From here Write reads through the properties. Their getters return the backing
            // fields, so the bytes are the same as reading the fields directly.
            writer.Write(ResponceContractServiceId.HasValue);
            if (ResponceContractServiceId.HasValue) writer.Write(ResponceContractServiceId.Value);

            writer.Write(ResponcePosition ?? string.Empty);
            writer.Write(ResponceUserName ?? string.Empty);

            writer.Write(ConfirmUserId != null);
            if (ConfirmUserId != null) writer.Write(ConfirmUserId);

            writer.Write(ConfirmPosition ?? string.Empty);
            writer.Write(ConfirmUserName ?? string.Empty);

            writer.Write(ConfirmDate.HasValue);
            if (ConfirmDate.HasValue) IOUtils.Write(writer, ConfirmDate.Value);

            writer.Write(ModificationConfirmDate.HasValue);
            if (ModificationConfirmDate.HasValue) IOUtils.Write(writer, ModificationConfirmDate.Value);

            writer.Write(SendFullInfo);
            writer.Write(AutoAnnualVolume);
            // State goes last, matching the final read in the stream constructor.
            writer.Write((int)State);
        }

        /// <summary>
        /// Only marks the plan. Nothing is removed or written here.
        /// </summary>
        public void Delete()
        {
            State = UnitState.Deleted;
        }

        /// <summary>
        /// Any state other than Added becomes Changed, including Deleted. Example: after Delete(),
        /// setting ApproveDate to a new date leaves State as Changed rather than Deleted.
        /// </summary>
        public void SetChanged()
        {
            //Если объект только создали, то меняться он не может, так как пользователь 
            //при создании не имеет доступа к свойствам объекта - добавляем объект с необходимыми данными
            if (State != UnitState.Added)
                State = UnitState.Changed;
        }

        /// <summary>
        /// Resets the state from any value, including Added and Deleted.
        /// </summary>
        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }
    }
}
