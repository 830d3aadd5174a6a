/*
 * Plugs operator-specific settings into the shared client startup by naming the config object and
 * settings page, and by loading, creating or saving settings; operator and common client settings
 * share one file.
 */
using Velvotra.Config;
using Velvotra.Common;
using Velvotra.Common.WPF.Config;
using Velvotra.XmlConfig;

namespace Velvotra.Client.Operator
{
	public class OperatorStarter : ClientStarter
	{
		public OperatorStarter(string[] args) : base(args) { }

		protected override XConfig GetConfig()
		{
			return OperatorConfig.Instance;
		}

		protected override Velvotra.Config.UC_ConfigPage GetGUI()
		{
			return new Velvotra.ClientOperator.Config.UC_ClientOperatorSettings(null);
		}

		protected override void InitConfig(string fileName)
		{
			OperatorConfig.Init(fileName);
			ClientCommonConfig.Init(fileName);
		}

		protected override void CreateConfig(string fileName)
		{
			OperatorConfig.Instance = new OperatorConfig();
			OperatorConfig.Instance.Write(fileName);
			// Points the global client config at the new operator config's Common part instead of
			// a separate object.
			ClientConfig.Instance = OperatorConfig.Instance.Common;

			ClientCommonConfig.Instance = new ClientCommonConfig();
			((XConfig)ClientCommonConfig.Instance).Write(fileName);
		}

		protected override void WriteConfig(string fileName)
		{
			// Saves only the operator settings; the common client settings are not written here.
			OperatorConfig.Instance.Write(fileName);
		}
	}
}
