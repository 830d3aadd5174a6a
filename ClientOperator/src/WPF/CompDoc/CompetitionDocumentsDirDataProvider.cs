/*
 * Fetches paged competition documents and filter lookup data for the WPF client through the server
 * proxy. GetCompetitionDocuments unpacks an untyped argument array and calls the server. It then
 * records the total row count from a separate result table and returns the main content table.
 * Filter data is fetched on first need by SetFilterData and then shared by GetFilterData,
 * DocumentStatuses and Users, and the two properties also keep their table once found.
 * ChangeDocumentStatusMethods is a fixed map from journal method names to display labels.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages;
using static Velvotra.Common.Constants;

namespace Velvotra.Client.Operator.WPF.CompDoc
{
    public class CompetitionDocumentsDirDataProvider
    {
        #region Properties

        /// <summary>
        /// Количество записей в выборке из сервера
        /// </summary>
        public int TotalRowCount
        {
            get;
            private set;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Получить конкурсные документы по заданным условиям
        /// </summary>
        /// <param name="args">Массив аргументов. Первый аргумент - это список фильтров (FilterDictionary). Второй аргумент - это тип отображаемых конкурсных документов (MessageType). Третий аргумент - номер страницы (int). Четвертый аргумент - размер страницы (int)</param>
        /// <returns></returns>
        public DataTable GetCompetitionDocuments(object[] args)
        {
            // The cast throws if args[0] is neither null nor a FilterDictionary, and a null filter
            // returns null without calling the server.
            FilterDictionary filters = (FilterDictionary)args[0];
            if (filters == null)
            {
                return null;
            }
            // A message type of -1 means no type restriction, so it is sent to the server as null;
            // for example, -1 becomes null while 3 is passed through as 3.
            int? messageType = Convert.ToInt32(args[1]);
            int page = Convert.ToInt32(args[2]);
            int pageSize = Convert.ToInt32(args[3]);
            if (messageType == -1)
            {
                messageType = null;
            }
            DataSet dirData = ServerProxyCommon.Instance.GetCompetitionDocumentsWPF(filters, messageType, page, pageSize);
            if (dirData == null)
            {
                return null;
            }
            // The total comes from the first cell of the first row of the row-count table; if that
            // table is absent or empty, TotalRowCount keeps whatever value it held before.
            if (dirData.Tables.Contains(_rowCountTableName) && dirData.Tables[_rowCountTableName].Rows.Count > 0)
            {
                TotalRowCount = Convert.ToInt32(dirData.Tables[_rowCountTableName].Rows[0][0]);
            }
            // Looking up a table by name in a DataTableCollection yields null when no such table
            // exists, so callers can receive null here as well.
            return dirData.Tables[_mainContentTableName];
        }

        /// <summary>
        /// Получить данные фильтра (в одном DataSet)
        /// </summary>
        /// <returns>DataSet с данными</returns>
        public DataSet GetFilterData()
        {
            // After the first fetch, every call returns the same cached DataSet instance.
            SetFilterData();
            return _filterData;
        }

        #endregion

        #region Private methods

        private const string _rowCountTableName = "RowsCount";
        private const string _documentStatusesTableName = "DocumentStatuses";
        private const string _usersTableName = "UsersEtalon";
        private const string _mainContentTableName = "CompetitionDocuments";

        /// <summary>
        /// Данные для фильтра
        /// </summary>
        private DataSet _filterData;

        /// <summary>
        /// Коллекция статусов конкурсной документации
        /// </summary>
        public DataTable DocumentStatuses
        {
            get
            {
                SetFilterData();
                // The table is kept once found; while the filter data lacks it, null is returned
                // and the lookup is repeated on the next access.
                if (_documentStatuses == null && _filterData.Tables.Contains(_documentStatusesTableName))
                    _documentStatuses = _filterData.Tables[_documentStatusesTableName];
                return _documentStatuses;
            }
        }

        private DataTable _documentStatuses;

        /// <summary>
        /// Коллекция пользователей
        /// </summary>
        public DataView Users
        {
            get
            {
                SetFilterData();
                if (_users == null)
                {
                    if (_filterData.Tables.Contains(_usersTableName))
                        _users = _filterData.Tables[_usersTableName];
                    else
                        return null;
                }
                // Every caller receives the table's single DefaultView, so sorting or filtering
                // applied by one caller is seen by the others.
                return _users.DefaultView;
            }
        }
        private DataTable _users;

        public Dictionary<String, String> ChangeDocumentStatusMethods
        {
            get {
                return _changeDocumentStatusMethods; 
            }
        }

        /// <summary>
        /// Keys are enum member names produced by ToString, and the leading null entry supplies the
        /// no-selection option.
        /// </summary>
        private Dictionary<String, String> _changeDocumentStatusMethods = new Dictionary<String, String>()
        {
            { FilterData.NullValueMemberString, FilterData.NullDisplayMember },
            { DocJournalMethod.CreationDoc.ToString(), "Создан" },
            { DocJournalMethod.OnVerifyDoc.ToString(), "На проверку" },
            { DocJournalMethod.VerificationDoc.ToString(), "Проверен" },
            { DocJournalMethod.OnRevisionDoc.ToString(), "На доработку" },
            { DocJournalMethod.OnPublicationDoc.ToString(), "Размещение" },
            { DocJournalMethod.CancelOnPublicationDoc.ToString(), "Размещение отменено" },
            { DocJournalMethod.ReadyForETPSend.ToString(), "Готов к отправке на ЭП" },
            { DocJournalMethod.SendToETP.ToString(), "Отправлен на ЭП" },
            { DocJournalMethod.PublicationOnETP.ToString(), "Размещён на ЭП" },
        };

        private void SetFilterData()
        {
            // The server is asked again on a later call only if it returned null, because a
            // non-null result is never replaced.
            if (_filterData == null)
            {
                _filterData = ServerProxyCommon.Instance.GetCompetitionDocumentsFilterDataWPF();
            }
        }

        #endregion
    }
}
