/*
 * Switches the master's current page to the item passed as the command parameter, but only for an
 * active item. CanExecuteChanged is tied to CommandManager.RequerySuggested, so WPF re-queries
 * CanExecute on its usual triggers.
 */
using System;
using System.Windows.Input;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Navigation;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Command
{
    public class UpdateCurrentCreateOrderItemVMCommand : ICommand
    {
        #region Fields

        private readonly INavigator _navigator;

        #endregion

        #region Events

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion

        #region Constructors

        public UpdateCurrentCreateOrderItemVMCommand(INavigator navigator)
        {
            _navigator = navigator;
        }

        #endregion

        #region Methods

        public bool CanExecute(object parameter)
        {
            return parameter is IMasterItem item && item.IsActive;
        }

        public void Execute(object parameter)
        {
            var currPage = parameter as IMasterItem;
            var originalPage = _navigator.CurrentViewModel as IMasterOrderChecker;
            // The current page can veto the move only when the navigator is idle and not
            // auto-changing, and the target page is unfinished. CheckMasterPage is evaluated last,
            // so it runs only when all other conditions hold.
            if (   originalPage != null 
                && !_navigator.InProcess
                && !_navigator.AutoChange
                && currPage != null 
                && !currPage.IsFinished 
                && !originalPage.CheckMasterPage())
            {
                return;
            }

            if (currPage != null && !_navigator.InProcess)
            {
                _navigator.CurrentViewModel = (IMasterItem)parameter;
            }
        }

        #endregion
    }
}
