/*
 * Holds a registration request: applicant text fields, assigned system roles and the raw
 * certificate bytes, with a binary stream format that Write and the stream constructor share in
 * one fixed order. Role lists are written as a count followed by each role written to the same
 * stream. AddCertificate loads certificate bytes from a file, rejects files over 102400 bytes, and
 * returns the parsed certificate or null with an error text in the ref message. State follows the
 * lifecycle methods CreateNew, SetChanged, SetUnchanged and Delete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    public class RegistrationRequest : ISerializable
    {
        /// <summary>
        /// Registration request identifier
        /// </summary>
        [DataMember(Name = "RegistrationRequestId")]
        public int RegistrationRequestId { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        [DataMember(Name = "Status")]
        public string Status { get; set; }
        [DataMember(Name = "StatusText")]
        public string StatusText { get; set; }
        [DataMember(Name = "UserName")]
        public string UserName { get; set; }
        [DataMember(Name = "Certificate")]
        public string Certificate { get; set; }
        [DataMember(Name = "CertificateBody")]
        public byte[] CertificateBody { get; set; }
        [DataMember(Name = "CustName")]
        public string CustName { get; set; }
        [DataMember(Name = "INN")]
        public string INN { get; set; }
        [DataMember(Name = "Telephone")]
        public string Telephone { get; set; }
        [DataMember(Name = "Email")]
        public string Email { get; set; }
        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        /// <summary>
        /// The list starts out non-null, so SystemRolesString and Write can use it on a freshly
        /// built object.
        /// </summary>
        [DataMember(Name = "SystemRoles")]
        public List<SystemRole> SystemRoles { get; set; } = new List<SystemRole>();

        /// <summary>
        /// SystemRoles
        /// </summary>
        public string SystemRolesString
        {
            // For roles named "A" and "B" the result is "A, B"; an empty list gives an empty
            // string.
            get { return string.Join(", ", SystemRoles.Select(r => r.SystemRoleName)); }
        }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        /// <summary>
        /// Upper limit, in bytes, on the certificate file read by AddCertificate.
        /// </summary>
        private const Int32 _MAX_CERT_SIZE = 102400;


        /// <summary>
        /// Marks the request as a new entry with status code "NEW" and state Added.
        /// </summary>
        public void CreateNew()
        {
            Status = "NEW";
            StatusText = "Новый";
            State = UnitState.Added;
        }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        /// <summary>
        /// Default constructor 
        /// </summary>
        public RegistrationRequest() { }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stream"></param>
        public RegistrationRequest(Stream stream)
        {
            var reader = new BinaryReader(stream);

            RegistrationRequestId = reader.ReadInt32();
            Status = reader.ReadString();
            StatusText = reader.ReadString();
            UserName = reader.ReadString();
            Certificate = reader.ReadString();
            CustName = reader.ReadString();
            INN = reader.ReadString();
            Telephone = reader.ReadString();
            Email = reader.ReadString();
            Comment = reader.ReadString();
            // Roles are stored as a count followed by each role, and each SystemRole reads itself
            // from the same stream right after the fields above.
            var cnt = reader.ReadInt32();
            SystemRoles = new List<SystemRole>();
            for (int i = 0; i < cnt; i++)
                SystemRoles.Add(new SystemRole(stream));
            cnt = reader.ReadInt32();
            // BinaryReader.ReadBytes returns fewer bytes than asked if the stream ends early. A
            // written length of zero yields an empty array, not null.
            CertificateBody = reader.ReadBytes(cnt);

            State = (UnitState)reader.ReadInt32();
        }


        /// <summary>
        /// Serialize to stream
        /// </summary>
        /// <param name="stream"></param>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(RegistrationRequestId);
            writer.Write(Status ?? string.Empty);
            writer.Write(StatusText ?? string.Empty);
            writer.Write(UserName ?? string.Empty);
            writer.Write(Certificate ?? string.Empty);
            writer.Write(CustName ?? string.Empty);
            writer.Write(INN ?? string.Empty);
            writer.Write(Telephone ?? string.Empty);
            writer.Write(Email ?? string.Empty);
            writer.Write(Comment ?? string.Empty);
            writer.Write(SystemRoles.Count);
            foreach (SystemRole role in SystemRoles)
                role.Write(stream);
            // A null body is written as length 0 followed by no bytes, so after reading it back it
            // becomes an empty array.
            writer.Write(CertificateBody?.Length ?? 0);
            writer.Write(CertificateBody ?? new byte[0]);

            writer.Write((int)State);
        }
        /// <summary>
        /// Add certificate from file
        /// </summary>
        /// <param name="certPath"></param>
        public System.Security.Cryptography.X509Certificates.X509Certificate2 AddCertificate(string certPath, ref string message)
        {
            // A missing file raises FileNotFoundException before the try block, so the caller gets
            // the exception instead of a message.
            if (!System.IO.File.Exists(certPath))
                throw new FileNotFoundException("certificate file doesn't exists", certPath);
            System.Security.Cryptography.X509Certificates.X509Certificate2 cert = null;
            try
            {
                using (FileStream fs = new System.IO.FileStream(certPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    // A file over the limit raises NotSupportedException. That type is caught by
                    // neither handler below, so it reaches the caller and CertificateBody keeps
                    // its previous value.
                    if (fs.Length > _MAX_CERT_SIZE)
                        throw new NotSupportedException("Размер файла сертификата не может превышать 10 килобайт");
                    CertificateBody = new byte[fs.Length];
                    fs.Read(CertificateBody, 0, CertificateBody.Length);
                }
                // Parsing happens after CertificateBody has already been replaced. If the bytes
                // are not a valid certificate, the exception from the X509Certificate2 constructor
                // is not caught here, and the new bytes stay in place.
                cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(CertificateBody);
            }
            catch (IOException ex)
            {
                // I/O and access errors are turned into a message that includes the path, and null
                // is returned.
                message = "Ошибка открытия файла сертификата:\r\n" + ex.Message + "\r\nФайл: " + certPath;
                return null;
            }
            catch (UnauthorizedAccessException ex)
            {
                message = "Ошибка доступа к файлу хранилища сертификатов:\r\n" + ex.Message + "\r\nФайл: " + certPath;
                return null;
            }
            // On success the message is cleared, so a non-empty message after the call always
            // comes with a null result.
            message = string.Empty;
            return cert;
        }

    }
}
