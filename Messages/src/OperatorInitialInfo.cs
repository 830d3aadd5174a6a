/*
 * Gives an operator's startup data two wire forms: data-contract members, and a hand-written
 * binary layout. The stream constructor reads that layout and Write produces it. Both follow one
 * fixed order: calendar entries, register data, authorized agencies, an optional user, help tags,
 * then order-status pairs. Element types read and write themselves on the same stream, between the
 * count and flag values handled here, so the order in both methods must change together.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Velvotra.Messages.Entities;
using Velvotra.Serialization;
using UITableSettings = Velvotra.Messages.Entities.UITableSettings;

namespace Velvotra.Messages
{
    [DataContract]
    public class OperatorInitialInfo : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "_calendarInfo")]
        private CompetitionDateInfo[] _calendarInfo;

        [DataMember(Name = "_authorizedAgencies")]
        private AuthorizedAgencyMessage[] _authorizedAgencies;
        
        /// <summary>
        /// Each backing field has its own data member, so data-contract output carries the value
        /// under both the field name and the property name.
        /// </summary>
        [DataMember(Name = "_helpTags")]
        private List<string> _helpTags;

        [DataMember(Name = "HelpTags")]
        public List<string> HelpTags
        {
            // Creates the list on first access, so callers and the stream constructor can add to
            // it without a null check.
            get
            {
                if(_helpTags == null)
                {
                    _helpTags = new List<string>();
                }
                return _helpTags;
            }
        }

        [DataMember(Name = "UserInfo")]
        public User UserInfo { get; set; }

        [DataMember(Name = "RegistersData")]
        public UITableSettings.RegisterDataClass[] RegistersData { get; set; }

        [DataMember(Name = "CalendarInfo")]
        public CompetitionDateInfo[] CalendarInfo
        {
            // The private setter below discards any value given to it, so the value comes only
            // from the constructor or from the "_calendarInfo" field member.
            get { return _calendarInfo; }
            private set { }
        }

        [DataMember(Name = "AuthorizedAgencies")]
        public AuthorizedAgencyMessage[] AuthorizedAgencies
        {
            get { return _authorizedAgencies; }
            private set { }
        }

        [DataMember(Name = "_allowedOrderStatuses")]
        private Dictionary<string, string> _allowedOrderStatuses;

        [DataMember(Name = "AllowedOrderStatuses")]
        public Dictionary<string, string> AllowedOrderStatuses
        {
            // Creates the dictionary on first access, like HelpTags, so Write can read Count
            // without a null check.
            get
            {
                if (_allowedOrderStatuses == null)
                {
                    _allowedOrderStatuses = new Dictionary<string, string>();

                }
                return _allowedOrderStatuses;
            }
        }

        public OperatorInitialInfo(CompetitionDateInfo[] calendarInfo, AuthorizedAgencyMessage[] authorizedAgencies)
        {
            _calendarInfo = calendarInfo;
            _authorizedAgencies = authorizedAgencies;
        }

        /// <summary>
        /// Element constructors read straight from the stream, in between this reader's own reads
        /// of counts and flags.
        /// </summary>
        public OperatorInitialInfo(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            int calendarInfoCount = ReadCount(reader);
            List<CompetitionDateInfo> calendarInfo = new List<CompetitionDateInfo>();
            for (int i = 0; i < calendarInfoCount; i++)
            {
                calendarInfo.Add(new CompetitionDateInfo(stream));
            }
            // A count of zero yields an empty array, not null, so a null array that Write sent as
            // 0 comes back empty.
            _calendarInfo = calendarInfo.ToArray();
            int registersDataCount = ReadCount(reader);
            List<UITableSettings.RegisterDataClass> registersData = new List<UITableSettings.RegisterDataClass>();
            for (int i = 0; i < registersDataCount; i++)
            {
                registersData.Add(new UITableSettings.RegisterDataClass(stream));
            }
            RegistersData = registersData.ToArray();
            int authorizedAgenciesCount = ReadCount(reader);
            List<AuthorizedAgencyMessage> authorizedAgencies = new List<AuthorizedAgencyMessage>();
            for (int i = 0; i < authorizedAgenciesCount; i++)
            {
                authorizedAgencies.Add(new AuthorizedAgencyMessage(stream));
            }
            _authorizedAgencies = authorizedAgencies.ToArray();
            // A boolean flag comes before the user, matching Write, which writes false and nothing
            // else when UserInfo is null.
            if (reader.ReadBoolean()) {
                UserInfo = new User(stream);
            }
            // These two counts are read with ReadInt32 directly, not ReadCount, so a negative
            // value just makes the loop run zero times.
            int helpTagsCount = reader.ReadInt32();
            for (int i = 0; i < helpTagsCount; i++)
            {
                HelpTags.Add(reader.ReadString());
            }


            int allowedOrderStatusesCount = reader.ReadInt32();
            for (int i = 0; i < allowedOrderStatusesCount; i++)
            {
                // Dictionary.Add throws ArgumentException if the stream holds a duplicate key.
                AllowedOrderStatuses.Add(reader.ReadString(), reader.ReadString());
            }
        }

        /// <summary>
        /// Rejects negative counts with InvalidDataException before they are used as loop bounds.
        /// </summary>
        private static int ReadCount(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            if (count < 0)
            {
                throw new InvalidDataException("Negative element count in stream.");
            }
            return count;
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // A null array is written as a count of 0. In the loop, null?.Length compares false
            // against i, so no elements are written.
            writer.Write(_calendarInfo?.Length ?? 0);
            for (int i = 0; i < _calendarInfo?.Length; i++)
            {
                _calendarInfo[i].Write(stream);
            }
            writer.Write(RegistersData?.Length ?? 0);
            for (int i = 0; i < RegistersData?.Length; i++)
            {
                RegistersData[i].Write(stream);
            }
            writer.Write(_authorizedAgencies.Length);
            for (int i = 0; i < _authorizedAgencies.Length; i++)
            {
                _authorizedAgencies[i].Write(stream);
            }

            writer.Write(UserInfo != null);
            if (UserInfo != null) {
                UserInfo.Write(stream);
            }
            writer.Write(HelpTags.Count);
            foreach (string helpTag in HelpTags)
            {
                // BinaryWriter writes each string with a length prefix, which is the form
                // ReadString expects when reading back.
                writer.Write(helpTag);
            }

            writer.Write(AllowedOrderStatuses.Count);
            foreach (KeyValuePair<string, string> allowedOrderStatus in AllowedOrderStatuses) 
            {
                writer.Write(allowedOrderStatus.Key);
                writer.Write(allowedOrderStatus.Value);
            }
        }
    }
}
