namespace Velvotra.Messages
{
    /// <summary>
    /// Типы преференций
    /// </summary>
    public enum PreferenceType
    {
        /// <summary>
        /// Не определён
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Преимущество поставщика
        /// </summary>
        Advantage = 1,

        /// <summary>
        /// Характеристика поставщика
        /// </summary>
        Feature = 2,

        /// <summary>
        /// Требование к поставщику
        /// </summary>
        Requirement = 3
    }
}
