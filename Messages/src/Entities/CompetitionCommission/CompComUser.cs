/*
 * Holds a user's id, name, connection flag, commission member object and work group id, and copies
 * these to and from a binary stream. The temp1 flag and LastSaysHere are kept only in memory and
 * are not serialized. Connected, ComMember and temp1 raise change notifications for bound views.
 */
using System.ComponentModel;
using System.IO;
using Velvotra.Serialization;
using Velvotra.CompetitionDocuments;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.CompetitionCommission
{
    public  class CompComUser : ISerializable, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #region Свойства

        private bool _temp1;
        /// <summary>
        /// Raises a change notification but is not written to or read from the stream.
        /// </summary>
        public bool  temp1
        {
            get { return _temp1; }
            set { _temp1 = value;
                OnPropertyChanged("temp1");
            }
        }

        public string  UserId { get; set; } = string.Empty;
        /// <summary>
        /// Not serialized, so a user read from a stream has the default DateTime here.
        /// </summary>
        public System.DateTime  LastSaysHere { get; set; }
        public string  UserName { get; set; }
        private bool _connected;
        public bool  Connected
        {
            get { return _connected; }
            set { _connected = value;
                OnPropertyChanged("Connected");
            }
        }

        private Messages.Votings.ComissionMember _comMember;
        public Messages.Votings.ComissionMember  ComMember
        {
            get { return _comMember; }
            set { _comMember = value;
                OnPropertyChanged("ComMember");
            }
        }

        public int WorkGroupId { get; set; }
        #endregion
        #region  ctor
  
        /// <summary>
        /// This leaves ComMember null and UserId empty; Write calls ComMember.Write, so ComMember
        /// must be set before writing.
        /// </summary>
        public CompComUser(string userName)
        {
            UserName = userName;
        }
        #endregion
        #region ISerializable
  
        public CompComUser(Stream stream)
        {
            var br = new BinaryReader(stream);
            UserId = br.ReadString();
            UserName = br.ReadString();
            Connected = br.ReadBoolean();
            // There is no presence flag: a member is always built from the reader, just as Write
            // always writes one.
            ComMember = new Messages.Votings.ComissionMember(br);
            WorkGroupId = br.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var br = new BinaryWriter(stream);
            br.Write(UserId);
            br.Write(UserName);
            br.Write(Connected);
            // The member writes through the same BinaryWriter rather than through the stream.
            ComMember.Write(br);
            br.Write(WorkGroupId);
        }
        #endregion
    }
}
