/*
 * Internal settable ParentID for objects linked to a parent.
 */
namespace Velvotra.Common.WPF.Tools
{
	internal interface IHaveParent
	{
		int ParentID { get; set; }
	}
}
