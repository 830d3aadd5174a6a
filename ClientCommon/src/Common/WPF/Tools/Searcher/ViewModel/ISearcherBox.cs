/*
 * Search box with a settable NullText string.
 */
namespace Velvotra.Common.WPF.Tools.Searcher.ViewModel
{
	public interface ISearcherBox
	{
		string NullText { get; set; }
	}
}
