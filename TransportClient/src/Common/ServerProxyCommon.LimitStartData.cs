using System.Data;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>
        /// Справочники реестра лимитов для уполномоченного органа (null - без отбора)
        /// </summary>
        public DataSet GetLimitStartData(int? authorizedAgencyId)
        {
            return (DataSet)CallMethod("GetLimitStartData", authorizedAgencyId);
        }
    }
}
