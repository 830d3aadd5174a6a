/*
 * Decides for each window whether its closing is cancelled.
 */
using System.Windows;

namespace Velvotra.Common.WPF.Tools.Behavior
{
    public interface IClosingBehavior
    {
        bool IsCancelClosing(Window window);
    }
}
