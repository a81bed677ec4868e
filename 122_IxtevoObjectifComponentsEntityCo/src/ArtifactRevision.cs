/*
 * Holds a read-only revision snapshot of an artifact: its revision point id, the id of the
 * artifact it records and its identifier. The parent link is resolved on demand through
 * RevisionQueryService from the stored owner key. The property resolves it at the instance's
 * ContextRevisionPointId, and the method resolves it at a revision point the caller gives.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(Artifact))]
    public partial class ArtifactRevision : IElementRevision
    {
        private long _artifactRevisionPointId;
        private long _artifactId;
        private string _identifier;

        public virtual long ArtifactRevisionPointId
        {
            get {
                return this._artifactRevisionPointId;
            }
        }

        public virtual long ArtifactId
        {
            get {
                return this._artifactId;
            }
        }

        /// <summary>
        /// Looks up the owner key in IElementRevision by the IElementId and IElementRevisionPointId
        /// columns; each read runs a new lookup.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IElementRevision ArtifactParent
        {
            get {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementId", "IElementRevisionPointId", this._owner, this.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Same lookup as ArtifactParent at a caller-chosen revision point, without changing
        /// ContextRevisionPointId.
        /// </summary>
        public virtual IElementRevision GetArtifactParent(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementId", "IElementRevisionPointId", this._owner, contextRevisionPointId);
        }

        public virtual string Identifier
        {
            get {
                return this._identifier;
            }
        }
    }
}
