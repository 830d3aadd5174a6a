using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Список ссылок по Id как значение множественного выбора (список Id в виде object).
    /// </summary>
    public static class BaseIdDataClassExtensions
    {
        /// <summary>
        /// Id не удаленных ссылок.
        /// </summary>
        public static IEnumerable<object> GetBaseIdsToObjectList<T>(this List<BaseIdDataClass<T>> list)
        {
            return list.Where(x => !x.IsDeleted).Select(x => (object)x.Id).ToList();
        }

        /// <summary>
        /// Приводит список к выбранным Id: снятые удаляются (новые - из списка, сохраненные помечаются
        /// удаленными), недостающие добавляются новыми. null - ничего не выбрано.
        /// Возвращает false, если список не изменился.
        /// </summary>
        public static bool SetBaseIdDataClasses<T>(this List<BaseIdDataClass<T>> list, IEnumerable<object> values)
        {
            var newValue = values?.Select(x => (T)x).ToList() ?? new List<T>();
            var forDel = list.Where(x => !x.IsDeleted && !newValue.Contains(x.Id)).ToList();
            var forAdd = newValue.Where(x => !list.Any(y => !y.IsDeleted && Equals(y.Id, x))).Distinct().ToList();
            if (!forDel.Any() && !forAdd.Any())
                return false;

            list.RemoveAll(x => x.IsNew && forDel.Contains(x));
            forDel.ForEach(x => x.Delete());
            list.AddRange(forAdd.Select(x => new BaseIdDataClass<T>(x)));
            return true;
        }
    }
}
