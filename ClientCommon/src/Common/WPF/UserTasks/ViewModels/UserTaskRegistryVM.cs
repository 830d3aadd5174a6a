/*
 * Drives the user task registry screen. Loading fills the task list and the colour table through
 * two independent background fetches, and their results are applied on the UI thread. IsDataLoaded
 * becomes true only after both have finished, and it enables the refresh command. A background
 * loop started in the constructor polls the task count at a configured interval. Each change of
 * UserTaskCount, whether from a load or from polling, is reported through one callback, and
 * navigation requests are forwarded to the other.
 */
using DevExpress.Mvvm;
using Velvotra.Common.CustomEventArgs;
using Velvotra.Common.WPF.Tools.DXMessages;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Common.WPF.UserTasks.Service;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.UserTasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Velvotra.Common.WPF.UserTasks.ViewModels
{
    public class UserTaskRegistryVM : BaseViewModel
    {
        #region Fields
        private int _userTaskCount;
        #region CommandFields
        #endregion
        #region PropertyFields
        private bool _isMainDataLoaded;
        private bool _isAdditionalDataLoaded;
        private List<UserTaskColor> _colors;
        private Action<object, SourceLinkEventArgs> _goToSourceAction;
        private Action<int> _userTasksTab_CountNewNotifications;
        #endregion
        #region ServicesFields
        private readonly IUserTaskRegistryService _userTaskRegistryService;
        #endregion
        #endregion

        #region ConstructorsAndDestructor

        /// <summary>
        /// Both callbacks may be null, because every call to them is null-conditional. Polling
        /// starts here, as soon as the view model exists and before OnLoaded runs.
        /// </summary>
        public UserTaskRegistryVM(Action<object, SourceLinkEventArgs> goToAction, Action<int> userTasksTab_CountNewNotifications)
        {
            _userTaskRegistryService = new UserTaskRegistryService();
            #region CommandInit
            // Refresh can run only while IsDataLoaded is true, and Refresh itself clears
            // IsMainDataLoaded, so the command stays disabled until the new list arrives.
            RefreshCommand = new RelayCommand(x => Refresh(), y=>IsDataLoaded);
            OnLoadedCommand = new RelayCommand(x => OnLoaded());
            GoToSourceCommand = new RelayCommand(x => GoToSource(x as UserTaskVM));
            #endregion
            _goToSourceAction = goToAction;
            _userTasksTab_CountNewNotifications = userTasksTab_CountNewNotifications;
            Task.Factory.StartNew(()=>InfinityUserTaskCountCheck());
        }
        #endregion

        #region Properties
        #region Services

        protected virtual IMessageBoxService MessageBoxService
        {
            get
            {
                return _userTaskRegistryService.MessageBoxService;
            }
        }
        #endregion
        #region CommandProperties
        public ICommand RefreshCommand { get; }
        public ICommand OnLoadedCommand { get; }

        public ICommand GoToSourceCommand { get; }
        #endregion

        #region PropertiesWithOnlyChanged

        public bool IsDataLoaded
        {
            get
            {
                return IsMainDataLoaded && IsAdditionalDataLoaded;
            }
        }
        public bool IsMainDataLoaded
        {
            get
            {
                return _isMainDataLoaded;
            }

            set
            {
                _isMainDataLoaded = value;
                OnPropertyChanged();
                // IsDataLoaded is derived from this flag and has no setter of its own, so its
                // change is raised here as well.
                OnPropertyChanged("IsDataLoaded");
            }
        }

        public bool IsAdditionalDataLoaded
        {
            get
            {
                return _isAdditionalDataLoaded;
            }

            set
            {
                _isAdditionalDataLoaded = value;
                OnPropertyChanged();
                OnPropertyChanged("IsDataLoaded");
            }
        }

        public int UserTaskCount
        {
            get
            {
                return _userTaskCount;
            }

            set
            {
                // Only a real change reaches the callback. The poller assigns this from a
                // background thread, and in that case the callback runs on that thread.
                if (_userTaskCount != value)
                {
                    _userTaskCount = value;
                    _userTasksTab_CountNewNotifications?.Invoke(UserTaskCount);
                }
            }
        }
        public List<UserTaskColor> Colors
        {
            get
            {
                return _colors;
            }

            set
            {
                _colors = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region PropertiesWithOnPropertyChanged  
        public ObservableCollection<UserTaskVM> UserTasks { get; set; } =
            new ObservableCollection<UserTaskVM>();
        #endregion
        #endregion

        #region Methods
        protected void OnLoaded()
        {
            // The two fetches run in parallel and may finish in either order.
            // FromCurrentSynchronizationContext runs both continuations on the thread that called
            // OnLoaded, so the call must come from the UI thread for the collection and property
            // updates.
            Task.Factory.StartNew(() => _userTaskRegistryService.Refresh()).ContinueWith(c => SetData(c.Result),TaskScheduler.FromCurrentSynchronizationContext());

            Task.Factory.StartNew(() => _userTaskRegistryService.GetAddionalData()).ContinueWith(c => SetAddionalData(c.Result), TaskScheduler.FromCurrentSynchronizationContext());
        }

        protected void Refresh()
        {
            // Only the task list is reloaded; the colour table loaded by OnLoaded is kept.
            IsMainDataLoaded = false;
            Task.Factory.StartNew(() => _userTaskRegistryService.Refresh()).ContinueWith(c => SetData(c.Result), TaskScheduler.FromCurrentSynchronizationContext());
        }

        protected void SetData(IEnumerable<UserTaskVM> startData)
        {
            // Null means the service caught an exception. The flag is still set, so IsDataLoaded
            // can become true again and Refresh is re-enabled.
            if (startData == null)
            {
                MessageBoxService?.ShowMessage("Произошла ошибка получения данных!", "Ошибка",
                    MessageButton.OK, MessageIcon.Error);
                IsMainDataLoaded = true;
                return;
            }

            // The existing collection is cleared and refilled rather than replaced, so bindings
            // keep the same instance. Enumerating startData here is also when the UserTaskVM
            // objects are built.
            UserTasks = UserTasks ?? new ObservableCollection<UserTaskVM>();
            UserTasks.Clear();
            foreach (var tmp in startData)
            {
                UserTasks.Add(tmp);
            }

            // The count from a full load overrides the last polled count, and it notifies the
            // callback only if the value differs.
            UserTaskCount = UserTasks.Count;
            IsMainDataLoaded = true;
        }

        protected void SetAddionalData(UserTaskRegistryAdditionalData additionalData)
        {
            if (additionalData == null)
            {
                MessageBoxService?.ShowMessage("Произошла ошибка получения данных!", "Ошибка",
                    MessageButton.OK, MessageIcon.Error);
                IsAdditionalDataLoaded = true;
                return;
            }

            // A missing colour list becomes empty, so the converter then falls back to Transparent
            // for every task.
            Colors = additionalData.Colors ?? new List<UserTaskColor>();

            IsAdditionalDataLoaded = true;
        }

        protected virtual void GoToSource(UserTaskVM userTaskVM)
        {
            // Both sources use the task's SourceId but differ in type: the first takes the entity
            // type and the second the navigation entity type.
            _goToSourceAction?.Invoke(this,
                new SourceLinkEventArgs(
                    new EntitySource(userTaskVM.SourceId,
                                     userTaskVM.EntitySourceTypeId),
                    new EntitySource(userTaskVM.SourceId,
                                     userTaskVM.NavigationSourceTypeId)));
        }

        private void InfinityUserTaskCountCheck()
        {
            // A missing parameter gives 0, which skips polling entirely. The value is read again
            // on every pass, so setting it to 0 or removing it ends the loop.
            var getRegistryUserTaskCountPeriodInMinutes = Parameters.Instance.Contains("GetRegistryUserTaskCountPeriodInMinutes")
                ? Convert.ToInt32(Parameters.Instance.GetValue("GetRegistryUserTaskCountPeriodInMinutes"))
                : 0;
            // The first poll comes five seconds after construction.
            Thread.Sleep(5000);
            while (getRegistryUserTaskCountPeriodInMinutes > 0)
            {
                UserTaskCount = _userTaskRegistryService.GetRegistryUserTaskCount();
                getRegistryUserTaskCountPeriodInMinutes = Parameters.Instance.Contains("GetRegistryUserTaskCountPeriodInMinutes")
                    ? Convert.ToInt32(Parameters.Instance.GetValue("GetRegistryUserTaskCountPeriodInMinutes"))
                    : 0;
                // The period is in minutes: a value of 2 sleeps 120000 ms between polls. Each
                // count is fetched before the wait.
                Thread.Sleep(getRegistryUserTaskCountPeriodInMinutes * 60000);
            }
        }

        #endregion
    }
}
