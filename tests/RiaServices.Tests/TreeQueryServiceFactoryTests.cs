namespace RiaServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    public class TreeItemViewData : ViewData
    {
        public string Read { get; set; }
    }

    /// <summary>Stands for a tree grid service: tells how it was asked.</summary>
    public class TreeItemQueryService : ITreeQueryService
    {
        public Type ViewDataType => typeof(TreeItemViewData);
        public string SourceEntityFullName => typeof(IElement).FullName;
        public ViewData ContextViewData { get; set; }
        public bool IgnoreWhereCondition { get; set; }

        public ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
            => new TreeItemViewData { Read = "tree of " + ((IElement)contextEntity).Name + " at revision " + revisionPointId };

        public ViewData Refresh(RiaSession session, object contextEntity, ViewDataId viewDataId, int depth, ViewData contextViewData, IEnumerable<Filter> filter)
            => new TreeItemViewData { Read = viewDataId.EntityId.Id + " by " + ((IElement)contextEntity).Name + " at depth " + depth };

        public IEnumerable<ViewData> QueryViewData(RiaSession session, object contextEntity, IEnumerable<ViewDataId> viewDataIds, int depth, IEnumerable<Filter> filter)
            => viewDataIds.Select(id => new TreeItemViewData { Read = id.EntityId.Id }).ToList();

        public IEnumerable<ViewData> LoadSubTrees(RiaSession session, IEnumerable<SubTreeRequest> subTreeRequests) => new List<ViewData>();
    }

    [Collection("persistence")]
    public class TreeQueryServiceFactoryTests
    {
        [DatabaseFact]
        public void AQueryReadsItsWholeTreeOrOneViewDataThroughTheServiceOfTheViewDataType()
        {
            var queryId = Stored.Id(Stored.Element("query"));
            using (var session = new RiaSession(new SessionInfo()))
            {
                var tree = (TreeItemViewData)TreeQueryServiceFactory.QueryViewData(session, new ViewDataId(typeof(TreeItemViewData)), queryId, 0, null, null, 7);
                var one = (TreeItemViewData)TreeQueryServiceFactory.QueryViewData(session, new ViewDataId(typeof(TreeItemViewData), new EntityId(typeof(IElement), "42", 0)), queryId, 2);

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
