using System.Xml.Linq;
using Velvotra.XmlConfig;

namespace Velvotra.Common.WPF.Config
{
    /// <summary>
    /// Настройки общих окон клиента. Читается из того же файла, что и настройки программы;
    /// GUIConfig (содержимое GUI.xml) задает главное окно при запуске и в файл настроек не пишется.
    /// </summary>
    public class ClientCommonConfig : XConfig
    {
        public ClientCommonConfig()
            : base("ClientCommon")
        {
        }

        public static ClientCommonConfig Instance { get; set; }

        public XDocument GUIConfig { get; set; }

        public static void Init(string fileName)
        {
            Instance = new ClientCommonConfig();
            Instance.Load(fileName);
        }

        protected override void BeforeWrite()
        {
        }

        protected override void AfterRead()
        {
        }
    }
}
