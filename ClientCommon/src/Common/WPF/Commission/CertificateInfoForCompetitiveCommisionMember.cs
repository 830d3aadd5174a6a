using System;

namespace Velvotra.Common.WPF.Commission
{
    /// <summary>
    /// Данные сертификата, записываемые в строку члена комиссии
    /// </summary>
    public class CertificateInfoForCompetitiveCommisionMember
    {
        public string SerialNumber { get; }
        public DateTime NotAfter { get; }
        public string IssuerCN { get; }

        public CertificateInfoForCompetitiveCommisionMember(string serialNumber, DateTime notAfter, string issuerCN)
        {
            SerialNumber = serialNumber;
            NotAfter = notAfter;
            IssuerCN = issuerCN;
        }
    }
}
