using System.Collections.Generic;
using System.Linq;

namespace Brimerel.MIP.Platform.Common
{
    /// <summary>
    /// A basic state machine for iterating over a queue of items.
    /// Initialize a queue with some items, start MoveNext(),
    /// safe switch depending on MoveNext's return
    /// finish with calling MoveNext() for the status "Executed"
    /// </summary>
    public class QueueStateMachine<T>
    {
        /// <summary>
        /// Denotes the state-machine's status during different action calls
        /// </summary>
        public enum MoveResult
        {
            /// <summary>
            /// The order of states is NotInitialized, Initialized, First, NextIn, WasLast,
            /// Executed. A single-item queue goes straight from First to WasLast.
            /// </summary>
            NotInitialized,    // Nothing initialized
            Initialized,       // Initialized
            First,             // First item
            NextIn,            // Next after first item
            WasLast,           // Last item
            Executed           // No action (move) executed
        }

        /// <summary>
        /// Returns the current item in the queue., of the set type
        /// </summary>
        public T CurrentItem { get; private set; }

        /// <summary>
        /// Returns the state machine's state
        /// </summary>
        public MoveResult State { get; private set; }

        /// <summary>
        /// The field initializer must run before the constructor's Reset, which calls Clear on this
        /// queue.
        /// </summary>
        private Queue<T> _queue = new Queue<T>();

        /// <summary>
        /// Default constructor
        /// </summary>
        public QueueStateMachine()
        {
            Reset();
        }

        /// <summary>
        /// Constructor with immediate initialization
        /// </summary>
        /// <param name="items">items to iterate over</param>
        public QueueStateMachine(IEnumerable<T> items)
            : this()
        {
            Initialize(items);
        }

        /// <summary>
        /// Initializes the internal queue if given items are valid
        /// </summary>
        /// <param name="items">items to iterate over</param>
        /// <returns></returns>
        public bool Initialize(IEnumerable<T> items)
        {
            this.Reset();
            // Check if item list is null or empty
            if (items == null || !items.Any())
                return false;
            // If not fill in all items and set internal state
            this._queue = new Queue<T>(items);
            this.State = MoveResult.Initialized;
            return true;
        }

        /// <summary>
        /// Moves to the next item in the queue, if valid
        /// </summary>
        /// <returns>Internal move state after trying to switch to the next item</returns>
        public MoveResult MoveNext()
        {
            // Once an item is dequeued, CurrentItem holds it; it is no longer in GetQueuedItems.
            if (this._queue.Count > 0)
            {
                CurrentItem = this._queue.Dequeue();

                switch (State)
                {
                    case MoveResult.NextIn:
                        break;
                    case MoveResult.Initialized:
                        State = MoveResult.First;
                        break;
                    case MoveResult.First:
                        State = MoveResult.NextIn;
                        break;
                    default:
                        // This is reached when items remain but the state is NotInitialized,
                        // WasLast or Executed. None of these can happen through Initialize and
                        // MoveNext alone.
                        throw new System.Exception("Move to next failed");
                }
            }
            else // Queue is empty
            {
                // After the last item, the first empty call reports WasLast and the next reports
                // Executed. Calling again stays at Executed.
                CurrentItem = default(T);   // Reset current item
                // Set the internal state
                switch (State)
                {
                    // An Initialized machine never has an empty queue, because Initialize rejects
                    // empty input, so it has no case here.
                    case MoveResult.NotInitialized:
                        break;
                    case MoveResult.Executed:
                        break;
                    case MoveResult.First:
                        State = MoveResult.WasLast;
                        break;
                    case MoveResult.NextIn:
                        State = MoveResult.WasLast;
                        break;
                    case MoveResult.WasLast:
                        State = MoveResult.Executed;
                        break;
                }
            }
            return State;
        }

        /// <summary>
        /// Returns the state machines registered items
        /// </summary>
        /// <returns></returns>
        public IEnumerable<T> GetQueuedItems()
        {
            // This returns a snapshot copy, so enumerating it is unaffected by later MoveNext
            // calls.
            return _queue.ToList();
        }

        /// <summary>
        /// Resets the internal state machine
        /// </summary>
        private void Reset()
        {
            this._queue.Clear();                        // Clear internal queue
            CurrentItem = default(T);                   // Reset current item 
            State = MoveResult.NotInitialized;          // Set the state to not initialized
        }
    }
}
