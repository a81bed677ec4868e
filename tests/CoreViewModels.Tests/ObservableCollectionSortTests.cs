using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Xunit;

namespace CoreViewModels.Tests
{
    /// <summary>
    /// Lists are sorted in place, item by item, so bound views keep their collection.
    /// </summary>
    public class ObservableCollectionSortTests
    {
        [Fact]
        public void SortingACollectionWithRepeatedValuesLeavesItSorted()
        {
            var values = new ObservableCollection<int> { 0, 1, 1, 0 };

            ObservableCollectionSortExtension.Sort(values, (x, y) => x.CompareTo(y));

            Assert.Equal(new[] { 0, 0, 1, 1 }, values);
        }
    }
}
