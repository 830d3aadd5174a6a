/*
 * Holds a list of error strings and writes it to, or reads it from, a binary stream as an Int32
 * count followed by that many length-prefixed strings.
 */
namespace Velvotra.Messages.ContractProjects
{
	using System.IO;
	using Velvotra.Serialization;

	[System.Runtime.Serialization.DataContractAttribute()]
	public class CreationReply : ISerializable
	{
		[System.Runtime.Serialization.DataMember(Name = "_errors")]
		string[] _errors;
		
		public CreationReply(string[] errors)
		{
			_errors = errors;
		}
		
		public CreationReply(Stream stream)
		{
			var reader = new BinaryReader(stream);
			// The count is read first to size the array, so Write must emit it before the strings.
			_errors = new string[reader.ReadInt32()];
			for (int i = 0; i < _errors.Length; i++)
				_errors[i] = reader.ReadString();
		}

		public void Write(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			writer.Write(_errors.Length);
			for (int i = 0; i < _errors.Length; i++)
				writer.Write(_errors[i]);
		}

        [System.Runtime.Serialization.DataMember(Name = "Errors")]
		public string[] Errors
		{ 
			get { return _errors; }
			private set {}
		}
	}
}
