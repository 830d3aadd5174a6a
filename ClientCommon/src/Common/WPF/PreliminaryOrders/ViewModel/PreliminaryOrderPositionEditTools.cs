/*
 * Position edit-rights helper that binds a preliminary order position view model as the edited
 * object.
 */
using Velvotra.Common.WPF.Tools.ViewModels;

namespace Velvotra.Common.WPF.PreliminaryOrders.ViewModel
{
	public class PreliminaryOrderPositionEditTools : PositionAllowEditTools
	{
		public PreliminaryOrderPositionEditTools(PreliminaryOrderPositionVM pos)
		{
			EditObjectData = pos;
		}
	}
}
