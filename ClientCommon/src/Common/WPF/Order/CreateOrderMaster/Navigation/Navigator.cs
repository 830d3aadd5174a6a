/*
 * Tracks the current wizard page and two flags, and raises StateChanged after every assignment so
 * listeners can refresh. Switching pages deselects the old page, then activates, selects and
 * starts editing on the new one.
 */
using System;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Navigation
{
    /// <summary>
    /// Переключение страниц мастера: новая страница становится активной и выбранной и начинает редактирование,
    /// прежняя перестает быть выбранной; любое изменение состояния сообщается событием StateChanged.
    /// </summary>
    public class Navigator : INavigator
    {
        private IMasterItem _currentViewModel;
        private bool _inProcess;
        private bool _autoChange;

        public event Action StateChanged;

        public IMasterItem CurrentViewModel
        {
            get => _currentViewModel;
            set
            {
                // Only IsSelected is cleared on the previous page; its IsActive stays true, so
                // pages already visited remain active.
                if (_currentViewModel != null)
                    _currentViewModel.IsSelected = false;

                _currentViewModel = value;

                if (_currentViewModel != null)
                {
                    _currentViewModel.IsActive = true;
                    _currentViewModel.IsSelected = true;
                    // This runs on every assignment. Reassigning the current page deselects it,
                    // then selects it again and restarts its editing.
                    _currentViewModel.StartEditing();
                }

                // StateChanged is raised even when the value did not change or was set to null.
                StateChanged?.Invoke();
            }
        }

        public bool InProcess
        {
            get => _inProcess;
            set
            {
                _inProcess = value;
                StateChanged?.Invoke();
            }
        }

        public bool AutoChange
        {
            get => _autoChange;
            set
            {
                _autoChange = value;
                StateChanged?.Invoke();
            }
        }
    }
}
