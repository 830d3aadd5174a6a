// Стоит за сервер приложений (не часть проекта, он много больше вызывающих его): операции сервера.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.UITableSettings;
using Velvotra.Security;

namespace Velvotra.ServerStub
{
    /// <summary>
    /// Операции, которые вызывают запуск клиента и окна WinForms; имя метода - имя операции
    /// CallMethod в ServerProxyCommon. Данные - DataSet из файла (XML со схемой); сохранения
    /// клиента пишут файл обратно.
    /// </summary>
    public class ServerOperations
    {
        private const string DataFileComment = " Данные подмены сервера приложений (stubs/Server): пользователи, разрешения, параметры, справочники ";

        private readonly string _dataFile;
        private readonly DataSet _data = new DataSet();

        public ServerOperations(string dataFile)
        {
            _dataFile = dataFile;
            _data.ReadXml(dataFile, XmlReadMode.ReadSchema);
            _data.AcceptChanges();
        }

        /// <summary>
        /// Вход по имени и паролю: пароль приходит в ServerRequest.PasswordHash и сравнивается с
        /// Password пользователя как есть.
        /// </summary>
        public object _Authorize(ServerRequest request)
        {
            DataRow user = FindUser(request.UserId);
            if (user == null)
                return new ServerReply(ReplyHeader.UserNotFound, string.Format("Пользователь '{0}' не найден.", request.UserId), DateTime.UtcNow);
            if (!(bool)user["Active"])
                return new ServerReply(ReplyHeader.UserNotActive, string.Format("Пользователь '{0}' заблокирован.", request.UserId), DateTime.UtcNow);
            if ((string)user["Password"] != request.PasswordHash)
                return new ServerReply(ReplyHeader.InvalidPassword, "Неверный пароль.", DateTime.UtcNow);
            return true;
        }

        public object FetchClientInitialInfo(ServerRequest request)
        {
            var permissions = _data.Tables["Permission"].Rows.Cast<DataRow>()
                .Select(row => new KeyValuePair<string, string>((string)row["Unit"], (string)row["Action"]));
            var userInfo = new DataSet();
            userInfo.Tables.Add(_data.Tables["Parameters"].Copy());
            userInfo.Tables.Add(_data.Tables["Setting"].Copy());
            var customerDetail = new DataSet();
            customerDetail.Tables.Add(_data.Tables["Customer"].Copy());
            return new ClientInitialInfo(new PermissionSet(permissions), userInfo, customerDetail, new NotificationMessage[0], 0);
        }

        public object FetchOperatorInitialInfo(ServerRequest request)
        {
            DataRow user = FindUser(request.UserId);
            if (user == null)
                throw new ApplicationException(string.Format("Пользователь '{0}' не найден.", request.UserId));

            var agencies = new List<AuthorizedAgencyMessage>();
            using (DataTableReader reader = _data.Tables["AuthorizedAgency"].CreateDataReader())
            {
                while (reader.Read())
                    agencies.Add(new AuthorizedAgencyMessage(reader));
            }
            return new OperatorInitialInfo(new CompetitionDateInfo[0], agencies.ToArray())
            {
                UserInfo = new User((string)user["Login"], (string)user["UserName"], user["Telephone"], user["Post"], user["EMail"]) { Active = true },
                RegistersData = new RegisterDataClass[0]
            };
        }

        public object GetRegistersData(ServerRequest request)
        {
            return new RegisterDataClass[0];
        }

        /// <summary>
        /// Непрочитанные обращения в поддержку.
        /// </summary>
        public object GetTicketCount(ServerRequest request)
        {
            return _data.Tables["Ticket"].Select("IsRead = false").Length;
        }

        /// <summary>
        /// Сведения о процессе клиента принимаются и не хранятся.
        /// </summary>
        public object SaveServiceClientData(ServerRequest request)
        {
            return null;
        }

        public object getRegions(ServerRequest request)
        {
            var regions = new DataSet();
            regions.Tables.Add(_data.Tables["REG"].Copy());
            return regions;
        }

        /// <summary>
        /// Изменения справочника регионов (состояния строк DataSet клиента): новым строкам сервер
        /// дает Region_Id.
        /// </summary>
        public object updRegions(ServerRequest request)
        {
            DataTable regions = _data.Tables["REG"];
            foreach (DataRow change in ((DataSet)request.Arguments[0]).Tables["REG"].Rows)
            {
                switch (change.RowState)
                {
                    case DataRowState.Added:
                        int id = regions.Rows.Count == 0 ? 1 : regions.Rows.Cast<DataRow>().Max(row => (int)row["Region_Id"]) + 1;
                        regions.Rows.Add(id, change["RegionNumber"], change["RegionName"], change["RegionCenter"]);
                        break;
                    case DataRowState.Modified:
                        DataRow region = FindRegion(regions, change["Region_Id"]);
                        region["RegionNumber"] = change["RegionNumber"];
                        region["RegionName"] = change["RegionName"];
                        region["RegionCenter"] = change["RegionCenter"];
                        break;
                    case DataRowState.Deleted:
                        regions.Rows.Remove(FindRegion(regions, change["Region_Id", DataRowVersion.Original]));
                        break;
                }
            }
            Save();
            return null;
        }

        /// <summary>
        /// Изменения каталога поддоменов регионов (состояния строк таблицы клиента): новым строкам сервер
        /// дает Subdomain_Id; возвращает каталог после сохранения.
        /// </summary>
        public object SaveCatalogRegionSubdomains(ServerRequest request)
        {
            DataTable subdomains = _data.Tables["RegionSubdomain"];
            foreach (DataRow change in ((DataTable)request.Arguments[0]).Rows)
            {
                switch (change.RowState)
                {
                    case DataRowState.Added:
                        int id = subdomains.Rows.Count == 0 ? 1 : subdomains.Rows.Cast<DataRow>().Max(row => (int)row["Subdomain_Id"]) + 1;
                        subdomains.Rows.Add(id, change["TerritoryName"], change["Subdomain"]);
                        break;
                    case DataRowState.Modified:
                        DataRow subdomain = FindSubdomain(subdomains, change["Subdomain_Id"]);
                        subdomain["TerritoryName"] = change["TerritoryName"];
                        subdomain["Subdomain"] = change["Subdomain"];
                        break;
                    case DataRowState.Deleted:
                        subdomains.Rows.Remove(FindSubdomain(subdomains, change["Subdomain_Id", DataRowVersion.Original]));
                        break;
                }
            }
            Save();
            return subdomains.Copy();
        }

        private static DataRow FindSubdomain(DataTable subdomains, object id)
        {
            return subdomains.Rows.Cast<DataRow>().First(row => row["Subdomain_Id"].Equals(id));
        }

        private static DataRow FindRegion(DataTable regions, object id)
        {
            return regions.Rows.Cast<DataRow>().FirstOrDefault(row => row["Region_Id"].Equals(id));
        }

        private DataRow FindUser(string login)
        {
            return _data.Tables["User"].Rows.Find(login);
        }

        private void Save()
        {
            _data.AcceptChanges();
            using (XmlWriter writer = XmlWriter.Create(_dataFile, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                writer.WriteComment(DataFileComment);
                _data.WriteXml(writer, XmlWriteMode.WriteSchema);
            }
        }
    }
}
