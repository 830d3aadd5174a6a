/*
 * Models a customer organisation: identifiers, contact strings, two addresses, an optional
 * responsible person, bank account, three optional registration documents and an optional external
 * id. Write and the stream constructor define a binary layout of nine strings, two integers, and
 * both addresses written by Address itself. Each optional part follows, preceded by a boolean
 * presence flag. Nested parts read and write on the same stream, so each one continues from the
 * shared position. SanityCheck reports missing parts as text, and ToXml builds the Customer XML
 * from the elements each part produces.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Linq;
using Velvotra.Integration.Utils;

namespace Velvotra.Integration.Units
{
	[DataContract]
	public class Customer : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "_inn")]
		private string _inn;

		[DataMember(Name = "_shortName")]
		private string _shortName = string.Empty;

		[DataMember(Name = "_fullName")]
		private string _fullName = string.Empty;

		[DataMember(Name = "_eMail")]
		private string _eMail = string.Empty;

		[DataMember(Name = "_phone")]
		private string _phone = string.Empty;

		[DataMember(Name = "_fax")]
		private string _fax = string.Empty;

		[DataMember(Name = "_kind")]
		private int _kind;

		/// <summary>
		/// Defaults to 2 for customers built from an INN; in the code shown, only the stream
		/// constructor assigns it another value.
		/// </summary>
		[DataMember(Name = "_level")]
		private int _level = 2;

		/// <summary>
		/// Both addresses start as empty Address instances, so SanityCheck, ToXml and Write can
		/// call into them on a freshly built customer without null checks.
		/// </summary>
		[DataMember(Name = "_legalAddress")]
		private Address _legalAddress = new Address();

		[DataMember(Name = "_physicalAddress")]
		private Address _physicalAddress = new Address();

		/// <summary>
		/// This field and the three document fields below may stay null, and so may the bank
		/// account. Null is the "absent" state: Write encodes it as a false flag, and ToXml and
		/// SanityCheck test for it.
		/// </summary>
		[DataMember(Name = "_responsiblePerson")]
		private Person _responsiblePerson;

		[DataMember(Name = "_bankAccount")]
		private BankAccount _bankAccount;

		[DataMember(Name = "_kpp")]
		private string _kpp = string.Empty;

		[DataMember(Name = "_okpo")]
		private string _okpo = string.Empty;

		[DataMember(Name = "_okato")]
		private string _okato = string.Empty;

		[DataMember(Name = "_responsiblePersonDocument")]
		private ExchangeFile _responsiblePersonDocument;
		
		[DataMember(Name = "_permissionsDocument")]
		private ExchangeFile _permissionsDocument;

		[DataMember(Name = "_charterDocument")]
		private ExchangeFile _charterDocument;

		/// <summary>
		/// Sets only the INN. The other strings keep their empty-string defaults, which
		/// BinaryWriter can write, and the person, bank account and documents stay null.
		/// </summary>
		public Customer(string inn)
		{
			_inn = inn;
		}

		/// <summary>
		/// Mirrors Write step by step. Address, Person, BankAccount and ExchangeFile each read
		/// their own portion from the same stream, so the order here and in Write must stay
		/// identical.
		/// </summary>
		public Customer(Stream stream)
		{
			var dataReader = new BinaryReader(stream);

			_inn = dataReader.ReadString();
			_shortName = dataReader.ReadString();
			_fullName = dataReader.ReadString();
			_eMail = dataReader.ReadString();
			_phone = dataReader.ReadString();
			_fax = dataReader.ReadString();
			_kpp = dataReader.ReadString();
			_okpo = dataReader.ReadString();
			_okato = dataReader.ReadString();
			_kind = dataReader.ReadInt32();
			_level = dataReader.ReadInt32();
			_legalAddress = new Address(stream);
			_physicalAddress = new Address(stream);

			// Each flag tells whether the following part was written, and false leaves the field
			// null. For example, a customer written without a bank account stores false and no
			// bank account bytes.
			var exist = dataReader.ReadBoolean();
			if (exist)
				_responsiblePerson = new Person(stream);

			exist = dataReader.ReadBoolean();
			if (exist)
				_bankAccount = new BankAccount(stream);

			exist = dataReader.ReadBoolean();
			if (exist)
				_responsiblePersonDocument = new ExchangeFile(stream);

			exist = dataReader.ReadBoolean();
			if (exist)
				_permissionsDocument = new ExchangeFile(stream);

			exist = dataReader.ReadBoolean();
			if (exist)
				_charterDocument = new ExchangeFile(stream);

			// The last flag guards SBAST_Id; false leaves it null rather than zero.
			exist = dataReader.ReadBoolean();
			if (exist)
				this.SBAST_Id = dataReader.ReadInt32();
		}

		[DataMember(Name = "LegalAddress")]
		public Address LegalAddress
		{
			get { return _legalAddress; }
			set { _legalAddress = value; }
		}

		[DataMember(Name = "PhysicalAddress")]
		public Address PhysicalAddress
		{
			get { return _physicalAddress; }
			set { _physicalAddress = value; }
		}

		[DataMember(Name = "ResponsiblePerson")]
		public Person ResponsiblePerson
		{
			get { return _responsiblePerson; }
			set { _responsiblePerson = value; }
		}

		[DataMember(Name = "BankAccount")]
		public BankAccount BankAccount
		{
			get { return _bankAccount; }
			set { _bankAccount = value; }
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

		[DataMember(Name = "INN")]
		public string INN
		{
			get { return _inn; }
			set { _inn = value; }
		}

		[DataMember(Name = "KPP")]
		public string KPP
		{
			get { return _kpp; }
			set { _kpp = value; }
		}

		[DataMember(Name = "OKPO")]
		public string OKPO
		{
			get { return _okpo; }
			set { _okpo = value; }
		}

		[DataMember(Name = "OKATO")]
		public string OKATO
		{
			get { return _okato; }
			set { _okato = value; }
		}

		[DataMember(Name = "Email")]
		public string Email
		{
			get { return _eMail; }
			set { _eMail = value; }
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

		[DataMember(Name = "Kind")]
		public int Kind
		{
			get { return _kind; }
			private set { }
		}

		[DataMember(Name = "Level")]
		public int Level
		{
			get { return _level; }
			private set { }
		}

		[DataMember(Name = "ResponsiblePersonDocument")]
        public ExchangeFile ResponsiblePersonDocument
		{
			get { return _responsiblePersonDocument; }
			set { _responsiblePersonDocument = value; }
		}

		[DataMember(Name = "PermissionsDocument")]
		public ExchangeFile PermissionsDocument
		{
			get { return _permissionsDocument; }
			set { _permissionsDocument = value; }
		}

		[DataMember(Name = "CharterDocument")]
		public ExchangeFile CharterDocument
		{
			get { return _charterDocument; }
			set { _charterDocument = value; }
		}

        /// <summary>
        /// Nullable so that "not assigned" can be told apart from any integer. It is carried only
        /// in the binary form, not in ToXml.
        /// </summary>
        public int? SBAST_Id
        {
            get;
            set;
        }

		/// <summary>
		/// Collects one line for each missing or unresolved part and returns an empty string when
		/// nothing is missing. If anything is reported, a header with the INN is inserted at the
		/// start. For example, a customer lacking only a bank account yields that header plus one
		/// line.
		/// </summary>
		public string SanityCheck()
		{
			var sanityCheck = new StringBuilder();

			if (_responsiblePerson == null)
				sanityCheck.AppendLine("Заказчику не соответствует ни одно контактное лицо.");
			if (_bankAccount == null)
				sanityCheck.AppendLine("Заказчику не соответствует ни один банковский счет.");
			if (String.IsNullOrEmpty(_physicalAddress.FullAddress))
				sanityCheck.AppendLine("Не задан физический адрес.");
			if (String.IsNullOrEmpty(_legalAddress.FullAddress))
				sanityCheck.AppendLine("Не задан юридический адрес.");
			if (String.IsNullOrEmpty(_legalAddress.RegionName))
				sanityCheck.AppendLine("Не задан регион.");
			// A negative RegionId means the region has no match in the reference directory, which
			// is checked separately from an empty region name.
			if (_legalAddress.RegionId < 0)
				sanityCheck.AppendLine("Указанному региону не найдено соответствие в справочнике ЭП.");
			if (_responsiblePersonDocument == null)
				sanityCheck.AppendLine("Отсутствует документ, подтверждающий полномочия уполномоченного лица.");
			if (_permissionsDocument == null)
				sanityCheck.AppendLine("Отсутствует документ, подтверждающий полномочия руководителя.");
			if (_charterDocument == null)
				sanityCheck.AppendLine("Отсутствует устав (или иные документы).");
			
			if (sanityCheck.Length > 0)
				sanityCheck.Insert(0, String.Format("Заказчик, ИНН '{0}':\n\r", _inn));
			
			return sanityCheck.ToString();
		}

		/// <summary>
		/// Returns the serialized string rather than an XElement. BusinessUnit always gets empty
		/// Description and DescriptionLink elements. Bank account and person elements are added
		/// only when set, and RegDocuments is always present, even with no file children.
		/// </summary>
		public string ToXml()
		{
			var xCustomer = new XElement("Customer");
			var xBusinessUnit = new XElement("BusinessUnit");

			xBusinessUnit.Add(new XElement("Description") { Value = "" });
			xBusinessUnit.Add(new XElement("DescriptionLink") { Value = "" });
			xBusinessUnit.Add(new XElement("INN") { Value = _inn }); 
			xBusinessUnit.Add(new XElement("KPP") { Value = _kpp });
			xBusinessUnit.Add(new XElement("OKPO") { Value = _okpo });
			xBusinessUnit.Add(new XElement("OKATO") { Value = _okato });
			xBusinessUnit.Add(new XElement("FullName") { Value = _fullName });
			xBusinessUnit.Add(new XElement("NickName") { Value = _shortName });
			xBusinessUnit.Add(new XElement("EMail") { Value = _eMail });
			xBusinessUnit.Add(new XElement("Phone") { Value = _phone });
			xBusinessUnit.Add(new XElement("Fax") { Value = _fax });
			xBusinessUnit.Add(new XElement("Kind") { Value = _kind.ToString() });
			xBusinessUnit.Add(new XElement("Level") { Value = _level.ToString() });

			xCustomer.Add(xBusinessUnit);
			xCustomer.Add(_legalAddress.ToXElement("JurAddress"));
			xCustomer.Add(_physicalAddress.ToXElement("FactAddress"));

			// Follows the same null-means-absent rule as Write, so ToXml accepts a customer that
			// SanityCheck would report.
			if (_bankAccount != null)
				xCustomer.Add(_bankAccount.ToXElement("BankAccount"));

			if (_responsiblePerson != null)
				xCustomer.Add(_responsiblePerson.ToXElement("Person"));

			var xRegDocuments = new XElement("RegDocuments");

			if (_responsiblePersonDocument != null)
				xRegDocuments.Add(_responsiblePersonDocument.ToXElement());
			
			if (_permissionsDocument != null)
				xRegDocuments.Add(_permissionsDocument.ToXElement());

			if (_charterDocument != null)
				xRegDocuments.Add(_charterDocument.ToXElement());

			xCustomer.Add(xRegDocuments);

			return xCustomer.ToString();
		}

		/// <summary>
		/// Writes the strings first, then kind and level, then the addresses, then the
		/// flag-prefixed optional parts ending with SBAST_Id. Every string must be non-null,
		/// because BinaryWriter throws ArgumentNullException for null.
		/// </summary>
		public void Write(Stream stream)
		{
			var dataWriter = new BinaryWriter(stream);

			dataWriter.Write(_inn);
			dataWriter.Write(_shortName);
			dataWriter.Write(_fullName);
			dataWriter.Write(_eMail);
			dataWriter.Write(_phone);
			dataWriter.Write(_fax);
			dataWriter.Write(_kpp);
			dataWriter.Write(_okpo);
			dataWriter.Write(_okato);
			dataWriter.Write(_kind);
			dataWriter.Write(_level);
			_legalAddress.Write(stream);
			_physicalAddress.Write(stream);

			dataWriter.Write(_responsiblePerson != null);
			if (_responsiblePerson != null)
				_responsiblePerson.Write(stream);

			dataWriter.Write(_bankAccount != null);
			if (_bankAccount != null)
				_bankAccount.Write(stream);

			dataWriter.Write(_responsiblePersonDocument != null);
			if (_responsiblePersonDocument != null)
				_responsiblePersonDocument.Write(stream);

            dataWriter.Write(_permissionsDocument != null);
			if (_permissionsDocument != null)
				_permissionsDocument.Write(stream);
			
            dataWriter.Write(_charterDocument != null);
			if (_charterDocument != null)
				_charterDocument.Write(stream);

            // Writes only false when SBAST_Id is null, or true followed by the 32-bit value.
            dataWriter.Write(this.SBAST_Id.HasValue);
            if (this.SBAST_Id.HasValue)
                dataWriter.Write(this.SBAST_Id.Value);
		}
	}
}
