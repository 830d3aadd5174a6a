/*
 * Records one member's vote on a commission protocol: the work group, the signing certificate and
 * its validity dates, the Rezult and Ignore flags, a comment and the signing date. An instance is
 * built either from values or from a binary stream, and Write emits the same nine fields in the
 * order the stream constructor reads them.
 */
using System;
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.CompetitionCommission
{
    /// <summary>
    /// Сущность для представления информации о голосовании за протокол комиссии
    /// </summary>
    public class CompComVote : ISerializable
    {
        public int WorkGroupId { get; set; }
        public string CertificateUserName { get; set; }
        public string CertificateId { get; set; }
        public bool Rezult { get; set; }
        /// <summary>
        /// Воздержался от голосования
        /// </summary>
        public bool Ignore { get; set; }
        /// <summary>
        /// комментарий "Причина отказа от голосования"
        /// </summary>
        public string Comment { get; set; }
        public System.DateTime CertificateDateBegin { get; set; }
        public System.DateTime CertificateDateEnd { get; set; }
        public System.DateTime DateSigned { get; set; }

        public CompComVote()
        {
        }

        /// <summary>
        /// Does not set the three dates, so they keep DateTime's default value and are written as
        /// such. All three strings must be non-null before Write, because
        /// BinaryWriter.Write(string) throws on null.
        /// </summary>
        public CompComVote(int workGroupId, string certificateUserName, string certificateId, bool rezult, bool ignore, string comment)
        {
            WorkGroupId = workGroupId;
            CertificateUserName = certificateUserName;
            CertificateId = certificateId;
            Rezult = rezult;
            Ignore = ignore;
            Comment = comment;
        }

        public CompComVote(Stream stream)
        {
            
            // Layout: an int, two strings, two booleans, a string, then three IOUtils dates; any
            // change here must be mirrored in Write.
            BinaryReader r = new BinaryReader(stream);
            WorkGroupId = r.ReadInt32();
            CertificateUserName = r.ReadString();
            CertificateId = r.ReadString();
            Rezult = r.ReadBoolean();
            Ignore = r.ReadBoolean();
            Comment = r.ReadString();
            CertificateDateBegin = IOUtils.ReadDateTime(r);
            CertificateDateEnd = IOUtils.ReadDateTime(r);
            DateSigned = IOUtils.ReadDateTime(r);
        }

        public void Write(Stream stream)
        {
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(WorkGroupId);
            w.Write(CertificateUserName);
            w.Write(CertificateId);
            w.Write(Rezult);
            w.Write(Ignore);
            w.Write(Comment);
            IOUtils.Write(w, CertificateDateBegin);
            IOUtils.Write(w, CertificateDateEnd);
            IOUtils.Write(w, DateSigned);
        }
    }
}
