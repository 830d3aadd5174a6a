// Written from its callers: the commission of a competition (UC_Competitions, Wnd_CompetitionParametersEdit).
using System;
using Velvotra.Common.WPF;

namespace Velvotra.Common.WPF.Commission
{
	/// <summary>
	/// Комиссия торгов: LoadFullComissionInfo, сохранение - SaveFullComissionInfo.
	/// </summary>
	public class Wnd_CommissionManager : DataSetEditWindow
	{
		public Wnd_CommissionManager(int competitionId, int? authorizedAgency, int competitionType)
			: base("Комиссия (" + Enum.GetName(typeof(Constants.CompetitionType), competitionType) + ")",
				ServerProxyCommon.Instance.LoadFullComissionInfo(competitionId, authorizedAgency),
				changes => ServerProxyCommon.Instance.SaveFullComissionInfo(changes, competitionId, authorizedAgency))
		{
		}
	}
}
