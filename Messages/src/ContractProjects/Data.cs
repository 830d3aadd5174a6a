/*
 * Carries one contract project with its attached documents in three forms: a SqlDataReader row
 * read by column name, a hand-written binary stream, and data-contract serialization. Data and
 * Document each read the stream in the same order their Write methods produce it, and Data nests
 * its documents inline after a count, so a whole project is one contiguous record. From outside,
 * the price and the document array are the only values that can change after construction, and
 * State records whether the price was edited.
 */
namespace Velvotra.Messages.ContractProjects
{
    using System.Data.SqlClient;
	using System.IO;
	using Velvotra.Serialization;

	/// <summary>
	/// One contract project: price, winning candidate, and attached documents, with
	/// Unchanged/Changed tracking for the price.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public class Data : ISerializable
	{
		/// <summary>
		/// Each backing field is a DataMember of its own beside the property built on it, so the
		/// data contract carries every value twice, under the underscored name and under the public
		/// name.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "_contractId")]
		int _contractId;
		
		[System.Runtime.Serialization.DataMember(Name = "_contractPrice")]
		decimal _contractPrice;
		
		[System.Runtime.Serialization.DataMember(Name = "_candidateId")]
		int _candidateId;
		
		[System.Runtime.Serialization.DataMember(Name = "_candidateName")]
		string _candidateName;
		
		[System.Runtime.Serialization.DataMember(Name = "_priceIsEditable")]
		bool _priceIsEditable;
		
		[System.Runtime.Serialization.DataMember(Name = "_documents")]
		Document[] _documents;

		/// <summary>
		/// The state is written first, so a Changed mark survives the binary round trip.
		/// </summary>
		public Data(Stream stream)
		{
			var reader = new BinaryReader(stream);
			// The int is cast without a range check, so a number outside the UnitState members
			// comes back as that raw value.
			State = (UnitState)reader.ReadInt32();
            _contractId = reader.ReadInt32();
			_contractPrice = reader.ReadDecimal();
			_candidateId = reader.ReadInt32();
			_candidateName = reader.ReadString();
			_priceIsEditable = reader.ReadBoolean();

			// For n = 2, two Document records follow directly, each read by its own BinaryReader
			// from where this one stopped; a negative n makes the array allocation throw
			// OverflowException.
			var n = reader.ReadInt32();
			_documents = new Document[n];
			for (int i = 0; i < n; i++)
			{
				_documents[i] = new Document(stream);
			}
        }

		/// <summary>
		/// Builds a record with no documents, so _documents stays null until Documents is set;
		/// Write needs it set. A DBNull in any column throws.
		/// </summary>
		public Data(SqlDataReader reader)
		{
			State = UnitState.Unchanged;
			// Columns are found by name, so their order in the query is free, but a column missing
			// from the result makes GetOrdinal throw.
			_contractId = reader.GetInt32(reader.GetOrdinal("ContractProjectId"));
			_contractPrice = reader.GetDecimal(reader.GetOrdinal("Price"));
			_candidateId = reader.GetInt32(reader.GetOrdinal("CandidateId"));
			_candidateName = reader.GetString(reader.GetOrdinal("CandidateName"));
			_priceIsEditable = reader.GetBoolean(reader.GetOrdinal("PriceIsEditable"));
        }

		public void Write(Stream stream)
		{
			var writer = new BinaryWriter(stream);
            writer.Write((int)State);
			writer.Write(_contractId);
			writer.Write(_contractPrice);
			writer.Write(_candidateId);
			writer.Write(_candidateName);
			writer.Write(_priceIsEditable);
			writer.Write(_documents.Length);
			for (int i = 0; i < _documents.Length; i++)
			{
				_documents[i].Write(stream);
			}
        }

        [System.Runtime.Serialization.DataMember(Name = "ContractId")]
		public int ContractId
		{
			get { return _contractId; }
			// The setter body is empty, so any value assigned through it is dropped and the value
			// lives only in _contractId; the other empty setters in this file behave the same way.
			private set {}
        }
		
		[System.Runtime.Serialization.DataMember(Name = "CandidateId")]
		public int CandidateId
		{
			get { return _candidateId; }
			private set {}
		}

	    [System.Runtime.Serialization.DataMember(Name = "CandidateName")]
		public string CandidateName
		{
			get { return _candidateName; }
			private set {}
        }

        [System.Runtime.Serialization.DataMember(Name = "ConrtractPrice")]
		public decimal ConrtractPrice
		{
			get { return _contractPrice; }
			// Marks the record changed only when the value actually differs.
			set { if (_contractPrice != value) { _contractPrice = value; SetChanged(); } }
		}

        [System.Runtime.Serialization.DataMember(Name = "PriceIsEditable")]
		public bool PriceIsEditable
		{
			get { return _priceIsEditable; }
			private set {}
		}
		
		[System.Runtime.Serialization.DataMember(Name = "Documents")]
		public Document[] Documents
		{
			get { return _documents; }
			// The array reference is stored as given, without a copy, so later changes to its
			// elements appear in Documents and in what Write produces.
			set { _documents = value; }
        }

        [System.Runtime.Serialization.DataMember(Name = "State")]
		public UnitState State
		{
            get;
			private set;
        }
		
		/// <summary>
		/// Never downgrades a state other than Unchanged.
		/// </summary>
		private void SetChanged()
		{
			// Setting ConrtractPrice from 100 to 120 turns Unchanged into Changed; setting it back
			// to 100 leaves Changed, since nothing in this class restores Unchanged.
			if (State == UnitState.Unchanged)
				State = UnitState.Changed;
		}
	}
	
