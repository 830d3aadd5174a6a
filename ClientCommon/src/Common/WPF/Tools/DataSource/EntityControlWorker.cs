using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Элемент управления сущностью: выполняет работу с сервером в фоне и сообщает о ходе через Status и IsExecute
    /// </summary>
    public abstract class EntityControlWorker<TEntity> : IEntityControlCustom, IEntityControlFactory<TEntity>
        where TEntity : IEntityCustom
    {
        private BackgroundWorker _worker;
        private string _status;

        protected EntityControlWorker(TEntity entity)
        {
            Entity = entity;
            if (entity != null)
                entity.Control = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event AsyncCompletedEventHandler CommitAsyncCompleted;
        public event AsyncCompletedEventHandler RefreshAsyncCompleted;

        public TEntity Entity { get; private set; }

        /// <summary>
        /// Текст о текущей операции
        /// </summary>
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Выполняется фоновая операция
        /// </summary>
        public bool IsExecute => _worker != null;

        /// <summary>
        /// Какие записи затрагивает обновление
        /// </summary>
        protected Func<IEntityCustom, bool> ConditionToUpdate { get; set; }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Запрошена отмена фоновой операции
        /// </summary>
        public bool HasCancellation()
        {
            return _worker?.CancellationPending == true;
        }

        /// <summary>
        /// Запускает работу в фоне; пока она идёт, новая не запускается
        /// </summary>
        protected void ExecuteAsync(DoWorkEventHandler doWork, Action<object, RunWorkerCompletedEventArgs> runWorkerCompleted)
        {
            if (_worker != null) return;
            var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            worker.DoWork += doWork;
            worker.RunWorkerCompleted += (s, e) =>
            {
                _worker = null;
                OnPropertyChanged(nameof(IsExecute));
                runWorkerCompleted?.Invoke(s, e);
            };
            _worker = worker;
            OnPropertyChanged(nameof(IsExecute));
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Выполняет метод в фоне с текстом info в Status; по завершении передаёт признак успеха и результат
        /// </summary>
        public void ExecuteAsync<TResult>(string info, Func<TResult> method, Action<bool, TResult> runWorkerCompleted)
        {
            Status = info + "...";
            ExecuteAsync((s, e) => e.Result = method(), (s, e) =>
            {
                var success = e.Error == null && !e.Cancelled;
                Status = success ? null : info + ": " + (e.Error?.Message ?? "отменено");
                runWorkerCompleted?.Invoke(success, success ? (TResult)e.Result : default(TResult));
            });
        }

        public abstract void CommitAsync();

        public abstract void RefreshAsync();

        public void CancelAsync()
        {
            _worker?.CancelAsync();
        }

        protected void OnCommitAsyncCompleted(bool isSuccessful)
        {
            CommitAsyncCompleted?.Invoke(this, new AsyncCompletedEventArgs(isSuccessful));
        }

        protected void OnRefreshAsyncCompleted(bool isSuccessful)
        {
            RefreshAsyncCompleted?.Invoke(this, new AsyncCompletedEventArgs(isSuccessful));
        }

        /// <summary>
        /// Элемент управления того же типа для другой сущности
        /// </summary>
        public virtual IEntityControlCustom CreateNew(TEntity entity)
        {
            return (IEntityControlCustom)Activator.CreateInstance(GetType(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { entity }, null);
        }
    }
}
