/*
 * Search box extended with a settable ClickViewDetail command.
 */
using System.Windows.Input;

namespace Velvotra.Common.WPF.Tools.Searcher.ViewModel
{
	public interface ISearcherPage : ISearcherBox
	{
		ICommand ClickViewDetail { get; set; }
	}
}
