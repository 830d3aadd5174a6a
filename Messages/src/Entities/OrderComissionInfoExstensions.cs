/*
 * Extension methods that move an OrderComissionInfo to and from ADO.NET rows. FillFromDataRow
 * reads columns by name, with a second value given per field. GetComisssionMemberDataTable builds
 * an empty table whose column names are the ones FillDataRowFromOrderComissionInfo writes, so a
 * row for the latter can come from NewRow on that table. Column names differ from property names
 * in places, e.g. E-mail for Email, Order_Id for OrderId and AuthorizedAgency for
 * AuthorizedAgencyId.
 */
using System.Data;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Методы расширения для OrderComissionInfo
    /// </summary>
    public static class OrderComissionInfoExstensions
    {
        /// <summary>
        /// Заполнение из DataTable
        /// </summary>
        /// <param name="orderComissionInfo">OrderComissionInfo</param>
        /// <param name="row">DataRow</param>
        public static void FillFromDataRow(this OrderComissionInfo orderComissionInfo, DataRow row)
        {
            // Each GetField call names a column and a second value of the field's type: -1 for
            // most ids, 0 for PostGroup_Id, false for flags, empty for strings and null for
            // ValidTo. A -1 member id here makes IsNew true.
            orderComissionInfo.ComissionMemberId = row.GetField<int>("ComissionMembers_Id", -1);
            orderComissionInfo.Name = row.GetField<string>("Name", string.Empty);
            orderComissionInfo.Post = row.GetField<string>("Post", string.Empty);
            orderComissionInfo.Telephone = row.GetField<string>("Telephone", string.Empty);
            orderComissionInfo.Email = row.GetField<string>("E-mail", string.Empty);
            orderComissionInfo.WorkOffice = row.GetField<string>("WorkOffice", string.Empty);
            orderComissionInfo.Actual = row.GetField<bool>("Actual", false);
            orderComissionInfo.CustomerId = row.GetField<int>("CustomerId", -1);
            orderComissionInfo.InOrderWorkGroup = row.GetField<bool>("InOrderWorkGroup", false);
            orderComissionInfo.OrderId = row.GetField<int>("Order_Id", -1);
            orderComissionInfo.AuthorizedAgencyId = row.GetField<int>("AuthorizedAgency", -1);
            orderComissionInfo.LastName = row.GetField<string>("LastName", string.Empty);
            orderComissionInfo.FirstName = row.GetField<string>("FirstName", string.Empty);
            orderComissionInfo.Patronymic = row.GetField<string>("Patronymic", string.Empty);
            orderComissionInfo.CanBeChairman = row.GetField<bool>("CanBeChairman", false);
            orderComissionInfo.PostGroupId = row.GetField<int>("PostGroup_Id", 0);
            orderComissionInfo.CertificateSerialNumber = row.GetField<string>("CertificateSerialNumber", string.Empty);
            orderComissionInfo.ValidTo = row.GetField<System.DateTime?>("ValidTo", null);
            orderComissionInfo.IssuerCN = row.GetField<string>("IssuerCN", string.Empty);
        }

        /// <summary>
        /// Получение структуры члена комиссии
        /// </summary>
        public static DataTable GetComisssionMemberDataTable(this OrderComissionInfo orderComissionInfo)
        {
            // The instance is not read, and the returned table has columns only, no rows. ValidTo
            // is typed DateTime, so a missing date has to be stored as DBNull.
            DataTable dataTable = new DataTable("ComisssionMember")
            {
                Columns = {
                        { "ComissionMembers_Id", typeof(int) },
                            { "Name", typeof(string) },
                            { "Telephone", typeof(string) },
                            { "E-mail", typeof(string) },
                            { "WorkOffice", typeof(string) },
                            { "LastName", typeof(string) },
                            { "FirstName", typeof(string) },
                            { "Patronymic", typeof(string) },
                            { "PostGroup_Id", typeof(int) },
                            { "Order_Id", typeof(int) },
                            { "CustomerId", typeof(int) },
                            { "AuthorizedAgency", typeof(int) },
                            { "Actual", typeof(bool) },
                            { "InOrderWorkGroup", typeof(bool) },
                            { "CanBeChairman", typeof(bool) },
                            {"Post", typeof(string) },
                            {"CertificateSerialNumber", typeof(string) },
                            {"ValidTo", typeof(System.DateTime) },
                            {"IssuerCN", typeof(string) }
                }
            };
            return dataTable;
        }

        /// <summary>
        /// Заполнение DataRow из CommissionMemberDataTable 
        /// </summary>
        /// <param name="orderComissionInfo">OrderComissionInfo</param>
        /// <param name="row">Строка</param>
        public static void FillDataRowFromOrderComissionInfo(this OrderComissionInfo orderComissionInfo, DataRow row)
        {
            // Every column set here must exist in the row's table, or the DataRow indexer throws
            // ArgumentException. The table from GetComisssionMemberDataTable has exactly these
            // nineteen columns.
            row["ComissionMembers_Id"] = orderComissionInfo.ComissionMemberId;
            row["Name"] = orderComissionInfo.Name;
            row["Telephone"] = orderComissionInfo.Telephone;
            row["E-mail"] = orderComissionInfo.Email;
            row["WorkOffice"] = orderComissionInfo.WorkOffice;
            row["LastName"] = orderComissionInfo.LastName;
            row["FirstName"] = orderComissionInfo.FirstName;
            row["Patronymic"] = orderComissionInfo.Patronymic;
            row["PostGroup_Id"] = orderComissionInfo.PostGroupId;
            row["Order_Id"] = orderComissionInfo.OrderId;
            row["CustomerId"] = orderComissionInfo.CustomerId;
            row["AuthorizedAgency"] = orderComissionInfo.AuthorizedAgencyId;
            row["Actual"] = orderComissionInfo.Actual;
            row["InOrderWorkGroup"] = orderComissionInfo.InOrderWorkGroup;
            row["CanBeChairman"] = orderComissionInfo.CanBeChairman;
            row["Post"] = orderComissionInfo.Post;
            row["CertificateSerialNumber"] = orderComissionInfo.CertificateSerialNumber;
            // A null ValidTo becomes DBNull.Value. The casts to object give both branches of the
            // conditional one shared type.
            row["ValidTo"] = orderComissionInfo.ValidTo == null ? (object)System.DBNull.Value : (object)orderComissionInfo.ValidTo.Value;
            row["IssuerCN"] = orderComissionInfo.IssuerCN;
        }
    }
}
