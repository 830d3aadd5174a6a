/*
 * Tree node with a notifying IsExpanded and an ExpandedParent call.
 */
using System.ComponentModel;

namespace Velvotra.Common.WPF.Tools.TreeList
{
	public interface ITreeListExpanded: INotifyPropertyChanged
    {
        bool IsExpanded { get; set; }

        void ExpandedParent();
    }
}
