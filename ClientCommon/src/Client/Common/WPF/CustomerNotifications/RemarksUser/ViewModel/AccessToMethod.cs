// Набор направлений доступа
namespace Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.ViewModel {
    // Набор направлений доступа
    public enum AccessToMethod {
        /// <summary>
        /// По умолчанию
        /// </summary>
        Default = 0x1,
        /// <summary>
        /// Добавление файлов и сохранения их в хранилище
        /// </summary>
        Added = 0x2,
        /// <summary>
        /// Права доступа на редактирование
        /// </summary>
        EditAll = 0x4,
        /// <summary>
        /// Права доступа на редактирование и удаление только своих файлов
        /// </summary>
        EditMy = 0x8,
        /// <summary>
        /// Всё
        /// </summary>
        Fully = -1
    }

    // Набор направлений доступа редактора
    public enum AccessToMethodEdit {
        /// <summary>
        /// По умолчанию
        /// </summary>
        Default = 0x1,
        /// <summary>
        /// Правка
        /// </summary>
        Revise = 0x2,
        /// <summary>
        /// Всё
        /// </summary>
        Fully = -1
    }
}
