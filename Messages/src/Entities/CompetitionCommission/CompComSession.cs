/*
 * Describes one commission session: its place, date, type, covers, voting number, open and close
 * times, duration, a flag and a list of signed protocols, and copies them to and from a binary
 * stream. Reading and writing use one fixed field order, and each cover and signed protocol reads
 * or writes its own block on the same stream inside the session's data. ComissionClosed derives
 * whether the session is closed from the open and close times against the current clock. Only
 * DateOpen and ProtokolSigneds announce changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Velvotra.Serialization;
using Velvotra.CompetitionDocuments;
using System.Linq;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.CompetitionCommission
{
    public class CompComSession : ISerializable, INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Свойства

        public int CommissionSessionId { get; set; }
        public string Place { get; set; } = string.Empty;
        public DateTime Date { get; set; }
        public int TypeId { get; set; } = -1; // -1 неопределено, 0 заочное, 1 вечернее, 2 очное
        public string TypeText { get; set; } = string.Empty;
        public List<CompComCover> Covers { get; set; } = new List<CompComCover>();
        public int Voiting { get; set; }
        /// <summary>
        /// Protokol is neither written nor read, so a session built from a stream has it null.
        /// </summary>
        public CompetitionDocumentInfo Protokol { get; set; }

        private DateTime? _dateOpen;
        public DateTime? DateOpen
        {
            get { return _dateOpen; }
            set { _dateOpen = value;
                OnPropertyChanged("DateOpen");
            }
        }

        public DateTime? DateClose { get; set; }

        public DateTime? LastDateOpen { get; set; }
                
        private List<CompComProtokolSigned> _protokolSigneds = new List<CompComProtokolSigned>();
        public List<CompComProtokolSigned> ProtokolSigneds
        {
            get { return _protokolSigneds; }
            // Replacing the whole list raises the event; adding to the existing list does not.
            set { _protokolSigneds = value;
                OnPropertyChanged("ProtokolSigneds");
            }
        }

        public long Duration { get; set; }
        public bool IsOnceMan { get; set; }

        /// <summary>
        /// Closed when no open time is set or it still lies ahead, or when a close time has already
        /// passed. Example: opened yesterday with no close time gives false; an open time tomorrow
        /// gives true.
        /// </summary>
        public bool ComissionClosed
        {
            get
            {
                if (!DateOpen.HasValue)
                {
                    return true;
                }

                // The comparison uses local DateTime.Now, so stored times are taken as local clock
                // times.
                if (DateOpen.Value > DateTime.Now)
                {
                    return true;
                }

                return DateClose.HasValue && DateClose.Value < DateTime.Now;
            }
        }
        #endregion
        #region  ctor
        /// <summary>
        /// Fields are read in the same order Write emits them; a change to one side must be made in
        /// the other.
        /// </summary>
        public CompComSession(Stream stream)
        {
            var br = new BinaryReader(stream);
            CommissionSessionId = br.ReadInt32();
            // When the flag is false, Date keeps its default value of DateTime.MinValue.
            if (br.ReadBoolean()) Date = IOUtils.ReadDateTime(br);
            TypeId = br.ReadInt32();
            TypeText = br.ReadString();
            Place = br.ReadString();
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each cover reads its full block, including its documents and votes, before the
                // next cover starts.
                var item = new CompComCover(stream);
                Covers.Add(item);
            }
            Voiting = br.ReadInt32();
            // This setter raises PropertyChanged, but no handler can be attached yet during
            // construction.
            if (br.ReadBoolean()) DateOpen = IOUtils.ReadDateTime(br);
            if (br.ReadBoolean()) DateClose = IOUtils.ReadDateTime(br);
            if (br.ReadBoolean()) LastDateOpen = IOUtils.ReadDateTime(br);
            Duration = br.ReadInt64();
            IsOnceMan = br.ReadBoolean();


            count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var item = new CompComProtokolSigned(stream);
                // Items are added through the getter, so no ProtokolSigneds notification is raised
                // here.
                ProtokolSigneds.Add(item);
            }
        }

        public CompComSession(int commissionSessionId)
        {
            CommissionSessionId = commissionSessionId;
        }

        #endregion
        #region ISerializable

        public void Write(Stream stream)
        {
            var br = new BinaryWriter(stream);
            br.Write(CommissionSessionId);
            // Date cannot be null, so the flag is always true; it is written because the reader
            // tests a flag before the date.
            br.Write(true);
            IOUtils.Write(br, Date);
            br.Write(TypeId);
            br.Write(TypeText);
            br.Write(Place);

            br.Write(Covers.Count);
            foreach (var item in Covers)
            {
                item.Write(stream);
            }
            br.Write(Voiting);

            br.Write(DateOpen.HasValue);
            if (DateOpen.HasValue) IOUtils.Write(br, DateOpen.Value);

            br.Write(DateClose.HasValue);
            if (DateClose.HasValue) IOUtils.Write(br, DateClose.Value);

            br.Write(LastDateOpen.HasValue);
            if (LastDateOpen.HasValue) IOUtils.Write(br, LastDateOpen.Value);

            br.Write(Duration);
            br.Write(IsOnceMan);

            br.Write(ProtokolSigneds.Count);
            foreach (var item in ProtokolSigneds)
            {
                item.Write(stream);
            }
        }
        #endregion
    }
}
