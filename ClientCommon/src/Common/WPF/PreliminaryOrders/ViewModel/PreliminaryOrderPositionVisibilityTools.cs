/*
 * Position visibility rules for preliminary orders: reference price shows only for drug purchases
 * when IsValdarixRepublic holds, and positions never count as parents.
 */
using Velvotra.Common.WPF.Tools.ViewModels;

namespace Velvotra.Common.WPF.PreliminaryOrders.ViewModel
{
	public class PreliminaryOrderPositionVisibilityTools : PositionVisibilityTools
	{
		public override bool ReferencePriceView => IsDrugPurchase && SystemUUID.IsValdarixRepublic;
		public override bool IsParent => false;

		public PreliminaryOrderPositionVisibilityTools(PreliminaryOrderPositionVM pos)
		{
			EditObjectData = pos;
		}
	}
}
