namespace Velvotra.Controls
{
	/// <summary>
	/// Обработчик события над записью
	/// </summary>
	public delegate void GLItemEventHandler(object sender, GLItemEventArgs e);

	/// <summary>
	/// Summary description for GLItemEventArgs.
	/// </summary>
	public class GLItemEventArgs
	{
		/// <summary>
		/// Success is false by default, so a handler must set it for the result to be applied.
		/// </summary>
		private bool _success;
		private GLItem _item;
		/// <summary>
		/// Defaults to true, so the list takes focus after the handler unless it sets
		/// ActivateBeforeEdit to false.
		/// </summary>
		private bool _activateAfterEdit=true;

		/// <summary>
		/// Инициализация
		/// </summary>
		public GLItemEventArgs()
		{

		}

		/// <summary>
		/// Инициализация с указанием элемента
		/// </summary>
		/// <param name="item"></param>
		public GLItemEventArgs(GLItem item)
		{
			// Edit passes the selected row here; for Add the handler supplies Item itself.
			_item=item;
		}

		/// <summary>
		/// Успех предварительного редактирования. Если установлен в true, результат редактирования будет установлен в соответствии
		/// со значением свойства Item. При значении свойства, равном null, запись будет отменена.
		/// </summary>
		public bool Success
		{
			get
			{
				return _success;
			}
			set
			{
				_success=value;
			}
		}

		/// <summary>
		/// После окончания предварительного редактирования, вернуть фокус к элементу списка.
		/// </summary>
		public bool ActivateBeforeEdit
		{
			get
			{
				return _activateAfterEdit;
			}
			set
			{
				_activateAfterEdit=value;
			}
		}


		/// <summary>
		/// Ссылка на запись - либо уже существующую, либо созданную для новой записи.
		/// </summary>
		public GLItem Item
		{
			get
			{
				return _item;
			}
			set
			{
				_item=value;
			}
		}
	}
}
