namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Строковые помощники отчётов фиксированного формата
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// Обрезает строку до maxLength символов; null даёт пустую строку
        /// </summary>
        public static string Crop(string value, int maxLength)
        {
            if (value == null) return string.Empty;
            return value.Length > maxLength ? value.Substring(0, maxLength) : value;
        }
    }
}
