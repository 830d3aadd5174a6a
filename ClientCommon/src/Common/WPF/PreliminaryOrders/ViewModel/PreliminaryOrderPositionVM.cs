// Written from its callers: a position of a preliminary order as the position rules
// (PreliminaryOrderPositionVisibilityTools, PreliminaryOrderPositionEditTools) read it; what the position does not carry
// (narcotic, mnn trade name, interchange, statuses) has its plainest value.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.PreliminaryOrders;
using Velvotra.Messages.Entities.TruCharacteristics.Views;

namespace Velvotra.Common.WPF.PreliminaryOrders.ViewModel
{
	/// <summary>Позиция предварительной заявки</summary>
	public class PreliminaryOrderPositionVM : IPositionVM
	{
		private readonly Position _position;
		private readonly PreliminaryOrderData _data;

		public PreliminaryOrderPositionVM(Position position, PreliminaryOrderData data)
		{
			_position = position;
			_data = data;
			Characteristics = new ObservableCollection<TruCharacteristicView>((position.Characteristics ?? Enumerable.Empty<Messages.Entities.TruCharacteristic>()).Select(c =>
			{
				var view = new TruCharacteristicView();
				view.Fill(c);
				return view;
			}));
			Medications = new ObservableCollection<DrugPurchasePositionVM>((position.Medications ?? Enumerable.Empty<Messages.Entities.DrugPurchasePosition>()).Select(m => new DrugPurchasePositionVM(m)));
			IsNumericQuantity = true;
		}

		public string Name { get { return _position.Name; } set { _position.Name = value; } }
		public int? TruId => _position.TruId;
		public int? OkpdId => _position.OkpdId;
		public ObservableCollection<TruCharacteristicView> Characteristics { get; }
		public string AddCharacteristicInfoReason => _position.AddCharacteristicInfoReason;
		public bool IsManualMnn => _position.IsManualMnn;
		public bool DrugPurchase => _position.DrugPurchase;
		public string CharacteristicProp { get; set; }
		public ObservableCollection<DrugPurchasePositionVM> Medications { get; }
		public int? ChangeReasonId { get; set; }
		public bool HasNumericAmount => _position.HasNumericAmount;
		public int? MnnId => _position.MnnId;
		public int? EnumOkeuId { get { return _position.EnumOkeuId; } set { _position.EnumOkeuId = value; } }
		/// <summary>Совместная закупка - по заявке</summary>
		public bool ForJointTrades => _data.Order.IsCooperativeCompetiton;
		public bool? IsJnvlp => _position.IsJnvlp;
		public bool? IsNarcotic => null;
		public bool UseMnnTradeName => false;
		public string MnnTradeName => null;
		public bool HasMedicalDevice => _position.HasMedicalDevice;
		public bool IsNew => _position.IsNew;
		public string Status => null;
		public int? RecipientId => _position.RecipientId;
		public bool EditByPermissions => true;
		public bool IsDrugInterchange => false;
		public string MnnGroupName => null;
		public decimal? Multiplicity => _position.Multiplicity;
		/// <summary>Позиции сохраняются вместе с заявкой (SavePreliminaryOrderData)</summary>
		public bool SaveToDataBase => false;
		public bool MedicalProduct => _position.MedicalProduct;
		public bool IsProductCompetitionGroup => _position.ProductCompetitionGroup;
		public bool Restriction878ImposibilityBanned => false;
		public bool IsNumericQuantity { get; set; }
		public bool IsTextQuantity { get; set; }
		public string QuantityText { get; set; }
		public bool IsParent { get; set; }
		public int? DeliveryWorkId { get; set; }
		public int? ParentPosId { get; set; }
		public bool ConstructionWorks => false;

		/// <summary>У позиции заявки своих статусов нет</summary>
		public Dictionary<string, string> GetNextStatus()
		{
			return new Dictionary<string, string>();
		}
	}
}
