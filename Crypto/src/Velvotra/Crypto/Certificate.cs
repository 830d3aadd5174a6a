using System.Security.Cryptography.X509Certificates;

namespace Velvotra.Crypto
{
    // - Certificate (reading the context) - begin

    public sealed partial class Certificate
    {
        /// <summary>
        /// Reads the certificate fields from the encoded certificate of the context.
        /// </summary>
        unsafe private void Init(uint hProvider, _CERT_CONTEXT* context)
        {
            _handle = context;
            X509Certificate2 cert = new X509Certificate2(ToArray());

            _Version = cert.Version;
            _SerialNumber = cert.SerialNumber;
            _SignatureAlgorithm = cert.SignatureAlgorithm.Value;
            _Issuer = cert.Issuer;
            _Subject = cert.Subject;
            _PublicKeyAlgorithm = cert.PublicKey.Oid.Value;
            _PublicKey = cert.PublicKey.EncodedKeyValue.RawData;
            _NotBefore = cert.NotBefore;
            _NotAfter = cert.NotAfter;

            extensions = new CertExtension[cert.Extensions.Count];
            for (int i = 0; i < extensions.Length; i++)
            {
                X509Extension ext = cert.Extensions[i];
                extensions[i] = new CertExtension(ext.Oid.Value, ext.Critical, ext.RawData);

                X509KeyUsageExtension usage = ext as X509KeyUsageExtension;
                if (usage != null)
                    keyUsage = ToKeyUsage(usage.KeyUsages);
            }
        }

        private static KeyUsage ToKeyUsage(X509KeyUsageFlags flags)
        {
            KeyUsage usage = KeyUsage.None;
            if ((flags & X509KeyUsageFlags.DigitalSignature) != 0) usage |= KeyUsage.DigitalSignature;
            if ((flags & X509KeyUsageFlags.NonRepudiation) != 0) usage |= KeyUsage.NonRepudiation;
            if ((flags & X509KeyUsageFlags.KeyEncipherment) != 0) usage |= KeyUsage.KeyEncipherment;
            if ((flags & X509KeyUsageFlags.DataEncipherment) != 0) usage |= KeyUsage.DataEncipherment;
            if ((flags & X509KeyUsageFlags.KeyAgreement) != 0) usage |= KeyUsage.KeyAgreement;
            if ((flags & X509KeyUsageFlags.KeyCertSign) != 0) usage |= KeyUsage.KeyCertSign;
            // cRLSign is one bit in X.509: it stands for both CRL and offline CRL signing.
            if ((flags & X509KeyUsageFlags.CrlSign) != 0) usage |= KeyUsage.CrlSign | KeyUsage.OfflineCrlSign;
            if ((flags & X509KeyUsageFlags.EncipherOnly) != 0) usage |= KeyUsage.EncipherOnly;
            if ((flags & X509KeyUsageFlags.DecipherOnly) != 0) usage |= KeyUsage.DecipherOnly;
            return usage;
        }
    }

    // - Certificate (reading the context) - end
}
