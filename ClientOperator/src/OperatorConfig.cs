// Written from its callers: the operator client's settings in config.xml.
using System.Xml.Linq;
using Velvotra.Config;
using Velvotra.XmlConfig;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Настройки клиента оператора (корень файла config.xml); общие настройки клиента - его раздел Common.
    /// </summary>
    public class OperatorConfig : XConfig
    {
        private readonly ClientConfig _common = new ClientConfig();
        private static string _fileName;

        public OperatorConfig()
            : base("ClientOperator")
        {
        }

        public static OperatorConfig Instance { get; set; }

        public ClientConfig Common
        {
            get { return _common; }
        }

        // проверять обновления при запуске
        public bool AutoCheckUpdates { get; set; }

        // вкладка главного окна при запуске (имя вкладки или "lastOpened")
        public string StartupPage { get; set; }

        // сборка региональных правил (коды каталога и т.п.) в папке программы; "" - нет
        public string RegionDll { get; set; }

        // папка файлов обмена (предзаявка RQ); "" - папка по умолчанию
        public string ReportFilePath { get; set; }

        // содержимое GUI.xml: задает главное окно при запуске, в файл настроек не пишется
        public XDocument GUIConfig { get; set; }

        public static void WriteInstance()
        {
            Instance.Write(_fileName);
        }

        public static void Init(string fileName)
        {
            _fileName = fileName;
            Instance = new OperatorConfig();
            Instance.Load(fileName);
            ClientConfig.Instance = Instance.Common;
        }

        protected override void BeforeWrite()
        {
            Attributes.SetValue("autoCheckUpdates", AutoCheckUpdates);
            Elements.SetValue("StartupPage", StartupPage ?? string.Empty);
            Elements.SetValue("RegionDll", RegionDll ?? string.Empty);
            Elements.SetValue("ReportFilePath", ReportFilePath ?? string.Empty);
            _subConfigs.Replace(_common);
        }

        protected override void AfterRead()
        {
            AutoCheckUpdates = Attributes.GetBool("autoCheckUpdates");
            StartupPage = Elements.GetString("StartupPage");
            RegionDll = Elements.GetString("RegionDll") ?? string.Empty;
            ReportFilePath = Elements.GetString("ReportFilePath");
            _subConfigs.Replace(_common);
            LoadSubConfigs();
        }
    }
}
