/*
 * Holds one customer organisation record and moves it between a binary stream, a database row read
 * by column position, SQL Server or OLE DB command parameters, and data-contract serialization
 * through its DataMember attributes. Write and Customer(Stream) share a hand-kept layout in which
 * a five-byte presence mask comes first and the fields follow in a fixed order. Parameters are
 * declared first, by AddParametersSql for a SqlCommand or by AddParameters together with
 * ParametersDeclaration for an OleDbCommand, and FillParameters then sets their values by name.
 * Because FillParameters first replaces null strings on the object itself, a later Write or Equals
 * sees empty strings where nulls were. The stream read and the row read apply different defaults
 * to the registry date and the limit.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace Velvotra.Messages
{
	/// <summary>
	/// Fields and properties both carry DataMember attributes under different names, so the
	/// data-contract form holds most values twice, once under the underscored field name and once
	/// under the property name. Two values break the pattern: the registry date is marked only on
	/// its property and the limit only on its field.
	/// </summary>
	[DataContract]
	public class Customer : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "ParametersDeclaration")]
        public const string ParametersDeclaration = "DECLARE @Id int; SET @Id = ?; \r\n" +
            "DECLARE @ShortName varchar(255); SET @ShortName = ?; DECLARE @FullName varchar(255); SET @FullName = ?; \r\n" +
            "DECLARE @Property varchar(50); SET @Property = ?; DECLARE @INN varchar(50); SET @INN = ?; DECLARE @KPP varchar(50); SET @KPP = ?; \r\n" +
            "DECLARE @OKPO varchar(50); SET @OKPO = ?; DECLARE @OKONH varchar(50); SET @OKONH = ?; \r\n" +
            "DECLARE @OKDP varchar(50); SET @OKDP = ?; DECLARE @OKATO varchar(50); SET @OKATO = ?; \r\n" +
            "DECLARE @EGRN varchar(500); SET @EGRN = ?; DECLARE @CodeGRBS varchar(3); SET @CodeGRBS = ?; \r\n" +
            "DECLARE @CodeSubGRBS varchar(5); SET @CodeSubGRBS = ?; DECLARE @MunicipalType int; SET @MunicipalType = ?; \r\n" +
            "DECLARE @CustomerFinanceType int; SET @CustomerFinanceType = ?; DECLARE @LegalAct int; SET @LegalAct = ?; \r\n" +
            "DECLARE @LegalAddress varchar(100); SET @LegalAddress = ?; \r\n" +
            "DECLARE @ActualAddress varchar(100); SET @ActualAddress = ?; DECLARE @BossName varchar(50); SET @BossName = ?; \r\n" +
            "DECLARE @BossPost varchar(200); SET @BossPost = ?; \r\n" +
            "DECLARE @BossPhone varchar(100); SET @BossPhone = ?; \r\n" +
            "DECLARE @BossEmail varchar(50); SET @BossEmail = ?; DECLARE @BookkeeperName varchar(50); SET @BookkeeperName = ?; \r\n" +
            "DECLARE @BookkeeperPhone varchar(50); SET @BookkeeperPhone = ?; DECLARE @BookkeeperEmail varchar(50); SET @BookkeeperEmail = ?; \r\n" +
            "DECLARE @Document varchar(50); SET @Document = ?; DECLARE @RegistryAuthority varchar(100); SET @RegistryAuthority = ?; \r\n" +
            "DECLARE @RegistryNumber varchar(50); SET @RegistryNumber = ?; DECLARE @CodeSPZ varchar(11); SET @CodeSPZ = ?; \r\n" +
            "DECLARE @RegistryDate smalldatetime; SET @RegistryDate = ?; DECLARE @Workers int; SET @Workers = ?; \r\n" +
            "DECLARE @WorkersTO int; SET @WorkersTO = ?; DECLARE @CodeDepartment varchar(20); SET @CodeDepartment = ?; \r\n" +
            "DECLARE @Region int; SET @Region = ?; DECLARE @Area int; SET @Area = ?; DECLARE @WWW varchar(50); SET @WWW = ?; \r\n" +
            "DECLARE @Email varchar(50); SET @Email = ?; DECLARE @Phone varchar(50); SET @Phone = ?; \r\n" +
            "DECLARE @Fax varchar(50); SET @Fax = ?; DECLARE @Comment varchar(500); SET @Comment = ?; \r\n" +
            "DECLARE @Parent int; SET @Parent = ?; DECLARE @ParentTitle varchar(255); SET @ParentTitle = ?; \r\n" +
            "DECLARE @RootId int; SET @RootId = ?; DECLARE @Visible bit; SET @Visible = ?; \r\n" +
            "DECLARE @VisibleWWW bit; SET @VisibleWWW = ?;\r\n" +
            "DECLARE @DogovorLimit decimal(20, 2); SET @DogovorLimit = ?;\r\n" +
            "DECLARE @OKTMO varchar(50); SET @OKTMO = ?;\r\n" +
            "DECLARE @IsAuthorizedAgency bit; SET @IsAuthorizedAgency = ?;\r\n" +
            "DECLARE @IsOrganizer bit; SET @IsOrganizer = ?;\r\n" +
            "DECLARE @IsApprover bit; SET @IsApprover = ?;\r\n" +
            "DECLARE @OKOPF_id int; SET @OKOPF_id = ?;\r\n" +
            "DECLARE @BossNameForReports varchar(50); SET @BossNameForReports = ?;\r\n" +
            "DECLARE @BossPostForReports varchar(200); SET @BossPostForReports = ?;\r\n" +
            "DECLARE @BossPostDocument varchar(200); SET @BossPostDocument = ?;\r\n" +
            "DECLARE @OrganizationTypeId INT; SET @OrganizationTypeId = ?;\r\n" +
            "DECLARE @BranchOfActivityId INT; SET @BranchOfActivityId = ?;\r\n" +
            "DECLARE @OKTMOPPO varchar(50); SET @OKTMOPPO = ?;\r\n" +
            "DECLARE @TradePlatform INT; SET @TradePlatform = ?;\r\n";
        // Customers properties
        [DataMember(Name = "_id")]
        private int _id;
        [DataMember(Name = "_shortName")]
		private string _shortName;
        [DataMember(Name = "_fullName")]
		private string _fullName;
        [DataMember(Name = "_property")]
		private string _property;
		[DataMember(Name = "_iNN")]
		private string _iNN;
		[DataMember(Name = "_kPP")]
		private string _kPP;
        [DataMember(Name = "_oKPO")]
        private string _oKPO;
        [DataMember(Name = "_oKONH")]
        private string _oKONH;
        [DataMember(Name = "_oKDP")]
		private string _oKDP;
		[DataMember(Name = "_oKATO")]
		private string _oKATO;
		[DataMember(Name = "_eGRN")]
		private string _eGRN;
		[DataMember(Name = "_codeGRBS")]
		private string _codeGRBS;
		[DataMember(Name = "_codeSubGRBS")]
		private string _codeSubGRBS;
		/// <summary>
		/// A plain int with no presence mark in any form, so 0 stands both for a stored 0 and for a
		/// NULL read from a row; the same holds for the other plain int fields.
		/// </summary>
		[DataMember(Name = "_municipalType")]
		private int _municipalType;
		[DataMember(Name = "_customerFinanceType")]
		private int _customerFinanceType;
		[DataMember(Name = "_legalAct")]
		private int _legalAct;
        [DataMember(Name = "_budgetCode")]
        private string _budgetCode;
        [DataMember(Name = "_legalAddress")]
        private string _legalAddress;
        [DataMember(Name = "_actualAddress")]
        private string _actualAddress;
        [DataMember(Name = "_bossName")]
        private string _bossName;
        [DataMember(Name = "_bossPost")]
        private string _bossPost;
        [DataMember(Name = "_bossPostDocument")]
        private string _bossPostDocument;
        [DataMember(Name = "_bossPhone")]
        private string _bossPhone;
        [DataMember(Name = "_bossEmail")]
        private string _bossEmail;
        [DataMember(Name = "_bookkeeperName")]
        private string _bookkeeperName;
        [DataMember(Name = "_bookkeeperPhone")]
        private string _bookkeeperPhone;
        [DataMember(Name = "_bookkeeperEmail")]
        private string _bookkeeperEmail;
        [DataMember(Name = "_document")]
        private string _document;
        [DataMember(Name = "_registryAuthority")]
        private string _registryAuthority;
        [DataMember(Name = "_registryNumber")]
        private string _registryNumber;
        [DataMember(Name = "_codeSPZ")]
        private string _codeSPZ;
        private System.Nullable<System.DateTime> _registryDate;
		[DataMember(Name = "_workers")]
        private int _workers;
		[DataMember(Name = "_workersTO")]
		private int _workersTO;
        [DataMember(Name = "_codeDepartment")]
        private string _codeDepartment;
        [DataMember(Name = "_region")]
		private int _region;
		[DataMember(Name = "_area")]
		private int _area;
        [DataMember(Name = "_wWW")]
        private string _wWW;
        [DataMember(Name = "_email")]
        private string _email;
        [DataMember(Name = "_phone")]
        private string _phone;
        [DataMember(Name = "_fax")]
        private string _fax;
        [DataMember(Name = "_comment")]
        private string _comment;
		[DataMember(Name = "_parent")]
        private int _parent;
		[DataMember(Name = "_parentTitle")]
        private string _parentTitle;
		[DataMember(Name = "_rootId")]
		private int _rootId;
		[DataMember(Name = "_visible")]
		private bool _visible;
        [DataMember(Name = "_visibleWWW")]
        private bool _visibleWWW;
        /// <summary>
        /// Null means no limit was set. The stream read never yields null or 0 here, FillParameters
        /// sends 100000 for null, and the row constructor keeps a database NULL as null, so the
        /// value a caller sees depends on how the object was built.
        /// </summary>
        [DataMember(Name = "_dogovorLimit")]
        private System.Nullable<System.Decimal> _dogovorLimit;
        [DataMember(Name = "_oKTMO")]
        private string _oKTMO;
        [DataMember(Name = "_isAuthorizedAgency")]
        private bool _isAuthorizedAgency;
        [DataMember(Name = "_isOrganizer")]
        private bool _isOrganizer;
        [DataMember(Name = "_isApprover")]
        private bool _isApprover;
        [DataMember(Name = "_oKOPF_id")]
        private int _oKOPF_id;
        [DataMember(Name = "_bossNameForReports")]
        private string _bossNameForReports;
        [DataMember(Name = "_bossPostForReports")]
        private string _bossPostForReports;
        /// <summary>
        /// Nullable so that an unset type stays apart from 0: the stream carries a presence bool
        /// before it, and the row constructor leaves it null for DBNull. The same holds for
        /// _branchOfActivityId and _tradePlatform.
        /// </summary>
        [DataMember(Name = "_organizationType")]
        private System.Nullable<int> _organizationType;
        [DataMember(Name = "_organizationTypeText")]
        private string _organizationTypeText;
        [DataMember(Name = "_branchOfActivityId")]
        private System.Nullable<int> _branchOfActivityId;
        [DataMember(Name = "_branchOfActivityName")]
        private string _branchOfActivityName;
        [DataMember(Name = "_oKTMOPPO")]
        private string _oKTMOPPO;
        [DataMember(Name = "_canSendPlanKbk")]
        private bool _canSendPlanKbk;
        [DataMember(Name = "_tradePlatform")]
        private System.Nullable<int> _tradePlatform;
		//Customers Accessors
		[DataMember(Name = "Id")]
        public int Id
        {
            // Id comes first in every form: right after the mask in the stream, column 0 of a row
            // and the first ? of ParametersDeclaration.
            get { return _id; }
            set { _id = value; }
        }
		[DataMember(Name = "ShortName")]
		public string ShortName
        {
            get { return _shortName; }
            set { _shortName = value; }
        }
		[DataMember(Name = "FullName")]
		public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }
		[DataMember(Name = "Property")]
		public string Property
        {
            get { return _property; }
            set { _property = value; }
        }
		[DataMember(Name = "INN")]
		public string INN
        {
            get { return _iNN; }
            set { _iNN = value; }
        }
		[DataMember(Name = "KPP")]
		public string KPP
        {
            get { return _kPP; }
            set { _kPP = value; }
        }
        [DataMember(Name = "OKPO")]
        public string OKPO
        {
            get { return _oKPO; }
            set { _oKPO = value; }
        }
        [DataMember(Name = "OKONH")]
        public string OKONH
        {
            get { return _oKONH; }
            set { _oKONH = value; }
        }
        [DataMember(Name = "OKDP")]
		public string OKDP
        {
            get { return _oKDP; }
            set { _oKDP = value; }
        }
		[DataMember(Name = "OKATO")]
		public string OKATO
        {
            get { return _oKATO; }
            set { _oKATO = value; }
        }
		[DataMember(Name = "EGRN")]
		public string EGRN
        {
            get { return _eGRN; }
            set { _eGRN = value; }
        }
		[DataMember(Name = "CodeGRBS")]
		public string CodeGRBS
        {
            get { return _codeGRBS; }
            set { _codeGRBS = value; }
        }
		[DataMember(Name = "CodeSubGRBS")]
		public string CodeSubGRBS
        {
            get { return _codeSubGRBS; }
            set { _codeSubGRBS = value; }
        }
		[DataMember(Name = "MunicipalType")]
		public int MunicipalType
        {
            get { return _municipalType; }
            set { _municipalType = value; }
        }
		[DataMember(Name = "CustomerFinanceType")]
		public int CustomerFinanceType
        {
            get { return _customerFinanceType; }
            set { _customerFinanceType = value; }
        }
		[DataMember(Name = "LegalAct")]
		public int LegalAct
        {
            get { return _legalAct; }
            set { _legalAct = value; }
        }
        [DataMember(Name = "BudgetCode")]
        public string BudgetCode
        {
            get { return _budgetCode; }
            set { _budgetCode = value; }
        }
        [DataMember(Name = "LegalAddress")]
        public string LegalAddress
        {
            get { return _legalAddress; }
            set { _legalAddress = value; }
        }
        [DataMember(Name = "ActualAddress")]
        public string ActualAddress
        {
            get { return _actualAddress; }
            set { _actualAddress = value; }
        }
        [DataMember(Name = "BossName")]
        public string BossName
        {
            get { return _bossName; }
            set { _bossName = value; }
        }

        [DataMember(Name = "BossNameForReports")]
        public string BossNameForReports
        {
            get { return _bossNameForReports; }
            set { _bossNameForReports = value; }
        }
        [DataMember(Name = "BossPost")]
        public string BossPost
        {
            get { return _bossPost; }
            set { _bossPost = value; }
        }
        [DataMember(Name = "BossPostDocument")]
        public string BossPostDocument
        {
            get { return _bossPostDocument; }
            set { _bossPostDocument = value; }
        }
        [DataMember(Name = "BossPostForReports")]
        public string BossPostForReports
        {
            get { return _bossPostForReports; }
            set { _bossPostForReports = value; }
        }
        [DataMember(Name = "BossPhone")]
        public string BossPhone
        {
            get { return _bossPhone; }
            set { _bossPhone = value; }
        }
        [DataMember(Name = "BossEmail")]
        public string BossEmail
        {
            get { return _bossEmail; }
            set { _bossEmail = value; }
        }
        [DataMember(Name = "BookkeeperName")]
        public string BookkeeperName
        {
            get { return _bookkeeperName; }
            set { _bookkeeperName = value; }
        }
        [DataMember(Name = "BookkeeperPhone")]
        public string BookkeeperPhone
        {
            get { return _bookkeeperPhone; }
            set { _bookkeeperPhone = value; }
        }
        [DataMember(Name = "BookkeeperEmail")]
        public string BookkeeperEmail
        {
            get { return _bookkeeperEmail; }
            set { _bookkeeperEmail = value; }
        }
        [DataMember(Name = "Document")]
        public string Document
        {
            get { return _document; }
            set { _document = value; }
        }
        [DataMember(Name = "RegistryAuthority")]
        public string RegistryAuthority
        {
            get { return _registryAuthority; }
            set { _registryAuthority = value; }
        }
        [DataMember(Name = "RegistryNumber")]
        public string RegistryNumber
        {
            get { return _registryNumber; }
            set { _registryNumber = value; }
        }
        [DataMember(Name = "CodeSPZ")]
        public string CodeSPZ
        {
            get { return _codeSPZ; }
            set { _codeSPZ = value; }
        }
        /// <summary>
        /// A date in year 1 set here passes through the row and parameter paths unchanged but reads
        /// back as null after a stream round trip.
        /// </summary>
        [DataMember(Name = "RegistryDate")]
        public System.Nullable<System.DateTime> RegistryDate
        {
            get { return _registryDate; }
            set { _registryDate = value; }
        }
		[DataMember(Name = "Workers")]
		public int Workers
        {
            get { return _workers; }
            set { _workers = value; }
        }
		[DataMember(Name = "WorkersTO")]
		public int WorkersTO
        {
            get { return _workersTO; }
            set { _workersTO = value; }
        }
        [DataMember(Name = "CodeDepartment")]
        public string CodeDepartment
        {
            get { return _codeDepartment; }
            set { _codeDepartment = value; }
        }
        [DataMember(Name = "Region")]
		public int Region
        {
            get { return _region; }
            set { _region = value; }
        }
		[DataMember(Name = "Area")]
		public int Area
        {
            get { return _area; }
            set { _area = value; }
        }
        [DataMember(Name = "WWW")]
        public string WWW
        {
            get { return _wWW; }
            set { _wWW = value; }
        }
        [DataMember(Name = "Email")]
        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }
        [DataMember(Name = "Phone")]
        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        [DataMember(Name = "Fax")]
        public string Fax
        {
            get { return _fax; }
            set { _fax = value; }
        }
        [DataMember(Name = "Comment")]
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }
		[DataMember(Name = "Parent")]
        public int Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
		[DataMember(Name = "ParentTitle")]
		public string ParentTitle
        {
            get { return _parentTitle; }
            set { _parentTitle = value; }
        }
		[DataMember(Name = "RootId")]
		public int RootId
		{
			get { return _rootId; }
			set { _rootId = value; }
		}
        [DataMember(Name = "Visible")]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        [DataMember(Name = "VisibleWWW")]
        public bool VisibleWWW
        {
            get { return _visibleWWW; }
            set { _visibleWWW = value; }
        }
        /// <summary>
        /// Carries no DataMember attribute, so the data contract holds the limit only through the
        /// _dogovorLimit field.
        /// </summary>
        public System.Nullable<System.Decimal> DogovorLimit
        {
            get { return _dogovorLimit; }
            set { _dogovorLimit = value; }
        }
        [DataMember(Name = "OKTMO")]
        public string OKTMO
        {
            get { return _oKTMO; }
            set { _oKTMO = value; }
        }
        [DataMember(Name = "IsAuthorizedAgency")]
        public bool IsAuthorizedAgency
        {
            get { return _isAuthorizedAgency; }
            set { _isAuthorizedAgency = value; }
        }
        [DataMember(Name = "IsOrganizer")]
        public bool IsOrganizer
        {
            get { return _isOrganizer; }
            set { _isOrganizer = value; }
        }
        [DataMember(Name = "IsApprover")]
        public bool IsApprover
        {
            get { return _isApprover; }
            set { _isApprover = value; }
        }
        [DataMember(Name = "OKOPF_id")]
        public int OKOPF_id
        {
            get { return _oKOPF_id; }
            set { _oKOPF_id = value; }
        }

        [DataMember(Name = "OrganizationType")]
        public System.Nullable<int> OrganizationType
        {
            get { return _organizationType; }
            set { _organizationType = value; }
        }

        [DataMember(Name = "OrganizationTypeText")]
        public string OrganizationTypeText
        {
            get { return _organizationTypeText; }
            set { _organizationTypeText = value; }
        }

        [DataMember(Name = "BranchOfActivityId")]
        public System.Nullable<int> BranchOfActivityId
        {
            get { return _branchOfActivityId; }
            set { _branchOfActivityId = value; }
        }

        [DataMember(Name = "BranchOfActivityName")]
        public string BranchOfActivityName
        {
            get { return _branchOfActivityName; }
            set { _branchOfActivityName = value; }
        }

        [DataMember(Name = "OKTMOPPO")]
        public string OKTMOPPO
        {
            get { return _oKTMOPPO; }
            set { _oKTMOPPO = value; }
        }


        [DataMember(Name = "CanSendPlanKbk")]
        public bool CanSendPlanKbk
        {
            get { return _canSendPlanKbk; }
            set { _canSendPlanKbk = value; }
        }

        /// <summary>
        /// Last in each form that carries it: the final item of the stream, column 60 of a row and
        /// the 58th parameter.
        /// </summary>
        [DataMember(Name = "TradePlatform")]
        public System.Nullable<int> TradePlatform
        {
            get { return _tradePlatform; }
            set { _tradePlatform = value; }
        }
		/// <summary>
		/// Reads a record in exactly the layout that Write produces, so any field added, removed or
		/// reordered must change both methods the same way. The layout is: five mask bytes, then
		/// Id, then each field in a fixed order. An optional string is present only when its mask
		/// bit is set. Int, bool and decimal values are always present.
		/// </summary>
		public Customer(Stream stream)
        {
            //Прочитали id и маску(какие значения могут быть пустыми и будут равны null)
            var mask = new byte[5];
            // The reader is not disposed, so the caller keeps ownership of the stream, and the
            // stream stays positioned just after this record.
            var reader = new BinaryReader(stream);
            // Mask bytes 0 to 3 and the low bits of byte 4 hold one presence flag per optional
            // field, in field order. For example, mask[0] = 0x03 means only ShortName and FullName
            // follow as strings before the next field group.
            mask[0] = reader.ReadByte(); mask[1] = reader.ReadByte(); mask[2] = reader.ReadByte(); mask[3] = reader.ReadByte(); mask[4] = reader.ReadByte();
            // A stream that ends early makes the next read throw EndOfStreamException, so the
            // constructor fails and no Customer reaches the caller, while the bytes already read
            // stay consumed.
            _id = reader.ReadInt32();
            // A cleared bit means the string was null when it was written, so the field is left
            // null here and no bytes are consumed for it.
            if ((mask[0] & 1) != 0)
                _shortName = reader.ReadString();
            if ((mask[0] & 2) != 0)
                _fullName = reader.ReadString();
            if ((mask[0] & 4) != 0)
                _property = reader.ReadString();
            if ((mask[0] & 8) != 0)
                _iNN = reader.ReadString();
            if ((mask[0] & 16) != 0)
                _kPP = reader.ReadString();
            if ((mask[0] & 32) != 0)
                _oKPO = reader.ReadString();
            if ((mask[0] & 64) != 0)
                _oKONH = reader.ReadString();
            if ((mask[0] & 128) != 0)
                _oKDP = reader.ReadString();
            // mask[1] continues with OKATO at bit 1 through CodeSubGRBS at bit 8. Bit 16 is
            // neither set by Write nor tested here, and the next flag, bit 32 for LegalAddress, is
            // checked only after the three ints below.
            if ((mask[1] & 1) != 0)
                _oKATO = reader.ReadString();
            if ((mask[1] & 2) != 0)
                _eGRN = reader.ReadString();
            if ((mask[1] & 4) != 0)
                _codeGRBS = reader.ReadString();
            if ((mask[1] & 8) != 0)
                _codeSubGRBS = reader.ReadString();
            // These three ints sit between the string groups in the stream, so their position must
            // match the three writes in Write.
            _municipalType = reader.ReadInt32();
            _customerFinanceType = reader.ReadInt32();
            _legalAct = reader.ReadInt32();
            if ((mask[1] & 32) != 0)
                _legalAddress = reader.ReadString();
            if ((mask[1] & 64) != 0)
                _actualAddress = reader.ReadString();
            if ((mask[1] & 128) != 0)
                _bossName = reader.ReadString();
            // mask[2] covers eight strings, BossPost at bit 1 through RegistryAuthority at bit
            // 128, in the same order as these reads.
            if ((mask[2] & 1) != 0)
                _bossPost = reader.ReadString();
            if ((mask[2] & 2) != 0)
                _bossPhone = reader.ReadString();
            if ((mask[2] & 4) != 0)
                _bossEmail = reader.ReadString();
            if ((mask[2] & 8) != 0)
                _bookkeeperName = reader.ReadString();
            if ((mask[2] & 16) != 0)
                _bookkeeperPhone = reader.ReadString();
            if ((mask[2] & 32) != 0)
                _bookkeeperEmail = reader.ReadString();
            if ((mask[2] & 64) != 0)
                _document = reader.ReadString();
            if ((mask[2] & 128) != 0)
                _registryAuthority = reader.ReadString();
            // mask[3] holds RegistryNumber (1), CodeSPZ (2), the date flag (4), CodeDepartment
            // (8), then WWW, Email, Phone and Fax (16 to 128), all in read order.
            if ((mask[3] & 1) != 0)
                _registryNumber = reader.ReadString();
            if ((mask[3] & 2) != 0)
                _codeSPZ = reader.ReadString();
            // The date travels as a tick count of 64 bits and is present only when mask[3] bit 4
            // is set.
            if ((mask[3] & 4) != 0)
                _registryDate = new System.DateTime(reader.ReadInt64());
            // A tick count of 0 decodes to 0001-01-01, which is year 1. Such a value is turned
            // back into "no date", so a default DateTime and a missing date read the same way.
            if (_registryDate.HasValue && _registryDate.Value.Year == 1)
                _registryDate = null; 
            // Workers and WorkersTO are 4-byte ints with no flag, always found between the
            // optional date and CodeDepartment whatever the mask says.
            _workers = reader.ReadInt32();
            _workersTO = reader.ReadInt32();
            if ((mask[3] & 8) != 0)
                _codeDepartment = reader.ReadString();
            _region = reader.ReadInt32();
            _area = reader.ReadInt32();
            if ((mask[3] & 16) != 0)
                _wWW = reader.ReadString();
            if ((mask[3] & 32) != 0)
                _email = reader.ReadString();
            if ((mask[3] & 64) != 0)
                _phone = reader.ReadString();
            if ((mask[3] & 128) != 0)
                _fax = reader.ReadString();
            // mask[4] uses only bits 1, 2 and 4, for Comment, ParentTitle and OKTMO; its upper
            // five bits are neither set by Write nor tested here.
            if ((mask[4] & 1) != 0)
                _comment = reader.ReadString(); 
            // Parent and RootId are plain ints on either side of the optional ParentTitle, so
            // mask[4] bit 2 alone decides whether string bytes lie between them.
            _parent = reader.ReadInt32();
            if ((mask[4] & 2) != 0)
                _parentTitle = reader.ReadString();
            _rootId = reader.ReadInt32();
			// ReadBoolean treats any nonzero byte as true, so a byte of 0x02 still reads as true;
			// Write itself only produces 0 and 1.
			_visible = reader.ReadBoolean();
			_visibleWWW = reader.ReadBoolean();
			// The decimal is always present in the stream. Write stores 0 for a null limit, so
			// null and zero cannot be told apart here.
			_dogovorLimit = (System.Decimal?)reader.ReadDecimal();
            // The int is widened to decimal when assigned below, so the substituted limit is
            // exactly 100000 with no fraction digits.
            int sumOfCustomer = 100000;
            // A null or zero limit becomes 100000. For example, a record written with DogovorLimit
            // = null comes back with 100000, and one written with 0 also comes back with 100000.
            if (!_dogovorLimit.HasValue || _dogovorLimit.Value == Decimal.Zero)
            {
                _dogovorLimit = sumOfCustomer;
            }
            // OKTMO uses the last mask flag, mask[4] bit 4. It is still read at this point in the
            // order, after the decimal, not next to the other masked strings.
            if ((mask[4] & 4) != 0)
                _oKTMO = reader.ReadString();
            _isAuthorizedAgency = reader.ReadBoolean();
            _isOrganizer = reader.ReadBoolean();
            _isApprover = reader.ReadBoolean();
            // OKOPF_id has no presence flag, so an unset value and 0 look the same in this form.
            _oKOPF_id = reader.ReadInt32();
            // From here on the fields carry no mask bit. Strings are always present, and Write
            // stores an empty string for null, so a null comes back as an empty string.
            _bossNameForReports = reader.ReadString();
            _bossPostForReports = reader.ReadString();
            _bossPostDocument = reader.ReadString();

            // Each nullable int is stored as a presence bool followed by the value only when the
            // bool is true. When the bool is false, the field stays null.
            if (reader.ReadBoolean())
            {
                // For example, OrganizationType = 7 arrives as the bytes 01 07 00 00 00, the true
                // flag and then the int in little-endian order, while a null arrives as the single
                // byte 00.
                _organizationType = reader.ReadInt32();
            }

            _organizationTypeText = reader.ReadString();

            if (reader.ReadBoolean())
            {
                _branchOfActivityId = reader.ReadInt32();
            }

            _branchOfActivityName = reader.ReadString();
            _oKTMOPPO = reader.ReadString();
            _canSendPlanKbk = reader.ReadBoolean();
            // The TradePlatform flag is the last item read. Any trailing bytes are left in the
            // stream for the caller.
            if (reader.ReadBoolean())
            {
                _tradePlatform = reader.ReadInt32();
            }
        }

        /// <summary>
        /// Fills the record from the current row by column position, so the query must select the
        /// columns in this exact order, from 0 to 60. A DBNull column leaves the field at its
        /// default: null for strings and nullables, 0 or false otherwise.
        /// </summary>
        public Customer(DbDataReader reader)
        {
            // Each column is tested with IsDBNull before its typed getter, because the getter
            // throws on a NULL column; a getter of the wrong type, such as GetString on an int
            // column, throws InvalidCastException.
            if (!reader.IsDBNull(0))
                _id = reader.GetInt32(0);
            if (!reader.IsDBNull(1))
                _shortName = reader.GetString(1);
            if (!reader.IsDBNull(2))
                _fullName = reader.GetString(2);
            if (!reader.IsDBNull(3))
                _property = reader.GetString(3);
            if (!reader.IsDBNull(4))
                _iNN = reader.GetString(4);
            if (!reader.IsDBNull(5))
                _kPP = reader.GetString(5);
            if (!reader.IsDBNull(6))
                _oKPO = reader.GetString(6);
            if (!reader.IsDBNull(7))
                _oKONH = reader.GetString(7);
            if (!reader.IsDBNull(8))
                _oKDP = reader.GetString(8);
            if (!reader.IsDBNull(9))
                _oKATO = reader.GetString(9);
            if (!reader.IsDBNull(10))
                _eGRN = reader.GetString(10);
            if (!reader.IsDBNull(11))
                _codeGRBS = reader.GetString(11);
            if (!reader.IsDBNull(12))
                _codeSubGRBS = reader.GetString(12);
            // For the plain int and bool fields a NULL column and a stored 0 or false end up
            // alike; the nullable fields at columns 29, 45, 54, 56 and 60 stay null instead.
            if (!reader.IsDBNull(13))
                _municipalType = reader.GetInt32(13);
            if (!reader.IsDBNull(14))
                _customerFinanceType = reader.GetInt32(14);
            if (!reader.IsDBNull(15))
                _legalAct = reader.GetInt32(15);
            if (!reader.IsDBNull(16))
                _legalAddress = reader.GetString(16);
            if (!reader.IsDBNull(17))
                _actualAddress = reader.GetString(17);
            if (!reader.IsDBNull(18))
                _bossName = reader.GetString(18);
            if (!reader.IsDBNull(19))
                _bossPost = reader.GetString(19);
            if (!reader.IsDBNull(20))
                _bossPhone = reader.GetString(20);
            if (!reader.IsDBNull(21))
                _bossEmail = reader.GetString(21);
            if (!reader.IsDBNull(22))
                _bookkeeperName = reader.GetString(22);
            if (!reader.IsDBNull(23))
                _bookkeeperPhone = reader.GetString(23);
            if (!reader.IsDBNull(24))
                _bookkeeperEmail = reader.GetString(24);
            if (!reader.IsDBNull(25))
                _document = reader.GetString(25);
            if (!reader.IsDBNull(26))
                _registryAuthority = reader.GetString(26);
            if (!reader.IsDBNull(27))
                _registryNumber = reader.GetString(27);
            if (!reader.IsDBNull(28))
                _codeSPZ = reader.GetString(28);
            // Unlike the stream constructor, this path applies no year-1 rule and no 100000
            // default for the limit, so the values arrive exactly as stored.
            if (!reader.IsDBNull(29))
                _registryDate = reader.GetDateTime(29);
            if (!reader.IsDBNull(30))
                _workers = reader.GetInt32(30);
            if (!reader.IsDBNull(31))
                _workersTO = reader.GetInt32(31);
            if (!reader.IsDBNull(32))
                _codeDepartment = reader.GetString(32);
            if (!reader.IsDBNull(33))
                _region = reader.GetInt32(33);
            if (!reader.IsDBNull(34))
                _area = reader.GetInt32(34);
            if (!reader.IsDBNull(35))
                _wWW = reader.GetString(35);
            if (!reader.IsDBNull(36))
                _email = reader.GetString(36);
            if (!reader.IsDBNull(37))
                _phone = reader.GetString(37);
            if (!reader.IsDBNull(38))
                _fax = reader.GetString(38);
            if (!reader.IsDBNull(39))
                _comment = reader.GetString(39);
            if (!reader.IsDBNull(40))
                _parent = reader.GetInt32(40);
            if (!reader.IsDBNull(41))
                _parentTitle = reader.GetString(41);
            if (!reader.IsDBNull(42))
                _rootId = reader.GetInt32(42);
            if (!reader.IsDBNull(43))
                _visible = reader.GetBoolean(43);
            if (!reader.IsDBNull(44))
                _visibleWWW = reader.GetBoolean(44);
            // Stored as read, so a 0 in the row stays 0 here, while the same object sent through
            // Write and read back from a stream would carry 100000.
            if (!reader.IsDBNull(45))
                _dogovorLimit = reader.GetDecimal(45);
            if (!reader.IsDBNull(46))
                _oKTMO = reader.GetString(46);
            if (!reader.IsDBNull(47))
                _isAuthorizedAgency = reader.GetBoolean(47);
            if (!reader.IsDBNull(48))
                _isOrganizer = reader.GetBoolean(48);
            if (!reader.IsDBNull(49))
                _isApprover = reader.GetBoolean(49);
            if (!reader.IsDBNull(50))
                _oKOPF_id = reader.GetInt32(50);
            // Columns 51 to 53 leave these fields null for NULL, while the stream form turns a
            // null in them into an empty string.
            if (!reader.IsDBNull(51))
                _bossNameForReports = reader.GetString(51);
            if (!reader.IsDBNull(52))
                _bossPostForReports = reader.GetString(52);
            if (!reader.IsDBNull(53))
                _bossPostDocument = reader.GetString(53);
            if (!reader.IsDBNull(54))
                _organizationType = reader.GetInt32(54);
            if (!reader.IsDBNull(55))
                _organizationTypeText = reader.GetString(55);
            if (!reader.IsDBNull(56))
                _branchOfActivityId = reader.GetInt32(56);
            if (!reader.IsDBNull(57))
                _branchOfActivityName = reader.GetString(57);
            if (!reader.IsDBNull(58))
                _oKTMOPPO = reader.GetString(58);
            if (!reader.IsDBNull(59))
                _canSendPlanKbk = reader.GetBoolean(59);
            // Column 60 is the last one read and later columns are ignored. The reader is never
            // advanced here, so it must already be positioned on a row when the constructor runs.
            if (!reader.IsDBNull(60))
                _tradePlatform = reader.GetInt32(60);
        }



        /// <summary>
        /// Builds a partial record with only four fields set. Every other field keeps its default,
        /// including a null DogovorLimit.
        /// </summary>
        public Customer(int id, string FullName, string CodeDepartment, string ActualAddress)
        {
            // The parameters share names with properties, so inside this body FullName,
            // CodeDepartment and ActualAddress mean the arguments, not the properties.
            _id = id;
            _fullName = FullName;
            _codeDepartment = CodeDepartment;
            _actualAddress = ActualAddress;
        }
        
        /// <summary>
        /// Leaves every field at its default of 0, false or null; a null DogovorLimit left this way
        /// reaches the database as 100000 through FillParameters.
        /// </summary>
        public Customer()
        {
        }
		
        /// <summary>
        /// Writes the record in the layout read by Customer(Stream). The mask is computed in full
        /// first, because it must precede every field it describes.
        /// </summary>
        public void Write(Stream stream)
        {
            //Запись в поток. Сначала определим маску null'ов
            var mask = new byte[5];
            // Each presence bit set here must be the same bit tested for that field in the stream
            // constructor, or every later field will be read out of alignment.
            if (_shortName != null)
                mask[0] |= 1;
            if (_fullName != null)
                mask[0] |= 2;
            if (_property != null)
                mask[0] |= 4;
            if (_iNN != null)
                mask[0] |= 8;
            if (_kPP != null)
                mask[0] |= 16;
            if (_oKPO != null)
                mask[0] |= 32;
            if (_oKONH != null)
                mask[0] |= 64;
            if (_oKDP != null)
                mask[0] |= 128;
            if (_oKATO != null)
                mask[1] |= 1;
            if (_eGRN != null)
                mask[1] |= 2;
            if (_codeGRBS != null)
                mask[1] |= 4;
            if (_codeSubGRBS != null)
                mask[1] |= 8;
            if (_legalAddress != null)
                mask[1] |= 32;
            if (_actualAddress != null)
                mask[1] |= 64;
            if (_bossName != null)
                mask[1] |= 128;
            if (_bossPost != null)
                mask[2] |= 1;
            if (_bossPhone != null)
                mask[2] |= 2;
            if (_bossEmail != null)
                mask[2] |= 4;
            if (_bookkeeperName != null)
                mask[2] |= 8;
            if (_bookkeeperPhone != null)
                mask[2] |= 16;
            if (_bookkeeperEmail != null)
                mask[2] |= 32;
            if (_document != null)
                mask[2] |= 64;
            if (_registryAuthority != null)
                mask[2] |= 128;
            if (_registryNumber != null)
                mask[3] |= 1;
            if (_codeSPZ != null)
                mask[3] |= 2;
            // The flag depends only on whether a date is present, so a date in year 1 is written
            // with its flag and ticks, and only the reader maps it back to null.
            if (_registryDate != null)
                mask[3] |= 4;
            if (_codeDepartment != null)
                mask[3] |= 8;
            if (_wWW != null)
                mask[3] |= 16;
            if (_email != null)
                mask[3] |= 32;
            if (_phone != null)
                mask[3] |= 64;
            if (_fax != null)
                mask[3] |= 128;
            if (_comment != null)
                mask[4] |= 1;
            if (_parentTitle != null)
                mask[4] |= 2;
            if (_oKTMO != null)
                mask[4] |= 4;
            // The writer is not disposed, so the stream stays open and owned by the caller.
            var writer = new BinaryWriter(stream);
            // The mask is always five bytes, even when every optional field is null.
            writer.Write(mask[0]); writer.Write(mask[1]); writer.Write(mask[2]); writer.Write(mask[3]); writer.Write(mask[4]);
            // A new Customer() with every field at its default writes 80 bytes: 5 mask bytes, 44
            // for the eleven plain ints, 16 for the decimal, 6 for the plain bools, 3 for the
            // presence flags of the nullable ints and 6 for the six always-written empty strings.
            writer.Write(_id);
            // Each string is written only when the same null test set its bit above, so the
            // strings written match the bits one for one. BinaryWriter uses UTF-8 with a
            // 7-bit-encoded length prefix: "ООО" takes one length byte and six data bytes, and any
            // string over 127 bytes needs a second length byte.
            if (_shortName != null)
                writer.Write(_shortName);
            if (_fullName != null)
                writer.Write(_fullName);
            if (_property != null)
                writer.Write(_property);
            if (_iNN != null)
                writer.Write(_iNN);
            if (_kPP != null)
                writer.Write(_kPP);
            if (_oKPO != null)
                writer.Write(_oKPO);
            if (_oKONH != null)
                writer.Write(_oKONH);
            if (_oKDP != null)
                writer.Write(_oKDP);
            if (_oKATO != null)
                writer.Write(_oKATO);
            if (_eGRN != null)
                writer.Write(_eGRN);
            if (_codeGRBS != null)
                writer.Write(_codeGRBS);
            if (_codeSubGRBS != null)
                writer.Write(_codeSubGRBS);
            writer.Write(_municipalType);
            writer.Write(_customerFinanceType);
            writer.Write(_legalAct);
            if (_legalAddress != null)
                writer.Write(_legalAddress);
            if (_actualAddress != null)
                writer.Write(_actualAddress);
            if (_bossName != null)
                writer.Write(_bossName);
            if (_bossPost != null)
                writer.Write(_bossPost);
            if (_bossPhone != null)
                writer.Write(_bossPhone);
            if (_bossEmail != null)
                writer.Write(_bossEmail);
            if (_bookkeeperName != null)
                writer.Write(_bookkeeperName);
            if (_bookkeeperPhone != null)
                writer.Write(_bookkeeperPhone);
            if (_bookkeeperEmail != null)
                writer.Write(_bookkeeperEmail);
            if (_document != null)
                writer.Write(_document);
            if (_registryAuthority != null)
                writer.Write(_registryAuthority);
            if (_registryNumber != null)
                writer.Write(_registryNumber);
            if (_codeSPZ != null)
                writer.Write(_codeSPZ);
            // Only the ticks are stored, so DateTime.Kind is not carried across and comes back as
            // Unspecified.
            if (_registryDate != null)
                writer.Write(_registryDate.Value.Ticks);
            writer.Write(_workers);
            writer.Write(_workersTO);
            if (_codeDepartment != null)
                writer.Write(_codeDepartment);
            writer.Write(_region);
            writer.Write(_area);
            if (_wWW != null)
                writer.Write(_wWW);
            if (_email != null)
                writer.Write(_email);
            if (_phone != null)
                writer.Write(_phone);
            if (_fax != null)
                writer.Write(_fax);
            if (_comment != null)
                writer.Write(_comment);
            writer.Write(_parent);
            if (_parentTitle != null)
                writer.Write(_parentTitle);
            // RootId, the two visibility flags and the limit follow ParentTitle in this order; the
            // limit always takes 16 bytes.
            writer.Write(_rootId);
			writer.Write(_visible);
			writer.Write(_visibleWWW);
            // A null limit is written as 0, and on reading it turns into 100000.
            writer.Write(_dogovorLimit.HasValue ? _dogovorLimit.Value : 0.0m);
            if (_oKTMO != null)
                writer.Write(_oKTMO);
            // Three one-byte flags and then OKOPF_id as 4 bytes, with no presence bits, so false
            // and 0 are always written out.
            writer.Write(_isAuthorizedAgency);
            writer.Write(_isOrganizer);
            writer.Write(_isApprover);
            writer.Write(_oKOPF_id);
            // These strings are always written, with null replaced by an empty string, because the
            // reader reads them unconditionally.
            writer.Write(_bossNameForReports ?? String.Empty);
            writer.Write(_bossPostForReports ?? String.Empty);
            writer.Write(_bossPostDocument ?? String.Empty);

            // The presence flag goes before the value so that the reader knows whether four more
            // bytes follow.
            writer.Write(_organizationType.HasValue);
            if (_organizationType.HasValue)
            {
                writer.Write(_organizationType.Value);
            }

            // Written even when OrganizationType is null, because the reader takes this string
            // right after the optional int whatever the flag was.
            writer.Write(_organizationTypeText ?? String.Empty);

            writer.Write(_branchOfActivityId.HasValue);
            if (_branchOfActivityId.HasValue)
            {
                writer.Write(_branchOfActivityId.Value);
            }

            writer.Write(_branchOfActivityName ?? String.Empty);
            writer.Write(_oKTMOPPO ?? String.Empty);
            writer.Write(_canSendPlanKbk);
            writer.Write(_tradePlatform.HasValue);
            // TradePlatform = 3 ends the record with 01 03 00 00 00; a null ends it with the
            // single byte 00.
            if (_tradePlatform.HasValue)
            {
                writer.Write(_tradePlatform.Value);
            }
        }
        
        /// <summary>
        /// Compares field by field. Strings are compared by value with ordinal ==, and nullables
        /// use lifted ==, so two nulls are equal and null is not equal to a value. A null or
        /// non-Customer argument gives false.
        /// </summary>
        public override bool Equals(object o)
        {
            // Rejects null as well, because "is" is false for null.
            if (!(o is Customer)) return false;
            
            // The cast cannot give null here, since the is-check above has already passed.
            var other = o as Customer;

            if (_id != other._id) return false;
            if (_shortName != other._shortName) return false;
            if (_fullName != other._fullName) return false;
            if (_property != other._property) return false;
            if (_iNN != other._iNN) return false;
            if (_kPP != other._kPP) return false;
            if (_oKPO != other._oKPO) return false;
            if (_oKONH != other._oKONH) return false;
            if (_oKDP != other._oKDP) return false;
            if (_oKATO != other._oKATO) return false;
            if (_eGRN != other._eGRN) return false;
            if (_codeGRBS != other._codeGRBS) return false;
            if (_codeSubGRBS != other._codeSubGRBS) return false;
            if (_municipalType != other._municipalType) return false;
            if (_customerFinanceType != other._customerFinanceType) return false;
            if (_legalAct != other._legalAct) return false;
            if (_legalAddress != other._legalAddress) return false;
            if (_actualAddress != other._actualAddress) return false;
            if (_bossName != other._bossName) return false;
            if (_bossPost != other._bossPost) return false;
            if (_bossPhone != other._bossPhone) return false;
            if (_bossEmail != other._bossEmail) return false;
            if (_bookkeeperName != other._bookkeeperName) return false;
            if (_bookkeeperPhone != other._bookkeeperPhone) return false;
            if (_bookkeeperEmail != other._bookkeeperEmail) return false;
            if (_document != other._document) return false;
            if (_registryAuthority != other._registryAuthority) return false;
            if (_registryNumber != other._registryNumber) return false;
            if (_codeSPZ != other._codeSPZ) return false;
            // Nullable DateTime equality compares ticks and ignores DateTime.Kind, so a Local and
            // an Unspecified value with the same ticks count as equal.
            if (_registryDate != other._registryDate) return false;
            if (_workers != other._workers) return false;
            if (_workersTO != other._workersTO) return false;
            if (_codeDepartment != other._codeDepartment) return false;
            if (_region != other._region) return false;
            if (_area != other._area) return false;
            if (_wWW != other._wWW) return false;
            if (_email != other._email) return false;
            if (_phone != other._phone) return false;
            if (_fax != other._fax) return false;
            if (_comment != other._comment) return false;
            if (_parent != other._parent) return false;
            if (_parentTitle != other._parentTitle) return false;
            if (_rootId != other._rootId) return false;
			if (_visible != other._visible) return false;
			if (_visibleWWW != other._visibleWWW) return false;
            // Decimal equality is by value, so 100000 equals 100000.00. A null limit differs from
            // every number, and the stream read never returns null, so a record with a null limit
            // never equals its own stream round trip.
            if (_dogovorLimit != other._dogovorLimit) return false;
            if (_oKTMO != other._oKTMO) return false;
            if (_isAuthorizedAgency != other._isAuthorizedAgency) return false;
            if (_isOrganizer != other._isOrganizer) return false;
            if (_isApprover != other._isApprover) return false;
            if (_oKOPF_id != other._oKOPF_id) return false;
            // A null here differs from an empty string, and both the stream read and
            // FillParameters replace null with an empty string, so a copy taken before either step
            // can fail this test against the object after it.
            if (_bossNameForReports != other._bossNameForReports) return false;
            if (_bossPostForReports != other._bossPostForReports) return false;
            if (_bossPostDocument != other._bossPostDocument) return false;
            if (_branchOfActivityId != other._branchOfActivityId) return false;
            if (_oKTMOPPO != other._oKTMOPPO) return false;
            if (_tradePlatform != other._tradePlatform) return false;
            return true;
        }

        /// <summary>
        /// Declares the SQL Server parameters by name. FillParameters looks parameters up by these
        /// names, so a renamed parameter here fails there with a lookup error.
        /// </summary>
        public static void AddParametersSql(SqlCommand command)
        {
            // SqlClient binds these by name, so for a SqlCommand the order of the Add calls does
            // not decide which value goes where, unlike AddParameters.
            command.Parameters.Add(new SqlParameter("@Id", System.Data.SqlDbType.Int));
            command.Parameters.Add(new SqlParameter("@ShortName", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@FullName", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@Property", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@INN", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@KPP", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@OKPO", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@OKONH", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@OKDP", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@OKATO", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@EGRN", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@CodeGRBS", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@CodeSubGRBS", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@MunicipalType", System.Data.SqlDbType.Int));
            command.Parameters.Add(new SqlParameter("@CustomerFinanceType", System.Data.SqlDbType.Int));
            command.Parameters.Add(new SqlParameter("@LegalAct", System.Data.SqlDbType.Int));
            command.Parameters.Add(new SqlParameter("@LegalAddress", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@ActualAddress", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@BossName", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@BossPost", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@BossPhone", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@BossEmail", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@BookkeeperName", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@BookkeeperPhone", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@BookkeeperEmail", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@Document", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@RegistryAuthority", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@RegistryNumber", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@CodeSPZ", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@RegistryDate", System.Data.SqlDbType.DateTime));
            command.Parameters.Add(new SqlParameter("@Workers", System.Data.SqlDbType.Int));
            command.Parameters.Add(new SqlParameter("@WorkersTO", System.Data.SqlDbType.Int));
            command.Parameters.Add(new SqlParameter("@CodeDepartment", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@Region", System.Data.SqlDbType.Int));
            command.Parameters.Add(new SqlParameter("@Area", System.Data.SqlDbType.Int));
            command.Parameters.Add(new SqlParameter("@WWW", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@Email", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@Phone", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@Fax", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@Comment", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@Parent", System.Data.SqlDbType.Int));
            command.Parameters.Add(new SqlParameter("@ParentTitle", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@RootId", System.Data.SqlDbType.Int));
			command.Parameters.Add(new SqlParameter("@Visible", System.Data.SqlDbType.Bit));
			command.Parameters.Add(new SqlParameter("@VisibleWWW", System.Data.SqlDbType.Bit));
			command.Parameters.Add(new SqlParameter("@DogovorLimit", System.Data.SqlDbType.Decimal));
			command.Parameters.Add(new SqlParameter("@OKTMO", System.Data.SqlDbType.VarChar));
			command.Parameters.Add(new SqlParameter("@IsAuthorizedAgency", System.Data.SqlDbType.Bit));
            command.Parameters.Add(new SqlParameter("@IsOrganizer", System.Data.SqlDbType.Bit));
            command.Parameters.Add(new SqlParameter("@IsApprover", System.Data.SqlDbType.Bit));
            command.Parameters.Add(new SqlParameter("@OKOPF_id", System.Data.SqlDbType.Int));
            command.Parameters.Add(new SqlParameter("@BossNameForReports", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@BossPostForReports", System.Data.SqlDbType.VarChar));
            command.Parameters.Add(new SqlParameter("@BossPostDocument", System.Data.SqlDbType.VarChar));
            // Named @OrganizationTypeId to match the name that FillParameters uses for the
            // OrganizationType field.
            command.Parameters.Add(new SqlParameter("@OrganizationTypeId", System.Data.SqlDbType.Int));
            command.Parameters.Add(new SqlParameter("@BranchOfActivityId", System.Data.SqlDbType.Int));
            command.Parameters.Add(new SqlParameter("@OKTMOPPO", System.Data.SqlDbType.VarChar));
            // The 58th and last parameter, the same count as the ? markers in
            // ParametersDeclaration and the Add calls in AddParameters.
            command.Parameters.Add(new SqlParameter("@TradePlatform", System.Data.SqlDbType.Int));
        }

        /// <summary>
        /// OLE DB binds parameters to ? markers by position, not by name. The order of these Add
        /// calls therefore decides which value fills which ? in ParametersDeclaration.
        /// </summary>
        public static void AddParameters(OleDbCommand command)
        {
			// The first Add fills the first ?, SET @Id = ?, and the 30th, @RegistryDate, fills SET
			// @RegistryDate = ?. Inserting a parameter in the middle shifts every later value one
			// marker along, so a new field needs a matching ? at the same position in
			// ParametersDeclaration.
			command.Parameters.Add(new OleDbParameter("@Id", OleDbType.Integer));
			// The sizes here follow the varchar lengths declared in ParametersDeclaration for the
			// same names.
			command.Parameters.Add(new OleDbParameter("@ShortName", OleDbType.VarChar, 255));
			command.Parameters.Add(new OleDbParameter("@FullName", OleDbType.VarChar, 255));
			command.Parameters.Add(new OleDbParameter("@Property", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@INN", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@KPP", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@OKPO", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@OKONH", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@OKDP", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@OKATO", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@EGRN", OleDbType.VarChar, 500));
			command.Parameters.Add(new OleDbParameter("@CodeGRBS", OleDbType.VarChar, 3));
			command.Parameters.Add(new OleDbParameter("@CodeSubGRBS", OleDbType.VarChar, 5));
			command.Parameters.Add(new OleDbParameter("@MunicipalType", OleDbType.Integer));
			command.Parameters.Add(new OleDbParameter("@CustomerFinanceType", OleDbType.Integer));
			command.Parameters.Add(new OleDbParameter("@LegalAct", OleDbType.Integer));
			command.Parameters.Add(new OleDbParameter("@LegalAddress", OleDbType.VarChar, 100));
			command.Parameters.Add(new OleDbParameter("@ActualAddress", OleDbType.VarChar, 100));
			command.Parameters.Add(new OleDbParameter("@BossName", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@BossPost", OleDbType.VarChar, 200));
			command.Parameters.Add(new OleDbParameter("@BossPhone", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@BossEmail", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@BookkeeperName", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@BookkeeperPhone", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@BookkeeperEmail", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@Document", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@RegistryAuthority", OleDbType.VarChar, 100));
			command.Parameters.Add(new OleDbParameter("@RegistryNumber", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@CodeSPZ", OleDbType.VarChar, 11));
			command.Parameters.Add(new OleDbParameter("@RegistryDate", OleDbType.DBTimeStamp));
			command.Parameters.Add(new OleDbParameter("@Workers", OleDbType.Integer));
			command.Parameters.Add(new OleDbParameter("@WorkersTO", OleDbType.Integer));
			command.Parameters.Add(new OleDbParameter("@CodeDepartment", OleDbType.VarChar, 20));
			command.Parameters.Add(new OleDbParameter("@Region", OleDbType.Integer));
			command.Parameters.Add(new OleDbParameter("@Area", OleDbType.Integer));
			command.Parameters.Add(new OleDbParameter("@WWW", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@Email", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@Phone", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@Fax", OleDbType.VarChar, 50));
			command.Parameters.Add(new OleDbParameter("@Comment", OleDbType.VarChar, 500));
			command.Parameters.Add(new OleDbParameter("@Parent", OleDbType.Integer));
			command.Parameters.Add(new OleDbParameter("@ParentTitle", OleDbType.VarChar, 255));
			command.Parameters.Add(new OleDbParameter("@RootId", OleDbType.Integer));
			command.Parameters.Add(new OleDbParameter("@Visible", OleDbType.Boolean));
			command.Parameters.Add(new OleDbParameter("@VisibleWWW", OleDbType.Boolean));
			// The value lands in the decimal(20, 2) variable declared in ParametersDeclaration,
			// which keeps two fraction digits, so a limit of 1234.567 becomes 1234.57 there.
			command.Parameters.Add(new OleDbParameter("@DogovorLimit", OleDbType.Decimal));
			command.Parameters.Add(new OleDbParameter("@OKTMO", OleDbType.VarChar, 50));
            command.Parameters.Add(new OleDbParameter("@IsAuthorizedAgency", OleDbType.Boolean));
            command.Parameters.Add(new OleDbParameter("@IsOrganizer", OleDbType.Boolean));
            command.Parameters.Add(new OleDbParameter("@IsApprover", OleDbType.Boolean));
            command.Parameters.Add(new OleDbParameter("@OKOPF_id", OleDbType.Integer));
            command.Parameters.Add(new OleDbParameter("@BossNameForReports", OleDbType.VarChar, 50));
            command.Parameters.Add(new OleDbParameter("@BossPostForReports", OleDbType.VarChar, 200));
            command.Parameters.Add(new OleDbParameter("@BossPostDocument", OleDbType.VarChar, 250));
            command.Parameters.Add(new OleDbParameter("@OrganizationTypeId", OleDbType.Integer));
            command.Parameters.Add(new OleDbParameter("@BranchOfActivityId", OleDbType.Integer));
            command.Parameters.Add(new OleDbParameter("@OKTMOPPO", OleDbType.VarChar, 50));
            command.Parameters.Add(new OleDbParameter("@TradePlatform", OleDbType.Integer));
        }

        /// <summary>
        /// Uses reflection to replace every null public string property that has a public setter
        /// with an empty string. Read-only string properties are left unchanged. The change is made
        /// to this object, not to a copy.
        /// </summary>
        public void PrepareStringParametrs()
        {
            // GetProperties returns the public properties of the runtime type, so string
            // properties added by a derived class are filled too.
            var properties = GetType().GetProperties();
            // Every string property of this class has a public setter, so after the loop none of
            // the string fields behind them is null, ShortName = null for example becoming "". A
            // later Write therefore sets every string presence bit and spends at least one length
            // byte on each string.
            foreach (var prop in properties)
            {
                // A property without a public setter is skipped. Without this check, SetValue
                // would throw for such a property.
                if (prop.PropertyType == typeof(string) && prop.CanWrite && prop.GetSetMethod() != null && prop.GetValue(this, null) == null)
                    prop.SetValue(this, "", null);
            }
        }

        /// <summary>
        /// Indexes the command's parameters by name through DbCommand, so the same code serves a
        /// SqlCommand prepared by AddParametersSql and an OleDbCommand prepared by AddParameters.
        /// </summary>
        public void FillParameters(DbCommand command)
        {
            // This runs before any value is assigned. As a result, string fields exposed through
            // public setters are never null below, and the null branches for them send an empty
            // string instead of DBNull.
            PrepareStringParametrs();
            //ВАЖНО!!! В порядке полей объекта, НЕ ТАБЛИЦЫ!!!
            command.Parameters["@Id"].Value = _id;
            // Values are assigned by parameter name, so the command must already contain every
            // name used below. Otherwise the indexer throws.
            if (_shortName == null)
                command.Parameters["@ShortName"].Value = DBNull.Value;
            else
                command.Parameters["@ShortName"].Value = _shortName;
            if (_fullName == null)
                command.Parameters["@FullName"].Value = DBNull.Value;
            else
                command.Parameters["@FullName"].Value = _fullName;
            if (_property == null)
                command.Parameters["@Property"].Value = DBNull.Value;
            else
                command.Parameters["@Property"].Value = _property;
            if (_iNN == null)
                command.Parameters["@INN"].Value = DBNull.Value;
            else
                command.Parameters["@INN"].Value = _iNN;
            if (_kPP == null)
                command.Parameters["@KPP"].Value = DBNull.Value;
            else
                command.Parameters["@KPP"].Value = _kPP;
            if (_oKPO == null)
                command.Parameters["@OKPO"].Value = DBNull.Value;
            else
                command.Parameters["@OKPO"].Value = _oKPO;
            if (_oKONH == null)
                command.Parameters["@OKONH"].Value = DBNull.Value;
            else
                command.Parameters["@OKONH"].Value = _oKONH;
            if (_oKDP == null)
                command.Parameters["@OKDP"].Value = DBNull.Value;
            else
                command.Parameters["@OKDP"].Value = _oKDP;
            if (_oKATO == null)
                command.Parameters["@OKATO"].Value = DBNull.Value;
            else
                command.Parameters["@OKATO"].Value = _oKATO;
            if (_eGRN == null)
                command.Parameters["@EGRN"].Value = DBNull.Value;
            else
                command.Parameters["@EGRN"].Value = _eGRN;
            if (_codeGRBS == null)
                command.Parameters["@CodeGRBS"].Value = DBNull.Value;
            else
                command.Parameters["@CodeGRBS"].Value = _codeGRBS;
            if (_codeSubGRBS == null)
                command.Parameters["@CodeSubGRBS"].Value = DBNull.Value;
            else
                command.Parameters["@CodeSubGRBS"].Value = _codeSubGRBS;
            // Plain ints and bools are sent as they are, so 0 and false reach the database as
            // values, never as NULL.
            command.Parameters["@MunicipalType"].Value = _municipalType;
            command.Parameters["@CustomerFinanceType"].Value = _customerFinanceType;
            command.Parameters["@LegalAct"].Value = _legalAct;
            if (_legalAddress == null)
                command.Parameters["@LegalAddress"].Value = DBNull.Value;
            else
                command.Parameters["@LegalAddress"].Value = _legalAddress;
            if (_actualAddress == null)
                command.Parameters["@ActualAddress"].Value = DBNull.Value;
            else
                command.Parameters["@ActualAddress"].Value = _actualAddress;
            if (_bossName == null)
                command.Parameters["@BossName"].Value = DBNull.Value;
            else
                command.Parameters["@BossName"].Value = _bossName;
            if (_bossPost == null)
                command.Parameters["@BossPost"].Value = DBNull.Value;
            else
                command.Parameters["@BossPost"].Value = _bossPost;
            if (_bossPhone == null)
                command.Parameters["@BossPhone"].Value = DBNull.Value;
            else
                command.Parameters["@BossPhone"].Value = _bossPhone;
            if (_bossEmail == null)
                command.Parameters["@BossEmail"].Value = DBNull.Value;
            else
                command.Parameters["@BossEmail"].Value = _bossEmail;
            if (_bookkeeperName == null)
                command.Parameters["@BookkeeperName"].Value = DBNull.Value;
            else
                command.Parameters["@BookkeeperName"].Value = _bookkeeperName;
            if (_bookkeeperPhone == null)
                command.Parameters["@BookkeeperPhone"].Value = DBNull.Value;
            else
                command.Parameters["@BookkeeperPhone"].Value = _bookkeeperPhone;
            if (_bookkeeperEmail == null)
                command.Parameters["@BookkeeperEmail"].Value = DBNull.Value;
            else
                command.Parameters["@BookkeeperEmail"].Value = _bookkeeperEmail;
            if (_document == null)
                command.Parameters["@Document"].Value = DBNull.Value;
            else
                command.Parameters["@Document"].Value = _document;
            if (_registryAuthority == null)
                command.Parameters["@RegistryAuthority"].Value = DBNull.Value;
            else
                command.Parameters["@RegistryAuthority"].Value = _registryAuthority;
            if (_registryNumber == null)
                command.Parameters["@RegistryNumber"].Value = DBNull.Value;
            else
                command.Parameters["@RegistryNumber"].Value = _registryNumber;
            if (_codeSPZ == null)
                command.Parameters["@CodeSPZ"].Value = DBNull.Value;
            else
                command.Parameters["@CodeSPZ"].Value = _codeSPZ;
            // A missing date is sent as DBNull. The year-1 rule from the stream constructor does
            // not apply here.
            if (!_registryDate.HasValue)
                command.Parameters["@RegistryDate"].Value = DBNull.Value;
            else
                command.Parameters["@RegistryDate"].Value = _registryDate.Value;
            command.Parameters["@Workers"].Value = _workers;
            command.Parameters["@WorkersTO"].Value = _workersTO;
            if (_codeDepartment == null)
                command.Parameters["@CodeDepartment"].Value = DBNull.Value;
            else
                command.Parameters["@CodeDepartment"].Value = _codeDepartment;
            command.Parameters["@Region"].Value = _region;
            command.Parameters["@Area"].Value = _area;
            if (_wWW == null)
                command.Parameters["@WWW"].Value = DBNull.Value;
            else
                command.Parameters["@WWW"].Value = _wWW;
            if (_email == null)
                command.Parameters["@Email"].Value = DBNull.Value;
            else
                command.Parameters["@Email"].Value = _email;
            if (_phone == null)
                command.Parameters["@Phone"].Value = DBNull.Value;
            else
                command.Parameters["@Phone"].Value = _phone;
            if (_fax == null)
                command.Parameters["@Fax"].Value = DBNull.Value;
            else
                command.Parameters["@Fax"].Value = _fax;
            if (_comment == null)
                command.Parameters["@Comment"].Value = DBNull.Value;
            else
                command.Parameters["@Comment"].Value = _comment;
            command.Parameters["@Parent"].Value = _parent;
            if (_parentTitle == null)
                command.Parameters["@ParentTitle"].Value = DBNull.Value;
            else
                command.Parameters["@ParentTitle"].Value = _parentTitle;
            command.Parameters["@RootId"].Value = _rootId;
			command.Parameters["@Visible"].Value = _visible;
			command.Parameters["@VisibleWWW"].Value = _visibleWWW;
            // A null limit is saved as 100000, the same default the stream constructor applies.
            if (!_dogovorLimit.HasValue)
                command.Parameters["@DogovorLimit"].Value = 100000;
            else
                command.Parameters["@DogovorLimit"].Value = _dogovorLimit.Value;
            if (_oKTMO == null)
                command.Parameters["@OKTMO"].Value = DBNull.Value;
            else
                command.Parameters["@OKTMO"].Value = _oKTMO;
            command.Parameters["@IsAuthorizedAgency"].Value = _isAuthorizedAgency;
            command.Parameters["@IsOrganizer"].Value = _isOrganizer;
            command.Parameters["@IsApprover"].Value = _isApprover;
            command.Parameters["@OKOPF_id"].Value = _oKOPF_id;

            // Only null is tested, and null was already replaced, so an unset BossNameForReports
            // goes out as an empty string, unlike the two fields below, which send DBNull for
            // blank text.
            if (_bossNameForReports == null)
                command.Parameters["@BossNameForReports"].Value = DBNull.Value;
            else
                command.Parameters["@BossNameForReports"].Value = _bossNameForReports;

            // The check is for whitespace, not null, because the earlier empty-string fill would
            // otherwise always send an empty string. Blank or empty values become DBNull.
            if(String.IsNullOrWhiteSpace(_bossPostForReports))
                command.Parameters["@BossPostForReports"].Value = DBNull.Value;
            else
                command.Parameters["@BossPostForReports"].Value = _bossPostForReports;

            if (String.IsNullOrWhiteSpace(_bossPostDocument))
                command.Parameters["@BossPostDocument"].Value = DBNull.Value;
            else
                command.Parameters["@BossPostDocument"].Value = _bossPostDocument;

            // The cast to object is needed so that both branches of ?: share a type, since DBNull
            // and int have no common type.
            command.Parameters["@OrganizationTypeId"].Value = _organizationType == null ? (object)DBNull.Value : _organizationType.Value;
            // Same pattern as OrganizationTypeId: null becomes DBNull and 0 is sent as 0.
            command.Parameters["@BranchOfActivityId"].Value = _branchOfActivityId == null ? (object)DBNull.Value : _branchOfActivityId.Value;

            if (_oKTMOPPO == null)
                command.Parameters["@OKTMOPPO"].Value = DBNull.Value;
            else
                command.Parameters["@OKTMOPPO"].Value = _oKTMOPPO;

            // The lifted comparison with null is the same as testing HasValue.
            if (_tradePlatform == null)
            {
                command.Parameters["@TradePlatform"].Value = DBNull.Value;
            }
            else
            {
                // A boxed non-null nullable becomes a plain int, so the provider receives the int
                // value.
                command.Parameters["@TradePlatform"].Value = _tradePlatform;
            }
        }
	}
	
}
