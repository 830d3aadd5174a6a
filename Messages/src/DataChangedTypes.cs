using Velvotra.Messages.Entities;

namespace Velvotra.Messages
{
    /// <summary>
    /// Типы изменения данных
    /// </summary>
    public enum DataChangedTypes
    {
        /// <summary>
        /// Обновление сведений, в т.ч. статуса. Строки независимы и строго первичны.
        /// </summary>
        Updated,

        /// <summary>
        /// Изменение сведений (конфликт). Строки - предзапись внесённых изменений, привязанных к первичной записи.
        /// </summary>
        /// <remarks>Применяется только в таблице изменений для Лота.</remarks>
        Changed,
    }
}
