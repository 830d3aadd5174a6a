using System.Collections.Generic;
using DevExpress.Mvvm;


namespace Velvotra.Common.WPF.UserTaskTypes.Service
{
	/// <summary>
	/// Сервис обращения к данным тааблицы задач
	/// </summary>
	interface IUserTaskTypeCatalogService
	{
		/// <summary>
		/// Сервис сообщений пользователю
		/// </summary>
		IMessageBoxService MessageBoxService { get; }

		/// <summary>
		/// Обновить данные реестра с сервера
		/// </summary>
		IEnumerable<UserTaskTypeVM> GetStartData();

		/// <summary>
		/// Сохранить изменения
		/// </summary>
		IEnumerable<UserTaskTypeVM> Save(IEnumerable<UserTaskTypeVM> changes);

		/// <summary>
		/// Shows the change history for one task type, looked up by its id.
		/// </summary>
		void ShowHistory(int typeId);
	}
}
