using System;
using System.Windows.Input;

namespace Velvotra.Common.WPF.Tools.Command
{
    /// <summary>
    /// Команда-предшественник: выполняется сама, затем передаёт управление команде Callback.
    /// IsRequired решает: true - выполнить и передать дальше, false - сразу передать дальше, null - не выполнять ничего.
    /// </summary>
    public class DelegatePreCommand : DelegateCommand, IPreCommand
    {
        public DelegatePreCommand(Action<object> execute, Func<object, bool> canExecute = null)
            : base(execute, canExecute)
        {
        }

        public ICommand Callback { get; set; }

        public DelegateRequiredExecute<IPreCommand> IsRequired { get; set; }

        public override void Execute(object parameter)
        {
            Execute(parameter, Callback);
        }

        public void Execute(object parameter, ICommand callback)
        {
            var required = IsRequired == null ? true : IsRequired(this, callback as IPreCommand, this);
            if (required == null) return;
            if (required == true) base.Execute(parameter);
            if (callback != null && callback.CanExecute(parameter))
                callback.Execute(parameter);
        }
    }
}
