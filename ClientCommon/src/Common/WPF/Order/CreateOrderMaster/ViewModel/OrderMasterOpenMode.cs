namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Режим открытия мастера создания заявки
    /// </summary>
	public enum OrderMasterOpenMode
	{
		/// <summary>
		/// Создание новой заявки
		/// </summary>
		Create = 0,

		/// <summary>
		/// Редактирование существующей заявки
		/// </summary>
		Edit = 1,
	}
}
