using System.Collections.Generic;

namespace SolvoTix
{
    /// <summary>
    /// A first-in first-out queue that holds each item at most once: enqueuing an item that is
    /// still waiting does nothing, so it keeps its place.
    /// </summary>
    public class HashQueue<T>
    {
        private readonly Queue<T> queue = new Queue<T>();
        private readonly HashSet<T> queued = new HashSet<T>();

        public int Count
        {
            get { return queue.Count; }
        }

        public void Enqueue(T pItem)
        {
            if (queued.Add(pItem))
            {
                queue.Enqueue(pItem);
            }
        }

        /// <summary>
        /// Removes and returns the oldest item; it may be enqueued again afterwards. An empty
        /// queue throws InvalidOperationException.
        /// </summary>
        public T Dequeue()
        {
            T item = queue.Dequeue();
            queued.Remove(item);
            return item;
        }

        public void Clear()
        {
            queue.Clear();
            queued.Clear();
        }
    }
}
