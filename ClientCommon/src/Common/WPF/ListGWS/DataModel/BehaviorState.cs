using System.Windows;

namespace Velvotra.Common.WPF.ListGWS.DataModel
{
    /// <summary>
    /// State of the list control with respect to its ViewModel.
    /// </summary>
    public enum BehaviorState
    {
        /// <summary>
        /// Настройки по умолчанию на основе ContextualMenu
        /// </summary>
        Default = 0,

        /// <summary>
        /// Проинициализировался и ожидает ViewModel
        /// </summary>
        Available = 1,

        /// <summary>
        /// Автономный режим (без ViewModel)
        /// Может быть реализован (Export/Import MasterForm)
        /// </summary>
        Alone = 2,
    }
}
