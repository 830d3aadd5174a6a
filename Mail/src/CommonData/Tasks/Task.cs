using System;

using Velvotra.Messages.Entities.MailObjects;

using System.ComponentModel;

namespace Velvotra.Mail.CommonData.Tasks
{
    // цель создания класса - возможность создания пачки операций с хранилищем данных
    // чтобы они выполнялись последовательно и хранилище данных при этом оставалось бы в корректном состоянии

    // любая задача привязана к ошибающейся с хранилищем или окнами приложения CommonData
    // любая задача представляет собой операцию, которая выполняется в отдельном потоке BackgroundWorker
    // после успешного выполнения CommonData распространяет сообщение об успешной задаче на окна приложения

    /// <summary>
    /// Базовый класс всех задач, требующих выполниться в отдельно созданном потоке
    /// </summary>
    public abstract class Task
    {
        #region ДЕЛЕГАТЫ
            #region ДЕЛЕГАТЫ СОБЫТИЙ
            /// <summary>
            /// Делегат события - совершена задача, которая может оповестить окна
            /// </summary>
            public delegate void TaskCompletedHandler(object sender, TaskCompletedEventArgs e);
            #endregion
        #endregion


        #region СВОЙСТВА
            #region МЕТОДЫ ДОСТУПА
            /// <summary>
            /// Потоск, в котором выполняется задача
            /// </summary>
            public BackgroundWorker BackgroundWorker
            {
                get 
                {
                    return _backgroundWorker;
                }
            }

            /// <summary>
            /// Данные программы-клиента электронной почты
            /// </summary>
            public CommonData CommonData
            {
                get
                {
                    return _commonData;
                }
            }
            #endregion
       
            #region ОСНОВЫ
            /// <summary>
            /// Поток, в котором выполняется задача (если не задано - задача не может быть выполнена)
            /// </summary>
            protected BackgroundWorker _backgroundWorker;

            /// <summary>
            /// Ссылка на данные о почтовой системе
            /// </summary>
            protected CommonData _commonData;
            #endregion
        #endregion


        #region СОБЫТИЯ
        /// <summary>
        /// Событие - окончание выполнения задачи для оповещения об этом окон
        /// </summary>
        public event TaskCompletedHandler TaskCompletedEvent;
        #endregion


        #region МЕТОДЫ
            #region СТАНДАРТНЫЕ МЕТОДЫ
            /// <summary>
            /// Стандартное присвоение данных при создании задачи
            /// </summary>
            /// <param name="backgroundWorker">Поток выполнения (всегда создаётся новый)</param>
            /// <param name="commonData">Данные о клиенте почты</param>
            protected void assign(BackgroundWorker backgroundWorker, CommonData commonData)
            {
                // The passed-in worker is always discarded and replaced by a fresh one, so every
                // call gets its own worker with this task's handlers attached exactly once.
                backgroundWorker = new BackgroundWorker();
                _backgroundWorker = backgroundWorker;
                // Progress reporting must stay enabled: subclasses use ReportProgress codes to run
                // work on the thread that started the worker, and ReportProgress throws without
                // it.
                _backgroundWorker.WorkerReportsProgress = true;
                _backgroundWorker.WorkerSupportsCancellation = false;
                _backgroundWorker.DoWork += BackGroundWorker_DoWork;
                _backgroundWorker.ProgressChanged += BackGroundWorker_ProgressChanged;
                _backgroundWorker.RunWorkerCompleted += BackGroundWorker_RunWorkerCompleted;

                // Every subclass constructor calls assign first, so _commonData is set before any
                // DoWork runs.
                _commonData = commonData;
            }
            #endregion


            #region ВИРТУАЛЬНЫЕ МЕТОДЫ
            /// <summary>
            /// Используется в функции Execute. Содержит код, который выполняется в потоке _backgroundWorker
            /// </summary>
            public abstract void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e);

            /// <summary>
            /// Реагирует на сообщения об изменении состояния задачи для того, чтобы вызывавший задачу мог получить промежуточную информацию
            /// </summary>
            public abstract void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e);

            /// <summary>
            /// Позволяет выполнить какие-либо действия после окончания задачи - будет выполнен до оповещения окон об окончании
            /// </summary>
            public virtual void PostDoings() { }

            /// <summary>
            /// Вызывается после окончания выполнения задачи в фоновом потоке _backgroundWorker
            /// </summary>
            public virtual void BackGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // The message is built on the completion side, so GetDescription must be usable
                // there as well as in DoWork.
                string message = "";
                bool wasError = false;
                // An exception thrown in DoWork arrives here as e.Error rather than escaping, so
                // throwing is how subclasses report failure.
                if (e.Error != null) // произошла ошибка в таске - сообщаем об этом наверх
                {
                    message = String.Format("Операция \"{0}\" : {1}", this.GetDescription(), e.Error.Message);
                    wasError = true;
                }
                else // сообщаем об окончании выполнения данного таска
                {
                    message = String.Format("Операция \"{0}\" завершена", this.GetDescription());
                }

                // PostDoings runs before the event, so windows notified by TaskCompletedEvent
                // already see its effects.
                PostDoings(); // сообщаем текущему таску, что после его выполнения нужно выполнить кое-какие действия
                // Raised without a null check, so at least one handler must be subscribed before
                // Execute or completion throws NullReferenceException.
                TaskCompletedEvent(this, new TaskCompletedEventArgs(message, wasError));
            }

            /// <summary>
            /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
            /// </summary>
            /// <returns>Описание</returns>
            public abstract string GetDescription();

            /// <summary>
            /// Ошибка хранилища данных при выполнении этой задачи: её бросают из DoWork, когда хранилище сообщает о неудаче
            /// </summary>
            protected Exception StorageError()
            {
                return new Exception(string.Format("Произошла ошибка в хранилище данных во время выполнения операции \"{0}\".", GetDescription()));
            }
            #endregion

            #region ПУБЛИЧНЫЕ МЕТОДЫ
            /// <summary>
            /// Заменить текущий фоновый поток (для создания цепочек задач)
            /// </summary>
            /// <param name="bgw">Новый поток</param>
            public void ReplaceBackGroundWorker(BackgroundWorker bgw)
            {
                // The previous worker is detached from this task's handlers and bgw takes its
                // place; without bgw a new worker is built by assign.
                if (_backgroundWorker != null)
                {
                    _backgroundWorker.DoWork -= BackGroundWorker_DoWork;
                    _backgroundWorker.ProgressChanged -= BackGroundWorker_ProgressChanged;
                    _backgroundWorker.RunWorkerCompleted -= BackGroundWorker_RunWorkerCompleted;
                }
                if (bgw == null)
                {
                    assign(bgw, _commonData);
                    return;
                }
                _backgroundWorker = bgw;
                _backgroundWorker.WorkerReportsProgress = true;
                _backgroundWorker.DoWork += BackGroundWorker_DoWork;
                _backgroundWorker.ProgressChanged += BackGroundWorker_ProgressChanged;
                _backgroundWorker.RunWorkerCompleted += BackGroundWorker_RunWorkerCompleted;
            }

            /// <summary>
            /// Запустить выполнение задачи в фоновом потоке
            /// </summary>
            public void Execute()
            {
                // Only reachable if a subclass skips assign, since assign always sets the worker.
                if (_backgroundWorker == null)
                    throw new Exception(String.Format("{0}: BackGroundWorker == null", GetDescription()));
                // RunWorkerAsync throws if this worker is still busy, so a task cannot be executed
                // again until it completes.
                _backgroundWorker.RunWorkerAsync();
            }
            #endregion
        #endregion
    }
}
