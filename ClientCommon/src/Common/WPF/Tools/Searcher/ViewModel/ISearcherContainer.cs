/*
 * Search container exposing a read-only Tag, Name and Desc.
 */
namespace Velvotra.Common.WPF.Tools.Searcher.ViewModel
{
	public interface ISearcherContainer
	{
		object Tag { get; }
		string Name { get; }
		string Desc { get; }
	}
}
