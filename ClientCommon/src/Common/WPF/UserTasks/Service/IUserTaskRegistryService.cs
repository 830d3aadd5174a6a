using System.Collections.Generic;
using DevExpress.Mvvm;
using Velvotra.Common.WPF.UserTasks.ViewModels;
using Velvotra.Messages.Entities.UserTasks;


namespace Velvotra.Common.WPF.UserTasks.Service
{
	/// <summary>
	/// Сервис обращения к данным реестра задач
	/// </summary>
	interface IUserTaskRegistryService
	{
		/// <summary>
		/// Сервис сообщений пользователю
		/// </summary>
		IMessageBoxService MessageBoxService { get; }

		/// <summary>
		/// Обновить данные реестра с сервера
		/// </summary>
		IEnumerable<UserTaskVM> Refresh();

		/// <summary>
		/// Получить дополнительную информацию, нужную для задач
		/// </summary>
		UserTaskRegistryAdditionalData GetAddionalData();

		/// <summary>
		/// Получить количество задач в реестре
		/// </summary>
		int GetRegistryUserTaskCount();
	}
}
