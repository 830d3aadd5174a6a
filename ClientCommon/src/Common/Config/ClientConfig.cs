/*
 * Keeps the client's common settings and nests the transport, proxy and popup sections inside
 * them. The flags and the help file name go to attributes and an element in BeforeWrite and come
 * back in AfterRead. Both paths first put the three section objects into the sub-config
 * collection.
 */
using Velvotra.Transport.Client;
using Velvotra.XmlConfig;

namespace Velvotra.Config
{
    /// <summary>
    /// Общие настройки клиента (раздел Common файла config.xml): транспорт, прокси, всплывающие
    /// сообщения и несколько флагов. Раздел транспорта - это ClientTransportConfig.Instance.
    /// </summary>
    public class ClientConfig : XConfig
    {
        private readonly HttpProxyConfig _proxy = new HttpProxyConfig();
        private readonly PopupConfig _popup = new PopupConfig();

        /// <summary>
        /// FirstRun starts true so that a file without the firstRun attribute still reads as a
        /// first run.
        /// </summary>
        public ClientConfig()
            : base("Common")
        {
            FirstRun = true;
            HelpFileName = string.Empty;
        }

        public static ClientConfig Instance { get; set; }

        public ClientTransportConfig Transport
        {
            get { return ClientTransportConfig.Instance; }
        }

        public HttpProxyConfig Proxy
        {
            get { return _proxy; }
        }

        public PopupConfig Popup
        {
            get { return _popup; }
        }

        // первый запуск: прокси берется из системных настроек
        public bool FirstRun { get; set; }

        public string HelpFileName { get; set; }

        // удалять временные файлы при выходе
        public bool ClearTempFile { get; set; }

        public bool UseMailTab { get; set; }

        protected override void BeforeWrite()
        {
            Attributes.SetValue("firstRun", FirstRun);
            Attributes.SetValue("clearTempFile", ClearTempFile);
            Attributes.SetValue("useMailTab", UseMailTab);
            Elements.SetValue("HelpFileName", HelpFileName);
            ReplaceSubConfigs();
        }

        protected override void AfterRead()
        {
            if (Attributes.Contains("firstRun"))
                FirstRun = Attributes.GetBool("firstRun");
            // Unlike firstRun, these values are read without a Contains check and replace whatever
            // the object held.
            ClearTempFile = Attributes.GetBool("clearTempFile");
            UseMailTab = Attributes.GetBool("useMailTab");
            HelpFileName = Elements.GetString("HelpFileName");
            ReplaceSubConfigs();
            // ReplaceSubConfigs runs first, so the collection holds these three instances when
            // LoadSubConfigs runs.
            LoadSubConfigs();
        }

        private void ReplaceSubConfigs()
        {
            // Transport is the static ClientTransportConfig.Instance, not an object owned here, so
            // this section writes and reads the same object that other code reaches through that
            // property.
            _subConfigs.Replace(Transport);
            _subConfigs.Replace(_proxy);
            _subConfigs.Replace(_popup);
        }
    }
}
