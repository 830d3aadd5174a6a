/*
 * Describes one kind of competition date for a competition type: its name and description, whether
 * it is used for the calendar, whether it carries a default time, its place in the chronological
 * sequence and the statuses in which it may be edited. An instance is built from constructor
 * arguments or from a stream written by Write, and nothing in the type changes it afterwards.
 * Instances sort by ChronologicalSequence through CompareTo.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class CompetitionDateInfo : ISerializable, IComparable<CompetitionDateInfo>
    {
        [DataMember(Name = "_name")]
        private string _name;

        [DataMember(Name = "_description")]
        private string _description;

        [DataMember(Name = "_competitionType")]
        private int _competitionType;

        [DataMember(Name = "_isUseTime")]
        private bool _isUseTime;

        [DataMember(Name = "_isUseForCalendar")]
        private bool _isUseForCalendar;

        [DataMember(Name = "_defaultHours")]
        private int _defaultHours;

        [DataMember(Name = "_defaultMinutes")]
        private int _defaultMinutes;

        /// <summary>
        /// Position of this date in the chronological order used by CompareTo.
        /// </summary>
        [DataMember(Name = "_chronologicalSequence")]
        private int _chronologicalSequence;

        [DataMember(Name = "_statusesWithAllowEdit")]
        private string _statusesWithAllowEdit;

        /// <summary>
        /// Hours and minutes are kept only when isUseTime is true and otherwise stay 0; for
        /// example, isUseTime false with hours 9 gives Hours 0. StatusesWithAllowEdit starts as an
        /// empty string, so Write, which cannot write a null string, still works.
        /// </summary>
        public CompetitionDateInfo(int compType, string name, string description, bool isUseForCalendar, bool isUseTime, int hours, int minutes, int chronologicalSequence)
        {
            _competitionType = compType;
            _name = name;
            _description = description;
            _isUseForCalendar = isUseForCalendar;
            _isUseTime = isUseTime;
            if (_isUseTime)
            {
                _defaultMinutes = minutes;
                _defaultHours = hours;
            }

            _chronologicalSequence = chronologicalSequence;
            _statusesWithAllowEdit = string.Empty;
        }

        /// <summary>
        /// Same as the other constructor but takes the edit statuses; a null value here is one that
        /// BinaryWriter.Write(string) will reject.
        /// </summary>
        public CompetitionDateInfo(int compType, string name, string description, bool isUseForCalendar, bool isUseTime, int hours, int minutes, int chronologicalSequence, string statusesWithAllowEdit)
        {
            _competitionType = compType;
            _name = name;
            _description = description;
            _isUseForCalendar = isUseForCalendar;
            _isUseTime = isUseTime;
            if (_isUseTime)
            {
                _defaultMinutes = minutes;
                _defaultHours = hours;
            }

            _chronologicalSequence = chronologicalSequence;
            _statusesWithAllowEdit = statusesWithAllowEdit;
        }

        /// <summary>
        /// Reads in Write's order. The two time fields are in the stream only when the IsUseTime
        /// flag is true, so after a false flag the next Int32 is the chronological sequence.
        /// </summary>
        public CompetitionDateInfo(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _competitionType = reader.ReadInt32();
            _name = reader.ReadString();
            _description = reader.ReadString();
            _isUseForCalendar = reader.ReadBoolean();
            _isUseTime = reader.ReadBoolean();
            if (_isUseTime)
            {
                _defaultHours = reader.ReadInt32();
                _defaultMinutes = reader.ReadInt32();
            }
            else
            {
                _defaultHours = 0;
                _defaultMinutes = 0;
            }
            _chronologicalSequence = reader.ReadInt32();
            _statusesWithAllowEdit = reader.ReadString();
        }

        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            // The setter discards its value; under DataContract serialization the state is
            // restored through the underscore-named field members instead.
            private set { }
        }

        [DataMember(Name = "Description")]
        public string Description
        {
            get { return _description; }
            private set { }
        }

        [DataMember(Name = "CompetitionType")]
        public int CompetitionType
        {
            get { return _competitionType; }
            private set { }
        }

        [DataMember(Name = "IsUseTime")]
        public bool IsUseTime
        {
            get { return _isUseTime; }
            private set { }
        }

        [DataMember(Name = "IsUseForCalendar")]
        public bool IsUseForCalendar
        {
            get { return _isUseForCalendar; }
            private set { }
        }

        [DataMember(Name = "Hours")]
        public int Hours
        {
            get { return _defaultHours; }
            private set { }
        }

        [DataMember(Name = "Minutes")]
        public int Minutes
        {
            get { return _defaultMinutes; }
            private set { }
        }

        [DataMember(Name = "ChronologicalSequence")]
        public int ChronologicalSequence
        {
            get { return _chronologicalSequence; }
            private set { }
        }

        [DataMember(Name = "StatusesWithAllowEdit")]
        public string StatusesWithAllowEdit
        {
            get { return _statusesWithAllowEdit; }
            private set { }
        }

        public override string ToString()
        {
            // Returns Description, so formatting an instance as a string shows the description
            // rather than the name.
            return Description;
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_competitionType);
            writer.Write(_name);
            writer.Write(_description);
            writer.Write(_isUseForCalendar);
            writer.Write(_isUseTime);
            // Hours and minutes are written only after a true IsUseTime flag, keeping the layout
            // in step with the stream constructor.
            if (_isUseTime)
            {
                writer.Write(_defaultHours);
                writer.Write(_defaultMinutes);
            }
            writer.Write(_chronologicalSequence);
            writer.Write(_statusesWithAllowEdit);
        }

        /// <summary>
        /// Orders by ChronologicalSequence alone: sequences 2 and 5 give -1, so sorting puts 2
        /// first; equal sequences give 0 whatever the name or type.
        /// </summary>
        public int CompareTo(CompetitionDateInfo other)
        {
            if (ChronologicalSequence > other.ChronologicalSequence)
            {
                return 1;
            }
            else if (ChronologicalSequence < other.ChronologicalSequence)
            {
                return -1;
            }
            return 0;
        }
    }
}
