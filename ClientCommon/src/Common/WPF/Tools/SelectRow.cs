namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Условие отбора строки: колонка, функция сравнения (EQUALS, ...) и значение
    /// </summary>
    public class SelectRow
    {
        public string ColumnName { get; set; }

        public string Function { get; set; }

        public string ValueResult { get; set; }
    }
}
