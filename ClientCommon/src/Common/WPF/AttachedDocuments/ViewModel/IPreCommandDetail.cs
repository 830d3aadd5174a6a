/*
 * Extends IPreCommand, which already includes ICommand, with an action name and a warning text.
 */
using Velvotra.Common.WPF.Tools.Command;
using System.Windows.Input;

namespace Velvotra.Common.WPF.AttachedDocuments.ViewModel
{
    public interface IPreCommandDetail : IPreCommand, ICommand
    {
        /// <summary>
        /// Наименование действия
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Предупреждение
        /// </summary>
        string Warning { get; }
    }
}
