using Velvotra.XmlConfig;

namespace Velvotra.Transport.Client
{
	/// <summary>
	/// Интерфейс для связи с транспортным сервером.
	/// </summary>
	public interface INetClient
	{
		#region Public Methods

		/// <summary>
		/// Инициализация клиентского класса с использованием конфигурационных настроек.
		/// </summary>
		/// <param name="config">Конфигурационные настройки.</param>
		/// <param name="userId">Имя пользователя.</param>
		void Init(XConfig config, string userId);

		/// <summary>
		/// Выбор следующего ресурса.
		/// </summary>
		/// <returns>true - есть возможность выбрать следующий ресурс, false - все ресурсы израсходованы.</returns>
		bool Next();

		/// <summary>
		/// Соединение с ресурсом.
		/// </summary>
		INetConnectResult Connect();

		/// <summary>
		/// Окончание работы.
		/// </summary>
		void Done();

		#endregion

		#region ITransportClient Members

		/// <summary>
		/// Отправить метод на сервер.
		/// </summary>
		/// <param name="message">Сообщение (метод).</param>
		/// <returns>Результат сообщения (если есть).</returns>
		byte[] SendMessage(byte[] message);

		/// <summary>
		/// Получить данные.
		/// </summary>
		/// <param name="message">Сообщение, определяющее тип получения данных "по запросу пользователя" или "по событию".</param>
		/// <returns>Данные.</returns>
		byte[] GetMessage(byte[] message);

		#endregion
	}
}
