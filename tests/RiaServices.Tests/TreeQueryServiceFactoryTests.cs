namespace RiaServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    public class TreeItemViewData : ViewData
    {
        public string Read { get; set; }
    }

    /// <summary>Stands for a tree grid service: tells how it was asked.</summary>
    public class TreeItemQueryService : ITreeQueryService
    {
        public Type ViewDataType => typeof(TreeItemViewData);
        public string SourceEntityFullName => typeof(Item).FullName;
        public ViewData ContextViewData { get; set; }
        public bool IgnoreWhereCondition { get; set; }

        public ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
            => new TreeItemViewData { Read = "tree of " + ((Item)contextEntity).Name + " at revision " + revisionPointId };

        public ViewData Refresh(RiaSession session, object contextEntity, ViewDataId viewDataId, int depth, ViewData contextViewData, IEnumerable<Filter> filter)
            => new TreeItemViewData { Read = viewDataId.EntityId.Id + " by " + ((Item)contextEntity).Name + " at depth " + depth };

        public IEnumerable<ViewData> QueryViewData(RiaSession session, object contextEntity, IEnumerable<ViewDataId> viewDataIds, int depth, IEnumerable<Filter> filter)
            => viewDataIds.Select(id => new TreeItemViewData { Read = id.EntityId.Id }).ToList();

        public IEnumerable<ViewData> LoadSubTrees(RiaSession session, IEnumerable<SubTreeRequest> subTreeRequests) => new List<ViewData>();
    }

    [Collection("persistence")]
    public class TreeQueryServiceFactoryTests
    {
        [Fact]
        public void AQueryReadsItsWholeTreeOrOneViewDataThroughTheServiceOfTheViewDataType()
        {
            var query = new Item { Name = "query", Version = 1 };
            new InMemorySession(null, false).SaveOrUpdate(query);
            using (var session = new RiaSession(new SessionInfo()))
            {
                var queryId = EntityService.GetEntityId(session, query);

                var tree = (TreeItemViewData)TreeQueryServiceFactory.QueryViewData(session, new ViewDataId(typeof(TreeItemViewData)), queryId, 0, null, null, 7);
                var one = (TreeItemViewData)TreeQueryServiceFactory.QueryViewData(session, new ViewDataId(typeof(TreeItemViewData), new EntityId(typeof(Item), "42", 0)), queryId, 2);

                Assert.Equal("tree of query at revision 7", tree.Read);
                Assert.Equal("42 by query at depth 2", one.Read);
            }
        }

        [Fact]
        public void EachCallerGetsAServiceOfItsOwn_AndATypeWithoutServiceIsRefused()
        {
            TreeQueryServiceFactory.GetTreeQueryService(null, typeof(TreeItemViewData).FullName).IgnoreWhereCondition = true;
            Assert.False(TreeQueryServiceFactory.GetTreeQueryService(null, typeof(TreeItemViewData).FullName).IgnoreWhereCondition);

            ITreeQueryService none;
            Assert.False(TreeQueryServiceFactory.TryGetTreeQueryService(null, typeof(ItemViewData).FullName, out none));
            Assert.Throws<InvalidOperationException>(() => TreeQueryServiceFactory.GetTreeQueryService(null, typeof(ItemViewData).FullName));
        }
    }
}
