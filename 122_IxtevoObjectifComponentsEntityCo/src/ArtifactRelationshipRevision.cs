/*
 * Exposes a read-only revision snapshot of an artifact relationship: the revision point it was
 * recorded at, the id of the relationship it records and its identifier. It also resolves three
 * links (parent, client and server) through RevisionQueryService. Each link comes in two forms
 * that build the same lookup from the same stored key. The property uses the instance's
 * ContextRevisionPointId, while the Get method takes the revision point from the caller. All three
 * links query IElementRevision by the IElementId and IElementRevisionPointId columns and differ
 * only in the stored key they pass: _owner, _clientElement or _serverElement.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    [RevisionedEntityType(typeof(ArtifactRelationship))]
    public partial class ArtifactRelationshipRevision : IDependsRelationshipRevision
    {
        private long _artifactRelationshipRevisionPointId;
        private long _artifactRelationshipId;
        private string _identifier;

        public virtual long ArtifactRelationshipRevisionPointId
        {
            get {
                return this._artifactRelationshipRevisionPointId;
            }
        }

        public virtual long ArtifactRelationshipId
        {
            get {
                return this._artifactRelationshipId;
            }
        }

        /// <summary>
        /// Resolves the owner key at ContextRevisionPointId, so changing that context changes which
        /// revision this getter reaches; the getter stores no result and looks up again on each
        /// read.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IElementRevision ArtifactRshipParent
        {
            get {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementId", "IElementRevisionPointId", this._owner, this.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Same lookup as ArtifactRshipParent, but at a revision point chosen by the caller,
        /// leaving ContextRevisionPointId untouched.
        /// </summary>
        public virtual IElementRevision GetArtifactRshipParent(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementId", "IElementRevisionPointId", this._owner, contextRevisionPointId);
        }

        /// <summary>
        /// Resolves the client key the same way the parent is resolved, passing _clientElement
        /// instead of _owner.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
        public virtual IElementRevision ArtifactRshipClient
        {
            get {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementId", "IElementRevisionPointId", this._clientElement, this.ContextRevisionPointId);
            }
        }

        public virtual IElementRevision GetArtifactRshipClient(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementId", "IElementRevisionPointId", this._clientElement, contextRevisionPointId);
        }

        /// <summary>
        /// Resolves the server key, passing _serverElement with the same table and column names as
        /// the parent and client lookups.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual IElementRevision ArtifactRshipServer
        {
            get {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementId", "IElementRevisionPointId", this._serverElement, this.ContextRevisionPointId);
            }
        }

        public virtual IElementRevision GetArtifactRshipServer(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementId", "IElementRevisionPointId", this._serverElement, contextRevisionPointId);
        }

        public virtual string Identifier
        {
            get {
                return this._identifier;
            }
        }
    }
}
