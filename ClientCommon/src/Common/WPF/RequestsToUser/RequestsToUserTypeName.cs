using System;
using System.Windows.Data;

namespace Velvotra.Common.WPF.RequestsToUser
{
    /// <summary>
    /// Converter для отображения имени статуса заявок пользователю
    /// </summary>  
    public class RequestsToUserTypeName : IValueConverter
    {
        /// <summary>
        /// Метод преобразования данных
        /// </summary>
        /// <param name="value">Исходные данные</param>
        /// <param name="targetType">Тип конечных данных</param>
        /// <param name="parameter">Не используется</param>
        /// <param name="culture">Не используется</param>
        /// <returns>Имя статуса заявки</returns>
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // Null values throw here. Only values starting with "Order" get the "Заявка: " prefix,
            // and the check is case-sensitive.
            if ( !value.ToString().StartsWith( "Order" ) )
                return String.Empty;
            else
                return "Заявка: ";
        }

        /// <summary>
        /// Не должен вызываться
        /// </summary>
        /// <param name="value">Не используется</param>
        /// <param name="targetType">Не используется</param>
        /// <param name="parameter">Не используется</param>
        /// <param name="culture">Не используется</param>
        /// <returns>Не используется</returns>
        /// <exception cref="NotSupportedException">Исключение</exception>
        public object ConvertBack( object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }

}
