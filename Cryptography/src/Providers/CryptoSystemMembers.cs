/*
 * Enumerations naming the cryptosystem and the GOST provider variant, each member tagged with a
 * Description text from the XmlConfig namespace.
 */
using Velvotra.XmlConfig;

namespace Velvotra.Cryptography.Providers
{
    public enum CryptoSystem
    {
        [Description("")]
        None,
        [Description("TestXor")]
        TestXor,
        [Description("CryptoPro")]
        CryptoPro,
        [Description("RSA")]
        RSA
    }

    /// <summary>
    /// ProviderContext maps the three values other than NONE to provider names and types.
    /// </summary>
    public enum GostProvType
    {
        [Description("NONE")]
        NONE,
        [Description("PROV_GOST_2012_512")]
        PROV_GOST_2012_512,
        [Description("PROV_GOST_2012_256")]
        PROV_GOST_2012_256,
        [Description("PROV_GOST_2001_DH")]
        PROV_GOST_2001_DH
    }
}
