namespace Velvotra.Common.WPF.Tools
{
	/// <summary>
	/// Интерфейс наличия сущности к национальному проекту
	/// </summary>
	public interface IHasNationalProject
	{
		/// <summary>
		/// Имеет отношение к национальному проекту
		/// </summary>
		bool? IsNationalProject();
	}
}
