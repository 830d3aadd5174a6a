/*
 * Builds and parses a composite budget code from fixed-width parts: department 3 characters,
 * section 4, task 10, expenditure type 3, KOSGU 3, then an optional tail of any length.
 * SetKBKValue joins the parts and pads empty ones with '*'. SplitCode reverses this by position.
 * As a struct, both methods change the instance they are called on, so a call on a copy, such as a
 * property value, leaves the original unchanged.
 */
namespace Velvotra.Common.WPF.Tools
{
	public struct KBKDataStruct
	{
		public string DepartmentTextValue;
		public string SectionTextValue;
		public string TypeExpenditureTextValue;
		public string TaskTextValue;
		public string KOSGUTextValue;
        public string AdditionKLTextValue;
		public string KBKTextValue;

		/// <summary>
		/// Записать код КБК из частей подразделу,раздела,бюджетной статьи,вида расходов и КОСГУ
		/// </summary>
		public void SetKBKValue()
		{
			if (string.IsNullOrEmpty(DepartmentTextValue) && string.IsNullOrEmpty(SectionTextValue) && string.IsNullOrEmpty(TaskTextValue) && string.IsNullOrEmpty(TypeExpenditureTextValue) && string.IsNullOrEmpty(KOSGUTextValue))
			{
				KBKTextValue = string.Empty;
			}
			// Each empty part becomes asterisks of its width, and trailing asterisks are trimmed.
			// Department "905" with section "0702" gives "9050702", and an empty department before
			// section "0702" gives "***0702". Non-empty parts are used as given, so a part of the
			// wrong length shifts every later position that SplitCode reads.
			KBKTextValue = ((string.IsNullOrEmpty(DepartmentTextValue) ? "***" : DepartmentTextValue) + (string.IsNullOrEmpty(SectionTextValue) ? "****" : SectionTextValue) + (string.IsNullOrEmpty(TaskTextValue) ? "**********" : TaskTextValue) + (string.IsNullOrEmpty(TypeExpenditureTextValue) ? "***" : TypeExpenditureTextValue) + (string.IsNullOrEmpty(KOSGUTextValue) ? "***" : KOSGUTextValue) + (string.IsNullOrEmpty(AdditionKLTextValue) ? "" : AdditionKLTextValue)).TrimEnd('*');
		}
		/// <summary>
		/// Разделить код КБК на составляющие части
		/// </summary>
		public void SplitCode()
		{
			// All parts are cleared first, so a blank or short code leaves the parts it does not
			// reach empty.
			DepartmentTextValue = SectionTextValue = TaskTextValue = TypeExpenditureTextValue = KOSGUTextValue = AdditionKLTextValue = string.Empty;
			if (!string.IsNullOrWhiteSpace(KBKTextValue))
			{
				// Each length check stops at the last part the code reaches. "***0702" gives an
				// empty department, section "0702" and, because it is exactly 7 long, an empty
				// task.
				if (KBKTextValue.Length < 3)
				{
					DepartmentTextValue = KBKTextValue.Trim('*');
					return;
				}
				DepartmentTextValue = KBKTextValue.Substring(0, 3).Trim('*');
				if (KBKTextValue.Length < 7)
				{
					SectionTextValue = KBKTextValue.Substring(3).Trim('*');
					return;
				}
				SectionTextValue = KBKTextValue.Substring(3, 4).Trim('*');
				if (KBKTextValue.Length < 17)
				{
					TaskTextValue = KBKTextValue.Substring(7).Trim('*');
					return;
				}
				TaskTextValue = KBKTextValue.Substring(7, 10).Trim('*');
				if (KBKTextValue.Length < 20)
				{
					TypeExpenditureTextValue = KBKTextValue.Substring(17).Trim('*');
					return;
				}
                TypeExpenditureTextValue = KBKTextValue.Substring(17, 3).Trim('*');
				if (KBKTextValue.Length < 23)
				{
					KOSGUTextValue = KBKTextValue.Substring(20).Trim('*');
                    return;
				}
                KOSGUTextValue = KBKTextValue.Substring(20, 3).Trim('*');

                // Everything past position 23 becomes the tail part.
                if (KBKTextValue.Length > 23)
                {
                    AdditionKLTextValue = KBKTextValue.Substring(23).Trim('*');
                }
			}
		}
	}
}
