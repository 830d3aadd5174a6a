namespace Velvotra.Transport.Client
{
	/// <summary>
	/// Класс для описания результата операции соединения с транспортным сервером.
	/// </summary>
	public class INetConnectResult
	{
		private string _info;
		private string _errorMessage;
		/// <summary>
		/// Starts as success. Only SetError clears it, and nothing sets it back.
		/// </summary>
		private bool _success = true;

		/// <summary>
		/// info comes back unchanged as ServerInfo; HttpRemoteClient passes its server URL here.
		/// </summary>
		internal INetConnectResult(string info)
		{
			_info = info;
		}

		/// <summary>
		/// Возвращает true, если соединение прошло успешно, иначе false.
		/// </summary>
		public bool Success { get { return _success; } }

		/// <summary>
		/// Сообщения об ошибке, которые получены в результате неудачного соединения.
		/// </summary>
		public string ErrorMessage { get { return _errorMessage; } }

		/// <summary>
		/// Дополнительная информация, полученная при соединении с сервером. Обычно это 
		/// версия сервера.
		/// </summary>
		public string ServerInfo { get { return _info; } }

		internal void SetError(string errorMessage)
		{
			_errorMessage = errorMessage; 
			_success = false;
		}
	}
}
