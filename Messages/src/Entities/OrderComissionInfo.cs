/*
 * Holds one commission member of an order: name parts, post, contacts, customer, order, agency and
 * post group ids, flags, and certificate data. It has a flat binary format of its own, and every
 * property setter goes through the base Set method. Write emits the row state, ComissionMemberId
 * and every field in a fixed order. Read consumes them in the same order and restores the row
 * state last, so the two methods must be changed together.
 */
using System.IO;
using System.Data;
using Velvotra.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    public class OrderComissionInfo : BaseDataClass, ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        #region Fields

        private string _name;
        private string _post;
        private string _telephone;
        private string _email;
        private string _workOffice;
        private bool _actual;
        private int _customerId;
        private bool _inOrderWorkGroup;
        private int _orderId;
        private int _authorizedAgencyId;
        private string _lastName;           //фамилия
        private string _firstName;          //Имя
        private string _patronymic;     //Отчество
        private bool _canBeChairman;
        private int _postGroupId;
        private string _certificateSerialNumber;
        private System.DateTime? _validTo;
        private string _issuerCN;

        #endregion

        #region Properties

        public string Name { get => _name; set => Set(ref _name, value); }
        public string Post { get => _post; set => Set(ref _post, value); }
        public string Telephone { get => _telephone; set => Set(ref _telephone, value); }
        public string Email { get => _email; set => Set(ref _email, value); }
        public string WorkOffice { get => _workOffice; set => Set(ref _workOffice, value); }
        public bool Actual { get => _actual; set => Set(ref _actual, value); }
        public int CustomerId { get => _customerId; set => Set(ref _customerId, value); }
        public bool InOrderWorkGroup { get => _inOrderWorkGroup; set => Set(ref _inOrderWorkGroup, value); }
        public int OrderId { get => _orderId; set => Set(ref _orderId, value); }
        public int AuthorizedAgencyId { get => _authorizedAgencyId; set => Set(ref _authorizedAgencyId, value); }
        public string LastName { get => _lastName; set => Set(ref _lastName, value); }
        public string FirstName { get => _firstName; set => Set(ref _firstName, value); }
        public string Patronymic { get => _patronymic; set => Set(ref _patronymic, value); }
        public bool CanBeChairman { get => _canBeChairman; set => Set(ref _canBeChairman, value); }
        public int PostGroupId { get => _postGroupId; set => Set(ref _postGroupId, value); }
        /// <summary>
        /// Сертификат
        /// </summary>
        public string CertificateSerialNumber { get => _certificateSerialNumber; set => Set(ref _certificateSerialNumber, value); }
        /// <summary>
        /// Срок действия сертификата
        /// </summary>
        public System.DateTime? ValidTo { get => _validTo; set => Set(ref _validTo, value); }
        /// <summary>
        /// Кем выдан сертификат 
        /// </summary>
        public string IssuerCN { get => _issuerCN; set => Set(ref _issuerCN, value); }

        /// <summary>
        /// IsNew holds for an Added row or for any negative ComissionMemberId. Since the id starts
        /// at -1, an instance that was never given an id counts as new whatever its state.
        /// </summary>
        public bool IsDeleted => RowState == DataRowState.Deleted;
        public bool IsNew => RowState == DataRowState.Added || ComissionMemberId < 0;
        public int ComissionMemberId { get; set; } = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// All strings start empty rather than null and the state is Added. A fresh instance is
        /// therefore new both by its state and by its -1 id.
        /// </summary>
        public OrderComissionInfo() : base()
        {
            Name = string.Empty;
            Post = string.Empty;
            Telephone = string.Empty;
            Email = string.Empty;
            WorkOffice = string.Empty;
            LastName = string.Empty;
            FirstName = string.Empty;
            Patronymic = string.Empty;
            RowState = DataRowState.Added;
            this.CertificateSerialNumber = string.Empty;
            this.ValidTo = null;
            this.IssuerCN = string.Empty;
        }

        /// <summary>
        /// Builds the instance only from the stream, and the state written with it replaces the
        /// default.
        /// </summary>
        public OrderComissionInfo(Stream stream)
        {
            Read(stream);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Чтение 
        /// </summary>
        /// <param name="stream">Поток для чтения</param>
        /// <returns></returns>
        public ISerializableListItem OutRead(Stream stream) => new OrderComissionInfo(stream);

        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // The state is read first but assigned only at the end, so the setter calls in between
            // cannot leave a RowState different from the one sent.
            DataRowState state =(DataRowState) _reader.ReadInt32();
            ComissionMemberId = _reader.ReadInt32();
            Name = _reader.ReadString();
            Post = _reader.ReadString();
            Telephone = _reader.ReadString();
            Email = _reader.ReadString();
            WorkOffice = _reader.ReadString();            
            Actual = _reader.ReadBoolean();
            CustomerId = _reader.ReadInt32();            
            InOrderWorkGroup = _reader.ReadBoolean();
            OrderId = _reader.ReadInt32();
            AuthorizedAgencyId = _reader.ReadInt32();
            LastName = _reader.ReadString();
            FirstName = _reader.ReadString();
            Patronymic = _reader.ReadString();
            CanBeChairman = _reader.ReadBoolean();
            PostGroupId = _reader.ReadInt32();
            this.CertificateSerialNumber = _reader.ReadString();
            // ValidTo is preceded by a presence flag. When the flag is false, nothing more is read
            // for it and the property keeps its current value, which is null for an instance built
            // from a stream.
            if (_reader.ReadBoolean())
            {
                this.ValidTo = IOUtils.ReadDateTime(_reader);
            }
            this.IssuerCN = _reader.ReadString();

            RowState = state;
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(ComissionMemberId);
            // Null strings are written as empty, because BinaryWriter.Write(string) throws on
            // null. Reading gives empty strings back, so null does not survive a round trip.
            _writer.Write(Name ?? string.Empty);
            _writer.Write(Post ?? string.Empty);
            _writer.Write(Telephone ?? string.Empty);
            _writer.Write(Email ?? string.Empty);
            _writer.Write(WorkOffice ?? string.Empty);
            _writer.Write(Actual);
            _writer.Write(CustomerId);            
            _writer.Write(InOrderWorkGroup);
            _writer.Write(OrderId);
            _writer.Write(AuthorizedAgencyId);
            _writer.Write(LastName ?? string.Empty);
            _writer.Write(FirstName ?? string.Empty);
            _writer.Write(Patronymic ?? string.Empty);
            _writer.Write(CanBeChairman);
            _writer.Write(PostGroupId);
            _writer.Write(this.CertificateSerialNumber ?? string.Empty);
            // Writes the flag, then the value: true is followed by the DateTime from
            // IOUtils.Write, false by nothing, matching the check in Read.
            _writer.Write(this.ValidTo != null);
            if (this.ValidTo != null)
            {
                IOUtils.Write(_writer, this.ValidTo.Value);
            }
            _writer.Write(this.IssuerCN ?? string.Empty);
        }

        #endregion
    }
}
