using Velvotra.Mail.Objects;
using Velvotra.Mail.Windows;
using Velvotra.Messages.Entities.MailObjects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;

namespace Velvotra.Mail.CommonData.Tasks
{
    /// <summary>
    /// Opens a window showing the thread around a message: its ancestor chain down to it, and all
    /// of its descendants.
    /// </summary>
    public class TaskShowMessageHistory : Task
    {
        #region ДАННЫЕ TASK'А
        /// <summary>
        /// Сообщение, для которого необходимо показать всю историю переписки с ним
        /// </summary>
        private Message _message;
        #endregion


        #region ВРЕМЕННЫЕ ДАННЫЕ
        /// <summary>
        /// Окно истории всей переписки с определённым сообщением
        /// </summary>
        private MessageStoryWindow _msw;

        /// <summary>
        /// Сообщения со всей переиской с содержащегося сообщения (самого сообщения тоже)
        /// </summary>
        private ObservableCollection<MessageInTreeView> _messagesToDisplay = new ObservableCollection<MessageInTreeView>();

        /// <summary>
        /// Флаг, оповещающий о создании окна истории переписки
        /// </summary>
        private bool _windowCreated;
        #endregion


        #region МЕТОДЫ
            #region ОСНОВЫ
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="commonData">Данные о клиенте почты</param>
            /// <param name="backgroundWorker">Поток</param>
            /// <param name="message">Сообщение, для которого необходимо показать всю историю переписки с ним</param>
            public TaskShowMessageHistory(CommonData commonData, BackgroundWorker backgroundWorker, Message message)
            {
                // Must run first so the worker is ready before the message is set.
                assign(backgroundWorker, commonData);
                // Copied here and replaced in DoWork by a fresh copy from the data store.
                _message = new Message(message);
            }
            #endregion
        #endregion


        #region ПЕРЕОПРЕДЕЛЕНИЕ
        /// <summary>
        /// Выполняет операцию в отдельном потоке
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The window must exist before loading, and it is created on the starting thread via
            // code 10.
            _backgroundWorker.ReportProgress(10);

            // Polls every 100 ms until the starting thread has created the window.
            while (!_windowCreated)
                Thread.Sleep(100);
            // Reloaded by ID so the tree starts from current data, not the copy passed in.
            _message = new Message(_commonData.GetMessage(_message.ID));

            // Recreated so a previous run's items are not shown.
            _messagesToDisplay = new ObservableCollection<MessageInTreeView>();
            MessageInTreeView firstlyAddedMessage = new MessageInTreeView() { Message = _message };
            // Descendants first, while the node is still the root of its own subtree.
            loadSubMessages(firstlyAddedMessage);
            // Returns the topmost ancestor, now wrapping the starting node.
            firstlyAddedMessage = loadParentMessages(firstlyAddedMessage);
            // The collection always holds exactly one root.
            _messagesToDisplay.Add(firstlyAddedMessage);

            // Code 20 fills and shows the window on the starting thread.
            _backgroundWorker.ReportProgress(20);
        }

        /// <summary>
        /// Обрабатывает сообщения о изменении состояния фонового потока, в котором выполняется задача
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы события</param>
        public override void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The window is created on the starting thread, as WPF requires.
            if (e.ProgressPercentage == 10) // нужно создать окно
            {
                _msw = new MessageStoryWindow(_message, _commonData);
                _windowCreated = true;
            }
            else if (e.ProgressPercentage == 20) // нужно отобразить окно
            {
                // Data is set before Show so the window first appears populated.
                _msw.SetMessagesToDisplay(_messagesToDisplay);
                _msw.Show();
            }
        }

        /// <summary>
        /// Возвращает вычитанное описание задачи для информирования пользиователя об окончании/ошибке/о чём-либо ещё
        /// </summary>
        /// <returns>Описание</returns>
        public override string GetDescription()
        {
            // Shown to the user in completion and error messages.
            return "Загрузка истории переписки";
        }
        #endregion


        // построить дерево для сообщений-потомков - рекурсивно
        private void loadSubMessages(MessageInTreeView mitv)
        {
            // запрашиваем список всех потомков этого сообщения
            var subMessages = new List<Message>(_commonData.DatabaseAdapter.GetSubMessages(mitv.Message.ID));

            // добавляем к текущему сообщению его потомков
            if (subMessages != null && subMessages.Count > 0)
                foreach (Message m in subMessages)
                    mitv.SubMessages.Add(new MessageInTreeView() { Message = m });

            // вызываем эту процедуру для каждого сообщения-потомка для того, чтобы загрузить их потомков
            foreach (MessageInTreeView n in mitv.SubMessages)
                loadSubMessages(n);
        }


        // построить дерево для сообщений-предков
        private MessageInTreeView loadParentMessages(MessageInTreeView mitv)
        {
            // The starting message is marked selected, so it stands out in the tree.
            MessageInTreeView firstlyAdded = mitv;
            mitv.IsSelected = true;

            // Walks upward one parent per store call until none is returned; a cycle in parent
            // links would never end.
            Message parent = null;
            do
            {
                // запрашиваем информацию о хотя бы одном сообщении - родителе
                parent = _commonData.DatabaseAdapter.GetParentMessage(firstlyAdded.Message.ID);

                // если соответствующее сообщение существует
                if (parent != null)

                    // то добавляем сообщения-предка и текущего сообщения в созданное дерево
                    firstlyAdded = new MessageInTreeView() { Message = parent, IsExpanded = true, SubMessages = { firstlyAdded } };

            } while (parent != null);

            // Each new node wraps the previous one expanded, so the result is the oldest ancestor
            // with the path down open.
            return firstlyAdded;
        }
    }
}
