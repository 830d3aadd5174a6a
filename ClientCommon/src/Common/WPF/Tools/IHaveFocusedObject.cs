namespace Velvotra.Common.WPF.Tools
{
	/// <summary>
	/// A container that moves the focus between its items.
	/// </summary>
	public interface IHaveFocusedObject
	{
		/// <summary>
		/// Устанавливает фокус на обьект
		/// </summary>
		/// <param name="newFocusedObject">новый обьект</param>
		void SetFocus(IFocusedObject newFocusedObject);

		/// <summary>
		/// Устанавливает фокус
		/// </summary>
		int SetFocus(int index);
	}
}
