/*
 * Represents one recorded state of a relationship from a use case story to a use case flow,
 * resolving the related revisions on read. Its id fields are exposed read-only. Each navigation
 * property queries RevisionQueryService with the shared session at ContextRevisionPointId, and
 * each has a Get twin that takes the revision point explicitly. The owner and client element
 * resolve to story revisions, and the server element resolves to a flow revision.
 * UseCaseStoryRevision sets ContextRevisionPointId on the instances it returns, so navigation from
 * them reads at the story's point.
 */
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(UseCaseFlowRshp))]
    public class UseCaseFlowRshpRevision : IDependsRelationshipRevision
    {
        #region Fields
        private long _useCaseFlowRshipRevisionPointId;
        private long _useCaseFlowRshpRevisionPointId;
        private long _useCaseFlowRshipId;
        private long _useCaseFlowRshpId;
        #endregion

        #region Public Properties

        public virtual long UseCaseFlowRshipRevisionPointId => _useCaseFlowRshipRevisionPointId;
        /// <summary>
        /// Named like the revision point column that UseCaseStoryRevision passes when it queries
        /// these rows.
        /// </summary>
        public virtual long UseCaseFlowRshpRevisionPointId => _useCaseFlowRshpRevisionPointId;
        public virtual long UseCaseFlowRshipId => _useCaseFlowRshipId;

        /// <summary>
        /// Resolves the owner id to a story revision, and a new query runs on every read.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual UseCaseStoryRevision ParentUseCaseStory => RevisionQueryService.GetInverseMappingRelationshipRevision<UseCaseStoryRevision>(_session, "UseCaseStoryRevision", "UseCaseStoryId", "UseCaseStoryRevisionPointId", _owner, ContextRevisionPointId);
        public virtual UseCaseStoryRevision GetParentUseCaseStory(long contextRevisionPointId) => RevisionQueryService.GetInverseMappingRelationshipRevision<UseCaseStoryRevision>(_session, "UseCaseStoryRevision", "UseCaseStoryId", "UseCaseStoryRevisionPointId", _owner, contextRevisionPointId);

        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual UseCaseStoryRevision UseCaseStory => RevisionQueryService.GetInverseMappingRelationshipRevision<UseCaseStoryRevision>(_session, "UseCaseStoryRevision", "UseCaseStoryId", "UseCaseStoryRevisionPointId", _clientElement, ContextRevisionPointId);
        public virtual UseCaseStoryRevision GetUseCaseStory(long contextRevisionPointId) => RevisionQueryService.GetInverseMappingRelationshipRevision<UseCaseStoryRevision>(_session, "UseCaseStoryRevision", "UseCaseStoryId", "UseCaseStoryRevisionPointId", _clientElement, contextRevisionPointId);

        /// <summary>
        /// The server element resolves through the flow revision's entity and column names, not the
        /// story ones.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual UseCaseFlowRevision UseCaseFlow => RevisionQueryService.GetInverseMappingRelationshipRevision<UseCaseFlowRevision>(_session, "UseCaseFlowRevision", "UseCaseFlowId", "UseCaseFlowRevisionPointId", _serverElement, ContextRevisionPointId);
        public virtual UseCaseFlowRevision GetUseCaseFlow(long contextRevisionPointId) => RevisionQueryService.GetInverseMappingRelationshipRevision<UseCaseFlowRevision>(_session, "UseCaseFlowRevision", "UseCaseFlowId", "UseCaseFlowRevisionPointId", _serverElement, contextRevisionPointId);
        /// <summary>
        /// Named like the id column that UseCaseStoryRevision filters on when it loads these
        /// relationship rows.
        /// </summary>
        public virtual long UseCaseFlowRshpId => _useCaseFlowRshpId;
        #endregion
    }
}
