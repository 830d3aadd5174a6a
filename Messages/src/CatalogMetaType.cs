namespace Velvotra.Messages
{
    /// <summary>
    /// Перечисление видов справочников метаинформации (код закупки ОКПД, ОКВ и т.п.)
    /// </summary>
    public enum CatalogMetaType
    {
        /// <summary>
        /// Неопределенный тип 
        /// </summary>
        Undefined = -1,

        /// <summary>
        /// Код закупки ОКПД
        /// </summary>
        OKPD = 1,

        /// <summary>
        /// Код закупки ОКДП
        /// </summary>
        OKDP = 0,

        /// <summary>
        /// Код закупки ОКВЭД
        /// </summary>
        OKVED = 2,

        /// <summary>
        /// Код закупки ОКТМО
        /// </summary>
        OKTMO = 3,

        /// <summary>
        /// Пользовательские (расширения предопределенных справочников)
        /// </summary>
        CUSTOM = 4,

        /// <summary>
        /// Код по классификатору  
        /// </summary>
        OKATO = -2,

        /// <summary>
        /// Код закупки ТРУ
        /// </summary>
        TRU = 5,

        // собственный каталог (основной и простой), из которого позиция лота берет группу; коды в коде не приведены
        Main = 6,
        Simple = 7,
    }
}
