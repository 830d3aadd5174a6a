/*
 * Command with a follow-up Callback, an Execute that takes one directly, and an IsRequired
 * delegate returning a nullable bool.
 */
using System.Windows.Input;

namespace Velvotra.Common.WPF.Tools.Command
{
    public delegate bool? DelegateRequiredExecute<T>(object sender, T command, T precommand) where T : ICommand;

    public interface IPreCommand : ICommand
    {
        ICommand Callback { get; set; }
        void Execute(object parameter, ICommand callback);
        DelegateRequiredExecute<IPreCommand> IsRequired { get; set; }
    }
}
