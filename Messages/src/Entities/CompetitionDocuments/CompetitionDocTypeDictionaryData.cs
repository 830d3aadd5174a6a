/*
 * Bundles a list of competition document entries with lookup lists of competition types, document
 * types and EIS document types, plus one optional single entry. The binary form is four
 * count-prefixed lists in a fixed order, then a presence flag and the optional entry. Read
 * rebuilds every list from scratch through the item types' reader constructors, so the whole graph
 * is consumed from one BinaryReader in the order Write produced it. Objects nested inside entries
 * and objects in the lookup lists are read as separate instances, even when their ids match.
 */
namespace Velvotra.Messages.Entities.CompetitionDocuments
{
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;

    /// <summary>
    /// As with the entries it holds, each value is exposed to DataContract serialization through
    /// both the private field and its property, under different names.
    /// </summary>
    [DataContract]
    public class CompetitionDocTypeDictionaryData : BaseDataClass
    {
        /// <summary>
        /// Список элементов справочника
        /// </summary>
        [DataMember(Name = "_competitionDocTypes")]
        private List<CompetitionDocType> _competitionDocTypes;

        /// <summary>
        /// Список элементов справочника
        /// </summary>
        [DataMember(Name = "CompetitionDocTypes")]
        public List<CompetitionDocType> CompetitionDocTypes
        {
            get
            {
                return _competitionDocTypes;
            }

            set
            {
                _competitionDocTypes = value;
            }
        }

        /// <summary>
        /// Типы торгов
        /// </summary>
        [DataMember(Name = "_compTypes")]
        private List<CompetitionType> _compTypes;

        /// <summary>
        /// Типы торгов
        /// </summary>
        [DataMember(Name = "CompTypes")]
        public List<CompetitionType> CompTypes
        {
            get
            {
                return _compTypes;
            }

            set
            {
                _compTypes = value;
            }
        }

        /// <summary>
        /// Типы документов
        /// </summary>
        [DataMember(Name = "_docTypes")]
        private List<DocumentType> _docTypes;

        /// <summary>
        /// Типы документов
        /// </summary>
        [DataMember(Name = "DocTypes")]
        public List<DocumentType> DocTypes
        {
            get
            {
                return _docTypes;
            }

            set
            {
                _docTypes = value;
            }
        }

        /// <summary>
        /// Типы документов ЕИС
        /// </summary>
        [DataMember(Name = "_eISDocTypes")]
        private List<EISDocType> _eISDocTypes;

        /// <summary>
        /// Типы документов ЕИС
        /// </summary>
        [DataMember(Name = "EISDocTypes")]
        public List<EISDocType> EISDocTypes
        {
            get
            {
                return _eISDocTypes;
            }

            set
            {
                _eISDocTypes = value;
            }
        }

        /// <summary>
        /// Документ
        /// </summary>
        [DataMember(Name = "_compDocType")]
        private CompetitionDocType _compDocType;

        /// <summary>
        /// Документ
        /// </summary>
        [DataMember(Name = "CompDocType")]
        public CompetitionDocType CompDocType
        {
            get
            {
                return _compDocType;
            }

            set
            {
                _compDocType = value;
            }
        }

        /// <summary>
        /// Базовый конструктор
        /// </summary>
        public CompetitionDocTypeDictionaryData()
        {
        }

        /// <summary>
        /// Конструктор через поток
        /// </summary>
        /// <param name="stream"></param>
        public CompetitionDocTypeDictionaryData(Stream stream)
        {
            // Starts reading at the stream's current position through a new reader kept in
            // _reader.
            _reader = new BinaryReader(stream);

            Read(_reader);
        }

        /// <summary>
        /// Конструктор через ридер
        /// </summary>
        /// <param name="reader"></param>
        public CompetitionDocTypeDictionaryData(BinaryReader reader)
        {
            // Shares the caller's reader, so this whole structure can itself sit inside a larger
            // binary message.
            _reader = reader;

            Read(_reader);
        }

        /// <summary>
        /// All four lists must be non-null before writing, because each one's Count is written
        /// unconditionally; an empty list writes just a zero count.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);

            // Each list is an Int32 count followed by that many items in list order; for example,
            // two entries give the value 2 followed by the two entries' bytes back to back.
            _writer.Write(_competitionDocTypes.Count);

            foreach (var competitionDocType in _competitionDocTypes)
                competitionDocType.Write(stream);

            _writer.Write(_compTypes.Count);

            foreach (var competitionType in _compTypes)
                competitionType.Write(stream);

            _writer.Write(_docTypes.Count);

            foreach (var documentType in _docTypes)
                documentType.Write(stream);

            _writer.Write(_eISDocTypes.Count);

            foreach (var iSDocType in _eISDocTypes)
                iSDocType.Write(stream);

            // Only the single entry is optional, and the flag tells Read whether its bytes follow.
            _writer.Write(_compDocType != null);

            if (_compDocType != null)
                _compDocType.Write(stream);
        }

        /// <summary>
        /// Replaces all four lists with new ones, so any previous contents are dropped rather than
        /// merged.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            _competitionDocTypes = new List<CompetitionDocType>();

            var sizeList = 0;

            // The counts read from the stream drive the loops; a zero or negative count leaves the
            // list empty, because each loop runs only while the count is above zero.
            sizeList = reader.ReadInt32();

            while (sizeList > 0)
            {
                // Each CompetitionDocType consumes its own nested document type, competition type
                // and optional EIS type from the same reader before the next entry starts.
                _competitionDocTypes.Add(new CompetitionDocType(reader));

                sizeList--;
            }

            _compTypes = new List<CompetitionType>();

            sizeList = reader.ReadInt32();

            while (sizeList > 0)
            {
                _compTypes.Add(new CompetitionType(reader));

                sizeList--;
            }

            _docTypes = new List<DocumentType>();

            sizeList = reader.ReadInt32();

            while (sizeList > 0)
            {
                _docTypes.Add(new DocumentType(reader));

                sizeList--;
            }

            _eISDocTypes = new List<EISDocType>();

            sizeList = reader.ReadInt32();

            while (sizeList > 0)
            {
                // EISDocType's reader constructor does not keep the reader, but it still advances
                // it, so the next read continues after the last EIS item.
                _eISDocTypes.Add(new EISDocType(reader));

                sizeList--;
            }

            // When the flag is false, _compDocType is left as it was, which is null for a newly
            // constructed object.
            if (reader.ReadBoolean())
                _compDocType = new CompetitionDocType(reader);
        }
    }
}
