/*
 * Holds one account's details (personal, correspondent and settlement account numbers, BIC, bank
 * name and three flags) and lets bound views follow which text fields are highlighted. Each of the
 * five text fields has a highlight flag. That flag's setter raises PropertyChanged for a derived
 * background colour name, so a view bound to that name repaints when the flag changes. An instance
 * is filled from a CustomerAccount or from a stream. Write emits, after the base class's data, the
 * same fields in the same order that Read consumes them.
 */
using System.ComponentModel;
using System.IO;

namespace Velvotra.Messages.Entities.Provision
{
    public class AccountInformationDataClass : BaseDataClass, INotifyPropertyChanged
    {
        /// <summary>
        /// The account strings are plain auto-properties, so changing them raises no
        /// PropertyChanged; only the five highlight flags notify.
        /// </summary>
        public string PersonalAccount { get; set; }
        private bool _personalAccountHighLight;
        public bool PersonalAccountHighLight
        {
            get => _personalAccountHighLight;
            set
            {
                _personalAccountHighLight = value;
                // Only the colour property is notified, not PersonalAccountHighLight itself, and
                // the event fires on every set, even when the value does not change.
                OnPropertyChanged(nameof(PersonalAccountBackgroundColor));
            }
        }

        /// <summary>
        /// Colour names handed to bound views: a highlighted field maps to LightYellow, any other
        /// field to Transparent.
        /// </summary>
        const string LightYellow = "LightYellow"; 
        const string Transparent = "Transparent"; 

        /// <summary>
        /// Computed on each read, so it has no setter of its own and depends on the highlight
        /// setter's notification to be refreshed in views.
        /// </summary>
        public string PersonalAccountBackgroundColor => PersonalAccountHighLight ? LightYellow : Transparent;

        public string CorrespondentAccount { get; set; }
        private bool _correspondentAccountHighLight;
        public bool CorrespondentAccountHighLight
        {
            get => _correspondentAccountHighLight;

            set
            {
                _correspondentAccountHighLight = value;
                OnPropertyChanged(nameof(CorrespondentAccountBackgroundColor));
            }
        }

        public string CorrespondentAccountBackgroundColor => CorrespondentAccountHighLight ? LightYellow : Transparent;

        public string SettlementAccount { get; set; }
        private bool _settlementAccountHighLight;
        public bool SettlementAccountHighLight
        {
            get => _settlementAccountHighLight;

            set
            {
                _settlementAccountHighLight = value;
                OnPropertyChanged(nameof(SettlementAccountBackgroundColor));
            }
        }

        public string SettlementAccountBackgroundColor => SettlementAccountHighLight? LightYellow : Transparent;

        public string BIC { get; set; }
        private bool _bICHighLight;
        public bool BICHighLight
        {
            get => _bICHighLight;
            set
            {
                _bICHighLight = value;
                OnPropertyChanged(nameof(BICBackgroundColor));
            }
        }

        public string BICBackgroundColor => BICHighLight? LightYellow : Transparent;

        public string BankName { get; set; }
        private bool _bankNameHighLight;
        public bool BankNameHighLight
        {
            get => _bankNameHighLight;

            set
            {
                _bankNameHighLight = value;
                OnPropertyChanged(nameof(BankNameBackgroundColor));
            }
        }

        public string BankNameBackgroundColor => BankNameHighLight ? LightYellow : Transparent;

        public bool FromOOS { get; set; }
        public bool Actual { get; set; }
        public bool IsDefault { get; set; }

        public AccountInformationDataClass() { }

        /// <summary>
        /// Copies a CustomerAccount field by field, mapping CorrAccount, PaymentAccount and BIK
        /// onto CorrespondentAccount, SettlementAccount and BIC; every highlight flag stays false.
        /// A null argument throws NullReferenceException at the first member access.
        /// </summary>
        public AccountInformationDataClass(CustomerAccount customerAccount)
        {
            BankName = customerAccount.BankName;
            CorrespondentAccount = customerAccount.CorrAccount;
            PersonalAccount = customerAccount.PersonalAccount;
            SettlementAccount = customerAccount.PaymentAccount;
            FromOOS = customerAccount.FromOOS;
            Actual = customerAccount.Actual;
            IsDefault = customerAccount.IsDefault;
            BIC = customerAccount.BIK;
        }
        public AccountInformationDataClass(Stream stream) : base(stream) { }

        /// <summary>
        /// Событие, возникающее при изменении свойства.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Вызывает событие PropertyChanged.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// After the base data, reads five strings and then three booleans, in exactly the order
        /// Write emits them; changing the order or count in one method without the other misreads
        /// every later field in the stream.
        /// </summary>
        public override void Read(Stream stream)
        {
            base.Read(stream);

            PersonalAccount = _reader.ReadString();

            CorrespondentAccount = _reader.ReadString();

            SettlementAccount = _reader.ReadString();

            BIC = _reader.ReadString();

            BankName = _reader.ReadString();

            FromOOS = _reader.ReadBoolean();

            Actual = _reader.ReadBoolean();

            IsDefault = _reader.ReadBoolean();
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);

            // A null string is written as an empty one, so a null account number is read back as
            // an empty string rather than null.
            _writer.Write(PersonalAccount ?? string.Empty);

            _writer.Write(CorrespondentAccount ?? string.Empty);

            _writer.Write(SettlementAccount ?? string.Empty);

            _writer.Write(BIC ?? string.Empty);

            _writer.Write(BankName ?? string.Empty);

            // The three booleans follow the strings here and in Read; keep both lists aligned.
            _writer.Write(FromOOS);

            _writer.Write(Actual);

            _writer.Write(IsDefault);
        }
    }
}
