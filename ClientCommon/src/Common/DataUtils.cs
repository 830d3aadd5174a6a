// Written from its callers (declared nowhere): the text of a data set's row errors, shown when Merge breaks a constraint.
using System.Data;
using System.Text;

namespace Velvotra.Common
{
    public static class DataUtils
    {
        /// <summary>Ошибки строк всех таблиц набора: "таблица: ошибка строки; столбец - ошибка", по строке на строку данных.</summary>
        public static string GetDataSetErrorsMessage(DataSet data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DataTable table in data.Tables)
            {
                if (!table.HasErrors)
                    continue;
                foreach (DataRow row in table.GetErrors())
                {
                    sb.Append(table.TableName).Append(": ").Append(row.RowError);
                    foreach (DataColumn column in row.GetColumnsInError())
                        sb.Append("; ").Append(column.ColumnName).Append(" - ").Append(row.GetColumnError(column));
                    sb.AppendLine();
                }
            }
            return sb.ToString();
        }
    }
}
