namespace Velvotra.Messages.Entities.GraphStatus
{
    /// <summary>
    /// Тип субъекта
    /// </summary>
    public enum PersonType
    {
        /// <summary>
        /// Пользователь
        /// </summary>
        User,

        /// <summary>
        /// Группа
        /// </summary>
        Group,
    }
}
