/*
 * Static helpers for ADO.NET DataSets, string and number parsing, size and date formatting, file
 * writing and splitting a fixed-width classification code. The two regular expressions are
 * compiled once and shared by the parsing methods, and StringIsInt32 is reused by
 * ParseStringOfSize and ParseDateTime. Several members chain to each other: RowDataCopyToRow asks
 * ColumnIsPrimaryKey, the DataSet overload of AddPrimaryKey forwards to the DataTable overload,
 * UpdateDataSet ends with UpdateExpressions, and the year overload of SplitQualifier picks one of
 * the two fixed layouts. All members are static except the private AddRelation, and no other state
 * is kept between calls.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.ServiceModel;

namespace Velvotra.Common
{
    /// <summary>
    /// Обоходимые функции
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Accepts an optional sign, 1 to 16 integer digits and an optional fraction of up to 10
        /// digits after '.' or ','. "5." matches because the fraction may be empty, and "1e5" does
        /// not.
        /// </summary>
        private static Regex _decimalParseRegex = new Regex("^[-+]?[0-9]{1,16}([\\.,][0-9]{0,10})?$", RegexOptions.Compiled | RegexOptions.Singleline);
        /// <summary>
        /// Accepts an optional sign and 1 to 10 digits with nothing else, so "+0400" and "12" match
        /// but "1.0" does not.
        /// </summary>
        private static Regex _int32ParseRegex = new Regex("^[-+]?[0-9]{1,10}$", RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Writes to Trace under the category "[PrintDSErrors]", and writes nothing when the set
        /// has no errors. For each table with errors it logs the total row count, then the state
        /// and RowError of each row returned by GetErrors. A null dataSet throws.
        /// </summary>
        public static void PrintDataSetErrors(DataSet dataSet)
        {
            if (dataSet.HasErrors)
            {
                Trace.WriteLine(
                    string.Format("DataSet {0} has  errors.", dataSet.DataSetName), "[PrintDSErrors]");

                foreach (DataTable table in dataSet.Tables)
                {
                    if (table.HasErrors)
                    {
                        Trace.WriteLine(
                            string.Format(
                                "Table {0} with {1} rows.",
                                table.TableName,
                                table.Rows.Count), "[PrintDSErrors]");

                        foreach (DataRow row in table.GetErrors())
                        {
                            Trace.WriteLine(
                                string.Format(
                                "Row state: {0} Error: {1}",
                                row.RowState,
                                row.RowError), "[PrintDSErrors]");
                        }
                    }
                }

                Trace.WriteLine("DataSet errors end.", "[PrintDSErrors]");
            }
        }

        #region String Parse

        /// <summary>
        /// The form is chosen only from the whole value: 1 gives "минута" with pad 0 or "минуту"
        /// with pad 1, 2 to 4 give "минуты", and everything else, including 0, negatives and 1 with
        /// any other pad, gives "минут".
        /// </summary>
        public static string MinuteToString(int minute, int pad)
        {
            if (minute == 1 && pad == 0) return "1 минута";
            if (minute == 1 && pad == 1) return "1 минуту";
            if (minute > 1 && minute < 5) return minute.ToString() + " минуты";
            if (minute >= 5) return minute.ToString() + " минут";
            return minute.ToString() + " минут";
        }

        /// <summary>
        /// str must not be null. Padding stops once the length reaches len, and a string already
        /// that long is returned unchanged. Side 0 appends and any other value prepends, so ("7",
        /// '0', 3, 1) gives "007".
        /// </summary>
        public static string AddSymbolToString(string str, char symbol, int len, int side)
        {
            // side - Сторона добавляемого сивола:
            //         0 - с права
            //         1 - слева
            string result = str;
            while (result.Length < len)
            {
                if (side == 0)
                {
                    result = result + symbol.ToString();
                }
                else
                {
                    result = symbol.ToString() + result;
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps only characters whose codes fall in 31 to 126, 1040 to 1103, or equal 8470, and
        /// drops all others. Null returns null, and a string with no allowed characters returns an
        /// empty string.
        /// </summary>
        public static string ConversionStringToVarChar(string str)
        {
            string ret = string.Empty;
            if (str != null)
            {
                foreach (char chr in str)
                {
                    int c = System.Convert.ToInt32(chr);
                    if ((c >= 31 && c <= 126) || (c >= 1040 && c <= 1103) || c == 8470) ret += chr.ToString();
                }
            }
            else
            {
                return null;
            }
            return ret;
        }

        /// <summary>
        /// Uses the same three code ranges as ConversionStringToVarChar and returns true at the
        /// first character outside them. For any non-null string the result is true exactly when
        /// that method would drop something. Null counts as unreadable and returns true.
        /// </summary>
        public static bool HaveUnReadSymbols(string str)
        {
            if (str != null)
            {
                foreach (char chr in str)
                {
                    int c = System.Convert.ToInt32(chr);
                    if ((c < 31 || c > 126) && (c < 1040 || c > 1103) && c != 8470) return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Multiplies by 100, rounds through MathUtils.Round, formats with that many decimals, then
        /// strips trailing zeros and a trailing separator. For example, 0.125 with 2 gives "12.50",
        /// which is trimmed to "12.5%".
        /// </summary>
        public static string DecimalToProcentString(decimal value, int decimals)
        {
            decimal proc = MathUtils.Round(value * 100, decimals);
            string format;
            // Zero decimals use "F" rather than "F0". "F0" would give "100" for 1, and trimming
            // zeros would then leave "1". "F" gives "100.00", which trims back to "100".
            if (decimals > 0)
            {
                format = string.Format("F{0}", decimals);
            }
            else
            {
                format = "F";
            }
            return string.Format("{0}%", proc.ToString(format).TrimEnd(new char[] { '0' }).TrimEnd(new char[] { '.', ',' }));
        }

        /// <summary>
        /// Formatting with "F" rounds to two decimals before trimming, so 0.5 gives "50.00", then
        /// "50.", then "50%", and 0.12345 gives "12.35%".
        /// </summary>
        public static string DecimalToProcentString(decimal value)
        {
            decimal proc = value * 100;
            return string.Format("{0}%", proc.ToString("F").TrimEnd(new char[] { '0' }).TrimEnd(new char[] { '.', ',' }));
        }

        /// <summary>
        /// Group separators and spaces are removed, and both '.' and ',' are turned into the
        /// current decimal separator before the regex runs. The regex accepts either separator, so
        /// "1 234,5" passes. A null value throws.
        /// </summary>
        public static bool StringIsDecimal(string value)
        {
            value = value.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, "");
            value = value.Replace(" ", "");
            value = value.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            value = value.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            return _decimalParseRegex.Match(value.Replace(" ", "")).Success;
        }
        /// <summary>
        /// Only group separators and spaces are removed, so a value with a decimal point fails. The
        /// regex only limits the digit count, so a 10-digit value above Int32 range still returns
        /// true.
        /// </summary>
        public static bool StringIsInt32(string value)
        {
            value = value.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, "");
            return _int32ParseRegex.Match(value.Replace(" ", "")).Success;
        }
        /// <summary>
        /// Applies the same normalization as StringIsDecimal, then parses with the current culture,
        /// so "12.5" and "12,5" both give 12.5. Input that does not parse throws FormatException.
        /// </summary>
        public static decimal StringToDecimal(string value)
        {
            value = value.Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, "");
            value = value.Replace(" ", "");
            value = value.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            value = value.Replace(",", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            return decimal.Parse(value);
        }

        /// <summary>
        /// Removes every character the platform reports as invalid in a file name, for example
        /// "a:b?.txt" becomes "ab.txt" where those characters are invalid. Nothing is substituted,
        /// so the result can be empty.
        /// </summary>
        public static string NormalizeFileName(string fileName)
        {
            var sb = new StringBuilder(fileName);
            char[] invalid = Path.GetInvalidFileNameChars();
            foreach (char c in invalid)
            {
                sb.Replace(c.ToString(), string.Empty);
            }

            return sb.ToString();
        }
        #endregion String Parse

        #region таблицы
        ///<summary>
        /// копирует в 2х-строке источника источник данных из апдейта
        /// если строки разные     
        /// </summary>
        /// <param name="update">Это строка обновления</param>
        /// <param name="source">Это источник</param>
        /// <param name="acceptChanges"></param>
        public static void RowDataCopyToRow(DataRow source, DataRow update, bool acceptChanges)
        {
            // A null row on either side makes the call do nothing. Columns are matched by name,
            // and a column that is read-only or part of the primary key in update's table is
            // skipped, so keys and computed values in source stay as they are.
            if (source != null && update != null)
            {
                foreach (DataColumn dc in update.Table.Columns)
                {
                    if (source.Table.Columns.Contains(dc.ColumnName) &&
                        !update.Table.Columns[dc.ColumnName].ReadOnly && !ColumnIsPrimaryKey(update.Table.Columns[dc.ColumnName]))
                        source[dc.ColumnName] = update[dc.ColumnName];
                }
                // Accepting makes the copied values the row's original values, so a later
                // GetChanges will not report this row as modified.
                if (acceptChanges) source.AcceptChanges();
            }
        }

        /// <summary>
        /// A null column or a column not attached to a table returns false. Otherwise it scans the
        /// table's PrimaryKey array for this exact column object.
        /// </summary>
        public static bool ColumnIsPrimaryKey(DataColumn dc)
        {
            if (dc?.Table != null)
            {
                for (int i = 0; i < dc.Table.PrimaryKey.Length; i++)
                {
                    if (dc == dc.Table.PrimaryKey[i]) return true;
                }
                return false;
            }
            else return false;
        }
        public static void AddPrimaryKey(DataSet ds, string tableName, string[] columns)
        {
            if (ds != null && ds.Tables.Contains(tableName)) AddPrimaryKey(ds.Tables[tableName], columns);
        }
        /// <summary>
        /// Names not present in the table are skipped silently, and the key keeps the order given
        /// in columns. The first loop counts the matches so the array can be sized exactly, and the
        /// second loop fills it. If no name matches, an empty array is assigned. columns must not
        /// be null.
        /// </summary>
        public static void AddPrimaryKey(DataTable dt, string[] columns)
        {
            if (dt != null)
            {
                int nPK = 0; for (int i = 0; i < columns.Length; i++) if (dt.Columns.Contains(columns[i])) nPK++;
                DataColumn[] pk = new DataColumn[nPK];
                int k = 0; for (int i = 0; i < columns.Length; i++) if (dt.Columns.Contains(columns[i])) pk[k++] = dt.Columns[columns[i]];
                dt.PrimaryKey = pk;
            }
        }

        /// <summary>
        /// Clears ReadOnly on every column in every table. A column whose setter throws is removed
        /// instead, and j is not advanced because the next column shifts into index j. When the
        /// method returns, every column left in the set is writable.
        /// </summary>
        public static void ColumnsReadOnlyToFalse(DataSet ds)
        {
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                int j = 0;
                while (j < ds.Tables[i].Columns.Count)
                {
                    try
                    {
                        ds.Tables[i].Columns[j].ReadOnly = false;
                        j++;
                    }
                    catch { ds.Tables[i].Columns.RemoveAt(j); }
                }
            }
        }
        /// <summary>
        /// Copies values by matching column names, and target columns missing from source keep
        /// their defaults. The new row is added to target before it is returned, so target's
        /// constraints apply at that point and a violation throws from Rows.Add.
        /// </summary>
        public static DataRow CopyRowFromTableToTable(DataRow source, DataTable target)
        {
            DataRow newRow = target.NewRow();
            foreach (DataColumn dc in source.Table.Columns)
            {
                if (target.Columns.Contains(dc.ColumnName)) newRow[dc.ColumnName] = source[dc];
            }
            target.Rows.Add(newRow);
            return newRow;
        }
        /// <summary>
        /// Recurses depth first through every child relation of the row's table, so grandchildren
        /// are deleted before children and children before the parent.
        /// </summary>
        public static void DeleteChild(DataRow r)
        {
            foreach (DataRelation rel in r.Table.ChildRelations)
            {
                foreach (DataRow childRow in r.GetChildRows(rel))
                    DeleteChild(childRow);
            }
            r.Delete();
        }
        /// <summary>
        /// Assigns each non-empty expression back to the column, which makes the column take the
        /// expression again and recompute it. UpdateDataSet calls this after a merge.
        /// </summary>
        public static void UpdateExpressions(DataSet ds)
        {
            foreach (DataTable dt in ds.Tables)
            {
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.Expression != null && dc.Expression.Length > 0) dc.Expression = dc.Expression;
                }
            }
        }
        public static void UpdateExpressions(DataTable dt)
        {
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.Expression != null && dc.Expression.Length > 0) dc.Expression = dc.Expression;
            }
        }
        /// <summary>
        /// Setting the expression to "" stops the column from being computed. Columns without an
        /// expression are not touched.
        /// </summary>
        public static void ClearExpressions(DataSet ds)
        {
            foreach (DataTable dt in ds.Tables)
            {
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.Expression != null && dc.Expression.Length > 0) dc.Expression = "";
                }
            }
        }
        public static void ClearExpressions(DataTable dt)
        {
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.Expression != null && dc.Expression.Length > 0) dc.Expression = "";
            }
        }
        /// <summary>
        /// A null on either side, or no pending client changes, returns without doing anything.
        /// </summary>
        public static void UpdateDataSet(DataSet ClientDS, DataSet ServerDS)
        {
            if (ClientDS == null || ServerDS == null) return;
            // The changes are taken before anything is undone, and their only use here is to
            // decide whether the rest runs.
            DataSet ParameterUpdatebleRows = ClientDS.GetChanges();
            if (ParameterUpdatebleRows != null)
            {
                foreach (DataTable dt in ClientDS.Tables)
                {
                    // Accepting a deleted row removes it from the table, so the loop runs
                    // backwards to keep the remaining indexes valid. This has to happen before
                    // RejectChanges, which would otherwise bring the deleted rows back.
                    for (int i = dt.Rows.Count - 1; i >= 0; i--) if (dt.Rows[i].RowState == DataRowState.Deleted) dt.Rows[i].AcceptChanges();
                }
                // Reverts the remaining edits, which removes added rows and restores modified
                // rows, so the merge lays server data over the last accepted state.
                ClientDS.RejectChanges();
                if (ParameterUpdatebleRows != null)
                {
                    ClientDS.Merge(ServerDS);
                }
                // Accepting after the merge leaves the client set unchanged from the point of view
                // of GetChanges. UpdateExpressions then recomputes the computed columns over the
                // merged rows.
                ClientDS.AcceptChanges();
                UpdateExpressions(ClientDS);
            }
        }
        #endregion Работа с таблицами

        #region условные функции
        /// <summary>
        /// Removes '.', spaces and 'р', then parses the rest with the current culture. For example,
        /// "1 234,50р." becomes "1234,50". Because '.' is removed, only a culture separator other
        /// than '.' can mark the decimal part. An empty string returns 0.
        /// </summary>
        public static decimal DecodeMoneyString(string str)
        {
            string tmp_str = "";
            if (str.Length != 0)
            {
                for (int i = 0; i < str.Length; i++)
                {
                    if ((str[i] != '.') && (str[i] != ' ') && (str[i] != 'р')) tmp_str += str[i].ToString();
                }
                return decimal.Parse(tmp_str);
            }
            else return 0;


        }
        public static string AddFilter(string filter, string template, string column, Type type, int mode)
        {
            //mode
            //0 в точности совпадающий шаблон
            //1 шаблон входит в конец выражения
            //2 шаблон входит в начало выражения
            //3 шаблон в середине 
            string tmp = "";
            // filter must not be null. A blank filter starts a new expression, and a non-blank one
            // gets the new condition joined by AND, so "(A = 1)" grows to "(A = 1) AND (Name
            // ...)".
            if (filter.Trim() != "") tmp = filter + " AND ";
            tmp = tmp + "(" + column + " ";
            // Numbers are compared without quotes and dates with quotes; quotes in a text template
            // are doubled, and the column is inserted as given.
            if ((type == System.Type.GetType("System.Int32")) || (type == System.Type.GetType("System.Decimal")))
            {
                tmp = tmp + "= " + template + ")";

            }
            else
                if (type == System.Type.GetType("System.DateTime"))
            {
                tmp = tmp + "= '" + template + "')";
            }
            else
            {
                tmp = tmp + "LIKE '";
                template = template?.Replace("'", "''");
                // For example, template "Ив" with mode 2 gives "(Name LIKE 'Ив%')". Any mode other
                // than 0, 1 and 2 falls to the default and matches the template anywhere.
                switch (mode)
                {
                    case 0:
                        tmp = tmp + template; break;
                    case 1:
                        tmp = tmp + "%" + template; break;
                    case 2:
                        tmp = tmp + template + "%"; break;
                    default:
                        tmp = tmp + "%" + template + "%"; break;
                }
                tmp = tmp + "')";
            }
            return tmp;
        }
        ///<summary>
        ///Добавляет в схему столбец с названием TargetCN и если нужно, то и отношение с именем ChildTN+ParentTN
        ///в это отношение будут участвовать колонки ChildCN и ParentCN
        ///Значение для столбца будет определяться по сроке из родительнской таблицы по имени родительской колонки
        ///ColumnType тип значения новой колонки
        ///</summary>

        public static void AddParentRelation(DataSet ds, string ChildTN, string ParentTN, string ChildCN, string ParentCN, string TargetCN, Type ColumnType, string SourceColumn)
        {
            // The relation name is the child table name followed by the parent table name; when a
            // relation with that name already exists it is reused and its key columns are not
            // checked again.
            string tmp_rel_name = ChildTN + ParentTN;
            // An existing column with this name is reused with its own type, and ColumnType only
            // applies when the column is created.
            if (!ds.Tables[ChildTN].Columns.Contains(TargetCN))
                ds.Tables[ChildTN].Columns.Add(TargetCN, ColumnType);
            if (!ds.Relations.Contains(tmp_rel_name))
            {

                // The relation is created without constraints, so child rows with no parent are
                // allowed and their computed value stays empty.
                DataRelation tmp_rel = new DataRelation(tmp_rel_name, ds.Tables[ParentTN].Columns[ParentCN], ds.Tables[ChildTN].Columns[ChildCN], false);
                ds.Relations.Add(tmp_rel);
            }
            // For example, ChildTN "Orders", ParentTN "Clients" and SourceColumn "Name" give the
            // expression "Parent(OrdersClients).Name", which makes the column read its value from
            // the parent row.
            ds.Tables[ChildTN].Columns[TargetCN].Expression = "Parent(" + tmp_rel_name + ")." + SourceColumn;
        }

        /// <summary>
        /// Same steps as the name-based overload, but the tables come from the columns and the new
        /// column takes SourceColumn's type. The child table must belong to a DataSet, because the
        /// relation is added to ChildCN.Table.DataSet.
        /// </summary>
        public static void AddParentRelation(DataColumn ChildCN, DataColumn ParentCN, string TargetCN, DataColumn SourceColumn)
        {
            string tmp_rel_name = ChildCN.Table.TableName + ParentCN.Table.TableName;
            if (!ChildCN.Table.Columns.Contains(TargetCN))
                ChildCN.Table.Columns.Add(TargetCN, SourceColumn.DataType);
            if (!ChildCN.Table.DataSet.Relations.Contains(tmp_rel_name))
            {
                DataRelation tmp_rel = new DataRelation(tmp_rel_name, ParentCN, ChildCN, false);
                ChildCN.Table.DataSet.Relations.Add(tmp_rel);
            }
            ChildCN.Table.Columns[TargetCN].Expression = "Parent(" + tmp_rel_name + ")." + SourceColumn.ColumnName;
        }

        /// <summary>
        /// Uses the relation as given and creates none, so only the target column and its
        /// expression are added. SourceColumn must belong to the relation's parent table for the
        /// expression to resolve.
        /// </summary>
        public static void AddParentRelation(DataRelation Relation, string TargetCN, DataColumn SourceColumn)
        {
            if (!Relation.ChildTable.Columns.Contains(TargetCN))
                Relation.ChildTable.Columns.Add(TargetCN, SourceColumn.DataType);
            Relation.ChildTable.Columns[TargetCN].Expression = "Parent(" + Relation.RelationName + ")." + SourceColumn.ColumnName;
        }

        /// <summary>
        /// создает отношение с подчиненным столбцом
        /// </summary>
        /// <param name="dcP">Column родителя</param>
        /// <param name="dcCh">Column потомка</param>
        /// <param name="error">Exception если нет null - выполнение закончилось неудачно</param>
        /// <returns>DataRelation созданное</returns>
        private DataRelation AddRelation(DataColumn dcP, DataColumn dcCh, bool create_constrain, object error)
        {
            // Names the relation parent table then child table, which is the reverse of the
            // AddParentRelation overloads. For the same pair of tables the two produce different
            // names. An existing relation with this name is returned without checking its columns.
            // The result is null when a column, table or DataSet is missing, or when creating or
            // adding the relation throws.
            DataRelation relation = null;
            if (dcP == null || dcCh == null || dcP.Table == null || dcCh.Table == null || dcP.Table.DataSet == null || dcCh.Table.DataSet == null)
            {
                error = new Exception("One or more components violating NULL!");
                return null;
            }
            if (dcP.Table.DataSet.Relations.Contains(dcP.Table.TableName + dcCh.Table.TableName))
                return dcP.Table.DataSet.Relations[dcP.Table.TableName + dcCh.Table.TableName];
            try
            {
                relation = new DataRelation(dcP.Table.TableName + dcCh.Table.TableName, dcP, dcCh, create_constrain);
                dcP.Table.DataSet.Relations.Add(relation);
                return relation;
            }
            catch (Exception e) { error = e; return null; }
        }

        #endregion

        #region Методы классов
        /// <summary>
        /// <para/> -- Данный Метод проверят существование таблиц указанных в массиве в указаном DataSet'е <see cref="DataSet"/>.
        /// <para/> -- Если в праметре create указано значение True таблицы которые будут не найдены будут созданы.
        /// <para/> -- Если таблица не будет найдена и в праметре create указанно занчение False, генерируется исключение.
        /// </summary>
        /// <param name="ds"><para/> -- Указаный Dataset. ( где <see cref="DataSet"/> - класс реализующий DataSet в ADO.NET )</param>
        /// <param name="tableNames"><para/> -- Массив содержащий в себе теоретически существующие таблицы.</param>
        /// <param name="create"><para/> -- Указывает наход таблицу в случае если она не будет найдена в праметрах.</param>
        /// <remarks>
        /// <para/> -- В случае возникновения ошибки метод вызывает исключение типа <see cref="Exception"/>.
        /// <para/> -- В случае успешного использования метода не будет возвращено никакого значения.
        /// </remarks>
        public static void DataTable_CheckExist(DataSet ds, string[] tableNames, bool create)
        {
            // With create set, each missing table is added empty and nothing is thrown. Without
            // it, the first missing name throws and the following names are not checked.
            foreach (string tName in tableNames)
            {
                if (!ds.Tables.Contains(tName))
                {
                    if (create) ds.Tables.Add(tName);
                    else throw new Exception("Таблица \"" + tName + "\" не существует!");
                }
            }
        }
        /// <summary>
        /// Данный метод проверяет существование столбцов с указанными именами в указанной Dt'шке.
        /// </summary>
        /// <param name="dt">Указанная Dt.</param>
        /// <param name="clmnsName">Массив с указанными именами.</param>
        /// <param name="clmnsType">Массиав с указанными типами данных ссответствеными порядку первых.</param>
        /// <param name="create">Если существует - создать на найдено таблицу.</param>
        /// <remarks>
        /// <para/> -- В случае возникновения ошибки метод вызывает исключение типа <see cref="Exception"/>.
        /// <para/> -- В случае успешного использования метода не будет возвращено никакого значения.
        /// </remarks>
        public static void DataColumn_CheckExist(DataTable dt, string[] clmnsName, Type[] clmnsType, bool create)
        {
            // The two arrays are read as pairs by index, so a length mismatch is rejected before
            // anything is added.
            if (clmnsName.Length != clmnsType.Length) throw new Exception("Ошибка вызова функции! Код ошибки: utils:0x000001\n\nОбратитесь пожалуйста к разработчику.");
            for (int i = 0; i < clmnsName.Length; i++)
            {
                if (!dt.Columns.Contains(clmnsName[i]))
                {
                    if (create) dt.Columns.Add(clmnsName[i], clmnsType[i]);
                    else throw new Exception("Столбец \"" + clmnsName[i] + "\" в  таблице \"" + clmnsType[i] + "\" не существует!");
                }
                else
                {
                    // A null type skips the type check for an existing column. Otherwise the type
                    // must match exactly, so Int32 against Int64 throws.
                    if (clmnsType[i] != null)
                        if (dt.Columns[clmnsName[i]].DataType != clmnsType[i])
                            throw new Exception("Столбец \"" + clmnsName[i] + "\" в  таблице \"" + clmnsType[i] + "\" - ошибка проверки типа!" +
                            "\n\nOriginal column is " + dt.Columns[clmnsName[i]].DataType.ToString() +
                            ", current type is " + clmnsType[i].ToString() + ".");
                }
            }
        }

        /// <summary>
        /// Очищает переданные таблицы, если не находи таблицу, создает новую.
        /// </summary>
        /// <param name="ds">Dataset, с которым работаем.</param>
        /// <param name="tblNames">Названия таблиц, которые нужно обработать.</param>
        public static void ClearOrCreateTables(DataSet ds, params string[] tblNames)
        {
            // Clear removes the rows but keeps the columns, relations and constraints of an
            // existing table. A missing table is added with no columns.
            foreach (string tblName in tblNames)
            {
                if (ds.Tables.Contains(tblName)) ds.Tables[tblName].Clear();
                else ds.Tables.Add(tblName);
            }
        }
        /// <summary>
        /// Очищает найденные таблицы. Не создает никакие не найденные таблицы.
        /// </summary>
        /// <param name="ds">Dataset, с которым работаем.</param>
        /// <param name="tblNames">Названия таблиц, которые нужно обработать.</param>
        public static void ClearTables(DataSet ds, params string[] tblNames)
        {
            // Names not present in the set are ignored, and calling with no names does nothing.
            foreach (string tblName in tblNames) if (ds.Tables.Contains(tblName)) ds.Tables[tblName].Clear();
        }
        #endregion

        /// <summary>Returns new DateTime where seconds and milliseconds equal zero.</summary>
        /// <param name="source">Source DateTime instance to truncate.</param>
        /// <returns>New DateTime instance, truncated to minutes.</returns>
        public static DateTime TruncToMinute(DateTime source)
        {
            // The new value is built from its parts without a Kind, so the result has
            // DateTimeKind.Unspecified whatever the source had. For example, 15:30:45.123 becomes
            // 15:30:00.000.
            return new DateTime(source.Year, source.Month, source.Day, source.Hour, source.Minute, 0, 0);
        }

        /// <summary>
        /// метод использует формат SS{K|M}, например:
        /// 10K - 10 килобайт
        /// 5M - 5 мегабайт
        /// первый символ число, второй 'K' или 'M'
        /// </summary>
        /// <param name="str">формат 10K</param>
        /// <returns>-1 в случае неудачи</returns>
        public static int ParseStringOfSize(string str)
        {
            // A suffix K multiplies by 1024 and M by 1048576, and the suffix is case-sensitive.
            // For example, "10K" gives 10240, "5M" gives 5242880, "7" gives 7, and "abc" or an
            // empty string gives -1.
            if (str == null) throw new ArgumentNullException("str");
            str = str.Trim();
            int maxSize = 1;
            if (str.EndsWith("K")) { maxSize = 1024; str = str.Substring(0, str.Length - 1); }
            else if (str.EndsWith("M")) { maxSize = 1024 * 1024; str = str.Substring(0, str.Length - 1); }

            if (StringIsInt32(str))
                return int.Parse(str) * maxSize;
            else
                return -1;
        }

        /// <summary>
        /// Uses integer division with a strict "greater than 1024", so 1024 stays "1024 B" and 1536
        /// gives "1 Kb". Values stop at Tb. A negative size is returned in bytes.
        /// </summary>
        public static string ToHumanReadableSize(long size)
        {
            int order = 0;
            long result = size;
            string[] suffix = { "B", "Kb", "Mb", "Gb", "Tb" };
            while (result > 1024 && order < suffix.Length - 1)
            {
                order++;
                result /= 1024;
            }
            return string.Format("{0} {1}", result, suffix[order]);
        }

        /// <summary>
        /// парсит дату из поля заголовка
        /// пример: "Wed, 8 Feb 2012 15:30:00 +0400"
        /// </summary>
        static public DateTime ParseDateTime(string value)
        {
            // A value ending in "GMT" is parsed as it is. Any other value must end in a
            // five-character offset such as "+0400".
            if (value.EndsWith("GMT")) return DateTime.Parse(value);
            string strShift = value.Substring(value.Length - 5, 5);
            if (!Velvotra.Common.Utils.StringIsInt32(strShift))
                throw new FormatException(string.Format("incorrect datetime format: '{0}'", value));

            // The offset is cut off and "GMT" put in its place, so the text is parsed as GMT and
            // the offset is then applied by hand.
            DateTime dt = DateTime.Parse(string.Format("{0}{1}", value.Substring(0, value.Length - 5), "GMT"));
            // A plus offset is subtracted and a minus offset added. For example, "+0400" moves the
            // time back 4 hours, and "-0130" moves it forward 1 hour 30 minutes.
            bool neg = strShift.StartsWith("+"); //если +, то смещение отрицательное
            string strHour = strShift.Substring(1, 2);
            string strMinute = strShift.Substring(3, 2);
            int shiftHour = int.Parse(strHour) * (neg ? -1 : 1);
            int shiftMinute = int.Parse(strMinute) * (neg ? -1 : 1);
            dt = dt.AddHours(shiftHour);
            dt = dt.AddMinutes(shiftMinute);
            return dt;
        }

        /// <summary>
        /// сохраняет файл, распознает путь и создает его если нужно
        /// </summary>
        static public void WriteFile(string filePath, byte[] fileBody)
        {
            // A bare file name has no directory part and is written relative to the current
            // directory. Any missing folders in the path are created first, and an existing file
            // is overwritten.
            string folderName = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(folderName) && !Directory.Exists(folderName)) {
                Directory.CreateDirectory(folderName);
            }
            File.WriteAllBytes(filePath, fileBody);
        }

        /// <summary>
        /// строка размера 128 Bytes или 1.5 KB или 5.44 MB
        /// </summary>
        static public string FileSize(double length)
        {
            // Divides while the value is at least 1024, stopping at GB, and prints at most two
            // decimals with the current culture. For example, 128 gives "128 B", 1536 gives "1.5
            // KB", and 5704253 gives "5.44 MB".
            string[] dimensions = new string[] { "B", "KB", "MB", "GB" };
            int order = 0;
            while (length >= 1024 && order + 1 < dimensions.Length)
            {
                order++;
                length = length / 1024;
            }
            return String.Format("{0:0.##} {1}", length, dimensions[order]);
        }
        static public bool IsEmptyCode(string code, int type)
        {
            // Type 4 compares with four zeros, type 1 with ten zeros, and types 0, 3 and any other
            // value with three zeros.
            switch (type)
            {
                case 0:
                    return code == "000";
                case 4:
                    return code == "0000";
                case 1:
                    return code == "0000000000";
                case 3:
                    return code == "000";
                default:
                    return code == "000";
            }
        }

        public static void SplitQualifier(string code, int? year, IQualifier qualifier)
        {
            // c 2013 года изменились КОСГУ. КВР остался старый, но другой длины
            if (year == null || year >= 2016 || year <= 2012)
            {
                SplitQualifier(code, qualifier);
            }
            else
            {
                SplitQualifierOld(code, qualifier);
            }
        }

        /// <summary>
        /// разделяет код по составляющим <br/>
        /// 531 0412 0020400 240 226 000 - 2014 <br/>
        /// 531 0412 00204   240 226 000 - 2013 <br/>
        /// </summary>
        public static void SplitQualifier(string code, IQualifier qualifier)
        {
            // A null or empty code sets all six fields to empty strings. qualifier must not be
            // null.
            if (string.IsNullOrEmpty(code))
            {
                qualifier.CustomerCode = qualifier.FunctionalClassification = qualifier.TargetArticle = qualifier.CostsType = qualifier.Kosgu = qualifier.AdditionalClassification = string.Empty;
                return;
            }

            // Fields are cut at fixed offsets: 0–3, 3–7, 7–17, 17–20, 20–23, and the rest. A short
            // code fills the field it ends in with what is left and leaves the later fields empty.
            // For example, a 10-character code gives CustomerCode of 3 characters,
            // FunctionalClassification of 4, TargetArticle of 3, and the rest empty.
            qualifier.CustomerCode =
                code.Length >= 3 ? code.Substring(0, 3) : code.Substring(0, code.Length);
            qualifier.FunctionalClassification =
                code.Length <= 3 ? string.Empty : (code.Length >= 7 ? code.Substring(3, 4)
                                                     : code.Substring(3, code.Length - 3));
            qualifier.TargetArticle =
                code.Length <= 7 ? string.Empty : (code.Length >= 17 ? code.Substring(7, 10)
                                                     : code.Substring(7, code.Length - 7));
            qualifier.CostsType =
                code.Length <= 17 ? string.Empty : (code.Length >= 20 ? code.Substring(17, 3)
                                                     : code.Substring(17, code.Length - 17));
            qualifier.Kosgu =
                code.Length <= 20 ? string.Empty : (code.Length >= 23 ? code.Substring(20, 3)
                                                     : code.Substring(20, code.Length - 20));
            qualifier.AdditionalClassification =
                code.Length <= 23 ? string.Empty : code.Substring(23, code.Length - 23);
        }

        /// <summary>
        /// разделяет код по составляющим <br/>
        /// 531 0412 0020400 240 226 000 - 2014 <br/>
        /// 531 0412 00204   240 226 000 - 2013 <br/>
        /// </summary>
        public static void SplitQualifierOld(string code, IQualifier qualifier)
        {
            // A null or empty code sets all six fields to empty strings, as in the newer layout.
            if (string.IsNullOrEmpty(code))
            {
                qualifier.CustomerCode = qualifier.FunctionalClassification = qualifier.TargetArticle = qualifier.CostsType = qualifier.Kosgu = qualifier.AdditionalClassification = string.Empty;
                return;
            }

            // Offsets are 0–3, 3–7, 7–14, 14–17, 17–20 and from 20 on, so a 23-character code
            // fills every field and leaves 3 characters for AdditionalClassification. Shorter
            // codes are cut the same way as in the newer layout.
            qualifier.CustomerCode =
                code.Length >= 3 ? code.Substring(0, 3) : code.Substring(0, code.Length);
            qualifier.FunctionalClassification =
                code.Length <= 3 ? string.Empty : (code.Length >= 7 ? code.Substring(3, 4)
                                                     : code.Substring(3, code.Length - 3));
            qualifier.TargetArticle =
                code.Length <= 7 ? string.Empty : (code.Length >= 14 ? code.Substring(7, 7)
                                                     : code.Substring(7, code.Length - 7));
            qualifier.CostsType =
                code.Length <= 14 ? string.Empty : (code.Length >= 17 ? code.Substring(14, 3)
                                                     : code.Substring(14, code.Length - 14));
            qualifier.Kosgu =
                code.Length <= 17 ? string.Empty : (code.Length >= 20 ? code.Substring(17, 3)
                                                     : code.Substring(17, code.Length - 17));
            qualifier.AdditionalClassification =
                code.Length <= 20 ? string.Empty : (code.Length <= 23 ? code.Substring(20, code.Length - 20)
                                                      : code.Substring(20));
        }
    }
}
