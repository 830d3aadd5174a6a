/// <summary>
/// Описывает структуру входных параметров для обработчика событий о запуске/отмене/завершении шаблонного метода 
/// </summary>
namespace Velvotra.Common.WPF.Tools.TemplateMethods
{
	using System;

	/// <summary>
	/// Класс определяющий параметры для события шаблонного метода
	/// </summary>
	public class EventArgsTemplateMethod<TOutput> : EventArgs, ITemplateMethodMessage
	{
		/// <summary>
		/// Создает экземпляр класса EventArgsTemplateMethod
		/// </summary>
		public EventArgsTemplateMethod() : base()
		{
		}
		/// <summary>
		/// Создает экземпляр класса EventArgsTemplateMethod с заданными настройками
		/// </summary>
		/// <param name="detail">Деталь. Задается кем-то извне.</param>
		/// <param name="message">Сообщение о текущей операции</param>
		public EventArgsTemplateMethod(TOutput detail, string message)
		{
			// Detail receives the method object itself, passed in by the On... helpers.
			this.Detail = detail;
			this.Message = message;
		}

		/// <summary>
		/// Сообщение о текущей операции
		/// </summary>
		public string Message { get; private set; }

		/// <summary>
		/// Деталь. Задается кем-то извне. Может быть нулевым.
		/// </summary>
		public TOutput Detail { get; private set; }
	}
}
