/*
 * Names the provider type numbers and full provider name strings used to open the providers, and
 * holds dotted object identifier strings in a nested class.
 */
namespace Velvotra.Cryptography.Providers.CryptoProInternals
{
    internal static class CryptoProConstants
    {
        /// <summary>
        /// Plain uint constants, each of which the compiler copies into every caller at build time.
        /// </summary>
        internal const uint PROV_GOST_2001_DH = 75;
        internal const uint PROV_GOST_2012_256 = 80;
        internal const uint PROV_GOST_2012_512 = 81;

        /// <summary>
        /// Static readonly rather than const, so callers read these strings at run time. Each must
        /// match the provider name exactly as registered, or acquiring that provider fails.
        /// </summary>
        internal static readonly string CP_GR3410_2001_PROV = "Crypto-Pro GOST R 34.10-2001 Cryptographic Service Provider";
        internal static readonly string CP_GR3410_2012_PROV = "Crypto-Pro GOST R 34.10-2012 Cryptographic Service Provider";
        internal static readonly string CP_GR3410_2012_STRONG_PROV = "Crypto-Pro GOST R 34.10-2012 Strong Cryptographic Service Provider";

        /// <summary>
        /// Identifier strings grouped by name: hash, cipher, key exchange and signature algorithms,
        /// combined hash-with-signature algorithms, and the key usage entries beginning szOID_KP.
        /// Because they are static readonly strings, callers compare them by value at run time and
        /// do not get compiled copies.
        /// </summary>
        public static class CryptoProOids
        {
            public static readonly string szOID_CP_GOST_R3411 = "1.2.643.2.2.9";
            public static readonly string szOID_CP_GOST_R3411_12_256 = "1.2.643.7.1.1.2.2";
            public static readonly string szOID_CP_GOST_R3411_12_512 = "1.2.643.7.1.1.2.3";

            public static readonly string szOID_CP_GOST_28147 = "1.2.643.2.2.21";

            public static readonly string szOID_CP_DH_EX = "1.2.643.2.2.99";
            public static readonly string szOID_CP_DH_EL = "1.2.643.2.2.98";

            public static readonly string szOID_CP_GOST_R3410 = "1.2.643.2.2.20";
            public static readonly string szOID_CP_GOST_R3410EL = "1.2.643.2.2.19";
            public static readonly string szOID_CP_GOST_R3410_12_256 = "1.2.643.7.1.1.1.1";
            public static readonly string szOID_CP_GOST_R3410_12_512 = "1.2.643.7.1.1.1.2";

            public static readonly string szOID_CP_GOST_R3411_R3410 = "1.2.643.2.2.4";
            public static readonly string szOID_CP_GOST_R3411_R3410EL = "1.2.643.2.2.3";

            public static readonly string szOID_KP_TLS_PROXY = "1.2.643.2.2.34.1";

            public static readonly string szOID_KP_RA_CLIENT_AUTH = "1.2.643.2.2.34.2";
            public static readonly string szOID_KP_WEB_CONTENT_SIGNING = "1.2.643.2.2.34.3";
            public static readonly string szOID_KP_RA_ADMINISTRATOR = "1.2.643.2.2.34.4";
            public static readonly string szOID_KP_RA_OPERATOR = "1.2.643.2.2.34.5";
        }
    }
}
