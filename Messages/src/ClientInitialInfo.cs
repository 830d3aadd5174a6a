/*
 * Bundles a permission set, two data sets, an array of notifications and a count of ready reports,
 * and carries them in data-contract form or a binary stream layout. Write puts a boolean presence
 * flag before each reference-type member, then that member's own serialization to the same stream,
 * and ends with the report count. The stream constructor reads the flags and calls the matching
 * nested readers in the same order, so all parts share one stream position.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Security;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Данные сервера переданные клиенту для проверки и загрузки.
    /// </summary>
    [DataContract]
    public class ClientInitialInfo : Velvotra.Serialization.ISerializable
    {
        #region properties
        /// <summary>
        /// Разрешения, подтвержденнные сервером.
        /// </summary>
        [DataMember(Name = "PermissionSet")]
        public PermissionSet PermissionSet { get; private set;}
        
        /// <summary>
        /// Dataset с данными о клиенте на сервере.
        /// </summary>
        [DataMember(Name = "UserInfo")]
        public DataSet UserInfo { get; private set; }
        
        /// <summary>
        /// Dataset с данными о клиенте.
        /// </summary>
        [DataMember(Name = "CustomerDetail")]
        public DataSet CustomerDetail { get; private set; }
        
        /// <summary>
        /// Оповещения.
        /// </summary>
        [DataMember(Name = "Notifications")]
        public NotificationMessage[] Notifications { get; private set; }
        
        /// <summary>
        /// Количество готовых отчетов, связанных с клиентом. 
        /// </summary>
        [DataMember(Name = "ReadyReportRequests")]
        public int ReadyReportRequests { get; private set; }
        #endregion

        /// <summary>
        /// Создание объекта передачи данных.
        /// </summary>
        /// <param name="permissionSet">Разрешения, подтвержденнные сервером.</param>
        /// <param name="userInfo">Dataset с данными о клиенте на сервере.</param>
        /// <param name="customerDetail">Dataset с данными о клиенте.</param>
        /// <param name="notifications">Оповещения.</param>
        /// <param name="reportRequests">Количество готовых отчетов, связанных с клиентом.</param>
        public ClientInitialInfo(PermissionSet permissionSet, DataSet userInfo, DataSet customerDetail
            , NotificationMessage[] notifications, int reportRequests)
        {
            this.PermissionSet = permissionSet;
            this.UserInfo = userInfo;
            this.CustomerDetail = customerDetail;
            this.Notifications = notifications;
            this.ReadyReportRequests = reportRequests;
        }

        /// <summary>
        /// Создание объекта передачи данных.
        /// </summary>
        /// <param name="stream">Поток.</param>
        public ClientInitialInfo(Stream stream)
        {
            // BinaryReader and the nested readers (PermissionSet, Serializer, NotificationMessage)
            // all consume the same stream. Each nested part must read exactly the bytes its Write
            // produced, or every later flag is misread.
            BinaryReader br = new BinaryReader(stream);
            if (br.ReadBoolean())
            {
                this.PermissionSet = new PermissionSet(stream);
            }
            if (br.ReadBoolean())
            {
                // The as cast gives null, without throwing, when the deserialized object is not a
                // DataSet.
                this.UserInfo = Serializer.Deserialize(stream) as DataSet;
            }
            if (br.ReadBoolean())
            {
                this.CustomerDetail = Serializer.Deserialize(stream) as DataSet;
            }
            if (br.ReadBoolean())
            {
                int notificationCount = br.ReadInt32();
                // Negative counts are rejected as malformed. A count of zero gives an empty array
                // rather than null, which keeps the flag's distinction between absent and empty.
                if (notificationCount < 0)
                {
                    throw new InvalidDataException();
                }
                List<NotificationMessage> notifications = new List<NotificationMessage>();
                for (int i = 0; i < notificationCount; i++)
                {
                    notifications.Add(new NotificationMessage(stream));
                }
                this.Notifications = notifications.ToArray();
            }
            // The count has no flag and is always present, so it is always the last four bytes of
            // this message's layout.
            this.ReadyReportRequests = br.ReadInt32();
        }

        /// <summary>
        /// Запись объекта передачи данных в поток.
        /// </summary>
        /// <param name="stream">Поток.</param>
        public void Write(Stream stream)
        {
            // The writer is not disposed, which keeps the stream open for the nested writers and
            // for the caller.
            BinaryWriter bw = new BinaryWriter(stream);
            if (this.PermissionSet == null)
            {
                bw.Write(false);
            }
            else
            {
                bw.Write(true);
                ((Velvotra.Serialization.ISerializable)this.PermissionSet).Write(stream);
            }
            if (this.UserInfo == null)
            {
                bw.Write(false);
            }
            else
            {
                bw.Write(true);
                Serializer.Serialize(this.UserInfo, stream);
            }
            if (this.CustomerDetail == null)
            {
                bw.Write(false);
            }
            else
            {
                bw.Write(true);
                Serializer.Serialize(this.CustomerDetail, stream);
            }
            if (this.Notifications == null)
            {
                bw.Write(false);
            }
            else
            {
                bw.Write(true);
                // Each notification is written by its own Write after the count; a null element in
                // the array throws here.
                bw.Write(this.Notifications.Length);
                for (int i = 0; i < this.Notifications.Length; i++)
                {
                    this.Notifications[i].Write(stream);
                }
            }
            bw.Write(this.ReadyReportRequests);
        }
    }
}
