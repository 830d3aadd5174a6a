using System.Collections.Generic;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Очередь под блокировкой: файлы на отправку разбираются из нескольких потоков.
    /// </summary>
    public class ConcurrentQueue<T>
    {
        private readonly Queue<T> _queue = new Queue<T>();
        private readonly object _sync = new object();

        public bool Empty
        {
            get { lock (_sync) return _queue.Count == 0; }
        }

        public void Enqueue(T item)
        {
            lock (_sync) _queue.Enqueue(item);
        }

        public T Dequeue()
        {
            lock (_sync) return _queue.Dequeue();
        }
    }
}
