namespace Velvotra.Common.WPF.Tools
{
	//Базовый класс для реализации свойств 
	public class BaseProperty
	{
		/// <summary>
		/// Pairs a name with a short value and a full value, all as strings.
		/// </summary>
		public string Name { get; set; }                  // Имя свойства
		public string Value { get; set; }                 // Значение свойства
		public string FullValue { get; set; }
	}
}
