using System;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Интерфейс реализует методы и свойства для работы с типом заголовка
    /// </summary>
    public interface IHeadAttrib
    {
        /// <summary>
        /// Тип заголовка
        /// </summary>
        int Type{ get; set; }
    }
}
