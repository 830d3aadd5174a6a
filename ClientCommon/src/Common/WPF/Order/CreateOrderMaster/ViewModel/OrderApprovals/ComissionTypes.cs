namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.OrderApprovals
{
	/// <summary>
	/// The values are stored as numbers, so renumbering them changes what stored data means.
	/// </summary>
	public enum ComissionTypes
	{
		/// <summary>
		/// Инетрдепартаментская комиссия
		/// </summary>
		InterdepartmentalCommission = 0,
		/// <summary>
		/// Совместно закупающие комиссии
		/// </summary>
		WorkingGroup = 1
	}
}
