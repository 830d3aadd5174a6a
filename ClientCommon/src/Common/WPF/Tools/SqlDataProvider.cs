/*
 * Fetches data for WPF list screens through the server proxy singleton ServerProxyCommon.Instance
 * and reshapes it for binding. Most screens use a pair of methods. An ...AdditionalData method
 * loads dictionaries and filter lists, sometimes extended with lookup tables built locally by
 * AddYesNoTable or AddCheckBoxData. A data method unpacks an object[] of filter, optional customer
 * id, page number and page size and passes them on. GetOrdersLotsPos and GetCompsLotsPos instead
 * turn flat tables linked by parent_id into object trees. Assigning AdditionalCustomerDataSet
 * raises PropertyChanged for AgencyData, MunicipalTypeData and AreaData, and their getters insert
 * placeholder rows into that shared data set when they are read.
 */
using System;
using System.Data;
using System.ComponentModel;
using Velvotra.Messages.Entities;
using Velvotra.Messages;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// удобный и простой источник данных
    /// </summary>
    public class SqlDataProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// Read only by GetCustomersData, which looks for a table named "Customer" in it; as a
        /// public field it is assigned from outside and raises no change notification.
        /// </summary>
        public DataSet CustomerDataSet;
        /// <summary>
        /// Backing store for AdditionalCustomerDataSet; the AgencyData, MunicipalTypeData and
        /// AreaData getters modify the tables of this same data set in place.
        /// </summary>
        DataSet _additionalCustomerDataSet;

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Raised only from the AdditionalCustomerDataSet setter, and then only for the names of
        /// the three derived view properties, never for AdditionalCustomerDataSet itself.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Получение подразделений заказчика
        /// </summary>
        /// <param name="args">id  заказчика</param>
        /// <returns></returns>
        public DataView GetCustomerDepartmentsData(object[] args = null)
        {
            // args[0] is unboxed with a direct cast, so it must hold a boxed int; a long or a
            // numeric string there throws InvalidCastException. Only the first table of the
            // returned set is exposed, as its default view, which stays live over that table.
            if (args != null)
            {
                return ServerProxyCommon.Instance.GetCustomerDepartmentsData(
                    (int)args[0]).Tables[0].DefaultView;
            }
            // A null args, which is also the default, returns null and makes no server call.
            return null;
        }

        /// <summary>
        /// Получение пользователей, связанных с подразделениями заказчика
        /// </summary>
        /// <param name="args">id  заказчика</param>
        /// <returns></returns>
        public DataView GetUsersForCustomerDepartmentsData(object[] args = null)
        {
            if (args != null)
            {
                // Same shape as GetCustomerDepartmentsData; only the proxy call differs, and the
                // result is again the default view of Tables[0].
                return ServerProxyCommon.Instance.GetUserForCustomerDepartmentsData((int)args[0]).Tables[0].DefaultView;
            }
            return null;
        }

        /// <summary>
        /// Получение пользователей, связанных с подразделениями заказчика
        /// </summary>
        /// <param name="args">id  заказчика</param>
        /// <returns></returns>
        public DataView GetUsersInCustomerDepartmentsData(object[] args = null)
        {
            if (args != null)
            {
                // Differs from GetUsersForCustomerDepartmentsData only in calling
                // GetUserInCustomerDepartmentsData instead of GetUserForCustomerDepartmentsData.
                return ServerProxyCommon.Instance.GetUserInCustomerDepartmentsData((int)args[0]).Tables[0].DefaultView;
            }
            return null;
        }

        /// <summary>
        /// Returns the server set as is; unlike the request and customer report variants, no local
        /// lookup table is merged into it.
        /// </summary>
        public DataSet GetCompetitionsDocumentsAdditionalData()
        {
            return ServerProxyCommon.Instance.GetCompetitionDocumentsFilterDataWPF();
        }

        public DataSet GetCompetitionsDocumentsData(object[] args)
        {
            // args follows the layout shared by the paged methods here: [0] a FilterDictionary,
            // [1] an optional customer id, [2] the page number, [3] the page size. If [0] is null
            // or of another type, the method returns null without reading the other elements. When
            // the filter is present, the array needs at least four elements, or indexing throws
            // IndexOutOfRangeException.
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                // The null check keeps "no customer" distinct from 0, because
                // Convert.ToInt32(null) returns 0. Example: { filter, "17", 2, 50 } gives
                // customerId 17, page 2 and size 50, while { filter, null, 1, 50 } sends
                // customerId as null.
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                // Convert.ToInt32 accepts boxed numbers and numeric strings alike; a non-numeric
                // string throws FormatException and a value outside the int range throws
                // OverflowException.
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Page number and size are passed on unchanged; nothing here checks that they are
                // positive.
                return ServerProxyCommon.Instance.GetCompetitionDocumentsWPF(filter, customerId, pageNumber, pageSize);
            }
            // Null here means the filter was missing, not that the query found nothing, so callers
            // have to tell the two apart.
            return null;
        }

        /// <summary>
        /// Получить данные для отчета "Заявки на печать" - получить данные
        /// </summary>
        /// <returns></returns>
        public DataSet GetRequestQuotationsData(object[] args)
        {
            // Unpacks args exactly like GetCompetitionsDocumentsData and passes the four values to
            // the server's GetRequestQuotationsData.
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                return ServerProxyCommon.Instance.GetRequestQuotationsData(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        /// <summary>
        /// Получить данные для отчета "Заявки на печать" - начальная загрузка для фильтров и справочников
        /// </summary>
        /// <returns></returns>
        public DataSet GetRequestQuotationsAdditionalData()
        {
            // The server start data is loaded first and the local lookup table is merged into that
            // same object, so the caller gets the proxy's data set with one more table in it.
            var additionalData = ServerProxyCommon.Instance.GetRequestQuotationsStartData();

            // AddYesNoTable yields a two-row table keyed 0 and 1; Merge places it into the set
            // under the name YesNoTable.
            additionalData.Merge(AddYesNoTable("YesNoTable"));

            return additionalData;
        }

        /// <summary>
        /// Получить данные для отчета "Отчеты заказчиков" - получить данные
        /// </summary>
        /// <returns></returns>
        public DataSet GetCustomerReportsData(object[] args)
        {
            // Same argument layout and null-on-missing-filter rule as the other paged methods; the
            // values go to the server's GetCustomerReportsData.
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                return ServerProxyCommon.Instance.GetCustomerReportsData(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        /// <summary>
        /// Получить данные для отчета "Отчеты заказчиков" - начальная загрузка для фильтров и справочников
        /// </summary>
        /// <returns></returns>
        public DataSet GetCustomerReportsAdditionalData()
        {
            var additionalData = ServerProxyCommon.Instance.GetCustomerReportsStartData();

            // Same pattern as GetRequestQuotationsAdditionalData: server start data plus the local
            // YesNoTable with keys 0 and 1.
            additionalData.Merge(AddYesNoTable("YesNoTable"));

            return additionalData;
        }

        /// <summary>
        /// Получить данные для отчета "Отслеживание ЗМО"
        /// </summary>
        /// <returns></returns>
        public DataSet GetZMOCompetitionsData(object[] args)
        {
            // data starts null so that a missing filter falls through to the single return at the
            // end, which gives the same result as the early-return form used in the other paged
            // methods.
            DataSet data = null;
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                data = ServerProxyCommon.Instance.GetZMOCompetitionsDataWPF(filter, customerId, pageNumber, pageSize);
            }
            return data;
        }

        /// <summary>
        /// Получить данные для отчета "Отслеживание ЗМО" - начальная загрузка для фильтров и справочников
        /// </summary>
        /// <returns></returns>
        public DataSet GetZMOCompetitionsAdditionalData()
        {
            // Server data only; no local lookup tables are added for this report.
            return ServerProxyCommon.Instance.GetZMOCompetitionsAdditionalDataWPF();
        }
        
        /// <summary>
        /// Получить данные для закупок - начальная загрузка для фильтров и справочников
        /// </summary>
        /// <returns></returns>
        public DataSet GetCompetitionsAdditionalData()
        {
            // SelectedAuthorizedAgency?.Id passes null when no authorized agency is selected, so
            // the server call then gets a null agency id.
            var additionalData = ServerProxyCommon.Instance.GetCompetitionsAdditionalDataWPF(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
            // Both helpers add tables with Tables.Add, which throws DuplicateNameException if the
            // server set already has a table named ForJointTrades or CentralizedPurchaseTab.
            AddForJointTrades(additionalData);
            AddCentralizedPurchaseTab(additionalData);
            return additionalData;
        }
        /// <summary>
        /// Добавить в additionalDataSet данные для combobox'а на вкладке "Централизованные закупки"
        /// </summary>
        /// <param name="additionalDataSet"></param>
        private void AddCentralizedPurchaseTab(DataSet additionalDataSet)
        {
            // No values list is passed, so AddCheckBoxData numbers the texts by position: Нет gets
            // Value 0 and Да gets Value 1.
            List<string> texts = new List<string>() { "Нет", "Да" };
            AddCheckBoxData(additionalDataSet, "CentralizedPurchaseTab", texts);
        }

        /// <summary>
        /// Добавить в additionalDataSet данные для combobox'а на вкладке "Совместные торги"
        /// </summary>
        /// <param name="additionalDataSet"></param>
        private void AddForJointTrades(DataSet additionalDataSet)
        {
            // Position decides the value: Value 0 shows the first text and Value 1 the second, so
            // swapping the list entries swaps what each value displays.
            List<string> texts = new List<string>() { "Не совместные торги", "Совместные торги" };
            AddCheckBoxData(additionalDataSet, "ForJointTrades", texts);
        }

        /// <summary>
        /// Получить данные для закупок - получить данные
        /// </summary>
        /// <returns>Закупки</returns>
        public DataSet GetCompetitionsData(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same unpacking as the other paged methods; null customer id and the two page
                // numbers go to GetCompetitionsDataWPF.
                return ServerProxyCommon.Instance.GetCompetitionsDataWPF(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        /// <summary>
        /// Получить данные для шаблонов документации - начальная загрузка для фильтров и справочников
        /// </summary>
        /// <returns></returns>
        public DataSet GetReportTemplatesAdditionalDataWPF()
        {
            return ServerProxyCommon.Instance.GetReportTemplatesAdditionalDataWPF();
        }

        /// <summary>
        /// Получить данные для шаблонов документации - получить данные
        /// </summary>
        /// <returns>Шаблоны документов</returns>
        public DataSet GetReportTemplatesData(object[] args)
        {
            // Only args[0], args[2] and args[3] are read, because this server call takes no
            // customer id; args still needs four elements when a filter is given.
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                return ServerProxyCommon.Instance.GetReportTemplatesData(filter, pageNumber, pageSize);
            }
            return null;
        }

       

        /// <summary>
        /// Unlike most paged methods in this class, a missing filter returns an empty DataSet
        /// instead of null, so callers can bind to the result without a null check.
        /// </summary>
        public DataSet GetLimitsInfo(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                return ServerProxyCommon.Instance.GetLimitsDataWPF(filter, pageNumber, pageSize);
            }
            return new DataSet();
        }

        public DataSet GetLimitsAdditionalData()
        {
            // The server start data is requested with the selected agency id, or null when none is
            // selected, before the local period table is added.
            var additionalData = ServerProxyCommon.Instance.GetLimitStartData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);

            // The planning periods are a fixed list in code; the table gets exactly these seven
            // rows on every call, in this order, and a new period needs a new line here.
            List<string> planningPeriods = new List<string>();
            planningPeriods.Add("2017 - 2019");
            planningPeriods.Add("2018 - 2020");
            planningPeriods.Add("2019 - 2021");
            planningPeriods.Add("2020 - 2022");
            planningPeriods.Add("2021 - 2023");
            planningPeriods.Add("2022 - 2024");
            planningPeriods.Add("2023 - 2025");

            // The table is named PlanningPeriod and has one column, Name; Columns.Add with only a
            // name creates a string column.
            DataTable availiblePlanningPeriods = new DataTable("PlanningPeriod");
            availiblePlanningPeriods.Columns.Add("Name");
            // With no primary key, LoadDataRow has no existing row to update, so every call adds a
            // new row; LoadOption.OverwriteChanges leaves each loaded row in the Unchanged state.
            planningPeriods.ForEach(v => availiblePlanningPeriods.LoadDataRow(new object[] { v }, LoadOption.OverwriteChanges));
            // Merge copies the table into the server set under the same PlanningPeriod name.
            additionalData.Merge(availiblePlanningPeriods);

            return additionalData;
        }

        /// <summary>
        /// Like GetLimitsInfo, a missing filter yields an empty DataSet rather than null; args[1]
        /// is not read.
        /// </summary>
        public DataSet GetComplainsInfo(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                return ServerProxyCommon.Instance.GetComplainsDataWPF(filter, pageNumber, pageSize);
            }
            return new DataSet();
        }

        public DataSet GetComplainsAdditionalData()
        {
            return ServerProxyCommon.Instance.GetComplainsAdditionalData();
        }

        public DataSet GetDrugAdditionalData()
        {
            // Starts from a new local set and makes no server call; the result holds two identical
            // Нет/Да lookup tables under the names IsNarcoticTable and IsZNVLPTable.
            DataSet dataSet = new DataSet();

            dataSet.Merge(AddYesNoTable("IsNarcoticTable"));
            dataSet.Merge(AddYesNoTable("IsZNVLPTable"));

            return dataSet;
        }

        /// <summary>
        /// Builds a detached table that belongs to no set yet; callers place it with DataSet.Merge.
        /// Key holds the int value and Value the display text, giving rows (0, Нет) and (1, Да).
        /// </summary>
        private DataTable AddYesNoTable(string tableName)
        {
            var yesNoValues = new Dictionary<int, string> { { 0, "Нет" }, { 1, "Да" } };

            DataTable table = new DataTable(tableName);
            var keyColumn = table.Columns.Add("Key", typeof(int));            
            table.Columns.Add("Value",typeof(string));
            // Setting PrimaryKey makes Key unique, so adding a repeated key throws
            // ConstraintException; it also gives DataSet.Merge a key to match rows on.
            table.PrimaryKey = new[]{keyColumn};
            foreach (KeyValuePair<int, string> kvp in yesNoValues)
            {
                DataRow row = table.NewRow();
                row["Key"] = kvp.Key;
                row["Value"] = kvp.Value;
                table.Rows.Add(row);
            }
            return table;
        }


        public DataSet GetOrdersAdditionalData()
        {
            // Returns the server set unchanged; the agency id is null when no authorized agency is
            // selected.
            return ServerProxyCommon.Instance.GetInitalDataForOrderList(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetOrdersData(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same unpacking as the other paged methods; filter, nullable customer id and
                // paging go to GetOrdersWPF.
                return ServerProxyCommon.Instance.GetOrdersWPF(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetPlanAdditionalData()
        {
            var additionalData = ServerProxyCommon.Instance.GetPlanningInfoWPF(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
            // This CentralizedPurchaseTab comes from AddYesNoTable and has Key and Value columns,
            // whereas GetCompetitionsAdditionalData builds a table of the same name through
            // AddCheckBoxData with Value and Text columns, so bindings for the two screens need
            // different member names.
            additionalData.Merge(AddYesNoTable("CentralizedPurchaseTab"));
            return additionalData;

        }

        public DataSet GetPlanData(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // The nullable customer id and page values go to the server's GetPlan call.
                return ServerProxyCommon.Instance.GetPlan(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        /// <summary>
        /// The setter stores the set and then notifies AgencyData, MunicipalTypeData and AreaData.
        /// Bindings on those names re-read their getters, and those getters insert the placeholder
        /// rows, so the placeholders appear only once something reads the views.
        /// </summary>
        public DataSet AdditionalCustomerDataSet
        {
            set
            {
                _additionalCustomerDataSet = value;
                // With no subscribers the new value is still stored; only the three notifications
                // are skipped.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("AgencyData"));
                    PropertyChanged(this, new PropertyChangedEventArgs("MunicipalTypeData"));
                    PropertyChanged(this, new PropertyChangedEventArgs("AreaData"));
                }
            }
            get { return _additionalCustomerDataSet; }
        }

        public DataTable GetCustomersData()
        {
            // Contains guards the name lookup, so a null set or a set without a Customer table
            // yields null instead of throwing.
            if (CustomerDataSet != null && CustomerDataSet.Tables.Contains("Customer"))
            {
                return CustomerDataSet.Tables["Customer"];
            }
            return null;
        }
        public DataView AgencyData
        {
            get
            {
                // This getter changes the Agencies table it returns: it may delete rows and insert
                // a "--" row and a "(пусто)" row at the top. A later read takes the early return
                // below, because row 0 then holds "(пусто)" in its first column, provided FullName
                // is that first column.
                if (AdditionalCustomerDataSet != null)
                {
                    // Row 0 is read without a count check, so the table must have at least one
                    // row. The RowState test comes first because reading a field of a Deleted row
                    // throws DeletedRowInaccessibleException.
                    if (AdditionalCustomerDataSet.Tables["Agencies"].Rows[0].RowState != DataRowState.Deleted &&
                        AdditionalCustomerDataSet.Tables["Agencies"].Rows[0]["FullName"].ToString() == "(пусто)")
                    {
                        return AdditionalCustomerDataSet.Tables["Agencies"].DefaultView;
                    }
                    else
                    {
                        // ItemArray fills columns in order: "--" goes in the first and -1 in the
                        // next two, so the table needs at least three columns; an array longer
                        // than the column count throws ArgumentException.
                        DataRow newCustomDataRow = AdditionalCustomerDataSet.Tables["Agencies"].NewRow();
                        newCustomDataRow.ItemArray = new object[] { "--", -1, -1 };

                        DataRow newEmptyCustomDataRow = AdditionalCustomerDataSet.Tables["Agencies"].NewRow();
                        newEmptyCustomDataRow.ItemArray = new object[3];
                        // When row 0 has DBNull in its first column, the rows with DBNull at the
                        // top are removed instead; otherwise "--" is inserted ahead of the
                        // existing rows.
                        if (AdditionalCustomerDataSet.Tables["Agencies"].Rows[0][0] is DBNull)
                        {
                            // Row 1 is tested for Deleted before its first column is read, for the
                            // same reason as row 0 above.
                            if (AdditionalCustomerDataSet.Tables["Agencies"].Rows[1].RowState != DataRowState.Deleted)
                            {
                                if (AdditionalCustomerDataSet.Tables["Agencies"].Rows[1][0] is DBNull)
                                {
                                    // Both leading rows have DBNull in the first column, so
                                    // Rows[0].Delete() runs twice. A row that was added and not
                                    // yet accepted is removed from Rows at once, so the second
                                    // call then reaches the former row 1. A row from accepted data
                                    // is only marked Deleted and stays where it is. "--" then goes
                                    // to index 0.
                                    AdditionalCustomerDataSet.Tables["Agencies"].Rows[0].Delete();
                                    AdditionalCustomerDataSet.Tables["Agencies"].Rows[0].Delete();
                                    AdditionalCustomerDataSet.Tables["Agencies"].Rows.InsertAt(newCustomDataRow, 0);
                                }
                                else
                                {
                                    // Only row 0 has DBNull there, so only that row is deleted and
                                    // no "--" row is added.
                                    AdditionalCustomerDataSet.Tables["Agencies"].Rows[0].Delete();
                                }
                            }
                            else
                            {
                                AdditionalCustomerDataSet.Tables["Agencies"].Rows[0].Delete();
                            }
                        }
                        else
                        {
                            // Row 0 has a value in its first column, so "--" with -1 in the next
                            // two columns is placed above it.
                            AdditionalCustomerDataSet.Tables["Agencies"].Rows.InsertAt(newCustomDataRow, 0);
                        }
                        // The "(пусто)" row sets only the first column and leaves the rest DBNull.
                        // Inserted at index 0, it ends above "--" when that was added. Example:
                        // rows [A, B] with values in the first column become ["(пусто)", "--", A,
                        // B].
                        newEmptyCustomDataRow = AdditionalCustomerDataSet.Tables["Agencies"].NewRow();
                        newEmptyCustomDataRow.ItemArray = new object[] { "(пусто)" };
                        AdditionalCustomerDataSet.Tables["Agencies"].Rows.InsertAt(newEmptyCustomDataRow, 0);                        

                        // DefaultView shows current rows by default, so rows marked Deleted above
                        // are hidden from bindings while they stay in the table.
                        return AdditionalCustomerDataSet.Tables["Agencies"].DefaultView;
                    }
                }
                return null;
            }
        }
        public DataView MunicipalTypeData
        {
            get
            {
                if (AdditionalCustomerDataSet != null)
                {
                    // A missing Municipal_Type table yields null; a present table must have at
                    // least one row, because row 0 is read without a count check.
                    if (AdditionalCustomerDataSet.Tables.Contains("Municipal_Type"))
                    {
                        // Row 0's Municipal_Type_Text decides: once "(пусто)" is at the top, later
                        // reads return the view without inserting again.
                        if (AdditionalCustomerDataSet.Tables["Municipal_Type"].Rows[0]["Municipal_Type_Text"].ToString()
                            != "(пусто)")
                        {
                            DataRow newCustomDataRow =
                                AdditionalCustomerDataSet.Tables["Municipal_Type"].NewRow();
                            // Five values fill the columns in order, so the table needs at least
                            // five columns; for later reads to find the placeholder, the second
                            // column has to be Municipal_Type_Text, where "(пусто)" is placed.
                            newCustomDataRow.ItemArray = new object[] { null, "(пусто)", -1, null, true };
                            AdditionalCustomerDataSet.Tables["Municipal_Type"].Rows.InsertAt(
                                newCustomDataRow, 0);
                            return AdditionalCustomerDataSet.Tables["Municipal_Type"].DefaultView;
                        }
                        else
                        {
                            return AdditionalCustomerDataSet.Tables["Municipal_Type"].DefaultView;
                        }
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Получение областей
        /// </summary>
        public DataView AreaData
        {
            get
            {
                if (AdditionalCustomerDataSet != null)
                {
                    if (AdditionalCustomerDataSet.Tables.Contains("Area"))
                    {
                        // An empty Area table yields null and gets no placeholder;
                        // MunicipalTypeData has no such row count check.
                        if (AdditionalCustomerDataSet.Tables["Area"].Rows.Count == 0)
                        {
                            return null;

                        }
                        // Row 0's Name_Area decides: any text other than "(пусто)", including an
                        // empty one, gets the placeholder row inserted on top.
                        if (AdditionalCustomerDataSet.Tables["Area"].Rows[0]["Name_Area"].ToString() !=
                        "(пусто)")
                        {
                            DataRow newCustomDataRow =
                                AdditionalCustomerDataSet.Tables["Area"].NewRow();
                            // Here "(пусто)" is the third of five values, so Name_Area has to be
                            // the third column for later reads to see it and skip the insert.
                            newCustomDataRow.ItemArray = new object[] { null, -1, "(пусто)", -1, true };
                            AdditionalCustomerDataSet.Tables["Area"].Rows.InsertAt(newCustomDataRow, 0);
                            return AdditionalCustomerDataSet.Tables["Area"].DefaultView;
                        }
                        else
                        {
                            return AdditionalCustomerDataSet.Tables["Area"].DefaultView;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the server object directly, not a DataSet, and takes no agency id.
        /// </summary>
        public OrderInLotInfo GetOrderInLotAdditionalData()
        {
            return ServerProxyCommon.Instance.GetOrderInLotAdditionalData();
        }

        public OrderCollection GetOrdersLotsPos(object[] args)
        {
            // The collection is created first, so a missing filter or an empty server result gives
            // an empty collection, never null.
            OrderCollection orders = new OrderCollection();
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }

                // No paging here: only the filter and customer id are sent, and args[2] and
                // args[3] are not read.
                DataSet dataSet = ServerProxyCommon.Instance.GetOrderLotPosListsWithPropWPF(filter, customerId);

                // Tables.Count > 0 only rules out an empty set; the order, lot and position tables
                // are then looked up by name and used directly.
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    // Orders are built and added in the row order the server returned.
                    foreach (DataRow orderRow in dataSet.Tables["order"].Rows)
                    {
                        Order order = NewOrder(orderRow);
                        // Properties attach through orderProp rows whose parent_id equals the
                        // order's ID as text; when orderProp is absent, FillPropertes adds
                        // nothing.
                        FillPropertes(order, dataSet.Tables["orderProp"]);

                        // Each lookup scans the whole lot table again, so the work grows with the
                        // number of orders times the number of lots.
                        IEnumerable<DataRow> lotDataRows = GetRowsByParentID(orderRow["id"].ToString(), dataSet.Tables["lot"]);
                        foreach (DataRow lotRow in lotDataRows)
                        {
                            LotOrder lot = NewOrderLot(lotRow);

                            FillPropertes(lot, dataSet.Tables["lotProp"]);

                            // Positions link to their lot through parent_id, not to the order; a
                            // position whose parent_id matches no lot is never reached.
                            IEnumerable<DataRow> posDataRows = GetRowsByParentID(lotRow["id"].ToString(), dataSet.Tables["position"]);
                            foreach (DataRow posRow in posDataRows)
                            {
                                PositionOrder pos = NewOrderPosition(posRow);
                                FillPropertes(pos, dataSet.Tables["positionProp"]);
                                lot.AddPosition(pos);
                            }

                            // The lot is attached only after its positions are added, so it is
                            // complete when it joins the order.
                            order.AddLot(lot);
                        }

                        orders.Add(order);
                    }
                }
            }

            return orders;
        }

        /// <summary>
        /// Получить данные о закупках, лотах и позициях
        /// </summary>
        /// <returns></returns>
        public CompetitionCollection GetCompsLotsPos(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            // As in GetOrdersLotsPos, the collection exists before any check, so a missing filter
            // yields an empty collection.
            CompetitionCollection comps = new CompetitionCollection();
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }

                // Same tree building as GetOrdersLotsPos, but it reads the competition and
                // competitionProp tables and uses the competition row mappers; the lot, lotProp,
                // position and positionProp names are the same.
                DataSet dataSet = ServerProxyCommon.Instance.GetCompLotPosListsWithPropWPF(filter, customerId);

                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    foreach (DataRow compRow in dataSet.Tables["competition"].Rows)
                    {
                        Competition comp = NewCompetition(compRow);
                        // The competition's properties come from competitionProp rows whose
                        // parent_id matches its ID.
                        FillPropertes(comp, dataSet.Tables["competitionProp"]);

                        IEnumerable<DataRow> lotDataRows = GetRowsByParentID(compRow["id"].ToString(), dataSet.Tables["lot"]);
                        foreach (DataRow lotRow in lotDataRows)
                        {
                            // NewCompLot unboxes several columns directly, so a lot row with
                            // DBNull in one of them stops the whole build with an exception.
                            LotComp lot = NewCompLot(lotRow);

                            FillPropertes(lot, dataSet.Tables["lotProp"]);

                            IEnumerable<DataRow> posDataRows = GetRowsByParentID(lotRow["id"].ToString(), dataSet.Tables["position"]);
                            foreach (DataRow posRow in posDataRows)
                            {
                                PositionComp pos = NewCompPosition(posRow);
                                FillPropertes(pos, dataSet.Tables["positionProp"]);
                                lot.AddPosition(pos);
                            }

                            comp.AddLot(lot);
                        }

                        comps.Add(comp);
                    }
                }
            }

            return comps;
        }

        /// <summary>
        /// Each matching row adds a two-element string array of Name and value; a field that is
        /// DBNull or not a string becomes null through the as cast.
        /// </summary>
        private void FillPropertes(BaseObjForCollection objWithProperty, DataTable dataTable)
        {
            if (dataTable != null)
            {
                IEnumerable<DataRow> lotPropRows = GetRowsByParentID(objWithProperty.ID, dataTable);
                foreach (var propRow in lotPropRows)
                {
                    objWithProperty.AddProperty(new string[] { propRow["Name"] as string, propRow["value"] as string });
                }
            }
        }

        /// <summary>
        /// Both sides are compared as text via ToString, so an int 12 and a string "12" match. Rows
        /// with DBNull parent_id are skipped, and a null id gives an empty list.
        /// </summary>
        private IEnumerable<DataRow> GetRowsByParentID(object id, DataTable dataTable)
        {
            if (id == null)
            {
                return new List<DataRow>();
            }
            // Where is lazy: the table is read when the caller enumerates, and every enumeration
            // scans all rows again.
            return dataTable.Rows.Cast<DataRow>().Where(row => !row.IsNull("parent_id") && row["parent_id"].ToString().Equals(id.ToString())) ?? new List<DataRow>();
        }

        /// <summary>
        /// Convert.ToInt32 and Convert.ToDateTime throw InvalidCastException on DBNull, so Id,
        /// Type, DeliveryWorks and PublicDate must be filled. The two flags fall back to false when
        /// null, and ToString on a DBNull column gives an empty string.
        /// </summary>
        private Competition NewCompetition(DataRow dataRow)
        {
            return new Competition
            {
                ID = Convert.ToInt32(dataRow["Id"]),
                Name = dataRow["Comp_Name"].ToString(),
                FullName = dataRow["FullName"].ToString(),
                Type = Convert.ToInt32(dataRow["Type"]),
                DeliveryWorks = Convert.ToInt32(dataRow["DeliveryWorks"]),
                UserId = dataRow["User_Id"].ToString(),
                CompCode = dataRow["CompCode"].ToString(),
                CustomersID = dataRow["CustomersID"].ToString(),
                Customers = dataRow["Customers"].ToString(),
                PublicDate = Convert.ToDateTime(dataRow["PublicDate"]),
                HasNumericAmount = !dataRow.IsNull("HasNumericAmount") && Convert.ToBoolean(dataRow["HasNumericAmount"]),
                ForJointTrades = !dataRow.IsNull("ForJointTrades") && Convert.ToBoolean(dataRow["ForJointTrades"]),
            };
        }

        /// <summary>
        /// id is unboxed directly, so the column must hold int values; the three text fields use as
        /// string and become null on DBNull, and ReestrNumber feeds OrderNumber.
        /// </summary>
        private Order NewOrder(DataRow dataRow)
        {
            return new Order
            {
                ID = (int)dataRow["id"],
                Name = dataRow["Order_Name"] as string,
                CustName = dataRow["Cust_Name"] as string,
                OrderNumber = dataRow["ReestrNumber"] as string,                
            };
        }

        /// <summary>
        /// Direct casts need non-null values of the exact type: id, parent_id, Lot_Numer and
        /// Lot_Status as int, and Lot_Step, Max_Step and Min_Step as decimal. Fields read with as
        /// become null on DBNull.
        /// </summary>
        private LotComp NewCompLot(DataRow dataRow)
        {
            var lot = new LotComp
            {
                ID = (int)dataRow["id"],
                ParentID = (int)dataRow["parent_id"],
                Number = (int)dataRow["Lot_Numer"],
                Name = dataRow["Lot_Name"] as string,
                Summ = dataRow["Lot_Sum"] as decimal?,
                Step = (decimal)dataRow["Lot_Step"],
                MaxStep = (decimal)dataRow["Max_Step"],
                MinStep = (decimal)dataRow["Min_Step"],
                PreferenceText = dataRow["Preference_Text"] as string,
                OKDPId = dataRow["OKDP_Id"] as int?,
                LotStatus = (int)dataRow["Lot_Status"]
            };
            // StepsCount and PriceCut read DBNull as 0 instead of null, while StartPrice and
            // Lot_Period stay null.
            lot.StepsCount = dataRow.IsNull("StepsCount") ? 0 : (int)dataRow["StepsCount"];
            lot.StartPrice = dataRow["StartPrice"] as decimal?;
            lot.Period = dataRow["Lot_Period"] as int?;
            lot.PriceCut = dataRow.IsNull("PriceCut") ? 0 : (decimal)dataRow["PriceCut"];
            // Both drug flags default to false when the column is null, and otherwise need a
            // stored bool.
            lot.DrugPurchase = !dataRow.IsNull("DrugPurchase") && (bool)dataRow["DrugPurchase"];
            lot.MedicalProduct = !dataRow.IsNull("MedicalProduct") && (bool)dataRow["MedicalProduct"];
            // Preference_Id and Constraint_Id are passed as raw strings, null on DBNull, to the
            // lot's setters.
            lot.SetPreferenceIds(dataRow["Preference_Id"] as string);
            lot.SetConstraintIds(dataRow["Constraint_Id"] as string);
            return lot;
        }

        /// <summary>
        /// Unlike NewCompLot, this reads only id, parent_id, number, name and sum, with Order_Lot_
        /// column names.
        /// </summary>
        private LotOrder NewOrderLot(DataRow dataRow)
        {
            return new LotOrder
            {
                ID = (int)dataRow["id"],
                ParentID = (int)dataRow["parent_id"],
                Number = (int)dataRow["Order_Lot_Numer"],
                Name = dataRow["Order_Lot_Name"] as string,
                Summ = dataRow["Order_Lot_Sum"] as decimal?
            };
        }

        /// <summary>
        /// id and parent_id are unboxed directly; every other field is set after the object is
        /// created.
        /// </summary>
        private PositionComp NewCompPosition(DataRow dataRow)
        {
            var pos = new PositionComp
            {
                ID = (int)dataRow["id"],
                ParentID = (int)dataRow["parent_id"],
                
            };
            // Numeric fields go through Convert.ToDecimal after a null check, so any numeric
            // column type is accepted and DBNull reads as 0.
            pos.Quantity = dataRow.IsNull("Quantity") ? 0 : Convert.ToDecimal(dataRow["Quantity"]);
            pos.MaxPrice = dataRow.IsNull("MaxPrice") ? 0 : Convert.ToDecimal(dataRow["MaxPrice"]);
            pos.Name = dataRow["Name_Pos"] as string;
            pos.Summ = dataRow.IsNull("Summ") ? 0 : Convert.ToDecimal(dataRow["Summ"]);
            pos.Code = dataRow["Code"] as string;            
            pos.NodeId = dataRow["Node_Id"] as int?;  
            pos.NodeName = dataRow["Node_Name"] as string;
            pos.MeasureUnits = dataRow["MeasureUnits"] as string;
            // CatalogType is unboxed directly when not null, so the column must hold int.
            pos.CatalogType = dataRow.IsNull("CatalogType") ? 0 : (int)dataRow["CatalogType"];
            pos.CustomerName = dataRow["CustomerName"] as string;
            pos.MustSpecifyDrugPackage = !dataRow.IsNull("MustSpecifyDrugPackage") && (bool) dataRow["MustSpecifyDrugPackage"];
            // These two text fields become empty strings on DBNull, whereas the as string fields
            // around them become null.
            pos.SpecifyDrugPackageReason = dataRow.IsNull("SpecifyDrugPackageReason") ? string.Empty : (string) dataRow["SpecifyDrugPackageReason"];
            pos.CatalogMnnName = dataRow.IsNull("CatalogMnnName") ? string.Empty : (string) dataRow["CatalogMnnName"];
            // The OKVED properties read columns spelled OKBEDCode, OKBED_id and OKBEDName; a
            // column name changed on either side breaks the lookup.
            pos.OKVEDCode = dataRow["OKBEDCode"] as string;
            pos.OKVEDId = dataRow["OKBED_id"] as int?;
            pos.OKVEDName = dataRow["OKBEDName"] as string;
            pos.CatalogTRUId = dataRow["CatalogTRU_Id"] as int?;
            pos.AddCharacteristicInfoReason = dataRow["AddCharacteristicInfoReason"] as string;
            pos.TRUCode = dataRow["TRUCode"] as string;
            pos.TRUName = dataRow["TRUName"] as string;
            pos.CatalogJnvlpId = dataRow["CatalogJNVLP_Id"] as int?;
            pos.CatalogJnvlpName = dataRow["JNVLPName"] as string;
            pos.IsJNVLP = dataRow["IsJNVLP"] as bool?;
            // From here on, Columns.Contains is checked first, so these columns may be absent from
            // the server table; a missing MNN id column gives null.
            pos.MnnId = dataRow.Table.Columns.Contains("CatalogMNN_Id") ? dataRow["CatalogMNN_Id"] as int? : null;
            pos.DrugChangeReasonName = dataRow.Table.Columns.Contains("DrugChangeReasonName") && !dataRow.IsNull("DrugChangeReasonName") ? dataRow["DrugChangeReasonName"] as string : string.Empty;
            pos.DrugChangeGrlsRef = dataRow.Table.Columns.Contains("DrugChangeGrlsRef") && !dataRow.IsNull("DrugChangeGrlsRef") ? dataRow["DrugChangeGrlsRef"] as string : string.Empty;
            pos.DrugChangeComment = dataRow.Table.Columns.Contains("DrugChangeComment") && !dataRow.IsNull("DrugChangeComment") ? dataRow["DrugChangeComment"] as string : string.Empty;
            // HasNumericAmount defaults to true when the column is missing or null, while the
            // competition-level flag in NewCompetition defaults to false.
            pos.HasNumericAmount = dataRow.Table.Columns.Contains("HasNumericAmount") && !dataRow.IsNull("HasNumericAmount") ? (bool)dataRow["HasNumericAmount"] : true;
            return pos;
        }

        /// <summary>
        /// Quantity is cast to decimal directly and so must be a non-null decimal, while Summ and
        /// MaxPrice go through Convert and read DBNull as 0.
        /// </summary>
        private PositionOrder NewOrderPosition(DataRow dataRow)
        {
            return new PositionOrder
            {
                ID = (int)dataRow["id"],
                ParentID = (int)dataRow["parent_ID"],
                CustLotNumer = dataRow["Cust_Lot_Numer"] as int?,
                Name = dataRow["Name_Pos"] as string,
                Quantity = (decimal)dataRow["Quantity"],
                Summ = dataRow.IsNull("Summ") ? 0 : Convert.ToDecimal(dataRow["Summ"]),
                MaxPrice = dataRow.IsNull("MaxPrice") ? 0 : Convert.ToDecimal(dataRow["MaxPrice"]),
                Recipient = dataRow["Recipient"] as string,
                Node_Name = dataRow["Node_Name"] as string,
                Code = dataRow["Code"] as string
            };
        }

        /// <summary>
        /// Получить данные для контрактов - справочники для фильтра и additionalInfo
        /// </summary>
        /// <returns></returns>
        public DataSet GetContractsAdditionalData()
        {
            // Adds an IgnoreErrorsText lookup to the server set; Tables.Add throws
            // DuplicateNameException if the server already sent a table by that name.
            var additionalDataSet = ServerProxyCommon.Instance.GetContractInfoWPF(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
            AddIgnoreErrorsText(additionalDataSet);
            return additionalDataSet;
        }

        /// <summary>
        /// Добавить в additionalDataSet данные для combobox'а на вкладке "Контракты с ошибками"
        /// </summary>
        /// <param name="additionalDataSet"></param>
        private void AddIgnoreErrorsText(DataSet additionalDataSet)
        {
            // Value 0 shows the first text and Value 1 the second, because no explicit values are
            // passed.
            List<string> texts = new List<string>() { "без проигнорированных ошибок", "с проигнорированными ошибками" };
            AddCheckBoxData(additionalDataSet, "IgnoreErrorsText", texts);
        }

        /// <summary>
        /// Получить данные для контрактов - получить данные
        /// </summary>
        /// <returns></returns>
        public DataSet GetContractsDirectoryData(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same unpacking as the other paged methods; the values go to
                // GetContractsDirectoryDataWPF.
                return ServerProxyCommon.Instance.GetContractsDirectoryDataWPF(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetDogovorQualifiersAdditionalData()
        {
            // Passes the selected agency id, or null when none is selected, and returns the server
            // set unchanged.
            return ServerProxyCommon.Instance.GetDogovorQualifiersInfo(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetDogovorQualifiersData(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout; a missing filter returns null before args[1] to args[3]
                // are read.
                return ServerProxyCommon.Instance.GetDogovorQualifiers(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetDogovorsWPF(object[] args)
        {

            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same unpacking; filter, nullable customer id and paging values go to the server
                // method of the same name.
                return ServerProxyCommon.Instance.GetDogovorsWPF(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetOrderDocumentsAdditionalData()
        {
            // Returns the server set unchanged; the agency id is null when no authorized agency is
            // selected.
            return ServerProxyCommon.Instance.GetOrderDocumentsAdditionalData(
                GlobalOperatorInfo.SelectedAuthorizedAgency?.Id); ;
        }

        public DataSet GetOrderDocuments(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same unpacking; the values go to GetOrderDocuments on the server.
                return ServerProxyCommon.Instance.GetOrderDocuments(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetPublicDiscussionsAdditionalData()
        {
            return ServerProxyCommon.Instance.GetPublicDiscussionsAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetPublicDiscussions(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout as the other paged methods, forwarded to
                // GetPublicDiscussions.
                return ServerProxyCommon.Instance.GetPublicDiscussions(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetCoopCompTemplatesAdditionalData()
        {
            return ServerProxyCommon.Instance.GetCoopCompTemplatesAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetCoopCompTemplates(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetCoopCompTemplates.
                return ServerProxyCommon.Instance.GetCoopCompTemplates(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetStandardTemplatesAdditionalData()
        {
            return ServerProxyCommon.Instance.GetStandardTemplatesAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetStandardTemplates(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetStandardTemplates.
                return ServerProxyCommon.Instance.GetStandardTemplates(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetPurchaseTemplateAdditionalData()
        {
            return ServerProxyCommon.Instance.GetPurchaseTemplateAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetPurchaseTemplates(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetPurchaseTemplates.
                return ServerProxyCommon.Instance.GetPurchaseTemplates(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetPurchasePlanAdditionalData()
        {
            return ServerProxyCommon.Instance.GetPurchasePlanAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetPurchasePlanList(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetPurchasePlanList.
                return ServerProxyCommon.Instance.GetPurchasePlanList(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetAnalyticsReestrAdditionalData()
        {
            return ServerProxyCommon.Instance.GetAnalyticsReestrAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetAnalyticsReestrData(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetAnalyticsReestrData.
                return ServerProxyCommon.Instance.GetAnalyticsReestrData(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetOfferPriceAdditionalData()
        {
            return ServerProxyCommon.Instance.GetOfferPriceAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetOfferPrices(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetOfferPrices.
                return ServerProxyCommon.Instance.GetOfferPrices(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetCustomerNotificationsAdditionalData()
        {
            return ServerProxyCommon.Instance.GetCustomerNotificationsAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetCustomerNotifications(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetCustomerNotifications.
                return ServerProxyCommon.Instance.GetCustomerNotifications(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetRationingAdditionalData()
        {
            return ServerProxyCommon.Instance.GetRationingAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetRationing(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetRationing.
                return ServerProxyCommon.Instance.GetRationing(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetSessionAdditionalData()
        {
            return ServerProxyCommon.Instance.GetSessionAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id); ;
        }

        public DataSet GetCompetitiveComissionSessionList(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetCompetitiveComissionSessionList.
                return ServerProxyCommon.Instance.GetCompetitiveComissionSessionList(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetPreliminaryOrderAdditionalData()
        {
            // The server set gets one local table, HasNumericAmountTab, before it is returned.
            var additionalData = ServerProxyCommon.Instance.GetPreliminaryOrderAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
            addHasNumericAmountTable(additionalData);
            return additionalData;
        }

        private void addHasNumericAmountTable(DataSet additionalDataSet)
        {
            // Value 0 shows Нет and Value 1 shows Да, numbered by position in AddCheckBoxData;
            // Tables.Add throws if the name already exists in the set.
            List<string> texts = new List<string>() { "Нет", "Да" };
            AddCheckBoxData(additionalDataSet, "HasNumericAmountTab", texts);
        }

        public DataSet GetPreliminaryOrders(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetPreliminaryOrders.
                return ServerProxyCommon.Instance.GetPreliminaryOrders(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetPurchasePlan223AdditionalData()
        {
            return ServerProxyCommon.Instance.GetPurchasePlan223AdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetPurchasePlan223Data(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // The data method's name and the server method's name differ here: the call goes
                // to GetPurchasePlan223ReestrData.
                return ServerProxyCommon.Instance.GetPurchasePlan223ReestrData(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetCustomerAgreement223AdditionalData()
        {
            // Takes no agency id, unlike most additional data loaders in this class.
            return ServerProxyCommon.Instance.GetCustomerAgreement223AdditionalData();
        }

        public DataSet GetCustomerAgreement223ReestrData(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                // Only the filter and paging are read; args[1] is skipped because this server call
                // has no customer parameter.
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                return ServerProxyCommon.Instance.GetCustomerAgreement223ReestrData(filter, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetOrderClauses(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetOrderClauses.
                return ServerProxyCommon.Instance.GetOrderClauses(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetOrderClausesAdditionalData()
        {            
            return ServerProxyCommon.Instance.GetOrderClausesAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetDogovorReportsAdditionalData()
        {
            return null;
        }

        public DataSet GetDogovorReports(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetDogovorReports.
                return ServerProxyCommon.Instance.GetDogovorReports(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        /// <summary>
        /// Calls GetLimitsDataWPF like GetLimitsInfo, and likewise returns an empty set when the
        /// filter is missing.
        /// </summary>
        public DataSet GetLimitsInfo223(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                return ServerProxyCommon.Instance.GetLimitsDataWPF(filter, pageNumber, pageSize);
            }
            return new DataSet();
        }

        public DataSet GetLimitsAdditionalData223()
        {
            var additionalData = ServerProxyCommon.Instance.GetLimitStartData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);

            // Built the same way as in GetLimitsAdditionalData, from the same GetLimitStartData
            // call, but with a two-entry period list.
            List<string> planningPeriods = new List<string>();
            planningPeriods.Add("2017 - 2019");
            planningPeriods.Add("2018 - 2020");

            DataTable availiblePlanningPeriods = new DataTable("PlanningPeriod");
            availiblePlanningPeriods.Columns.Add("Name");
            // Without a primary key, each LoadDataRow call appends a row in the Unchanged state.
            planningPeriods.ForEach(v => availiblePlanningPeriods.LoadDataRow(new object[] {v}, LoadOption.OverwriteChanges));
            additionalData.Merge(availiblePlanningPeriods);

            return additionalData;
        }

       
        public DataSet GetCheckListAdditionalData()
        {
            return ServerProxyCommon.Instance.GetCheckListAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetCheckLists(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetCheckLists.
                return ServerProxyCommon.Instance.GetCheckLists(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetNomenclatureAdditionalData()
        {
            return ServerProxyCommon.Instance.GetNomenclatureAdditionalData(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
        }

        public DataSet GetNomenclaturePosList(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                int? customerId = null;
                if (args[1] != null)
                {
                    customerId = Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Same argument layout, forwarded to GetNomenclaturePosList.
                return ServerProxyCommon.Instance.GetNomenclaturePosList(filter, customerId, pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetTicketsData(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                if (args[1] != null)
                {
                    Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Only the filter and paging values are sent; GetTicketList takes no customer id.
                return ServerProxyCommon.Instance.GetTicketList(filter,  pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetTicketAdditionalData()
        {
            // Takes no agency id and returns the server set unchanged.
            return ServerProxyCommon.Instance.GetTicketAdditionalData();
        }

        public DataSet GetRegistrationRequests(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                if (args[1] != null)
                {
                    Convert.ToInt32(args[1]);
                }
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);

                // Only the filter and paging values are sent; GetRegistrationRequests takes no
                // customer id.
                return ServerProxyCommon.Instance.GetRegistrationRequests(filter,  pageNumber, pageSize);
            }
            return null;
        }

        public DataSet GetRegistrationRequestAdditionalData()
        {
            return ServerProxyCommon.Instance.GetRegistrationRequestAdditionalData();
        }

        public DataSet GetRegistryNotifications(object[] args)
        {
            var filter = args[0] as FilterDictionary;
            if (filter != null)
            {
                // args[1] is not read here; a missing filter returns null.
                int pageNumber = Convert.ToInt32(args[2]);
                int pageSize = Convert.ToInt32(args[3]);
                
                return ServerProxyCommon.Instance.GetRegistryNotifications(filter, pageNumber, pageSize);
            }

            return null;
        }

        public DataSet GetNotificationsAdditionalData()
        {
            // Takes no agency id and returns the server set unchanged.
            return ServerProxyCommon.Instance.GetNotificationsAdditionalData();
        }

        /// <summary>
        /// Добавить в dataSet данные для combobox'а
        /// </summary>
        /// <param name="additionalDataSet">additionalDataSet</param>        
        /// <param name="texts">тексты для отображения</param> 
        /// <param name="values">значения, которые возвращает combobox</param> 
        private void AddCheckBoxData(DataSet additionalDataSet, string tableName, List<string> texts, List<int> values = null)
        {
            // texts sets the row count; when values is missing it becomes 0 to count-1, so three
            // texts give values 0, 1 and 2.
            int count = texts.Count;
            if (values == null)
            {
                values = new List<int>();
                
                // значениями являются просто порядковые номера элементов
                for (int index = 0; index < count; index++)
                {
                    values.Add(index);
                }
            }

            // Rows are added only when the set is non-null and values has at least as many entries
            // as texts; extra values past texts.Count are ignored, and too few values skip the
            // table without an error.
            if (additionalDataSet != null && values.Count >= texts.Count)
            {
                // Tables.Add creates and attaches the table in one step and throws
                // DuplicateNameException if the set already holds a table named tableName, so each
                // name can be added once per set.
                DataTable table = additionalDataSet.Tables.Add(tableName);
                var valueColumn =  table.Columns.Add("Value", typeof(int));
                var textColumn = table.Columns.Add("Text", typeof(string));
                // The key spans both columns, so two rows may share a Value as long as their Text
                // differs; only an identical pair throws ConstraintException.
                table.PrimaryKey = new[] {valueColumn, textColumn};
                for (int index = 0; index < count; index++)
                {
                    DataRow row = table.NewRow();
                    row["Value"] = values[index];
                    row["Text"] = texts[index];                    
                    table.Rows.Add(row);
                }
            }
        }
    }
}
