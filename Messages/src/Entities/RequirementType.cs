namespace Velvotra.Messages.Entities
{
    using System;

    /// <summary>
    /// Перечисление типов требований к элементам перечислений
    /// </summary>
    [Flags]
    public enum RequirementType
    {
        /// <summary>
        /// Неопеделен
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Условие
        /// </summary>
        Condition = 0x1,

        /// <summary>
        /// Требование
        /// </summary>
        Requirement = 0x2,

        /// <summary>
        /// Запрет
        /// </summary>
        Ban = 0x4,
        
        /// <summary>
        /// Ограничение
        /// </summary>
        Limitation = 0x3,
    }
}
