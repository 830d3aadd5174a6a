namespace Velvotra.Controls
{
	/// <summary>
	/// Элемент списка Int+Строка; Для работы со списками:
	/// - типизация
	/// - расширение возможностей
	/// Описание класса
	/// </summary>
	public class ListItem
	{
		/// <summary>
		/// Числовой код
		/// </summary>
		public object ValueObject;

		/// <summary>
		/// Строковое представление
		/// </summary>
		public string Text;

		/// <summary>
		/// Числовой код
		/// </summary>
		public int Value
		{
			// Parses the text form of ValueObject. Non-integer text throws FormatException,
			// out-of-range text throws OverflowException, and a null ValueObject throws
			// NullReferenceException.
			get { return int.Parse(ValueObject.ToString()); }
		}

		/// <summary>
		/// контсруктор
		/// </summary>
		/// <param name="Value">Числовой код</param>
		/// <param name="Text">Строковое представление</param>
		public ListItem(int Value, string Text)
		{
			this.ValueObject = Value;
			this.Text = Text;
		}

		/// <summary>
		/// контсруктор
		/// </summary>
		/// <param name="Value">Числовой код</param>
		/// <param name="Text">Строковое представление</param>
		public ListItem(object Value, string Text)
		{
			// Any value is accepted here; Value only works if its ToString parses as an int.
			this.ValueObject = Value;
			this.Text = Text;
		}


		/// <summary>
		/// Вывод строкового представления объекта на экран
		/// </summary>
		/// <returns>Строковое представление</returns>
		public override string ToString()
		{
			// ListBox shows this text for each item, so Text is the visible caption.
			return Text;
		}
	}
}
