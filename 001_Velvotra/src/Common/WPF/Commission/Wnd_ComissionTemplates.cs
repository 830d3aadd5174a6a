// Written from its callers (declared nowhere in the first commit): the organizer's competitive commission templates (the WPF counterpart of 003 ComissionSamplesForm).
using System.Data;

namespace Velvotra.Common.WPF.Commission
{
    public class Wnd_ComissionTemplates : DirectoryWindow
    {
        public Wnd_ComissionTemplates(int authorizedAgency)
            : base("Шаблоны комиссий", false, () => SamplesOf(authorizedAgency))
        {
        }

        private static object SamplesOf(int authorizedAgency)
        {
            DataSet ds = ServerProxyCommon.Instance.GetComissionSamplesData(0, authorizedAgency);
            return ds != null && ds.Tables.Contains("CompetitiveComissionSample") ? ds.Tables["CompetitiveComissionSample"] : null;
        }
    }
}
