namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.HeadAttribs
{
    /// <summary>
    /// Тип атрибута шапки (Document_Attrib_Type): 2 - флаг, 5 - список, 6 - фиксированный список,
    /// 7 - список с множественным выбором (как в UC_Uniform_HeadCellTemplateSelector).
    /// </summary>
    public enum EnumType
    {
        Memo = 1,
        Boolean = 2,
        Date = 3,
        Int = 4,
        Enumerable = 5,
        Decimal = 6,
        MultiEnumerable = 7
    }
}
