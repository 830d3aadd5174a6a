namespace Velvotra.Messages
{
    /// <summary>
    /// Статус операций доступа
    /// </summary>
    public enum PermissionEditStatus : int
    {
        /// <summary>
        /// Добавление
        /// </summary>
        Add = 1,
        
        /// <summary>
        /// Удаление
        /// </summary>
        Delete = 3
    }
}
