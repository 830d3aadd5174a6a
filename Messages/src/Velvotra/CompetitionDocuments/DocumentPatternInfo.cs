/*
 * Holds one pattern record (an integer ID, a name, an integer pattern type and a string of pattern
 * data) for data-contract use or as a binary record, with the stream constructor reading fields in
 * the same order that Write emits them.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.CompetitionDocuments
{
	[DataContract]
	public class DocumentPatternInfo : Velvotra.Serialization.ISerializable
	{
		/// <summary>
		/// The parameterless constructor leaves the integers at -1 and the strings empty.
		/// </summary>
		[DataMember(Name = "_ID")]
		int _ID = -1;
		[DataMember(Name = "_name")]
		string _name = string.Empty;
		[DataMember(Name = "_patternType")]
		int _patternType = -1;
		[DataMember(Name = "_patternData")]
		string _patternData = string.Empty;

		public DocumentPatternInfo()
		{
		}

		public DocumentPatternInfo(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			_ID = br.ReadInt32();
			_name = br.ReadString();
			_patternType = br.ReadInt32();
			_patternData = br.ReadString();
		}

		[DataMember(Name = "ID")]
		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		[DataMember(Name = "Name")]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[DataMember(Name = "PatternType")]
		public int PatternType
		{
			get { return _patternType; }
			set { _patternType = value; }
		}

		[DataMember(Name = "PatternData")]
		public string PatternData
		{
			get { return _patternData; }
			set { _patternData = value; }
		}

		public void Write(Stream stream)
		{
			BinaryWriter bw = new BinaryWriter(stream);

			bw.Write(_ID);
			bw.Write(_name);
			bw.Write(_patternType);
			// BinaryWriter rejects a null string, so null pattern data is written as an empty
			// string and reads back as empty.
			bw.Write(_patternData == null ? string.Empty : _patternData);
		}
	}
}
