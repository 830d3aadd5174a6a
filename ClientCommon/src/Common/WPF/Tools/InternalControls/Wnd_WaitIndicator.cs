/*
 * Shows a modal wait window while caller-supplied BackgroundWorker handlers run. Wait attaches
 * whichever handlers are set, starts the worker and then blocks in ShowDialog; Completed hides the
 * window if it is visible. Text can be updated from the worker thread in between.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    /// <summary>
    /// Окно ожидания: Wait() запускает фоновую работу с обработчиками вызывающего и держит окно до Completed().
    /// </summary>
    public class Wnd_WaitIndicator : Window
    {
        private readonly TextBlock _text = new TextBlock { Margin = new Thickness(20), TextWrapping = TextWrapping.Wrap };

        public Wnd_WaitIndicator()
        {
            Title = "Подождите";
            Width = 320;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = _text;
        }

        public DoWorkEventHandler BackgroundWorkerDoWork { get; set; }
        public ProgressChangedEventHandler BackgroundWorkerProgressChanged { get; set; }
        public RunWorkerCompletedEventHandler BackgroundWorkerRunWorkerCompleted { get; set; }

        /// <summary>
        /// Данные для фоновой работы
        /// </summary>
        public object InternalData { get; set; }

        /// <summary>
        /// Текст окна; задаётся и из фонового потока
        /// </summary>
        public string Text
        {
            // Dispatcher.Invoke runs the access on the window's thread, as a TextBlock may only be
            // touched there; a background caller waits until it is done.
            get { return Dispatcher.Invoke(() => _text.Text); }
            set { Dispatcher.Invoke(() => _text.Text = value); }
        }

        public void Wait()
        {
            // A new worker is made on every call, with progress reporting on, so the handlers set
            // at that moment are the ones used.
            var worker = new BackgroundWorker { WorkerReportsProgress = true };
            if (BackgroundWorkerDoWork != null) worker.DoWork += BackgroundWorkerDoWork;
            if (BackgroundWorkerProgressChanged != null) worker.ProgressChanged += BackgroundWorkerProgressChanged;
            if (BackgroundWorkerRunWorkerCompleted != null) worker.RunWorkerCompleted += BackgroundWorkerRunWorkerCompleted;
            worker.RunWorkerAsync();
            ShowDialog();
        }

        public void Completed()
        {
            if (IsVisible) Hide();
        }
    }
}
