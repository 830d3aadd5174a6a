using System.Collections.ObjectModel;

namespace CompetiotionOrdersLibrary.Tools
{
    /// <summary>
    /// Таблица голосования по одному лоту: строки членов комиссии и итоговая строка "Допуск заявки".
    /// </summary>
    public class DynamicBindingList : ObservableCollection<DynamicDictionary>
    {
    }
}
