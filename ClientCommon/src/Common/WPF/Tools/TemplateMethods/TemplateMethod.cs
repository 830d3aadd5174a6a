namespace Velvotra.Common.WPF.Tools.TemplateMethods
{
    using System;

	/// <summary>
	/// Шаблонный метод
	/// </summary>
	public abstract class TemplateMethod<TOutput, TInput, TResult> : ITemplateMethod<TOutput, TInput, TResult> where TOutput : ITemplateMethodResult<TResult>
	{
		/// <summary>
		/// Событие о запуске обработки
		/// </summary>
		public event EventTemplateMethod<TOutput> StartedMethod;
		/// <summary>
		/// Событие о выполнении обработки
		/// </summary>
		public event EventTemplateMethod<TOutput> ExecutionMethod;
		/// <summary>
		/// Событие о завершении обработки
		/// </summary>
		public event EventTemplateMethod<TOutput> FinishedMethod;
		/// <summary>
		/// Событие об отмене обработки
		/// </summary>
		public event EventTemplateMethod<TOutput> CanceledMethod;

		/// <summary>
		/// Отправка события о запуске обработки
		/// </summary>
		/// <param name="message">Сообщение</param>
		protected void OnStartedMethod(string message = null)
		{
			// The arguments are built by reflection from (this, message), so this type must be
			// assignable to TOutput, as the derived classes ensure by implementing their Detail
			// interface. A null message is passed through as is.
			this.StartedMethod?.Invoke(this, (EventArgsTemplateMethod<TOutput>)Activator.CreateInstance(new EventArgsTemplateMethod<TOutput>().GetType(), this, message));
		}
		/// <summary>
		/// Отправка события о выполнении обработки
		/// </summary>
		/// <param name="message">Сообщение</param>
		protected void OnExecutionMethod(string message = null)
		{
			this.ExecutionMethod?.Invoke(this, (EventArgsTemplateMethod<TOutput>)Activator.CreateInstance(new EventArgsTemplateMethod<TOutput>().GetType(), this, message));
		}
		/// <summary>
		/// Отправка события о завершении обработки
		/// </summary>
		/// <param name="message">Сообщение</param>
		protected void OnFinishedMethod(string message = null)
		{
            this.FinishedMethod?.Invoke(this, (EventArgsTemplateMethod<TOutput>)Activator.CreateInstance(new EventArgsTemplateMethod<TOutput>().GetType(), this, message));
		}
		/// <summary>
		/// Отправка события об отмене обработки
		/// </summary>
		/// <param name="message">Сообщение</param>
		protected void OnCanceledMethod(string message = null)
		{
            this.CanceledMethod?.Invoke(this, (EventArgsTemplateMethod<TOutput>)Activator.CreateInstance(new EventArgsTemplateMethod<TOutput>().GetType(), this, message));
		}

		/// <summary>
		/// Выполняетя ли в текущий момент процесс?
		/// </summary>
		public virtual bool IsExecute { get; protected set; }
		/// <summary>
		/// Выполняетя ли в текущий момент отмена процесса?
		/// </summary>
		public virtual bool IsCancellation { get; }

		/// <summary>
		/// Сообщение о действиях выполняемых в текущее время
		/// </summary>
		public string Message { get; protected set; }
		/// <summary>
		/// Результат
		/// </summary>
		public virtual TResult Result { get; protected set; }

		/// <summary>
		/// Шаблонный метод
		/// </summary>
		/// <param name="info">Параметры</param>
		public abstract TResult Execute(TInput info);
	}
}
