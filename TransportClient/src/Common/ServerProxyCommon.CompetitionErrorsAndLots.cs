using System;
using System.Data;
using Velvotra.Messages.Lots;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>
        /// Ошибки, найденные в торгах
        /// </summary>
        public DataTable GetErrorsForCompetition(int competitionId)
        {
            return (DataTable)CallMethod("GetErrorsForCompetition", competitionId);
        }

        /// <summary>
        /// Уполномоченный орган торгов: Item1 - его Id, Item2 - наименование (сервер отдаёт их массивом из двух значений)
        /// </summary>
        public Tuple<int, string> GetCompetitionAuthorizedAgencyId(int competitionId)
        {
            object[] agency = (object[])CallMethod("GetCompetitionAuthorizedAgencyId", competitionId);
            return Tuple.Create((int)agency[0], (string)agency[1]);
        }

        /// <summary>
        /// Получатели писем по торгам
        /// </summary>
        public DataTable GetRecipientsList(int competitionId)
        {
            return (DataTable)CallMethod("GetRecipientsList", competitionId);
        }

        /// <summary>
        /// Лоты торгов с результатами и справочниками результатов
        /// </summary>
        public LotsData GetLotsData(int competitionId)
        {
            return (LotsData)CallMethod("GetLotsData", competitionId);
        }

        /// <summary>
        /// Сохранение результатов лотов; возвращает данные после сохранения
        /// </summary>
        public LotsData SaveLotsData(LotsData data)
        {
            return (LotsData)CallMethod("SaveLotsData", data);
        }
    }
}
