/*
 * Holds a customer's bank details, serialized as a data contract, as a binary record of four
 * length-prefixed strings, and as XML. The binary order is bank name, BIK, correspondent account,
 * payment account, and the stream constructor reads the same order. Because all four values are
 * strings, swapping two lines in either method would silently exchange their values instead of
 * failing.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace Velvotra.Integration.Units
{
	/// <summary>
	/// Банковский счет заказчика: четыре строки в фиксированном порядке.
	/// </summary>
	[DataContract]
	public class BankAccount : Velvotra.Serialization.ISerializable
	{
		[DataMember(Name = "_bankName")]
		private string _bankName = string.Empty;

		[DataMember(Name = "_bik")]
		private string _bik = string.Empty;

		[DataMember(Name = "_corrAccount")]
		private string _corrAccount = string.Empty;

		[DataMember(Name = "_paymentAccount")]
		private string _paymentAccount = string.Empty;

		public BankAccount()
		{
		}

		public BankAccount(Stream stream)
		{
			var dataReader = new BinaryReader(stream);

			_bankName = dataReader.ReadString();
			_bik = dataReader.ReadString();
			_corrAccount = dataReader.ReadString();
			_paymentAccount = dataReader.ReadString();
		}

		[DataMember(Name = "BankName")]
		public string BankName
		{
			get { return _bankName; }
			set { _bankName = value; }
		}

		[DataMember(Name = "BIK")]
		public string BIK
		{
			get { return _bik; }
			set { _bik = value; }
		}

		[DataMember(Name = "CorrAccount")]
		public string CorrAccount
		{
			get { return _corrAccount; }
			set { _corrAccount = value; }
		}

		[DataMember(Name = "PaymentAccount")]
		public string PaymentAccount
		{
			get { return _paymentAccount; }
			set { _paymentAccount = value; }
		}

		/// <summary>
		/// PaymentAccount is emitted under the element name Account, while the other three values
		/// use their property names.
		/// </summary>
		public XElement ToXElement(string nodeName)
		{
			var xAccount = new XElement(nodeName);

			xAccount.Add(new XElement("BankName") { Value = _bankName });
			xAccount.Add(new XElement("BIK") { Value = _bik });
			xAccount.Add(new XElement("CorrAccount") { Value = _corrAccount });
			xAccount.Add(new XElement("Account") { Value = _paymentAccount });

			return xAccount;
		}

		public void Write(Stream stream)
		{
			var dataWriter = new BinaryWriter(stream);

			// Each string must be non-null, because BinaryWriter.Write(string) throws on null; the
			// fields start as empty strings.
			dataWriter.Write(_bankName);
			dataWriter.Write(_bik);
			dataWriter.Write(_corrAccount);
			dataWriter.Write(_paymentAccount);
		}
	}
}
