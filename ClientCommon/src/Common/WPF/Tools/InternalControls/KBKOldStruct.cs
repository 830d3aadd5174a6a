/*
 * Holds the six text parts of a КБК as public fields and joins the non-empty ones, in field order,
 * into KBKTextValue when SetKBKValue is called; the combined value changes only when that method
 * runs.
 */
using System.Collections.Generic;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
	public struct KBKOldStruct
	{
		public string CustomerCodeTextValue;
		public string FunctionalClassificationTextValue;
		public string TargetArticleTextValue;
		public string CostsTypeTextValue;
		public string KOSGUTextValue;
		public string AdditionalClassificationTextValue;
		/// <summary>
		/// Result field, overwritten by SetKBKValue.
		/// </summary>
		public string KBKTextValue;

		/// <summary>
		/// Формирует полное наименование КБК.
		/// </summary>
		public void SetKBKValue()
		{
			List<string> objList = new List<string>();
			if (CustomerCodeTextValue != string.Empty)
			{
				objList.Add(CustomerCodeTextValue);
			}
			if (FunctionalClassificationTextValue != string.Empty)
			{
				objList.Add(FunctionalClassificationTextValue);
			}
			if (TargetArticleTextValue != string.Empty)
			{
				objList.Add(TargetArticleTextValue);
			}
			if (CostsTypeTextValue != string.Empty)
			{
				objList.Add(CostsTypeTextValue);
			}
			if (KOSGUTextValue != string.Empty)
			{
				objList.Add(KOSGUTextValue);
			}
			if (AdditionalClassificationTextValue != string.Empty)
			{
				objList.Add(AdditionalClassificationTextValue);
			}
			// Parts are separated by single spaces, e.g. customer code "075", KOSGU "226" and the
			// rest empty give "075 226"; all empty gives an empty string.
			KBKTextValue = string.Join(" ", objList.ToArray());
		}
	}
}
