// Written from its callers (missing in the first commit): the operator client's settings in config.xml.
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

        public OperatorConfig()
            : base("ClientOperator")
        {
        }

        public static OperatorConfig Instance { get; set; }

        public ClientConfig Common
        {
            get { return _common; }
        }

        public static void Init(string fileName)
        {
            Instance = new OperatorConfig();
            Instance.Load(fileName);
            ClientConfig.Instance = Instance.Common;
        }

        protected override void BeforeWrite()
        {
            _subConfigs.Replace(_common);
        }

        protected override void AfterRead()
        {
            _subConfigs.Replace(_common);
            LoadSubConfigs();
        }
    }
}
