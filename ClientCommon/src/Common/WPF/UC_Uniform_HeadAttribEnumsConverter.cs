using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Ид атрибута документа -> значения его выпадающего списка (Catalogs.DocumentAttribEnums), для ячеек UC_Uniform_Head
    /// </summary>
    public class UC_Uniform_HeadAttribEnumsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Catalogs.DocumentAttribEnums?
                .Where(x => value is int id && x.Document_Attrib_Id == id && x.IsEnabled)
                .Select(x => x.DocumentAttribEnums_Value)
                .ToArray();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
