namespace RiaServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    public class Element
    {
        public string Name { get; set; }
        public List<ElementRevision> Revisions { get; } = new List<ElementRevision>();
    }

    public class ElementRevision : IRevision
    {
        public long Id { get; set; }
        public Guid Uuid { get; set; }
        public EntityRevisionKind RevisionKind { get; set; }
        public long OriginalId { get; set; }
        public long RevisionPointId { get; set; }
        public long ContextRevisionPointId { get; set; }
        public bool DeletedRevisionStub { get; set; }
        public string Name { get; set; }
    }

    public class ElementStateViewData : ViewData
    {
        public string Name { get; set; }
        public long ReadAtRevisionPoint { get; set; }
    }

    /// <summary>Reads an element or its revision; an element's revision at a point is its last one at or before it.</summary>
    public class ElementStateViewDataService : EntityAndRevisionViewDataServiceBase<ElementStateViewData, Element, ElementRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ElementStateViewData resultViewData, object parentEntity, Element sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            resultViewData.Name = sourceEntity == null ? null : sourceEntity.Name;
        }

        protected override void CopyFromEntityRevision(RiaSession session, ElementStateViewData resultViewData, object parentEntity, ElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            resultViewData.Name = sourceEntity.Name;
            resultViewData.ReadAtRevisionPoint = sourceEntity.ContextRevisionPointId;
        }

        protected override ElementRevision QueryEntityRevision(RiaSession session, Element entity, long revisionPointId)
        {
            return entity.Revisions.Where(r => r.RevisionPointId <= revisionPointId).OrderBy(r => r.RevisionPointId).LastOrDefault();
        }
    }

    [Collection("persistence")]
    public class BaselineViewDataTests
    {
        [DatabaseFact]
        public void AtABaselineTheElementIsReadAsItStoodThen_ADeletedOneOnlyWhenAllRevisionsAreAskedFor()
        {
            var element = new Element { Name = "now" };
            element.Revisions.Add(new ElementRevision { RevisionPointId = 3, Name = "at 3" });
            element.Revisions.Add(new ElementRevision { RevisionPointId = 7, Name = "deleted at 7", DeletedRevisionStub = true });
            using (var session = new RiaSession(new SessionInfo()))
            {
                var atFive = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, element, null, 1, null, false, true, null, 5, null);
                Assert.Equal("at 3", atFive.Name);
                Assert.Equal(5, atFive.ReadAtRevisionPoint);

                Assert.Equal("now", ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, element, null, 1, null, false, false, null, 5, null).Name);
                Assert.Null(ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, element, null, 1, null, false, true, null, 2, null));
                Assert.Null(ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, element, null, 1, null, false, true, null, 8, null));
                Assert.Equal("deleted at 7", ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, element, null, 1, null, true, true, null, 8, null).Name);
            }
        }
    }
}
