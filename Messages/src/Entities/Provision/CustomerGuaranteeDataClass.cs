/*
 * Holds one customer's guarantee data for a lot: who the customer is, the customer's sums, the
 * guarantee percent and sum, bank details, free text, generated additional text and a list of
 * account records. Each editable setter raises PropertyChanged for itself and for IsChanged.
 * IsChanged compares current values against a snapshot that only ApplyChanges creates, so it
 * reports false until ApplyChanges has run. The AdditionalGuaranteeInformation getter fills a
 * blank text from named parameters chosen by the parent lot's guarantee type, and GuaranteeSumm
 * can blank that text so it is rebuilt. Read and Write move the editable fields and the account
 * list through a stream in one fixed order.
 */
using Velvotra.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.Provision
{
    /// <summary>
    /// Данные обеспечения заявки клиента
    /// </summary>
    public class CustomerGuaranteeDataClass : BaseDataClass, INotifyPropertyChanged
    {
        /// <summary>
        /// Данные обеспечения
        /// </summary>
        public CustomerGuaranteeDataClass GuaranteeData { get { return RowState == DataRowState.Deleted ? null : this; } }

        /// <summary>
        /// Родительский лот
        /// </summary>
        public LotGuaranteesDataClass ParentObject { get; set; }

        /// <summary>
        /// Идентификатор обеспечения
        /// </summary>
        private int? _guaranteeId;
        /// <summary>
        /// Идентификатор обеспечения
        /// </summary>
        public int? GuaranteeId
        {
            get
            {
                return _guaranteeId;
            }
            set
            {
                // Every editable setter follows this pattern. When the new value equals the stored
                // one, nothing is assigned or raised, so reassigning a value never notifies
                // bindings. On a real change the property's own name and IsChanged are raised.
                // This setter also raises CanCreateGuarantee, because that property is computed
                // from GuaranteeId.
                if (value != _guaranteeId)
                {
                    _guaranteeId = value;
                    OnPropertyChanged("GuaranteeId");
                    OnPropertyChanged("CanCreateGuarantee");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Идентификатор связанного с обеспечением клиента
        /// </summary>
        private int _customerId;
        /// <summary>
        /// Идентификатор связанного с обеспечением клиента
        /// </summary>
        public int CustomerId
        {
            get
            {
                return _customerId;
            }
            set
            {
                // CustomerId is a plain int, so unlike GuaranteeId it has no absent state, and
                // Read always reads it from the stream.
                if (value != _customerId)
                {
                    _customerId = value;
                    OnPropertyChanged("CustomerId");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Полное наименование связанного с обеспечением клиента
        /// </summary>
        private string _customerFullName;
        /// <summary>
        /// Полное наименование связанного с обеспечением клиента
        /// </summary>
        public string CustomerFullName
        {
            get
            {
                return _customerFullName;
            }
            set
            {
                // String != compares by value, so assigning an equal string that is a different
                // instance raises nothing, while changing null to an empty string counts as a
                // change.
                if (value != _customerFullName)
                {
                    _customerFullName = value;
                    OnPropertyChanged("CustomerFullName");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Краткое наименование связанного с обеспечением клиента
        /// </summary>
        private string _customerShortName;
        /// <summary>
        /// Краткое наименование связанного с обеспечением клиента
        /// </summary>
        public string CustomerShortName
        {
            get
            {
                return _customerShortName;
            }
            set
            {
                if (value != _customerShortName)
                {
                    _customerShortName = value;
                    OnPropertyChanged("CustomerShortName");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Сумма цен в рублях для клиента
        /// </summary>
        private decimal _customerPositionsSumm;
        /// <summary>
        /// Сумма цен в рублях для клиента
        /// </summary>
        public decimal CustomerPositionsSumm
        {
            get
            {
                return _customerPositionsSumm;
            }
            set
            {
                // Decimal equality ignores scale: assigning 100.00 over a stored 100.0 counts as
                // equal, so the stored value stays 100.0 and nothing is raised.
                if (value != _customerPositionsSumm)
                {
                    _customerPositionsSumm = value;
                    OnPropertyChanged("CustomerPositionsSumm");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Сумма цен во всех валютах для клиента
        /// </summary>
        private decimal _customerQualifiersSumm;
        /// <summary>
        /// Сумма цен во всех валютах для клиента
        /// </summary>
        public decimal CustomerQualifiersSumm
        {
            get
            {
                return _customerQualifiersSumm;
            }
            set
            {
                if (value != _customerQualifiersSumm)
                {
                    _customerQualifiersSumm = value;
                    OnPropertyChanged("CustomerQualifiersSumm");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Процент обеспечения
        /// </summary>
        private decimal _percent;
        /// <summary>
        /// Процент обеспечения
        /// </summary>
        public decimal Percent
        {
            get
            {
                return _percent;
            }
            set
            {
                // No range check is made, so negative percents and percents above 100 are stored
                // as given.
                if (value != _percent)
                {
                    _percent = value;
                    OnPropertyChanged("Percent");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Прочая информация
        /// </summary>
        private string _otherInformation;
        /// <summary>
        /// Прочая информация
        /// </summary>
        public string OtherInformation
        {
            get
            {
                return _otherInformation;
            }
            set
            {
                if (value != _otherInformation)
                {
                    _otherInformation = value;
                    OnPropertyChanged("OtherInformation");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Сумма обеспечения
        /// </summary>
        private decimal _guaranteeSumm;
        /// <summary>
        /// Сумма обеспечения
        /// </summary>
        public decimal GuaranteeSumm
        {
            get
            {
                return _guaranteeSumm;
            }
            set
            {
                if (value != _guaranteeSumm)
                {
                    _guaranteeSumm = value;
                    OnPropertyChanged("GuaranteeSumm");
                    OnPropertyChanged("IsChanged");


                    // Очищаем дополнительную информацию для пересчёта
                    if (SystemUUID.IsRalrolioRepublic)
                    {
                        // Only when SystemUUID.IsRalrolioRepublic is set, the cached text is
                        // blanked so the next getter call rebuilds it, including the
                        // {sumGuarantee} substitution with the new sum. The field is written
                        // directly, which skips the property setter and its notifications.
                        _additionalGuaranteeInformation = "";
                    }

                    // This is raised in every mode, so bindings re-read the getter. Outside that
                    // mode the cached text is kept, and the re-read returns it unchanged unless it
                    // is blank.
                    OnPropertyChanged("AdditionalGuaranteeInformation");
                }
            }
        }

        /// <summary>
        /// Лицевой счёт
        /// </summary>
        private string _personalAccount;
        /// <summary>
        /// Лицевой счёт
        /// </summary>
        public string PersonalAccount
        {
            get
            {
                return _personalAccount;
            }
            set
            {
                if (value != _personalAccount)
                {
                    _personalAccount = value;
                    OnPropertyChanged("PersonalAccount");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Расчетный счёт
        /// </summary>
        private string _settlementAccount;
        /// <summary>
        /// Расчетный счёт
        /// </summary>
        public string SettlementAccount
        {
            get
            {
                return _settlementAccount;
            }
            set
            {
                if (value != _settlementAccount)
                {
                    _settlementAccount = value;
                    OnPropertyChanged("SettlementAccount");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// БИК
        /// </summary>
        private string _bic;
        /// <summary>
        /// БИК
        /// </summary>
        public string BIC
        {
            get
            {
                return _bic;
            }
            set
            {
                if (value != _bic)
                {
                    _bic = value;
                    OnPropertyChanged("BIC");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Корреспондентский счет
        /// </summary>
        private string _correspondentAccount;
        /// <summary>
        /// Корреспондентский счет
        /// </summary>
        public string CorrespondentAccount
        {
            get
            {
                return _correspondentAccount;
            }
            set
            {
                if (_correspondentAccount != value)
                {
                    _correspondentAccount = value;
                    OnPropertyChanged("CorrespondentAccount");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Наименование банка
        /// </summary>
        private string _bankName;
        /// <summary>
        /// Наименование банка
        /// </summary>
        public string BankName
        {
            get
            {
                return _bankName;
            }
            set
            {
                if (value != _bankName)
                {
                    _bankName = value;
                    OnPropertyChanged("BankName");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Дополнительная информация об обеспечении(для счетов формата 16)
        /// </summary>
        private string _additionalGuaranteeInformation;
        /// <summary>
        /// Дополнительная информация об обеспечении(для счетов формата 16)
        /// </summary>
        public string AdditionalGuaranteeInformation
        {
            get
            {
                // Text is generated only for a guarantee with an id and only while the cached text
                // is null, empty or whitespace. Once filled, the cached value is returned on later
                // reads without consulting the parameters again.
                if (GuaranteeId.HasValue && string.IsNullOrWhiteSpace(_additionalGuaranteeInformation))
                {
                    // Contract guarantees first take the plain description parameter. The branch
                    // below may then overwrite it with the augmented text.
                    if (ParentObject.GuaranteeTypeId == (int)Constants.GuaranteeType.ContractGuarantee && !string.IsNullOrEmpty(Parameters.Instance.GetValue("ContractGuaranteeDescriptionText")))
                    {
                        _additionalGuaranteeInformation = Parameters.Instance.GetValue("ContractGuaranteeDescriptionText");
                    }

                    // The augmented text replaces the plain one only in
                    // SystemUUID.IsRalrolioRepublic mode and only when that parameter is
                    // non-empty. Otherwise the plain text from the step above stays.
                    if (ParentObject.GuaranteeTypeId == (int)Constants.GuaranteeType.ContractGuarantee &&
                        !string.IsNullOrEmpty(Parameters.Instance.GetValue("ContractGuaranteeDescriptionTextAugmented")) && SystemUUID.IsRalrolioRepublic)
                    {
                        // GuaranteeData is null only for a deleted row, so this check excludes
                        // deleted rows. Both the != 0 test and HasValue are needed, because a null
                        // percent also passes != 0. The parent lot must additionally use
                        // advance-payment treasury support and have IsTreasureSupport set.
                        if (GuaranteeData != null && GuaranteeData.PrepaymentGuaranteePercent != 0 &&
                            GuaranteeData.PrepaymentGuaranteePercent.HasValue &&
                            ParentObject.TreasurySupportType == Constants.TreasurySupportType.SettlementsUnderTermsOfAdvancePaymentsTreasurySupport &&
                            ParentObject.IsTreasureSupport)
                        {
                            // As an example, with GuaranteeSumm 1500.00 and a prepayment percent
                            // of 30, "{sumGuarantee}" becomes 1500.00 and "{procentGuarantee}"
                            // becomes 30. Decimal ToString keeps the stored scale and uses the
                            // current culture's decimal separator, so the text can read 1500,00
                            // under some cultures.
                            _additionalGuaranteeInformation = Parameters.Instance.GetValue("ContractGuaranteeDescriptionTextAugmented")?.Replace("{sumGuarantee}", GuaranteeSumm.ToString())
                                                                                                                                      .Replace("{procentGuarantee}", GuaranteeData.PrepaymentGuaranteePercent.ToString());
                        }
                    }


                    // Offer and warranty guarantees each take their own description parameter.
                    // These types differ from the contract type, so at most one of the three
                    // groups applies to a given parent.
                    if (ParentObject.GuaranteeTypeId == (int)Constants.GuaranteeType.OfferGuarantee && !string.IsNullOrEmpty(Parameters.Instance.GetValue("OfferGuaranteeDescriptionText")))
                    {
                        _additionalGuaranteeInformation = Parameters.Instance.GetValue("OfferGuaranteeDescriptionText");
                    }
                    else if (ParentObject.GuaranteeTypeId == (int)Constants.GuaranteeType.WarrantyGuarantee && !string.IsNullOrEmpty(Parameters.Instance.GetValue("WarrantyGuaranteeDescriptionText")))
                    {
                        _additionalGuaranteeInformation = Parameters.Instance.GetValue("WarrantyGuaranteeDescriptionText");
                    }
                }
                // When the getter fills the field, no PropertyChanged is raised. IsChanged
                // compares this same field, so a freshly generated text can make IsChanged true
                // against a snapshot that held a blank value.
                return _additionalGuaranteeInformation;
            }
            set
            {
                // Assigning an empty or whitespace value lets the getter regenerate the text on
                // its next read, provided GuaranteeId has a value.
                if (value != _additionalGuaranteeInformation)
                {
                    _additionalGuaranteeInformation = value;
                    OnPropertyChanged("AdditionalGuaranteeInformation");
                    OnPropertyChanged("IsChanged");
                }
            }
        }

        /// <summary>
        /// Информация о счетах
        /// </summary>
        public List<AccountInformationDataClass> AccountsInformation { get; set; } = new List<AccountInformationDataClass>();

        /// <summary>
        /// Данные обеспечения(неизменённые)
        /// </summary>
        private CustomerGuaranteeDataClass _originalData;

        /// <summary>
        /// Признак того, что данные обеспечения изменены
        /// </summary>
        public bool IsChanged
        {
            get
            {
                // Until ApplyChanges has created the snapshot, nothing is ever reported as
                // changed.
                if (_originalData == null)
                    return false;
                // The additional text is compared field to field rather than through the property,
                // so this check never triggers the getter's parameter lookup. The delivery,
                // service and prepayment amounts below are not part of this comparison, and
                // neither is AccountsInformation.
                return _originalData._additionalGuaranteeInformation != _additionalGuaranteeInformation ||
                    _originalData.BIC != BIC ||
                    _originalData.CorrespondentAccount != CorrespondentAccount ||
                    _originalData.BankName != BankName ||
                    _originalData.CustomerFullName != CustomerFullName ||
                    _originalData.CustomerId != CustomerId ||
                    _originalData.CustomerPositionsSumm != CustomerPositionsSumm ||
                    _originalData.CustomerQualifiersSumm != CustomerQualifiersSumm ||
                    _originalData.CustomerShortName != CustomerShortName ||
                    _originalData.GuaranteeId != GuaranteeId ||
                    _originalData.GuaranteeSumm != GuaranteeSumm ||
                    _originalData.OtherInformation != OtherInformation ||
                    _originalData.Percent != Percent ||
                    _originalData.PersonalAccount != PersonalAccount ||
                    _originalData.SettlementAccount != SettlementAccount;
            }
            // This setter discards any assigned value; the result is always recomputed from the
            // fields.
            private set
            {
                // ignored
            }
        }

        /// <summary>
        /// Возможно ли создавать обеспечение
        /// </summary>
        public bool CanCreateGuarantee
        {
            get
            {
                // Creating a guarantee is allowed when no guarantee id is set, or when the row is
                // deleted even if an id is still present.
                return !GuaranteeId.HasValue || RowState == DataRowState.Deleted;
            }
            private set
            {
                // ignored
            }
        }

        /// <summary>
        /// Создание экземпляра класса
        /// </summary>
        public CustomerGuaranteeDataClass()
        {
            // These assignments go through the setters, so each string field starts as an empty
            // string rather than null. Because no snapshot exists yet, IsChanged stays false.
            // GuaranteeId is null, so the additional-text getter generates nothing.
            AdditionalGuaranteeInformation = string.Empty;
            PersonalAccount = string.Empty;
            SettlementAccount = string.Empty;

            BIC = string.Empty;
            CorrespondentAccount = string.Empty;
            BankName = string.Empty;
            OtherInformation = string.Empty;
        }

        /// <summary>
        /// Создание экземпляра класса
        /// </summary>
        /// <param name="stream">
        /// Поток, из которого выполняется чтение
        /// </param>
        public CustomerGuaranteeDataClass(Stream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// Применение сделанных в данных изменений
        /// </summary>
        public override void ApplyChanges()
        {
            // The base step runs first. The snapshot is then taken, so IsChanged compares against
            // the values as of this call.
            base.ApplyChanges();

            // The snapshot is built with the parameterless constructor, so its strings start empty
            // before CopyData fills it from this object.
            _originalData = new CustomerGuaranteeDataClass();
            CopyData(this, _originalData);
        }

        #region Реализация интерфейса INotifyPropertyChanged
        /// <summary>
        /// Событие изменения поля объекта
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Уведомление об изменении свойства изменяемого поле класса
        /// </summary>
        /// <param name="propertyName">
        /// Имя свойства, поменявшего свое значение
        /// </param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, the notification is simply dropped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Перезагружает информацию о данных обеспечения
        /// </summary>
        public void RefreshGusranteeData()
        {
            // This re-announces the properties computed from RowState, ParentObject and
            // parameters, none of which raise a notification of their own in this class. Bindings
            // can then pick up a new parent lot or row state.
            OnPropertyChanged("GuaranteeData");
            OnPropertyChanged("AdditionalGuaranteeInformation");
            OnPropertyChanged("CanCreateGuarantee");
        }

        /// <summary>
        /// Сумма обеспечения контракта
        /// </summary>
        private decimal? _deliveryGuaranteeSum;
        /// <summary>
        /// Сумма обеспечения контракта
        /// </summary>
        public decimal? DeliveryGuaranteeSum
        {
            get
            {
                return _deliveryGuaranteeSum;
            }
            set
            {
                // The delivery, service and prepayment amounts raise a notification on every
                // assignment, even an equal one. They do not raise IsChanged, and Read and Write
                // do not include them.
                _deliveryGuaranteeSum = value;
                OnPropertyChanged("DeliveryGuaranteeSum");
            }
        }

        /// <summary>
        /// Процент обеспечения контракта
        /// </summary>
        private decimal? _deliveryGuaranteePercent;
        /// <summary>
        /// Процент обеспечения контракта
        /// </summary>
        public decimal? DeliveryGuaranteePercent
        {
            get
            {
                return _deliveryGuaranteePercent;
            }
            set
            {
                _deliveryGuaranteePercent = value;
                OnPropertyChanged("DeliveryGuaranteePercent");
            }
        }

        /// <summary>
        /// Сумма обеспечения гарантийного обязательства
        /// </summary>
        private decimal? _serviceGuaranteeSum;
        /// <summary>
        /// Сумма обеспечения гарантийного обязательства
        /// </summary>
        public decimal? ServiceGuaranteeSum
        {
            get
            {
                return _serviceGuaranteeSum;
            }
            set
            {
                _serviceGuaranteeSum = value;
                OnPropertyChanged("ServiceGuaranteeSum");
            }
        }

        /// <summary>
        /// Процент обеспечения гарантийного обязательства
        /// </summary>
        private decimal? _serviceGuaranteePercent;
        /// <summary>
        /// Процент обеспечения гарантийного обязательства
        /// </summary>
        public decimal? ServiceGuaranteePercent
        {
            get
            {
                return _serviceGuaranteePercent;
            }
            set
            {
                _serviceGuaranteePercent = value;
                OnPropertyChanged("ServiceGuaranteePercent");
            }
        }

        /// <summary>
        /// Процент предварительной оплаты из ссв
        /// </summary>
        private decimal? _prepaymentGuaranteePercent;
        /// <summary>
        /// Процент предварительной оплаты из ссв
        /// </summary>
        public decimal? PrepaymentGuaranteePercent
        {
            get
            {
                return _prepaymentGuaranteePercent;
            }
            set
            {
                _prepaymentGuaranteePercent = value;
                OnPropertyChanged("PrepaymentGuaranteePercent");
            }
        }

        /// <summary>
        /// Сумма на оказание услуг
        /// </summary>
        private decimal? _serviceSum;
        /// <summary>
        /// Сумма на оказание услуг
        /// </summary>
        public decimal? ServiceSum
        {
            get
            {
                return _serviceSum;
            }
            set
            {
                _serviceSum = value;
                OnPropertyChanged("ServiceSum");
            }
        }

        /// <summary>
        /// Сумма на поставку оборудования
        /// </summary>
        private decimal? _deliverySum;
        /// <summary>
        /// Сумма на поставку оборудования
        /// </summary>
        public decimal? DeliverySum
        {
            get
            {
                return _deliverySum;
            }
            set
            {
                _deliverySum = value;
                OnPropertyChanged("DeliverySum");
            }
        }

        /// <summary>
        /// Чтение данных
        /// </summary>
        /// <param name="stream">
        /// Поток, из которого выполняется чтение
        /// </param>
        public override void Read(Stream stream)
        {
            base.Read(stream);
            // The flag tells whether an id follows. When it is false, no id is read and
            // GuaranteeId keeps whatever value it already had.
            if (_reader.ReadBoolean())
            {
                GuaranteeId = _reader.ReadInt32();
            }
            CustomerId = _reader.ReadInt32();
            CustomerFullName = _reader.ReadString();
            CustomerShortName = _reader.ReadString();
            CustomerPositionsSumm = _reader.ReadDecimal();
            Percent = _reader.ReadDecimal();
            OtherInformation = _reader.ReadString();
            // GuaranteeSumm is read before the additional text. Its setter may blank that text in
            // SystemUUID.IsRalrolioRepublic mode, and the stream value read afterwards then
            // replaces the blank.
            GuaranteeSumm = _reader.ReadDecimal();
            PersonalAccount = _reader.ReadString();
            SettlementAccount = _reader.ReadString();
            BIC = _reader.ReadString();
            CorrespondentAccount = _reader.ReadString();
            BankName = _reader.ReadString();
            // This order must stay field for field identical to Write. Any reordering shifts every
            // later value in the stream.
            AdditionalGuaranteeInformation = _reader.ReadString();
            CustomerQualifiersSumm = _reader.ReadDecimal();

            // Each account record reads itself from the same stream right after the count. Records
            // are appended to the existing list, which is not cleared here.
            int count = _reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                AccountsInformation.Add(new AccountInformationDataClass(stream));
            }
        }

        /// <summary>
        /// Запись данных в поток
        /// </summary>
        /// <param name="stream">
        /// Поток данных, в который выполняется запись
        /// </param>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            // A presence flag precedes the id so Read knows whether an Int32 follows. A null
            // GuaranteeId therefore costs only the flag.
            _writer.Write(GuaranteeId.HasValue);
            if (GuaranteeId.HasValue)
            {
                _writer.Write(GuaranteeId.Value);
            }
            _writer.Write(CustomerId);
            // Null strings are written as empty strings, so after a round trip Read yields an
            // empty string where null was.
            _writer.Write(CustomerFullName ?? string.Empty);
            _writer.Write(CustomerShortName ?? string.Empty);
            _writer.Write(CustomerPositionsSumm);
            _writer.Write(Percent);
            _writer.Write(OtherInformation ?? string.Empty);
            _writer.Write(GuaranteeSumm);
            _writer.Write(PersonalAccount ?? string.Empty);
            _writer.Write(SettlementAccount ?? string.Empty);
            _writer.Write(BIC ?? string.Empty);
            _writer.Write(CorrespondentAccount ?? string.Empty);
            _writer.Write(BankName ?? string.Empty);
            // The field is written directly, so writing never runs the getter's text generation.
            // Text that was generated earlier is written, because the getter cached it into this
            // field.
            _writer.Write(_additionalGuaranteeInformation ?? string.Empty);
            _writer.Write(CustomerQualifiersSumm);
            // A null list is written as a count of zero with no records, so Read adds nothing for
            // it.
            _writer.Write(AccountsInformation?.Count ?? 0);

            if (AccountsInformation != null)
                foreach (AccountInformationDataClass item in AccountsInformation)
                {
                    // Each account record writes itself into the same stream, matching the
                    // constructor call in Read that consumes the record.
                    item.Write(stream);
                }
        }
    }
}
