/*
 * Callback given a lookup combo box and a value, returning an object.
 */
namespace Velvotra.Common.WPF.Tools.InternalControls
{
	public delegate object UpdateFilter(UC_LookupComboBox control, object value);
}
