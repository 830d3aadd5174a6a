// Written for DirectoryWindow: the rows of a directory as the user changed them,
// told apart by their row states, in the forms the directories' save operations take.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Строки справочника для правки. Строки таблицы (DataTable) хранят свое состояние сами (Added, Modified,
    /// Deleted). В справочнике-списке объектов состояние видно по списку, пришедшему с сервера: объект, которого
    /// в нем не было, - добавленный; объект из него, которого больше нет, - удаленный; объект, у которого
    /// свойства теперь другие, - измененный.
    /// </summary>
    public class DirectoryChanges
    {
        private readonly Dictionary<object, object[]> _originals = new Dictionary<object, object[]>(new SameObject());

        public DirectoryChanges(object rows)
        {
            var set = rows as DataSet;
            if (set != null)
                rows = set.Tables.Count > 0 ? set.Tables[0] : null;
            Table = rows as DataTable;
            if (Table != null)
                return;

            Items = NewList(typeof(ObservableCollection<>), rows);
            foreach (object item in Items)
                _originals[item] = Values(item);
        }

        /// <summary>
        /// Строки справочника-таблицы (null у справочника-списка)
        /// </summary>
        public DataTable Table { get; private set; }

        /// <summary>
        /// Объекты справочника-списка (null у справочника-таблицы)
        /// </summary>
        public IList Items { get; private set; }

        /// <summary>
        /// То, что показывает таблица окна: строки таблицы без удаленных или объекты списка
        /// </summary>
        public IEnumerable Rows
        {
            get { return Table != null ? (IEnumerable)Table.DefaultView : Items; }
        }

        /// <summary>
        /// Добавляет строку: в справочник-таблицу - новую строку таблицы, в справочник-список - объект newItem;
        /// возвращает то, что показывает для нее таблица окна (DataRowView или объект)
        /// </summary>
        public object Add(Func<object> newItem)
        {
            if (Table != null)
            {
                DataRow row = Table.NewRow();
                Table.Rows.Add(row);
                return Table.DefaultView.Cast<DataRowView>().First(view => view.Row == row);
            }
            object item = newItem();
            Items.Add(item);
            return item;
        }

        /// <summary>
        /// Удаляет строку (DataRowView или объект); строка, добавленная после загрузки, просто исчезает
        /// </summary>
        public void Delete(object row)
        {
            var view = row as DataRowView;
            if (view != null)
                view.Row.Delete();
            else
                Items.Remove(row);
        }

        public bool HasChanges
        {
            get { return Table != null ? ChangedRows != null : Added.Any() || Changed.Any() || Deleted.Any(); }
        }

        /// <summary>
        /// Добавленные, измененные и удаленные строки таблицы с их состояниями (null, если изменений нет)
        /// </summary>
        public DataTable ChangedRows
        {
            get { return Table.GetChanges(); }
        }

        public IEnumerable<object> Added
        {
            get { return Items.Cast<object>().Where(item => !_originals.ContainsKey(item)); }
        }

        public IEnumerable<object> Changed
        {
            get { return Items.Cast<object>().Where(item => _originals.ContainsKey(item) && !_originals[item].SequenceEqual(Values(item))); }
        }

        public IEnumerable<object> Deleted
        {
            get
            {
                var current = new HashSet<object>(Items.Cast<object>(), new SameObject());
                return _originals.Keys.Where(item => !current.Contains(item));
            }
        }

        /// <summary>
        /// Добавленные, измененные и удаленные объекты одним массивом для операции, которая узнает, что делать
        /// с объектом, по его состоянию: измененные отмечаются setChanged, удаленные - delete.
        /// </summary>
        public T[] Marked<T>(Action<T> setChanged, Action<T> delete)
        {
            List<T> added = Added.Cast<T>().ToList();
            List<T> changed = Changed.Cast<T>().ToList();
            List<T> deleted = Deleted.Cast<T>().ToList();
            changed.ForEach(setChanged);
            deleted.ForEach(delete);
            return added.Concat(changed).Concat(deleted).ToArray();
        }

        /// <summary>
        /// Все строки справочника, который выбирается по страницам (page получает номер первой строки страницы,
        /// с 1, и число строк): страница за страницей, пока очередная страница не придет неполной.
        /// </summary>
        public static object AllPages(Func<int, int, object> page, int pageRows)
        {
            DataTable table = null;
            IList items = null;
            for (int first = 1; ; first += pageRows)
            {
                object data = page(first, pageRows);
                var set = data as DataSet;
                if (set != null)
                    data = set.Tables.Count > 0 ? set.Tables[0] : null;
                int count;
                if (data is DataTable)
                {
                    var pageTable = (DataTable)data;
                    if (table == null)
                        table = pageTable;
                    else
                        table.Merge(pageTable);
                    count = pageTable.Rows.Count;
                }
                else
                {
                    IList pageItems = NewList(typeof(List<>), data);
                    if (items == null)
                        items = pageItems;
                    else
                        foreach (object item in pageItems)
                            items.Add(item);
                    count = pageItems.Count;
                }
                if (count < pageRows)
                    return (object)table ?? items;
            }
        }

        /// <summary>
        /// Список вида listType (ObservableCollection&lt;&gt;, List&lt;&gt;) с типом элементов rows и их элементами
        /// </summary>
        private static IList NewList(Type listType, object rows)
        {
            Type itemType = typeof(object);
            if (rows != null)
            {
                Type enumerable = rows.GetType().GetInterfaces()
                    .FirstOrDefault(type => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>));
                if (enumerable != null)
                    itemType = enumerable.GetGenericArguments()[0];
            }
            var list = (IList)Activator.CreateInstance(listType.MakeGenericType(itemType));
            if (rows != null)
                foreach (object item in (IEnumerable)rows)
                    list.Add(item);
            return list;
        }

        /// <summary>
        /// Значения свойств объекта, которые можно менять
        /// </summary>
        private static object[] Values(object item)
        {
            return item.GetType().GetProperties()
                .Where(property => property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                .Select(property => property.GetValue(item, null)).ToArray();
        }

        /// <summary>
        /// Объекты справочника различаются как объекты: Equals сущностей сравнивает идентификаторы, а у новых
        /// объектов они одинаковые.
        /// </summary>
        private class SameObject : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
