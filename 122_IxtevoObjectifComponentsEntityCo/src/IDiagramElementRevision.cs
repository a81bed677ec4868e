using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Extended base revision for an <see cref="IDiagramElement"/>. Adds properties that are uniquely defined by
    /// subtypes <see cref="IDiagramElementRevision"/>.
    /// </summary>
    [RevisionedEntityType( typeof( IDiagramElement ) )]
    public class IDiagramElementRevision : IElementRevision
    {
        // Mapped properties

        /// <summary>
        /// The ID of the revision point in which this revision was created.
        /// </summary>
        public virtual long IDiagramElementRevisionPointId => _iDiagramElementRevisionPointId;

        /// <summary>
        /// The ID of the original <see cref="IDiagramElement"/> from which this revision was made.
        /// </summary>
        public virtual long IDiagramElementId => _iDiagramElementId;

        /// <summary>
        /// The runtime subtype class name of the original object.
        /// </summary>
        public virtual string SubtypeName => _subtypeName;

        /// <summary>
        /// These fields are written only by the NHibernate mapping; the public properties expose
        /// them read-only so a loaded snapshot keeps the values stored at its revision point.
        /// </summary>
        private long _iDiagramElementRevisionPointId;
        private long _iDiagramElementId;
        private string _subtypeName;

        // Derived properties

        public virtual ReadOnlyCollection<IAbstractDiagramEdgeRevision> OutgoingSimpleEdges =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramEdgeRevision>(
                _session, typeof( IElementRevision ).Name, typeof( IAbstractDiagramEdgeRevision ).Name,
                "IAbstractDiagramEdgeId", "Source",
                "IAbstractDiagramEdgeRevisionPointId", _iDiagramElementId, ContextRevisionPointId );

        /// <summary>
        /// Incoming edges are the edge revisions whose Target column holds this element's original
        /// ID, looked up as of ContextRevisionPointId rather than the point this snapshot was
        /// created in.
        /// </summary>
        public virtual ReadOnlyCollection<IAbstractDiagramEdgeRevision> IncomingSimpleEdges =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramEdgeRevision>(
                _session, typeof( IElementRevision ).Name, typeof( IAbstractDiagramEdgeRevision ).Name,
                "IAbstractDiagramEdgeId", "Target",
                "IAbstractDiagramEdgeRevisionPointId", _iDiagramElementId, ContextRevisionPointId );

        /// <summary>
        /// Joined edges match on the CommonElement column, so they include edges joined to this
        /// element through another edge as well as through a node.
        /// </summary>
        public virtual ReadOnlyCollection<IAbstractDiagramEdgeRevision> JoinedEdges =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramEdgeRevision>(
                _session, typeof( IElementRevision ).Name, typeof( IAbstractDiagramEdgeRevision ).Name,
                "IAbstractDiagramEdgeId", "CommonElement",
                "IAbstractDiagramEdgeRevisionPointId", _iDiagramElementId, ContextRevisionPointId );

        /// <summary>
        /// Forked edges are unique edge parts whose UniqueElement column holds this element's
        /// original ID; the query uses the unique-part ID and revision point columns, not the edge
        /// ones.
        /// </summary>
        public virtual ReadOnlyCollection<IAbstractUniqueEdgePartRevision> ForkedEdges =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractUniqueEdgePartRevision>(
                _session, typeof( IElementRevision ).Name, typeof( IAbstractUniqueEdgePartRevision ).Name,
                "IAbstractUniqueEdgePartId", "UniqueElement",
                "IAbstractUniqueEdgePartRevisionPointId", _iDiagramElementId, ContextRevisionPointId );

        /// <summary>
        /// Holds the original ID of the semantic element, not a revision ID; null means no semantic
        /// element, and the lookup resolves it to the revision valid at the context point.
        /// </summary>
        protected long? _semanticElement;
        public virtual IElementRevision SemanticElement =>
            RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(
                _session, nameof( IElementRevision ), nameof( IElementRevision ),
                "IElementId", "IElementRevisionPointId", _semanticElement, ContextRevisionPointId );

        /// <summary>
        /// Detailed properties of a diagram element, provide runtime extensibility of application metamodel.
        /// </summary>
        public virtual ReadOnlyCollection<IDiagramElementPropertyRevision> DiagramElementProperties =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDiagramElementPropertyRevision>(
                _session, nameof( IDiagramElementPropertyRevision ), nameof( IDiagramElementPropertyRevision ),
                "IDiagramElementPropertyId", "DiagramElement",
                "IDiagramElementPropertyRevisionPointId", _iDiagramElementId, ContextRevisionPointId );

        // Inherited derived properties

        [Subsets( typeof( IElementRevision ), "Owner" )]
        public virtual IElementRevision Parent =>
            RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(
                _session, nameof( IElementRevision ), "IElementId", "IElementRevisionPointId", _owner,
                ContextRevisionPointId );


        // Methods for retrieving dependent objects using an explicit contextRevisionPointId
        /// <summary>Use this method to retrieve all revisions at a specified revision point. </summary>
        public virtual ReadOnlyCollection<IAbstractDiagramEdgeRevision> GetOutgoingSimpleEdges( long contextRevisionPointId ) =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramEdgeRevision>(
                _session, typeof( IElementRevision ).Name, typeof( IAbstractDiagramEdgeRevision ).Name,
                "IAbstractDiagramEdgeId", "Source",
                "IAbstractDiagramEdgeRevisionPointId", _iDiagramElementId, contextRevisionPointId );

        /// <summary>Use this method to retrieve all revisions at a specified revision point. </summary>
        public virtual ReadOnlyCollection<IAbstractDiagramEdgeRevision> GetIncomingSimpleEdges( long contextRevisionPointId ) =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramEdgeRevision>(
                _session, typeof( IElementRevision ).Name, typeof( IAbstractDiagramEdgeRevision ).Name,
                "IAbstractDiagramEdgeId", "Target",
                "IAbstractDiagramEdgeRevisionPointId", _iDiagramElementId, contextRevisionPointId );

        /// <summary>Use this method to retrieve all revisions at a specified revision point. </summary>
        public virtual ReadOnlyCollection<IAbstractDiagramEdgeRevision> GetJoinedEdges( long contextRevisionPointId ) =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramEdgeRevision>(
                _session, typeof( IElementRevision ).Name, typeof( IAbstractDiagramEdgeRevision ).Name,
                "IAbstractDiagramEdgeId", "CommonElement",
                "IAbstractDiagramEdgeRevisionPointId", _iDiagramElementId, contextRevisionPointId );

        /// <summary>Use this method to retrieve all revisions at a specified revision point. </summary>
        public virtual ReadOnlyCollection<IAbstractUniqueEdgePartRevision> GetForkedEdges( long contextRevisionPointId ) =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractUniqueEdgePartRevision>(
                _session, typeof( IElementRevision ).Name, typeof( IAbstractUniqueEdgePartRevision ).Name,
                "IAbstractUniqueEdgePartId", "UniqueElement",
                "IAbstractUniqueEdgePartRevisionPointId", _iDiagramElementId, contextRevisionPointId );

        /// <summary>Use this method to retrieve all revisions at a specified revision point. </summary>
        public virtual IElementRevision GetSemanticElement( long contextRevisionPointId ) =>
            RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(
                _session, nameof( IElementRevision ), nameof( IElementRevision ),
                "IElementId", "IElementRevisionPointId", _semanticElement, contextRevisionPointId );

        /// <summary>Use this method to retrieve all revisions at a specified revision point. </summary>
        public virtual ReadOnlyCollection<IDiagramElementPropertyRevision> GetDiagramElementProperties( long contextRevisionPointId ) =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDiagramElementPropertyRevision>(
                _session, nameof( IDiagramElementPropertyRevision ), nameof( IDiagramElementPropertyRevision ),
                "IDiagramElementPropertyId", "DiagramElement",
                "IDiagramElementPropertyRevisionPointId", _iDiagramElementId, contextRevisionPointId );

        /// <summary>Use this method to retrieve all revisions at a specified revision point. </summary>
        public virtual IElementRevision GetParent( long contextRevisionPointId ) =>
            RevisionQueryService.GetInverseMappingRelationshipRevision<IElementRevision>(
                _session, nameof( IElementRevision ), "IElementId", "IElementRevisionPointId", _owner,
                contextRevisionPointId );

        /// <summary>Use this method to retrieve the of-entity ID</summary>
        public virtual long? GetSemanticElementId() => _semanticElement;

        // Methods for retrieving dependent objects using an existing entity revision cache
        /// <summary>Use this method to retrieve all revisions at a specified revision point using a entity revision cache. </summary>
        public virtual ReadOnlyCollection<IAbstractDiagramEdgeRevision> GetOutgoingSimpleEdges( IEntityRevisionCache entityRevisionCache ) =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramEdgeRevision>(
                _session, typeof( IElementRevision ).Name, typeof( IAbstractDiagramEdgeRevision ).Name,
                "IAbstractDiagramEdgeId", "Source",
                "IAbstractDiagramEdgeRevisionPointId", _iDiagramElementId, ContextRevisionPointId, entityRevisionCache );

        /// <summary>Use this method to retrieve all revisions at a specified revision point using a entity revision cache. </summary>
        public virtual ReadOnlyCollection<IAbstractDiagramEdgeRevision> GetIncomingSimpleEdges( IEntityRevisionCache entityRevisionCache ) =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramEdgeRevision>(
                _session, typeof( IElementRevision ).Name, typeof( IAbstractDiagramEdgeRevision ).Name,
                "IAbstractDiagramEdgeId", "Target",
                "IAbstractDiagramEdgeRevisionPointId", _iDiagramElementId, ContextRevisionPointId, entityRevisionCache );

        /// <summary>Use this method to retrieve all revisions at a specified revision point using a entity revision cache. </summary>
        public virtual ReadOnlyCollection<IAbstractDiagramEdgeRevision> GetJoinedEdges( IEntityRevisionCache entityRevisionCache ) =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractDiagramEdgeRevision>(
                _session, typeof( IElementRevision ).Name, typeof( IAbstractDiagramEdgeRevision ).Name,
                "IAbstractDiagramEdgeId", "CommonElement",
                "IAbstractDiagramEdgeRevisionPointId", _iDiagramElementId, ContextRevisionPointId, entityRevisionCache );

        /// <summary>Use this method to retrieve all revisions at a specified revision point using a entity revision cache. </summary>
        public virtual ReadOnlyCollection<IAbstractUniqueEdgePartRevision> GetForkedEdges( IEntityRevisionCache entityRevisionCache ) =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAbstractUniqueEdgePartRevision>(
                _session, typeof( IElementRevision ).Name, typeof( IAbstractUniqueEdgePartRevision ).Name,
                "IAbstractUniqueEdgePartId", "UniqueElement",
                "IAbstractUniqueEdgePartRevisionPointId", _iDiagramElementId, ContextRevisionPointId, entityRevisionCache );

        /// <summary>Use this method to retrieve all revisions at a specified revision point using a entity revision cache. </summary>
        public virtual IElementRevision GetSemanticElement( IEntityRevisionCache entityRevisionCache ) =>
            RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(
                _session, nameof( IElementRevision ), nameof( IElementRevision ),
                "IElementId", "IElementRevisionPointId", _semanticElement, ContextRevisionPointId, entityRevisionCache );

        /// <summary>Use this method to retrieve all revisions at a specified revision point using a entity revision cache. </summary>
        public virtual ReadOnlyCollection<IDiagramElementPropertyRevision> GetDiagramElementProperties( IEntityRevisionCache entityRevisionCache ) =>
            RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDiagramElementPropertyRevision>(
                _session, nameof( IDiagramElementPropertyRevision ), nameof( IDiagramElementPropertyRevision ),
                "IDiagramElementPropertyId", "DiagramElement",
                "IDiagramElementPropertyRevisionPointId", _iDiagramElementId, ContextRevisionPointId, entityRevisionCache );
    }
}
