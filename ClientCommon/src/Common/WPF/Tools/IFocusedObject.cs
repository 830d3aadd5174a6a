/*
 * Marks an object whose focus flag can be read and set.
 */
namespace Velvotra.Common.WPF.Tools
{
	public interface IFocusedObject
	{
		bool IsFocused { get; set; }		
	}
}
