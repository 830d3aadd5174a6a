using Velvotra.Common.WPF.Tools;
using System;
using System.Windows;

namespace Velvotra.Common.WPF.ListGWS.DataModel
{
    /// <summary>
    /// Lets the list control give up and take back its tables while it runs without a ViewModel.
    /// </summary>
    internal interface IListGWSBehaviorState
    {
        /// <summary>
        /// Текующее состояние
        /// </summary>
        BehaviorState StateControl { get; }

        /// <summary>
        /// Экспортировать данные
        /// </summary>
        Messages.ListGWSTable[] Export();

        /// <summary>
        /// Импортировать данные
        /// </summary>
        /// <param name="sources">Данные</param>
        Action<bool> Import(Messages.ListGWSTable[] sources);
    }
}
