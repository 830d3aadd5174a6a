namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Данные мониторинга запросов клиента, отправляемые серверу по таймеру главного окна.
    /// Клиент пока не заполняет ни одного поля, поэтому в потоке только состояние строки.
    /// </summary>
    public class QueriesMonitoringDataClass : BaseDataClass
    {
        public QueriesMonitoringDataClass()
        {
        }
    }
}
