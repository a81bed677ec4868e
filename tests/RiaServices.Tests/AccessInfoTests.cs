namespace RiaServices.Tests
{
    using System.Collections.Generic;
    using System.Data;

    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    [IsolationLevel("Book", IsolationLevel.RepeatableRead)]
    public class BookingModelService : IModelService
    {
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) => null;
    }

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

        [Fact]
        public void AnOperationRunsWithTheIsolationLevelItsServiceNamesForIt()
        {
            Assert.Equal(IsolationLevel.RepeatableRead, ModelServiceFactory.GetIsolationLevel(typeof(BookingModelService).FullName, "Book"));
            Assert.Equal(IsolationLevel.ReadCommitted, ModelServiceFactory.GetIsolationLevel(typeof(BookingModelService).FullName, "Cancel"));
        }
    }
}
