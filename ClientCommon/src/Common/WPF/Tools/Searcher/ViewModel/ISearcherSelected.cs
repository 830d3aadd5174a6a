/*
 * Selectable search item that also raises property-change notifications.
 */
using System.ComponentModel;

namespace Velvotra.Common.WPF.Tools.Searcher.ViewModel
{
    public interface ISearcherSelected: INotifyPropertyChanged
    {
        bool IsSelected { get; set; }
    }
}
