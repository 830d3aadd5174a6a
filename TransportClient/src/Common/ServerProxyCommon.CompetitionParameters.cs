using System.Collections.Generic;
using System.Data;
using Velvotra.Messages.Lots;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>
        /// Сохранение параметров торгов вместе с изменёнными лотами (окно параметров торгов передаёт лоты как LotsData)
        /// </summary>
        public void SetCompetitionInfo(int competitionId, int? authorizedAgencyId, DataSet data, LotsData lotsData, DataSet verificationData, DataSet risks)
        {
            CallMethod("SetCompetitionInfo", new object[] { competitionId, authorizedAgencyId, data, lotsData, verificationData, risks });
        }

        /// <summary>
        /// Значения атрибутов документов для выпадающих списков: имя атрибута - его значения
        /// </summary>
        public Dictionary<string, string[]> GetDocumentAttribEnums(bool forDivision)
        {
            return (Dictionary<string, string[]>)CallMethod("GetDocumentAttribEnums", forDivision);
        }

        /// <summary>
        /// Минимальный и максимальный процент обеспечения (таблица tableName) по торгам
        /// </summary>
        public DataSet GetMinMaxPercentValueByComp(int competitionId, string tableName)
        {
            return (DataSet)CallMethod("GetMinMaxPercentValueByComp", competitionId, tableName);
        }

        /// <summary>
        /// Минимальный и максимальный процент обеспечения (таблица tableName) по заявкам торгов
        /// </summary>
        public DataSet GetMinMaxPercentValueByOrder(int competitionId, string tableName, int[] orderIds)
        {
            return (DataSet)CallMethod("GetMinMaxPercentValueByOrder", competitionId, tableName, orderIds);
        }
    }
}
