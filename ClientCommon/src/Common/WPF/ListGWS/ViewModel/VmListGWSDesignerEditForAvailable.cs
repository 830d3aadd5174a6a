/*
 * Edit view model variant that hides five commands: each overriding property is get-only and never
 * assigned, so it returns null.
 */
using Velvotra.Common.WPF.ListGWS.DataModel;
using Velvotra.Common.WPF.Tools.PropertyAttribute;
using System.Windows;
using System.Windows.Input;

namespace Velvotra.Common.WPF.ListGWS.ViewModel
{
    /// <summary>
    /// The base class reaches ClickCommit and ClickRefresh only through null checks, and
    /// IsCancelClosing aborts through NonConfirmAbortAsync rather than ClickAbort, so closing
    /// during an operation can still abort it.
    /// </summary>
    public class VmListGWSDesignerEditForAvailable : VmListGWSDesignerEditCustom
    {
        /// <summary>Конструктор</summary>
        public VmListGWSDesignerEditForAvailable(ListGWSEntity source, AccessToMethodEdit accesses, bool isReadOnly = false) : base(source, accesses, isReadOnly) { }

        /// <summary>
        /// Смена статуса
        /// </summary>
        [Visibility(System.Windows.Visibility.Hidden)]
        public override ICommand ClickChangeStatus { get; }

        /// <summary>
        /// Откатить версию
        /// </summary>
        [Visibility(System.Windows.Visibility.Hidden)]
        public override ICommand ClickUnfixedVersionRollback { get; }

        /// <summary>
        /// Сохранить
        /// </summary>
        [Visibility(System.Windows.Visibility.Hidden)]
        public override ICommand ClickCommit { get; }

        /// <summary>
        /// Обновить
        /// </summary>
        [Visibility(System.Windows.Visibility.Hidden)]
        public override ICommand ClickRefresh { get; }

        /// <summary>
        /// Прервать
        /// </summary>
        [Visibility(System.Windows.Visibility.Hidden)]
        public override ICommand ClickAbort { get; }
    }
}
