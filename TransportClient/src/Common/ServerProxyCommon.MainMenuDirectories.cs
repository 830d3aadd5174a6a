/*
 * Proxy calls behind the main-menu directory windows. Each sends a fixed operation name with its
 * arguments and casts the returned value to a DataTable, DataSet, entity array, bool or int. Reads
 * pass an empty object[]. Saves pass the changed DataTable or entity array as a single argument.
 * The calls keep no state of their own.
 */
using System.Data;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Справочники главного меню

        public DataTable GetParametersList()
        {
            // An empty object[] is taken by params as the argument array itself, so the request
            // carries zero arguments.
            return (DataTable)CallMethod("GetParametersList", new object[] { });
        }

        public DataTable GetDefaultValues()
        {
            return (DataTable)CallMethod("GetDefaultValues", new object[] { });
        }

        /// <summary>
        /// Запросы пользователю (sent = false) или отправленные им (sent = true)
        /// </summary>
        public DataTable GetRequestsToUser(string userId, bool sent)
        {
            return (DataTable)CallMethod("GetRequestsToUser", new object[] { userId, sent });
        }

        public DataSet GetPivotGridData()
        {
            return (DataSet)CallMethod("GetPivotGridData", new object[] { });
        }

        public Velvotra.Messages.Votings.RejectReason[] GetRejectReasons()
        {
            return (Velvotra.Messages.Votings.RejectReason[])CallMethod("GetRejectReasons", new object[] { });
        }

        public DataSet GetRejectReasonsAdditionalData()
        {
            return (DataSet)CallMethod("GetRejectReasonsAdditionalData", new object[] { });
        }

        /// <summary>
        /// Создает шаблоны совместных закупок из файла; возвращает созданные шаблоны (CoopCompTemplate_Id, ...)
        /// </summary>
        public DataTable ImportCoopCompTemplates(byte[] fileBody, string extension)
        {
            // The overload taking templateId sends the same operation name with a third argument;
            // this one sends only two.
            return (DataTable)CallMethod("ImportCoopCompTemplates", new object[] { fileBody, extension });
        }

        /// <summary>
        /// Справочник свойств (Prop_Id, Prop_Name, Prop_Type); group = null - все свойства
        /// </summary>
        public DataTable GetProperties(string group)
        {
            // A null group is still sent, as the single null element of the argument array.
            return (DataTable)CallMethod("GetProperties", new object[] { group });
        }

        public void SaveProperties(DataTable changes)
        {
            CallMethod("SaveProperties", new object[] { changes });
        }

        public DataTable GetQuotationQueryOffersRegister()
        {
            return (DataTable)CallMethod("GetQuotationQueryOffersRegister", new object[] { });
        }

        public Velvotra.Messages.Entities.ParametrsIntegration[] GetParametrsIntegration()
        {
            return (Velvotra.Messages.Entities.ParametrsIntegration[])CallMethod("GetParametrsIntegration", new object[] { });
        }

        /// <summary>
        /// The result is unboxed with (bool), so it comes only from the server's boolean value; a
        /// reply that is not OK throws before the cast.
        /// </summary>
        public bool SetParametrsIntegration(Velvotra.Messages.Entities.ParametrsIntegration[] parametrs)
        {
            return (bool)CallMethod("SetParametrsIntegration", new object[] { parametrs });
        }

        /// <summary>
        /// Закладки шаблонов документов (Comp_Head_FatedWords)
        /// </summary>
        public DataTable GetFatedWords()
        {
            return (DataTable)CallMethod("GetFatedWords", new object[] { });
        }

        /// <summary>
        /// Новый шаблон документа вида wordDocTypeId; файл шаблона загружается потом (UpdateWordDocPattern)
        /// </summary>
        public int AddWordDocPattern(int wordDocTypeId, string patternName)
        {
            // The id of the new pattern comes back as the unboxed int reply value.
            return (int)CallMethod("AddWordDocPattern", new object[] { wordDocTypeId, patternName });
        }

        #endregion
    }
}
