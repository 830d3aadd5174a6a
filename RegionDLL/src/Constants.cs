namespace Velvotra.RegionDLL
{
	public class Constants
	{
		/// <summary>
		/// Region identifiers that can be compared with the guid passed to
		/// CreateCompetitionDocumentData.
		/// </summary>
		public class SystemUUID
		{
			/// <summary>
			/// Бурятия
			/// </summary>
			public const string Buriat = "BE64BBC4-D4D7-6C72-C35682A544B9BD65";

			/// <summary>
			/// Улан-Уде
			/// </summary>
			public const string UlanUde = "4BF775D1-8426-46D0-80D8-70AF7407738B";

			/// <summary>
			/// Кемерово
			/// </summary>
			public const string Kemerovo = "BE64BBA5-0158-8C77-1ACD4350151F1605";

			/// <summary>
			/// Чита
			/// </summary>
			public const string Chita = "BE64BBF3-ADD9-70AD-CC293F9CD5F3446A";

			/// <summary>
			/// Хакасия
			/// </summary>
			public const string Khakasia = "BE64BBE3-9A7E-2AFE-BE2DB6952B377A22";
		}
	}
}
