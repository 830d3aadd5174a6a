/*
 * Extends the contract documents record with a procedure id, an optional execution id and a status
 * text, appended after the base class's binary layout. Read and Write must keep the same order:
 * base fields, a HasValue flag plus the execution id when set, the procedure id, then the status.
 * A null status is written as empty text.
 */
using System.IO;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
	public class ContractProcedureDocumentsDataClass : ContractDocumentsDataClass
	{
		public int ContractProcedureId { get; set; }

		public int? ContractExecutionId { get; set; }

		public string ProcedureStatus { get; set; }

		public ContractProcedureDocumentsDataClass()
		{
		}

		public ContractProcedureDocumentsDataClass(Stream stream) : base(stream)
		{
		}

		public override void Read(Stream stream)
		{
			base.Read(stream);
			ContractExecutionId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
			ContractProcedureId = _reader.ReadInt32();
			ProcedureStatus = _reader.ReadString();
		}

		public override void Write(Stream stream)
		{
			base.Write(stream);

			_writer.Write(ContractExecutionId.HasValue);
			if (ContractExecutionId.HasValue)
			{
				_writer.Write(ContractExecutionId.Value);
			}

			_writer.Write(ContractProcedureId);
			_writer.Write(ProcedureStatus ?? string.Empty);
		}
	}
}
