namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Предоставляет инструментарии для заполнения данных позиций/предложений участника
    /// </summary>
    public interface IAllowEditTools
    {
        /// <summary>
        /// Все установленные свойства
        /// </summary>
        void UpdateAllProperties();
    }
}
