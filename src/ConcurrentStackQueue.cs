/*
 * Thread-safe collection that hands out items added with AddFirst before any added with AddLast.
 * The former sit on a LIFO stack and the latter in a FIFO queue, and Dequeue drains the stack
 * before it touches the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
namespace Brimerel.MIP.Platform.Common
{
    public class ConcurrentStackQueue<T>
    {
        private ConcurrentStack<T> _stack = new ConcurrentStack<T>();
        private ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();

        public bool IsEmpty
        {
            get
            {
                if (_queue.IsEmpty && _stack.IsEmpty)
                {
                    return true;
                }
                return false;
            }
        }

        public void AddFirst(T item)
        {
            _stack.Push(item);
        }

        /// <summary>
        /// Pushing the sequence in reverse means AddFirst(a, b, c) pops as a, b, c, all ahead of
        /// items already waiting.
        /// </summary>
        public void AddFirst(IEnumerable<T> items)
        {
            foreach (T item in items.Reverse())
            {
                AddFirst(item);
            }
        }

        public void AddLast(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                AddLast(item);
            }
        }

        public void AddLast(T item)
        {
            _queue.Enqueue(item);
        }

        /// <summary>
        /// Returns default(T) when both containers are empty, which cannot be told apart from a
        /// stored default value.
        /// </summary>
        public T Dequeue()
        {
            T result = default(T);
            if (_stack.IsEmpty == false)
            {
                // Another thread can empty the stack between the IsEmpty check and TryPop; the
                // queue is tried then.
                if (_stack.TryPop(out result) == false)
                {
                    _queue.TryDequeue(out result);
                }
            }
            else if (_queue.IsEmpty == false)
            {
                if (_queue.TryDequeue(out result) == false)
                {
                    // Another thread took the last item first; nothing is left.
                    result = default(T);
                }
            }
            return result;
        }

        /// <summary>
        /// Swaps in new empty containers instead of draining the old ones.
        /// </summary>
        public void Clear()
        {
            _stack = new ConcurrentStack<T>();
            _queue = new ConcurrentQueue<T>();
        }
    }
}
