namespace Velvotra.Controls
{
	/// <summary>
	/// Вид фильтра DataGridTableStyleWithFilter (Standart снимается при очистке, остальные остаются)
	/// </summary>
	public enum FilterType
	{
		Standart,
		Backgraund,
		Boolean,
		DataColumnValue
	}
}
