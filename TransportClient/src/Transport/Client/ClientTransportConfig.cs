/*
 * Holds the client's transport settings and maps them to the attributes of the Transport section
 * of the XML settings file. A single process-wide instance is created on the first use of
 * Instance. The constructor sets defaults that survive reading whenever an attribute is absent.
 * BeforeWrite copies the properties into attributes and AfterRead copies them back. Both register
 * the crypto settings as a sub-config, so those settings are saved and loaded with the section.
 */
using Velvotra.XmlConfig;
using Velvotra.XmlConfig.CommonConfigs;

namespace Velvotra.Transport.Client
{
    /// <summary>
    /// Настройки транспортной системы клиента (раздел Transport файла настроек): пользователь,
    /// таймауты, криптосистема и список серверов.
    /// </summary>
    public class ClientTransportConfig : XConfig
    {
        private static ClientTransportConfig _instance;

        private CryptoConfig _encryptionConfig = new CryptoConfig();
        private HttpRemoteClientConfig _protocolConfig = new HttpRemoteClientConfig();

        public ClientTransportConfig()
            : base("Transport")
        {
            UserId = string.Empty;
            // The defaults are 60 seconds and 3 repeats; AfterRead replaces each one only when the
            // file has its attribute, so a file without timeout keeps 60.
            Timeout = 60;
            RepeatRequestMaxCount = 3;
        }

        public static ClientTransportConfig Instance
        {
            get { return _instance ?? (_instance = new ClientTransportConfig()); }
        }

        public string UserId { get; set; }

        // Пароль, введенный при входе; не сохраняется.
        public string Password { get; set; }

        public bool UseLoginPassword { get; set; }

        /// <summary>
        /// Брать имя пользователя из сертификата криптопровайдера.
        /// </summary>
        public bool UseCryptoSystemInfo { get; set; }

        /// <summary>
        /// Таймаут обмена с сервером, в секундах.
        /// </summary>
        public int Timeout { get; set; }

        public int RepeatRequestMaxCount { get; set; }

        public CryptoConfig EncryptionConfig
        {
            get { return _encryptionConfig; }
        }

        /// <summary>
        /// Exposed as XConfig; the read and write hooks here do not place it in _subConfigs.
        /// </summary>
        public XConfig ProtocolConfig
        {
            get { return _protocolConfig; }
        }

        // Серийные номера сертификатов сервера берутся из группы серверов (host.xml) и не сохраняются.
        public string ServerCertificateSerialNumber { get; set; }
        public string ServerCertificateSerialNumber2012 { get; set; }
        public string ServerCertificateSerialNumber2012Strong { get; set; }

        protected override void BeforeWrite()
        {
            // A null UserId is written as an empty string.
            Attributes.SetValue("userId", UserId ?? string.Empty);
            Attributes.SetValue("useLoginPassword", UseLoginPassword);
            Attributes.SetValue("useCryptoSystemInfo", UseCryptoSystemInfo);
            Attributes.SetValue("timeout", Timeout);
            Attributes.SetValue("repeatRequestMaxCount", RepeatRequestMaxCount);
            _subConfigs.Replace(_encryptionConfig);
        }

        protected override void AfterRead()
        {
            // userId and the two flags are read unconditionally, unlike timeout and
            // repeatRequestMaxCount below.
            UserId = Attributes.GetString("userId");
            UseLoginPassword = Attributes.GetBool("useLoginPassword");
            UseCryptoSystemInfo = Attributes.GetBool("useCryptoSystemInfo");
            if (Attributes.Contains("timeout"))
                Timeout = Attributes.GetInt32("timeout");
            if (Attributes.Contains("repeatRequestMaxCount"))
                RepeatRequestMaxCount = Attributes.GetInt32("repeatRequestMaxCount");
            // The encryption settings are placed in _subConfigs before LoadSubConfigs runs, so
            // LoadSubConfigs can fill the same CryptoConfig that EncryptionConfig returns.
            _subConfigs.Replace(_encryptionConfig);
            LoadSubConfigs();
        }
    }
}
