/*
 * Represents one recorded state of a relationship that links a use case to a file product, and
 * resolves the related revisions when read. Its two id fields are exposed read-only. Each
 * navigation property calls RevisionQueryService with the shared session and
 * ContextRevisionPointId, while its Get twin takes the revision point as an argument. The owner
 * and client element both resolve to use case revisions, and the server element resolves to a file
 * product revision.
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
    [RevisionedEntityType(typeof(UseCaseAttachRship))]
    public class UseCaseAttachRshipRevision : IDependsRelationshipRevision
    {
        #region Fields
        /// <summary>
        /// Revision point at which this state was recorded.
        /// </summary>
        private long _useCaseAttachRshipRevisionPointId;
        private long _useCaseAttachRshipId;
        #endregion

        #region Public Properties

        public virtual long UseCaseAttachRshipRevisionPointId => _useCaseAttachRshipRevisionPointId;
        public virtual long UseCaseAttachRshipId => _useCaseAttachRshipId;

        /// <summary>
        /// Runs the inverse-mapping query on every read, passing the owner id with the entity name
        /// and its id and revision point column names, so cache the result when it is read
        /// repeatedly.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IUseCaseRevision ParentUseCase => RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(_session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", _owner, ContextRevisionPointId);
        /// <summary>
        /// Same lookup at a chosen point: GetParentUseCase(100) reads the owner as of revision
        /// point 100, whatever ContextRevisionPointId holds.
        /// </summary>
        public virtual IUseCaseRevision GetParentUseCase(long contextRevisionPointId) => RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(_session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", _owner, contextRevisionPointId);

        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual IUseCaseRevision UseCase => RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(_session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", _clientElement, ContextRevisionPointId);
        public virtual IUseCaseRevision GetUseCase(long contextRevisionPointId) => RevisionQueryService.GetInverseMappingRelationshipRevision<IUseCaseRevision>(_session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", _clientElement, contextRevisionPointId);

        /// <summary>
        /// These name strings are not checked by the compiler and must match the mapped revision
        /// entity and its columns.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual FileProductRevision FileProduct => RevisionQueryService.GetInverseMappingRelationshipRevision<FileProductRevision>(_session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", _serverElement, ContextRevisionPointId);
        public virtual FileProductRevision GetFileProduct(long contextRevisionPointId) => RevisionQueryService.GetInverseMappingRelationshipRevision<FileProductRevision>(_session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", _serverElement, contextRevisionPointId);
        #endregion
    }
}
