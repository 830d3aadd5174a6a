using System.Data;

namespace Velvotra.Common
{
    /// <summary>
    /// Значение перечисления свойства позиции (строка Properties_Enum справочника).
    /// </summary>
    public class PropertyEnum
    {
        public string Value { get; set; }

        public PropertyEnum()
        {
        }

        public PropertyEnum(DataRow row)
        {
            Value = row["Enum_Value"].ToString();
        }
    }
}
