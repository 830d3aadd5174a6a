using System.Data;

namespace Velvotra.Common
{
    /// <summary>
    /// Пересчёт вычисляемых столбцов таблицы (как Utils.UpdateExpressions)
    /// </summary>
    public static class DataTableExtensions
    {
        public static void UpdateExpressions(this DataTable table)
        {
            Utils.UpdateExpressions(table);
        }
    }
}
