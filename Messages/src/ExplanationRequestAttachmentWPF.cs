/*
 * Represents a file attached to an explanation request, built from a database row, a binary
 * stream, or a new local file. Write and the stream constructor share a fixed field order. A new
 * attachment has Id -1, which State reports as Added. Setting Deleted makes a stored attachment
 * report Deleted. Deletion goes through Parent, so unsaved attachments are dropped from its list
 * and the parent is told to refresh.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using static Velvotra.Common.Constants;

namespace Velvotra.Messages
{
    [DataContract]
    public class ExplanationRequestAttachmentWPF : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "Parent")] public ExplanationRequestWPF Parent;

        #region constructors


        /// <summary>
        /// Builds a stored attachment from the current row. Deleted stays false and tempGuid stays
        /// null because the row carries neither.
        /// </summary>
        public ExplanationRequestAttachmentWPF(DbDataReader reader)
        {
            Id = reader.GetInt32(reader.GetOrdinal("Attachment_Id"));
            UserFileName = reader.GetString(reader.GetOrdinal("UserFileName"));
            ServerFileName = reader.GetString(reader.GetOrdinal("ServerFileName"));
            IsAnswer = reader.GetBoolean(reader.GetOrdinal("Answer"));
        }


        /// <summary>
        /// Reads fields in exactly the order Write emits them, so the two must change together. The
        /// guid string is present only when the preceding flag is true.
        /// </summary>
        public ExplanationRequestAttachmentWPF(Stream stream)
        {
            var br = new BinaryReader(stream);
            Id = br.ReadInt32();
            UserFileName = br.ReadString();
            ServerFileName = br.ReadString();
            IsAnswer = br.ReadBoolean();
            Deleted = br.ReadBoolean();
            bool hasguid = br.ReadBoolean();
            if ( hasguid )
                tempGuid = new Guid(br.ReadString());
        }

        /// <summary>
        /// Id -1 marks the attachment as not yet stored, so State reports Added. The local path is
        /// held in ServerFileName.
        /// </summary>
        public ExplanationRequestAttachmentWPF(string userFileName, string localfilepath, bool isansw)
        {
            Id = -1;
            IsAnswer = isansw;
            UserFileName = userFileName;
            ServerFileName = localfilepath;
        }

        public void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.Write(Id);
            bw.Write(UserFileName);
            bw.Write(ServerFileName);
            bw.Write(IsAnswer);
            bw.Write(Deleted);
            bw.Write(tempGuid.HasValue);
            if ( tempGuid.HasValue )
                bw.Write(tempGuid.Value.ToString());
        }

        #endregion

        #region remoting properties

        [DataMember(Name = "Deleted")]
        public bool Deleted { get; private set; }

        public void _Delete()
        {
            Deleted = true;
            if ( Parent != null )
            {
                // State checks Id before Deleted, so an unsaved attachment still reports Added
                // here. It is then removed from the parent's list instead of being kept as
                // deleted.
                if ( State == UnitState.Added )
                {
                    Parent.RemoveAttachmentFromList(this);
                }
                Parent.OnPropertyChanged(null);
            }
        }

        [DataMember(Name = "Id")] public int Id { get; private set; }

        [DataMember(Name = "UserFileName")] public string UserFileName { get; private set; }

        public void SetServerFileName(string val)
        {
            ServerFileName = val;
        }

        [DataMember(Name = "ServerFileName")] public string ServerFileName { get; private set; }

        [DataMember(Name = "IsAnswer")] public bool IsAnswer { get; private set; }

        [DataMember(Name = "tempGuid")] public Guid? tempGuid { get; set; }

        [DataMember(Name = "State")]
        public UnitState State
        {
            get
            {
                if ( Id == -1 )
                    return UnitState.Added;
                if ( Deleted )
                    return UnitState.Deleted;
                return UnitState.Unchanged;
            }
            // The empty setter only lets the serializer populate the member. Any incoming value is
            // discarded, and State is always recomputed from Id and Deleted.
            private set { }
        }


        #endregion
    }
}
