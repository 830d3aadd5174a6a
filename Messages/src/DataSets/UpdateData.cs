using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Пакет изменений набора данных для сохранения на сервере: Changes — изменённые строки,
    /// Merge — ответ сервера, который заменяет отправленные строки (новые строки получают ключи сервера).
    /// </summary>
    public class UpdateData
    {
        private readonly DataSet _data;

        public DataSet Changes { get; }

        public UpdateData(DataSet data)
        {
            _data = data;
            Changes = data.GetChanges();
        }

        public void Merge(DataSet result)
        {
            // Добавленные строки имеют временные ключи; их место займут строки ответа с ключами сервера.
            foreach (DataTable table in _data.Tables)
                foreach (DataRow row in table.Select(null, null, DataViewRowState.Added))
                    table.Rows.Remove(row);
            _data.AcceptChanges();
            _data.Merge(result);
            _data.AcceptChanges();
        }
    }
}
