/*
 * Describes one exchanged file: its owning document and draft ids, name, description, storage path
 * and uri, type, and optional id, guid, hash and signature. Instances come from the public
 * constructor, from a "file" XML element through Parse, or from a binary stream, and they go out
 * through ToXElement and Write. The stream constructor reads exactly what Write produces: each
 * optional string is preceded by a presence flag, and the type is stored by its enum name.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Runtime.Serialization;
using Velvotra.Integration.Utils;


namespace Velvotra.Integration.Units
{
	[DataContract]
	public class ExchangeFile : Velvotra.Serialization.ISerializable
	{
        [DataMember(Name = "_documentId")]
        private int _documentId;
		
		[DataMember(Name = "_name")]
		private string _name;
		
		[DataMember(Name = "_description")]
		private string _description;

		[DataMember(Name = "_path")]
		private string _path;

        [DataMember(Name = "_uri")]
        private string _uri;
		
        [DataMember(Name = "_draftId")]
        private int _draftId;

        [DataMember(Name = "_type")]
        private FileType _type;

        [DataMember(Name = "_fileId")]
        private string _fileId;

		[DataMember(Name = "_guid")]
		private string _guid;
		
        [DataMember(Name = "_hash")]
		private string _hash;
		
        [DataMember(Name = "_sign")]
		private string _sign;

		/// <summary>
		/// Used only by Parse, which fills the fields directly and leaves the uri and name unset.
		/// </summary>
		private ExchangeFile()
		{
		}

        /// <summary>
        /// Assigns through the Uri setter rather than the field, so a null uri is rejected and the
        /// name is derived from the uri at construction.
        /// </summary>
        public ExchangeFile(int documentId, string description, string uri)
		{
            _documentId = documentId;
			_description = description;
		    Uri = uri;
		}

		public ExchangeFile(Stream stream)
		{
			var dataReader = new BinaryReader(stream);

            _documentId = dataReader.ReadInt32();
			_name = dataReader.ReadString();
			_description = dataReader.ReadString();

			var exist = dataReader.ReadBoolean();
			if (exist)
				_path = dataReader.ReadString();
			
			_uri = dataReader.ReadString();
            _draftId = dataReader.ReadInt32();

			exist = dataReader.ReadBoolean();
			if (exist)
				_fileId = dataReader.ReadString();
			
			exist = dataReader.ReadBoolean();
			if (exist)
				_guid = dataReader.ReadString();
			
			exist = dataReader.ReadBoolean();
			if (exist)
				_hash = dataReader.ReadString();
			
			exist = dataReader.ReadBoolean();
			if (exist)
				_sign = dataReader.ReadString();
			
			// Because the type is read by name, stored data still parses if FileType members are
			// reordered, but not if a member is renamed.
			_type = (FileType)Enum.Parse(typeof(FileType), dataReader.ReadString());
		}

        [DataMember(Name = "DocumentId")]
        public int DocumentId
        {
            get { return _documentId; }
            set { _documentId = value; }
        }

        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            private set { }
        }

        [DataMember(Name = "Description")]
        public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

        [DataMember(Name = "Path")]
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

		[DataMember(Name = "Uri")]
		public string Uri
		{
		    get
		    {
		        return _uri;
		    }
		    // Each assignment recomputes the name as the last segment of the uri, so
		    // "incoming/report.pdf" gives "report.pdf". The exception names the constructor's
		    // parameter rather than the property.
		    set
		    {
                if (value == null)
                    throw new ArgumentNullException("uri");
		        _uri = value;
		        _name = System.IO.Path.GetFileName(_uri);
		    }
		}

		[DataMember(Name = "Type")]
		public FileType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		[DataMember(Name = "FileId")]
        public string FileId
		{
			get { return _fileId; }
			set { _fileId = value; }
		}

        [DataMember(Name = "Guid")]
        public string Guid
        {
			get { return _guid; }
			set { _guid = value; }
		}

		[DataMember(Name = "Hash")]
        public string Hash
		{
			get { return _hash; }
			set { _hash = value; }
		}

		[DataMember(Name = "Sign")]
        public string Sign
		{
			get { return _sign; }
			set { _sign = value; }
		}

		[DataMember(Name = "DraftId")]
		public int DraftId
        {
			get { return _draftId; }
			set { _draftId = value; }
		}

		[DataMember(Name = "FullPath")]
		public string FullPath
		{
		    // Joins path, the platform directory separator and uri in that order, so path "files"
		    // and uri "a.pdf" give "files\a.pdf" where the separator is a backslash. If either
		    // part is missing it throws ApplicationException instead of returning a partial path.
		    get
		    {
		        if (_uri == null)
		            throw new ApplicationException("не указан 'Uri' - директория хранения файла");
		        if (_path == null)
		            throw new ApplicationException("не указан 'Path' - директория хранения файла");

		        return string.Format("{1}{0}{2}", System.IO.Path.DirectorySeparatorChar, _path, _uri);
		    }
		    private set { }
		}

		/// <summary>
		/// The fileid and filename elements must be present, because their Value is read without a
		/// null check. Filename fills the description, not the name.
		/// </summary>
		public static ExchangeFile Parse(XElement element)
		{
			var file = new ExchangeFile();

			file._fileId = element.Element("fileid").Value;
			file._description = element.Element("filename").Value;

			// Валидное состояние документа:
			// 1) не прочитали sign
			// 2) прочитали sign но не прочитали признак "требуется подпись"
			// 3) прочитали sign и есть признак, что "требуется подпись"

			// Признак того, что документ подписан - наличие <sign>
			// и признак того, что требуется - <signrequired>true</signrequired>
			if (element.Element("sign") != null && element.Element("signrequired") != null && element.Element("signrequired").Value.ToLower() == Boolean.TrueString.ToLower())
				file._sign = element.Element("sign").Value;
				
			// Хэш
			if (element.Element("hash") != null && !element.Element("hash").IsEmpty)
				file._hash = element.Element("hash").Value;

			return file;
		}

		/// <summary>
		/// Null id, hash and signature become empty elements, signrequired is always "True", and
		/// localpath appears only when a path is set. Description, uri and type are not emitted.
		/// </summary>
		public XElement ToXElement()
		{
			var xFile = new XElement("file");

			xFile.Add(new XElement("fileid", _fileId ?? string.Empty));
			xFile.Add(new XElement("filename", _name));
			xFile.Add(new XElement("signinfo", "Файл подписан"));
			xFile.Add(new XElement("hash", _hash ?? string.Empty));
			xFile.Add(new XElement("sign", _sign ?? string.Empty));
			xFile.Add(new XElement("signrequired", Boolean.TrueString));
			if (!String.IsNullOrEmpty(_path)) 
				xFile.Add(new XElement("localpath", _path));

			return xFile;
		}

		/// <summary>
		/// Name, description and uri are written without a flag, so they must be non-null. The
		/// optional strings treat empty as absent, so an empty hash is written as a false flag and
		/// reads back as null.
		/// </summary>
		public void Write(Stream stream)
		{
			var dataWriter = new BinaryWriter(stream);
            dataWriter.Write(_documentId);
			dataWriter.Write(_name);
			dataWriter.Write(_description);
			
			dataWriter.Write(!String.IsNullOrEmpty(_path));
			if (!String.IsNullOrEmpty(_path))
				dataWriter.Write(_path);
			
			dataWriter.Write(_uri);
            dataWriter.Write(_draftId);

			dataWriter.Write(!String.IsNullOrEmpty(_fileId));
			if (!String.IsNullOrEmpty(_fileId))
				dataWriter.Write(_fileId);

			dataWriter.Write(!String.IsNullOrEmpty(_guid));
			if (!String.IsNullOrEmpty(_guid))
				dataWriter.Write(_guid);

			dataWriter.Write(!String.IsNullOrEmpty(_hash));
			if (!String.IsNullOrEmpty(_hash))
				dataWriter.Write(_hash);

			dataWriter.Write(!String.IsNullOrEmpty(_sign));
			if (!String.IsNullOrEmpty(_sign))
				dataWriter.Write(_sign);

			dataWriter.Write(_type.ToString());
		}
	}
}
