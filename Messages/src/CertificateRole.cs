/*
 * Carries a certificate with its customer, role, holder and active flag, plus an optional
 * credentials file, certificate date, permission ids and a permissions table, in data-contract
 * form or a custom binary layout. The stream constructor and Write walk the same sequence of
 * fields. Each optional value is preceded by a boolean presence flag, and the byte arrays and the
 * integer list are preceded by their count. ReadByteArray backs the stream constructor and rejects
 * negative or truncated lengths. Any change to the field order in Write has to be mirrored in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Привелегии назначенные сертификату.
    /// </summary>
    [DataContract]
    public class CertificateRole: Velvotra.Serialization.ISerializable
	{
        #region Properties
		/// <summary>
		/// Тело сертификата.
		/// </summary>
		[DataMember(Name = "CertBody")]
        public byte[] CertBody { get; private set; }

        /// <summary>
        /// Optional. When it is null, Write records a false flag and no length, bytes or file name
        /// follow.
        /// </summary>
        [DataMember(Name = "CredentialsBody")]
        public byte[] CredentialsBody { get; set; }

        [DataMember(Name = "CredentialsFileName")]
        public string CredentialsFileName { get; set; }

        [DataMember(Name = "CustId")]
        public int CustId { get; private set; }
        
        [DataMember(Name = "Role")]
        public string Role { get; set; }
        
        [DataMember(Name = "CertSerialNumber")]
        public string CertSerialNumber { get; private set; }
        
		[DataMember(Name = "FIO")]
        public string FIO { get; private set; }
        
        [DataMember(Name = "Active")]
        public bool Active { get; set; }

        /// <summary>
        /// Nullable and written first behind a presence flag, so a missing id survives a round trip
        /// as null.
        /// </summary>
        [DataMember(Name = "CertificateRoleId")]
        public int? CertificateRoleId { get; set; }

        /// <summary>
        /// When this is null, only a false flag is written, and the stream constructor then leaves
        /// it null rather than creating an empty array.
        /// </summary>
        [DataMember(Name = "tempPermissionsInt")]
        public int[] tempPermissionsInt { get; set; }
        
        [DataMember(Name = "tempPermissions")]
        public DataTable tempPermissions { get; set; }

        [DataMember(Name = "CertRolePermissionsTable")]
        public DataTable CertRolePermissionsTable { get; set; }

        [DataMember(Name = "CredentialsInputFileName")]
        public string CredentialsInputFileName { get; set; }

        [DataMember(Name = "CertificateDate")]
        public DateTime? CertificateDate { get; set; }

        #endregion

        /// <summary>
        /// Создание нового объекта передачи данных привелегий сертификата.
        /// </summary>
        /// <param name="custId">Id заказчика.</param>
        /// <param name="role">Роль.</param>
        /// <param name="active">Активен ли?.</param>
        /// <param name="certificate">Тело сертификата.</param>
        /// <param name="serialNumber">Серийный номер.</param>
        /// <param name="fio">ФИО.</param>
        public CertificateRole(int custId, string role, bool active, byte[] certificate, string serialNumber, string fio)
        {
            // This constructor leaves CertificateRoleId, CredentialsInputFileName and the
            // permission members unset. CredentialsInputFileName must be assigned before Write,
            // because BinaryWriter.Write(string) throws on null.
            this.CertBody = certificate;
            this.CustId = custId;
            this.Role = role;
            this.Active = active;
            this.CertSerialNumber = serialNumber;
            this.FIO = fio;
        }

        /// <summary>
        /// Создание нового объекта передачи данных привелегий сертификата.
        /// </summary>
        /// <param name="custId">Id заказчика.</param>
        /// <param name="role">Роль.</param>
        /// <param name="active">Активен ли?.</param>
        /// <param name="certificate">Тело сертификата.</param>
        /// <param name="serialNumber">Серийный номер.</param>
        /// <param name="fio">ФИО.</param>
        /// <param name="credentialsBody">Тело файла с данными для отправки отчетности</param>
        /// <param name="credentialsFileName">Имя файла с данными для отправки отчетности</param>
        public CertificateRole(int custId, string role, bool active, byte[] certificate, string serialNumber, string fio, byte[] credentialsBody, string credentialsFileName)
        {
            this.CertBody = certificate;
            this.CustId = custId;
            this.Role = role;
            this.Active = active;
            this.CertSerialNumber = serialNumber;
            this.FIO = fio;
            this.CredentialsBody = credentialsBody;
            this.CredentialsFileName = credentialsFileName;
        }

        /// <summary>
        /// Созадние объекта передачи данных привелегий сертификата из потока.
        /// </summary>
        /// <param name="stream">Поток.</param>
        public CertificateRole(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);
            // The first flag says whether a role id follows; it matches the first two writes in
            // Write.
            if (br.ReadBoolean())
	        {
                this.CertificateRoleId = br.ReadInt32();                
	        }
            // ReadByteArray grows its buffer only as bytes actually arrive. A large length read
            // from a short stream therefore ends in EndOfStreamException without the whole length
            // being allocated first.
            int certBodyLength = br.ReadInt32();
			this.CertBody = ReadByteArray(br, certBodyLength);
            this.CustId = br.ReadInt32();
            this.Role = br.ReadString();
            this.Active = br.ReadBoolean();
            this.CertSerialNumber = br.ReadString();
            this.FIO = br.ReadString();
            this.CredentialsInputFileName = br.ReadString();

            // The date, the credentials and the permission ids each sit behind their own presence
            // flag, in this order, matching Write.
            if (br.ReadBoolean())
            {
                this.CertificateDate = IOUtils.ReadDateTime(br);
            }

            if (br.ReadBoolean())
	        {
		        int credBodyLength = br.ReadInt32();
				this.CredentialsBody = ReadByteArray(br, credBodyLength);
                this.CredentialsFileName = br.ReadString();
	        }

            if (br.ReadBoolean())
	        {
                int tempPermissionsIntLength = br.ReadInt32();
                // A negative count comes only from malformed data and is rejected. A count of zero
                // yields an empty array, not null.
                if (tempPermissionsIntLength < 0)
                {
                    throw new InvalidDataException();
                }
				List<int> permissions = new List<int>();
				for (int i = 0; i < tempPermissionsIntLength; i++)
				{
				    permissions.Add(br.ReadInt32());
				}
				this.tempPermissionsInt = permissions.ToArray();
	        }
            // The table has no presence flag of its own, so this read is unconditional and must
            // match the unconditional Serialize call at the end of Write.
            this.CertRolePermissionsTable = (DataTable) Serializer.Deserialize(br);
        }

        /// <summary>
        /// Reads exactly length bytes in chunks of at most 81920. For example, length 200000 is
        /// read as 81920, 81920 and 36160 bytes; ReadBytes may return fewer than asked near the
        /// end, and the loop subtracts what it got. An empty chunk means the stream ended, which
        /// throws EndOfStreamException. Length 0 returns an empty array without reading.
        /// </summary>
        private static byte[] ReadByteArray(BinaryReader br, int length)
        {
            if (length < 0)
            {
                throw new InvalidDataException();
            }
            using (MemoryStream buffer = new MemoryStream())
            {
                int remaining = length;
                while (remaining > 0)
                {
                    byte[] chunk = br.ReadBytes(Math.Min(remaining, 81920));
                    if (chunk.Length == 0)
                    {
                        throw new EndOfStreamException();
                    }
                    buffer.Write(chunk, 0, chunk.Length);
                    remaining -= chunk.Length;
                }
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// Запись объекта передачи данных привелегий сертификата в поток.
        /// </summary>
        /// <param name="stream">Поток.</param>
        public void Write(Stream stream)
        {
            // The writer is left undisposed so the caller's stream stays open. CertBody, Role,
            // CertSerialNumber, FIO and CredentialsInputFileName must be non-null: CertBody's
            // length is read directly, and BinaryWriter.Write(string) throws on null.
            BinaryWriter bw = new BinaryWriter(stream);
            bw.Write(this.CertificateRoleId != null);
            if (this.CertificateRoleId != null)
            {
                bw.Write(this.CertificateRoleId.Value);                
            }
            bw.Write(this.CertBody.Length);
            // Bytes are written one at a time; the bytes on the stream are the same as writing the
            // array in one call.
            foreach (byte b in this.CertBody)
            {
                bw.Write(b);
            }
            bw.Write(this.CustId);
            bw.Write(this.Role);
            bw.Write(this.Active);
            bw.Write(this.CertSerialNumber);
            bw.Write(this.FIO);
            bw.Write(this.CredentialsInputFileName);

            bw.Write(this.CertificateDate != null);
            if (this.CertificateDate != null)
            {
                IOUtils.Write(bw, this.CertificateDate.Value);
            }
            
            //  если файл не прицеплен
            if (this.CredentialsBody == null)
            {
                bw.Write(false);
            }
            else
            {
                bw.Write(true);
                // CredentialsFileName follows the body only in this branch, so it must be non-null
                // whenever CredentialsBody is set.
                bw.Write(this.CredentialsBody.Length);
                foreach (Byte b in this.CredentialsBody)
                {
                    bw.Write(b);
                }
                bw.Write(this.CredentialsFileName);
            }

            //  список привелегий
            if (this.tempPermissionsInt == null)
            {
                bw.Write(false);
            }
            else
            {
                bw.Write(true);
                bw.Write(this.tempPermissionsInt.Length);
                foreach (int permission in this.tempPermissionsInt)
                {
                    bw.Write(permission);
                }
            }

            Serializer.Serialize(this.CertRolePermissionsTable, bw);
        }
    }
}
