using System.Windows.Forms;
using System;
using System.Collections;

namespace Velvotra.Common.OrderDoc {
    // ListViewItem.ListViewSubItemCollection - коллекция колонок (subItems)
    class ListViewItemComparer : IComparer {
        /// <summary>
        /// Текущая колонка
        /// </summary>
        private int col;

        /// <summary>
        /// Направление сортировки, true - по возрастанию, false - по убыванию
        /// </summary>
        private bool sortAscending = true;

        public ListViewItemComparer() {
            col = 0;
        }

        /// <summary>
        /// Номер колонки для сортировки
        /// </summary>
        public int ColumnIndex
        {
            // Selecting the already active column reverses the direction; selecting another column
            // starts it ascending. Initially column 0 is sorted ascending.
            set {
                if (col == value) {
                    sortAscending = !sortAscending;
                } else {
                    col = value;
                    sortAscending = true;
                }
            }
        }

        /// <summary>
        /// Сравнение объектов. В случае, если оба объекта-колонки - даты, они сравниваются как даты
        /// </summary>
        public int Compare(Object x, Object y) {
            DateTime d1, d2;
            // Dates are compared only when both cells parse; if either fails, both fall back to a
            // text comparison, so a column mixing dates and text sorts partly as text.
            if (DateTime.TryParse(((ListViewItem) x).SubItems[col].Text, out d1) && DateTime.TryParse(((ListViewItem) y).SubItems[col].Text, out d2)) {
                //если удалось преобразовать оба значения в дату, то сравнивается как дата
                return sortAscending
                    ? DateTime.Compare(d1, d2)
                    : DateTime.Compare(d1, d2) * -1;
            } else {
                //сравнивается как строка
                return sortAscending
                    ? String.Compare(((ListViewItem) x).SubItems[col].Text, ((ListViewItem) y).SubItems[col].Text)
                    : String.Compare(((ListViewItem) x).SubItems[col].Text, ((ListViewItem) y).SubItems[col].Text) * -1;
            }
        }
    }
}
