/*
 * Keeps an order's approving organizations in two layers kept in step: the entity list passed in,
 * which records additions and deletions, and an observable collection of row view models shown to
 * the user. The add command opens an agency picker, builds an entity with a negative temporary Id
 * and passes it to AddOrderApprovalRow, which stores or updates the entity and then inserts or
 * replaces the matching row. The delete command asks for Yes/No confirmation, then drops the
 * entity and its row. Each completed add or delete sets IsFinished, which raises StateChanged with
 * the title.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

#endregion


namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.OrderApprovals
{
	public class OrderApprovalVM : BaseViewModel, IMasterItem, IErrorPage
	{
		/// <summary>
		/// Raised by the IsFinished setter with Title, and only when the new value is true.
		/// </summary>
		public event Action<string> StateChanged;
		public event Action<string> ElementChanged;

		#region Constructor

		public OrderApprovalVM(List<Velvotra.Messages.Entities.OrderApproval> orderApprovals, int? parentId = null,
			string title = "")
		{
			// A null list is replaced by an empty one, so later lookups and removals need no null
			// checks.
			_orderApprovals = orderApprovals ?? new List<Velvotra.Messages.Entities.OrderApproval>();
			Title = title;
			ParentId = parentId;
			AddApprovalCommand = new RelayCommand(x => AddApproval(), null);
			DeleteApprovalCommand = new RelayCommand(x => DeleteApproval(x as OrderApprovalRowVM), null);
			// Entities already flagged as deleted stay in the entity list but get no visible row.
			foreach (OrderApprovalRowVM approval in _orderApprovals.Where(x => !x.IsDeleted)
				.Select(x => new OrderApprovalRowVM(x))) OrderApprovals.Add(approval);
		}

		#endregion

		
		#region Properties

		#region IsFinished

		private bool _isFinished;

		public bool IsActive { get; set; }
		public bool IsSelected { get; set; }

		public bool IsFinished
		{
			get => _isFinished;
			set
			{
				_isFinished = value;
				OnPropertyChanged(nameof(IsFinished));
				if (IsFinished)
					StateChanged?.Invoke(Title);
			}
		}
		#endregion

		public string Title { get; set; }

		public LinkedList<string> EditingCourse { get; set; }

		public LinkedListNode<string> CurrentEditingElement { get; set; }

		/// <summary>
		/// Идентификатор заказа
		/// </summary>
		public int? ParentId { get; set; }

		/// <summary>
		/// Доступность работы с согласующими организациями под управлением пользователя (не только текущего пользователя)
		/// </summary>
		public bool AvailabilityApproveOrderByUser => Parameters.Instance["AvailabilityApproveOrderByUser"];

		public System.Windows.Input.ICommand AddApprovalCommand { get; }
		public System.Windows.Input.ICommand DeleteApprovalCommand { get; }
		public IEnumerable<ErrorMessage> ErrorMessagesList { get; }
		public string PageErrorType { get; }
		public MessageType? GetMessageType(MessageType type)
		{
			return MessageType.Error;
		}

		#endregion

		#region Fields

		private readonly List<OrderApproval> _orderApprovals;

		#endregion

		#region Methods

		public ObservableCollection<OrderApprovalRowVM> OrderApprovals { get; set; } =
			new ObservableCollection<OrderApprovalRowVM>();

		/// <summary>
		/// Добавление согласующего заказ
		/// </summary>
		public void AddOrderApprovalRow(Velvotra.Messages.Entities.OrderApproval approval)
		{
			// The lookup runs before the entity is stored. A row with the same Id is replaced in
			// place and keeps its position; otherwise the new row goes to the end.
			var existing = GetOrderApproval(approval.Id);
			var row = new OrderApprovalRowVM(AddOrderApproval(approval));
			if (existing != null)
				OrderApprovals[OrderApprovals.IndexOf(existing)] = row;
			else
				OrderApprovals.Add(row);
		}

		/// <summary>
		/// Получение согласующего организацию по идентификатору
		/// </summary>
		public OrderApprovalRowVM GetOrderApproval(int? approvalId)
		{
			return OrderApprovals.FirstOrDefault(p => p.OrderApprovalId == approvalId);
		}

		/// <summary>
		/// Удаления согласующего организацию из переменных
		/// </summary>
		public void DeleteFromOrderApproval(int? orderApprovalId)
		{
			// If no row has that Id, FirstOrDefault yields null and DeleteOrderApprovalRow returns
			// without changing anything.
			DeleteOrderApprovalRow(OrderApprovals.FirstOrDefault(p => p.OrderApprovalId == orderApprovalId));
		}

		private void DeleteOrderApprovalRow(OrderApprovalRowVM item)
		{
			if (item == null)
				return;
			DeleteOrderApproval(item.OrderApprovalId);
			OrderApprovals.Remove(item);
		}

		private void DeleteOrderApproval(int? orderApprovalId)
		{
			// Unsaved entities are removed from the list outright. A stored one stays in the list
			// and is marked through Delete, which matches the IsDeleted filter used in the
			// constructor.
			_orderApprovals.RemoveAll(o => o.IsNew && o.Id == orderApprovalId);
			//При сохранении, vm.Save может быть 2 раза вызван, без этого строки новые и префиалд это плохо.
			_orderApprovals.FirstOrDefault(o => !o.IsDeleted && o.Id == orderApprovalId)?.Delete();
		}

		private OrderApproval AddOrderApproval(OrderApproval approval)
		{
			// Matches on Id only. An Id already in the list updates that entity and flags it
			// Modified. An unknown Id, such as the fresh negative Id from AddApproval, makes a
			// separate new entity that takes the incoming values.
			var value = _orderApprovals.FirstOrDefault(p => p.Id == approval.Id);
			if (value != null)
				value.RowState = System.Data.DataRowState.Modified;
			else
				value = GetNewOrderApproval();

			value.CommitChanges(approval);
			// Only a newly created record is added to the list.
			if (value.RowState != System.Data.DataRowState.Modified || !_orderApprovals.Contains(value))
				_orderApprovals.Add(value);
			// The entity returned is the one held in the list, not the argument, and the new row
			// view model wraps that one.
			return value;
		}

		public OrderApproval GetNewOrderApproval()
		{
			// Temporary Ids count down below every existing Id and never rise above -1. Ids {5, 7}
			// give Math.Min(-1, 4) = -1, ids {5, -2} give -3, and an empty list gives -1. A
			// missing ParentId gives OrderId -1.
			return new OrderApproval
			{
				Id = _orderApprovals.Any() ? Math.Min(-1, _orderApprovals.Min(p => p.Id) - 1) : -1, 
				OrderId = ParentId ?? -1
			};
		}

		public void AddApproval()
		{
			Wnd_AuthorizedAgencyDir dir = new Wnd_AuthorizedAgencyDir(true)
			{
				Title = "Выбор согласующей организации:", AllowSelect = true, AllowEdit = false
			};
			// Nothing happens if the dialog is cancelled or returns no selection. Any exception
			// while adding is shown as a message box instead of being passed on.
			if (dir.ShowDialog() == true && dir.SelectedAuthorizedAgency != null)
				try
				{
					int newCustomerId = dir.SelectedAuthorizedAgency.Id;
					// The duplicate check is skipped when the AvailabilityApproveOrderByUser
					// parameter is on, so the same organization can then be added more than once.
					if (OrderApprovals.Any(x => x.CustomerId == newCustomerId) && !AvailabilityApproveOrderByUser)
					{
						DXMessageBox.Show("Выбранная организация уже добавлена", "Внимание", System.Windows.MessageBoxButton.OK,
							System.Windows.MessageBoxImage.Exclamation);
					}
					else
					{
						// newRow is not in the entity list yet. AddOrderApproval finds no match
						// for its Id and stores a separate entity built from its values.
						var newRow = GetNewOrderApproval();
						newRow.CustomerId = newCustomerId;
						newRow.CustomerName = dir.SelectedAuthorizedAgency.FullName;
						newRow.Actual = true;
						AddOrderApprovalRow(newRow);
						IsFinished = true;
					}
				}
				catch (Exception)
				{
					DXMessageBox.Show("Ошибка при выборе согласующей организации", "Внимание", System.Windows.MessageBoxButton.OK,
						System.Windows.MessageBoxImage.Exclamation);
				}
		}

		protected void DeleteApproval(OrderApprovalRowVM row)
		{
			if (row == null)
				return;
			if (DXMessageBox.Show("Вы действительно хотите удалить выбранную строку согласования?", "Внимание",
				    System.Windows.MessageBoxButton.YesNo,
				    System.Windows.MessageBoxImage.Question) ==
			    System.Windows.MessageBoxResult.Yes)
			{
				DeleteFromOrderApproval(row.OrderApprovalId);
				IsFinished = true;
			}
		}

		#endregion

		#region IErrorPage

		public void StartEditing()
		{
		}

		#endregion

		public void Dispose()
		{
		}

		public virtual void RefreshData()
		{
		}

		public bool SetEnabledBeforeProperty(string propertyName)
		{
			return true;
		}
	}
}
