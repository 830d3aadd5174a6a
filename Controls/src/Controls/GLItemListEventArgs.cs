namespace Velvotra.Controls
{
  /// <summary>
  /// Обработчик события над записями
  /// </summary>
  public delegate void GLItemListEventHandler(object sender, GLItemListEventArgs e);

  /// <summary>
  /// Аргументы сообщения.
  /// </summary>
  public class GLItemListEventArgs
  {
    /// <summary>
    /// Success is false by default, so Delete removes nothing unless the handler sets it.
    /// </summary>
    private bool _success;
    private GLItem[] _items;
    /// <summary>
    /// Defaults to true, so the list regains focus after the handler returns.
    /// </summary>
    private bool _activateAfterEdit = true;

    /// <summary>
    /// Инициализация
    /// </summary>
    public GLItemListEventArgs()
		{
		}

    /// <summary>
    /// Инициализация с указанием элементов
    /// </summary>
    /// <param name="items">Ссылка на элементы, с которыми планируeтся выполнение действия.</param>
    public GLItemListEventArgs(GLItem[] items)
    {
      // The array is stored as given, and Delete later removes whatever Items holds at that point.
      _items = items;
    }

    /// <summary>
    /// Успех или неудача выполнения действия.
    /// </summary>
    public bool Success
    {
      get { return _success; }
      set { _success = value; }
    }

    /// <summary>
    /// После окончания  выполнения действия, вернуть фокус к элементу списка.
    /// </summary>
    public bool ActivateBeforeEdit
    {
      get { return _activateAfterEdit; }
      set { _activateAfterEdit = value; }
    }


    /// <summary>
    /// Ссылка на записи (одну либо несколько, в зависимости от выделения)
    /// </summary>
    public GLItem[] Items
    {
      get { return _items; }
      set { _items = value; }
    }
  }

}
