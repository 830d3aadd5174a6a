/*
 * Holds one execution item of a contract procedure stage. Its document name, number and date are
 * routed to either a DocumentexecutionDataClass or a PayDocumentDataClass, depending on
 * ContractsExecutionDocumentType. The caller takes a snapshot with
 * CreateContractExecutionItemDataClone before editing. SetRowStatus compares the current values
 * with that snapshot to mark the row Added or Modified, and CommitChanges runs that comparison and
 * then copies the snapshot's values back onto this instance. Read and Write share a fixed binary
 * field order, with presence flags for the nullable ints and the two nested documents, and
 * ApplyChanges passes down to both nested documents.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
	[DataContract]
	public class ContractExecutionItemDataClass : BaseDataClass
	{
		/// <summary>
		/// Back-reference to the owning stage. ContractProcedureExecutionsDataClass.Read assigns it
		/// after loading the items, and Write here never puts it on the stream.
		/// </summary>
		[DataMember(Name = "Parent")]
		public ContractProcedureExecutionsDataClass Parent { get; set; }

		[DataMember(Name = "ContractsExecutionId")]
		public int? ContractsExecutionId { get; set; }

		[DataMember(Name = "ContractsExecutionDocumentType")]
		public int? ContractsExecutionDocumentType { get; set; }

		[DataMember(Name = "DocumentexecutionData")]
		public DocumentexecutionDataClass DocumentexecutionData { get; set; }

		[DataMember(Name = "PayDocumentData")]
		public PayDocumentDataClass PayDocumentData { get; set; }

		[DataMember(Name = "Summ")]
		public decimal Summ { get; set; }

		[DataMember(Name = "SummOos")]
		public decimal SummOos { get; set; }

		/// <summary>
		/// Write sends a null value as empty text, so after a binary round trip this reads back as
		/// empty rather than null.
		/// </summary>
		[DataMember(Name = "ProductQuantity")]
		public string ProductQuantity { get; set; }

		/// <summary>
		/// Not carried by Read or Write. It only takes part in IsChanged, the clone and the
		/// SetRowStatus comparison.
		/// </summary>
		[DataMember(Name = "QuantityContractSubjects")]
		public IList<QuantityContractSubjectDataClass> QuantityContractSubjects { get; set; }

		/// <summary>
		/// Not stored on this object. Type 1 reads and writes DocumentexecutionData.Name and type 2
		/// reads and writes PayDocumentData.DocumentName. Any other type, including null, makes the
		/// getter return null and the setter drop the value, so the type must be set before this
		/// property.
		/// </summary>
		[DataMember(Name = "DocumentName")]
		public string DocumentName
		{
			get
			{
				if (ContractsExecutionDocumentType == 1 && DocumentexecutionData != null)
				{
					return DocumentexecutionData.Name;
				}

				if (ContractsExecutionDocumentType == 2 && PayDocumentData != null)
				{
					return PayDocumentData.DocumentName;
				}

				return null;
			}
			// A missing nested object is created on demand. For example, setting a name with type
			// 1 while DocumentexecutionData is null leaves a new object that holds only that name.
			set
			{
				if (ContractsExecutionDocumentType == 1)
				{
					if (DocumentexecutionData == null)
					{
						DocumentexecutionData = new DocumentexecutionDataClass { Name = value };
					}
					else
					{
						DocumentexecutionData.Name = value;
					}
				}
				else if (ContractsExecutionDocumentType == 2)
				{
					if (PayDocumentData == null)
					{
						PayDocumentData = new PayDocumentDataClass { DocumentName = value };
					}
					else
					{
						PayDocumentData.DocumentName = value;
					}
				}
			}
		}

		/// <summary>
		/// Same routing as DocumentName: type 1 maps to DocumentexecutionData.DocumentNumber and
		/// type 2 maps to PayDocumentData.DocumentNumber.
		/// </summary>
		[DataMember(Name = "DocumentNumber")]
		public string DocumentNumber
		{
			get
			{
				if (ContractsExecutionDocumentType == 1 && DocumentexecutionData != null)
				{
					return DocumentexecutionData.DocumentNumber;
				}

				if (ContractsExecutionDocumentType == 2 && PayDocumentData != null)
				{
					return PayDocumentData.DocumentNumber;
				}

				return null;
			}
			set
			{
				if (ContractsExecutionDocumentType == 1)
				{
					if (DocumentexecutionData == null)
					{
						DocumentexecutionData = new DocumentexecutionDataClass { DocumentNumber = value };
					}
					else
					{
						DocumentexecutionData.DocumentNumber = value;
					}
				}
				else if (ContractsExecutionDocumentType == 2)
				{
					if (PayDocumentData == null)
					{
						PayDocumentData = new PayDocumentDataClass { DocumentNumber = value };
					}
					else
					{
						PayDocumentData.DocumentNumber = value;
					}
				}
			}
		}

		/// <summary>
		/// Same routing as DocumentName, applied to the DocumentDate of the selected nested
		/// document.
		/// </summary>
		[DataMember(Name = "DocumentDate")]
		public DateTime? DocumentDate
		{
			get
			{
				if (ContractsExecutionDocumentType == 1 && DocumentexecutionData != null)
				{
					return DocumentexecutionData.DocumentDate;
				}

				if (ContractsExecutionDocumentType == 2 && PayDocumentData != null)
				{
					return PayDocumentData.DocumentDate;
				}

				return null;
			}
			set
			{
				if (ContractsExecutionDocumentType == 1)
				{
					if (DocumentexecutionData == null)
					{
						DocumentexecutionData = new DocumentexecutionDataClass { DocumentDate = value };
					}
					else
					{
						DocumentexecutionData.DocumentDate = value;
					}
				}
				else if (ContractsExecutionDocumentType == 2)
				{
					if (PayDocumentData == null)
					{
						PayDocumentData = new PayDocumentDataClass { DocumentDate = value };
					}
					else
					{
						PayDocumentData.DocumentDate = value;
					}
				}
			}
		}

		/// <summary>
		/// Baseline snapshot used by SetRowStatus and CommitChanges. It stays null until
		/// CreateContractExecutionItemDataClone runs.
		/// </summary>
		[DataMember(Name = "_contractExecutionItemDataClone")]
		private ContractExecutionItemDataClass _contractExecutionItemDataClone;

		[DataMember(Name = "ContractExecutionItemDataClone")]
		public ContractExecutionItemDataClass ContractExecutionItemDataClone
		{
			get => _contractExecutionItemDataClone;
			set => _contractExecutionItemDataClone = value;
		}

		/// <summary>
		/// True when RowState is anything other than Unchanged, or any quantity subject or either
		/// nested document reports a change. A null subject list counts as no subject change,
		/// because comparing the null result of ?.Any with true gives false.
		/// </summary>
		public bool IsChanged
		{
			get
			{
				if (RowState == DataRowState.Unchanged
					&& QuantityContractSubjects?.Any(subject => subject.IsChanged) != true
					&& !PayDocumentData.IsChanged
					&& !DocumentexecutionData.IsChanged)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Starts with empty nested documents so the routed properties and IsChanged find objects
		/// to work on.
		/// </summary>
		public ContractExecutionItemDataClass()
		{
			DocumentexecutionData = new DocumentexecutionDataClass();
			PayDocumentData = new PayDocumentDataClass();
		}

		/// <summary>
		/// Does not chain to the parameterless constructor, so a nested document whose presence
		/// flag was false in the stream stays null after Read.
		/// </summary>
		public ContractExecutionItemDataClass(Stream stream)
		{
			Read(stream);
		}

		/// <summary>
		/// Copies the document objects field by field, but QuantityContractSubjects is shared by
		/// reference, so edits to subjects also show up in the clone.
		/// </summary>
		public void CreateContractExecutionItemDataClone()
		{
			// Initializer assignments run in written order. ContractsExecutionDocumentType is set
			// before the routed DocumentDate, DocumentName and DocumentNumber setters, which write
			// into the clone's default nested objects. DocumentexecutionData and PayDocumentData
			// are then replaced with fresh copies built from this item's nested objects.
			_contractExecutionItemDataClone = new ContractExecutionItemDataClass
			{
				ContractsExecutionId = ContractsExecutionId,
				ContractsExecutionDocumentType = ContractsExecutionDocumentType,
				DocumentDate = DocumentDate,
				DocumentName = DocumentName,
				DocumentNumber = DocumentNumber,
				DocumentexecutionData = new DocumentexecutionDataClass
				{
					DocumentNumber = DocumentexecutionData.DocumentNumber,
					Code = DocumentexecutionData.Code,
					DocumentDate = DocumentexecutionData.DocumentDate,
					Name = DocumentexecutionData.Name
				},
				PayDocumentData = new PayDocumentDataClass
				{
					DocumentNumber = PayDocumentData.DocumentNumber,
					DocumentDate = PayDocumentData.DocumentDate,
					DocumentName = PayDocumentData.DocumentName
				},
				ProductQuantity = ProductQuantity,
				QuantityContractSubjects = QuantityContractSubjects,
				Summ = Summ,
				SummOos = SummOos,
				RowState = RowState
			};
		}

		/// <summary>
		/// SetRowStatus runs first so the comparison sees this item's current values before they
		/// are overwritten from the snapshot. The snapshot must exist, because every following line
		/// dereferences it.
		/// </summary>
		public void CommitChanges()
		{
			SetRowStatus();

			ContractsExecutionId = _contractExecutionItemDataClone.ContractsExecutionId;
			ContractsExecutionDocumentType = _contractExecutionItemDataClone.ContractsExecutionDocumentType;
			DocumentDate = _contractExecutionItemDataClone.DocumentDate;
			DocumentName = _contractExecutionItemDataClone.DocumentName;
			DocumentNumber = _contractExecutionItemDataClone.DocumentNumber;
			// From here on, this item shares the snapshot's nested document objects and subject
			// list instead of holding its own copies.
			DocumentexecutionData = _contractExecutionItemDataClone.DocumentexecutionData;
			PayDocumentData = _contractExecutionItemDataClone.PayDocumentData;
			ProductQuantity = _contractExecutionItemDataClone.ProductQuantity;
			QuantityContractSubjects = _contractExecutionItemDataClone.QuantityContractSubjects;
			Summ = _contractExecutionItemDataClone.Summ;
		}

		/// <summary>
		/// Only ever sets Added or Modified; when no compared field differs, RowState keeps its
		/// current value. Example: an id of null or 0 gives Added without consulting the snapshot.
		/// An id of 12 with a snapshot Summ of 100 and a current Summ of 150 gives Modified.
		/// </summary>
		public void SetRowStatus()
		{
			if (ContractsExecutionId == null
				|| ContractsExecutionId <= 0)
			{
				RowState = DataRowState.Added;
			}
			else if (ContractsExecutionId != _contractExecutionItemDataClone.ContractsExecutionId
				|| ContractsExecutionDocumentType != _contractExecutionItemDataClone.ContractsExecutionDocumentType
				|| DocumentDate != _contractExecutionItemDataClone.DocumentDate
				|| DocumentName != _contractExecutionItemDataClone.DocumentName
				|| DocumentNumber != _contractExecutionItemDataClone.DocumentNumber
				|| DocumentexecutionData?.DocumentNumber != _contractExecutionItemDataClone.DocumentexecutionData?.DocumentNumber
				|| !Equals(DocumentexecutionData?.Code, _contractExecutionItemDataClone.DocumentexecutionData?.Code)
				|| DocumentexecutionData?.DocumentDate != _contractExecutionItemDataClone.DocumentexecutionData?.DocumentDate
				|| DocumentexecutionData?.Name != _contractExecutionItemDataClone.DocumentexecutionData?.Name
				|| PayDocumentData?.DocumentNumber != _contractExecutionItemDataClone.PayDocumentData?.DocumentNumber
				|| PayDocumentData?.DocumentDate != _contractExecutionItemDataClone.PayDocumentData?.DocumentDate
				|| PayDocumentData?.DocumentName != _contractExecutionItemDataClone.PayDocumentData?.DocumentName
				|| ProductQuantity != _contractExecutionItemDataClone.ProductQuantity
				|| QuantityContractSubjects != _contractExecutionItemDataClone.QuantityContractSubjects
				|| Summ != _contractExecutionItemDataClone.Summ
				|| SummOos != _contractExecutionItemDataClone.SummOos)
			{
				RowState = DataRowState.Modified;
			}
		}

		/// <summary>
		/// Must stay in step with Write. The order is base fields, the two flag-prefixed nullable
		/// ints, Summ, SummOos, ProductQuantity, then each nested document behind its own presence
		/// flag, read from the same stream by its stream constructor.
		/// </summary>
		public override void Read(Stream stream)
		{
			base.Read(stream);
			ContractsExecutionId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
			ContractsExecutionDocumentType = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
			Summ = _reader.ReadDecimal();
			SummOos = _reader.ReadDecimal();
			ProductQuantity = _reader.ReadString();
			if (_reader.ReadBoolean())
			{
				DocumentexecutionData = new DocumentexecutionDataClass(stream);
			}

			if (_reader.ReadBoolean())
			{
				PayDocumentData = new PayDocumentDataClass(stream);
			}
		}

		public override void Write(Stream stream)
		{
			base.Write(stream);
			// Each nullable value is preceded by its HasValue flag, and the payload is written
			// only when the flag is true, which matches the ternaries in Read.
			_writer.Write(ContractsExecutionId.HasValue);
			if (ContractsExecutionId.HasValue)
			{
				_writer.Write(ContractsExecutionId.Value);
			}

			_writer.Write(ContractsExecutionDocumentType.HasValue);
			if (ContractsExecutionDocumentType.HasValue)
			{
				_writer.Write(ContractsExecutionDocumentType.Value);
			}

			_writer.Write(Summ);
			_writer.Write(SummOos);
			_writer.Write(ProductQuantity ?? string.Empty);

			// The presence flag lets Read skip building a nested document that was null here.
			_writer.Write(DocumentexecutionData != null);
			DocumentexecutionData?.Write(stream);

			_writer.Write(PayDocumentData != null);
			PayDocumentData?.Write(stream);
		}

		/// <summary>
		/// Base state is applied first, then each nested document that is not null.
		/// </summary>
		public override void ApplyChanges()
		{
			base.ApplyChanges();

			DocumentexecutionData?.ApplyChanges();
			PayDocumentData?.ApplyChanges();
		}
	}
}
