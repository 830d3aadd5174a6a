// Written from its callers: the provision (guarantee) editor of a competition's lots (UC_Competitions).
using Velvotra.Common.WPF;

namespace Velvotra.Common.WPF.Provision
{
	/// <summary>
	/// Обеспечение по лотам торгов: GetProvisionData, сохранение - SaveProvisionData.
	/// </summary>
	public class Wnd_Provision : DataSetEditWindow
	{
		public Wnd_Provision(int competitionId)
			: base("Обеспечение по лотам", ServerProxyCommon.Instance.GetProvisionData(competitionId, null),
				changes => ServerProxyCommon.Instance.SaveProvisionData(changes, competitionId, null))
		{
		}
	}
}
