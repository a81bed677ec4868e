/*
 * Checks that a composite list built from two observable collections acts as one flat list: CopyTo
 * writes both lists' items in order, and a change inside a member list is raised on the union with
 * its indexes shifted past the lists before it.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Xunit;

namespace CoreViewServices.Tests
{
    /// <summary>
    /// The union of two lists, as a tree node shows its children from several lists.
    /// </summary>
    public class ObservableCompositeListTests
    {
        /// <summary>
        /// The first list is added before the second, so union indexes run through first's items
        /// and then second's.
        /// </summary>
        private static ObservableCompositeList Union(ObservableCollection<string> first, ObservableCollection<string> second)
        {
            var union = new ObservableCompositeList();
            union.AddList(first);
            union.AddList(second);
            return union;
        }

        [Fact]
        public void CopyToWritesEveryItemFromTheGivenArrayIndex()
        {
            var union = Union(new ObservableCollection<string> { "a", "b" }, new ObservableCollection<string> { "c" });
            var array = new object[5];

            union.CopyTo(array, 1);

            // Slot 0 stays null because copying starts at index 1, and the last slot stays null
            // because there are only three items.
            Assert.Equal(new object[] { null, "a", "b", "c", null }, array);
        }

        [Fact]
        public void AMoveInTheSecondListIsReportedAtItsPlaceInTheUnion()
        {
            var second = new ObservableCollection<string> { "c", "d" };
            var union = Union(new ObservableCollection<string> { "a", "b" }, second);
            NotifyCollectionChangedEventArgs moved = null;
            union.CollectionChanged += (sender, e) => moved = e;

            second.Move(0, 1);

            Assert.Equal(NotifyCollectionChangedAction.Move, moved.Action);
            // The moved item's old index 0 in the second list, plus the two items of the first
            // list, gives 2; its new index 1 gives 3.
            Assert.Equal(2, moved.OldStartingIndex);
            Assert.Equal(3, moved.NewStartingIndex);
            Assert.Equal("c", union[moved.NewStartingIndex]);
        }
    }
}
