// ReSharper disable once CheckNamespace
namespace Velvotra.Common.WPF.UserTaskTypes
{
	/// <summary>
	/// General starts at 1, so the default 0 is not a named kind; stored values depend on these
	/// numbers, so do not reorder them.
	/// </summary>
	public enum UserTaskTypeKinds
	{
		/// <summary>
		/// Для операторов и пользователей
		/// </summary>
		General = 1,

        /// <summary>
        /// Для бюджетных учреждений. Произвольные типы задач
        /// </summary>
        Custom,
    }
}
