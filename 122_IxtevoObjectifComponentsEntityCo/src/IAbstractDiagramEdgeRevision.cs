using NHibernate.Classic;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Specialized entity revision type for <see cref="IAbstractDiagramEdge" />.
    /// </summary>
    [RevisionedEntityType( typeof( IAbstractDiagramEdge ) )]
    public class IAbstractDiagramEdgeRevision : IDiagramElementRevision
    {
        // Mapped properties

        /// <summary>
        /// The ID of the revision point in which this revision was created.
        /// </summary>
        public virtual long IAbstractDiagramEdgeRevisionPointId => _iAbstractDiagramEdgeRevisionPointId;

        /// <summary>
        /// The ID of the original <see cref="IAbstractDiagramEdge"/> from which this revision was made.
        /// </summary>
        public virtual long IAbstractDiagramEdgeId => _iAbstractDiagramEdgeId;

        /// <summary>
        /// Mapped values set by NHibernate; each revision keeps the edge's layout as stored at its
        /// point.
        /// </summary>
        private long _iAbstractDiagramEdgeRevisionPointId;
        private long _iAbstractDiagramEdgeId;
        private bool _isEdgeLabelVisible;


        public virtual bool IsEdgeLabelVisible => _isEdgeLabelVisible;

        private bool _isSourceLabelVisible;

        public virtual bool IsSourceLabelVisible => _isSourceLabelVisible;

        private bool _isTargetLabelVisible;

        public virtual bool IsTargetLabelVisible => _isTargetLabelVisible;

        /// <summary>
        /// Waypoints are kept as one string; this class neither parses nor checks them.
        /// </summary>
        private string _waypointsAsString;

        public virtual string WaypointsAsString => _waypointsAsString;

        private double _edgeLabelX;

        public virtual double EdgeLabelX => _edgeLabelX;

        private double _edgeLabelY;

        public virtual double EdgeLabelY => _edgeLabelY;

        private double _sourceLabelX;

        public virtual double SourceLabelX => _sourceLabelX;

        private double _sourceLabelY;

        public virtual double SourceLabelY => _sourceLabelY;

        private double _targetLabelX;

        public virtual double TargetLabelX => _targetLabelX;

        private double _targetLabelY;

        public virtual double TargetLabelY => _targetLabelY;

        private LabelAnchorKind _sourceLabelAnchor;

        public virtual LabelAnchorKind SourceLabelAnchor => _sourceLabelAnchor;

        private LabelAnchorKind _targetLabelAnchor;

        public virtual LabelAnchorKind TargetLabelAnchor => _targetLabelAnchor;

        private LabelAnchorKind _edgeLabelAnchor;

        public virtual LabelAnchorKind EdgeLabelAnchor => _edgeLabelAnchor;

        /// <summary>
        /// Tells which kind of object CommonElement refers to, so it must be read together with
        /// that relationship.
        /// </summary>
        private EdgeJoinKind _currentEdgeJoinKind;

        public virtual EdgeJoinKind CurrentEdgeJoinKind => _currentEdgeJoinKind;

        /// <summary>
        /// (internal) Mapped N:1 relationship
        /// </summary>
        protected long? _source;
        /// <summary>
        /// (internal) Mapped N:1 relationship
        /// </summary>
        protected long? _target;
        /// <summary>
        /// (internal) Mapped N:1 relationship
        /// </summary>
        protected long? _commonElement;

        // Derived properties

        public virtual IDiagramElementRevision Source =>
            RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(
                _session, nameof(IElementRevision), nameof( IDiagramElementRevision ),
                "IDiagramElementId", "IDiagramElementRevisionPointId",
                _source, ContextRevisionPointId );

        /// <summary>
        /// Target is looked up the same way as Source; a null _target gives no element.
        /// </summary>
        public virtual IDiagramElementRevision Target =>
            RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(
                _session, nameof(IElementRevision), nameof( IDiagramElementRevision ),

                "IDiagramElementId", "IDiagramElementRevisionPointId",
                _target, ContextRevisionPointId );

        /// <summary>
        ///  If CurrentEdgeJoinKind is EdgeJoinKind.Edge, this refers to an IDiagramNode,
        ///  If CurrentEdgeJoinKind is EdgeJoinKind.IncomingEdge, this refers to an IAbstractDiagramEdge,
        ///  if CurrentEdgeJoinKind is EdgeJoinKind.OutgoingEdge, this refers to an IAbstractDiagramEdge,
        /// </summary>
        public virtual IDiagramElementRevision CommonElement =>
            RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(
                _session, nameof(IElementRevision), nameof( IDiagramElementRevision ),
                "IDiagramElementId", "IDiagramElementRevisionPointId",
                _commonElement, ContextRevisionPointId );

        // Inherited derived properties

        [Subsets( typeof( IElementRevision ), "OwnedElements" )]
        public virtual IAbstractSharedEdgePartRevision TopmostSharedPart
        {
            // Takes the owned shared edge parts as of ContextRevisionPointId and ignores revisions
            // of kind Delete.
            get
            {
                // The query matches the Owner column against the edge's original ID, not the
                // revision ID.
                var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAbstractSharedEdgePartRevision>(
                    _session, nameof( IAbstractSharedEdgePartRevision ),
                    "IAbstractSharedEdgePartId", "IAbstractSharedEdgePartRevisionPointId", "Owner", _iAbstractDiagramEdgeId, ContextRevisionPointId );
                // Every kept part is given this edge's context point so its own lookups see the
                // same point in time.
                var value = new List<IAbstractSharedEdgePartRevision>();
                foreach ( var item in all.Where( q => q.RevisionKind != EntityRevisionKind.Delete ) )
                {
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    value.Add( item );
                }

                // Only the first non-deleted part is returned; the order comes from the query
                // service, and an empty result gives null.
                if ( value.Count > 0 )
                {
                    return value[0];
                }

                return null;
            }
        }

        // Methods for retrieving dependent objects using an explicit contextRevisionPointId
        /// <summary>Use this method to retrieve all revisions at a specified revision point. </summary>
        public virtual IDiagramElementRevision      GetSource( long contextRevisionPointId ) =>
            RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(
                _session, nameof(IElementRevision), nameof( IDiagramElementRevision ),
                "IDiagramElementId", "IDiagramElementRevisionPointId",
                _source, contextRevisionPointId );

        /// <summary>Use this method to retrieve all revisions at a specified revision point. </summary>
        public virtual IDiagramElementRevision      GetTarget( long contextRevisionPointId ) =>
            RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(
                _session, nameof(IElementRevision), nameof( IDiagramElementRevision ),

                "IDiagramElementId", "IDiagramElementRevisionPointId",
                _target, contextRevisionPointId );

        /// <summary>Use this method to retrieve all revisions at a specified revision point. </summary>
        public virtual IDiagramElementRevision      GetCommonElement( long contextRevisionPointId ) =>
            RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(
                _session, nameof(IElementRevision), nameof( IDiagramElementRevision ),
                "IDiagramElementId", "IDiagramElementRevisionPointId",
                _commonElement, contextRevisionPointId );

        /// <summary>Use this method to retrieve all revisions at a specified revision point. </summary>
        public virtual IAbstractSharedEdgePartRevision GetTopmostSharedPart( long contextRevisionPointId )
        {
            // Same as TopmostSharedPart, but as of the given point instead of
            // ContextRevisionPointId.
            var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAbstractSharedEdgePartRevision>(
                _session, nameof( IAbstractSharedEdgePartRevision ),
                "IAbstractSharedEdgePartId", "IAbstractSharedEdgePartRevisionPointId", "Owner", _iAbstractDiagramEdgeId,
                contextRevisionPointId );
            var value = new List<IAbstractSharedEdgePartRevision>();
            foreach ( var item in all.Where( q => q.RevisionKind != EntityRevisionKind.Delete ) )
            {
                // Each kept part gets the caller's context point, not this edge's.
                item.ContextRevisionPointId = contextRevisionPointId;
                value.Add( item );
            }

            // Returns null when the edge owns no non-deleted shared part at that point.
            if ( value.Count > 0 )
            {
                return value[0];
            }

            return null;
        }

        /// <summary>Use this method to retrieve the of-entity ID</summary>
        public virtual long?    GetSourceId() => _source;
        /// <summary>Use this method to retrieve the of-entity ID</summary>
        public virtual long?    GetTargetId() => _target;
        /// <summary>Use this method to retrieve the of-entity ID</summary>
        public virtual long?    GetCommonElementId() => _commonElement;

        // Methods for retrieving dependent objects using an existing entity revision cache
        /// <summary>Use this method to retrieve all revisions at a specified revision point using a entity revision cache. </summary>
        public virtual IDiagramElementRevision      GetSource( IEntityRevisionCache entityRevisionCache ) =>
            RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(
                _session, nameof(IElementRevision), nameof( IDiagramElementRevision ),
                "IDiagramElementId", "IDiagramElementRevisionPointId",
                _source, ContextRevisionPointId, entityRevisionCache );

        /// <summary>Use this method to retrieve all revisions at a specified revision point using a entity revision cache. </summary>
        public virtual IDiagramElementRevision      GetTarget( IEntityRevisionCache entityRevisionCache ) =>
            RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(
                _session, nameof(IElementRevision), nameof( IDiagramElementRevision ),

                "IDiagramElementId", "IDiagramElementRevisionPointId",
                _target, ContextRevisionPointId, entityRevisionCache );

        /// <summary>Use this method to retrieve all revisions at a specified revision point using a entity revision cache. </summary>
        public virtual IDiagramElementRevision      GetCommonElement( IEntityRevisionCache entityRevisionCache ) =>
            RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(
                _session, nameof(IElementRevision), nameof( IDiagramElementRevision ),
                "IDiagramElementId", "IDiagramElementRevisionPointId",
                _commonElement, ContextRevisionPointId, entityRevisionCache );
    }
}
