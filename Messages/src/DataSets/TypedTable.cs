/*
 * A DataTable base that builds its columns from alternating name and type arguments, optionally
 * makes the first column the primary key, and creates rows of type R through a supplied factory.
 * DataTable calls NewRowFromBuilder for every row it creates, so the casts to R in the indexer and
 * Find hold.
 */
using System;
using System.Collections;
using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>Основа таблиц типизированных наборов данных: строки типа R; первый столбец — ключ, если keyed.</summary>
    public class TypedTable<R> : DataTable, IEnumerable where R : DataRow
    {
        private readonly Func<DataRowBuilder, R> create;

        protected TypedTable(string name, Func<DataRowBuilder, R> create, bool keyed, params object[] columns)
            : base(name)
        {
            this.create = create;
            // Arguments alternate name then type: ("Id", typeof(int), "Name", typeof(string)) adds
            // Id and Name. An odd count or a wrong argument type throws.
            for (int i = 0; i < columns.Length; i += 2)
                Columns.Add((string)columns[i], (Type)columns[i + 1]);
            if (keyed)
                PrimaryKey = new[] { Columns[0] };
        }

        public R this[int index] => (R)Rows[index];

        /// <summary>Новые строки получают отрицательные ключи (-1, -2, …) до сохранения на сервере.</summary>
        protected static void NegativeKeys(DataColumn column)
        {
            column.AutoIncrement = true;
            column.AutoIncrementSeed = -1;
            column.AutoIncrementStep = -1;
        }

        /// <summary>
        /// Rows.Find needs a primary key and throws MissingPrimaryKeyException on an unkeyed table;
        /// it returns null when no row matches.
        /// </summary>
        protected R Find(object key) => (R)Rows.Find(key);

        public IEnumerator GetEnumerator() => Rows.GetEnumerator();

        protected override Type GetRowType() => typeof(R);

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => create(builder);
    }
}
