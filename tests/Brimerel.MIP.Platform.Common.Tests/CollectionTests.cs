/*
 * Tests check the change notifications of RangeHandlingObservableCollection and its sorted
 * variant, then several small collection helpers. Each test in the first class wraps its
 * collection with Observe, which records every CollectionChanged argument into _events. The test
 * then asserts on the recorded actions and item lists. xUnit builds a fresh class instance per
 * test, so _events starts empty every time. The second class drives ConcurrentStackQueue,
 * ListDictionarizer, QueueStateMachine and Range directly, with no events involved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xunit;

namespace Brimerel.MIP.Platform.Common.Tests
{
    public class RangeHandlingObservableCollectionTests
    {
        /// <summary>
        /// Arguments are kept in arrival order, and the asserts index into them by position.
        /// </summary>
        private readonly List<NotifyCollectionChangedEventArgs> _events = new List<NotifyCollectionChangedEventArgs>();

        /// <summary>
        /// Returns the same instance so a test can construct and subscribe in one expression;
        /// anything raised inside the constructor happens before the handler exists and is not
        /// recorded.
        /// </summary>
        private T Observe<T>(T collection) where T : INotifyCollectionChanged
        {
            collection.CollectionChanged += (sender, e) => _events.Add(e);
            return collection;
        }

        [Fact]
        public void RaisesOneEventPerRange()
        {
            var collection = Observe(new RangeHandlingObservableCollection<int>(new[] { 1 }));

            // Starting from {1}, adding {2, 1, 3, 2} leaves {1, 2, 3}, and the single Add event
            // lists only 2 and 3, so values already present and repeats inside the range are
            // dropped.
            collection.AddRange(new[] { 2, 1, 3, 2 }.AsEnumerable());
            // An empty range raises no event at all; the count of exactly 2 below proves it.
            collection.AddRange(Enumerable.Empty<int>());
            // A non-generic ArrayList is accepted; 3 is removed, 9 is absent and ignored, and the
            // Remove event lists only 3.
            collection.RemoveRange(new ArrayList { 3, 9 });

            Assert.Equal(new[] { 1, 2 }, collection);
            Assert.Equal(2, _events.Count);
            Assert.Equal(NotifyCollectionChangedAction.Add, _events[0].Action);
            Assert.Equal(new[] { 2, 3 }, _events[0].NewItems.Cast<int>());
            Assert.Equal(NotifyCollectionChangedAction.Remove, _events[1].Action);
            Assert.Equal(new[] { 3 }, _events[1].OldItems.Cast<int>());
            Assert.Throws<ArgumentNullException>(() => collection.AddRange((IEnumerable<int>)null));
        }

        [Fact]
        public void ChangesSilentlyAndNotifiesOnRequest()
        {
            var collection = Observe(new RangeHandlingObservableCollection<string>());

            // The WithoutNotify calls change the content but raise nothing, so _events must still
            // be empty afterwards.
            collection.AddWithoutNotify("a");
            collection.AddWithoutNotify((object)"b");
            collection.RemoveWithoutNotify("a");
            collection.ClearWithoutNotify();
            Assert.Empty(_events);
            Assert.Throws<ArgumentNullException>(() => collection.AddWithoutNotify((string)null));
            // The object overload rejects a value of the wrong element type with
            // ArgumentException, while null through the typed overload gives
            // ArgumentNullException.
            Assert.Throws<ArgumentException>(() => collection.AddWithoutNotify((object)1));

            // Each Notify call raises exactly one event of its own action, in call order.
            collection.NotifyAddRange(new[] { "c" });
            collection.NotifyRemoveRange(new[] { "c" });
            collection.NotifyReset();
            Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Reset }, _events.Select(e => e.Action).ToArray());
        }

        [Fact]
        public void SortsInPlaceAndClearsWithOneReset()
        {
            var collection = Observe(new RangeHandlingObservableCollection<int>(new List<int> { 3, 1, 2 }));

#pragma warning disable 618
            collection.Sort(x => x);
#pragma warning restore 618
            Assert.Equal(new[] { 1, 2, 3 }, collection);
            // Sort reports the reordering only as Move events; Assert.All also passes when no
            // event was raised.
            Assert.All(_events, e => Assert.Equal(NotifyCollectionChangedAction.Move, e.Action));

            _events.Clear();
            collection.Clear();
            Assert.Empty(collection);
            // Clear on a non-empty collection raises one Reset rather than a Remove per item.
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(_events).Action);
        }

        [Fact]
        public void KeepsItemsSortedByUniqueKeys()
        {
            // Items are keyed by string length and kept in key order, so the constructor's "ccc",
            // "a" is stored as "a", "ccc".
            var collection = Observe(new SortedRangeHandlingObservableCollection<string, int>(s => s.Length, new[] { "ccc", "a" }));

            collection.Add("bb");
            // The range arrives as "eeeee", "dddd", but the Add event lists it in key order,
            // "dddd" then "eeeee".
            collection.AddRange(new[] { "eeeee", "dddd" }.AsEnumerable());
            Assert.Equal(new[] { "a", "bb", "ccc", "dddd", "eeeee" }, collection);
            Assert.Equal(new[] { "dddd", "eeeee" }, _events.Last().NewItems.Cast<string>());

            // "xx" has length 2, the key already held by "bb", so the add is rejected.
            Assert.Throws<ArgumentException>(() => collection.Add("xx"));
            // "ccc" collides on key 3 and the call throws, yet the empty string with key 0 ends up
            // at index 0 with its own Add event, so the non-conflicting item stays added.
            Assert.Throws<InvalidOperationException>(() => collection.AddRange(new[] { "ccc", string.Empty }.AsEnumerable()));
            Assert.Equal(string.Empty, collection[0]);
            Assert.Equal(new[] { string.Empty }, _events.Last().NewItems.Cast<string>());
            // Position is derived from the key, so positional inserts, moves and replacements are
            // refused.
            Assert.Throws<NotSupportedException>(() => collection.Insert(0, "z"));
            Assert.Throws<NotSupportedException>(() => collection.Move(0, 1));
            Assert.Throws<NotSupportedException>(() => collection[0] = "z");
        }

        [Fact]
        public void RestoresTheSortAfterUncheckedAdds()
        {
            var collection = Observe(new SortedRangeHandlingObservableCollection<string, int>(s => s.Length));

            // Even unnotified adds land in key order: "a" ends up before "ccc".
            collection.AddWithoutNotify("ccc");
            collection.AddWithoutNotify((object)"a");
            Assert.Empty(_events);
            Assert.Equal(new[] { "a", "ccc" }, collection);

            // Passing false appends without sorting, leaving "bbbb" and "bb" at the end out of key
            // order.
            collection.Add("bbbb", false);
            collection.Add("bb", false);
            Assert.Equal(new[] { "a", "ccc", "bbbb", "bb" }, collection);

            // UpdateSort restores key order and reports it as a single Reset.
            collection.UpdateSort();
            Assert.Equal(new[] { "a", "bb", "ccc", "bbbb" }, collection);
            Assert.Equal(NotifyCollectionChangedAction.Reset, _events.Last().Action);
        }
    }

    public class SmallCollectionTests
    {
        [Fact]
        public void TakesFirstItemsBeforeLastItems()
        {
            // AddFirst items always come out before AddLast items, and a range given to AddFirst
            // keeps its own order ahead of earlier first items: 7, 8, then 9.
            var queue = new ConcurrentStackQueue<int>();
            queue.AddLast(1);
            queue.AddLast(new[] { 2, 3 });
            queue.AddFirst(9);
            queue.AddFirst(new[] { 7, 8 });

            // The seventh Dequeue meets an empty queue and returns default(int), 0, instead of
            // throwing.
            Assert.Equal(new[] { 7, 8, 9, 1, 2, 3, 0 }, Enumerable.Range(0, 7).Select(i => queue.Dequeue()));
            Assert.True(queue.IsEmpty);

            queue.AddLast(4);
            queue.Clear();
            Assert.True(queue.IsEmpty);
        }

        [Fact]
        public void MapsValuesToKeysBothWays()
        {
            var map = new ListDictionarizer<string>();
            Assert.True(map.Empty);

            // The repeated "a" is not given a second key; GetIndex of the unknown "c" adds it and
            // returns the next key, 3.
            map.Add(new[] { "a", "b", "a" });
            Assert.Equal(3, map.GetIndex("c"));
            Assert.Equal("c", map.GetValue(3));
            // An unknown key gives null.
            Assert.Null(map.GetValue(99));

            // Key 5 is added for "a" as well, but GetIndex still answers the first key, 1. Key 1
            // keeps "a", so adding "z" under a taken key replaces nothing.
            map.Add(5, "a");
            map.Add(1, "z");
            Assert.Equal(1, map.GetIndex("a"));
            Assert.Equal("a", map.GetValue(5));
            Assert.Equal("a", map.GetValue(1));

            // Initialize discards all earlier pairs, and the next new value continues after key 4,
            // at 5.
            map.Initialize(new[] { new KeyValuePair<int, string>(4, "d") });
            Assert.Equal(new[] { new KeyValuePair<int, string>(4, "d") }, map.GetKeyValuePairs());
            Assert.Equal(5, map.GetIndex("e"));

            map.Clear();
            Assert.True(map.Empty);
        }

        [Fact]
        public void StepsThroughTheQueueStates()
        {
            var machine = new QueueStateMachine<string>(new[] { "a", "b", "c" });
            Assert.Equal(QueueStateMachine<string>.MoveResult.Initialized, machine.State);
            Assert.Equal(new[] { "a", "b", "c" }, machine.GetQueuedItems());

            // MoveNext returns First and NextIn while items remain. It returns WasLast once, with
            // CurrentItem null, and Executed on every later call.
            var states = Enumerable.Range(0, 6).Select(i => Tuple.Create(machine.MoveNext(), machine.CurrentItem)).ToList();
            Assert.Equal(new[]
            {
                Tuple.Create(QueueStateMachine<string>.MoveResult.First, "a"),
                Tuple.Create(QueueStateMachine<string>.MoveResult.NextIn, "b"),
                Tuple.Create(QueueStateMachine<string>.MoveResult.NextIn, "c"),
                Tuple.Create(QueueStateMachine<string>.MoveResult.WasLast, (string)null),
                Tuple.Create(QueueStateMachine<string>.MoveResult.Executed, (string)null),
                Tuple.Create(QueueStateMachine<string>.MoveResult.Executed, (string)null)
            }, states);

            // Re-initializing with items returns true and restarts the sequence; a single item
            // goes straight from First to WasLast.
            Assert.True(machine.Initialize(new[] { "x" }));
            Assert.Equal(QueueStateMachine<string>.MoveResult.First, machine.MoveNext());
            Assert.Equal(QueueStateMachine<string>.MoveResult.WasLast, machine.MoveNext());

            // An empty list makes Initialize return false and leaves the machine reporting
            // NotInitialized.
            Assert.False(machine.Initialize(new string[0]));
            Assert.Equal(QueueStateMachine<string>.MoveResult.NotInitialized, machine.MoveNext());
        }

        [Fact]
        public void ChecksValuesAgainstAnInclusiveRange()
        {
            // Both bounds are inclusive. Reversed bounds such as (3, 1) contain nothing, not even
            // 2.
            var range = new Range<int>(1, 3);

            Assert.True(range.IsInRange(1));
            Assert.True(range.IsInRange(3));
            Assert.False(range.IsInRange(0));
            Assert.False(range.IsInRange(4));
            Assert.False(new Range<int>(3, 1).IsInRange(2));
        }
    }
}
