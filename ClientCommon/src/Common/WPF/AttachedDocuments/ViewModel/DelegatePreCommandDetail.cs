/*
 * Adds a name and a warning text to the pre-command type. It also adds a chaining helper that lets
 * callers write the required check against IPreCommandDetail instead of the base types.
 */
using Velvotra.Common.WPF.Tools.Command;
using System;

namespace Velvotra.Common.WPF.AttachedDocuments.ViewModel
{
    public class DelegatePreCommandDetail
        : DelegatePreCommand
        , IPreCommandDetail
    {
        public DelegatePreCommandDetail(Action<object> execute, Func<object, bool> canExecute = null)
            : base(execute, canExecute)
        {
        }

        public string Name { set; get; }
        public string Warning { set; get; }
    }

    public static class DelegatePreCommandDetailHelper
    {
        public static IPreCommandDetail SetRequired(this IPreCommandDetail command, DelegateRequiredExecute<IPreCommandDetail> required)
        {
            // The casts throw if either command is not an IPreCommandDetail; a null passes through
            // as null.
            command.IsRequired = (s, cmd, precmd) => required(s, (IPreCommandDetail)cmd, (IPreCommandDetail)precmd);
            // Returns the same instance so calls can be chained.
            return command;
        }
    }
}
