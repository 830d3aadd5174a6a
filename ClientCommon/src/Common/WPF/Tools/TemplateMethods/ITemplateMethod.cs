namespace Velvotra.Common.WPF.Tools.TemplateMethods
{

    /// <summary>
    /// Интерфейс сообщения
    /// </summary>
    public interface ITemplateMethodMessage
    {
        /// <summary>
        /// Сообщение
        /// </summary>
        string Message { get; }
    }

    /// <summary>
    /// Интерфейс результата выполнения метода
    /// </summary>
    /// <typeparam name="TResult">Тип результата</typeparam>
    public interface ITemplateMethodResult<TResult> : ITemplateMethodMessage
    {
        /// <summary>
        /// Результат выполнения методом
        /// </summary>
        TResult Result { get; }
    }

    /// <summary>
    /// Представляет обобщенный шаблонный ассинхронный метод
    /// </summary>
    /// <typeparam name="TOutput">Возвращаемый параметр реализующий параметру класса <see cref="ITemplateMethodResult{TResult}"/></typeparam>
    /// <typeparam name="TInput">Параметр входа</typeparam>
    /// <typeparam name="TResult">Результат выохода</typeparam>
    public interface ITemplateMethod<TOutput, TInput, TResult>
        where TOutput: ITemplateMethodResult<TResult>
    {

        /// <summary>
        /// Признак выполнения методом, может использоваться для блокировки реализаии
        /// </summary>
        bool IsExecute{ get; }

        /// <summary>
        /// Признак отмены выполнения
        /// </summary>
        bool IsCancellation { get; }

        /// <summary>
        /// Событие начала выполнения
        /// </summary>
        event EventTemplateMethod<TOutput> StartedMethod;

        /// <summary>
        /// Событие выполнения
        /// </summary>
        event EventTemplateMethod<TOutput> ExecutionMethod;
        /// <summary>
        /// Событие завершения выполнения
        /// </summary>
        event EventTemplateMethod<TOutput> FinishedMethod;

        /// <summary>
        /// Событие отмены выполнения
        /// </summary>
        event EventTemplateMethod<TOutput> CanceledMethod;

        /// <summary>
        /// Функция выполнения<br />
        /// Последовательность вызова событий:<br />
        /// - для отмены выполнения нужно вызвать в любой момент события <see cref="StartedMethod"/><br />
        /// - событие "<see cref="StartedMethod"/>" вызывается в начале метода<br />
        /// - событие "<see cref="ExecutionMethod"/>" вызывается во время выполнения, может вызываться несколько раз<br />
        /// - событие "<see cref="FinishedMethod"/>" вызывается в конце метода<br />
        /// - событие "<see cref="CanceledMethod"/>" вызывается при вызове функции класса <see cref="ITemplateMethod{TOutput,TInput,TResult}.Execute"/><br />
        /// Тип выхода вычисляется автоматически<br />
        /// Например:<br />
        /// - <see cref="ITemplateMethod{TOutput,TInput,TResult}.Execute"/>.<see cref="StartedMethod"/>.Cancel = true; // отмена выполнения обработчика<br />
        /// - <see cref="ITemplateMethod{TOutput,TInput,TResult}.Execute"/>.<see cref="CanceledMethod"/>.Message = "Выполнение отменена по причине не соблюдения условия ..." // отобразить сообщение и выполнить обработчик <see cref="CanceledMethod"/>
        /// </summary>
        TResult Execute(TInput info);
    }
}
