/*
 * Holds the signing details of a protocol (work group, certificate holder, certificate id, its
 * validity dates and the signing date) and moves them through a binary stream, with the dates
 * encoded by the shared IOUtils helpers.
 */
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.CompetitionCommission
{
    public class CompComProtokolSigned : ISerializable
    {
        public int WorkGroupId { get; set; }
        public string CertificateUserName { get; set; }
        public string CertificateId { get; set; }
        public System.DateTime CertificateDateBegin { get; set; }
        public System.DateTime CertificateDateEnd { get; set; }
        public System.DateTime DateSigned { get; set; }

        /// <summary>
        /// Leaves both strings null, so they must be set before Write is called.
        /// </summary>
        public CompComProtokolSigned()
        {
        }

        public CompComProtokolSigned(Stream stream)
        {
            // Reads in exactly the order Write emits: an int, two length-prefixed strings, then
            // three dates through IOUtils.ReadDateTime, which must match IOUtils.Write.
            System.IO.BinaryReader r = new BinaryReader(stream);
            WorkGroupId = r.ReadInt32();
            CertificateUserName = r.ReadString();
            CertificateId = r.ReadString();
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
            IOUtils.Write(w, CertificateDateBegin);
            IOUtils.Write(w, CertificateDateEnd);
            IOUtils.Write(w, DateSigned);
        }
    }
}
