/*
 * Holds one supplier's contact and registration details as eleven string fields. They are
 * serialized in declaration order, each as a length-prefixed BinaryWriter string, and Read
 * consumes them in the same order.
 */
using System;
using System.IO;

namespace Velvotra.Messages.Entities
{
	public class CustomerReportContractExecutionSupplier : BaseDataClass
	{
		public string Fullname { get; set; } = String.Empty;
		
		public string Phone { get; set; } = String.Empty;
		
		public string Email { get; set; } = String.Empty;
		
		public string Address { get; set; } = String.Empty;
		
		public string OKSM { get; set; } = String.Empty;
		
		public string INN { get; set; } = String.Empty;
		
		public string OKFS { get; set; } = String.Empty;

		public string OKPO { get; set; } = String.Empty;
		
		public string OKOPF { get; set; } = String.Empty;

		public string Status { get; set; } = String.Empty;

		public string KPP { get; set; } = String.Empty;

		public CustomerReportContractExecutionSupplier(Stream stream)
		{
			Read(stream);
		}

		public CustomerReportContractExecutionSupplier()
		{
		}

		public override void Write(Stream stream)
		{
			_writer = new BinaryWriter(stream);
			Write(_writer);
		}

		public sealed override void Read(Stream stream)
		{
			_reader = new BinaryReader(stream);
			Read(_reader);
		}

		/// <summary>
		/// Every value is a string, so none may be null when writing, as BinaryWriter.Write(string)
		/// throws on null; the String.Empty defaults satisfy this for new objects.
		/// </summary>
		public override void Write(BinaryWriter writer)
		{
			writer.Write(Fullname);
			writer.Write(Phone);
			writer.Write(Email);
			writer.Write(Address);
			writer.Write(OKSM);
			writer.Write(INN);
			writer.Write(OKFS);
			writer.Write(OKPO);
			writer.Write(OKOPF);
			writer.Write(Status);
			writer.Write(KPP);
		}

		/// <summary>
		/// Reads the eleven strings back in exactly the Write order. Because all share the same
		/// encoding, swapping two lines here would silently put one field's text in another.
		/// </summary>
		public override void Read(BinaryReader reader)
		{
			Fullname = reader.ReadString();
			Phone = reader.ReadString();
			Email = reader.ReadString();
			Address = reader.ReadString();
			OKSM = reader.ReadString();
			INN = reader.ReadString();
			OKFS = reader.ReadString();
			OKPO = reader.ReadString();
			OKOPF = reader.ReadString();
			Status = reader.ReadString();
			KPP = reader.ReadString();
		}
	}
}
