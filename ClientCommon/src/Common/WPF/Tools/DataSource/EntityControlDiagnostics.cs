using System;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Элемент управления с сохранением и обновлением через CommitEx/RefreshEx в фоне;
    /// действие, которое они вернут, выполняется в основном потоке с признаком успеха
    /// </summary>
    public abstract class EntityControlDiagnostics<TEntity> : EntityControlWorker<TEntity>
        where TEntity : IEntityCustom
    {
        protected EntityControlDiagnostics(TEntity entity) : base(entity)
        {
        }

        /// <summary>
        /// Текст операции сохранения
        /// </summary>
        public string InfCommit { get; set; }

        /// <summary>
        /// Текст операции обновления
        /// </summary>
        public string InfRefresh { get; set; }

        protected abstract bool CommitEx(ref Action<bool> doWordMainThread);

        protected abstract bool RefreshEx(ref Action<bool> doWordMainThread);

        public override void CommitAsync()
        {
            Run(InfCommit, (ref Action<bool> a) => CommitEx(ref a), OnCommitAsyncCompleted);
        }

        public override void RefreshAsync()
        {
            Run(InfRefresh, (ref Action<bool> a) => RefreshEx(ref a), OnRefreshAsyncCompleted);
        }

        private delegate bool WorkEx(ref Action<bool> doWordMainThread);

        private void Run(string info, WorkEx work, Action<bool> completed)
        {
            Action<bool> doWordMainThread = null;
            ExecuteAsync(info, () => work(ref doWordMainThread), (success, result) =>
            {
                var isSuccessful = success && result;
                doWordMainThread?.Invoke(isSuccessful);
                completed(isSuccessful);
            });
        }
    }
}
