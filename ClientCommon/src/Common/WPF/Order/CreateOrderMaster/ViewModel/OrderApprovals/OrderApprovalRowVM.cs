#region

using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages.Entities;

#endregion

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.OrderApprovals
{
	/// <summary>
	/// Read-only view of one approval record for the grid; values are read from the wrapped record
	/// each time they are asked for.
	/// </summary>
	public class OrderApprovalRowVM : BaseViewModel
	{
		#region Constructors

		public OrderApprovalRowVM(OrderApproval row)
		{
			_approvalRow = row;
			
		}

		#endregion

		#region Properties

		/// <summary>
		/// Идентификатор строки согласования
		/// </summary>
		public int? OrderApprovalId => _approvalRow.Id;

		/// <summary>
		/// Идентификатор согласующей организации
		/// </summary>
		public int CustomerId => _approvalRow.CustomerId;

		/// <summary>
		/// Наименование согласующей организации
		/// </summary>
		public string CustomerName => _approvalRow.CustomerName;

		/// <summary>
		/// Факт согласования
		/// </summary>
		public bool? IsApproved => _approvalRow.IsApproved;
		
		#endregion

		#region Fields

		private readonly OrderApproval _approvalRow;
		
		#endregion

		/// <summary>
		/// Gives the same record object that was wrapped, so changes made through it reach the
		/// parent's list.
		/// </summary>
		public OrderApproval Row => _approvalRow;
	}
}
