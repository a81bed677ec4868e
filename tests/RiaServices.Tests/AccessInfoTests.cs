/*
 * Checks HierarchyAccessInfo. Hierarchical ids are comma-delimited paths, and the nearest stored
 * ancestor decides: ",1,5,7," gets All from ",1,5,", ",1,6," gets Read from ",1,", and ",2," has
 * no stored ancestor, so it is NotDefined.
 */
namespace RiaServices.Tests
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;

    using Xunit;

    public class AccessInfoTests
    {
        [Fact]
        public void AnElementHasTheAccessOfTheNearestElementAboveItThatHoldsOne()
        {
            var info = new HierarchyAccessInfo();
            info.AccessByHierarchicalId.TryAdd(",1,", AccessKind.Read);
            info.AccessByHierarchicalId.TryAdd(",1,5,", AccessKind.All);

            Assert.Equal(AccessKind.All, info.GetAccessKind(",1,5,7,"));
            Assert.Equal(AccessKind.Read, info.GetAccessKind(",1,6,"));
            Assert.Equal(AccessKind.NotDefined, info.GetAccessKind(",2,"));
        }
    }
}