	/// <summary>
	/// One attached file of a contract project: three ints and a length-prefixed file name, in the
	/// same order for the stream constructor and Write.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public class Document : ISerializable
	{
		[System.Runtime.Serialization.DataMember(Name = "_id")]
		int _id;
		[System.Runtime.Serialization.DataMember(Name = "_docTypeId")]
		int _docTypeId;
		[System.Runtime.Serialization.DataMember(Name = "_contractProjectId")]
		int _contractProjectId;
		[System.Runtime.Serialization.DataMember(Name = "_userFileName")]
		string _userFileName;

		/// <summary>
		/// Field order must match Write.
		/// </summary>
		public Document(Stream stream)
		{
			var reader = new BinaryReader(stream);
			_id = reader.ReadInt32();
			_docTypeId = reader.ReadInt32();
			_contractProjectId = reader.ReadInt32();
			_userFileName = reader.ReadString();
        }

		public Document(SqlDataReader reader)
		{
			_id = reader.GetInt32(reader.GetOrdinal("DocumentId"));
			_docTypeId = reader.GetInt32(reader.GetOrdinal("DocTypeId"));
			_contractProjectId = reader.GetInt32(reader.GetOrdinal("ContractProjectId"));
			_userFileName = reader.GetString(reader.GetOrdinal("UserFileName"));
        }

		public void Write(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			writer.Write(_id);
			writer.Write(_docTypeId);
			writer.Write(_contractProjectId);
			writer.Write(_userFileName);
		}

        [System.Runtime.Serialization.DataMember(Name = "Id")]
		public int Id
		{
			get { return _id; }
			private set {}
        }
		
		[System.Runtime.Serialization.DataMember(Name = "DocTypeId")]
		public int DocTypeId
		{
			get { return _docTypeId; }
			private set {}
        }
		
		[System.Runtime.Serialization.DataMember(Name = "ContractProjectId")]
		public int ContractProjectId
		{
			get { return _contractProjectId; }
			private set {}
        }
		
		[System.Runtime.Serialization.DataMember(Name = "UserFileName")]
		public string UserFileName
		{
			get { return _userFileName; }
			private set {}
        }
    }
}
