using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Velvotra.Messages.Entities.UserTasks;

namespace Velvotra.Common.WPF.UserTaskTypes
{
    /// <summary>
    /// Коллекция типов задач пользователей для редактирования
    /// </summary>
    public class UserTaskTypeCollectionVM : BaseViewModel
    {
        /// <summary>
        /// Stores the entities and wraps each one in a new row view model.
        /// </summary>
        public UserTaskTypeCollectionVM(IEnumerable<UserTaskType> userTaskTypes, bool allowEdit)
        {
            AllowEdit = allowEdit;

            _originalUserTaskTypes = userTaskTypes;
            UserTaskTypes = new ObservableCollection<UserTaskTypeVM>(userTaskTypes.Select(s => new UserTaskTypeVM(s)));
        }

        /// <summary>
        /// Keeps the given row view models as they are; the originals are their current Source
        /// entities.
        /// </summary>
        public UserTaskTypeCollectionVM(IEnumerable<UserTaskTypeVM> userTaskTypes, bool allowEdit)
        {
            AllowEdit = allowEdit;

            _originalUserTaskTypes = userTaskTypes.Select(s => s.Source);
            UserTaskTypes = new ObservableCollection<UserTaskTypeVM>(userTaskTypes);
        }

        /// <summary>
        /// Признак возможности редактирования
        /// </summary>
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Признак того, что данные были изменены
        /// </summary>
        public bool IsChanged => UserTaskTypes.Any(x => x.IsChanged);

        /// <summary>
        /// Коллекция типов задач пользователей
        /// </summary>
        public ObservableCollection<UserTaskTypeVM> UserTaskTypes { get; set; }

        /// <summary>
        /// Оригинальная коллекция типов задач пользователей
        /// </summary>
        private IEnumerable<UserTaskType> _originalUserTaskTypes { get; set; }

        /// <summary>
        /// Выводит измененные записи
        /// </summary>
        public IEnumerable<UserTaskTypeVM> GetChanges()
        {
            // Lazy: the result reflects the rows' state when it is enumerated, not when it is
            // called.
            return UserTaskTypes.Where(x => x.IsChanged);
        }
    }
}
