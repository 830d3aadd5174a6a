namespace Velvotra.Common.WPF.Tools.TemplateMethods
{
    /// <summary>
    ///  Представляет метод, данные для которого будут работать с событием
    /// </summary>
    /// <typeparam name="TOutput">Интерфейс с параметрами <see cref="ITemplateMethod{TOutput,TInput,TResult}"/></typeparam>
    /// <param name="sender">Источник вызвавший событие</param>
    /// <param name="arg">Параметр выполнения события</param>
    public delegate void EventTemplateMethod<TOutput>(object sender, EventArgsTemplateMethod<TOutput> arg);
}
