// Written from its callers (declared nowhere in the first commit): the names of the preliminary order document in messages and titles.
namespace Velvotra.Common.WPF.PreliminaryOrders.ViewModel
{
	/// <summary>Предварительная заявка: наименования документа в падежах</summary>
	public class PreliminaryOrderVM
	{
		public const string NominativeName = "Предварительная заявка";
		public const string GenitiveName = "предварительной заявки";
		public const string GenitiveNames = "предварительных заявок";
		public const string AccusativeName = "предварительную заявку";
	}
}
