// Written from its callers: the list of errors found in one competition (UC_Competitions, UC_ZMOCompetitions: the errors image of a row).
using System.Data;
using Velvotra.Common.WPF;

namespace Velvotra.Common.Competition
{
	public static class CompetitionErrorsDialog
	{
		/// <summary>
		/// Показывает ошибки торгов. Окно ошибки только показывает и ничего не меняет, поэтому
		/// возвращает false: список торгов перечитывать не нужно.
		/// </summary>
		public static bool Open(DataTable errors, int competitionId)
		{
			new DirectoryWindow("Ошибки в торгах (Id " + competitionId + ")", false, () => errors).ShowDialog();
			return false;
		}
	}
}
