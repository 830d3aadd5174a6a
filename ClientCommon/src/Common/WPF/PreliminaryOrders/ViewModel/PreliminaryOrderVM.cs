// Written from its callers: the names of the preliminary order document in messages and titles;
// the instance half is what PreliminaryOrderVisibilityTools reads of the order being edited.
using System.Collections.Generic;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.PreliminaryOrders;

namespace Velvotra.Common.WPF.PreliminaryOrders.ViewModel
{
	/// <summary>Предварительная заявка: наименования документа в падежах</summary>
	public class PreliminaryOrderVM
	{
		public const string NominativeName = "Предварительная заявка";
		public const string GenitiveName = "предварительной заявки";
		public const string GenitiveNames = "предварительных заявок";
		public const string AccusativeName = "предварительную заявку";

		private readonly PreliminaryOrderData _data;
		private List<Competition_TypeTable> _competitionTypes;

		public PreliminaryOrderVM(PreliminaryOrderData data)
		{
			_data = data;
		}

		public int? CompetitionType => _data.Order.CompetitionType;
		public int? TradePlatformId => _data.Order.TradePlatformId;
		public string Owner => _data.Order.Owner;
		public bool DrugPurchase => _data.Order.DrugPurchase;

		public PlacingWay[] PlacingWays => Catalogs.PlacingWays;

		/// <summary>Виды закупок с признаком электронной процедуры (из видов торгов, Id вида торгов = код вида закупки)</summary>
		public List<Competition_TypeTable> CompetitionTypes
		{
			get
			{
				return _competitionTypes ?? (_competitionTypes = ServerProxyCommon.Instance.GetTradeTypes()
					.Select(t => new Competition_TypeTable { Competition_Type = t.Id, Competition_Type_Text = t.Name, IsElectronic = t.IsElectronic }).ToList());
			}
		}

		/// <summary>Шаблоны шапки: справочники заявки их не передают</summary>
		public List<PlanHeadTemplate> HeadTemplates { get; } = new List<PlanHeadTemplate>();
	}
}
