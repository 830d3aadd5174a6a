using System;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Данные события смены состояния сущности: новое состояние
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(EntityState state)
        {
            State = state;
        }

        /// <summary>
        /// Новое состояние
        /// </summary>
        public EntityState State { get; private set; }
    }
}
