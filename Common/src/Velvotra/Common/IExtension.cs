namespace Velvotra.Common
{
    /// <summary>
    /// Optional behaviour that is activated only when CheckExtension returns true for the given
    /// values.
    /// </summary>
    public interface IExtension
    {
        /// <summary>
        /// Проверка расширения
        /// </summary>
        /// <param name="value">объект, на основании значения которого принимается решение - активировать данное расширение или нет</param>
        bool CheckExtension(params object[] value);

        /// <summary>
        /// Выполнить клиентское расширение
        /// </summary>
        void RunClientExtension(params object[] value);


        /// <summary>
        /// Returns a result of the named operation. The meaning of methodName is defined by each
        /// implementation.
        /// </summary>
        object GetResult(string methodName, params object[] values);
    }
}
