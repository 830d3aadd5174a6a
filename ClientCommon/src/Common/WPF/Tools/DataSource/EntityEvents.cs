using System.ComponentModel;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Представляет метод, данные для которого будут работать с событием
    /// </summary>
    /// <param name="sender">Источник вызвавший событие</param>
    /// <param name="e">Обрабатываемые данные</param>
	public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs e);

    /// <summary>
    /// Представляет метод, данные для которого будут работать с событием
    /// </summary>
    /// <param name="sender">Источник вызвавший событие</param>
    /// <param name="e">Обрабатываемые данные</param>
	public delegate void AsyncCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
}
