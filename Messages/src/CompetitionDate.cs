/*
 * Pairs a competition date name with an optional date and serializes them as a length-prefixed
 * string followed by an Int64 tick count, where 0 stands for no date.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>Represents competition date </summary>
    [DataContract]
    public class CompetitionDate : ISerializable
    {
        /// <summary> name of competition date </summary>
        [DataMember(Name = "_name")]
        private string _name;

        /// <summary> nullable date </summary>
        [DataMember(Name = "_date")]
        private DateTime? _date;

        /// <summary> name of competition date </summary>
        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary> nullable date </summary>
        [DataMember(Name = "Date")]
        public DateTime? Date
        {
            get { return _date; }
            set { _date = value; }
        }

        public CompetitionDate()
        {
        }

        public CompetitionDate(string name, DateTime? date)
        {
            _name = name;
            _date = date;
        }

        /// <summary>
        /// Fields are read in the order Write emits them: the name, then the ticks.
        /// </summary>
        public CompetitionDate(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _name = reader.ReadString();
            // A date equal to DateTime.MinValue also has 0 ticks, so it reads back as null;
            // DateTime.Kind is not stored either.
            var date = reader.ReadInt64();
            if (date == 0)
            {
                _date = null;
                return;
            }
            _date = new DateTime(date);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // BinaryWriter.Write(string) throws on null, so Name must be set before writing.
            writer.Write(_name);
            writer.Write(_date.HasValue ? _date.Value.Ticks : 0);
        }
    }
}
