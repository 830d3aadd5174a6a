namespace Velvotra.Common.WPF.RequestsToUser
{
    /// <summary>
    /// Which side the request window is opened for.
    /// </summary>
    enum TypeWindow
    {
        /// <summary>
        /// Запрос для СМО-Заказчика
        /// </summary>
        ForCustomer,
        
        /// <summary>
        /// Запрос для СМО-Исполнителя
        /// </summary>
        ForPerformer
    }
}
