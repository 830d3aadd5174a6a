/*
 * Wizard navigation state: the current master page, two flags and a change event.
 */
using System;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Navigation
{
    public interface INavigator
    {
        IMasterItem CurrentViewModel { get; set; }
        bool InProcess { get; set; }
        bool AutoChange { get; set; }

        event Action StateChanged;
    }
}
