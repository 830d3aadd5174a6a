using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Velvotra.Messages;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    /// <summary>
    /// Панель фильтров реестра: плашки CustomFilterControl по колонкам грида.
    /// Данные плашки - элемент FilterDictionary реестра-владельца с тем же именем поля.
    /// </summary>
    public class StackPanelDropTarget : StackPanel
    {
        /// <summary>
        /// Реестр, которому принадлежит панель (ставит CustomUserControl)
        /// </summary>
        internal CustomUserControl Owner { get; set; }

        /// <summary>
        /// Имена полей, по которым в панели стоят фильтры
        /// </summary>
        public List<string> FilterFieldNames { get; } = new List<string>();

        /// <summary>
        /// Число первых плашек, которые ClearPanel не снимает (по умолчанию - заданные в разметке)
        /// </summary>
        public int FrozenFiltersCount { get; set; }

        /// <summary>
        /// Изменилось значение какого-либо фильтра панели
        /// </summary>
        public event EventHandler ValueUpdated;

        public void RiseValueUpdated(object sender, EventArgs e)
        {
            ValueUpdated?.Invoke(sender ?? this, e ?? EventArgs.Empty);
        }

        public override void EndInit()
        {
            base.EndInit();
            // Плашки из разметки остаются в панели всегда
            FrozenFiltersCount = Children.Count;
        }

        /// <summary>
        /// Добавляет плашку фильтра по колонке; по уже стоящему полю вторая не добавляется
        /// </summary>
        public void AddFilterItem(GridColumn column)
        {
            if (column == null || string.IsNullOrEmpty(column.FieldName) || FilterFieldNames.Contains(column.FieldName))
                return;

            var filterData = Owner?.FilterDictionary?[column.FieldName];
            if (filterData == null)
            {
                filterData = new FilterData { FieldName = column.FieldName };
                if (Owner?.FilterDictionary != null)
                    Owner.FilterDictionary[column.FieldName] = filterData;
            }

            var filterControl = new CustomFilterControl
            {
                Title = (column.Header ?? column.FieldName).ToString(),
                FilterDataItem = filterData
            };
            // Вид плашки - по виду фильтра колонки; для вида без шаблона плашки - текстовый ввод
            var filterControlType = column.Tag is FilterControlType ? (FilterControlType)column.Tag : FilterControlType.NotSet;
            filterControl.FilterControlType = filterControl.Resources.Contains(filterControlType.ToString())
                ? filterControlType
                : FilterControlType.InputText;
            Owner?.SetFilterItemsSource(filterControl);

            filterControl.ValueUpdated += (s, e) => RiseValueUpdated(s, EventArgs.Empty);
            filterControl.ClearFilterButtonClick += (s, e) =>
            {
                filterControl.FilterDataItem.Clear();
                RiseValueUpdated(filterControl, EventArgs.Empty);
            };
            filterControl.CloseFilterButtonClick += (s, e) => RemoveFilterItem(filterControl);

            Children.Add(filterControl);
            FilterFieldNames.Add(column.FieldName);
        }

        private void RemoveFilterItem(CustomFilterControl filterControl)
        {
            var fieldName = filterControl.FilterFieldName;
            Children.Remove(filterControl);
            FilterFieldNames.Remove(fieldName);
            Owner?.FilterDictionary?.Remove(fieldName ?? string.Empty);
            RiseValueUpdated(filterControl, EventArgs.Empty);
        }

        /// <summary>
        /// Снимает все плашки, кроме первых FrozenFiltersCount
        /// </summary>
        public void ClearPanel()
        {
            var removed = Children.OfType<CustomFilterControl>().Skip(FrozenFiltersCount).ToList();
            foreach (var filterControl in removed)
            {
                Children.Remove(filterControl);
                FilterFieldNames.Remove(filterControl.FilterFieldName);
            }
        }

        /// <summary>
        /// Перечитывает данные плашек: элементы FilterDictionary реестра и списки значений
        /// </summary>
        public void UpdateFilterPanelData()
        {
            foreach (var filterControl in Children.OfType<CustomFilterControl>())
            {
                var filterData = Owner?.FilterDictionary?[filterControl.FilterFieldName];
                if (filterData != null)
                    filterControl.FilterDataItem = filterData;
                Owner?.SetFilterItemsSource(filterControl);
                filterControl.OnPropertyChanged("ItemsSource");
                filterControl.OnPropertyChanged("FilterDataItem");
            }
        }
    }
}
