using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.FullOrderDataFolder.InterdepartmentalCommissions;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel.OrderApprovals
{
	/// <summary>
	/// Члены рабочей группы или межведомственной комиссии заказа (тип задает, какой список заказа правится).
	/// </summary>
	public class InterdepartmentalCommissionVM : BaseViewModel
	{
		public event Action<string> StateChanged;

		private bool _isFinished;

		public InterdepartmentalCommissionVM(List<InterdepartmentalCommission> members, List<MyItems> posts, int orderId,
			string title, ComissionTypes commissionType)
		{
			_members = members ?? new List<InterdepartmentalCommission>();
			Posts = posts;
			OrderId = orderId;
			Title = title;
			CommissionType = commissionType;
			// Удаленные члены остаются в списке заказа для сохранения, но не показываются.
			foreach (var member in _members.Where(x => !x.IsDeleted))
				Members.Add(member);
		}

		private readonly List<InterdepartmentalCommission> _members;

		public ObservableCollection<InterdepartmentalCommission> Members { get; } = new ObservableCollection<InterdepartmentalCommission>();

		public List<MyItems> Posts { get; }

		public int OrderId { get; }

		public string Title { get; }

		public ComissionTypes CommissionType { get; }

		/// <summary>
		/// Состав пройден: раздел узнает об этом по StateChanged с именем элемента.
		/// </summary>
		public bool IsFinished
		{
			get => _isFinished;
			set
			{
				_isFinished = value;
				OnPropertyChanged(nameof(IsFinished));
				if (value)
					StateChanged?.Invoke(Title);
			}
		}
	}
}
