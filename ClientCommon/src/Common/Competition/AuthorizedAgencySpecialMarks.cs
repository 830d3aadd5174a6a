// Written from its caller: the special values of a competition's AuthorizedAgencyId (UC_Competitions).
namespace Velvotra.Common
{
	public static class AuthorizedAgencySpecialMarks
	{
		/// <summary>
		/// Торги размещаются заказчиком самостоятельно (в выборе органа -1 - «самостоятельно», см. CompetitionParametersEditorForm)
		/// </summary>
		public const int SelfPlacement = -1;
	}
}
